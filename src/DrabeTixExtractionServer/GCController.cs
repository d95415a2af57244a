/*
 * Forces a full garbage collection on a one-shot timer that re-arms itself after each run, first
 * due 90 seconds after the type initializes. The callback reads the shared interval field each
 * time it re-arms, so a new Interval takes effect from the next collection.
 */
using System;

namespace DrabeTix.Extraction.Server
{
    using System;
    using System.Threading;

    public class GCController
    {
        #region class initialization

        static GCController()
        {
            interval = TimeSpan.FromSeconds(90);
            timer = new Timer(TimerCallback, null, interval, TimeSpan.FromMilliseconds(-1));
        }

        #endregion

        #region public class methods

        /// <summary>
        /// Has no body; calling it makes the runtime run the static constructor first, which arms
        /// the timer.
        /// </summary>
        public static void Create()
        { 
        }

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
        #endregion

        #region private class methods

        static void TimerCallback(object state)
        {
            // force full garbage collection
            GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
            // reschedule call
            timer.Change(interval, TimeSpan.FromMilliseconds(-1));
        }

        #endregion

        #region class fields

        private static TimeSpan interval;
        private static Timer timer;

        #endregion
    }
}
