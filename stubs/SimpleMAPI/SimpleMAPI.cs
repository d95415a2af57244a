// Stand-in for the Simple MAPI wrapper (MAPISendMail of the Windows mail system, MAPI32.dll),
// which no registry serves. There is no mail client here to open a compose window, so the message
// is handed to System.Net.Mail, which writes it as an .eml file into the outbox folder: the
// MAPI_OUTBOX environment variable, else "MAPIOutbox" in the temp folder. Members are those the
// callers use.
using System;
using System.IO;
using System.Net.Mail;

namespace SimpleMAPI
{
	public class SimpleMAPI
	{
		public const int SUCCESS_SUCCESS = 0;
		public const int MAPI_E_FAILURE = 2;
		public const int MAPI_E_ATTACHMENT_NOT_FOUND = 11;

		public class MapiFileDesc
		{
			public int nPosition;
			public string szPathName;
		}

		public class MapiMessage
		{
			public string szNoteText;
			public int nFileCount;
			public MapiFileDesc[] lpFiles;
		}

		/// <summary>
		/// Sends the message with its attached files and returns a MAPI code: 0 when it is in the
		/// outbox, MAPI_E_ATTACHMENT_NOT_FOUND for a missing file, MAPI_E_FAILURE otherwise.
		/// </summary>
		public static int MAPISendMail(int session, int uiParam, MapiMessage message, int flags, int reserved)
		{
			string outbox = Environment.GetEnvironmentVariable("MAPI_OUTBOX");
			if (string.IsNullOrEmpty(outbox)) outbox = Path.Combine(Path.GetTempPath(), "MAPIOutbox");
			try
			{
				using (MailMessage mail = new MailMessage("mapi@localhost", "mapi@localhost"))
				{
					mail.Body = message.szNoteText ?? "";
					for (int i = 0; i < message.nFileCount; i++)
					{
						if (!File.Exists(message.lpFiles[i].szPathName)) return MAPI_E_ATTACHMENT_NOT_FOUND;
						mail.Attachments.Add(new Attachment(message.lpFiles[i].szPathName));
					}
					Directory.CreateDirectory(outbox);
					SmtpClient client = new SmtpClient("localhost");
					client.DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory;
					client.PickupDirectoryLocation = outbox;
					client.Send(mail);
				}
				return SUCCESS_SUCCESS;
			}
			catch (Exception)
			{
				return MAPI_E_FAILURE;
			}
		}
	}
}
