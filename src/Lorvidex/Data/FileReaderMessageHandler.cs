/*
 * Gathers every message whose category is not Mc_None while an image file is being read. It can
 * then write the gathered messages to the trace as an error or a warning, or turn them into an
 * exception. traceError keeps the list, while throwError clears it before throwing, and reset
 * empties it for the next file.
 */
namespace Lorvidex.Data
{
	using System;
	using System.Collections.Generic;
	using System.Text;

	using DrabeTix.Diagnostics.Tracing;
	using RecoStar;

	public class FileReaderMessageHandler : MessageHandler
	{
		public FileReaderMessageHandler()
		{
			// The tracer is static, so each new handler assigns it again.
			Trace = (ITrace)TraceManager.GetTracer(this.GetType());
		}

		private static ITrace Trace;

		private readonly List<Message> msgsIntern = new List<Message>();


		public override void OnMessage(Message message)
		{
			if (message.Category != EMessageCategory.Mc_None)
			{
				msgsIntern.Add(message);
			}
		}

		public void reset()
		{
			msgsIntern.Clear();
		}

		public void traceError(bool asWarning)
		{

			if (hasError)
			{
				StringBuilder stb = new StringBuilder();
				stb.AppendLine("Error on image file.");

				foreach(Message msg in msgsIntern)
				{
					stb.AppendLine(msg.Description);
				}

				if (asWarning)
				{
					Trace.WriteWarning(stb.ToString());
				}
				else
				{
					Trace.WriteError(stb.ToString());
				}
			}
		}

		/// <summary>
		/// True as soon as any categorised message has been gathered since the last reset or throw.
		/// </summary>
		public bool hasError
		{
			get
			{
				return msgsIntern.Count > 0;
			}
		}

		public void throwError()
		{
			StringBuilder stb = new StringBuilder();
			stb.AppendLine("Error on image file.");

			foreach (Message msg in msgsIntern)
			{
				stb.AppendLine(msg.Description);
			}
			
			msgsIntern.Clear();
			Trace.WriteError(stb.ToString());
			throw new Exception(stb.ToString());
		}
	}
}
