using System;
using System.Threading;

namespace DrabeTix.Cluster
{
	/// <summary>
	///		Garbage collector controller
	///	</summary>
	public class GCController
	{
		private static TimeSpan interval = TimeSpan.FromSeconds(90);
		private static System.Threading.Timer timer;

		static GCController()
		{
			// One-shot timer that the callback re-arms, so collections never overlap and a changed
			// Interval takes effect on the next cycle.
			timer = new Timer(new TimerCallback(TimerCallback), null, interval, TimeSpan.FromMilliseconds(-1));
		}

		/// <summary>
		///		Creates a GCController instance
		/// </summary>
		public static void Create()
		{
		}

		/// <summary>
		///		Gets or sets the GC interval
		/// </summary>
		public static TimeSpan Interval 
		{
			get 
			{
				return interval;
			}
			set 
			{
				interval = value;
			}
		}


		private static void TimerCallback( Object state)
		{
			// Forces a full collection of all generations.
			GC.Collect(2);
			timer.Change(interval, TimeSpan.FromMilliseconds(-1));
		}
	}
}
