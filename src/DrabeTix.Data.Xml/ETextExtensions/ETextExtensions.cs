/*
 * Removes the EText tags 0x8100 to 0x8104 from TIFF image bytes in a data pool and rewrites every
 * stored offset so the shortened file can still be parsed. TiffReader checks the header and walks
 * the image file directory chain into IFD and IFDEntry objects that share one content array.
 * ETextRemover extends it: it cuts each matching entry and its out-of-line data by shifting later
 * bytes down, then lowers every offset that pointed past the cut. The extension methods pass image
 * bytes in and write a changed result back to the embedded resource or to the file at the
 * instance's Url. TiffLogger lists the parsed layout in file order for the debugger view.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

using System.IO;

namespace DrabeTix.Data.Xml.ETextExtensions {

	public static class ETextExtensions {

		/// <summary>
		/// When ETextRemover reports that nothing was removed, the image is left as it is.
		/// Otherwise the shortened bytes replace the embedded resource data, or overwrite the file
		/// at Url when the variant is not embedded.
		/// </summary>
		public static void RemoveEText( this ImageVariantInstance imageVariantInstance ) {
			byte[] outContent;
			if( ETextRemover.RemoveEText( imageVariantInstance.ReadBytes(), out outContent ) ) {
				if( imageVariantInstance.IsEmbedded ) {
					imageVariantInstance.Resource.BinaryData = outContent;
				}
				else {
					File.WriteAllBytes( imageVariantInstance.Url, outContent );
				}
			}
		}

		public static void RemoveEText( this ImageSource imageSource ) {
			// Only image variant instances are processed, and any other kind of source instance is
			// ignored.
			if( imageSource.GetSourceInstance() is ImageVariantInstance imageVariantInstance ) {
				imageVariantInstance.RemoveEText();
			}
		}

		public static void RemoveEText( this DataPool dataPool ) {
			// Visits every child of any variantInstances node, and the foreach casts each selected
			// node to SourceInstance.
			foreach( SourceInstance sourceInstance in dataPool.SelectNodes( "//variantInstances/*" ) ) {
				// Failures are swallowed per instance, so one unreadable or non-TIFF image does
				// not stop the rest of the pool.
				try {
					if( sourceInstance is ImageVariantInstance imageVariantInstance ) {
						imageVariantInstance.RemoveEText();
					}
				}
				catch { }
			}
		}

		public static void MakeAllEmbeddedAndRemoveEText( this DataPool dataPool ) {
			foreach( SourceInstance sourceInstance in dataPool.SelectNodes( "//variantInstances/*" ) ) {
				// Embedding runs before the removal, so the cleaned bytes go into the resource and
				// not a file. It also runs outside the try, so an embedding failure propagates and
				// ends the loop.
				sourceInstance.MakeEmbedded();
				try {
					if( sourceInstance is ImageVariantInstance imageVariantInstance ) {
						imageVariantInstance.RemoveEText();
					}
				}
				catch { }
			}
		}
	}

	// https://exiftool.org/TagNames/EXIF.html
	public class ETextRemover : TiffReader {
		/// <summary>
		/// GetHasEText sets this flag during construction, RemoveEText sets it again on any match,
		/// and the static entry point reads it to decide the result.
		/// </summary>
		private bool hasEText = false;
		/// <summary>
		/// Total bytes cut so far. The logical end of the data is content.Length minus this value,
		/// and the result is truncated to that length.
		/// </summary>
		private uint reducedBytes;

		private byte[] outContent;
		
		/// <summary>
		/// Returns true with the shortened copy in outBytes when at least one EText tag was found.
		/// Otherwise it returns false and outBytes is the same inBytes array. Any parse or rewrite
		/// failure is rethrown wrapped, with the cause as the inner exception.
		/// </summary>
		public static bool RemoveEText( byte[] inBytes, out byte[] outBytes ) {
			try {
				ETextRemover eTextRemover = new ETextRemover( inBytes );
				outBytes = eTextRemover.hasEText ? eTextRemover.outContent : inBytes;
				return eTextRemover.hasEText;
			}
			catch( Exception e ) {
        throw new Exception( "Removing e-text failed.", e );
			}
		}

		protected bool HasEText => hasEText;
		protected byte[] OutContent => outContent;

		/// <summary>
		/// Unlike the byte-array constructor, this one skips the odd-offset check.
		/// MemoryStream.ToArray already returns a fresh array, so the stream's own buffer is not
		/// rewritten.
		/// </summary>
		protected ETextRemover( MemoryStream inStream ) {
			Read( inStream.ToArray() );
			if( GetHasEText() ) {
				RemoveEText();
			}
		}

		protected ETextRemover( byte[] bytes ) {
			Read( bytes );
			// A file with any odd directory or out-of-line value offset is left alone: hasEText
			// stays false, so the caller gets its input back unchanged.
			if( HasOddOffsets ) {
				return;
			}
			if( GetHasEText() ) {
				// Works on a copy so the caller's inBytes array is never modified, which lets the
				// static method hand it back untouched when nothing changes.
				content = content.ToArray();
				RemoveEText();
			}
		}

		/// <summary>
		/// Walks every entry of every directory. Removing an entry shifts later entries down in the
		/// list, so the index steps back to test the entry that moved into slot i. hasEText becomes
		/// true on any match, even one that RemoveTag declines to remove.
		/// </summary>
		private void RemoveEText() {
			foreach( IFD ifd in IFDs ) {
				for( int i = 0; i < ifd.IFDEntries.Count; i++ ) {
					IFDEntry ifdEntry = ifd.IFDEntries[i];
					if( IsEText( ifdEntry.Tag ) ) {
						hasEText = true;
						if( RemoveTag( ifd, i ) ) {
							i--;
						}
					}
				}
			}
			if( hasEText ) {
				// Shifting leaves stale bytes at the physical end of content, so only the logical
				// length is copied. For example, a 1000-byte file from which a 6-byte value and a
				// 12-byte entry were cut gives a 982-byte result.
				int outLenByte = content.Length - (int)reducedBytes;
				outContent = new byte[outLenByte];
				Buffer.BlockCopy( content, 0, outContent, 0, outLenByte );
			}
		}

		/// <summary>
		/// The order matters. The out-of-line value is cut first, and that also moves the entry's
		/// own Offset through AdjustAllReferences, so the following 12-byte cut uses the updated
		/// position. The entry stays in the list during both cuts so the next-IFD pointer is found
		/// at its pre-removal position. Only then is the entry dropped and the directory's 2-byte
		/// count rewritten.
		/// </summary>
		private bool RemoveTag( IFD ifd, int i ) {
			IFDEntry ifdEntry = ifd.IFDEntries[i];
			// An ASCII value at an odd offset is kept and false is returned, so the caller does
			// not step its index back.
			if( ( ifdEntry.Type == IFDType.ASCII ) && ( ifdEntry.ValueOffset % 2 > 0 ) ) {
				// cannot remove tag => odd offset error
				return false;
			}
			// A value of four bytes or fewer lives inside the entry and goes with it, while a
			// larger value also has its data block cut.
			if( ifdEntry.IsOffset ) {
				RemoveBytes( ifdEntry.ValueOffset, ifdEntry.NumberOfBytes );
			}
			RemoveBytes( ifdEntry.Offset, 12 );
			ifd.IFDEntries.RemoveAt( i-- );
			WriteUShort( ifd.Offset, (ushort)ifd.IFDEntries.Count );
			return true;
		}

		private void RemoveBytes( uint offset, uint count ) {
			// Bytes are shifted only when the block ends before the logical end. A block that
			// reaches the end is only counted in reducedBytes and dropped by the final truncation.
			// For example, with 1000 bytes and nothing cut yet, removing 10 bytes at 990 copies
			// nothing and the result ends at 990.
			if( ( offset + count ) < ( content.Length - reducedBytes ) ) {
				// An odd count grows by one so later offsets keep their parity. For example, 5
				// bytes at offset 100 become 6, and the bytes from 106 move to 100.
				if( ( count % 2 ) > 0 ) {
					// offset chages have to be even otherwise Tiff reader will fail
					count++;
				}
				// remove byts by copying them, from src to dst until end of array (src also "deletes" first bytes)
				uint srcOffset = offset + count;
				uint dstOffset = offset;
				// Copies the whole physical tail, including stale bytes left by earlier cuts.
				// Those bytes fall beyond the logical end and are dropped later.
				uint length = (uint)content.Length - srcOffset;
				// References are fixed before the copy, while the tables they are read from are
				// still at their old positions.
				AdjustAllReferences( srcOffset, count );
				Buffer.BlockCopy( content, (int)srcOffset, content, (int)dstOffset, (int)length );
			}
			reducedBytes += count;
		}

		/// <summary>
		/// Lowers by count every offset at or past srcOffset. That covers out-of-line StripOffsets
		/// arrays, each entry's 4-byte value field when it holds a pointer or a StripOffsets value,
		/// each entry's and directory's own position, each next-IFD pointer, and the header's
		/// first-IFD pointer at byte 4.
		/// </summary>
		private void AdjustAllReferences( uint srcOffset, uint count ) {
			// adjust all external references by subtracting removed bytes
			foreach( IFD ifd in IFDs ) {
				for( int i = 0; i < ifd.IFDEntries.Count; i++ ) {
					IFDEntry ifdEntry = ifd.IFDEntries[i];
					// An out-of-line StripOffsets entry holds one 4-byte offset per value. These
					// are patched before ValueOffset changes below, so they are still read at the
					// array's old location.
					if( ( ifdEntry.IsOffset ) && ( ifdEntry.Tag == 0x0111 ) ) { //(273)
						for( uint y = 0; y < ifdEntry.NumberOfValues; y++ ) {
							uint valueOffSet = ifdEntry.ValueOffset + ( y * 4 );
							AdjustReferenceWriteBytes( valueOffSet, srcOffset, count );
						}
					}
					// A single inline StripOffsets value is itself an image data offset, so it is
					// adjusted too. The field is read at the entry's old position, before Offset
					// is moved on the next line.
					if( ( ifdEntry.IsOffset ) || ( ifdEntry.Tag == 0x0111 ) ) {
						ifdEntry.ValueOffset = AdjustReferenceWriteBytes( ifdEntry.Offset + 8, srcOffset, count );
					}
					ifdEntry.Offset = AdjustReference( ifdEntry.Offset, srcOffset, count );
				}
				// The next-IFD pointer follows the 2-byte count and 12 bytes per entry.
				AdjustReferenceWriteBytes( ifd.Offset + 2 + (uint)( ifd.IFDEntries.Count * 12 ), srcOffset, count );
				ifd.Offset = AdjustReference( ifd.Offset, srcOffset, count );
			}
			uint headerRef = ReadUInt( 4 );
			if( headerRef >= srcOffset ) {
				WriteOffset( 4, headerRef - count );
			}
		}

		/// <summary>
		/// For example, with srcOffset 106 and count 6, a reference of 200 becomes 194 and a
		/// reference of 50 stays 50.
		/// </summary>
		private uint AdjustReference( uint referenceValue, uint srcOffset, uint count ) {
			if( referenceValue >= srcOffset ) {
				return referenceValue - count;
			}
			return referenceValue;
		}

		/// <summary>
		/// Reads the 4-byte offset stored at offset, writes back a lowered value when it points at
		/// or past srcOffset, and returns the resulting value in either case.
		/// </summary>
		private uint AdjustReferenceWriteBytes( uint offset, uint srcOffset, uint count ) {
			uint valueOffset = ReadUInt( offset );
			if( valueOffset >= srcOffset ) {
				uint newOffSet = valueOffset - count;
				WriteOffset( offset, newOffSet );
				return newOffSet;
			}
			return valueOffset;
		}

		/// <summary>
		/// Writes in the file's byte order, as the inverse of ReadUInt: the BitConverter bytes are
		/// reversed for big-endian files.
		/// </summary>
		private void WriteOffset( uint offset, uint newOffset ) {
			byte[] bytes = BitConverter.GetBytes( newOffset );
			if( byteOrder == ByteOrder.BigEndian ) Array.Reverse( bytes );
			Buffer.BlockCopy( bytes, 0, content, (int)offset, 4 );
		}

		/// <summary>
		/// Two-byte form of WriteOffset, used to rewrite a directory's entry count.
		/// </summary>
		private void WriteUShort( uint offset, ushort newOffset ) {
			byte[] bytes = BitConverter.GetBytes( newOffset );
			if( byteOrder == ByteOrder.BigEndian ) Array.Reverse( bytes );
			Buffer.BlockCopy( bytes, 0, content, (int)offset, 2 );
		}

		private bool GetHasEText() {
			hasEText = false;
			// The break only leaves the inner loop. The result is the same because the flag is
			// never cleared once it is set.
			foreach( var ifd in IFDs ) {
				foreach( var ifdEntry in ifd.IFDEntries ) {
					if( IsEText( ifdEntry.Tag ) ) {
						hasEText = true;
						break;
					}
				}
			}
			return hasEText;
		}

		/// <summary>
		/// Matches tags 0x8100 to 0x8104, the EText tag constants declared in TiffReader.
		/// </summary>
		private bool IsEText( uint tag ) {
			return ( tag == 0x8100 ) ||
						 ( tag == 0x8101 ) ||
						 ( tag == 0x8102 ) ||
			 			 ( tag == 0x8103 ) ||
						 ( tag == 0x8104 );
		}
	}

	public class TiffLogger {
		/// <summary>
		/// Collects one line per structure, keyed by its file offset, then sorts by key so the
		/// listing reads in file order. The order is the header fields, each directory's count and
		/// entries, out-of-line data blocks and the StripOffsets targets. The {0,10:000000000#}
		/// format pads offsets to ten digits.
		/// </summary>
		public static string Log( TiffReader tiffReader ) {
			string s = "Offset Description                        Value\n";
			s += "-----------------------------------------------------------------------------------------------\n";
			List<KeyValuePair<uint, string>> lines = new List<KeyValuePair<uint, string>>();
			lines.Add( new KeyValuePair<uint, string>( 0, "HEADER" ) );
			lines.Add( new KeyValuePair<uint, string>( 0, string.Format( "{0,10:000000000#} Byte Order                          {1}", 0, tiffReader.byteOrder.ToString() ) ) );
			lines.Add( new KeyValuePair<uint, string>( 2, string.Format( "{0,10:000000000#} 42                                  42", 2 ) ) );
			// Shows the pointer read from content beside the parsed IFDs[0].Offset, so a mismatch
			// between them is visible. At least one directory must exist.
			lines.Add( new KeyValuePair<uint, string>( 4, string.Format( "{0,10:000000000#} 1st IFD Offset                      {1} (raw:{2})\n", 4, tiffReader.ReadUInt( 4 ), tiffReader.IFDs[0].Offset ) ) );

			foreach( var ifd in tiffReader.IFDs ) {
				lines.Add( new KeyValuePair<uint, string>( ifd.Offset, string.Format( "\nIFD\n{0,10:000000000#} Number of Directory Entries         {1} (raw:{2})", ifd.Offset, ifd.IFDEntries.Count, tiffReader.ReadShort( ifd.Offset ) ) ) );
				foreach( var ifdEntry in ifd.IFDEntries ) {
					string desc = string.Format( "{0,10:000000000#} {1,-35} {2}({3}) {4} {5}", ifdEntry.Offset, TagToDescription( ifdEntry.Tag ), ifdEntry.Type, ifdEntry.NumberOfValues, ( ifdEntry.IsOffset ? "offset " + ifdEntry.ValueOffset : ifdEntry.ValueOffset.ToString() ), ( ifdEntry.IsOffset ? " : " + LogBytes( ifdEntry, 12 ) : string.Empty ) );
					lines.Add( new KeyValuePair<uint, string>( ifdEntry.Offset, desc ) );
				}
				// string.Format with an empty format gives an empty string, so this adds a blank
				// line that sorts just after the directory's last entry.
				lines.Add( new KeyValuePair<uint, string>( ifd.Offset + (uint)( ifd.IFDEntries.Count * 12 ), string.Format( "", ifd.Offset ) ) );
				foreach( var ifdEntry in ifd.IFDEntries ) {
					if( ifdEntry.IsOffset ) {
						lines.Add( new KeyValuePair<uint, string>( ifdEntry.ValueOffset, string.Format( "{0,10:000000000#} DATA: {1}", ifdEntry.ValueOffset, LogBytes( ifdEntry, 12 ) ) ) );
					}
					if( ifdEntry.Tag == 0x0111 ) { // StripOffsets
						// LongValue splits the value into 4-byte offsets, so each strip's start
						// gets a marker line.
						foreach( var value in ifdEntry.LongValue ) {
							lines.Add( new KeyValuePair<uint, string>( value, string.Format( "{0,10:000000000#} STRIP: .................", value ) ) );
						}
					}
				}
			}
			lines.Sort( ( x, y ) => x.Key.CompareTo( y.Key ) );
			foreach( var l in lines ) {
				s += l.Value + "\n";
			}
			return s;
		}

		/// <summary>
		/// ASCII values are shown as text with NUL bytes dropped. Other types are shown as up to
		/// maxLen decimal byte values.
		/// </summary>
		private static string LogBytes( TiffReader.IFDEntry ifdEntry, int maxLen ) {
			byte[] bytes = ifdEntry.Value;
			if( ifdEntry.Type == TiffReader.IFDType.ASCII ) {
				string s = string.Empty;
				foreach( var b in bytes ) {
					if( b != 0 ) {
						s += ( (char)b ).ToString();
					}
				}
				return s;
			}
			else {
				return LogBytes( bytes, maxLen );
			}
		}

		private static string LogBytes( byte[] bytes, int maxLen ) {
			string s = string.Empty;
			for( int i = 0; ( i < bytes.Length ) && ( i < maxLen ); i++ ) {
				if( s != string.Empty ) s += " ";
				s += bytes[i].ToString();
			}
			return s;
		}

		/// <summary>
		/// Unknown tags fall back to their decimal number.
		/// </summary>
		private static string TagToDescription( ushort tag ) {
			switch( tag ) {
				case 0x00FE: return "NewSubFileType";
				case 0x00FF: return "SubFileType";
				case 0x0100: return "ImageWidth";
				case 0x0101: return "ImageHeight";
				case 0x0102: return "BitsPerSample";
				case 0x0103: return "Compression";
				case 0x0106: return "PhotometricInterpretion";
				case 0x0107: return "Threshholding";
				case 0x010A: return "FillOrder";
				case 0x010E: return "ImageDescription";
				case 0x010F: return "Make";
				case 0x0110: return "Model";
				case 0x0111: return "StripOffsets";
				case 0x0112: return "Orientation";
				case 0x0115: return "SamplesPerPixel";
				case 0x0116: return "RowsPerStrip";
				case 0x0117: return "StripBytesCount";
				case 0x011A: return "XResolution";
				case 0x011B: return "YResolution";
				case 0x011C: return "PlanarConfiguration";
				case 0x011E: return "XPosition";
				case 0x011F: return "YPosition";
				case 0x0125: return "T6Options";
				case 0x0128: return "ResolutionUnit";
				case 0x0129: return "PageNumber";
				case 0x0131: return "Software";
				case 0x0132: return "DateTime";
				case 0x013D: return "Predictor";
				case 0x0140: return "ColorMap";
				case 0x015B: return "JPEGTables";
				case 0x0152: return "ExtraSamples";
				case 0x0200: return "JPEGProc";
				case 0x0201: return "JPEGInterchangeFormat";
				case 0x0202: return "JPEGInterchangeFormatLength";
				case 0x8101: return "AlraVia EText: PDF Procession";
				case 0x8102: return "AlraVia EText: PDF CharacterList";
				case 0x8103: return "AlraVia EText: PDF FontList";
				case 0x8104: return "AlraVia EText: PDF FontNames";
			}
			return tag.ToString();
		}
	}

	/// <summary>
	/// The debugger shows TiffLogger's listing in place of the raw fields.
	/// </summary>
	[DebuggerTypeProxy( typeof( TiffReader.TiffReaderDebugView ) )]
	public class TiffReader {
		/// <summary>
		/// Set by the IFD and IFDEntry constructors when a directory or an out-of-line value starts
		/// at an odd offset.
		/// </summary>
		private bool hasOddOffsets;
		public bool HasOddOffsets => hasOddOffsets;

		// Image File Directory types
		public enum IFDType {
			INVALID = 0,
			BYTE = 1,
			ASCII = 2,
			SHORT = 3,
			LONG = 4,
			RATIONAL = 5,
			SBYTE = 6,
			UNDEFINED = 7,
			SSHORT = 8,
			SLONG = 9,
			SRATIONAL = 10,
			FLOAT = 11,
			DOUBLE = 12
		}

		// Attribution Tags
		internal const ushort Tag_NewSubFileType = 0x00FE;
		internal const ushort Tag_SubFileType = 0x00FF;
		internal const ushort Tag_ImageWidth = 0x0100;
		internal const ushort Tag_ImageHeight = 0x0101;
		internal const ushort Tag_BitsPerSample = 0x0102;
		internal const ushort Tag_Compression = 0x0103;
		internal const ushort Tag_PhotometricInterpretion = 0x0106;
		internal const ushort Tag_Threshholding = 0x0107;
		internal const ushort Tag_FillOrder = 0x010A;
		internal const ushort Tag_ImageDescription = 0x010E;
		internal const ushort Tag_Make = 0x010F;
		internal const ushort Tag_Model = 0x0110;
		internal const ushort Tag_StripOffsets = 0x0111;
		internal const ushort Tag_Orientation = 0x0112;
		internal const ushort Tag_SamplesPerPixel = 0x0115;
		internal const ushort Tag_RowsPerStrip = 0x0116;
		internal const ushort Tag_StripBytesCount = 0x0117;
		internal const ushort Tag_XResolution = 0x011A;
		internal const ushort Tag_YResolution = 0x011B;
		internal const ushort Tag_PlanarConfiguration = 0x011C;
		internal const ushort Tag_XPosition = 0x011E;
		internal const ushort Tag_YPosition = 0x011F;
		internal const ushort Tag_T6Options = 0x0125;
		internal const ushort Tag_ResolutionUnit = 0x0128;
		internal const ushort Tag_PageNumber = 0x0129;
		internal const ushort Tag_Software = 0x0131;
		internal const ushort Tag_DateTime = 0x0132;
		internal const ushort Tag_Predictor = 0x013D;
		internal const ushort Tag_ColorMap = 0x0140;
		internal const ushort Tag_JPEGTables = 0x015B;
		internal const ushort Tag_ExtraSamples = 0x0152;
		internal const ushort Tag_JPEGProc = 0x0200;
		internal const ushort Tag_JPEGInterchangeFormat = 0x0201;
		internal const ushort Tag_JPEGInterchangeFormatLength = 0x0202;
		/// <summary>
		/// These five tags are the ones ETextRemover treats as EText.
		/// </summary>
		internal const ushort Tag_AlraVia_ETextTransformation = 0x8100;
		internal const ushort Tag_AlraVia_ETextPDFProcession = 0x8101;
		internal const ushort Tag_AlraVia_ETextPDFCharacterList = 0x8102;
		internal const ushort Tag_AlraVia_ETextPDFFontList = 0x8103;
		internal const ushort Tag_AlraVia_ETextPDFFontNames = 0x8104;

		/// <summary>
		/// Shared by every IFD and IFDEntry of this reader, and ETextRemover replaces and rewrites
		/// it.
		/// </summary>
		internal byte[] content;
		internal ByteOrder byteOrder;

		public enum ByteOrder {
			LittleEndian,
			BigEndian
		}

		private List<IFD> ifds = new List<IFD>();
		public List<IFD> IFDs => ifds;

		public TiffReader( byte[] content ) {
			Read( content );
		}

		/// <summary>
		/// Lets a subclass call Read itself and run its own checks afterwards.
		/// </summary>
		protected TiffReader() { }

		/// <summary>
		/// Needs at least 8 bytes: the two-byte order mark, the magic number 42 and the 4-byte
		/// first-IFD offset. II means little-endian, MM means big-endian, and anything else throws.
		/// byteOrder must be set before ReadShort can check the magic number.
		/// </summary>
		protected void Read( byte[] content ) {
			this.content = content;
			if( content.Length < 8 ) {
				// 8 = LittleEndian/BigEndian + structure description (at least two bytes consisting of 0 and 42) + first Image File Directory Offset
				throw new Exception( "No valid tiff file, invalid header." );
			}
			if( ( content[0] == 0x49 ) && ( content[1] == 0x49 ) ) {
				byteOrder = ByteOrder.LittleEndian;
			}
			else if( ( content[0] == 0x4D ) && ( content[1] == 0x4D ) ) {
				byteOrder = ByteOrder.BigEndian;
			}
			else {
				throw new Exception( "No valid tiff file, invalid header." );
			}
			const ushort MagicNumberTiff = 42;
			if( ReadShort( 2 ) != MagicNumberTiff ) {
				throw new Exception( "No valid tiff file, invalid magic number." );
			}
			ReadIFDs( ReadUInt( 4 ) );
		}

		/// <summary>
		/// Each directory is a 2-byte entry count, 12 bytes per entry and a 4-byte next-directory
		/// offset, and 0 ends the chain. For example, a directory at 8 with 3 entries has entries
		/// at 10, 22 and 34 and its next pointer at 46. Revisiting an offset throws instead of
		/// looping forever.
		/// </summary>
		private void ReadIFDs( uint offset ) {
			HashSet<uint> visitedOffsets = new HashSet<uint>();
			while( true ) {
				if( !visitedOffsets.Add( offset ) ) {
					throw new Exception( "No valid tiff file, circular image file directory chain." );
				}
				IFD ifd = new IFD( this, offset );
				uint nrOfIFDEntries = ReadUShort( offset );
				for( uint i = 0; i < nrOfIFDEntries; i++ ) {
					ifd.IFDEntries.Add( new IFDEntry( this, offset + 2 + ( i * 12 ) ) );
				}
				ifds.Add( ifd );
				offset = offset + 2 + ( nrOfIFDEntries * 12 );
				uint nextOffset = ReadUInt( offset );
				if( nextOffset == 0 ) {
					break;
				}
				offset = nextOffset;
			}
		}

		/// <summary>
		/// Little-endian files are read directly. Big-endian bytes are copied out and reversed
		/// first, and the other Read methods follow the same pattern.
		/// </summary>
		internal short ReadShort( uint offset ) {
			if( byteOrder == ByteOrder.LittleEndian ) {
				return BitConverter.ToInt16( content, (int)offset );
			}
			return BitConverter.ToInt16( Reverse( content, offset, 2 ), 0 );
		}

		internal ushort ReadUShort( uint offset ) {
			if( byteOrder == ByteOrder.LittleEndian ) {
				return BitConverter.ToUInt16( content, (int)offset );
			}
			return BitConverter.ToUInt16( Reverse( content, offset, 2 ), 0 );
		}

		internal int ReadInt( uint offset ) {
			if( byteOrder == ByteOrder.LittleEndian ) {
				return BitConverter.ToInt32( content, (int)offset );
			}
			return BitConverter.ToInt32( Reverse( content, offset, 4 ), 0 );
		}

		internal uint ReadUInt( uint offset ) {
			if( byteOrder == ByteOrder.LittleEndian ) {
				return BitConverter.ToUInt32( content, (int)offset );
			}
			return BitConverter.ToUInt32( Reverse( content, offset, 4 ), 0 );
		}

		internal byte[] ReadBytes( uint offset, uint count ) {
			byte[] bytes = new byte[count];
			Array.Copy( content, (long)offset, bytes, 0, (long)count );
			return bytes;
		}

		/// <summary>
		/// Returns a reversed copy of length bytes starting at offset, and the source array is not
		/// changed.
		/// </summary>
		internal byte[] Reverse( byte[] bytes, uint offset, uint length ) {
			byte[] reversedBytes = new byte[length];
			Array.Copy( bytes, (long)offset, reversedBytes, 0, (long)length );
			Array.Reverse( reversedBytes );
			return reversedBytes;
		}

		class TiffReaderDebugView {
			private TiffReader tiffReader;

			public TiffReaderDebugView( TiffReader tiffReader ) {
				this.tiffReader = tiffReader;
			}

			public string Log {
				get { return TiffLogger.Log( tiffReader ); }
			}
		}

		/// <summary>
		/// One 12-byte directory entry: the tag at +0, the type at +2, the value count at +4 and,
		/// at +8, either the value itself or the offset of its data.
		/// </summary>
		public class IFDEntry {
			private TiffReader tiffReader;

			private uint offset;
			/// <summary>
			/// The internal setter lets ETextRemover move the entry when bytes before it are cut.
			/// </summary>
			internal uint Offset {
				set { offset = value; }
				get { return offset; }
			}

			private ushort tag;
			public ushort Tag => tag;

			private IFDType type;
			public IFDType Type => type;

			private uint numberOfValues;
			public uint NumberOfValues => numberOfValues;

			private uint valueOffset;
			public uint ValueOffset {
				get { return valueOffset; }
				set { valueOffset = value; }
			}

			private uint numberOfBytes;
			public uint NumberOfBytes {
				get { return numberOfBytes; }
				set { numberOfBytes = value; }
			}

			/// <summary>
			/// Out-of-line data is read from content. An inline value comes back as the 4
			/// BitConverter bytes of the already decoded ValueOffset, whatever the count.
			/// </summary>
			public byte[] Value {
				get {
					if( IsOffset ) {
						return tiffReader.ReadBytes( valueOffset, numberOfBytes );
					}
					return BitConverter.GetBytes( ValueOffset );
				}
			}

			/// <summary>
			/// Splits Value into 4-byte unsigned values and reverses each group for big-endian
			/// files. Trailing bytes beyond a multiple of 4 are ignored.
			/// </summary>
			public uint[] LongValue {
				get {
					byte[] bytes = Value;
					int nofValues = bytes.Length / 4;
					uint[] result = new uint[nofValues];
					for( uint i = 0; i < nofValues; i++ ) {
						if( tiffReader.byteOrder == ByteOrder.LittleEndian ) {
							result[i] = BitConverter.ToUInt32( bytes, (int)( i * 4 ) );
						}
						else {
							byte[] reversedBytes = tiffReader.Reverse( bytes, ( i * 4 ), 4 );
							result[i] = BitConverter.ToUInt32( reversedBytes, 0 );
						}
					}
					return result;
				}
			}

			/// <summary>
			/// A value longer than the 4-byte field is stored elsewhere, and ValueOffset points to
			/// it. For example, 3 SHORTs need 6 bytes and are out of line, while 1 LONG fits
			/// inline.
			/// </summary>
			public bool IsOffset => numberOfBytes > 4;

			public IFDEntry( TiffReader tiffReader, uint offset ) {
				this.tiffReader = tiffReader;
				this.offset = offset;
				tag = tiffReader.ReadUShort( offset );
				// A failed read falls back to INVALID. A type number outside the enum still casts
				// and matches no case below, so, like INVALID, it leaves numberOfBytes at 0 and
				// IsOffset false.
				try {
					type = (IFDType)tiffReader.ReadUShort( offset + 2 );
				}
				catch {
					type = IFDType.INVALID;
				}
				numberOfValues = tiffReader.ReadUInt( offset + 4 );
				valueOffset = tiffReader.ReadUInt( offset + 8 );
				switch( type ) {
					case IFDType.BYTE:
					case IFDType.ASCII:
					case IFDType.SBYTE:
					case IFDType.UNDEFINED:
						numberOfBytes = numberOfValues;
						break;
					case IFDType.SHORT:
					case IFDType.SSHORT:
						numberOfBytes = numberOfValues * 2;
						break;
					case IFDType.LONG:
					case IFDType.SLONG:
					case IFDType.FLOAT:
						numberOfBytes = numberOfValues * 4;
						break;
					case IFDType.RATIONAL:
					case IFDType.SRATIONAL:
					case IFDType.DOUBLE:
						numberOfBytes = numberOfValues * 8;
						break;
					case IFDType.INVALID:
						break;
				}
				if( ( IsOffset ) && ( ValueOffset % 2 != 0 ) ) {
					tiffReader.hasOddOffsets = true;
				}
			}
		}

		/// <summary>
		/// One directory: its start position and its entries in file order.
		/// </summary>
		public class IFD {

			private TiffReader tiffReader;

			private uint offset;
			/// <summary>
			/// The entry count is read at this position, and the internal setter lets ETextRemover
			/// move the directory when bytes before it are cut.
			/// </summary>
			internal uint Offset {
				set { offset = value; }
				get { return offset; }
			}

			private List<IFDEntry> ifdEntries = new List<IFDEntry>();
			public List<IFDEntry> IFDEntries => ifdEntries;

			public IFD( TiffReader tiffReader, uint offset ) {
				this.tiffReader = tiffReader;
				this.offset = offset;
				if( offset % 2 != 0 ) {
					tiffReader.hasOddOffsets = true;
				}
			}
		}
	}

}
