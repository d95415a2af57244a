/*
 * Renders lines of text from top to bottom onto a white page bitmap at 300 dpi, sized to a DIN
 * paper format, and saves each page as a compressed TIFF. A caller creates a page with CreateImage
 * and feeds lines to WriteOnImage until it reports the bottom. It then calls Save, Dispose and
 * CreateImage again for the next page. yLinePos carries the pen position between these calls.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace CaptureEngines.TiffText
{
	public class TextImage : IDisposable
	{
		public const int A4SmallSizeMm = 210;
		public const int A4BigSizeMm = 297;
		/// <summary>
		/// Dots per inch on both axes, also used by MmToPixel to size the page in pixels.
		/// </summary>
		public const int Resolution = 300;
		/// <summary>
		/// Top margin in pixels, and half of the space WriteOnImage keeps free at the bottom.
		/// </summary>
		public const int VerticalBorder = 50;

		System.Drawing.Bitmap bitMapImage = null;
		System.Drawing.Graphics graphicImage = null;
		System.Drawing.Imaging.Encoder encoder;
		System.Drawing.Imaging.ImageCodecInfo imageCodecInfo;
		int yLinePos;
		Font font;

		public TextImage(Font font)
		{
			this.font = font; 

			encoder = Encoder.Compression;
			imageCodecInfo = GetEncoderInfo("image/tiff");
			yLinePos = VerticalBorder;
		}

		/// <summary>
		/// Valid only between CreateImage and Dispose, because bitMapImage is null at other times.
		/// </summary>
		public System.Drawing.Size Size
		{
			get { return bitMapImage.Size; }
		}

		public void CreateImage(TiffFormat tifFormat)
		{
			bitMapImage = CreateBitmap(tifFormat);
			bitMapImage.SetResolution(Resolution, Resolution);
			graphicImage = System.Drawing.Graphics.FromImage(bitMapImage);
			graphicImage.Clear(System.Drawing.Color.White);
		}

		/// <summary>
		/// Draws the line at the current position, then moves down by its measured height. Returns
		/// true once another line plus twice the border would no longer fit. The position is then
		/// reset to the top, so the line just drawn stays on this page and the caller must start a
		/// new one.
		/// </summary>
		public bool WriteOnImage(string wrappedLine)
		{
			bool ReachedBottom = false;
			// Draw to graphicImage
			System.Drawing.Size size = new System.Drawing.Size();

			if(wrappedLine.Length> 0)
			{
				Rectangle textRectangle = new Rectangle(0, yLinePos, bitMapImage.Size.Width, bitMapImage.Size.Height - yLinePos);
				TextFormatFlags textFlags = TextFormatFlags.NoPrefix;
				TextRenderer.DrawText(graphicImage, wrappedLine, font, textRectangle, SystemColors.ControlText, textFlags);
				size = TextRenderer.MeasureText(wrappedLine, font);
			}
			// An empty line is not drawn but still moves down by the height of a space, so blank
			// lines keep their place in the layout.
			if(size.Height == 0)
				size = TextRenderer.MeasureText(" ", font);
			
			if(yLinePos + size.Height + VerticalBorder*2 > bitMapImage.Size.Height)
			{
				yLinePos = VerticalBorder;
				ReachedBottom = true;
			}
			else
			{
				yLinePos += size.Height;
			}
			return ReachedBottom;
		}

		public void Save(string file)
		{
			// Save the bitmap as a compressed TIFF file
			System.Drawing.Imaging.EncoderParameters encoderParms = new System.Drawing.Imaging.EncoderParameters(1);
		
			// On 64-bit systems the page is saved with CCITT Group 4 compression, and on other
			// systems with LZW on the full-color bitmap.
			long ParameterValue = Environment.Is64BitOperatingSystem ? (long)EncoderValue.CompressionCCITT4 
				: (long)EncoderValue.CompressionLZW;
			encoderParms.Param[0] = new EncoderParameter(encoder, ParameterValue);
			
			if(Environment.Is64BitOperatingSystem)
			{
				// CCITT4 requires a 1-bit image, so the page is converted before saving.
				using(Bitmap monoImage = bitMapImage.Clone(new Rectangle(Point.Empty, bitMapImage.Size), PixelFormat.Format1bppIndexed))
					monoImage.Save(file, imageCodecInfo, encoderParms);
			}
			else
				bitMapImage.Save(file, imageCodecInfo, encoderParms);
		}

		/// <summary>
		/// Clears both fields so that CreateImage can build a new page on the same instance.
		/// </summary>
		public void Dispose()
		{
			if(bitMapImage != null)
			{
				bitMapImage.Dispose();
				bitMapImage = null;
			}
			if(graphicImage != null)
			{
				graphicImage.Dispose();
				graphicImage = null;
			}
		}

		/// <summary>
		/// Returns the first installed encoder whose MIME type matches exactly, or null if none
		/// matches.
		/// </summary>
		private static System.Drawing.Imaging.ImageCodecInfo GetEncoderInfo(String mimeType)
		{
			System.Drawing.Imaging.ImageCodecInfo []encoders;
			encoders = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
			for(int j = 0; j < encoders.Length; ++j)
			{
				if(encoders[j].MimeType == mimeType)
					return encoders[j];
			}
			return null;
		}

		static Bitmap CreateBitmap(TiffFormat tifFormat)
		{
			int   pixHorSize = MmToPixel(A4SmallSizeMm);// A4
			int	  pixVerSize = MmToPixel(A4BigSizeMm); //A4
			int   pixVerSizeDin3 = pixVerSize; // A3
			int   pixHorSizeDin3 = 2 * pixHorSize; // A3
			int	  pixHor = pixHorSize;
			int	  pixVer = pixVerSize;
			// At 300 dpi A4 is 2480 x 3508 pixels. A3 doubles the short side, giving 3508 x 4960
			// in portrait and 4960 x 3508 in landscape. Any format not listed keeps the A4
			// portrait size.
			switch(tifFormat)
			{
				case TiffFormat.DinA4_Portrait:
					pixHor = pixHorSize;
					pixVer = pixVerSize;
                    break;
				case TiffFormat.DinA4_Landscape:
					pixHor = pixVerSize;
					pixVer = pixHorSize;
					break;
				case TiffFormat.DinA3_Portrait:
					pixHor = pixVerSizeDin3;
					pixVer = pixHorSizeDin3;
					break;
				case TiffFormat.DinA3_Landscape:
					pixHor = pixHorSizeDin3;
					pixVer = pixVerSizeDin3;
					break;
			}			
			return new System.Drawing.Bitmap(pixHor, pixVer, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
		}

		
		static int MmToPixel(int mmSize)
		{
			// For example, 210 mm gives 210 / 25.4 * 300 = 2480.3, which rounds to 2480, and 297
			// mm gives 3508.
			return (int)Math.Round(mmSize/25.4* Resolution);			
		}
	}
}
