// Part of the stand-ins, not of an outside library: the PDF writing that the XImaging and PixTools
// stand-ins share (this file is compiled into both). Each page is one JPEG image that fills it.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;

namespace StandIns
{
	internal static class JpegPdfWriter
	{
		/// <summary>
		/// Writes the pages (JPEG bytes, their size in pixels and the page size in points) as a PDF;
		/// a producer, when given, goes into the document's Info dictionary. Returns the file's size.
		/// </summary>
		internal static long Write(string fileName, IList<byte[]> jpegs, IList<Size> pixels, IList<SizeF> pageSizes, string producer)
		{
			List<long> offsets = new List<long>();
			using (FileStream file = File.Create(fileName))
			{
				Action<string> write = text => { byte[] b = Encoding.ASCII.GetBytes(text); file.Write(b, 0, b.Length); };
				int first = producer == null ? 3 : 4;
				write("%PDF-1.4\n");
				offsets.Add(file.Position);
				write("1 0 obj << /Type /Catalog /Pages 2 0 R >> endobj\n");
				offsets.Add(file.Position);
				StringBuilder kids = new StringBuilder();
				for (int i = 0; i < jpegs.Count; i++)
				{
					kids.AppendFormat("{0} 0 R ", first + i * 3);
				}
				write(string.Format("2 0 obj << /Type /Pages /Kids [{0}] /Count {1} >> endobj\n", kids, jpegs.Count));
				if (producer != null)
				{
					offsets.Add(file.Position);
					write(string.Format("3 0 obj << /Producer ({0}) >> endobj\n", producer));
				}
				for (int i = 0; i < jpegs.Count; i++)
				{
					int page = first + i * 3;
					string w = pageSizes[i].Width.ToString("0.##", CultureInfo.InvariantCulture);
					string h = pageSizes[i].Height.ToString("0.##", CultureInfo.InvariantCulture);
					string content = string.Format("q {0} 0 0 {1} 0 0 cm /Im0 Do Q", w, h);
					offsets.Add(file.Position);
					write(string.Format("{0} 0 obj << /Type /Page /Parent 2 0 R /MediaBox [0 0 {1} {2}] /Resources << /XObject << /Im0 {3} 0 R >> >> /Contents {4} 0 R >> endobj\n", page, w, h, page + 1, page + 2));
					offsets.Add(file.Position);
					write(string.Format("{0} 0 obj << /Type /XObject /Subtype /Image /Width {1} /Height {2} /ColorSpace /DeviceRGB /BitsPerComponent 8 /Filter /DCTDecode /Length {3} >> stream\n", page + 1, pixels[i].Width, pixels[i].Height, jpegs[i].Length));
					file.Write(jpegs[i], 0, jpegs[i].Length);
					write("\nendstream endobj\n");
					offsets.Add(file.Position);
					write(string.Format("{0} 0 obj << /Length {1} >> stream\n{2}\nendstream endobj\n", page + 2, content.Length, content));
				}
				long xref = file.Position;
				write(string.Format("xref\n0 {0}\n0000000000 65535 f \n", offsets.Count + 1));
				foreach (long offset in offsets)
				{
					write(offset.ToString("0000000000") + " 00000 n \n");
				}
				write(string.Format("trailer << /Size {0} /Root 1 0 R{1} >>\nstartxref\n{2}\n%%EOF\n", offsets.Count + 1, producer == null ? "" : " /Info 3 0 R", xref));
				return file.Length;
			}
		}
	}
}
