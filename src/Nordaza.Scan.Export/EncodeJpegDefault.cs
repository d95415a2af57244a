namespace Nordaza.Scan.Export
{
	/// <summary>
	/// Summary description for EncodeJpegDefault.
	/// </summary>
	public class EncodeJpegDefault : XImaging.EncodeJpeg
	{
		/// <summary>
		/// The colour compression setting is passed to the JPEG encoder unchanged.
		/// </summary>
		public EncodeJpegDefault(IExportConfig config)
			:base(config.CompressionColor)
		{
		}
	}
}
