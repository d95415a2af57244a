/*
 * Adapts an IManualCommandProgress to IManualOperationCallback: a report with done equal to 0
 * becomes OnStart(total), and every other report becomes Step.
 */
using System;
using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.ScanCore.Operations
{
	public class ManualOperationCallbackAdapter : IManualOperationCallback
	{
		#region IManualOperationCallback Members

		private IManualCommandProgress m_progress;

		public ManualOperationCallbackAdapter(IManualCommandProgress progress)
		{
			m_progress = progress;
		}

		public void Progress(int done, int total)
		{
			if (done==0) {
				m_progress.OnStart(total);
			} else {
				m_progress.Step();
			}
		}

		/// <summary>
		/// The remaining members give fixed answers: never canceled, silent archive mode 0, no
		/// silent fax scan. Finished does nothing, so OnFinish is never called from here.
		/// </summary>
		public bool Canceled
		{
			get
			{
				return false;
			}
		}

		public int SilentArchiveMode {
			get {
				return 0;
			}
		}

		public void Finished(IDocumentSelection selection)
		{
			// do nothing
		}

		public bool SilentScanOfFax
		{
			get
			{
				return false;
			}
		}

		#endregion
	}
}
