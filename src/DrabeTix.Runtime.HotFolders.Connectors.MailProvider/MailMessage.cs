/*
 * Wraps a Rebex.Mail.MailMessage together with the raw bytes it came from, exposing headers,
 * bodies and attachments to the connector. Both constructors parse at once, so every property
 * reads the parsed message. Data always returns the bytes captured at construction, even after the
 * setters change the parsed message. GetAttachments first moves images that the HTML body
 * references into the linked-resource collection, then converts attachments, and optionally linked
 * resources, into MailAttachment objects keyed by a unique file name. MailAttachment simply holds
 * content, file name and content id.
 */
#region Using based on
using System;
using System.Collections.Generic;
using System.IO;
using Rebex.Mail;
using Rebex.Mime;
using Rebex.Mime.Headers;
#endregion

namespace DrabeTix.Runtime.HotFolders.Connectors
{
    /// <summary>
    /// Abstraction layer for any mail provider. Will handle the EMail message from getting it to the point of saving attachments or 
    /// saving source message in original source format.
    /// </summary>
    public class MailMessage
    {

        #region Private fields
        /// <summary>
        /// These are the source bytes. They are never refreshed after the setters or
        /// FixLinkedImages change mail.
        /// </summary>
        private readonly byte[] data;
        /// <summary>
        /// This is the parsed form, which every property and method reads or modifies.
        /// </summary>
        private Rebex.Mail.MailMessage mail;
        #endregion Private fields

        #region Constructors
        /// <summary>
        /// Parses straight away, so malformed content throws from Rebex inside the constructor. The
        /// array is stored by reference, not copied.
        /// </summary>
        public MailMessage(byte[] data)
        {
            this.data = data;
            mail = new Rebex.Mail.MailMessage();
            // to load mail message from file use Load(String) method
            // to load mail message from string use Load(String, MailMessageParseOptions) method with MailMessageParseOptions.SingleFile in options
            MemoryStream ms = new MemoryStream(data);
            mail.Load(ms);
        }

        /// <summary>
        /// Loads the file and then saves it to memory to fill Data. Data therefore holds the bytes
        /// Rebex writes when saving, not the file's bytes read directly.
        /// </summary>
        public MailMessage(string mailPath)
        {
            mail = new Rebex.Mail.MailMessage();
            mail.Load(mailPath);
            MemoryStream ms = new MemoryStream();
            mail.Save(ms);
            this.data = ms.ToArray();
        }

        #endregion Constructors

        #region Properties

        public string MessageID
        {
            get
            {
                return mail.MessageId.Id;
            }
            set
            {
                mail.MessageId = value;
            }
        }

        /// <summary>
        /// Converts the Date header to UTC. A message without a Date header gives DateTime.MinValue
        /// instead of throwing.
        /// </summary>
        public DateTime Date
        {
            get
            {
                if (mail.Date != null)
                    return mail.Date.UniversalTime;
                else
                    return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Uses the same header converted to the machine's local time zone, with the same
        /// DateTime.MinValue fallback.
        /// </summary>
        public DateTime LocalDate
        {
            get
            {
                if (mail.Date != null)
                    return mail.Date.LocalTime;
                else
                    return DateTime.MinValue;
            }
        }

        public string Subject
        {
            get { return this.mail.Subject; }
            set { this.mail.Subject = value; }
        }

        public string Cc
        {
            get
            {
                return this.mail.CC.ToString();
            }
            set
            {
                this.mail.CC = value;
            }
        }

        public string From
        {
            get
            {
                return this.mail.From.ToString();
            }
            set
            {
                this.mail.From = value;
            }
        }

        /// <summary>
        /// Only Sender checks for a missing header and returns an empty string. Cc, From and To
        /// call ToString on the Rebex collections directly.
        /// </summary>
        public string Sender
        {
            get
            {
                if (this.mail.Sender == null)
                    return String.Empty;

                return this.mail.Sender.ToString();
            }
            set
            {
                this.mail.Sender = value;
            }
        }

        public string To
        {
            get
            {
                return this.mail.To.ToString();
            }
            set
            {
                this.mail.To = value;
            }
        }

        public string BodyText
        {
            get { return this.mail.BodyText; }
            set { this.mail.BodyText = value; }
        }

        public string BodyHtml
        {
            get { return this.mail.BodyHtml; }
            set { this.mail.BodyHtml = value; }
        }

        public bool HasBodyText
        {
            get { return this.mail.HasBodyText; }
        }

        public bool HasBodyHtml
        {
            get { return this.mail.HasBodyHtml; }
        }

        public byte[] Data
        {
            get { return this.data; }
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Copies the entire content stream into a new array. A zero-length part returns null
        /// instead of a MailAttachment, and GetAttachments skips it.
        /// </summary>
        public static MailAttachment ConvertToMailAttachment(AttachmentBase attachment)
        {
            if (attachment == null)
                throw new ArgumentNullException("attachment");

            if (!(attachment is Rebex.Mail.Attachment) && !(attachment is Rebex.Mail.LinkedResource))
                throw new ArgumentException("Only attachments of type Attachment and LinkedResource are supported");

            MailAttachment mailAttachment = null;
            using (Stream a = attachment.GetContentStream())
            {
                // The stream length must fit in an int; a larger length makes Convert.ToInt32
                // throw.
                int num = System.Convert.ToInt32(a.Length);
                if (num > 0)
                {
                    byte[] content = new byte[num];
                    a.Position = 0;
                    int offset = 0;
                    int read;
                    // Read may return fewer bytes than asked for, so the loop keeps reading until
                    // the array is full or the stream ends early.
                    while (offset < num && (read = a.Read(content, offset, num - offset)) > 0)
                        offset += read;

                    String filename = String.Empty;
                    
                    // Attachments keep their declared FileName. Linked resources get an extension
                    // from their media type when their name has none.
                    if (attachment is Rebex.Mail.Attachment)
                        filename = ((Rebex.Mail.Attachment)attachment).FileName;
                    else if (attachment is Rebex.Mail.LinkedResource)
                        filename = MailMessage.GetFileNameOfLinkedResource((Rebex.Mail.LinkedResource)attachment);

                    // This is an empty string, not null, when the part has no Content-ID.
                    string contentId = string.Empty;
                    if(attachment.ContentId != null)
                        contentId = attachment.ContentId.Id;

                    mailAttachment = new MailAttachment(content, filename, contentId);
                }
            }

            return mailAttachment;
        }

        public Dictionary<string, MailAttachment> GetAttachments(bool includeResources)
        {
            // The Rebex MTA language (like a lot of other MTA languages too) does report unreferenced images (like HTML signature inlines)
            // as Attachments and not as Linked Resources. This function fixes the problem of sending inline attachments_for nothing in the email body_
            // by putting them in the right collection.
            FixLinkedImages();

            // A dictionary with the attachment name as key, and the attached file itslef as value - a byte array.
            Dictionary<string, MailAttachment> output = new Dictionary<string, MailAttachment>();
            
            foreach (Rebex.Mail.Attachment attach in mail.Attachments)
            {
                MailAttachment retVal = ConvertToMailAttachment(attach);

                if (retVal != null)
                {
                    // A duplicate name gets a new GUID prefix: a second "scan.pdf" becomes
                    // "<guid>_scan.pdf". The MailAttachment's own Filename changes too, and Add
                    // never throws on a duplicate key.
                    if (output.ContainsKey(retVal.Filename))
                        retVal.Filename = System.Guid.NewGuid().ToString() + "_" + retVal.Filename;

                    output.Add(retVal.Filename, retVal);
                }
            }

            // Linked resources go into the same dictionary, so an inline image whose name matches
            // an attachment also receives a GUID prefix.
            if (includeResources)
            {
                foreach (Rebex.Mail.LinkedResource resource in mail.Resources)
                {
                    MailAttachment retVal = ConvertToMailAttachment(resource);

                    if (retVal != null)
                    {
                        if (output.ContainsKey(retVal.Filename))
                            retVal.Filename = System.Guid.NewGuid().ToString() + "_" + retVal.Filename;

                        output.Add(retVal.Filename, retVal);
                    }
                }
            }

            return output;
        }

        /// <summary>
        /// Gets if this mail message contains one or more attachments of type Rich Text Format (RTF).
        /// </summary>
        /// <returns></returns>
        public bool HasRtfAttachments()
        {
            bool output = false;

            foreach (Rebex.Mail.Attachment attach in mail.Attachments)
            {
                // EndsWith(string) is case-sensitive, so "report.RTF" does not count. Linked
                // resources are not checked.
                if (attach.FileName.EndsWith(".rtf"))
                {
                    output = true;
                    break;
                }
            }

            return output;
        }

        public void SaveOriginalMail(string filePath, int mailFormat)
        {
            // mailFormat is cast directly to Rebex.Mail.MailFormat, so callers pass that enum's
            // integer value. The file is written from the parsed message, not from Data.
            this.mail.Save(filePath, (Rebex.Mail.MailFormat)mailFormat);
        }

        /// <summary>
        /// Returns the bytes of the mime content of the EMail in the Outlook MSG style format.
        /// 
        /// </summary>
        /// <returns></returns>
        public byte[] ConvertToOutlookMsgBytes()
        {
            // Serializes the parsed message, including setter changes and images moved by
            // FixLinkedImages, into Outlook MSG bytes in memory.
            MemoryStream ms = new MemoryStream();
            this.mail.Save(ms, Rebex.Mail.MailFormat.OutlookMsg);
            return ms.ToArray();
        }

        private void FixLinkedImages()
        {
            // An attachment moves to Resources when it is an image with a non-empty Content-ID
            // that the HTML body references as "cid:" followed by that id.
            for (int i = 0; i < mail.Attachments.Count; i++)
            {
                Rebex.Mail.Attachment attach = mail.Attachments[i];
                if (attach.ContentId != null 
                    && !string.IsNullOrEmpty(attach.ContentId.Id) 
                    && attach.ContentType.MediaType.StartsWith("image/", StringComparison.OrdinalIgnoreCase)
                    && (mail.BodyHtml.IndexOf("cid:" + attach.ContentId.Id) > 0))
                {
                    // The resource is rebuilt from the attachment's content, file name and media
                    // type. The Content-ID, description and location are then copied so the body's
                    // cid reference still resolves.
                    Rebex.Mail.LinkedResource resource = new Rebex.Mail.LinkedResource(attach.GetContentStream(), attach.FileName, attach.MediaType);
                    resource.ContentId = attach.ContentId;

                    if (attach.ContentDescription != null)
                        resource.ContentDescription = attach.ContentDescription;

                    if (attach.ContentLocation != null)
                        resource.ContentLocation = attach.ContentLocation;

                    mail.Resources.Add(resource);
                    // Removing an item shifts later items down, so i is decremented to revisit the
                    // same index. For example, after removing index 2 of 5, the old index 3
                    // becomes index 2.
                    mail.Attachments.RemoveAt(i);
                    i--;
                }
            }
        }

        /// <summary>
        /// A name that already has an extension is kept. Otherwise an extension is appended from
        /// the media subtype: "logo" with "image/jpeg" becomes "logo.jpg", "image/tiff" gives
        /// "logo.tif", and "image/png" gives "logo.png". A null name yields just the extension.
        /// </summary>
        private static string GetFileNameOfLinkedResource(Rebex.Mail.LinkedResource linkedResource)
        {
            string retVal = linkedResource.FileName;

            if (!System.IO.Path.HasExtension(retVal))
            {
                string[] splitResult;
                splitResult = linkedResource.MediaType.Split('/');
                if (splitResult.Length == 2)
                {
                    switch (splitResult[1])
                    {
                        case "tiff":
                            retVal += ".tif";
                            break;
                        case "x-pcx":
                            retVal += ".pcx";
                            break;
                        case "jpeg":
                        case "pjpeg":
                            retVal += ".jpg";
                            break;
                        default:
                            retVal += "." + splitResult[1];
                            break;
                    }
                }
                else
                {
                    // A media type without exactly one slash gets ".unknown".
                    retVal += ".unknown";
                }
            }

            return retVal;
        }
        #endregion Methods


    }

    /// <summary>
    /// A mutable holder. GetAttachments may rewrite Filename to keep dictionary keys unique, and
    /// ContentId is empty rather than null when the part has none.
    /// </summary>
    public class MailAttachment
    {
        #region Constructors

        public MailAttachment(byte[] content, string filename, string contentId)
        {
            this.content = content;
            this.filename = filename;
            this.contentId = contentId;
        }
        #endregion Constructors

        #region Properties

        public byte[] Content
        {
            set { this.content = value; }
            get { return this.content; }
        }

        public string Filename
        {
            set { this.filename = value; }
            get { return this.filename; }
        }

        public string ContentId
        {
            set { this.contentId = value; }
            get { return this.contentId; }
        }
        #endregion Properties

        #region Private Variables

        private byte[] content;
        private string filename;
        private string contentId;

        #endregion Private Variables

    }
}
