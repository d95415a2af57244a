/*
 * Holds two groups of constants: string codes "1" to "8" that identify data types, and integer bit
 * flags for access rights.
 */
using System;

namespace AlraVia.Customization.Model.WS {
	/// <summary>
	/// Summary description for WSConstants.
	/// </summary>
	public class WSConstants {
		
		// types
		public const string String = "1";
		public const string Boolean = "2";
		public const string Integer = "3";
		public const string Decimal = "4";
		public const string Date = "5";
		public const string Time = "6";
		public const string DateTime = "7";
		public const string LongString = "8";

		// permissions
		public const int NoRight = 0;
		/// <summary>
		/// Each right occupies its own bit, so rights are combined with | and tested with &amp;.
		/// For example, PropertyRead | ContentRead is 5, and (5 &amp; ContentWrite) is 0.
		/// </summary>
		public const int PropertyRead = 1;
		public const int PropertyWrite = 2;
		public const int ContentRead = 4;
		public const int ContentWrite = 8;
		public const int NoteRead = 16;
		public const int NoteWrite = 32;
		public const int AnnoRead = 64;
		public const int AnnoWrite = 128;
		public const int AclRead = 256;
		public const int AclWrite = 512;
		public const int Delete = 1024;
		public const int Create = 2048;
		public const int Unlock = 4096;
		public const int UndoCheckOut = 8192;
		public const int Link = 16384;
		/// <summary>
		/// This is bit 31, so the unchecked cast makes it int.MinValue, a negative number. A test
		/// written as (rights &amp; SaveToFile) &gt; 0 is never true; compare against != 0 instead.
		/// </summary>
		public const int SaveToFile = unchecked((int)0x80000000);
		public const int Print = 0x40000000;
		public const int CopyToClipboard = 0x20000000;
		public const int MailAsAttachment = 0x10000000;
		public const int MailAsLink = 0x8000000;
	}
}
