using System;
using System.Diagnostics;

namespace DrabeTix.Runtime
{
	/// <summary>
	/// 
	/// </summary>
	public interface IComponentPerformance
	{
		/// <summary>
		/// 
		/// </summary>
		DateTime InitStartPoint
		{
			get;
			set;
		}
		/// <summary>
		/// 
		/// </summary>
		DateTime RunStartPoint
		{
			get;
			set;
		}
		/// <summary>
		/// 
		/// </summary>
		DateTime ProtocolPoint
		{
			get;
			set;
		}
		/// <summary>
		/// 
		/// </summary>
		TimeSpan InitTime
		{
			// Processor sets InitTime, RunTime and ExtraInitTime back to zero after every run.
			get;
			set;
		}
		/// <summary>
		/// 
		/// </summary>
		TimeSpan ExtraInitTime
		{
			get;
			set;
		}
		/// <summary>
		/// 
		/// </summary>
		TimeSpan RunTime
		{
			get;
			set;
		}
		/// <summary>
		/// 
		/// </summary>
		int ImageCount
		{
			get;
			set;
		}

		/// <summary>
		/// 
		/// </summary>
		double CpuLoad
		{
			get;
			set;
		}

		/// <summary>
		/// 
		/// </summary>
		double MemoryLoad
		{
			get;
			set;
		}
		/// <summary>
		/// Lets a component keep its own timing state between calls without Processor owning it.
		/// </summary>
		Stopwatch PerformanceStopwatch
		{
			get;
			set;
		}
	}
}
