/*
 * Trace levels from Fatal to Finest, plus a matching threshold scale.
 */
namespace DrabeTix.Dispatch.Instrumentation {
   public enum TraceLevelThreshold {
      /// <summary>
      /// Nothing takes zero, so each threshold is one above its level.
      /// </summary>
      Nothing = 0,
      Fatal,
      Error,
      Warning,
      Info,
      Fine,
      Finer,
      Finest
   }

   public enum TraceLevel {
      Fatal = 0,
      Error,
      Warning,
      Info,
      Fine,
      Finer,
      Finest,
   }
}
