/*
 * Runs a two-step knowledge-service analysis: a classification using both the ACT and NLP engines,
 * then a strong indicator extraction that receives the resulting document type and confidence. The
 * inherited InitDocument fills applicationData and initialises both functions, so it must run
 * before WorkDocument. WorkDocument returns both results keyed by their function instances.
 * Configure is overridden with an empty body, so it neither calls the base configuration nor reads
 * the parameters. Timing and memory figures are traced under a per-instance label.
 */
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.USE;
using Repository;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;

namespace Bob
{
  /// <summary>
  /// Bob application splitting text analysis process into 2 steps
  /// based on BobDocument
  /// First step - classification
  /// Second step - strong indicator extraction
  /// Enriched Language capable
  /// </summary>
  public class KnowledgeService_SE_Application : KnowledgeService_Application
  {
    private static readonly ITrace trace = TraceManager.GetTracer(typeof(KnowledgeService_SE_Application));

    private ClassificationFunction classifyFunc;
    private StrongIndicatorExtractorFunction strongIndicatorFunc;
    private Stopwatch swACTInit;
    private Memory.MemoryCounter memCounter;

    /// <summary>
    /// See base class description.
    /// </summary>
    public KnowledgeService_SE_Application()
      : this(IXRARIX.Base.MemberParams.formatInterpretationList)
    { }

    private readonly string label = String.Empty;
    /// <summary>
    /// See base class description.
    /// </summary>
    /// <param name="cultures">list of cultures to be used</param>
    public KnowledgeService_SE_Application(string[] cultures)
      : base(cultures)
    {
      memCounter = new Memory.MemoryCounter();
      int appCode = this.GetHashCode();
      label = $"IFKS {appCode.ToString().PadRight(8)}";

      trace.WriteFinest($"{label} == New SE application");
      trace.WriteFinest($"Classification Engines: ACT, NLP");

      memCounter.CreateStartSnapshot($"{label} | MEM SE app");

      // swACTInit measures only the construction of the classification function, not any work on a
      // document.
      swACTInit = Stopwatch.StartNew();
      ClassificationParams clParams = new ClassificationParams()
      {
        UseACT = true,
        UseNLP = true
      };
      classifyFunc = new ClassificationFunction("Classification", clParams);
      swACTInit.Stop();

      strongIndicatorFunc = new StrongIndicatorExtractorFunction("StrongIndicatorExtractor")
      {
        ApplicationCode = appCode
      };

      this.BobFunctions = new BobFunction[] {
      classifyFunc,
      strongIndicatorFunc
      };
    }

    /// <summary>
    /// See base-class description.
    /// </summary>
    public override void Configure(XmlDocument parameters)
    {
    }

    /// <summary>
    /// See base class description
    /// </summary>
    public override Dictionary<BobFunction, BobResult> WorkDocument()
    {
      Stopwatch swACTWork = Stopwatch.StartNew();

      Dictionary<BobFunction, BobResult> results = new Dictionary<BobFunction, BobResult>();

      // The cast throws InvalidCastException if the classification returns a result that is not a
      // BobStringResult.
      BobStringResult classifyResult = (BobStringResult)classifyFunc.WorkDocument(applicationData, ProjectBaseIEE.UsedPages.All(), this.Cultures, null);
      results.Add(classifyFunc, classifyResult);

      swACTWork.Stop();

      string type = classifyResult.Value;
      int conf = classifyResult.Confidence;
      // A failed state or a confidence of 0 replaces the result with type _Unclassified at
      // confidence 50. For example, a successful result with confidence 0 still becomes
      // _Unclassified at 50.
      if (classifyResult.State != BobResultState.Success || classifyResult.Confidence == 0)
      {
        type = "_Unclassified";
        conf = 50;
      }

      Stopwatch swSEWork = Stopwatch.StartNew();

      // The type is added to DocTypes before the extractor runs; nothing in this method clears
      // DocTypes first.
      strongIndicatorFunc.DocTypes.Add(type, conf);

      BobResult strongIndicatorResult = strongIndicatorFunc.WorkDocument(applicationData, ProjectBaseIEE.UsedPages.All(), this.Cultures, null);
      results.Add(strongIndicatorFunc, strongIndicatorResult);

      swSEWork.Stop();

      // The summary holds the Bob init, ACT init, ACT work and SE work times; the end memory
      // snapshot is taken only when fine tracing is enabled.
      if (trace.IsFineEnabled)
      {
        string swInitBob = "-.--";
        if (swPreWork != null)
          swInitBob = swPreWork.Elapsed.TotalMilliseconds.ToString("0.##");

        string summary = $"{label} | TIM SE app | Bob init: {swInitBob} ms"
          + $"; ACT init: {swACTInit.Elapsed.TotalMilliseconds.ToString("0.##")} ms"
          + $"; ACT work: {swACTWork.Elapsed.TotalMilliseconds.ToString("0.##")} ms"
          + $"; SE work: {swSEWork.Elapsed.TotalMilliseconds.ToString("0.##")} ms";
        Trace.WriteLine(summary);
        trace.WriteFine(summary);

        memCounter.CreateEndSnapshot($"{label} | MEM SE app");
      }
      return results;
    }
  }
}
