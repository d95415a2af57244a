// Stand-in for AttributesWrapper, the managed face of the scan client's native page attribute
// container (the page's "ATTRIBUTES" blob that the scanner writes: barcodes, endorser, patch code,
// scan page id, page side, file name, fax details). The blob here is a binary-serialized
// Hashtable of attribute name to value (string, ArrayList or Hashtable).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Nordaza.Scan.DocumentModel
{
	public class AttributesWrapper
	{
		public static string Barcode = "Barcode";
		public static string Barcodes = "Barcodes";
		public static string Patchcode = "Patchcode";
		public static string Endorser = "Endorser";
		public static string OcrText = "OcrText";
		public static string Barcode2D = "Barcode2D";
		public static string Barcodes2D = "Barcodes2D";
		public static string ScanPageId = "ScanPageId";
		public static string Details = "FAXDetails";
		public static string Number = "FAXNumber";
		public static string Received = "FAXReceived";
		public static string Line = "FAXLine";
		public static string ID = "FAXId";
		public static Hashtable FAXdetails = new Hashtable();
		public static string Sender = "FAXSender";
		public static string PageSide = "PageSide";
		public static string Filename = "Filename";
		public static string QualityMarker = "QualityMarker";

		private static Hashtable Read(byte[] attributes)
		{
			if (attributes == null || attributes.Length == 0)
			{
				return new Hashtable();
			}
			using (MemoryStream stream = new MemoryStream(attributes))
			{
				return (Hashtable)new BinaryFormatter().Deserialize(stream);
			}
		}

		/// <summary>
		/// The value of one attribute, or null where the blob holds none.
		/// </summary>
		public static object GetAttribute(byte[] attributes, string name)
		{
			return Read(attributes)[name];
		}

		/// <summary>
		/// The values of the named attributes that the blob holds.
		/// </summary>
		public static Dictionary<string, object> GetAttributes(byte[] attributes, string[] names)
		{
			Hashtable table = Read(attributes);
			Dictionary<string, object> result = new Dictionary<string, object>();
			foreach (string name in names)
			{
				if (table.ContainsKey(name))
				{
					result[name] = table[name];
				}
			}
			return result;
		}

		/// <summary>
		/// The blob with the attribute set to value.
		/// </summary>
		public static object SetAttribute(byte[] attributes, string name, object value)
		{
			Hashtable table = Read(attributes);
			table[name] = value;
			using (MemoryStream stream = new MemoryStream())
			{
				new BinaryFormatter().Serialize(stream, table);
				return stream.ToArray();
			}
		}

		/// <summary>
		/// Every attribute of the blob as text.
		/// </summary>
		public static Dictionary<string, string> DumpAttributes(byte[] attributes)
		{
			Dictionary<string, string> result = new Dictionary<string, string>();
			foreach (DictionaryEntry entry in Read(attributes))
			{
				result[(string)entry.Key] = Convert.ToString(entry.Value);
			}
			return result;
		}
	}
}
