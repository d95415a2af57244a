/*
 * Adds up wall-clock time between Start and Stop calls and counts the calls. ToString reports the
 * total and the average; the shared static instances let separate code time named operations.
 */
using System;

namespace DrabeTix.SnapMatch.Core
{
	public class StopWatch
	{
		public static StopWatch MatchFeatureStopWatch = new StopWatch();
		public static StopWatch SetCorrelationsStopWatch = new StopWatch();
		public static StopWatch GetRecordStopWatch = new StopWatch();

		/// <summary>
		/// Uses DateTime.Now, so the timing follows the system clock.
		/// </summary>
		DateTime start = DateTime.Now;
		int count;

		public double totalMilliSeconds;

		public StopWatch()
		{
		}

		public void Reset()
		{
			count = 0;
			totalMilliSeconds = 0;
		}

		public void Start()
		{
			start = DateTime.Now;
		}

		public void Stop()
		{
			TimeSpan span = DateTime.Now.Subtract(start);

			double span2 = span.TotalMilliseconds;
			count++;
			totalMilliSeconds += span2;
		}

		public override string ToString()
		{
			// The average is reported as 0 when no calls were made, which avoids dividing by zero.
			return string.Format("{0} calls: {1} ms average {2}", count, totalMilliSeconds, count > 0 ? totalMilliSeconds / count : 0);
		}

	}
}
