/*
 * Holds one codec's format name, file extension and five entry descriptions, and maps the format
 * name to a fixed numeric code.
 */
using System.Collections.Generic;

namespace Imaging.Config
{
	public class Codec
	{
		public string FormatName;
		public CodecEntry Recognize;
		public CodecEntry Check;
		public CodecEntry Decode;
		public CodecEntry Encode;
		public CodecEntry Info;
		public string FileExtension;

		private static Dictionary<string, int> g_FileFormatLookup;

		/// <summary>
		/// Upper-cases FormatName and looks it up in a shared table that is filled on the first
		/// call, so "png" gives 3; names not in the table give 0.
		/// </summary>
		public int GetFileFormat()
		{
			if (g_FileFormatLookup == null)
			{
				g_FileFormatLookup = new Dictionary<string, int>();
				g_FileFormatLookup.Add("JPEG", 1);
				g_FileFormatLookup.Add("BMP", 2);
				g_FileFormatLookup.Add("PNG", 3);
				g_FileFormatLookup.Add("TIFF", 4);
				g_FileFormatLookup.Add("RAW", 5);
				g_FileFormatLookup.Add("DIB", 6);
				g_FileFormatLookup.Add("ATA", 9);
				g_FileFormatLookup.Add("JP2", 10);
				g_FileFormatLookup.Add("PDF", 11);
			}
			string formatName = FormatName.ToUpper();
			if (g_FileFormatLookup.ContainsKey(formatName))
				return g_FileFormatLookup[formatName];
			return 0;
		}
	}
}
