using System;
using System.Collections.Generic;
using System.Xml;

namespace Imaging.Config
{
	/// <summary>
	/// Reads the codec configuration file and keeps its codecs and short conversions for the
	/// ImgCfg_ functions. The file lists, in its root element,
	/// &lt;Codec FormatName="TIFF" FileExtension=".tif"&gt; elements whose Recognize, Check, Decode,
	/// Encode and Info children each carry Library, Entry and Description attributes, and
	/// &lt;ShortConversion InFormat=".." OutFormat=".." Library=".." Entry=".." Description=".."/&gt;
	/// elements.
	/// </summary>
	internal class CodecLoader
	{
		private static List<Codec> g_Codecs;
		private static List<ShortConversion> g_ShortConversions;

		public static List<Codec> GetCodecs()
		{
			return g_Codecs;
		}

		public static List<ShortConversion> GetShortConversions()
		{
			return g_ShortConversions;
		}

		public static void Clear()
		{
			g_Codecs = null;
			g_ShortConversions = null;
		}

		private static CodecEntry ReadEntry(XmlElement element)
		{
			if (element == null)
				return null;
			CodecEntry entry = new CodecEntry();
			entry.Library = element.GetAttribute("Library");
			entry.Entry = element.GetAttribute("Entry");
			entry.Description = element.GetAttribute("Description");
			return entry;
		}

		/// <summary>
		/// Replaces the loaded configuration with the file's; false when the file cannot be read.
		/// </summary>
		public bool LoadFromFile(string fileName)
		{
			XmlDocument document = new XmlDocument();
			try
			{
				document.Load(fileName);
			}
			catch (Exception)
			{
				return false;
			}
			List<Codec> codecs = new List<Codec>();
			foreach (XmlElement element in document.DocumentElement.SelectNodes("Codec"))
			{
				Codec codec = new Codec();
				codec.FormatName = element.GetAttribute("FormatName");
				codec.FileExtension = element.GetAttribute("FileExtension");
				codec.Recognize = ReadEntry(element["Recognize"]);
				codec.Check = ReadEntry(element["Check"]);
				codec.Decode = ReadEntry(element["Decode"]);
				codec.Encode = ReadEntry(element["Encode"]);
				codec.Info = ReadEntry(element["Info"]);
				codecs.Add(codec);
			}
			List<ShortConversion> conversions = new List<ShortConversion>();
			foreach (XmlElement element in document.DocumentElement.SelectNodes("ShortConversion"))
			{
				ShortConversion conversion = new ShortConversion();
				conversion.InFormat = element.GetAttribute("InFormat");
				conversion.OutFormat = element.GetAttribute("OutFormat");
				conversion.Convert = ReadEntry(element);
				conversions.Add(conversion);
			}
			g_Codecs = codecs;
			g_ShortConversions = conversions;
			return true;
		}
	}

	/// <summary>
	/// A direct conversion from one file format to another without decoding to a raster first.
	/// </summary>
	public class ShortConversion
	{
		public string InFormat;
		public string OutFormat;
		public CodecEntry Convert;
	}
}
