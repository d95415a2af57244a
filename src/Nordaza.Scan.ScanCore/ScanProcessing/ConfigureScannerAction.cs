namespace Nordaza.Scan.ScanProcessing
{
	/// <summary>
	///Action that user can trigger by user interface during configuration of the scanner.
	///
	///</summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.Guid("A59CF15B-24FF-4e3d-9A03-ED1123B60F45")]
	public enum ConfigureScannerAction
	{
		/// <summary>
		/// The user cancelled, so no configuration change should be applied.
		/// </summary>
		ActionCancel, //!< the user closed the configuration dialog
		ActionOK, //!< the user finished the configuration
		/// <summary>
		/// Pages were already scanned while the dialog was open, so the caller must not start a
		/// second scan.
		/// </summary>
		ActionScanAndClose,	//!< the user configured, scanned these documents before closing the configuration dialog
	}
}
