/*
 * Controls one worker thread given at construction by passing Terminate, Pause and Resume on to
 * Thread.Abort, Thread.Suspend and Thread.Resume.
 */
using System.Threading;


namespace Nordaza.Scan.ScanCore.Operations
{
	public class ManualOperationControler : IManualOperationControl
	{
		#region IManualOperationControl Members
		private readonly Thread m_Thread;

		public ManualOperationControler(Thread thread)
		{
			m_Thread = thread;
		}

		public void Terminate()
		{
			m_Thread.Abort();
		}

		public void Pause()
		{
			m_Thread.Suspend();
		}

		public void Resume()
		{
			m_Thread.Resume();
		}

		#endregion
	}
}
