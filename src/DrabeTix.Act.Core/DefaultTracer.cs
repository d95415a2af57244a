/*
 * Appends tagged trace lines (I, W, E) to trace.txt, resolved against the process's current
 * directory, and opens and closes the file on every accepted call. A line is written only when its
 * level is at or below TraceLevel, which defaults to 1, and never when the tracer was built with
 * noTrace true. The two-argument overloads pass empty details.
 */
using System;
using System.IO;

namespace DrabeTix.Act.Core {

	/// <summary>
	/// Default tracing class. Appends trace lines up to the trace level
	/// to the file trace.txt.
	/// </summary>
	public class DefaultTracer : ITracing
	{
		bool noTrace = false;

		public DefaultTracer(){
		}

		public DefaultTracer(bool noTrace){
			this.noTrace = noTrace;
		}
		private void writeTrace( string Type, int traceLevel, string message, string details ){

			if( noTrace ) return;
			
			if( traceLevel <= this.traceLevel ) {
				StreamWriter sw = File.AppendText( "trace.txt" );
				
				// Each line holds the tag, local time and local date, then message and details
				// separated by tabs.
				sw.WriteLine( "{0} {1} {2}\t{3}\t{4}", new Object[]{ 
																Type,
																DateTime.Now.ToLongTimeString(), 
																DateTime.Now.ToLongDateString(), 
																message, 
																details 
															 } );

				sw.Close();
			}
		}

		public void Write( int traceLevel, string message, string details )
		{
			writeTrace( "I", traceLevel, message, details );
		}

		public void WriteWarning( int traceLevel, string message, string details )
		{
			writeTrace( "W", traceLevel, message, details );
		}

		public void WriteError( int traceLevel, string message, string details )
		{
			writeTrace( "E", traceLevel, message, details );
		}

		public void Write( int traceLevel, string message )
		{
			this.Write( traceLevel, message, "" );
		}
		public void WriteWarning( int traceLevel, string message )
		{
			this.WriteWarning( traceLevel, message, "" );
		}
		public void WriteError( int traceLevel, string message )
		{
			this.WriteError( traceLevel, message, "" );
		}
		
		private int traceLevel = 1;
		public int TraceLevel {
			get { 
				return traceLevel; 
			}
			set {
				traceLevel = value;
			}
		}
	}
}
