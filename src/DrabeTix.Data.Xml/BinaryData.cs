/*
 * Converts between byte arrays and Base64 text and can pass the bytes through GZip on the way. A
 * string written with compression turned on must be read back with compression turned on as well.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace DrabeTix.Data.Xml
{
	/// <summary>
	/// Summary description for BinaryData.
	/// </summary>
	public class BinaryData
	{
		public static byte[] FromBase64String(string text,bool compressed)
		{
			byte[] bytes = Convert.FromBase64String(text);
			if (compressed)
			{
				MemoryStream ms1=new MemoryStream();
				ms1.Write(bytes,0,bytes.Length);
				ms1.Flush();
				ms1.Position=0;

				GZipStream sw=new GZipStream(ms1, CompressionMode.Decompress);
				MemoryStream ms2 = new MemoryStream();
				Byte[] ibuffer=new Byte[4096];
				// The decompressed length is not known in advance, so the stream is read in
				// 4096-byte chunks until Read returns zero.
				while(true)
				{
					int readCount=sw.Read(ibuffer,0,4096);
					if (readCount==0) break;
					ms2.Write(ibuffer,0,readCount);
				}
				ms2.Flush();
				bytes=new byte[ms2.Length];
				ms2.Position=0;
				ms2.Read(bytes,0,(int)ms2.Length);
				ms2.Flush();

				ms2.Close();
				ms1.Close();
				sw.Close();
			}
			return bytes;
		}

		public static string ToBase64String(byte[] bytes,bool compressed)
		{
			if (compressed)
			{
				MemoryStream ms=new MemoryStream();
				// leaveOpen is true because closing the GZip stream writes the last compressed
				// block and the footer. The memory stream then stays open so the finished output
				// can be read back from it.
				GZipStream s=new GZipStream(ms, CompressionMode.Compress, true);
				s.Write(bytes,0,bytes.Length);
				s.Close();
				ms.Flush();
				ms.Position=0;
				bytes=new byte[ms.Length];
				ms.Read(bytes,0,(int)ms.Length);
				
				ms.Close();
			}
			return System.Convert.ToBase64String(bytes);
		}
	}
}
