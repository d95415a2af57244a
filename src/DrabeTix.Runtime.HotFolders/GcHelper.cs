/*
 * Forces a full garbage collection every 90 seconds on a timer thread once Start has been called.
 * Errors during a collection are traced and written to the event log. The single instance is
 * created with the type, but its timer stays idle until Start.
 */
using System;
using System.Threading;
using System.Timers;

using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Runtime.HotFolders
{
    public class GcHelper
    {
        private System.Timers.Timer timer;
        private readonly ITrace tracer = TraceManager.GetTracer(typeof(GcHelper));


        static readonly GcHelper instance = new GcHelper();


        private GcHelper()
        {
            // 90 seconds is 90000 ms, and AutoReset makes the timer fire repeatedly after Start.
            timer = new System.Timers.Timer(TimeSpan.FromSeconds(90).TotalMilliseconds);
            timer.AutoReset = true;
            timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
        }



        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                this.tracer.WriteFiner("GC collect running.");
                GC.Collect();
                this.tracer.WriteFiner("GC collect done.");
            }
            catch (System.Exception ex)
            {
                this.tracer.WriteError("Error processing GC", ex);
                EventLogHelper.WriteError("Error processing GC", ex);
            }
        }


        public void Start()
        {
            this.timer.Start();
        }


        public static GcHelper Instance
        {
            get
            {
                return instance;
            }
        }
    }
}
