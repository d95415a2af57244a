using System.Windows.Forms;

namespace DalmeVia.Common
{
	/// <summary>
	/// Shown while the SAP configuration helper imports or exports in the background: a running
	/// bar from Start to Stop; the helper closes it when its worker has finished.
	/// </summary>
	public class ImportExportWaitDialog : ProgressDialog2
	{
		public ImportExportWaitDialog()
			: base(string.Empty)
		{
		}

		public void Start()
		{
			Style = ProgressBarStyle.Marquee;
		}

		public void Stop()
		{
			Style = ProgressBarStyle.Blocks;
		}
	}
}
