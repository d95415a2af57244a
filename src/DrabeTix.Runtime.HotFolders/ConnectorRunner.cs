/*
 * Schedules connector runs on the thread pool from two timers, which act only between Start and
 * Stop. A periodic poll timer queues every registered connector. A half-second timer queues only
 * connectors that have a run-now request and are neither pending nor running. Each queued work
 * item runs the connector and then hands its DSP results back to it, and failures are traced and
 * written to the event log.
 */
using System;
using System.Timers;
using System.Threading;

using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Runtime.HotFolders
{
	internal class ConnectorRunner
	{
		static readonly ITrace static_Tracer = TraceManager.GetTracer(typeof(ConnectorRunner));
		/// <summary>
		/// Created when the type is first used, so both timers start ticking then, before Start is
		/// ever called; they return early until active is set.
		/// </summary>
		static readonly ConnectorRunner instance = new ConnectorRunner();

		readonly ITrace tracer = TraceManager.GetTracer(typeof(ConnectorRunner));
		readonly System.Timers.Timer timer;
        readonly System.Timers.Timer runNowTimer;
		bool active;
        private object runNowSync = new object();





		private ConnectorRunner()
		{
			// The setting is in seconds; for example, 30 gives a 30000 ms interval.
			timer = new System.Timers.Timer(Properties.Settings.Default.ConnectorPollInterval * 1000);
			timer.AutoReset = true;
			timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
			timer.Start();

            runNowTimer = new System.Timers.Timer(500);
            runNowTimer.AutoReset = true;
            runNowTimer.Elapsed += new ElapsedEventHandler(runNowTimer_Elapsed);
            runNowTimer.Start();

			active = false;
		}






		public static ConnectorRunner Instance
		{
			get
			{
				return instance;
			}
		}







        void runNowTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                if (!active)
                    return;
                foreach (ConnectorHandle connector in Engine.Instance.Instances)
                {
                    lock (this.runNowSync)
                    {
                        // Only the run-now timer takes this lock, so overlapping ticks of that
                        // timer cannot both queue the same connector between the state check and
                        // the RunPending mark.
                        if (connector.IsInState_RunNowRequested() && !connector.IsInState_RunPending() && !connector.IsInState_Running())
                        {
                            EnqueueConnector(connector);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                this.tracer.WriteError("Run now by ConnectorRunner failed: " + ex.Message, ex);
                EventLogHelper.WriteError("Run now by ConnectorRunner failed.", ex);
            }
        }



		void timer_Elapsed(object sender, ElapsedEventArgs e)
		{
			try
			{
				if (!active)
					return;
				foreach (ConnectorHandle connector in Engine.Instance.Instances)
				{
					EnqueueConnector(connector);
				}
			}
            catch (System.Exception ex)
            {
                this.tracer.WriteError("Run by ConnectorRunner failed: " + ex.Message, ex);
                EventLogHelper.WriteError("Run by ConnectorRunner failed.", ex);
            }
		}









		static void EnqueueConnector(ConnectorHandle connector)
		{
            // The connector is marked pending before it is queued, so later run-now ticks skip it
            // until it leaves that state.
            connector.SetState_RunPending();
#pragma warning disable CS0219 // Die Variable ist zugewiesen, aber ihr Wert wird niemals verwendet
            bool ok = ThreadPool.QueueUserWorkItem(new WaitCallback(processConnector), connector);
#pragma warning restore CS0219 // Die Variable ist zugewiesen, aber ihr Wert wird niemals verwendet
        }







		/// <summary>
		/// Runs on a pool thread. Result writing follows the run call on the same thread and is
		/// skipped only if that call throws.
		/// </summary>
		static void processConnector(object state)
		{
			try
			{
				ConnectorHandle connector = (ConnectorHandle)state;
				connector.RunIfNecessary();
				connector.WriteDspResultsToConnector();
			}
            catch (System.Exception ex)
            {
                static_Tracer.WriteError("Process connector by ConnectorRunner failed: " + ex.Message, ex);
                EventLogHelper.WriteError("Process connector by ConnectorRunner failed.", ex);
            }
		}




		public void Start()
		{
			active = true;
			tracer.WriteFine("Activated ConnectorRunner.");
		}





		public void Stop()
		{
			active = false;
			tracer.WriteFine("Deactivated ConnectorRunner.");
		}
	}
}
