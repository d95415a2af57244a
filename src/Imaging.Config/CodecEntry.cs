/*
 * Describes one native codec function by library, entry name, description and a stored pointer;
 * the enum lists the entry kinds.
 */
using System;

namespace Imaging.Config
{
	public class CodecEntry
	{
		public string Library;
		public string Entry;
		public string Description;
		public ValueType Pointer;

		public enum CodecEntryType : int
		{
			Recognize = 0,
			Check = 1,
			Decode = 2,
			Encode = 3,
			Info = 4,
			ShortConversion = 5,
		}
	}
}
