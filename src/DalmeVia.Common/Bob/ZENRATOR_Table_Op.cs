/*
 * Runs and trains the table engines for one table and picks which result to keep. Usage reads the
 * template model, and the global model when enabled, extracts with the zenrator and topdown
 * engines and falls back to the global engine only when both are empty. Vote swaps matching rows
 * for DSE rows, ranks the engines by the learned history and attaches every engine result to the
 * chosen table under a fixed name. SortOutEngineResults recovers those results by name and cleans
 * them, AssociateLines pairs each with the validated table, and Learn trains the layout and global
 * models from such pairs.
 */
namespace Bob
{
  using ContSelfAdapt;
  using ZENRATOR.Table;
  using DrabeTix.Diagnostics.Tracing;
  using System.Collections.Generic;
  using System.Linq;
  using System.Reflection;

  public class ZENRATOR_Table_Op : ZENRATOR_Instance
  {
    /// <summary>
    /// Relation of the model shared by all templates; Usage reads it only when the Global flag is
    /// set.
    /// </summary>
    private const string global = "global";
    private ITrace trace = TraceManager.GetTracer(MethodInfo.GetCurrentMethod().DeclaringType);

    /// <summary>
    /// Initializes a new instance of the ZENRATOR_Table_Op class.
    /// </summary>
    /// <param name="tableName">Table name which is part of the CS-Adapt model.</param>
    public ZENRATOR_Table_Op(string tableName, string firstColName, ZENRATOR.Table.TableParams engineParams)
      : base(tableName, tableName)
    {
      this.FirstColName = firstColName;
      this.EngineParams = engineParams;

      // A null configuration becomes a default TableParams, so later code reads
      // EngineParams.Algorithm without a null check.
      if (this.EngineParams == null)
        this.EngineParams = new ZENRATOR.Table.TableParams();
    }

    /// <summary>
    /// Gets or sets the debug model for simulating that model exists on debug purpose.
    /// </summary>
    public string DebugModel { get; set; }

    /// <summary>
    /// Gets or sets configuration that is needed for extraction and learning.
    /// Contains things like the algorithm to use for every column.
    /// </summary>
    public ZENRATOR.Table.TableParams EngineParams { get; private set; }

    /// <summary>
    /// Only used to build the third lookup key in GetCharModel.
    /// </summary>
    private string FirstColName { get; set; }

    /// <summary>
    /// Returns the name of the ZENRATOR model for the table engine.
    /// </summary>
    private string GetZenratorModelName()
    {
      // Primary key: instance name, two dots, table name; it is the only key SetCharModel writes.
      return this.InstanceName + ".." + this.TableName;
    }

    /// <summary>
    /// Returns the character model of the instance for a given relation from the database.
    /// Keys are handled in ZENRATOR.
    /// </summary>
    /// <returns>Char model of this instance.</returns>
    public override string GetCharModel(string Relation, string preFixKey2 = null)
    {
      // Keys are tried in a fixed order and the first entry with a non-null ParamChar wins;
      // preFixKey2, when given, goes in front of each key. Since writes go only to the primary
      // key, once a model is learned the later keys are no longer reached.
      string colName = this.GetZenratorModelName();
      var zenratorModel = this.DBhandler.GetOptParamStr(Relation, (preFixKey2 == null) ? colName : preFixKey2 + colName);
      if (zenratorModel != null && zenratorModel.ParamChar != null)
      {
        this.trace.WriteFinest(this.WriteModelTrace("Read", zenratorModel.ParamChar));
        return zenratorModel.ParamChar;
      }

      colName = this.InstanceName + "." + this.InstanceName + "." + this.TableName;
      zenratorModel = this.DBhandler.GetOptParamStr(Relation, (preFixKey2 == null) ? colName : preFixKey2 + colName);
      if (zenratorModel != null && zenratorModel.ParamChar != null)
      {
        this.trace.WriteFinest(this.WriteModelTrace("Read", zenratorModel.ParamChar));
        return zenratorModel.ParamChar;
      }

      colName = this.InstanceName + "." + this.FirstColName + "." + this.TableName;
      zenratorModel = this.DBhandler.GetOptParamStr(Relation, (preFixKey2 == null) ? colName : preFixKey2 + colName);
      if (zenratorModel != null && zenratorModel.ParamChar != null)
      {
        this.trace.WriteFinest(this.WriteModelTrace("Read", zenratorModel.ParamChar));
        return zenratorModel.ParamChar;
      }

      // backward compatibility
      if (GetZenratorModelName() == "InvoiceAmountBlockTaxes..InvoiceAmountBlockTaxes")
      {
        // Only for that one primary key, an entry under another table key is tried last.
        colName = "InvoiceAmountBlock_taxBlocks..InvoiceAmountBlock_taxBlocks";
        zenratorModel = this.DBhandler.GetOptParamStr(Relation, (preFixKey2 == null) ? colName : preFixKey2 + colName);
        if (zenratorModel != null && zenratorModel.ParamChar != null)
        {
          this.trace.WriteFinest(this.WriteModelTrace("Read", zenratorModel.ParamChar));
          return zenratorModel.ParamChar;
        }
      }

      // No entry under any key; GetModel turns this into an empty string and Usage then skips the
      // engines.
      return null;
    }

    /// <summary>
    /// Sets the character model of the instance for a given relation into the database.
    /// </summary>
    /// <param name="model">Character model to write into the database.</param>
    /// <param name="relation">Relation for the given model.</param>
    public override void SetCharModel(string model, string relation)
    {
      string colName = this.GetZenratorModelName();
      // Written without preFixKey2, since this method takes none.
      this.DBhandler.SetOptParamStr(model, relation, colName);
      this.trace.WriteFinest(this.WriteModelTrace("Written", model));
    }

    /// <summary>
    /// Gets a list of the CS-Adapt model names for a given table instance.
    /// Each name refers to a DB entry for a single column in a table.
    /// </summary>
    public override string[] GetModelNames()
    {
      return new string[] { this.GetZenratorModelName() };
    }

    /// <summary>
    /// Both tables become lines limited to the configured columns, and TableWrapper pairs
    /// recognized lines with validated ones; these pairs are what the voter counts and Learn trains
    /// on.
    /// </summary>
    public static TableLinePair[] PrepareLearn(BobTableResult recData, BobTableResult valData, ColumnDescription[] configuredColumns, ZENRATOR.Table.TableParams engineParams)
    {
      var linesRecData = recData.ToTableLines(configuredColumns);
      var linesValData = valData.ToTableLines(configuredColumns);

      return TableWrapper.PrepareLearn(linesRecData, linesValData, engineParams);
    }

    /// <summary>
    /// Trains up to two models from the same pages: the layout model with only the Traditional and
    /// TopDown flags and the global model with only Global. With Traditional and Global set and
    /// layout "inv", the inv model learns from the zenrator pairs and the global model from the
    /// global pairs.
    /// </summary>
    public void Learn(TableLinePair[] associatedLinesZenrator, TableLinePair[] associatedLinesTop, TableLinePair[] associatedLinesGlobal, FulltextContainer pages, string layout)
    {
      ZENRATOR.Table.TableParams learnParams = null;
      string model = null;

      if (layout != null && layout.Length > 0)
      {
        // The layout model serves both the zenrator and layout engines, so learning keeps only those
        // flags.
        learnParams = this.EngineParams.Clone(this.EngineParams.Algorithm & (ZENRATOR.Table.TableParams.AlgorithmEnum.Traditional | ZENRATOR.Table.TableParams.AlgorithmEnum.TopDown));
        // With neither flag set, the layout model is neither read nor written.
        if (learnParams.Algorithm != ZENRATOR.Table.TableParams.AlgorithmEnum.nothing)
        {
          // When zenrator is enabled, its line pairs train the layout model; otherwise the topdown
          // pairs do.
          TableLinePair[] associatedLinesLayout = (this.EngineParams.Algorithm & ZENRATOR.Table.TableParams.AlgorithmEnum.Traditional) != 0 ? associatedLinesZenrator : associatedLinesTop;

          model = GetModel(layout);
          model = TableWrapper.Learn(associatedLinesLayout, pages, model, learnParams);
          this.SetCharModel(model, layout);

          this.trace.WriteFine("Updated table model in database");
        }
      }

      // The global model is updated whether or not a layout was given.
      learnParams = this.EngineParams.Clone(this.EngineParams.Algorithm & ZENRATOR.Table.TableParams.AlgorithmEnum.Global);
      if (learnParams.Algorithm != ZENRATOR.Table.TableParams.AlgorithmEnum.nothing)
      {
        model = GetModel(global);

        model = TableWrapper.Learn(associatedLinesGlobal, pages, model, learnParams);
        this.SetCharModel(model, global);
      }
    }

    /// <summary>
    /// Cells with unconfigured names are dropped right after extraction, so each engine result
    /// holds only configured columns.
    /// </summary>
    private static BobTableResult Extract(FulltextContainer pages, string model, ColumnDescription[] configuredColumns, string name, ZENRATOR.Table.TableParams parameters)
    {
      BobTableResult result = new BobTableResult(TableWrapper.Extract(pages, model, configuredColumns, parameters), name);
      result.RemoveUnknownCells(configuredColumns.Select(x => x.Name).ToArray());

      return result;
    }

    /// <summary>
    /// Executes the Engine using.
    /// </summary>
    /// <param name="pages">Parsed pages</param>
    /// <param name="template">Hash value of the text file</param>
    public void Usage(FulltextContainer pages, ColumnDescription[] configuredColumns, string template, out BobTableResult resZENRATOR, out BobTableResult resTopdown, out BobTableResult resGlobal)
    {
      this.trace.WriteFine("Calling ZENRATOR_Table_Op:Usage with template " + template);

      // Extraction still runs with no columns configured; only a warning is written.
      if (configuredColumns.Length == 0)
        this.trace.WriteWarning("ZENRATOR_Table_Op:Usage : No table columns configured!");

      string zenratorModel = null;
      string globalModel = null;

      // handling of debug models
      if (this.DebugModel != null)
      {
        // The debug model replaces the template model and globalModel stays null, so the global
        // engine does not run here.
        zenratorModel = this.DebugModel;
      }
      // reading models
      else
      {
        // The template model feeds both the zenrator and topdown engines.
        zenratorModel = GetCharModel(template);

        if ((this.EngineParams.Algorithm & ZENRATOR.Table.TableParams.AlgorithmEnum.Global) != 0)
          globalModel = GetCharModel(global);
      }

      // Results stay null for disabled engines or a missing model; Vote and DecideVoting skip null
      // results.
      resZENRATOR = null;
      resTopdown = null;
      resGlobal = null;

      if (!string.IsNullOrEmpty(zenratorModel))
      {
        // Each engine gets a parameter copy carrying only its own flag, so each extraction is
        // asked for one algorithm.
        if ((this.EngineParams.Algorithm & ZENRATOR.Table.TableParams.AlgorithmEnum.Traditional) != 0)
          resZENRATOR = Extract(pages, zenratorModel, configuredColumns, this.TableName, this.EngineParams.Clone(ZENRATOR.Table.TableParams.AlgorithmEnum.Traditional));

        if ((this.EngineParams.Algorithm & ZENRATOR.Table.TableParams.AlgorithmEnum.TopDown) != 0)
          resTopdown = Extract(pages, zenratorModel, configuredColumns, this.TableName, this.EngineParams.Clone(ZENRATOR.Table.TableParams.AlgorithmEnum.TopDown));
      }

      // The global model is used only when neither the zenrator nor the topdown engine found anything.
      if (!string.IsNullOrEmpty(globalModel))
      {
        // A null result and an empty one both count as nothing found.
        if (resZENRATOR == null || resZENRATOR.IsEmpty)
        {
          if (resTopdown == null || resTopdown.IsEmpty)
          {
            resGlobal = Extract(pages, globalModel, configuredColumns, this.TableName, this.EngineParams.Clone(ZENRATOR.Table.TableParams.AlgorithmEnum.Global));
          }
        }
      }

      this.trace.WriteFine("Ending ZENRATOR_Table_Op:Usage with template " + template);
    }

    /// <summary>
    /// Picks a table by voting after trying to swap zenrator, topdown and global rows for matching DSE
    /// rows. The engine results are attached to the chosen table as TempResults, for
    /// SortOutEngineResults.
    /// </summary>
    public static BobTableResult Vote(string history, BobTableResult resultZENRATOR, BobTableResult resultTOP, BobTableResult resultGlobal, BobTableResult resultDSE, ColumnDescription[] columns, string tableName, ZENRATOR.Table.TableParams engineParams)
    {
      // Ok rows may be replaced by DSE rows first, so the vote and the attached TempResults both
      // see the enhanced rows.
      resultZENRATOR = EnhanceZENRATORResult(resultZENRATOR, resultDSE, columns, engineParams);
      resultTOP = EnhanceZENRATORResult(resultTOP, resultDSE, columns, engineParams);
      resultGlobal = EnhanceZENRATORResult(resultGlobal, resultDSE, columns, engineParams);


      BobTableResult zenratorResult = DecideVoting(history, resultZENRATOR, resultTOP, resultGlobal, resultDSE, tableName, columns.Select(x => x.Name).ToArray());

      // Names are reset so SortOutEngineResults can find each result by name in TempResults.
      if (resultZENRATOR != null)
      {
        resultZENRATOR.Name = BobTableResult.NameZENRATOR;
        zenratorResult.TempResults.Add(resultZENRATOR);
      }

      if (resultTOP != null)
      {
        resultTOP.Name = BobTableResult.NameTopdown;
        zenratorResult.TempResults.Add(resultTOP);
      }

      if (resultGlobal != null)
      {
        resultGlobal.Name = BobTableResult.NameGlobal;
        zenratorResult.TempResults.Add(resultGlobal);
      }

      if (resultDSE != null)
      {
        resultDSE.Name = BobTableResult.NameDSE;
        zenratorResult.TempResults.Add(resultDSE);
      }

      return zenratorResult;
    }

    /// <summary>
    /// History symbols here must match those written by ZENRATOR_TableVoting_Op.UpdateModel.
    /// DefaultPreference breaks ties with zenrator first, then topdown, then DSE or global.
    /// </summary>
    private static BobTableResult DecideVoting(string history, BobTableResult resultZENRATOR, BobTableResult resultTOP, BobTableResult resultGlobal, BobTableResult resultDSE, string tableName, string[] learnableColumns)
    {
      // Engines are listed as zenrator, DSE, topdown, global with preferences 0, 2, 1 and 2; each
      // counts only its own three symbols in the shared history string.
      List<TableEngine> engines = new List<TableEngine>();

      if (resultZENRATOR != null)
      {
        TableEngine zenratorEngine = new TableEngine(BobTableResult.NameZENRATOR, 0, 'C', 'c', 'ċ', resultZENRATOR);
        zenratorEngine.ReadHistory(history);

        zenratorEngine.NumFoundColumnsPerLine = resultZENRATOR.GetNumFoundColumnsPerLine(learnableColumns);

        engines.Add(zenratorEngine);
      }

      if (resultDSE != null)
      {
        TableEngine dseEngine = new TableEngine(BobTableResult.NameDSE, 2, 'D', 'd', (char)0x1e0d, resultDSE);
        dseEngine.ReadHistory(history);

        dseEngine.NumFoundColumnsPerLine = resultDSE.GetNumFoundColumnsPerLine(learnableColumns);

        engines.Add(dseEngine);
      }

      if (resultTOP != null)
      {
        TableEngine topdownEngine = new TableEngine(BobTableResult.NameTopdown, 1, 'T', 't', 'ṭ', resultTOP);
        topdownEngine.ReadHistory(history);

        topdownEngine.NumFoundColumnsPerLine = resultTOP.GetNumFoundColumnsPerLine(learnableColumns);

        engines.Add(topdownEngine);
      }

      if (resultGlobal != null)
      {
        TableEngine globalEngine = new TableEngine(BobTableResult.NameGlobal, 2, 'G', 'g', 'ġ', resultGlobal);
        globalEngine.ReadHistory(history);

        globalEngine.NumFoundColumnsPerLine = resultGlobal.GetNumFoundColumnsPerLine(learnableColumns);

        engines.Add(globalEngine);
      }

      if (engines.Any())
      {
        if (engines.Count > 1)
        {
          // NumNormalizableLines counts an engine's lines that reach the largest column count of
          // any engine. Zenrator lines with 3, 3 and 2 columns and topdown lines with 3 and 1 give
          // a maximum of 3, so zenrator gets 2 and topdown 1; at equal Quality 2 is at least twice
          // 1, so zenrator ranks first.
          IEnumerable<int> amountOfColumnsFound = engines.SelectMany(x => x.NumFoundColumnsPerLine);

          // Max throws on an empty sequence, so when no engine found any line the counts stay 0.
          if (amountOfColumnsFound.Any())
          {
            int maxColumns = amountOfColumnsFound.Max();

            for (int i = 0; i < engines.Count; i++)
            {
              engines[i].NumNormalizableLines = engines[i].NumFoundColumnsPerLine.
                Count(x => x == maxColumns);
            }
          }

          // With a single engine there is no sort and its count stays 0.
          engines.Sort(new TableEngineComparer());
        }

        // The first engine with at least as many good as bad symbols wins; with an empty history
        // every engine has 0 against 0, so the top-ranked one wins.
        for (int i = 0; i < engines.Count; i++)
        {
          if (engines[i].IsAcceptable)
            return engines[i].Result.Clone() as BobTableResult;
        }

        // Reached only when no engine is acceptable; the top-ranked one is returned anyway.
        return engines[0].Result.Clone() as BobTableResult;
      }
      else
        return new BobTableResult(tableName);
    }

    public static BobTableResult EnhanceZENRATORResult(BobTableResult resultZENRATOR, BobTableResult resultDSE,
     ColumnDescription[] columns, ZENRATOR.Table.TableParams engineParams)
    {
      // Only when both results exist and the engine result's State is Ok; otherwise the engine
      // result, null included, comes back unchanged.
      if (resultZENRATOR != null && resultDSE != null && resultZENRATOR.State == BobResultState.Ok)
      {
        // Copies the rows so that index i in linesZENRATOR still matches the row index in Items while
        // rows are replaced.
        var rowsZENRATOR = resultZENRATOR.Items.ToArray();
        // Only DSE rows in MULTIPLEMATCH state are candidates for replacement.
        var rowsDSE = resultDSE.Items.Where(x => x.State == BobResultState.MULTIPLEMATCH).ToArray();

        TableLine[] linesZENRATOR = BobTableResult.ToTableLines(columns, rowsZENRATOR);
        TableLine[] linesDSE = BobTableResult.ToTableLines(columns, rowsDSE);

        // DSE lines go in as recognized and engine lines as validated, and only identical pairs
        // are kept, so LineVal is an engine line and LineRec its DSE match.
        var compareResult = TableWrapper.PrepareLearn(linesDSE, linesZENRATOR, engineParams).Where(x => x.Identical);

        for (int i = 0; i < resultZENRATOR.Items.Length; i++)
        {
          if (resultZENRATOR.Items[i].State == BobResultState.Ok)
          {
            var pair = compareResult.
              Where(x => x.LineVal.Equals(linesZENRATOR[i])).FirstOrDefault();

            if (pair != null)
            {
              // Clones are rearranged so pair.LineRec and linesDSE stay as they were; the first
              // DSE row equal after rearranging replaces row i, and rows not in Ok state are left
              // alone.
              TableLine match = pair.LineRec.Clone() as TableLine;
              match.RearrangeCells();

              for (int j = 0; j < rowsDSE.Length; j++)
              {
                TableLine compare = linesDSE[j].Clone() as TableLine;
                compare.RearrangeCells();

                if (match.Equals(compare))
                {
                  resultZENRATOR.Items[i] = rowsDSE[j];
                  break;
                }
              }
            }
          }
        }
      }

      // Items are changed in place, so the returned object is the one passed in.
      return resultZENRATOR;
    }

    /// <summary>
    /// Pairs each of the three engine results with the validated table, using each engine's own
    /// flag.
    /// </summary>
    public static void AssociateLines(ColumnDescription[] columns, BobTableResult valRes, BobTableResult zenratorRes, BobTableResult topRes, BobTableResult globalRes, ZENRATOR.Table.TableParams engineParams,
    out TableLinePair[] zenratorPairs, out TableLinePair[] topPairs, out TableLinePair[] globalPairs)
    {
      zenratorPairs = AssociateLines(columns, valRes, zenratorRes, ZENRATOR.Table.TableParams.AlgorithmEnum.Traditional, BobTableResult.NameZENRATOR, engineParams);
      topPairs = AssociateLines(columns, valRes, topRes, ZENRATOR.Table.TableParams.AlgorithmEnum.TopDown, BobTableResult.NameTopdown, engineParams);
      globalPairs = AssociateLines(columns, valRes, globalRes, ZENRATOR.Table.TableParams.AlgorithmEnum.Global, BobTableResult.NameGlobal, engineParams);
    }

    private static TableLinePair[] AssociateLines(ColumnDescription[] columns, BobTableResult valRes, BobTableResult res, ZENRATOR.Table.TableParams.AlgorithmEnum algo, string resName, ZENRATOR.Table.TableParams engineParams)
    {
      // A disabled engine yields no pairs, so the voter counts nothing for it.
      if ((engineParams.Algorithm & algo) == ZENRATOR.Table.TableParams.AlgorithmEnum.nothing)
        return new TableLinePair[0];

      // A missing result is paired as an empty table named after the engine, so the validated
      // lines still show up in the pairs.
      if (res == null)
        return (PrepareLearn(new BobTableResult(resName), valRes, columns, engineParams));
      else
      {
        var pairs = PrepareLearn(res, valRes, columns, engineParams);
        // The pairs are also kept on the result itself.
        res.LearnPairs = pairs;

        return pairs;
      }
    }

    /// <summary>
    /// Gets the CS-Adapt DB model for this table instance.
    /// </summary>
    /// <param name="layout">filename</param>
    /// <returns></returns>
    private string GetModel(string layout)
    {
      // Null and empty entries both become an empty string, which TableWrapper.Learn gets as the
      // starting model.
      var modelEntry = this.GetCharModel(layout);

      string model = string.Empty;
      if (!string.IsNullOrEmpty(modelEntry))
        model = modelEntry;

      return model;
    }

    public static void SortOutEngineResults(BobTableResult recRes, BobTableResult valRes, string[] configuredColumns,
      out BobTableResult zenratorResult, out BobTableResult topResult, out BobTableResult globalResult, out BobTableResult dseResult)
    {
      // SingleOrDefault throws if two TempResults share a name; a result Vote did not attach comes
      // back null.
      zenratorResult = recRes.TempResults.Where(x => x is BobTableResult && x.Name == BobTableResult.NameZENRATOR).SingleOrDefault() as BobTableResult;
      topResult = recRes.TempResults.Where(x => x is BobTableResult && x.Name == BobTableResult.NameTopdown).SingleOrDefault() as BobTableResult;
      globalResult = recRes.TempResults.Where(x => x is BobTableResult && x.Name == BobTableResult.NameGlobal).SingleOrDefault() as BobTableResult;
      dseResult = recRes.TempResults.Where(x => x is BobTableResult && x.Name == BobTableResult.NameDSE).SingleOrDefault() as BobTableResult;

      if (zenratorResult != null)
      {
        zenratorResult.RemoveUnknownCells(configuredColumns);
        zenratorResult.RemoveEmptyCells();
      }

      if (topResult != null)
      {
        topResult.RemoveUnknownCells(configuredColumns);
        topResult.RemoveEmptyCells();
      }

      if (globalResult != null)
      {
        globalResult.RemoveUnknownCells(configuredColumns);
        globalResult.RemoveEmptyCells();
      }

      if (dseResult != null)
      {
        dseResult.RemoveUnknownCells(configuredColumns);

        // DSE cells are further limited to column names found in the validated rows, unless there
        // are no rows; this reads valRes before its own cleanup below.
        if (valRes.Items.Any())
        {
          string[] columnNames = valRes.Items.SelectMany(x => x.Cells.Select(y => y.Name)).Distinct().ToArray();
          dseResult.RemoveUnknownCells(columnNames);
        }

        dseResult.RemoveEmptyCells();
      }

      // The validated table is cleaned the same way, keeping only configured, non-empty cells like
      // the engine results.
      valRes.RemoveUnknownCells(configuredColumns);
      valRes.RemoveEmptyCells();
    }
  }
}
