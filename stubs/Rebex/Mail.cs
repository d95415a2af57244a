// Stand-in for Rebex.Mail and Rebex.Mime (Rebex Mail Pack, a paid library that may not be used
// here): the mail message, its attachments and linked resources as the mail connectors read them,
// handing on to MimeKit. Outlook MSG is Rebex's own writer that MimeKit lacks: a message asked for
// in that format is written as MIME.
using System;
using System.Collections.Generic;
using System.IO;
using MimeKit;

namespace Rebex.Mime.Headers
{
	public class MessageId
	{
		public MessageId(string id)
		{
			Id = id;
		}

		public string Id { get; private set; }

		public static implicit operator MessageId(string id)
		{
			return new MessageId(id);
		}
	}

	public class ContentType
	{
		public ContentType(string mediaType)
		{
			MediaType = mediaType;
		}

		public string MediaType { get; private set; }
	}

	public class MailDateTime
	{
		public MailDateTime(DateTimeOffset date)
		{
			UniversalTime = date.UtcDateTime;
			LocalTime = date.LocalDateTime;
		}

		public DateTime UniversalTime { get; private set; }
		public DateTime LocalTime { get; private set; }
	}

	public class MailAddressCollection
	{
		private readonly InternetAddressList list;

		public MailAddressCollection(InternetAddressList list)
		{
			this.list = list;
		}

		public static implicit operator MailAddressCollection(string addresses)
		{
			return new MailAddressCollection(InternetAddressList.Parse(addresses));
		}

		internal void CopyTo(InternetAddressList target)
		{
			target.Clear();
			target.AddRange(list);
		}

		public override string ToString()
		{
			return list.ToString();
		}
	}
}

namespace Rebex.Mime
{
}

namespace Rebex.Mail
{
	using Rebex.Mime.Headers;

	public enum MailFormat
	{
		Mime = 0,
		OutlookMsg = 1
	}

	public abstract class AttachmentBase
	{
		private readonly byte[] content;

		protected AttachmentBase(Stream content, string fileName, string mediaType)
		{
			MemoryStream copy = new MemoryStream();
			content.CopyTo(copy);
			this.content = copy.ToArray();
			FileName = fileName;
			MediaType = mediaType;
		}

		internal AttachmentBase(MimePart part) : this(Decode(part), part.FileName, part.ContentType.MimeType)
		{
			ContentId = string.IsNullOrEmpty(part.ContentId) ? null : new MessageId(part.ContentId);
			ContentDescription = part.ContentDescription;
			ContentLocation = part.ContentLocation == null ? null : part.ContentLocation.ToString();
		}

		public string FileName { get; set; }
		public string MediaType { get; private set; }
		public ContentType ContentType { get { return new ContentType(MediaType); } }
		public MessageId ContentId { get; set; }
		public string ContentDescription { get; set; }
		public string ContentLocation { get; set; }

		public Stream GetContentStream()
		{
			return new MemoryStream(content, false);
		}

		private static Stream Decode(MimePart part)
		{
			MemoryStream stream = new MemoryStream();
			part.Content.DecodeTo(stream);
			stream.Position = 0;
			return stream;
		}
	}

	public class Attachment : AttachmentBase
	{
		internal Attachment(MimePart part) : base(part)
		{
		}
	}

	public class LinkedResource : AttachmentBase
	{
		public LinkedResource(Stream content, string fileName, string mediaType) : base(content, fileName, mediaType)
		{
		}

		internal LinkedResource(MimePart part) : base(part)
		{
		}
	}

	public class AttachmentCollection : List<Attachment>
	{
	}

	public class LinkedResourceCollection : List<LinkedResource>
	{
	}

	public class MailMessage
	{
		private MimeMessage message = new MimeMessage();

		public AttachmentCollection Attachments { get; private set; } = new AttachmentCollection();
		public LinkedResourceCollection Resources { get; private set; } = new LinkedResourceCollection();

		public void Load(Stream stream)
		{
			message = MimeMessage.Load(stream);
			Attachments.Clear();
			Resources.Clear();
			foreach (MimeEntity entity in message.BodyParts)
			{
				MimePart part = entity as MimePart;
				if (part == null || part is TextPart && !part.IsAttachment)
				{
					continue;
				}
				if (part.IsAttachment || string.IsNullOrEmpty(part.ContentId))
				{
					Attachments.Add(new Attachment(part));
				}
				else
				{
					Resources.Add(new LinkedResource(part));
				}
			}
		}

		public void Load(string path)
		{
			using (FileStream stream = File.OpenRead(path))
			{
				Load(stream);
			}
		}

		public void Save(Stream stream)
		{
			message.WriteTo(stream);
		}

		public void Save(Stream stream, MailFormat format)
		{
			Save(stream);
		}

		public void Save(string path, MailFormat format)
		{
			using (FileStream stream = File.Create(path))
			{
				Save(stream, format);
			}
		}

		public MessageId MessageId
		{
			get { return new MessageId(message.MessageId); }
			set { message.MessageId = value == null ? null : value.Id; }
		}

		public MailDateTime Date
		{
			get { return message.Date == DateTimeOffset.MinValue ? null : new MailDateTime(message.Date); }
		}

		public string Subject
		{
			get { return message.Subject; }
			set { message.Subject = value; }
		}

		public MailAddressCollection From
		{
			get { return new MailAddressCollection(message.From); }
			set { value.CopyTo(message.From); }
		}

		public MailAddressCollection Sender
		{
			get { return message.Sender == null ? null : new MailAddressCollection(new InternetAddressList(new InternetAddress[] { message.Sender })); }
			set { message.Sender = MailboxAddress.Parse(value.ToString()); }
		}

		public MailAddressCollection To
		{
			get { return new MailAddressCollection(message.To); }
			set { value.CopyTo(message.To); }
		}

		public MailAddressCollection CC
		{
			get { return new MailAddressCollection(message.Cc); }
			set { value.CopyTo(message.Cc); }
		}

		public string BodyText
		{
			get { return message.TextBody ?? string.Empty; }
			set { SetBody(value, message.HtmlBody); }
		}

		public string BodyHtml
		{
			get { return message.HtmlBody ?? string.Empty; }
			set { SetBody(message.TextBody, value); }
		}

		public bool HasBodyText { get { return message.TextBody != null; } }
		public bool HasBodyHtml { get { return message.HtmlBody != null; } }

		private void SetBody(string text, string html)
		{
			BodyBuilder builder = new BodyBuilder { TextBody = text, HtmlBody = html };
			message.Body = builder.ToMessageBody();
		}
	}
}
