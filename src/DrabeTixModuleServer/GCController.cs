/*
 * Forces a full garbage collection periodically, first 90 seconds after the type is first used;
 * calling the empty Create runs the static constructor that arms the one-shot timer.
 */
using System;
using System.Threading;

namespace DrabeTix.Module.Server
{
	public class GCController
	{
		private static TimeSpan interval;
		private static Timer timer;

		static GCController()
		{
			interval = TimeSpan.FromSeconds(90);
			timer = new Timer(new TimerCallback(TimerCallback),
				null,
				interval,
				TimeSpan.FromMilliseconds(-1));
		}

		public static void Create()
		{
		}

		public static TimeSpan Interval
		{
			get { return interval; }
			set { interval = value; }
		}

		private static void TimerCallback(object state)
		{
			GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
			// Re-arming reads Interval anew.
			timer.Change(interval, TimeSpan.FromMilliseconds(-1));
		}
	}
}
