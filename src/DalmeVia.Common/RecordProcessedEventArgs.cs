using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Resources;
using DrabeTix.Runtime.Link;
using System;
using System.Data.SqlClient;
using Trace = DrabeTix.Diagnostics.Tracing.TraceManager;

namespace DalmeVia.Common
{
    /// <summary>
    /// arguments
    /// </summary>
	public class RecordProcessedEventArgs : EventArgs
	{
		/// <summary>
		/// constructor with arguments
		/// </summary>
		/// <param name="current"></param>
		/// <param name="overall"></param>
		public RecordProcessedEventArgs(int current, int overall)
		{
			// Both values are stored unchecked, so Current can exceed Overall, and zero or
			// negative values pass through.
			Current = current;
			Overall = overall;
		}

		/// <summary>
		/// current process
		/// </summary>
		public int Current
		{
			get;set;
		}

		/// <summary>
		/// max processes
		/// </summary>
		public int Overall
		{
			get; set;
		}
	}

}
