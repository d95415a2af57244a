using System;
using System.Web.Services.Protocols;
using System.IO;
using System.Diagnostics;
using System.Text;
using AlraVia.Cafe.Util;
namespace AlraVia.Customization.UserManagement.Trace
{
	public class TraceExtension : SoapExtension
	{
		private Stream oldStream;
		private Stream newStream;
		private string filename;

		public override Object GetInitializer(LogicalMethodInfo methodInfo, SoapExtensionAttribute attribute)
		{
			return ((TraceExtensionAttribute)attribute).Filename;
		}

		public override Object GetInitializer(Type WebServiceType)
		{
			return @"f:\" + WebServiceType.GetType().ToString() + ".log";
		}

		public override void Initialize(Object initializer)
		{
			// The Initialize method is called the first time your SOAP extension 
			// is accessed, so you can do any one-time work required here.
			filename = (string)initializer;
		}

		public override void ProcessMessage(SoapMessage message)
		{
			System.Diagnostics.Trace.WriteLine("Hi!");

			switch (message.Stage)
			{
				// The SoapMessageStage.AfterSerialize value signals that the 
				// SOAP request has been serialized by the client.
				case SoapMessageStage.AfterSerialize:
					WriteOutput(message);
					break;

				// The SoapMessageStage.BeforeSerialize value signals that the 
				// SOAP request is about to be serialized by the client.
				case SoapMessageStage.BeforeSerialize:
					break;

				// The SoapMessageStage.BeforeDeserialize value signals that
				// the SOAP response has been received in the client.
				case SoapMessageStage.BeforeDeserialize:
					WriteInput(message);
					break;

				// The SoapMessageStage.AfterDeserialize signals that the SOAP 
				// response has been deserialized.
				case SoapMessageStage.AfterDeserialize:
					break;

				default:
					throw new Exception("invalid stage");
			}
		}

		/// <summary>
		/// Both streams are kept: the framework writes to or reads from the returned MemoryStream,
		/// and the original stream is only reached through Copy.
		/// </summary>
		public override Stream ChainStream(Stream stream)
		{
			oldStream = stream;
			newStream = new MemoryStream();

			return newStream;
		}

		public void WriteOutput(SoapMessage message)
		{
			// The SoapMessageStage.AfterSerialize value signals that the 
			// SOAP request has been serialized by the client.

			newStream.Position = 0;
			// The header goes into a separate buffer so the logged text never changes the bytes
			// passed on to oldStream.
			MemoryStream tempStream = new MemoryStream();
			StreamWriter sw = new StreamWriter(tempStream);
			sw.WriteLine("---------------------------------- Request at " + DateTime.Now);
			sw.Flush();

			// Reads newStream from position 0, which the line above sets, so the whole serialized
			// request is logged.
			Copy(newStream, tempStream);
			CafeLog.WriteMessage(LogType.Debug, "{0}", ToString(tempStream));
			// Rewinds again after logging so the second copy forwards the full request to the
			// network stream.
			newStream.Position = 0;
			Copy(newStream, oldStream);
		}

		/// <summary>
		/// Each byte becomes one char, so multi-byte UTF-8 characters show up as several characters
		/// in the log.
		/// </summary>
		string ToString(MemoryStream stream)
		{
			long streamPosition = stream.Position;
			stream.Position = 0;
			StringBuilder strBuilder = new StringBuilder(Convert.ToInt32(stream.Length));
			// GetBuffer may be longer than the data; the loop stops at Length so unused capacity
			// is not logged.
			byte[] buffer = stream.GetBuffer();
			for (long i = 0; i < stream.Length; i++) {
				strBuilder.Append(Convert.ToChar(buffer[i]));
			}
			// Restores the caller's position so the stream can still be used after logging.
			stream.Position = streamPosition;
			return strBuilder.ToString();
		}

		public void WriteInput(SoapMessage message)
		{
			// The SoapMessageStage.BeforeDeserialize value signals that the
			// SOAP response has been received in the client.

			Copy(oldStream, newStream);
			MemoryStream tempStream = new MemoryStream();
			StreamWriter sw = new StreamWriter(tempStream);
			sw.WriteLine("================================== Response at " + DateTime.Now);
			sw.Flush();

			newStream.Position = 0;
			Copy(newStream, tempStream);
			CafeLog.WriteMessage(LogType.Debug, "{0}", ToString(tempStream));
			// Deserialization reads newStream from here, so it has to start at 0 again.
			newStream.Position = 0;
		}

		/// <summary>
		/// WriteLine appends a line break after the content, so each copy grows by one newline.
		/// </summary>
		private void Copy(Stream from, Stream to)
		{
			TextReader reader = new StreamReader(from);
			TextWriter writer = new StreamWriter(to);
			writer.WriteLine(reader.ReadToEnd());
			writer.Flush();
		}
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class TraceExtensionAttribute : SoapExtensionAttribute
	{
		private string filename = "f:\\log.txt";
		private int priority;

		public override Type ExtensionType
		{
			get { return typeof(TraceExtension); }
		}

		public override int Priority
		{
			get { return priority; }
			set { priority = value; }
		}

		public string Filename
		{
			get { return filename; }
			set { filename = value; }
		}
	}
}
