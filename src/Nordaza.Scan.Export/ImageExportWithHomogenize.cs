using XImaging;
using System.Diagnostics;

namespace Nordaza.Scan.Export
{
	/// <summary>
	/// this class does the same job as ImageExport with the additional feature of homogenization
	/// at the core this class is meant for the export of images to fax / email which require all images
	/// to be of one unified bitdepth
	/// </summary>
	public class ImageExportWithHomogenize : ImageExport
	{
		private ColorDepthConvertor m_convertor;
		private int m_toBpp;

		public ImageExportWithHomogenize(IExportConfig config, EncodeFormat format, int toBpp)
			:this(null, config, format, toBpp)
		{}

		public ImageExportWithHomogenize(System.Windows.Forms.IWin32Window parent, IExportConfig config, EncodeFormat format, int toBpp)
			:base(parent, config, format)
		{
			m_toBpp = toBpp;
			m_convertor = new ColorDepthConvertor(toBpp);
		}

		protected override long SaveImage(XImage image)
		{
			// Images already at the target depth are saved without conversion.
			if (image.BitsPerSample != m_toBpp)
			{
				image = m_convertor.Process(image);
			}
			return base.SaveImage (image);
		}
	}
}
