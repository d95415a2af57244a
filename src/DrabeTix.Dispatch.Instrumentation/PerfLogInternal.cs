/*
 * Accumulates timing statistics for one named step of a PerfLog timer. The first sample is kept
 * apart as FirstTimeSpan. Only later samples feed the count, sum, minimum and maximum, so the
 * average describes the runs after the first.
 */
using System;

namespace DrabeTix.Dispatch.Instrumentation
{
    public partial class PerfLog
    {
        class PerfLogEvent
        {
            string timerName;
            string stepName;
            bool isFirstTimeSpanPending;
            int count;
            TimeSpan sumTimeSpan;
            TimeSpan minTimeSpan, maxTimeSpan;
            TimeSpan firstTimeSpan;
            public int Count
            {
                get { return count; }
            }
            public TimeSpan SumTimeSpan
            {
                get { return sumTimeSpan; }
            }
            public TimeSpan MinTimeSpan
            {
                get { return minTimeSpan; }
            }
            public TimeSpan MaxTimeSpan
            {
                get { return maxTimeSpan; }
            }
            public TimeSpan FirstTimeSpan
            {
                get { return firstTimeSpan; }
            }
            public TimeSpan AvgTimeSpan
            {
                // Integer tick division; with count 0 the average is zero instead of a division by
                // zero. Example: samples 500, 100, 300 ms give first 500, count 2, sum 400,
                // average 200 ms.
                get { return new TimeSpan(count > 0 ? sumTimeSpan.Ticks / count : 0); }
            }

            public PerfLogEvent(string timerName, string stepName)
            {
                this.timerName = timerName;
                this.stepName = stepName;
                this.isFirstTimeSpanPending = true;
                count = 0;
                this.sumTimeSpan = new TimeSpan(0);
                // Starts at the largest TimeSpan so the first counted sample always replaces it;
                // while Count is 0 it keeps this value.
                this.minTimeSpan = new TimeSpan(Int64.MaxValue);
                this.maxTimeSpan = new TimeSpan(0);
                this.firstTimeSpan = new TimeSpan(0);
            }

            public void Add(TimeSpan timeSpan)
            {
                // first timeSpan is stored separately
                if (isFirstTimeSpanPending)
                {
                    // The first sample does not raise count, so Count is one less than the number
                    // of Add calls.
                    firstTimeSpan = timeSpan;
                    isFirstTimeSpanPending = false;
                }
                else
                {
                    sumTimeSpan += timeSpan;
                    if (timeSpan < minTimeSpan)
                        minTimeSpan = timeSpan;
                    if (timeSpan > maxTimeSpan)
                        maxTimeSpan = timeSpan;
                    count++;
                }
            }
        }

    }
}
