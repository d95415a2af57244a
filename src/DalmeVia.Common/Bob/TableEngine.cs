namespace Bob
{
  using DrabeTix.Diagnostics.Tracing;

  /// <summary>
  /// Holds one extraction engine's result together with its counts from the history, for ranking.
  /// </summary>
  public class TableEngine
  {
    public TableEngine(string name, int defaultPreference, char symbolGood, char symbolBad, char symbolDelete, BobTableResult result)
    {
      this.Name = name;
      this.DefaultPreference = defaultPreference;
      this.SymbolGood = symbolGood;
      this.SymbolBad = symbolBad;
      this.SymbolDelete = symbolDelete;
      this.Result = result;
    }

    public int DefaultPreference { get; private set; }

    public int[] NumFoundColumnsPerLine { get; set; }

    public string Name { get; private set; }

    public int HistoryBad { get; private set; }

    public int HistoryDelete { get; private set; }

    public int HistoryGood { get; private set; }

    public bool IsAcceptable
    {
      get
      {
        // An engine is acceptable when it has at least as many good lines as bad ones. Deletions
        // are not counted, and an engine with no history is acceptable.
        return this.HistoryGood >= this.HistoryBad;
      }
    }

    public int NumNormalizableLines { get; set; }

    public BobTableResult Result { get; private set; }

    /// <summary>
    /// Calculates the quality of the found table. High positive values means very good quality, but low values may mean quality or no quality.
    /// </summary>
    public int Quality
    {
      get
      {
        // For example, 40 good, 10 bad and 5 delete give 25.
        return this.HistoryGood - this.HistoryBad - this.HistoryDelete;
      }
    }

    public char SymbolGood { get; private set; }

    public char SymbolBad { get; private set; }

    public char SymbolDelete { get; private set; }

    /// <summary>
    /// Reads the model of the ZENRATOR instance and set the history values.
    /// This function is safe even when character for engine is undefined in the model, because it ignores it!
    /// </summary>
    /// <param name="history">The model of the ZENRATOR instance</param>
    /// <returns>True, if the model has information about this table engine. False otherwise.</returns>
    public bool ReadHistory(string history)
    {
      bool engineFound = false;

      this.HistoryGood = 0;
      this.HistoryBad = 0;
      this.HistoryDelete = 0;

      foreach (var historyItem in history)
      {
        if (historyItem == this.SymbolGood)
        {
          this.HistoryGood++;
          engineFound = true;
        }
        else if (historyItem == this.SymbolBad)
        {
          this.HistoryBad++;
          engineFound = true;
        }
        else if (historyItem == this.SymbolDelete)
        {
          this.HistoryDelete++;
          engineFound = true;
        }
      }

      return engineFound;
    }

    public override string ToString()
    {
      return this.Name;
    }
  }
}
