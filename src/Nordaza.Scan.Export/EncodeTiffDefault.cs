/*
 * Builds a TIFF encoder from the configured TIFF compression style and color compression, with
 * UseMoreSuitableCompression switched on.
 */
namespace Nordaza.Scan.Export
{
	/// <summary>
	/// Summary description for EncodeTiffDefault.
	/// </summary>
	public class EncodeTiffDefault : XImaging.EncodeTiff
	{
		public EncodeTiffDefault(IExportConfig config)
			:base(config.TiffCompressionStyle, config.CompressionColor)
		{
			this.UseMoreSuitableCompression = true;
		}
	}
}
