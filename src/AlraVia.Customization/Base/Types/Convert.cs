/*
 * Converts time spans, model dates, streams and byte arrays to strings and back. Date and time
 * overloads without a provider use the current culture's DateTimeFormatInfo and its default
 * pattern, and those taking a provider reject anything that is not a DateTimeFormatInfo.
 * Non-memory streams are first copied by ToMemoryStream, which reads from their current position
 * and closes them. Base64 goes through an in-memory XML document.
 */
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Text;
using AlraVia.Cafe.Model;

namespace AlraVia.Base.Types
{
    /// <summary>
    /// Shares its name with System.Convert, so code in this class must qualify the framework type,
    /// as ToHexString does.
    /// </summary>
    public sealed class Convert
    {
        private Convert()
        {
        }

        public static string ToString(TimeSpan time)
        {
            return ToString(time, DateTimeFormatInfo.CurrentInfo);
        }

        public static string ToString(TimeSpan time, IFormatProvider FormatProvider)
        {
            // A CultureInfo is an IFormatProvider too but fails this check, as does null; pass its
            // DateTimeFormat instead.
            DateTimeFormatInfo dateTimeFormatInfo = FormatProvider as DateTimeFormatInfo;
            if (dateTimeFormatInfo == null)
            {
                throw new ArgumentException("FormatProvider for type DateTime required!");
            }
            return ToString(time, FormatProvider, dateTimeFormatInfo.LongTimePattern);
        }

        public static string ToString(TimeSpan time, IFormatProvider FormatProvider, string format)
        {
            DateTimeFormatInfo dateTimeFormatInfo = FormatProvider as DateTimeFormatInfo;
            if (dateTimeFormatInfo == null)
            {
                throw new ArgumentException("FormatProvider for type DateTime required!");
            }

            // Only hours, minutes and seconds survive, so 1.02:30:15.500 with HH:mm:ss gives
            // 02:30:15; a negative span has negative parts, which the DateTime constructor
            // rejects.
            DateTime dt = new DateTime(1, 1, 1, time.Hours, time.Minutes, time.Seconds);
            return dt.ToString(format, FormatProvider);
        }

        public static TimeSpan ToTimeSpan(string time)
        {
            return ToTimeSpan(time, DateTimeFormatInfo.CurrentInfo);
        }


        public static string ToString(AlraVia.Cafe.Model.ModelDate date)
        {
            return ToString(date, DateTimeFormatInfo.CurrentInfo);
        }

        public static string ToString(AlraVia.Cafe.Model.ModelDate date, IFormatProvider FormatProvider)
        {
            DateTimeFormatInfo dateTimeFormatInfo = FormatProvider as DateTimeFormatInfo;
            if (dateTimeFormatInfo == null)
            {
                throw new ArgumentException("FormatProvider for type DateTime required!");
            }
            // Dates default to the short date pattern, while time spans default to the long time
            // pattern.
            return ToString(date, FormatProvider, dateTimeFormatInfo.ShortDatePattern);
        }

        public static string ToString(AlraVia.Cafe.Model.ModelDate date, IFormatProvider FormatProvider, string format)
        {
            DateTimeFormatInfo dateTimeFormatInfo = FormatProvider as DateTimeFormatInfo;
            if (dateTimeFormatInfo == null)
            {
                throw new ArgumentException("FormatProvider for type DateTime required!");
            }
            return date.DateTime.ToString(format, FormatProvider);
        }

        public static TimeSpan ToTimeSpan(string time, IFormatProvider FormatProvider)
        {
            DateTimeFormatInfo dateTimeFormatInfo = FormatProvider as DateTimeFormatInfo;
            if (dateTimeFormatInfo == null)
            {
                throw new ArgumentException("FormatProvider for type DateTime required!");
            }

            FormatException exception = null;
            // Short time patterns are tried before long ones and the first that parses wins; the
            // last FormatException is kept to rethrow if none does.
            foreach (string format in dateTimeFormatInfo.GetAllDateTimePatterns('t'))
            {
                try
                {
                    return ToTimeSpan(time, FormatProvider, format);
                }
                catch (FormatException e)
                {
                    exception = e;
                }
            }
            foreach (String format in dateTimeFormatInfo.GetAllDateTimePatterns('T'))
            {
                try
                {
                    return ToTimeSpan(time, FormatProvider, format);
                }
                catch (FormatException e)
                {
                    exception = e;
                }
            }
            if (exception != null) throw exception;

            // Reached only when the culture returned no patterns, so there is no failure to
            // rethrow.
            throw new NotSupportedException("Failed to convert type String to TimeSpan");
        }

        public static TimeSpan ToTimeSpan(string time, IFormatProvider FormatProvider, string format)
        {
            DateTimeFormatInfo dateTimeFormatInfo = FormatProvider as DateTimeFormatInfo;
            if (dateTimeFormatInfo == null)
            {
                throw new ArgumentException("FormatProvider for type DateTime required!");
            }
            // Only TimeOfDay is kept, so any date part is dropped and the result is under one day.
            return DateTime.ParseExact(time, format, FormatProvider).TimeOfDay;
        }

        public static MemoryStream ToMemoryStream(Stream stream)
        {
            // Reading Length needs a seekable source. The buffer is one byte over the reported
            // length and at least 10000, e.g. Length 20000 gives 20001, so a source holding what
            // it reports never fills it.
            long firstbufferlen=((int)stream.Length);
            long secondbufferlen=firstbufferlen+1;
            if (secondbufferlen<10000) {
                secondbufferlen=10000;
            }
            byte[] buffer=new Byte[secondbufferlen];
            MemoryStream resstream=null;
            int read=0;
            try {
                int n;
                // Read may return fewer bytes than asked, so it loops until the buffer is full or
                // the source ends; a disposed source counts as ended.
                while (read<secondbufferlen && (n=stream.Read(buffer, read, (int) secondbufferlen-read))>0) {
                    read+=n;
                }
            } catch (ObjectDisposedException) {}
            // A partly filled buffer means everything was read; the result wraps it at position
            // zero and cannot grow.
            if (read<secondbufferlen) {
                resstream=new MemoryStream(buffer, 0, read);
            } else {
                // A full buffer means the source outran its Length, so the rest is copied chunk by
                // chunk until a chunk comes back short.
                resstream=new MemoryStream((int)(read+10000));
                resstream.Write(buffer, 0, read);
                while (read>=secondbufferlen) {
                    read=0;
                    try {
                        int n;
                        while (read<secondbufferlen && (n=stream.Read(buffer, read, (int) secondbufferlen-read))>0) {
                            read+=n;
                        }
                    } catch (ObjectDisposedException) {}
                    if (read>0) {
                        resstream.Write(buffer, 0, read);
                    }
                }
                resstream.Position=0;
            }
            
            // Non-memory sources are closed here, so callers cannot use them afterwards; close
            // errors are ignored.
            if (!(stream is MemoryStream)){
                try {
                    stream.Close();
                    stream=null;
                } catch {}
            }

            return resstream;
        }

        private static MemoryStream MakeMemoryStream(Stream stream) {
			MemoryStream memStreamOut = new MemoryStream();

			// A MemoryStream is returned as the same object with its position unchanged, so
			// reading continues from where the caller left it.
			if (stream is MemoryStream) {
				memStreamOut = (MemoryStream) stream;
			} else {
				memStreamOut = ToMemoryStream(stream);
			}

            return memStreamOut;
        }
        
        public static string ToString(Stream stream) {
            
            stream = MakeMemoryStream(stream);

            // StreamReader defaults to UTF-8 with byte order mark detection.
            StreamReader reader=new StreamReader(stream);
            string result=reader.ReadToEnd();
            return result;
        }

        public static string ToString(Stream stream, Encoding encoding)
        {
            stream = MakeMemoryStream(stream);

            StreamReader reader=new StreamReader(stream, encoding);
            string result=reader.ReadToEnd();
            return result;
        }

        public static string ToString(Stream stream, bool detectEncodingFromByteOrderMarks)
        {
            stream = MakeMemoryStream(stream);

            StreamReader reader=new StreamReader(stream, detectEncodingFromByteOrderMarks);
            string result=reader.ReadToEnd();
            return result;
        }

        public static string ToString(Stream stream, Encoding encoding, bool detectEncodingFromByteOrderMarks)
        {
            stream = MakeMemoryStream(stream);

            StreamReader reader=new StreamReader(stream, encoding, detectEncodingFromByteOrderMarks);
            string result=reader.ReadToEnd();
            return result;
        }




		public static String ToBase64String(Stream stream) {
            MemoryStream memStreamIn = new MemoryStream();

			// Unlike the ToString overloads, a MemoryStream argument is rewound here and left
			// positioned at its end.
			if (stream is MemoryStream) {
				memStreamIn = (MemoryStream) stream;
			} else {
				memStreamIn = ToMemoryStream(stream);
			}

			// The whole stream is read, starting from position zero.
			memStreamIn.Position=0;
			byte[] inbytes = new byte[memStreamIn.Length];
			memStreamIn.Read(inbytes, 0, inbytes.Length);
			MemoryStream outStream=new MemoryStream(inbytes.Length);
			XmlTextWriter xwriter=new XmlTextWriter(outStream, Encoding.UTF8);
			string result=null;
			try {
				xwriter.WriteStartDocument();
				xwriter.WriteStartElement("root");
				// XmlTextWriter does the encoding inside a root element and the parsed text nodes
				// are joined in order, giving standard Base64; empty input leaves root without
				// children and yields an empty string.
				xwriter.WriteBase64(inbytes, 0, inbytes.Length);
				xwriter.WriteEndElement();
				xwriter.WriteEndDocument();
				xwriter.Flush();
				outStream.Position=0;
				XmlDocument doc=new XmlDocument();
				doc.Load(outStream);
				XmlNode rootNode=doc["root"];
				XmlNodeList nodes=rootNode.ChildNodes;
				StringBuilder sb=new StringBuilder();
				for (int i=0; i<nodes.Count; i++) {
					sb.Append(nodes.Item(i).Value);
				}
				result=sb.ToString();
			} finally {
                xwriter.Close();
			}
			return result;
		}

        public static MemoryStream Base64StringToMemoryStream(string base64string) {
            return Base64StringToMemoryStream(base64string, null);
        }

		public static MemoryStream Base64StringToMemoryStream(string base64string, MemoryStream outStream) {
			string xmlstart="<?xml version=\"1.0\" encoding=\"utf-8\"?><root>";
			string xmlend="</root>";
			MemoryStream instream=new MemoryStream(xmlstart.Length+base64string.Length+xmlend.Length);
			StreamWriter swriter=new StreamWriter(instream);
			swriter.Write(xmlstart);
			swriter.Write(base64string);
			swriter.Write(xmlend);
			swriter.Flush();
			instream.Position=0;

			XmlTextReader xreader=new XmlTextReader(instream);
			xreader.MoveToContent();
            // The buffer holds the whole XML document, which is longer than the decoded bytes
            // since 4 Base64 characters give at most 3 bytes: "AQID" makes a 55-byte document and
            // decodes to 3 bytes. A read that fills the buffer might be cut short, so it throws.
            byte[] buf = new byte[instream.Length];
			int read=xreader.ReadBase64(buf, 0, buf.Length);
            if (read >= buf.Length) {
                throw new ApplicationException("reading of base64 string potentially not until end of string!");
            }
            // Without a target the result is a fixed-size stream at position zero; otherwise the
            // bytes are written at the target's position, which is left after them.
            if (outStream == null) {
                outStream=new MemoryStream(buf, 0, read);
            } else {
                outStream.Write(buf, 0, read);                
            }

			return outStream;
		}

		public static String ToHexString(byte[] bytes) {
			StringBuilder buffer = new StringBuilder(bytes.Length*2);

			for(int i = 0; i < bytes.Length; i++) {
				// Two uppercase digits per byte: {0x0A, 0xFF} gives "0AFF".
				String nextByte = System.Convert.ToString(bytes[i], 16).PadLeft(2, '0').ToUpper();
				buffer.Append(nextByte);
			}
			return buffer.ToString();
		}

		public static byte[] HexStringToBytes(String hexstring) {
			// An odd trailing character is ignored, so "ABC" gives the single byte 0xAB; both
			// letter cases parse and a non-hex pair throws FormatException.
			byte[] bytes=new byte[hexstring.Length/2];
			for(int i = 0; i < bytes.Length; i++) {
				byte nextByte = System.Convert.ToByte(hexstring.Substring(i*2, 2), 16);
				bytes[i]=nextByte;
			}
			return bytes;
		}
    }
}
