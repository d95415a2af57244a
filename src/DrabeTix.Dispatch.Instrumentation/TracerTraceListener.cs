/*
 * Forwards System.Diagnostics trace output to a Tracer, stamping each message with the one level
 * fixed at construction; Write overloads add no line handling and funnel into the WriteLine forms.
 */
using System.Diagnostics;

using DO = DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Dispatch.Instrumentation {
   internal class TracerTraceListener : TraceListener {
      private Tracer tracer;
      private TraceLevel traceLevel;

      /// <summary>
      /// The listener takes the tracer's name, so tracer must be non-null.
      /// </summary>
      public TracerTraceListener( Tracer tracer, TraceLevel traceLevel ) 
         : base( tracer.Name ) 
         { this.tracer = tracer; this.traceLevel = traceLevel; }

      public override void Write( string message ) { WriteLine( message, null ); }
      public override void Write( string message, string category ) { WriteLine( message, category ); }
      public override void Write( object obj ) { WriteLine( obj, null ); }
      public override void Write( object obj, string category ) { WriteLine( obj, category ); }

      public override void WriteLine( string message ) { WriteLine( message, null ); }
      public override void WriteLine( string message, string category ) { tracer.Write( traceLevel, message ); }
      public override void WriteLine( object obj ) { WriteLine( obj, null ); }
      public override void WriteLine( object obj, string category ) {
         // TraceItem objects are dropped here, not forwarded; category is ignored on every path.
         if ( !( obj is TraceItem ) ) tracer.Write( traceLevel, obj );
      }
   }
}
