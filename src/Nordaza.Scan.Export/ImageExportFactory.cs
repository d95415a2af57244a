/*
 * Chooses and builds the exporter for a set of pages. Each page-based GetImageExport overload
 * first scans the pages for a maximum bit depth and hands it to the int overload. That overload
 * maps the configured output format and depth to a file format with GetOutputFileFormat and then
 * picks an exporter class. For the plain and homogenizing image exporters, GetEncodeFormat looks
 * up an encoder type for the file format in a static table and builds it by reflection. A single
 * shared instance is made in the static constructor and returned by both Instance and
 * StaticInstance.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.InteropServices;

using Nordaza.Scan.DocumentModel;


using XImaging;
using static XImaging.EncodeJpeg;
using static XImaging.EncodeTiff;


namespace Nordaza.Scan.Export
{
	[Guid("DFD5696F-27C3-3BCB-931E-8E249BCF6FFC"), ComVisible(true)]
	public class ImageExportFactory : IImageExportFactory
	{
		private static ImageExportFactory	s_Instance;
		/// <summary>
		/// Maps each file format to its encoder type; the PDF file formats have no entry, so
		/// looking them up gives null.
		/// </summary>
		private static Hashtable			s_FormatMap;

		static ImageExportFactory()
		{
			s_FormatMap = new Hashtable();

			s_Instance = new ImageExportFactory();

			s_FormatMap[EOutputFileFormat.OutputFileTiffMulti] = typeof(EncodeTiffDefault);
			s_FormatMap[EOutputFileFormat.OutputFileTiffSingle] = typeof(EncodeTiffDefault);

			s_FormatMap[EOutputFileFormat.OutputFileJpeg] = typeof(EncodeJpegDefault);

			s_FormatMap[EOutputFileFormat.OutputFileJpeg2000] = typeof(EncodeJpeg2000Default);
		}

		public ImageExportFactory()
		{
		}

		#region IInstanceOf Member

		public virtual IImageExportFactory StaticInstance
		{
			get { return s_Instance; }
		}

		public static IImageExportFactory Instance
		{
			get { return s_Instance; }
		}

		#endregion

		protected virtual EncodeFormat GetEncodeFormat(int maxBpp, IExportConfig config)
		{
			try 
			{
                // A Hashtable lookup with a missing key returns null instead of throwing, which
                // leads to the else branch.
                Type type = s_FormatMap[this.GetOutputFileFormat(config, maxBpp)] as Type;

				if (type != null)
				{
					object[] parameters = null;

					// Only the first constructor is inspected; if it takes exactly one
					// IExportConfig, config is passed, otherwise parameters stays null and
					// CreateInstance uses the parameterless constructor.
					System.Reflection.ConstructorInfo[] info = type.GetConstructors();
					System.Reflection.ParameterInfo[] para = info[0].GetParameters();
					if (para.Length == 1 && para[0].ParameterType == typeof(IExportConfig))
						parameters = new object[] { config };

					return System.Activator.CreateInstance(type, parameters) as EncodeFormat;
				}
				else
				{
					System.Diagnostics.Trace.WriteLine("ImageExportFactory.GetEncodeFormat_NullReferenceError: EncoderType variable is null.", "3.LOGSEV");
					return null;
				}
			}
			catch (Exception) 
			{
				// Any failure, including a throwing encoder constructor, produces a null encoder
				// instead of an exception.
				return null;
			}
		}

		public virtual IImageExport GetImageExport(IWin32Window parent, IDocumentSelection selection, IExportConfig config)
		{
			// int.MinValue means no page has been seen; an empty selection passes it unchanged to
			// the int overload.
			int maxBpp = int.MinValue;

			foreach (IDocument doc in selection)
			{
				foreach (IPage page in selection.GetPageSelection(doc))
				{
					// Color sets 24 directly, but a later page with more than 24 bits can still
					// raise it through Math.Max; for example, pages of 1 bit, color and 8 bits
					// give 1, then 24, then 24.
					if (page.Image.ColorDataAvailable)
						maxBpp = 24;
					else
						maxBpp = Math.Max(maxBpp, page.Image.BitsPerSample);
				}
			}

			return GetImageExport(parent, maxBpp, config);
		}

		public virtual IImageExport GetImageExport(IWin32Window parent, IDocument document, IExportConfig config)
		{
			int maxBpp = int.MinValue;

			foreach (IPage page in document.Pages)
			{
				if (page.Image.ColorDataAvailable)
					maxBpp = 24;
				else
					maxBpp = Math.Max(maxBpp, page.Image.BitsPerSample);
			}

			return GetImageExport(parent, maxBpp, config);
		}

		public virtual IImageExport GetImageExport(IWin32Window parent, IPageSelection selection, IExportConfig config)
		{
			int maxBpp = int.MinValue;

			foreach (IPage page in selection)
			{
				if (page.Image.ColorDataAvailable)
					maxBpp = 24;
				else
					maxBpp = Math.Max(maxBpp, page.Image.BitsPerSample);
			}

			return GetImageExport(parent, maxBpp, config);
		}

		public virtual IImageExport GetImageExport(IWin32Window parent, int maxBpp, IExportConfig config)
		{
			try 
			{
				EOutputFileFormat format = this.GetOutputFileFormat(config, maxBpp);

				// This test comes first, so TiffOnly with Multipage set, or TiffAndJpeg with
				// maxBpp 1 and Multipage set, always goes to MPTiffExport.
				if (format == EOutputFileFormat.OutputFileTiffMulti)
				{
					return new MPTiffExport(parent, config);
				}
				else if (config.OutputFormat == EOutputFormat.OutputFormatTiffAndJpeg)
				{
					// Reached only when the pages are not bilevel (maxBpp 8 maps to OutputFileJpeg
					// and EncodeJpegDefault) or when Multipage is off (maxBpp 1 maps to
					// OutputFileTiffSingle).
					return new ImageExportWithHomogenize(parent, config, this.GetEncodeFormat(maxBpp, config), maxBpp);
				}
				else if (config.OutputFormat == EOutputFormat.OutputFormatPdfImage)
				{
					return new PdfExportImage(parent, config);
				}
				else if (config.OutputFormat == EOutputFormat.OutputFormatPdfAImage)
				{
					return new PdfaExport(parent, config);
				}
				else if (config.OutputFormat == EOutputFormat.OutputFormatPdfText)
				{
					// The catch below traces this message and throws the exception again.
					throw new InvalidOperationException("unsupported export format.");
				}

				// Covers the remaining formats, such as single-page TiffOnly and Jpeg2000, with an
				// encoder from the table.
				return new ImageExport(parent, config, this.GetEncodeFormat(maxBpp, config));
			}
			catch (Exception e) 
			{
				Trace.WriteLine(e.Message, "2.LOGSEV");
				throw e;
			}
		}

		internal EOutputFileFormat GetOutputFileFormat(IExportConfig config, int maxBpp)
		{
			Hashtable selectionMap = new Hashtable();
			selectionMap[EOutputFormat.OutputFormatTiffAndJpeg]		= EOutputFileFormat.OutputFileJpeg;
			selectionMap[EOutputFormat.OutputFormatTiffOnly]		= EOutputFileFormat.OutputFileTiffMulti;
			selectionMap[EOutputFormat.OutputFormatJpeg2000]		= EOutputFileFormat.OutputFileJpeg2000;

			selectionMap[EOutputFormat.OutputFormatPdfText]			= EOutputFileFormat.OutputFilePdf;
			selectionMap[EOutputFormat.OutputFormatPdfImage]		= EOutputFileFormat.OutputFilePdf;
			selectionMap[EOutputFormat.OutputFormatPdfAImage]		= EOutputFileFormat.OutputFilePdf;


			// TIFF is chosen for TiffOnly at any depth, and for TiffAndJpeg only when maxBpp is
			// exactly 1; Multipage then picks multi or single. A format missing from selectionMap
			// unboxes null and throws.
			if (((config.OutputFormat == EOutputFormat.OutputFormatTiffAndJpeg && maxBpp == 1)) 
				|| (config.OutputFormat == EOutputFormat.OutputFormatTiffOnly))
			{
				if (config.Multipage)
					return EOutputFileFormat.OutputFileTiffMulti;
				else
					return EOutputFileFormat.OutputFileTiffSingle;
			}

			else
				return (EOutputFileFormat)selectionMap[config.OutputFormat];
		}
	}
}
