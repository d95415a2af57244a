/*
 * Reads a master data table from the function's XML parameters, indexes it with the SnapMatch core
 * and matches each used page's extracted text against those records, returning one string set per
 * match. InitDocument must run before either WorkDocument overload, because it fills masterdata,
 * whose row 0 holds the column names and whose later rows hold record values aligned to those
 * names. The page-based WorkDocument runs the fulltext engine for each page, turns that page's
 * extraction source into match input and hands it to WorkPage, which builds a fresh index with
 * accent folding and compaction settings and calls FindData. TransformResults maps each match's
 * cells back to the names in row 0, and GetCellsCallback gives the engine a record's raw row by
 * record id. DummyProgress is the no-op progress object handed to EndInit, and SnapmatchParams
 * holds the function's identity.
 */
using System;
using System.Linq;
using System.Xml;
using System.Collections.Generic;
using System.Xml.Serialization;
using CaptureEngines.MLBase.IO;
using CaptureEngines.MLText;
using ZENRATOR.Table;
using DrabeTix.Data.Xml;
using DrabeTix.SnapMatch.Core;
using DrabeTix.SnapMatch.Engine.Implementation;
using DrabeTix.USE;
using ProjectBaseIEE;
using DalmeVia.Common;

namespace Bob
{
    [Serializable]
    public class SnapmatchFunction : BobFunction
    {
        /// <summary>
        /// Row 0 is the header of column names and rows 1 onward are records; a row's index is also
        /// its record id in the core index, so GetCellsCallback can look rows up directly.
        /// </summary>
        private string[][] masterdata;

        public SnapmatchFunction()
        {
        }

        public SnapmatchFunction(string name, SnapmatchParams parameters)
            : base(name, parameters)
        {
        }

        public SnapmatchFunction(NormFieldManager nfm, DataSourceField dataSourceField, AutomationProperties ap, CommonProperties cp, PresentationProperties pp)
            : base(nfm, dataSourceField, ap, cp, pp)
        {
        }

        protected override void DefineTypes()
        {
            this.Parameters = typeof(SnapmatchParams);
            this.ResultType = typeof(BobStringSetsResult);
        }

        public override void RegisterEngines(ApplicationData applicationData)
        {
            base.RegisterEngines(applicationData);
            applicationData.CreateFulltextEngine();
        }

        public override void InitDocument(ApplicationData applicationData, BobRuntimeDocument doc, XmlNode xmlParameters)
        {
            base.InitDocument(applicationData, doc, xmlParameters);
            // Reset on every InitDocument so data from an earlier document does not remain; with
            // no parameters or no master_data list the array stays empty and WorkDocument returns
            // an empty result.
            this.masterdata = new string[0][];
            if (xmlParameters == null) return;
            XmlNode xmlMasterdata = xmlParameters.SelectSingleNode("list[@name='master_data']");
            this.ReadMasterdata(xmlMasterdata);
        }

        /// <summary>
        /// Column names are the distinct name attributes over all struct/string nodes, in
        /// first-seen order; structs with names [NAME1, ORT01] and [NAME1, PSTLZ] give columns
        /// [NAME1, ORT01, PSTLZ]. A list with no struct children still stores the header row, so
        /// masterdata.Length is 1 rather than 0.
        /// </summary>
        private void ReadMasterdata(XmlNode xmlMasterdata)
        {
            if (xmlMasterdata != null)
            {
                List<string[]> allMasterdata = new List<string[]>();
                string[] allColumnNames = xmlMasterdata.SelectNodes("struct/string/@name").Cast<XmlNode>().Select(x => x.Value).Distinct().ToArray();
                allMasterdata.Add(allColumnNames);
                foreach (XmlNode xmlLine in xmlMasterdata.SelectNodes("struct"))
                {
                    allMasterdata.Add(ReadMasterdataLine(allColumnNames, xmlLine));
                }
                masterdata = allMasterdata.ToArray();
            }
        }

        /// <summary>
        /// Fills values by column position, so every row has the header's length; a column the
        /// struct lacks becomes "", so the second struct above yields [its NAME1, "", its PSTLZ].
        /// </summary>
        private static string[] ReadMasterdataLine(string[] allColumnNames, XmlNode line)
        {
            string[] values = new string[allColumnNames.Length];
            XmlNode[] nodes = line.SelectNodes("string").Cast<XmlNode>().ToArray();
            for (int i = 0; i < allColumnNames.Length; i++)
            {
                // SingleOrDefault throws InvalidOperationException if one struct has two string
                // nodes with the same name.
                XmlNode node = nodes.SingleOrDefault(x => x.SelectSingleNode("@name").Value == allColumnNames[i]);
                values[i] = node == null ? "" : node.InnerText;
            }
            return values;
        }

        public override BobResult WorkDocument(ApplicationData applicationData, UsedPages usedPages, string[] cultures, string parentname)
        {
            if (masterdata.Length == 0)
            {
                return new BobStringSetsResult(this.Name, new BobStringSetResult[0]);
            }

            // One entry per match across all pages, in page order.
            var results = new List<BobStringSetResult>();
            foreach (int pageInd in runtimeDocument.GetUsedPageNumbers(usedPages))
            {
                // The matcher reads the page's full text from the file that the fulltext engine writes.
                applicationData.GetFulltextEngine().WorkPage(pageInd);
                // A new matcher is built for each page.
                var matcher = new MatcherImplementation(new DrabeTix.SnapMatch.Engine.Parameters(), new TranformerIndexManager());
                matcher.ContentProvider.UseBelravelData = true;
                matcher.ContentProvider.UsedPages = int.MaxValue;
                List<Source> extractionPage = new List<Source>();
                // Only the source at pageInd is passed, so each match input covers a single page;
                // pageInd is then passed on so cells get the loop's page number.
                extractionPage.Add(((Field)runtimeDocument.PoolDoc).Sources[pageInd]);
                var matchInput = matcher.ContentProvider.ContentFromDrabeTixExtraction(extractionPage);
                var snapmatchResults = WorkPage(matchInput).ToList();
                results.AddRange(TransformResults(snapmatchResults, pageInd));
            }
            return new BobStringSetsResult(this.Name, results.ToArray());
        }

        /// <summary>
        /// Builds the replacement table (defaults plus accented letters folded to plain ones),
        /// indexes masterdata, configures the engine and runs FindData. The index is rebuilt on
        /// every call, so once per page in the page-based WorkDocument.
        /// </summary>
        private List<MatchResult> WorkPage(MatchInput matchInput)
        {
            var coreParameters = new CoreParameters();
            coreParameters.ReplaceStrings.SetDefault();
            coreParameters.ReplaceStrings.Add(new DrabeTix.SnapMatch.Core.ReplaceString("â", "a"));
            coreParameters.ReplaceStrings.Add(new DrabeTix.SnapMatch.Core.ReplaceString("ê", "e"));
            coreParameters.ReplaceStrings.Add(new DrabeTix.SnapMatch.Core.ReplaceString("î", "i"));
            coreParameters.ReplaceStrings.Add(new DrabeTix.SnapMatch.Core.ReplaceString("ô", "o"));
            coreParameters.ReplaceStrings.Add(new DrabeTix.SnapMatch.Core.ReplaceString("û", "u"));
            coreParameters.ReplaceStrings.Add(new DrabeTix.SnapMatch.Core.ReplaceString("á", "a"));
            coreParameters.ReplaceStrings.Add(new DrabeTix.SnapMatch.Core.ReplaceString("é", "e"));
            coreParameters.ReplaceStrings.Add(new DrabeTix.SnapMatch.Core.ReplaceString("í", "i"));
            coreParameters.ReplaceStrings.Add(new DrabeTix.SnapMatch.Core.ReplaceString("ó", "o"));
            coreParameters.ReplaceStrings.Add(new DrabeTix.SnapMatch.Core.ReplaceString("ú", "u"));
            coreParameters.ReplaceStrings.Add(new DrabeTix.SnapMatch.Core.ReplaceString("à", "a"));
            coreParameters.ReplaceStrings.Add(new DrabeTix.SnapMatch.Core.ReplaceString("è", "e"));
            coreParameters.ReplaceStrings.Add(new DrabeTix.SnapMatch.Core.ReplaceString("ì", "i"));
            coreParameters.ReplaceStrings.Add(new DrabeTix.SnapMatch.Core.ReplaceString("ò", "o"));
            coreParameters.ReplaceStrings.Add(new DrabeTix.SnapMatch.Core.ReplaceString("ù", "u"));
            coreParameters.ReplaceStrings.Add(new DrabeTix.SnapMatch.Core.ReplaceString("č", "c"));
            coreParameters.ReplaceStrings.Add(new DrabeTix.SnapMatch.Core.ReplaceString("š", "s"));
            coreParameters.ReplaceStrings.Add(new DrabeTix.SnapMatch.Core.ReplaceString("ž", "z"));
            coreParameters.ReplaceStrings.Add(new DrabeTix.SnapMatch.Core.ReplaceString("ç", "c"));
            coreParameters.ReplaceStrings.Add(new DrabeTix.SnapMatch.Core.ReplaceString("ã", "a"));
            coreParameters.ReplaceStrings.Add(new DrabeTix.SnapMatch.Core.ReplaceString("ñ", "n"));
            coreParameters.ReplaceStrings.Add(new DrabeTix.SnapMatch.Core.ReplaceString("õ", "o"));
            coreParameters.ReplaceStrings.Add(new DrabeTix.SnapMatch.Core.ReplaceString("ë", "e"));
            coreParameters.ReplaceStrings.Add(new DrabeTix.SnapMatch.Core.ReplaceString("ï", "i"));
            coreParameters.ReplaceStrings.Add(new DrabeTix.SnapMatch.Core.ReplaceString("ÿ", "y"));
            coreParameters.ReplaceStrings.Add(new DrabeTix.SnapMatch.Core.ReplaceString("å", "a"));
            coreParameters.ReplaceStrings.Add(new DrabeTix.SnapMatch.Core.ReplaceString("ů", "u"));
            coreParameters.ReplaceStrings.Add(new DrabeTix.SnapMatch.Core.ReplaceString("ą", "a"));
            coreParameters.ReplaceStrings.Add(new DrabeTix.SnapMatch.Core.ReplaceString("ć", "c"));
            coreParameters.ReplaceStrings.Add(new DrabeTix.SnapMatch.Core.ReplaceString("ę", "e"));
            coreParameters.ReplaceStrings.Add(new DrabeTix.SnapMatch.Core.ReplaceString("ł", "I"));
            coreParameters.ReplaceStrings.Add(new DrabeTix.SnapMatch.Core.ReplaceString("ń", "n"));
            coreParameters.ReplaceStrings.Add(new DrabeTix.SnapMatch.Core.ReplaceString("ś", "s"));
            coreParameters.ReplaceStrings.Add(new DrabeTix.SnapMatch.Core.ReplaceString("ź", "z"));
            coreParameters.ReplaceStrings.Add(new DrabeTix.SnapMatch.Core.ReplaceString("ż", "z"));
            
            var engine = ReadMasterdata(coreParameters).GetRunInterface();

            // The engine asks for a record's cells by id; ids are masterdata row indexes, because
            // ReadMasterdata adds each record with iRow.
            engine.GetCellsToRecordIdCallBack = GetCellsCallback;
            // Confidences here are fractions; TransformResults multiplies by 100, so 0.5
            // corresponds to 50 in the output.
            engine.MinimalConfidence = 0.5;
            engine.AllOccurences = true;
            // Compaction is limited to the named columns; these names are compared with the column
            // names read from the XML.
            engine.CompactParams.AllColumns = false;
            engine.CompactParams.CompactColumns.Add("NAME1");
            engine.CompactParams.CompactColumns.Add("NAME2");
            engine.CompactParams.CompactColumns.Add("STRAS");
            engine.CompactParams.CompactColumns.Add("ORT01");
            engine.CompactParams.CompactColumns.Add("PSTLZ");
            engine.CompactParams.CompactColumns.Add("PSTL2");
            engine.CompactParams.CompactColumns.Add("PFACH");
            engine.CompactParams.VerMaxMatchesDistance = 2;
            engine.CompactParams.HorMaxMatchesDistance = 1;

            return engine.FindData(matchInput);
        }

        /// <summary>
        /// Runs against caller-supplied input with no fulltext step and no empty-masterdata check,
        /// so InitDocument must have loaded master data first or ReadMasterdata fails on
        /// masterdata[0]. Page numbers come from each cell's zone because pageInd keeps its default
        /// of -1.
        /// </summary>
        public BobResult WorkDocument(MatchInput matchInput)
        {
            var results = WorkPage(matchInput);
            return new BobStringSetsResult(this.Name, TransformResults(results));
        }

        /// <summary>
        /// Cell iCell of a match is named after header column iCell, and each set is named by its
        /// position in the list ("0", "1", ...). Confidences are scaled by 100 and rounded with
        /// Math.Round's default to-even rule: 0.874 gives 87 and 0.125 gives 12.
        /// </summary>
        private BobStringSetResult[] TransformResults(List<MatchResult> snapmatchResults, int pageInd = -1)
        {
            string[] allColumnNames = masterdata[0];
            BobStringSetResult[] sets = new BobStringSetResult[snapmatchResults.Count];
            for (int i = 0; i < sets.Length; i++)
            {
                MatchResult result = snapmatchResults[i];

                List<MatchCellResult> snapCells = result.MatchCellResults;
                BobStringResult[] cells = new BobStringResult[snapCells.Count];
                for (int iCell = 0; iCell < snapCells.Count; iCell++)
                {
                    var snapCell = snapCells[iCell];
                    BobStringResult cell = new BobStringResult(allColumnNames[iCell], snapCell.RecordValue) { RawResult = snapCell.FoundValue, Confidence = (int)Math.Round(snapCell.Confidence * 100) };
                    // Cells without a zone keep no zone or page number.
                    if (snapCell.Zone != null)
                    {
                        cell.Zone = snapCell.Zone.Rect;
                    
                    
                        // -1 is the default when called from the MatchInput overload, so the page
                        // is taken from the zone; otherwise the caller's page index wins.
                        if(pageInd == -1)
                        {
                            cell.PageNumber = snapCell.Zone.PageIndex;
                        }
                        else
                        {
                            cell.PageNumber = pageInd;
                        }
                    }
                    cells[iCell] = cell;
                }
                int confidence = (int)Math.Round(snapmatchResults[i].Confidence * 100);
                BobStringSetResult set = new BobStringSetResult(i.ToString(), cells, confidence, true);
                sets[i] = set;
            }
            return sets;
        }

        /// <summary>
        /// Row 0 is the header, so real record ids start at 1.
        /// </summary>
        private string[] GetCellsCallback(long recordId)
        {
            return masterdata[recordId];
        }

        /// <summary>
        /// Columns are added between BeginInit and the records; the ID column is added without an
        /// index. Each record gets its row index both as its string key and as its numeric id.
        /// </summary>
        private ICoreFactory ReadMasterdata(CoreParameters coreParameters)
        {
            ICoreFactory coreFactory = CoreFactory.Create(coreParameters);
            IInitialization init = coreFactory.GetInitializationInterface();
            init.BeginInit();
            foreach (string name in masterdata[0])
            {
                bool buildIndex = name != "ID";
                Column c = new Column(name, buildIndex);
                coreParameters.Columns.Add(c);
            }
            for (int iRow = 1; iRow < masterdata.Length; iRow++)
            {
                var row = masterdata[iRow];
                // A row from ReadMasterdataLine is empty only when the header has no columns.
                if (!row.Any())
                {
                    throw new ArgumentOutOfRangeException("Incomplete snapmatch input data in line " + iRow);
                }
                init.AddRecord(iRow.ToString(), iRow, row);
            }
            init.EndInit(new DummyProgress());
            return coreFactory;
        }

        public override BobResult ReadCloudResult(SerializationResult result)
        {
            // Throws InvalidCastException if the result is not a StringSetsSerializationResult.
            return new BobStringSetsResult((StringSetsSerializationResult)result);
        }

        public override BobResult ConvertToBobResult(IField datapoolField)
        {
            return new BobStringSetsResult(datapoolField);
        }
    }

    /// <summary>
    /// Progress sink that ignores labels, values and display calls; any caller of Increment gets
    /// NotSupportedException.
    /// </summary>
    public class DummyProgress : IProgressDialog, IWaitDialog
    {
        public string Label { get; set; }
        public int Maximum { get; set; }
        public int Value { get; set; }

        public void Hide()
        {
        }

        public bool Increment()
        {
            throw new NotSupportedException();
        }

        public void Refresh()
        {
        }

        public void Show()
        {
        }
    }
    
    public class SnapmatchParams : BobParams
    {
        public SnapmatchParams()
        {
            // The id is the full type name of SnapmatchFunction, which ties these parameters to
            // that function.
            this.Id = typeof(SnapmatchFunction).FullName;
            this.Name = "Snapmatch";
            this.Learning = false;
        }
    }
}
