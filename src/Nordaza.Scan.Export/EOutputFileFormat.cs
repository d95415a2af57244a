namespace Nordaza.Scan.Export
{
	/// <summary>
	/// Summary description for EOutputFileFormat.
	/// </summary>
	public enum EOutputFileFormat
	{
		OutputFileTiffSingle = 0,
		OutputFileTiffMulti,
		OutputFileJpeg,
		OutputFileJpeg2000,
		OutputFilePdf,
		/// <summary>
		/// Count marker, not a file format.
		/// </summary>
		OutputFileMax
	}
}
