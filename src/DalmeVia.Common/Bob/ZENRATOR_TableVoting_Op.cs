/*
 * Keeps a learned history of which table engine produced the best lines. Learn counts each
 * engine's line pairs as good, bad or deleted, scales the counts and appends one symbol per scaled
 * unit to the global model and, for a non-empty layout, to that layout's model, both going through
 * GetCharModel and SetCharModel. A stored model is a version number, a separator and the symbols;
 * GetModel strips the version, converts version 0 symbols and drops any model that still holds
 * digits. Usage returns that symbol string for a template.
 */
namespace Bob
{
  using ZENRATOR;
  using ContSelfAdapt;
  using ZENRATOR.Table;
  using DrabeTix.Diagnostics.Tracing;
  using System;
  using System.Globalization;
  using System.Linq;
  using System.Reflection;

  /// <summary>
  /// This instance votes which of the table engines provides the best
  /// solution. It learns which engine was the best in the last documents and works
  /// out which one will be the best now.
  /// </summary>
  public class ZENRATOR_TableVoting_Op : ZENRATOR_Instance
  {
    /// <summary>
    /// Logging ...
    /// </summary>
    private readonly ITrace trace = TraceManager.GetTracer(MethodInfo.GetCurrentMethod().DeclaringType);

    /// <summary>
    /// Prefix for identifying the instance at different places.
    /// </summary>
    private readonly string namePrefix = "tablevoting_";

    /// <summary>
    /// Every update writes version 1 first, then this separator, then the symbol history.
    /// </summary>
    private static readonly char modelVersionSeparator = '■';
    private static readonly int currentModelVersion = 1;

    /// <summary>
    /// Initializes a new instance of the ZENRATOR_TableVoting_Op class.
    /// </summary>
    /// <param name="name">Name of the instance.</param>
    public ZENRATOR_TableVoting_Op(string name)
        : base(name)
    { }

    /// <summary>
    /// Gets the name of the instance depending on a context. For the Voter the
    /// instance name is prefixed with a constant because often there is not context.
    /// </summary>
    /// <param name="ColIndex">-</param>
    /// <returns>Instance name</returns>
    public override string GetInstRef(int ColIndex = -1)
    {
      // ColIndex is not used, so every column gets the same key: the prefix, the instance name
      // twice, then TableName.
      return this.namePrefix + this.InstanceName + "." + this.InstanceName + "." + TableName;
    }

    private string GetModel(string template)
    {
      var result = this.GetCharModel(template, null);
      if (result == null) result = "";

      int modelVersion = 0;
      // Exactly one separator gives a version and the text after it; text with no separator or
      // with several is kept whole as version 0, and int.Parse throws when the part before the
      // separator is not an integer.
      string[] splt = result.Split(modelVersionSeparator);
      if (splt.Length == 2)
      {
        modelVersion = int.Parse(splt[0], CultureInfo.InvariantCulture);
        result = splt[1];
      }

      // For version 0, lowercase c, d and t become the zenrator, DSE and topdown delete symbols; g
      // is left unchanged.
      if (modelVersion == 0) result = Compatibility(result);

      // A digit means a version prefix was not split off, as with two separators, so the whole
      // history is dropped rather than miscounted.
      if (result.Any(x => char.IsDigit(x))) result = "";

      return result;
    }

    private static string Compatibility(string history)
    {
      history = history.Replace('c', 'ċ');
      history = history.Replace('d', 'ḍ');
      history = history.Replace('t', 'ṭ');
      return history;
    }

    /// <summary>
    /// Null arrays count as empty. The same counts go into the global model and, when layout is
    /// non-empty, into the layout model.
    /// </summary>
    public void Learn(TableLinePair[] zenratorResult, TableLinePair[] topResult, TableLinePair[] globalResult, TableLinePair[] dseResult, string layout)
    {
      if (zenratorResult == null) zenratorResult = new TableLinePair[0];
      if (topResult == null) topResult = new TableLinePair[0];
      if (globalResult == null) globalResult = new TableLinePair[0];
      if (dseResult == null) dseResult = new TableLinePair[0];

      string model;

      model = GetModel("global");
      model = UpdateModel(zenratorResult, topResult, globalResult, dseResult, model);
      this.SetCharModel(model, "global");

      if (layout != null && layout.Length > 0)
      {
        model = GetModel(layout);
        model = UpdateModel(zenratorResult, topResult, globalResult, dseResult, model);
        this.SetCharModel(model, layout);
      }
    }

    private static string UpdateModel(TableLinePair[] zenratorResult, TableLinePair[] topResult, TableLinePair[] globalResult, TableLinePair[] dseResult, string model)
    {
      if (model == null) model = "";

      double zenratorGood = 0, zenratorBad = 0, zenratorDelete = 0;
      double topGood = 0, topBad = 0, topDelete = 0;
      double globalGood = 0, globalBad = 0, globalDelete = 0;
      double dseGood = 0, dseBad = 0, dseDelete = 0;

      Count(zenratorResult, out zenratorGood, out zenratorBad, out zenratorDelete);
      Count(topResult, out topGood, out topBad, out topDelete);
      Count(globalResult, out globalGood, out globalBad, out globalDelete);
      Count(dseResult, out dseGood, out dseBad, out dseDelete);

      var total = zenratorGood + zenratorBad + zenratorDelete + topGood + topBad + topDelete + globalGood + globalBad + globalDelete + dseGood + dseBad + dseDelete;

      // With no pairs the symbols are left as they are, but the version prefix is still added
      // below.
      if (total > 0)
      {
        // A document adds about 50 times the square root of its pair count in symbols: with 100
        // pairs compress is 5, so 80 good zenrator pairs add 400 C and 20 bad add 100 c.
        var compress = 50 / Math.Sqrt(total);

        zenratorGood = (int)Math.Round(zenratorGood * compress);
        zenratorBad = (int)Math.Round(zenratorBad * compress);
        zenratorDelete = (int)Math.Round(zenratorDelete * compress);

        topGood = (int)Math.Round(topGood * compress);
        topBad = (int)Math.Round(topBad * compress);
        topDelete = (int)Math.Round(topDelete * compress);

        globalGood = (int)Math.Round(globalGood * compress);
        globalBad = (int)Math.Round(globalBad * compress);
        globalDelete = (int)Math.Round(globalDelete * compress);

        dseGood = (int)Math.Round(dseGood * compress);
        dseBad = (int)Math.Round(dseBad * compress);
        dseDelete = (int)Math.Round(dseDelete * compress);

        // The symbol order must match the TableEngine symbols created in
        // ZENRATOR_Table_Op.DecideVoting, or the history is counted for the wrong engine.
        for (int i = 0; i < zenratorGood; i++) model += "C";
        for (int i = 0; i < zenratorBad; i++) model += "c";
        for (int i = 0; i < zenratorDelete; i++) model += "ċ";

        for (int i = 0; i < topGood; i++) model += "T";
        for (int i = 0; i < topBad; i++) model += "t";
        for (int i = 0; i < topDelete; i++) model += "ṭ";

        for (int i = 0; i < globalGood; i++) model += "G";
        for (int i = 0; i < globalBad; i++) model += "g";
        for (int i = 0; i < globalDelete; i++) model += "ġ";

        for (int i = 0; i < dseGood; i++) model += "D";
        for (int i = 0; i < dseBad; i++) model += "d";
        for (int i = 0; i < dseDelete; i++) model += "ḍ";

        // New symbols sit at the end, so cutting to the last 3000 drops the oldest documents
        // first; the prefix is added after the cut.
        if (model.Length > 3000) model = model.Substring(model.Length - 3000);
      }

      model = currentModelVersion.ToString(CultureInfo.InvariantCulture) + modelVersionSeparator + model;

      return model;
    }

    /// <summary>
    /// Identical, insert and delete pairs each add 1 to their count, checked in that order; a
    /// substitution splits one unit by Identity, so 0.75 adds 0.75 good and 0.25 bad. A pair of no
    /// kind adds nothing.
    /// </summary>
    private static void Count(TableLinePair[] tableLinePairs, out double good, out double bad, out double delete)
    {
      good = 0;
      bad = 0;
      delete = 0;

      foreach (var compare in tableLinePairs)
      {
        if (compare.Identical)
        {
          good++;
        }
        else if (compare.IsInsert)
        {
          bad++;
        }
        else if (compare.IsDelete)
        {
          delete++;
        }
        else if (compare.IsSubst)
        {
          good += compare.Identity;
          bad += 1 - compare.Identity;
        }
      }
    }

    /// <summary>
    /// A null or empty template reads the global model; the returned symbols have no version prefix
    /// and pass the same conversion and digit check as in Learn.
    /// </summary>
    public string Usage(string template)
    {
      if (string.IsNullOrEmpty(template))
      {
        template = "global";
      }

      return this.GetModel(template);
    }
  }
}
