/*
 * Turns the engine's progress and wait-dialog callbacks into ReportProgress calls on a
 * BackgroundWorker, mapping several classifier runs onto one continuous range. Each run has a
 * compute phase and an analysis phase. SetLabel switches between them, Hide closes a phase and
 * advances the run counter after analysis, and Maximum and Value convert per-phase counts into
 * overall positions. BackgroundWorker must be set before any callback arrives.
 */
using System;
using DrabeTix.Act.Engine;
using DrabeTix.Act.Core;
using System.ComponentModel;

namespace DrabeTix.Act.Design.Parameters
{
  /// <summary>
  /// Each report fills exactly one of these members; the other two stay null.
  /// </summary>
  internal class ProgressArgs
  {
    private int? value;
    private int? maximum;
    private string message;

    public int? Value
    {
      get { return this.value; }
      set { this.value = value; }
    }

    public int? Maximum
    {
      get { return this.maximum; }
      set { this.maximum = value; }
    }

    public string Message
    {
      get { return this.message; }
      set { this.message = value; }
    }
  }

  internal class Progress : IProgressDialog, IWaitDialog
  {
    private int analysisCount; // how often the classifier is run for computing thresholds
    private int actualAnalysis = 0;// index of the current analysis
    private BackgroundWorker backgroundWorker;

    // IProgress Members
    private int documentCountToCompute = -1;
    private int documentCountToAnalyze = -1;
    private bool analyzing = true;

    public BackgroundWorker BackgroundWorker
    {
      get { return this.backgroundWorker; }
      set { this.backgroundWorker = value; }
    }

    /// <summary>
    /// The percentage argument is always 0; the data travels in the ProgressArgs user state.
    /// </summary>
    private void SetMaximum(int max)
    {
      ProgressArgs progressArgs = new ProgressArgs();
      progressArgs.Maximum = max;
      this.backgroundWorker.ReportProgress(0, progressArgs);
    }

    private void SetValue(int val)
    {
      ProgressArgs progressArgs = new ProgressArgs();
      progressArgs.Value = val;
      this.backgroundWorker.ReportProgress(0, progressArgs);
    }

    private void SetStatus(string status)
    {
      ProgressArgs progressArgs = new ProgressArgs();
      progressArgs.Message = status;
      this.backgroundWorker.ReportProgress(0, progressArgs);
    }

    /// <summary>
    /// Position in the overall range across all runs and both phases.
    /// </summary>
    private int value;
    public Progress(int analysisCount)
    {
      this.analysisCount = analysisCount;
    }

    #region IProgressDialog Members
    /// <summary>
    /// Goes through the Value getter and setter, so the overall position advances by one.
    /// </summary>
    public bool Increment()
    {
      this.Value++;
      return true;
    }

    /// <summary>
    /// The first value sets both phase counts: 100 with analysisCount 3 gives (100 + 100) * 3 =
    /// 600. A later, different value changes only the analysis count, so 80 gives (100 + 80) * 3 =
    /// 540.
    /// </summary>
    public int Maximum
    {
      get
      {
        return this.documentCountToAnalyze;
      }
      set
      {
        if (this.documentCountToCompute < 0)
        {
          this.documentCountToAnalyze = this.documentCountToCompute = value;
          this.SetMaximum((this.documentCountToCompute + this.documentCountToAnalyze) * this.analysisCount);
        }
        else
        {
          if (value != this.documentCountToCompute)
          {
            this.documentCountToAnalyze = value;
            this.SetMaximum((this.documentCountToCompute + this.documentCountToAnalyze) * this.analysisCount);
          }
        }
      }
    }

    /// <summary>
    /// Adds all finished runs and, during analysis, the compute phase to the in-phase value; with
    /// counts 100 and 80, one finished run and analysis under way, setting 10 stores 10 + 180 + 100
    /// = 290, and the getter subtracts the same offset. Values are ignored until Maximum has been
    /// set.
    /// </summary>
    public int Value
    {
      get
      {
        return this.value - (this.actualAnalysis * (this.documentCountToCompute + this.documentCountToAnalyze))
          - ((this.analyzing ? 1 : 0) * this.documentCountToCompute);
      }
      set
      {
        if (this.documentCountToAnalyze >= 0)
        {
          this.value = value
            + (this.actualAnalysis * (this.documentCountToCompute + this.documentCountToAnalyze))
            + ((this.analyzing ? 1 : 0) * this.documentCountToCompute);
          this.SetValue(this.value);
        }
      }
    }
    #endregion

    #region IWaitDialog Members
    /// <summary>
    /// Only the end of an analysis phase advances actualAnalysis, so each run is counted once,
    /// after its analysis.
    /// </summary>
    public void Hide()
    {
      if (this.analyzing)
      {
        this.SetStatus(string.Format("Analyze Classifier {0} of {1} done.",
          this.actualAnalysis + 1, this.analysisCount));
        this.actualAnalysis++;
      }
      else
      {
        this.SetStatus(string.Format("Computing Classifier {0} of {1} done.",
          this.actualAnalysis + 1, this.analysisCount));
      }
    }

    public void SetLabel(string text)
    {
      // Any label starting with "Analy" marks the analysis phase; every other label marks the
      // compute phase.
      this.analyzing = text.StartsWith("Analy");
    }

    public void Refresh()
    {
    }

    public void Show()
    {
      if (this.analyzing)
      {
        this.SetStatus(string.Format("Analyze Classifier {0} of {1} ..",
          this.actualAnalysis + 1, this.analysisCount));
      }
      else
      {
        this.SetStatus(string.Format("Computing Classifier {0} of {1} ..",
          this.actualAnalysis + 1, this.analysisCount));
      }
    }
    #endregion
  }
}
