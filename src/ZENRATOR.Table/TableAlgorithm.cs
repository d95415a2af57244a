using ZENRATOR.IntelligentNormalization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ZENRATOR.Table
{
	public class TableAlgorithm
	{
		public static TraceDelegate Trace { get; set; }
		internal static TableModel[] CurrentTACModels { get; set; }= new TableModel[0];

		public TableAlgorithm() { }

		/// <summary>
		/// Extracts table lines line-wise from pages with layout analysis
		/// </summary>
		public static TableLine[] Extract(FulltextContainer pages, TableModel[] models)
		{
			return Extract(pages, models, new TableParams());
		}

		/// <summary>
		/// Extracts table lines line-wise from pages with layout analysis
		/// </summary>
		/// <param name="pages"></param>
		/// <param name="models"></param>
		/// <param name="parameters"></param>
		/// <returns></returns>
		public static TableLine[] Extract(FulltextContainer pages, TableModel[] models, TableParams parameters)
		{
			switch (parameters.Algorithm)
			{
				case TableParams.AlgorithmEnum.Traditional: return Extract_Traditional(pages,models,new TableLine[0],false, parameters);
				case TableParams.AlgorithmEnum.TopDown: return TableAlgorithmTopDown.Extract(pages,models,parameters);
				case TableParams.AlgorithmEnum.Global: return TableAlgorithmGlobal.Extract(pages,models.Cast<TableModelGlobal>().ToArray(),parameters);
				case TableParams.AlgorithmEnum.Traditional|TableParams.AlgorithmEnum.TopDown:
                {
					var result1 = Extract_Traditional(pages,models,new TableLine[0],false, parameters);
					if (CanUseTopdown(models))
					{
						var result2=TableAlgorithmTopDown.Extract(pages,models,parameters);
						return Vote(result1,result2);
					}
					else return result1;
				}
				default: throw new ArgumentOutOfRangeException();
			}
		}

		internal static TableLine[] Extract_Traditional(FulltextContainer pages, TableModel[] tableModels, TableLine[] confirmedLines, bool tac, TableParams parameters)
		{
			int startPage = -1;
			var considerContext=true;
			// If any model Id ends with "$", there is a remainder/shared pair. For such input,
			// deactivating the last column and the context-aware second round are both skipped.
			if (tableModels.Any(x=>x.Id.EndsWith("$"))) considerContext=false;
			if (tac && confirmedLines.Any())
			{
				// In auto-completion, pages before the last page holding a confirmed line keep
				// only confirmed lines. On that page, search starts below the lowest confirmed
				// line.
				startPage = confirmedLines.Select(x => x.PageNumber).Max();
				// With a single confirmed line, the cell cut factor is set to its maximum. This
				// change stays on the caller's parameters object after the call returns.
				if (confirmedLines.Length == 1) parameters.CellCutFactor = double.MaxValue;
			}

			foreach (var model in tableModels)
			{
				model.DetermineSearchOrder(parameters);
			}

			//If two models potentially overlap both the model with the lower 
			//priority is allowed to search the last column as well
			//2015-07-13: Occurrences of this case happens when heir of document and heir of table correspond
			//            (e.g. because of page break), but heirs actually denote different things.
			if (considerContext)
			{
				DeactivateDescriptionColumns(tableModels);
			}

			//Assign lines
			foreach (var model in tableModels)
			{
				List<TableLine> lines = new List<TableLine>();
                for (int page = 0; page < pages.Length; page++)
                {
					// int.MinValue means no lower bound on pages other than the start page.
					int bottom = int.MinValue;
					if (page == startPage)
					{
						var specificLines = confirmedLines.Where(x => x.PageNumber == page);
						if (specificLines.Any()) bottom = specificLines.Select(x => x.Bottom).Max();
					}
					lines.AddRange(model.FindStartLines(parameters, pages.GetNthPage(page), bottom));
                }
				var specialConfirmedLines = confirmedLines.Where(x => x.CreatorModelId == model.Id);
				lines.AddRange(specialConfirmedLines);
				lines.Sort(new TableLineComparerByVerPos());
				model.TempLinesPositive = lines.ToList();
			}

			List<TableLine> goodLines; List<TableLine> dubiousLines;
			ExtractLines(tableModels, pages, startPage, tac, false, false, parameters, out goodLines, out dubiousLines);

			if (considerContext)
			{
				//Reset again and consider column context
				foreach (var model in tableModels)
				{
					// After the first round, the column activity set by
					// DeactivateDescriptionColumns is switched and the temporary lines are
					// cleared. The second round then reassigns good and dubious lines to their
					// creator models by Id.
					model.ToggleColumnActive();
					model.CleanTempLines();
				}
				//This call puts all results into "goodLines"
				ExtractSecondRound(tableModels, pages, parameters, tac, startPage, ref goodLines, ref dubiousLines);
			}

			goodLines=FinishExtractLines(tableModels, goodLines, dubiousLines, parameters);

			goodLines=RemoveOverlappingLines(goodLines, tableModels, parameters);

			foreach (var line in goodLines) line.RearrangeCells();

			foreach (var model in tableModels) model.CleanTempLines();

			var result=goodLines.ToArray();
			TraceResult(result,"Extract_Traditional");
			return result;
		}

		private static void DeactivateDescriptionColumns(TableModel[] tableModels)
		{
			foreach (var model in tableModels)
			{
				model.DeactivateLastColumn();
			}
			// Every model's last column is switched off first. Only models that coincide with
			// another model get all columns back.
			var hasConflict = new bool[tableModels.Length];
			for (int i1 = 0; i1 < tableModels.Length; i1++)
			{
				for (int i2 = i1 + 1; i2 < tableModels.Length; i2++)
				{
					if (tableModels[i1].CoincidesWith(tableModels[i2]))
					{
						hasConflict[i1] = true;
						hasConflict[i2] = true;
					}
				}
			}
			for (int i1 = 0; i1 < tableModels.Length; i1++)
			{
				if (hasConflict[i1]) tableModels[i1].SetAllColumnsActive();
			}
		}

		private static void ExtractSecondRound(TableModel[] tableModels, 
											   FulltextContainer pages, 
											   TableParams parameters, 
											   bool tac, 
											   int startPage, 
											   ref List<TableLine> goodLines,
											   ref List<TableLine> dubiousLines)
		{
			// AssignLinesToModelsById empties the passed list and throws if any line has no
			// matching model. That is why goodLines can be refilled afterwards with the results of
			// both passes.
			AssignLinesToModelsById(goodLines, tableModels);
			List<TableLine> goodLinesA; List<TableLine> dubiousLinesA;
			ExtractLines(tableModels,pages,startPage,tac,considerContext:true,candidatesAreDubious:false,parameters,
						 out goodLinesA,out dubiousLinesA);

			AssignLinesToModelsById(dubiousLines, tableModels);
			List<TableLine> goodLinesB; List<TableLine> dubiousLinesB;
			// Previously dubious lines are searched again without context. In this pass,
			// alignments are not re-estimated.
			ExtractLines(tableModels,pages,startPage,tac,considerContext:false,candidatesAreDubious:true,parameters,
						 out goodLinesB,out dubiousLinesB);

			goodLines.AddRange(goodLinesA);
			goodLines.AddRange(goodLinesB);
			goodLines = RemoveOverlappingLines(goodLines, tableModels, parameters);

			dubiousLines = dubiousLinesA;
			dubiousLines.AddRange(dubiousLinesB);
			dubiousLines = RemoveOverlappingLines(dubiousLines, tableModels, parameters);
		}

		private static List<TableLine> FinishExtractLines(TableModel[] tableModels, List<TableLine> goodCandidates, List<TableLine> dubiousCandidates, TableParams parameters)
		{
			// With no good lines, the dubious candidates are discarded as well.
			if (!goodCandidates.Any()) return goodCandidates;

			var goodLines=new List<TableLine>();
			int pageMin = goodCandidates.Min(x=>x.PageNumber);
			int pageMax = goodCandidates.Max(x=>x.PageNumber);

			foreach (var model in tableModels)
			{
				var modelGoodCandidates = goodCandidates.Where(x => x.CreatorModelId == model.Id);
				// Confirmed==false selects the unconfirmed candidates. For those, each cell with
				// an expanded variant is replaced by it in place.
				var modelUserDefinedGoodCandidates = modelGoodCandidates.Where(x => x.Confirmed==false);
				var modelDubiousCandidates = dubiousCandidates.Where(x => x.CreatorModelId == model.Id);

				foreach (var candidate in modelUserDefinedGoodCandidates)
				{
					for (int i = 0; i < candidate.Cells.Length; i++)
					{
						if (candidate.Cells[i].Expanded != null) candidate.Cells[i] = candidate.Cells[i].Expanded;
					}
				}

				//Sort out lines fitting the model best with respect to the model's structure and any adjustment of the structure
				for (int page = pageMin; page <= pageMax; page++)
				{
					var linesPage = modelGoodCandidates.Where(x => x.PageNumber == page).ToList();
					var dubiousLinesPage = modelDubiousCandidates.Where(x => x.PageNumber == page).ToList();
					
					//Move outermost columns to other columns if this increases model conformity
					if ((int)model.PageBreak==0 && linesPage.Count> 2 && dubiousLinesPage.Any())
					{
						model.TryToFillInSomeDubiousLines(linesPage, dubiousLinesPage, parameters);
					}
					
					//Check spatial consistency
					linesPage=RemoveOverlappingLines(linesPage, new TableModel[]{model}, parameters);
					linesPage.Sort(new TableLineComparerByVerPos());
					for (int i = 1; i < linesPage.Count; i++)
					{
						// Horizontal offsets are measured relative to the topmost line on the page
						// after sorting.
						linesPage[i].ComputeHorizontalOffset(linesPage[0],model.ColumnDescriptions);
					}

					//Outlier criterion. Identify clusters of rather badly fitting lines. Keep the best cluster.
					var distances=TableModel.GetLineDistances(linesPage).ToArray();
					// Cluster selection runs only when some gap between lines exceeds the model's
					// average line distance by more than OutlierFactor standard deviations.
					if (distances.Any() &&
						distances.Max() > model.LineDistance.Average + parameters.OutlierFactor * model.LineDistance.StdDev)
					{
						linesPage=model.SelectBestCluster(parameters, linesPage);
					}
					linesPage=RemoveOverlappingLines(linesPage, new TableModel[]{model}, parameters);
					goodLines.AddRange(linesPage);
				}
			}
			goodLines.Sort(new TableLineComparerByVerPos());
			return goodLines;
		}

		private static void CombineResultsOfComplexTables(
			TableModel[] tableModels, ref List<TableLine> goodLines, ref List<TableLine> dubiousLines, TableParams parameters)
		{
			//Sort goodLines by vertical position
			goodLines.Sort(new TableLineComparerByVerPos());

			foreach (var modelShared in tableModels.Where(x => x.Id.EndsWith("$")))
			{
				// The remainder model has the same Id as the shared model without the trailing
				// "$". Shared models with no such partner are skipped.
				var modelRemainder =tableModels.Where(x => x.Id == modelShared.Id.Substring(0, modelShared.Id.Length - "$".Length)).SingleOrDefault();
				if (modelRemainder == null) continue;

				goodLines = CombineResultsOfComplexTablesForId(goodLines, modelRemainder, modelShared, parameters);
				// Dubious lines of both partner models are dropped once their good lines have been
				// combined.
				dubiousLines = dubiousLines.Where(x => !(x.CreatorModelId == modelShared.Id || x.CreatorModelId == modelRemainder.Id)).ToList();
			}
		}

		private static List<TableLine> CombineResultsOfComplexTablesForId(List<TableLine> lines, TableModel modelRemainder, TableModel modelShared, TableParams parameters)
		{
			//If there are no results of both models return
			var results = lines.Where(x => x.CreatorModelId == modelRemainder.Id || 
										   x.CreatorModelId == modelShared.Id).
								ToArray();
			if (!results.Any()) return lines;

			//If results[0] is a shared row, it belongs to the page of modelShared,
			//else into the other order
			bool ascending =	!results[0].CreatorModelId.EndsWith("$") &&
								results[results.Length-1].CreatorModelId.EndsWith("$");

			// incompleteRowIdx holds the index of the shared row waiting to be merged into
			// remainder rows. -1 means none is pending.
			int incompleteRowIdx = -1;
			// Each RemoveAt below is followed by an index correction. In a top-down sweep, i is
			// decremented to cancel the upcoming ++i. In a bottom-up sweep, the pending shared
			// index above i shifts down by one.
			int i = ascending ? lines.Count - 1 : 0;
			while (ascending ? i >= 0 : 
							   i < lines.Count)
			{
				if (lines[i].CreatorModelId == modelShared.Id)
				{
					if (incompleteRowIdx>-1)
					{
						// A newer shared row replaces the pending one, and the older row is
						// dropped.
						lines.RemoveAt(incompleteRowIdx);
						if (!ascending) --i;
					}
					incompleteRowIdx = i;
				}
				else if (lines[i].CreatorModelId == modelRemainder.Id && incompleteRowIdx>-1)
				{
					if (!lines[i].Merge(lines[incompleteRowIdx], modelRemainder, modelShared,parameters))
					{
						//Detected line is inconsistent
						lines.RemoveAt(i);
						if (ascending) --incompleteRowIdx;
						else --i;
					}
				}
				else if (lines[i].CreatorModelId == modelRemainder.Id)
				{
					// A remainder row met before any shared row has nothing to merge with and is
					// removed.
					lines.RemoveAt(i);
					if (!ascending) --i;
				}
				if (ascending) --i;
				else ++i;
			}
			//The last shared row is not kept as a line of its own
			if (incompleteRowIdx>-1) lines.RemoveAt(incompleteRowIdx);

			return lines;
		}

		internal static List<TableModel> AgeModels(List<TableModel> tableModels, TableParams parameters)
		{
			// Counts are halved until the total trained-row count drops to the limit. With integer
			// division, a count of 1 becomes 0. Models reaching fewer than one row are deleted
			// together with their "$" partner, so a remainder or shared model never survives
			// without the other.
			while (tableModels.Sum(t=>t.NumAllTrainedRows) > parameters.NumTrainedRowsMaxSize)
			{
				foreach (var tableModel in tableModels)
				{
					tableModel.NumSuccessfulRows /= 2;
					tableModel.Positive.NumTrainedRows /= 2;
					tableModel.Negative.NumTrainedRows /= 2;
				}
				List<string> idsToDelete=new List<string>();
				foreach (var tableModel in tableModels.Where(x => x.NumAllTrainedRows < 1))
				{
					if (tableModel.Id.EndsWith("$"))
					{
						idsToDelete.Add(tableModel.Id);
						idsToDelete.Add(tableModel.Id.Substring(0,tableModel.Id.Length-"$".Length));
					}
					else
					{
						idsToDelete.Add(tableModel.Id);
						idsToDelete.Add(tableModel.Id+"$");
					}
				}
				tableModels.RemoveAll(t=>idsToDelete.Contains(t.Id));
			}
			return tableModels;
		}


		private static void ComplementCellValues(TableLine[] lines, FulltextContainer pages, 
												 TableParams parameters, TraceDelegate trace)
		{
			foreach (var line in lines)
			{
				if (line.Confirmed) line.ComplementCellValues(pages,parameters,trace);
			}
		}

		private static void DetermineLeftKeys(TableLine[] lines, FulltextContainer pages)
		{
			foreach (var line in lines)
			{
				line.DetermineLeftKeys(pages);
			}
		}
		/// <summary>
		/// Remove empty cells from a line
		/// </summary>
		/// <param name="line">The input line</param>
		/// <returns>Null if all cells are empty, else table line without empty zones</returns>
		internal static TableLine MakeLineConsistent(TableLine line)
		{
			int stepper = 0;
			while (stepper < line.Cells.Length)
			{
				if (line.Cells[stepper].Zone.IsEmpty)
				{ 
					line.DeleteNthCell(stepper); 
				}
				else ++stepper;
			}
			//If the lines are empty, stop now
			if (line.Cells.Length == 0) return null;
			line.RearrangeCells();
			return line;
		}

		public static TableLine[] MakeLinesConsistent(TableLine[] lines)
		{
			var list = new List<TableLine>(lines.Length);
			foreach (var line in lines)
			{
				var newLine = TableAlgorithm.MakeLineConsistent(line);
				if (newLine != null) list.Add(newLine);
				else Trace("Skipping untrainable row", 3);
			}
			return list.ToArray();
		}

		/// <summary>
		/// Collects matching lines from a list of recognized lines and validation lines.
        /// Applies the remaining lines to the models.
		/// </summary>
		/// <param name="linesRec">Input list of lines recogonized by the engine</param>
		/// <param name="linesVal">Input list of lines validated by the user</param>
		/// <returns>Settled pairs of lines</returns>
		public static TableLinePair[] PrepareLearn(TableLine[] linesRec, TableLine[] linesVal, TableParams parameters)
		{
			//Guarantee empty lines are removed
			var linesROrig = linesRec.Where(x=>x.Cells.Length!=0).ToList();
			var linesVOrig = linesVal.Where(x => x.Cells.Length != 0).ToList();
			var result = new List<TableLinePair>();
			// With no validated lines, no pairs are produced at all. Recognized lines are then not
			// turned into anti records.
			if (!linesVOrig.Any()) return result.ToArray();
			// Exact matches are paired first so that partial matches cannot take validated lines
			// that have an exact partner.
			ExtractMatchingLines(linesROrig, linesVOrig, true, result, parameters);
			ExtractMatchingLines(linesROrig, linesVOrig, false, result, parameters);
			//At this point every remaining line in linesRec is meant to be an anti record
			//If WITHOUT_GEOMETRY is part of a row we must not proceed, as we could otherwise add lines 
			//that otherwise would have matched
			if (linesROrig.Any() && linesVOrig.Any(x=>x.NoGeometry)) return result.ToArray();

			for (int i = 0; i < linesROrig.Count; i++)
			{
				// Unmatched recognized lines become pairs with no validated side, and unmatched
				// validated lines become pairs with no recognized side.
				result.Add(new TableLinePair(linesROrig[i],null, 0, linesROrig[i].CreatorModelId));
			}
            for (int i = 0; i < linesVOrig.Count; i++)
			{
				result.Add(new TableLinePair(null,linesVOrig[i],0,null));
			}
			return result.ToArray();
		}

		private static bool IsNewTacDocument(TableLine[] lines)
		{
			var containsIds=false;
			foreach (var line in lines)
			{
				if (line.CreatorModelId != null) // i.e. is not user-defined
				{
					containsIds=true;
					// A line whose creator model Id is not among the current auto-completion
					// models marks a new document. A set of lines without any creator Id is also
					// treated as new.
					if (CurrentTACModels.All(x => x.Id != line.CreatorModelId)) return true;
				}
			}
			return !containsIds;
		}

		public static TableLine[] TableAutoCompletion(TableLine[] lines, FulltextContainer pages, 
													  TableParams parameters,ColumnDescription[] colDescriptions)
		{
			var linesList = lines.ToList();
			linesList.Sort(new TableLineComparerByVerPos());
			lines=linesList.ToArray();

			//If the current models are not related to the material to be processed, reset them.
			if (IsNewTacDocument(lines)) CurrentTACModels=new TableModel[0];

			var newModels = TrainTable(lines, CurrentTACModels.ToList(), pages, true, true, parameters).ToArray();
			Trace(lines.Length + " lines trained into "+ newModels.Length +" table models", 6);
			CurrentTACModels = newModels;
			// If training yields no models, the input is returned sorted but otherwise unchanged.
			if (newModels.Length == 0) return lines;

			var confLinesList=lines.Where(x=>x.Confirmed).ToList();
			confLinesList.Sort(new TableLineComparerByVerPos());

			var confLines=confLinesList.ToArray();
			switch (parameters.Algorithm)
			{
				case TableParams.AlgorithmEnum.Traditional: return TableAutoCompletion_Traditional(newModels, confLines, pages, parameters, colDescriptions);
				case TableParams.AlgorithmEnum.TopDown: return TableAlgorithmTopDown.TableAutoCompletion(newModels, confLines, pages, parameters);
				case TableParams.AlgorithmEnum.Traditional|TableParams.AlgorithmEnum.TopDown: 
					var resultTr=TableAutoCompletion_Traditional(newModels, confLines, pages, parameters,colDescriptions);
					if (CanUseTopdown(newModels))
					{
						var resultTd=TableAlgorithmTopDown.TableAutoCompletion(newModels, confLines, pages, parameters);
						return Vote(resultTr, resultTd);
					}
					else return resultTr;
				default: throw new ArgumentOutOfRangeException();
			}
		}

		public static TableLine[] TableAutoCompletionJS(TableLine[] lines, GeowordStore[] pages, TableParams parameters)
		{
			// Every incoming line is marked confirmed, so all of them are used for training and as
			// fixed anchors.
			foreach (var line in lines) line.Confirmed=true;
			var fulltext=new FulltextContainerSimple(pages);
			return TableAutoCompletion(lines,fulltext,parameters,new ColumnDescription[0]);
		}

		private static TableLine[] TableAutoCompletion_Traditional(TableModel[] models, TableLine[] confirmedLines, FulltextContainer pages, 
			TableParams parameters,ColumnDescription[] colDescriptions)
		{
			//Apply the column configuration to the models
			foreach (var model in models) model.ApplyConfiguration(colDescriptions);
			//Extract lines with standard method (trained models) 
			return Extract_Traditional(pages, models, confirmedLines, true, parameters);
		}

		public static TableLine[] TablePostprocess(TableLine[] lines, FulltextContainer pages, TableParams parameters)
		{
			var linesList = lines.ToList();
			linesList.Sort(new TableLineComparerByVerPos());
			lines = linesList.ToArray();
			
			var confLinesList = lines.Where(x => x.Confirmed).ToList();
			confLinesList.Sort(new TableLineComparerByVerPos());
			var confLines=confLinesList.ToArray();

			var newModels = TrainTable(confLines, new List<TableModel>(), pages, true, false, parameters).ToArray();

			if (newModels.Length == 0) return lines;

			//extract will extract all columns, also existing ones
			//pick out according lines, copy them and estimate column alignments
			//based on positive lines
			var linesCopy = new TableLine[lines.Length];
			// The unmodified clones serve later as the validated side in PrepareLearn, so lines
			// dropped during re-extraction can be returned as anti records.
			for (int i = 0; i < linesCopy.Length; i++) linesCopy[i] = (TableLine)lines[i].Clone();

			var unConf = AssignPositiveLinesToModels(lines.Where(x => !x.Confirmed).ToList(), newModels, false);
			foreach (var model in newModels)
			{
				model.DetermineSearchOrder(parameters);// in extract all columns will be used, that's why searchorder determines only the cell values (otherwise would take first column)
				model.DeactivateLastColumn();//avoid overlaps into last description column
			}
			unConf = AssignPositiveLinesToModels(unConf, newModels, true);

			// If an unconfirmed line fits no model even with only active columns, postprocessing
			// is abandoned and the sorted input is returned.
			if(unConf.Any())
				return lines;

			//Reset each model
			foreach (var model in newModels)
			{
				model.DeleteResultsOfInactiveColumns();
				model.SetAllColumnsActive();
			}
			
			//This list only contains lines that were not considered to fit the model well, yet contained an alignment value that
			//would be ok for the model. The reason that they are considered as dubious was that the context was the original model's context,
			//which didn't fit. By re-estimating the line is evaluated in the context of the new model
			var dubiousCandidates = new List<TableLine>();
			linesList=linesList.Where(x=>x.Confirmed).ToList();
			linesList = linesList.Concat(newModels.SelectMany(x => x.TempLinesPositive)).ToList();
			ExtractSecondRound(newModels, pages, parameters, true, -1, ref linesList, ref dubiousCandidates);
			linesList=FinishExtractLines(newModels, linesList, dubiousCandidates, parameters);
			//Get anti records
			var antiLines = PrepareLearn(linesList.ToArray(), linesCopy, parameters)
				.Where(x => x.IsDelete)
				.Select(x => x.LineVal);
			linesList.AddRange(antiLines);
			//Sort lines again
			linesList.Sort(new TableLineComparerByVerPos());
			linesList=RemoveOverlappingLines(linesList, newModels, parameters);
			foreach (var line in linesList) line.RearrangeCells();
			return linesList.ToArray();
		}



		/// <summary>
		/// Learns extraction templates (models) from token positions of geowords in an extraction result
		/// </summary>
		/// <param name="lines">Input lines</param>
		/// <param name="tableModels">List of table models that are used for the extraction</param>
		/// <returns></returns>
		public static List<TableModel> TrainTable(TableLine[] lines, List<TableModel> tableModels, FulltextContainer pages,
												  bool tac, bool alsoNested, TableParams parameters)
		{
			if (!lines.Any()) return tableModels;

			if (parameters.Algorithm == TableParams.AlgorithmEnum.Global)
                tableModels = AssignLinesToGlobalModels(lines, tableModels,parameters);
            else
                tableModels = AssignLinesToModels(lines, tableModels, pages, alsoNested, parameters);

            foreach (var tableModel in tableModels)
			{
				tableModel.TrainTable(pages, parameters);
				// Expansions are trained only outside auto-completion, only for non-global models,
				// and only when the model is not part of a remainder/shared pair.
				if (!tac && !(tableModel is TableModelGlobal) && !tableModel.InvolvesComplexModel(tableModels))
				{
					tableModel.TrainExpansions(pages, parameters);
				}
			}			
			tableModels = AgeModels(tableModels,parameters);
			foreach (var tableModel in tableModels) tableModel.CleanTempLines();
			tableModels.Sort(new TableModelComparerByNumTrainedRows());
			return tableModels;
		}

		public static List<TableModel> AssignLinesToModels(TableLine[] lines, List<TableModel> tableModels, FulltextContainer pages, bool alsoNested, TableParams parameters)
		{
			lines = MakeLinesConsistent(lines);
			ComplementCellValues(lines,pages,parameters,Trace);
			DetermineLeftKeys(lines,pages);
			return AssignLinesToModels(lines,tableModels,alsoNested, parameters);
		}

		public static List<TableModel> AssignLinesToGlobalModels(TableLine[] lines,List<TableModel> tableModels, TableParams parameters)
		{
			return AssignPositiveLinesToModels(lines,tableModels, new TableModel[0],new TableModel[0],true, parameters);
		}

		private static void AssignLinesToModelsById(List<TableLine> lines, TableModel[] models)
		{
			var mapModelToLines = new List<TableLine>[models.Length];
			//Sort out lines correspondingly with (valid for) their creator models
			for (int iModel = 0; iModel < models.Length; iModel++)
			{
				mapModelToLines[iModel]=new List<TableLine>();
				for (int i = 0; i < lines.Count; )
				{
					if (lines[i].CreatorModelId == models[iModel].Id)
					{
						mapModelToLines[iModel].Add(lines[i]);
						lines.RemoveAt(i);
					}
					else
					{
						++i;
					}
				}
			}
			for (int i = 0; i < models.Length; i++)
			{
				mapModelToLines[i].Sort(new TableLineComparerByVerPos());
				models[i].TempLinesPositive=mapModelToLines[i].ToList();
			}
			// Every line must belong to one of the models. A leftover line means its creator Id is
			// unknown here.
			if (lines.Any()) throw new ArgumentOutOfRangeException("Unexpected line found in AssignLinesToModelsById");
		}

		internal static List<TableModel> AssignLinesToModels(TableLine[] _lines, List<TableModel> models, bool alsoNested, TableParams parameters)
		{
			var linesList = _lines.ToList();

			List<TableModel> modelsSimple;
			List<TableModel> modelsComplexRemainder;
			List<TableModel> modelsComplexShared;
			SortOutModels(models.ToArray(), out modelsSimple, out modelsComplexRemainder, out modelsComplexShared);
			AssignNegativeLinesToModels(linesList, modelsSimple, modelsComplexRemainder, modelsComplexShared);
			modelsSimple = AssignPositiveLinesToModels(linesList.ToArray(), modelsSimple, 
													   modelsComplexRemainder.ToArray(), 
													   modelsComplexShared.ToArray(), false, parameters);
			if (!alsoNested) return modelsSimple;

            foreach (TableModel tableModel in modelsSimple)
            {
                tableModel.AddComplexModels(parameters, out TableModel remainderModel, out TableModel sharedModel);
                if (remainderModel != null && sharedModel != null) UpdateComplexModels(modelsComplexRemainder, modelsComplexShared, remainderModel, sharedModel);
            }
            return modelsSimple.Concat(modelsComplexRemainder).Concat(modelsComplexShared).ToList();
		}

		private static void UpdateComplexModels(List<TableModel> complexRemainderModels, List<TableModel> complexSharedModels, TableModel remainderModel, TableModel sharedModel)
		{
			for (int i = 0; i < complexRemainderModels.Count; i++)
			{
				// An existing remainder/shared pair at the same index absorbs the new one.
				// Otherwise the pair is appended to both lists, so the two lists stay
				// index-aligned.
				if (complexRemainderModels[i].Equals(remainderModel) && complexSharedModels[i].Equals(sharedModel))
				{
					complexRemainderModels[i].Merge(remainderModel);
					complexSharedModels[i].Merge(sharedModel);
					return;
				}
			}
			complexRemainderModels.Add(remainderModel);
			complexSharedModels.Add(sharedModel);
		}

		private static void AssignNegativeLinesToModels(List<TableLine> lines, 
												IEnumerable<TableModel> modelsSimple,
												IEnumerable<TableModel> modelsComplexRemainder,
												IEnumerable<TableModel> modelsComplexShared)
		{
			for (int i = 0; i < lines.Count;)
			{
				// Only unconfirmed lines are handled here, and each is removed from the list
				// whether or not a model takes it. Confirmed lines remain for positive assignment.
				if (!lines[i].Confirmed)
				{
					bool found=false;
					var creatorModel = modelsSimple.Where(x => x.Id == lines[i].CreatorModelId).SingleOrDefault();
					var creatorModelComplex = 
						modelsComplexRemainder.Where(x => x.Id == lines[i].CreatorModelId).SingleOrDefault();
					if (creatorModel != null)
					{
						if (!creatorModel.Fits(lines[i]))
						{
							// A line that does not fit its creator model is re-sorted to that
							// model's columns. It is kept only if the re-sorted line fits.
							var resorted=lines[i].ResortCells(creatorModel);
							if (resorted!=null && creatorModel.Fits(resorted))
							{
								creatorModel.TempLinesNegative.Add(resorted);
								found=true;
							}
						}
						else
						{
							creatorModel.TempLinesNegative.Add(lines[i]);
							found=true;
						}
					}
					else if (creatorModelComplex != null)
					{
						var creatorModelComplexShared = 
							modelsComplexShared.Where(x => x.Id == creatorModelComplex.Id + "$").Single();
						//Only add the line if it matches at least one element
						var lineCopy=lines[i].Reduce(creatorModelComplex.ColumnDescriptions);
						if (lineCopy.Cells.Any() && creatorModelComplex.Fits(lineCopy)) 
							creatorModelComplex.TempLinesNegative.Add(lineCopy);
						lineCopy=lines[i].Reduce(creatorModelComplexShared.ColumnDescriptions);
						if (lineCopy.Cells.Any() && creatorModelComplexShared.Fits(lineCopy)) 
                        {
							lineCopy.CreatorModelId = creatorModelComplexShared.Id;
                            creatorModelComplexShared.TempLinesNegative.Add(lineCopy);
                        }
						found=true;
					}
					else
					{
						foreach (var modelSimple in modelsSimple)
						{
							if (modelSimple.Fits(lines[i]))
							{
								modelSimple.TempLinesNegative.Add(lines[i]);
								found = true;
								break;
							}
						}
					}
					if (!found) Trace("Skipped anti row because no creator model was found",2);
					lines.RemoveAt(i); 
					continue; 
				}
				++i;
			}
		}
		private static List<TableLine> AssignPositiveLinesToModels(List<TableLine> lines, 
															TableModel[] models,	
															bool onlyActiveColumns)
		{
			//Sort lines into models
			int iStart = 0;
			while (iStart < lines.Count)
			{
				var found = false;
				foreach (var model in models)
				{
					if ((!onlyActiveColumns && model.Fits(lines[iStart])) ||
						( onlyActiveColumns && model.Fits_OnlyActiveColumns(lines[iStart])))
					{
						lines[iStart].CreatorModelId = model.Id;
						// With only active columns matched, the line is inflated to the full
						// column set before it is stored.
						if (onlyActiveColumns)
						    model.TempLinesPositive.Add(model.InflateLine(lines[iStart]));
						else
							model.TempLinesPositive.Add(lines[iStart]);
						found = true;
						break;
					}
				}

				if (found)
				{
					//No need to search for next model, remaining empty columns is pretty harmless
					lines.RemoveAt(iStart);
				}
				else iStart++;
			}
			// Returns the lines that fit no model.
			return lines;
		}

		/// <summary>
		/// Assigns positive lines to models and creates new models if needed
		/// </summary>
		/// <param name="lines">Input lines</param>
		/// <param name="modelsSimple">Table models</param>
		private static List<TableModel> AssignPositiveLinesToModels(TableLine[] lines, 
																	List<TableModel> modelsSimple,
																	TableModel[] modelsComplexRemainder,
																	TableModel[] modelsComplexShared,
																	bool global, TableParams parameters)
		{
			//Sort lines into models
			foreach (var line in lines)
			{
				bool found = false;
				foreach (var model in modelsSimple)
				{
					if (model.Fits(line))
					{
						//If the line was already found to fit to a different model,
						//insert a copy into all fitting models.
						if (found)
						{
							var lineRepair = (TableLine)line.Clone();
							lineRepair.CreatorModelId = model.Id;
							model.TempLinesPositive.Add(lineRepair);
						}
						else
						{
							line.CreatorModelId = model.Id;
							model.TempLinesPositive.Add(line);
							found = true;
						}
					}
				}
				for (int i = 0; i < modelsComplexRemainder.Length; i++)
				{
					// The complex model arrays are index-aligned. A line fitting a pair is split
					// into the column subsets of both models.
					if (modelsComplexRemainder[i].Fits(modelsComplexShared[i], line))
					{
						modelsComplexRemainder[i].TempLinesPositive.Add(line.Reduce(modelsComplexRemainder[i].ColumnDescriptions));
						modelsComplexShared[i].TempLinesPositive.Add(line.Reduce(modelsComplexShared[i].ColumnDescriptions));
						found = true;
						break;
					}
				}
				if (!found)
				{
                    TableModel newModel = null;
					if (!global)
						newModel = new TableModel(line.GetColumnDescriptions(), parameters, Trace);
					else
					{
						//Generate global model only for confirmed models
						if (line.Confirmed)
							newModel = new TableModelGlobal(line.GetColumnDescriptions(), parameters, Trace);
					}
                    if (newModel != null)
					{
						newModel.AddRow(line);
						modelsSimple.Add(newModel);
						line.CreatorModelId = newModel.Id;

						// A non-global model with a page break also gets a companion model with
						// PageBreak.True0, trained on the same line.
						if (newModel.PageBreak == PageBreak.True && !global)
						{
							var copiedModel = new TableModel(line.GetColumnDescriptions(),parameters, PageBreak.True0,Trace);
							copiedModel.AddRow(line);
							modelsSimple.Add(copiedModel);
						}
					}
				}
			}
			return modelsSimple;
		}

		/// <summary>
		/// Seeks in all pages all lines that fit the models
		/// </summary>
		/// <param name="tableModels">List of models</param>
		/// <param name="pages">Page words</param>
		private static void ExtractLines(TableModel[] tableModels, FulltextContainer pages, int startPage, bool tac, bool considerContext, bool candidatesAreDubious, TableParams parameters,
										 out List<TableLine> goodLines, out List<TableLine> dubiousLines)
		{
			goodLines = new List<TableLine>();
			dubiousLines = new List<TableLine>();

			foreach (var model in tableModels)
			{
				if (tac && considerContext && !model.InvolvesComplexModel(tableModels))
				{
					model.TrainExpansions(pages, parameters);
				}
				var candidates = new List<TableLine>();
				for (int iPage = 0; iPage < pages.Length; iPage++)
				{
					//TAC: Pages before lastconfirmedline: Take only confirmed lines
					if (iPage < startPage)
					{
						//Take all confirmed lines of that page
						var pageConfirmedLines = model.TempLinesPositive.Where(x => x.Confirmed && x.PageNumber == iPage).ToList();
						candidates.AddRange(pageConfirmedLines);
					}
					else
					{
						var page = pages.GetNthPage(iPage);
						GeowordStore succPage = (iPage < pages.Length - 1) ? pages.GetNthPage(iPage + 1) : null;
						var pageLines = model.TempLinesPositive
							.Where(x => x.PageNumber == page.PageNumber).ToArray();
						var pageCandidates = model.FindLineCandidates(pageLines,page,succPage,considerContext,parameters);
						if (tac && iPage == startPage)
						{
							RemoveLinesAboveLastConfirmedLine(pageCandidates);
						}
						candidates.AddRange(pageCandidates);
					}
				}
				// Alignments are estimated twice: once from all candidates before classification
				// and once from the accepted good lines.
				if (tac && !candidatesAreDubious) 
					model.EstimateAlignments(candidates.ToArray(),pages,parameters);
				var goodCandidates = new List<TableLine>();
				//Sort out each line regarding the model
				foreach (var line in candidates)
				{
					// LineFits returns 1 for good, 0 for dubious and -1 for rejected. Rejected
					// lines are dropped.
					int fits = model.LineFits(line, parameters); //0 Dubious; 1 Good; -1 Not
					if (fits ==  1) goodCandidates.Add(line);
					if (fits == 0) dubiousLines.Add(line);
				}
				//If the model has detected a problem with a sequence of good lines that are all overlapping each other
				//remove exactly one of them. This option is covered in the removal of overlapping lines method
				goodCandidates=RemoveOverlappingLines(goodCandidates, new TableModel[]{model}, parameters);
				goodLines.AddRange(goodCandidates);
				if (tac&&!candidatesAreDubious) 
					model.EstimateAlignments(goodCandidates.ToArray(),pages,parameters);
			}
			CombineResultsOfComplexTables(tableModels, ref goodLines, ref dubiousLines, parameters);
			goodLines = RemoveOverlappingLines(goodLines, tableModels, parameters);
			dubiousLines = RemoveOverlappingLines(dubiousLines, tableModels, parameters);
		}

		private static void ExtractMatchingLines(List<TableLine> linesRec, List<TableLine> linesVal, bool exact, List<TableLinePair> pairs, TableParams parameters)
		{
			//Identify matching lines in recognized lines and validated lines and delete those.
			var i1Counter = 0;
			while (i1Counter < linesRec.Count)
			{
				bool found = false;
				for (int i2 = 0; i2 < linesVal.Count; i2++)
				{
					TableLine lineValMatchingLine;
					var identityPercent = LineIdentity(linesRec[i1Counter],linesVal[i2], parameters, out lineValMatchingLine);
					if (identityPercent == 1 || (!exact && identityPercent > 0))
					{
						//Reduce the datasets records in used from further processing
						var pair = new TableLinePair(lineValMatchingLine,linesVal[i2],identityPercent,linesRec[i1Counter].CreatorModelId);
						pairs.Add(pair);
						//Cells not to be remapped therefore can be skipped
						linesRec.RemoveAt(i1Counter);
						linesVal.RemoveAt(i2);
						found = true;
						break;
					}
				}
				if (!found) i1Counter++;
			}
		}

		/// <summary>
		/// In geometry analysis to get the same structure as returnedby the TableModel class, zthe zone of the 
		/// records read from the repository have to be re-mapped.
		/// </summary>
		/// <returns></returns>
		private static double LineIdentity(TableLine lineRec, TableLine lineVal, TableParams parameters, out TableLine lineRecResorted)
		{
			lineRecResorted = lineRec;
			// Check: (1) Same number of columns and (2) same page number
			if (lineRec.Cells.Length != lineVal.Cells.Length) return 0;
			if (lineRec.PageNumber != lineVal.PageNumber) return 0;
			if (lineVal.NoGeometry) return 0;
			var cellsResorted = new TableCell[lineVal.Cells.Length];
			//Precision measures the number of identical cells
			var precisio=0;
			for (var i = 0; i < lineVal.Cells.Length; i++)
			{
				var c = lineVal.Cells[i];
				string colName = c.Name;
				//Look for similar cells in both lines
				var comparableCell = lineRec.Cells.Where(x => x.Name == colName).SingleOrDefault();
				if (comparableCell == null) return 0;
				// Each identical cell scores 2 and each intersecting cell scores 1. For example,
				// with 3 cells, scores of 2+1+0 give 3/6 = 0.5. Only all-identical cells give
				// exactly 1.
				if (comparableCell.IsIdenticalWith(c,parameters)) precisio+=2;
				else if (comparableCell.IntersectsWith(c)) ++precisio;
				cellsResorted[i]=comparableCell;
			}
			if (precisio==0) return 0;
			lineRecResorted=new TableLine(cellsResorted,lineRec.PageNumber,lineRec.CreatorModelId);
			if (precisio==lineVal.Cells.Length*2) return 1;
			return ((double)precisio/(lineVal.Cells.Length*2));
		}

		private static void RemoveLinesAboveLastConfirmedLine(List<TableLine> linesOfPage)
		{
			var lastConfirmedLineFound=false;
			// The scan runs from the bottom. Everything above the lowest confirmed line that is
			// itself unconfirmed is removed. The confirmed lines stay.
			for (var i=linesOfPage.Count-1; i>=0; i--)
			{
				if (lastConfirmedLineFound)
				{
					//The page may contain lines that confirmed lines but were not rejected
					//Do not reject them only because they are above the last confirmed line
					if (!linesOfPage[i].Confirmed) linesOfPage.RemoveAt(i);
				}
				else
				{
					//The algorithm is executed with an upper border that is the last user confirmed line.
					//However this line is basically not to be returned by the algorithm as the validated page can usually provide
					//better information where the lines are.
					if (linesOfPage[i].Confirmed) lastConfirmedLineFound = true;
				}
			}
		}

		internal static List<TableLine> RemoveOverlappingLines(List<TableLine> lines, TableModel[] tableModels, TableParams parameters)
		{
			Trace("Before filtering: Found " + lines.Count + " rows", 6);

			var finished = new List<TableLine>(lines.Count);
			var rest = new List<TableLine>(lines.Count);
			foreach (var line in lines)
			{
                // Only finished lines take part in overlap removal. Unfinished lines are set aside
                // and added back unchanged before the final sort.
                if (line.Finished) finished.Add(line);
				else rest.Add(line);
			}
			finished.Sort(new TableLineComparerByVerPos());
			var creatorModels = new TableModel[finished.Count];
			for (int i = 0; i < creatorModels.Length; i++)
			{
				creatorModels[i] = tableModels.Where(x => x.Id == finished[i].CreatorModelId).SingleOrDefault();
			}

			var linesArray = finished.ToArray();
			var overlapRegister = CollectOverlaps(linesArray, creatorModels, parameters);
			var removalPlan = FillRemovePlan(linesArray, overlapRegister);
			removalPlan.Sort();
			// Indices are removed from highest to lowest so that earlier indices in the sorted
			// plan still point at the same lines.
			for (int iRemove = removalPlan.Count - 1; iRemove >= 0; iRemove--)
			{
				var idxRemove = removalPlan[iRemove];
				// Confirmed lines stay even when they appear in the plan.
				if (!finished[idxRemove].Confirmed)
				{
					finished.RemoveAt(idxRemove);
					Trace("Removed row " + idxRemove, 6);
				}
			}
			//Restore order of lines
			finished.AddRange(rest);
			finished.Sort(new TableLineComparerByVerPos());

			Trace("After filtering: Found " + finished.Count + " rows", 6);
			return finished;
		}

		private static List<TableLineOverlap> CollectOverlaps(
			TableLine[] lines, TableModel[] creatorModels, TableParams parameters)
		{
			var overlapRegister = new List<TableLineOverlap>();
			for (var i = 0; i < lines.Length - 1; i++)
			{
				// Only the next nine lines in vertical order are compared with each line. Overlaps
				// between lines further apart in the sorted list are never registered.
				for (var j = i + 1; j < Math.Min(lines.Length, i + 10); j++)// Limit to up to 10 lines below
				{
					if (lines[i].OverlapsWith(lines[j]))
					{
						// A line whose creator model is not among the given models counts as
						// having zero successful rows, so it loses the model criterion in
						// CompareLines.
						int numSuccessModel0 = creatorModels[i]==null? 0: creatorModels[i].NumSuccessfulRows;
						int numSuccessModel1 = creatorModels[j]==null? 0: creatorModels[j].NumSuccessfulRows;
                        var _compLine = CompareLines(lines[i],numSuccessModel0,lines[j],numSuccessModel1,parameters);
						// Negative sign because result = stronger zone overlap = should prefer line with high negative costs for removal
						var overlap = new TableLineOverlap(i,j,-_compLine);
						overlapRegister.Add(overlap);
					}
				}
			}
			return overlapRegister;
		}

		private static List<int> FillRemovePlan(TableLine[] lines, List<TableLineOverlap> overlapRegister)
		{
			var removalPlan = new List<int>();
			int worstOverlappingLine;
			// Each pass removes the line with the highest accumulated cost plus every overlap pair
			// it takes part in, so the loop ends once no pair is left. Each line index is added at
			// most once.
			while ((worstOverlappingLine = WorstOverlappingLine(lines, overlapRegister)) >= 0)
			{
				removalPlan.Add(worstOverlappingLine);
				//Add line to removalplan, don't use it anymore
				var i = 0;
				while (i < overlapRegister.Count)
				{
					if (overlapRegister[i].A == worstOverlappingLine || overlapRegister[i].B == worstOverlappingLine)
					{
						overlapRegister.RemoveAt(i);
					}
					else ++i;
				}
			}
			return removalPlan;
		}

		private static int WorstOverlappingLine(TableLine[] lines, List<TableLineOverlap> overlapRegister)
		{
			var result = -1;
			if (overlapRegister.Any())
			{
				// Costs start at -1, which marks a line with no overlap yet. AddOverlapCosts
				// replaces that marker with the first contribution instead of adding to it.
				var lineCosts = new int[lines.Length];//default value at construction time is 0
				for (var i = 0; i < lines.Length; i++)
				{
					lineCosts[i] = -1;
				}
				foreach (var overlap in overlapRegister)
				{
					AddOverlapCosts(ref lineCosts[overlap.A],overlap.CostsForA);
					// Each overlap is zero-sum: A receives CostsForA and B receives its negation.
					// A line that loses against several neighbours therefore builds up the highest
					// cost.
					AddOverlapCosts(ref lineCosts[overlap.B],-overlap.CostsForA);
				}
				var maxVal = int.MinValue;
				for (var i = 0; i < lines.Length; i++)
				{
					// Confirmed lines are never picked for removal. If only confirmed lines
					// overlap, the result stays -1 even though overlaps remain.
					if (!lines[i].Confirmed && lineCosts[i] > maxVal &&
						overlapRegister.Any(x => x.A == i || x.B == i))
					{
						result = i;
						maxVal = lineCosts[i];
					}
				}
			}
			return result; //Return -1 if nothing needs to be removed
		}

		private static void AddOverlapCosts(ref int costs, int add)
		{
			if (costs == -1) costs = add;
			else costs += add;
		}

		/// <summary>
		/// Returns a positive value if line1 is better than line2, a negative value if it is worse, 0 if both are equal
		/// </summary>
		/// <param name="line1"></param>
		/// <param name="line2"></param>
		/// <returns></returns>
		private static int CompareLines(TableLine line1, double numSuccessModel1, TableLine line2, double numSuccessModel2, TableParams parameters)
		{
			// Comparing bools with false < true makes a confirmed line rank above an unconfirmed
			// one before any other criterion is considered.
			var result = line1.Confirmed.CompareTo(line2.Confirmed);// Preserve confirmed lines first
			if (result==0) if (line1.IsNormalizable != null && line2.IsNormalizable != null) 
				result = line1.IsNormalizable.Value.CompareTo(line2.IsNormalizable.Value);
			if (result == 0 && line1.Costs!=null && line2.Costs!=null) 
				result = line2.Costs.CompareSecureTo(line1.Costs,parameters);//Then take smaller costs;
			if (result == 0) result = numSuccessModel1.CompareTo(numSuccessModel2);//Then consider model
			if (result == 0) result = line1.Cells.Length.CompareTo(line2.Cells.Length);//Then take double amount of single geoword lsitings;
			if (result == 0 && line1.Costs != null && line2.Costs != null)
				result = line2.Costs.CompareTo(line1.Costs);//Then take smaller costs;
			return result;
		}

		internal static void SortOutModels(TableModel[] models, out List<TableModel> simple, out List<TableModel> complexRemainderModels, out List<TableModel> complexSharedModels)
		{
			complexSharedModels = models.Where(x => x.Id.EndsWith("$")).ToList();
			complexRemainderModels = new List<TableModel>(complexSharedModels.Count);

			foreach (var shared in complexSharedModels)
			{
                complexRemainderModels.Add(
					models.Where(x => x.Id + "$" == shared.Id).Single());
			}
			// Remainder and shared models are excluded from the simple list. A model is compared
			// by Contains, which relies on its equality.
			simple = new List<TableModel>(models.Length - complexSharedModels.Count - complexRemainderModels.Count);
			foreach (var model in models)
			{
				if (!complexSharedModels.Contains(model) && !complexRemainderModels.Contains(model))				
					simple.Add(model);
			}
		}

		private static bool CanUseTopdown(TableModel[] models)
		{
			//Not applicable for multiple table models
			if (models.Length!=1) return false;
			//Not yet implemented for page breaks
			if (models[0].PageBreak!=PageBreak.False) return false;
			return true;
		}

		public static TableLine[] Vote(TableLine[] traditional, TableLine[] topdown)
		{
			// The longer result wins. When both have the same length, the top-down result is
			// returned.
			var result=traditional.Length>topdown.Length?traditional:topdown;
			TraceResult(result,"Extract_Voter");
                return result;
		}

		internal static void TraceResult(TableLine[] lines, string description)
		{
			var line = new StringBuilder();
			line.Append("Table result of ");
			line.Append(typeof (TableAlgorithm).Assembly.GetName().Name);
			line.Append(" ");
			line.Append(description);
			line.Append(", altogether ");
			line.Append(lines.Length);
			line.Append(" lines : ");
			foreach (var l in lines)
			{
				line.Append("[");
				line.Append(l.ToString());
				line.Append("]");
			}
			Trace(line.ToString(),6);
		}
	}
}
