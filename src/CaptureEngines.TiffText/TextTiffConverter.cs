/*
 * Turns a text stream into a numbered series of TIFF page files. Render derives a monospace pixel
 * font from the point size and lets a WordWrapQueue break the input to the page width. Each
 * wrapped line is written through one reused TextImage, which is saved and recreated whenever it
 * reports the bottom. The returned array lists the saved file paths in page order.
 */
using System;
using System.Collections;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;


namespace CaptureEngines.TiffText
{
	public class TextTiffConverter
	{
		public const double SlightFontSizeReductionFactor = 0.96; // Sadly, one line of the original file occupies just slightly more than one line of the TIFF

		public TiffFormat tifFormat;
		public int fontSize;
	
		public TextTiffConverter()
		{
			this.tifFormat = TiffFormat.DinA4_Portrait;
			fontSize = 8;

		}
		public TextTiffConverter(TiffFormat tifFormat)
		{
			this.tifFormat = tifFormat;
			fontSize = 8;
		}
		public TextTiffConverter(TiffFormat tifFormat, int fontSize)
		{
			this.tifFormat = tifFormat;
			this.fontSize = fontSize;
		}

		public TiffFormat TifFormat
		{
			get {return tifFormat;}
			set{tifFormat = value;}
		}

		public int FontSize
		{
			get {return fontSize;}
			set{fontSize = value;}
		}

		public string[] Render(string inputFile, string outputDirectory, string outputFilePrefix)
		{
			// The reader opened here is disposed by the using block in the other overload.
			StreamReader sr = new StreamReader(inputFile);
			return Render(sr, outputDirectory, outputFilePrefix);
		}

		public string[] Render(TextReader sr, string outputDirectory, string outputFilePrefix)
		{
			// Converts points to pixels at 300 dpi: 8 pt gives 8 * 300 / 72 = 33.3 px, which the
			// 0.96 factor reduces to 32 px.
			double FontSizeFactor = TextImage.Resolution / 72.0;
			double PixFontSizePrecise = fontSize * FontSizeFactor;
			
			// Slightly decrease the font size, so that lines fill the paper from top to bottom
			float PixFontSize = (float)(SlightFontSizeReductionFactor * PixFontSizePrecise);
			Font font = new Font(System.Drawing.FontFamily.GenericMonospace, PixFontSize, FontStyle.Regular, GraphicsUnit.Pixel);

			TextImage textImage = new TextImage(font);

			textImage.CreateImage(this.tifFormat);


			ArrayList fileList = new ArrayList();

			using(sr)
			{
				WordWrapQueue wordWrapQueue = new WordWrapQueue(sr, font, textImage.Size);
	
				string formattedLine;
				int fileCount = 0;
				while((formattedLine = wordWrapQueue.DequeueWrappedLine()) != null)
				{
					bool ReachedBottom = textImage.WriteOnImage(formattedLine);
					if(ReachedBottom)
					{
						SaveImage(outputDirectory, outputFilePrefix, textImage, fileList, fileCount);
						textImage.Dispose();
						// WriteOnImage has already reset the line position, so the same instance
						// starts again at the top.
						textImage.CreateImage(TifFormat); 
						++fileCount;
					}
				}
				// The last page is always saved after the loop, so even empty input produces one
				// file.
				SaveImage(outputDirectory, outputFilePrefix, textImage, fileList, fileCount);				
			}
			
			textImage.Dispose();
			return (string[])fileList.ToArray(typeof(string));
		}

		static void SaveImage(string outputDirectory, string outputFilePrefix, TextImage image, ArrayList fileList, int nr)
		{
			// For example, page 3 with prefix "doc" becomes outputDirectory\doc_0003.tif.
			string filename = String.Format("{0}\\{1}_{2}.tif", outputDirectory, outputFilePrefix,nr.ToString().PadLeft(4,'0'));
			image.Save(filename);
			fileList.Add(filename);
		}
	}
}
