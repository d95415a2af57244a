/*
 * Runs the entity linker as the only function of a knowledge-service application and reports
 * timing and memory use. The inherited InitDocument fills applicationData and initialises the
 * function, so it must run before WorkDocument. WorkDocument reads that data over all pages and
 * returns the single result keyed by the function instance. The Bob init time comes from
 * swPreWork, which is started in the base constructor and stopped at the end of InitDocument.
 */
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.USE;
using Repository;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Bob
{
  /// <summary>
  /// Bob application running the entity linker
  /// based on BobDocument
  /// Enriched Language capable
  /// </summary>
  public class KnowledgeService_EL_Application : KnowledgeService_Application
  {
    private static readonly ITrace trace = TraceManager.GetTracer(typeof(KnowledgeService_EL_Application));

    private EntityLinkerFunction entityLinkerFunc;
    private Memory.MemoryCounter memCounter;

    /// <summary>
    /// See base class description.
    /// </summary>
    public KnowledgeService_EL_Application()
      : this(IXRARIX.Base.MemberParams.formatInterpretationList)
    { }

    private readonly string label = String.Empty;
    /// <summary>
    /// See base class description.
    /// </summary>
    /// <param name="cultures">list of cultures to be used</param>
    public KnowledgeService_EL_Application(string[] cultures)
      : base(cultures)
    {
      memCounter = new Memory.MemoryCounter();
      int appCode = this.GetHashCode();
      // The label combines a fixed prefix with this instance's hash code padded to eight
      // characters, e.g. hash 1234 gives "IFKS 1234    ", so the trace and memory lines of one
      // instance can be matched.
      label = $"IFKS {appCode.ToString().PadRight(8)}";

      trace.WriteFinest($"{label} == New EL application");

      Trace.WriteLine("");
      // The start snapshot is taken for every instance, while the end snapshot in WorkDocument is
      // taken only when fine tracing is enabled.
      memCounter.CreateStartSnapshot($"{label} | MEM EL app");

      // The same hash code used in the label is passed to the entity linker as ApplicationCode.
      entityLinkerFunc = new EntityLinkerFunction("EntityLinker")
      {
        ApplicationCode = appCode
      };

      this.BobFunctions = new[] {
      entityLinkerFunc
      };
    }

    /// <summary>
    /// See base class description
    /// </summary>
    public override Dictionary<BobFunction, BobResult> WorkDocument()
    {
      Stopwatch swallWork = Stopwatch.StartNew();

      Dictionary<BobFunction, BobResult> results = new Dictionary<BobFunction, BobResult>();

      BobResult entityLinkerResult = entityLinkerFunc.WorkDocument(applicationData, ProjectBaseIEE.UsedPages.All(), this.Cultures, null);
      results.Add(entityLinkerFunc, entityLinkerResult);

      swallWork.Stop();

      // Times are formatted with up to two decimals, e.g. 12.3456 ms prints as 12.35; if swPreWork
      // is null the init time shows as -.--.
      if (trace.IsFineEnabled)
      {
        string swInitBob = "-.--";
        if (swPreWork != null)
          swInitBob = swPreWork.Elapsed.TotalMilliseconds.ToString("0.##");

        string summary = $"{label} | TIM EL app | Bob init: {swInitBob} ms"
          + $"; EL work: {swallWork.Elapsed.TotalMilliseconds.ToString("0.##")} ms";
        Trace.WriteLine(summary);
        trace.WriteFine(summary);

        memCounter.CreateEndSnapshot($"{label} | MEM EL app");
      }
      return results;
    }

  }
}
