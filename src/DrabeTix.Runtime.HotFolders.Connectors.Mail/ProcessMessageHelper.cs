using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

using CaptureEngines.TiffText;

using DrabeTix.Data.Xml;
using DrabeTix.Runtime.HotFolders.Connectors.Mail;

namespace DrabeTix.Runtime.HotFolders.Connectors.Mail
{
	/// <summary>
	/// Helper which helps to process an email message.
	/// </summary>
	public static class ProcessMessageHelper
	{
		private delegate string ConvertTagFunction(string tagText);

		/// <summary>
		/// Processes the specified message.
		/// </summary>
		/// <param name="message">The message which should be processed.</param>
		/// <param name="config">The mail connector configuration.</param>
		/// <returns>The created DataPool which representats the message.</returns>
		public static DataPool Process(MailMessage message, MailConnectorConfiguration config)
		{
			// Determine whether the mail body is HTML or not
			// If it is HTML, we may need to convert encoding attribute
			// in order to get better results, and we need to stripe tags and
			// convert special elements
			bool isHtmlAsBody = HtmlAsBody(message);
			// For HTML bodies the charset is rewritten to utf-8 first; tags are removed only later
			// for the TIFF text.
			string mailBodyText = isHtmlAsBody
				? ConvertHtmlCharsetAttribute(message.BodyHtml)
				: message.BodyText;
			
			// Find meaningful display name
			string displayName = message.From + ": " + message.Subject;
			// Longer than 255 is cut to 250 characters plus "...", giving at most 253.
			if (displayName.Length > 255)
			{
				displayName = displayName.Substring(0, 250) + "...";
			}

			// Date and time strings for fields
			const string dateInvariantFormatString = "yyyy-MM-dd";
			// Fixed formats keep the date and time fields the same on every culture, e.g.
			// "2024-03-05" and "14:07:09".
			const string timeInvariantFormatString = "HH:mm:ss";
			string senderDate = message.Date.ToString(dateInvariantFormatString);
			string senderTime = message.Date.ToString(timeInvariantFormatString);
			string localDate = message.LocalDate.ToString(dateInvariantFormatString);
			string localTime = message.LocalDate.ToString(timeInvariantFormatString);

			// Create DataPool
			DataPool dataPool = new DataPool();

			// Set root node annotations
			dataPool.RootNode.Annotations.Add(new Annotation(dataPool, "Details", message.From));
			dataPool.RootNode.Annotations.Add(new Annotation(dataPool, "Name", displayName));
			dataPool.RootNode.Annotations.Add(new Annotation(dataPool, "InputDirectory", String.Empty));
			dataPool.RootNode.Annotations.Add(new Annotation(dataPool, "Displayname", message.Sender + " " + message.Subject));
			// Characters invalid in file names are replaced by "-", since the message id also
			// names the saved original mail.
			dataPool.RootNode.Annotations.Add(new Annotation(dataPool, "MailMessageID", RemoveInvalidCharacters(message.MessageID, "-")));
			dataPool.RootNode.Annotations.Add(new Annotation(dataPool, "MailFrom", message.From));
			dataPool.RootNode.Annotations.Add(new Annotation(dataPool, "MailSender", message.Sender));
			dataPool.RootNode.Annotations.Add(new Annotation(dataPool, "MailSubject", message.Subject));
			dataPool.RootNode.Annotations.Add(new Annotation(dataPool, "MailTo", message.To));
			dataPool.RootNode.Annotations.Add(new Annotation(dataPool, "MailCc", message.Cc));
			dataPool.RootNode.Annotations.Add(new Annotation(dataPool, "MailDate", senderDate));
			dataPool.RootNode.Annotations.Add(new Annotation(dataPool, "MailTime", senderTime));
			dataPool.RootNode.Annotations.Add(new Annotation(dataPool, "MailLocalDate", localDate));
			dataPool.RootNode.Annotations.Add(new Annotation(dataPool, "MailLocalTime", localTime));
			dataPool.RootNode.Annotations.Add(new Annotation(dataPool, "MailText", mailBodyText));

			// Per default header (metadata) will be placed to first document (unknown)
			dataPool.RootNode.Fields.Add(new Field(dataPool, "BodyText", mailBodyText));

			// Null unless UseRefImages is set; every use below is guarded by that same flag.
			LargeFileHandling largeFileHandling = InitLargeFileHandling(dataPool, config);

			Document defaultDocument = null;
			// If header or body should be kept it has to be added to Unknown document
			if (config.AddHeaderAsTif || config.AddBodyAsTif)
			{
				// Create unknown document
				defaultDocument = new Document(dataPool, "Unknown");
				dataPool.RootNode.Documents.Add(defaultDocument);

				// Metadata
				AddFieldToDocument(dataPool, defaultDocument, "_MAIL_MESSAGEID", RemoveInvalidCharacters(message.MessageID, "-"));
				AddFieldToDocument(dataPool, defaultDocument, "_MAIL_FROM", message.From);
				AddFieldToDocument(dataPool, defaultDocument, "_MAIL_SUBJECT", message.Subject);
				AddFieldToDocument(dataPool, defaultDocument, "_MAIL_TO", message.To);
				AddFieldToDocument(dataPool, defaultDocument, "_MAIL_CC", message.Cc);
				AddFieldToDocument(dataPool, defaultDocument, "_MAIL_DATE", senderDate);
				AddFieldToDocument(dataPool, defaultDocument, "_MAIL_TIME", senderTime);
				AddFieldToDocument(dataPool, defaultDocument, "_MAIL_LOCAL_DATE", localDate);
				AddFieldToDocument(dataPool, defaultDocument, "_MAIL_LOCAL_TIME", localTime);
				AddFieldToDocument(dataPool, defaultDocument, "_MAIL_TEXT", mailBodyText);

				// Rendered pages go into a temporary directory; when referenced images are used
				// they are copied out first, because the directory is removed at the end of the
				// block.
				using (TempDirectoryHandle tempDirectory = new TempDirectoryHandle())
				{
					string fileNameFilter = string.Empty;
					string inputText = string.Empty;
					if (config.AddHeaderAsTif)
					{
						fileNameFilter = "Header_";

						// Each value gets a trailing newline from CheckInputValue, so each header
						// item is on its own line.
						inputText = inputText + "MailMessageID: " + CheckInputValue(RemoveInvalidCharacters(message.MessageID, "-"));
						inputText = inputText + "MailFrom: " + CheckInputValue(message.From);
						inputText = inputText + "MailSubject: " + CheckInputValue(message.Subject);
						inputText = inputText + "MailTo: " + CheckInputValue(message.To);
						inputText = inputText + "MailCc: " + CheckInputValue(message.Cc);
						inputText = inputText + "MailDate: " + CheckInputValue(senderDate);
						inputText = inputText + "MailTime: " + CheckInputValue(senderTime);
						inputText = inputText + "MailLocalDate: " + CheckInputValue(localDate);
						inputText = inputText + "MailLocalTime: " + CheckInputValue(localTime);
					}
					if (config.AddBodyAsTif)
					{
						fileNameFilter = "Body_";

						if (inputText.Length > 0)
						{
							// With both header and body the prefix is "Mail_" and a separator line
							// goes between them.
							fileNameFilter = "Mail_";
							inputText += @"_____________________________________________________________________________________" + "\n\n";
						}

						if (isHtmlAsBody)
						{
							// The rendered page gets plain text, while the fields keep the HTML.
							inputText += ConvertHtmlText(mailBodyText);
						}
						else
						{
							inputText += mailBodyText;
						}
					}

					StringReader stringReader = new StringReader(inputText);
					TextTiffConverter textTiffConverter = new TextTiffConverter(config.TifFormat, config.FontSize);

					string[] renderedTiffFiles = textTiffConverter.Render(stringReader, tempDirectory.DirectoryName, fileNameFilter);
					foreach (string renderedTiffFile in renderedTiffFiles)
					{
						// The renderer's file names are mapped to the ".tif" extension; this
						// assumes the rendered files already carry it.
						string tiffFileName = Path.ChangeExtension(renderedTiffFile, ".tif");

						if (config.UseRefImages)
						{
							FileInfo fileInfo = new FileInfo(tiffFileName);
							tiffFileName = Path.Combine(largeFileHandling.GetWorkingFolder(), fileInfo.Name);

							// CopyTo throws if a file of that name already exists in the working
							// folder.
							fileInfo.CopyTo(tiffFileName);
						}
						ImageSource imageSource = new ImageSource(dataPool, tiffFileName);
						if (!config.UseRefImages)
						{
							// Without referenced images the file content is embedded in the pool,
							// because the temp directory is removed afterwards.
							imageSource.MakeEmbedded();
						}

						defaultDocument.Sources.Add(imageSource);
					}
				}
			}

			// Attachments
			Dictionary<string, MailAttachment> attachments = message.GetAttachments(config.TreatLinkedResourcesAsAttachments);
			foreach (string fileName in attachments.Keys)
			{
				MailAttachment attachment = attachments[fileName];

				string nameWithoutExtension;
				// For "scan.pdf draft" the extension ".pdf draft" is cut to ".pdf".
				string extension = Path.GetExtension(fileName);
				if (extension.Contains(" "))
				{
					// extension cannot contain space
					// remove after first whitespace
					extension = extension.Substring(0, extension.IndexOf(' '));
				}
				if (extension.Length > 0)
				{
      		nameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);
				}
				else
				{
					// no extension, e.g. filename may contain dots an this is not the extension
					nameWithoutExtension = Path.GetFileName(fileName);
				}

				// Two attachments with the same name give the same file name; with referenced
				// images the second write goes to the same path.
				string newFileName = nameWithoutExtension + extension;

				// write attachment content to file
				string fileNameToUse = config.UseRefImages ? Path.Combine(largeFileHandling.GetWorkingFolder(), newFileName) : newFileName;
				if (config.UseRefImages)
				{
					largeFileHandling.StoreFile(attachment.Content, fileNameToUse);
				}

				// The check uses the cleaned extension, ignores case and the leading dot.
				if (CheckSupportedImageTypes(extension))
				{
					ImageSource imageSource;
					imageSource = config.UseRefImages ? new ImageSource(dataPool, fileNameToUse) : new ImageSource(dataPool, fileNameToUse, attachment.Content, false);
					AddAttributeToSource(imageSource, MailConnector.CONTENT_ID_ATTRIBUTE_NAME, attachment.ContentId);
					// Add as a new unknown document
					if (config.NoUnknownDocuments)
					{
						Document attachmentDocument = new Document(dataPool, "Unknown");
						attachmentDocument.Sources.Add(imageSource);

						dataPool.RootNode.Documents.Add(attachmentDocument);
					}
					// Add as a source
					else
					{
						dataPool.RootNode.Sources.Add(imageSource);
					}
				}
				else
				{
					// Without referenced images only the bare file name is used, and the content
					// is held in memory.
					Source source = config.UseRefImages ? new Source(dataPool, fileNameToUse) : new Source(dataPool, newFileName, attachment.Content, false);
					AddAttributeToSource(source, MailConnector.CONTENT_ID_ATTRIBUTE_NAME, attachment.ContentId);

					dataPool.RootNode.Sources.Add(source);
				}
			}

			// Check for original mail saving
			if (config.SaveOriginalMailEnabled)
			{
				string mailMessageID = RemoveInvalidCharacters(message.MessageID, "-");
				// The enum name is the extension, e.g. "abc-123.EML".
				string fileName = String.Format("{0}.{1}", mailMessageID, config.OriginalMailSaveFormat.ToString());
				Source source = null;
				if (config.UseRefImages)
				{
					string eMailFileName = Path.Combine(largeFileHandling.GetWorkingFolder(), fileName);
					message.SaveOriginalMail(eMailFileName, (int)config.OriginalMailSaveFormat);
					source = new Source(dataPool, eMailFileName);
				}
				// store internally in memory
				else
				{
					if (config.OriginalMailSaveFormat == MailSaveFormat.EML)
					{
						// EML keeps the raw message bytes; other formats are converted in memory.
						source = new Source(dataPool, fileName, message.Data, true);
					}
					else
					{
					  source = new Source(dataPool, fileName, message.ConvertToOutlookMsgBytes(), false);
					}
				}

				// optional mark Source with internal attribute as email message
				AddAttributeToSource(source, "IsMailFile", "true");

				dataPool.RootNode.Sources.Add(source);
			}

			return dataPool;
		}

		/// <summary>
		/// Adds an attribute to a DataPool xml Source element.
		/// </summary>
		/// <param name="source">The source.</param>
		/// <param name="name">The name.</param>
		/// <param name="value">The value.</param>
		public static void AddAttributeToSource(Source source, string name, string value)
		{
			if (source == null)
				throw new ArgumentNullException("source");
			if (string.IsNullOrEmpty(name))
				throw new ArgumentNullException("name");
			// Null is rejected but an empty value is skipped quietly, so missing content ids leave
			// no attribute.
			if (value == null)
				throw new ArgumentNullException("value");

			// ignore if value is empty
			if (string.IsNullOrEmpty(value) == false)
				source.SetAttribute(name, value);
		}

		#region Private methods

		private static bool HtmlAsBody(MailMessage message)
		{
			// Text is only HTML when there are no text attachments with rest bodytext
			// and when no HTML attachment exists
			return message.HasBodyHtml && (!message.HasRtfAttachments() || !message.HasBodyText);
		}

		private static string CheckInputValue(string inputValue)
		{
			// Line wrap is only possible when at least one charecter is set
			inputValue += "\n";

			return inputValue;
		}

		/// <summary>
		/// Adds the field to document.
		/// </summary>
		/// <param name="pool">The datapool instance.</param>
		/// <param name="document">The document.</param>
		/// <param name="fieldName">Name of the field.</param>
		/// <param name="fieldValue">The field value.</param>
		private static void AddFieldToDocument(DataPool pool, Document document, string fieldName, string fieldValue)
		{
			Field field = new Field(pool, fieldName, fieldValue);
			// Confidence 100 only for values that are not blank after trimming; the field itself
			// keeps the untrimmed value. A null value throws here.
			fieldValue = fieldValue.Trim();
			if (fieldValue.Length > 0)
				field.Confidence = 100;

			document.Fields.Add(field);
		}

		private static bool CheckSupportedImageTypes(string fileExtension)
		{
			// pdf is in the list, so PDF attachments are handled like images.
			List<string> supportedImageTypes = new List<string>(new[] { "tif", "tiff", "png", "jpg", "jpeg", "jfif", "bmp", "gif", "pcx", "pdf" });

			string checkFileExtension = fileExtension.TrimStart(new[] { '.' }).ToLower();
			return supportedImageTypes.Contains(checkFileExtension);
		}

		/// <summary>
		/// Initializes the large file handling.
		/// </summary>
		/// <param name="pool">The data pool.</param>
		/// <param name="config">The mail connector configuration.</param>
		/// <returns></returns>
		private static LargeFileHandling InitLargeFileHandling(DataPool pool, MailConnectorConfiguration config)
		{
			LargeFileHandling largeFileHandling = null;
			if (config.UseRefImages)
			{
				largeFileHandling = new LargeFileHandling(config.RefImagesWorkingDirectory);
				largeFileHandling.CreateWorkingFolder();
				// The working folder path is stored in the pool so OnFinished can find and remove
				// it.
				largeFileHandling.SetWorkingFolder(pool);
			}
			return largeFileHandling;
		}

		/// <summary>
		/// Removes the invalid characters.
		/// </summary>
		/// <param name="input">Input to replace invalid characters.</param>
		/// <param name="sub">The replacement.</param>
		/// <returns></returns>
		private static string RemoveInvalidCharacters(string input, string sub)
		{
			// Regular expression which want to replace invalid file chars for all email inbox metadata
			string pattern = @"[\\/:*?\""<>|]";
			// Throws if input is null, e.g. a message without an id.
			string output = Regex.Replace(input, pattern, sub);

			return output;
		}

		/// <summary>
		/// Convert text which contains HTML code to normal text.
		/// </summary>
		/// <param name="htmlText">HTML text</param>
		/// <returns>Converted HTML code</returns>
		public static string ConvertHtmlText(string htmlText)
		{
			// Newlines are dropped so only the HTML tags mapped below create line breaks.
			string outputText = htmlText.Replace("\n", "");

			outputText = ConvertTagsInString(outputText, "<", ">", ConvertHtmlCommand);
			// This pass has no function, so comments are only removed; it runs after "<" tags are
			// removed.
			outputText = ConvertTagsInString(outputText, "<!--", "-->", null);
			// Entities are decoded last so a decoded "<" is not read as a tag.
			outputText = ConvertTagsInString(outputText, "&", ";", ConvertHtmlCode);

			return outputText;
		}

		/// <summary>
		/// Convert tags into any other representation. It's also possible to remove them.
		///  
		/// </summary>
		/// <param name="inputText">Text which represent the input</param>
		/// <param name="startTag">Start tag. i.e. &lt;</param>
		/// <param name="endTag">Endtag. i.e. &gt;</param>
		/// <param name="convertTagFunction">Function which convert the tag text into a pure text representation. Parameter: Tag text, without start and endtags.</param>
		/// <returns>Converted text without any tags</returns>
		private static string ConvertTagsInString(string inputText, string startTag, string endTag, ConvertTagFunction convertTagFunction)
		{
			string convertString = "";
			int index = 0;
			while (index < inputText.Length)
			{
				// Search next start tag
				int startIndex = inputText.IndexOf(startTag, index);
				if (startIndex >= 0)
				{
					// Copy all inbetween chars before tag
					convertString += inputText.Substring(index, startIndex - index);

					// Search end tag
					int endIndex = inputText.IndexOf(endTag, startIndex + (startTag.Length));

					if (endIndex >= 0)
					{
						if (convertTagFunction != null)
						{
							// The text skips exactly one start character, which fits "<" and "&";
							// with longer start tags it would keep the rest of the tag.
							string tagText = inputText.Substring(startIndex + 1, endIndex - startIndex - 1);
							if (tagText.Length > 0)
							{
								string convertedString = convertTagFunction(tagText);

								if (convertedString.Length > 0)
								{
									convertString += convertedString;
								}
							}
						}

						index = endIndex + (endTag.Length);
					}
					else
					{
						// Without a matching end tag the start tag is dropped and the search goes
						// on after it, so "a < b" becomes "a  b".
						index = startIndex + (startTag.Length);
					}
				}
				else
				{
					// No further start tag: the rest is copied and the loop ends.
					convertString += inputText.Substring(index);
					break;
				}
			}
			return convertString;
		}

		/// <summary>
		/// Converts a HTML code into a displayed character.
		/// </summary>
		/// <param name="tagText">Text inbetween &amp;,;</param>
		/// <returns>Converted string text</returns>
		private static string ConvertHtmlCode(string tagText)
		{
			string codeText = "";
			switch (tagText)
			{
				case "amp":
					codeText = "&";
					break;
				case "lt":
					codeText = "<";
					break;
				case "gt":
					codeText = ">";
					break;
				case "quot":
					codeText = "\"";
					break;
				case "auml":
					codeText = "ä";
					break;
				case "Auml":
					codeText = "Ä";
					break;
				case "ouml":
					codeText = "ö";
					break;
				case "Ouml":
					codeText = "Ö";
					break;
				case "uuml":
					codeText = "ü";
					break;
				case "Uuml":
					codeText = "Ü";
					break;
				case "szlig":
					codeText = "ß";
					break;
				case "nbsp":
					codeText = " ";
					break;
			}
			// Unknown entities give an empty string, so "&copy;" is removed.
			return codeText;
		}

		/// <summary>
		/// Converts a HTML commands into real text.
		/// </summary>
		/// <param name="tagText">HTML command text inbetween &lt;&gt;</param>
		/// <returns>Converted text which should be displayed</returns>
		private static string ConvertHtmlCommand(string tagText)
		{
			string commandText = "";
			// Only lower-case tags without attributes match exactly; "<br/>" or "<BR>" add
			// nothing.
			switch (tagText)
			{
				case "br":
				case "/h1":
				case "/h2":
				case "/h3":
				case "/tr":
				case "tbody":
				case "/div":
					commandText = "\n";
					break;
				case "/p":
					commandText = "\n\n";
					break;
				case "/td":
					commandText = " ";
					break;
			}
			return commandText;
		}

		/// <summary>
		/// Converts a charset attribute inside of a HTML mail into 'utf-8' if possible,
		/// i.e. if a charcater-encoding attribute is found.
		/// For strongly typed strings UTF-8 should be guaranteed. For other encodings
		/// there occurs character translation issues.
		/// So if a character-encoding is found and the string is not null or empty
		/// it will be converted within all known HTML meta tags:
		/// http://dev.w3.org/html5/spec-LC/semantics.html#attr-meta-charset
		/// </summary>
		/// <param name="htmlInput">The HTML input text.</param>
		/// <returns>HTML input with changed character-encoding in meta tags</returns>
		public static string ConvertHtmlCharsetAttribute(string htmlInput)
		{
			string convertedHtmlOutput = string.Empty;
			bool encodingFound = false;

			// A null input gets past this check and then throws when IndexOf is called.
			if (htmlInput != string.Empty)
			{
				// 'iso-8859-' is the typical start of the character-encoding if German umlauts are used.
				const string searchKey = "iso-8859-";
				// limit search to 1024 chars since defined max length of meta tag where
				// the encoding should occur is set to 1024 by W3C
				int searchTextLength = Math.Min(htmlInput.Length, 1024);

				// Only the first 1024 characters are searched, so a charset further down is left
				// as it is.
				int isoIndex = htmlInput.IndexOf(searchKey, 0, searchTextLength, StringComparison.OrdinalIgnoreCase);
				if (isoIndex != -1)
				{
					// serach backwards for 'charset' string for up to 10 characters. This is the
					// typical length for '<meta charset="'
					int charsetKeyIndex = htmlInput.LastIndexOf("charset=", isoIndex, 10, StringComparison.OrdinalIgnoreCase);
						// serach for /head tag ending which must occurr later than descibed as allowed characters
					int headEnd = htmlInput.IndexOf("/head", isoIndex, StringComparison.OrdinalIgnoreCase);
					// Only a charset found before a later "/head" is rewritten.
					if (charsetKeyIndex != -1 && headEnd != -1)
					{
						// detect the char following 'iso-8859-' to find end of charset attribute
						// we expect a '"' or ' ' character
						char[] delimiters = new char[] { '"', ' ' };
						// The delimiter must be within 3 characters after "iso-8859-", so
						// "iso-8859-15\"" matches.
						int isoDelimIndex = htmlInput.IndexOfAny(delimiters, isoIndex + searchKey.Length, 3);
						if (isoDelimIndex != -1)
						{
							// extract encoding
							var encodingExtracted = htmlInput.Substring(isoIndex, isoDelimIndex - isoIndex);
							// Replaces every occurrence of that encoding name in the whole HTML,
							// not only in the meta tag.
							convertedHtmlOutput = htmlInput.Replace(encodingExtracted, "utf-8");
							encodingFound = true;
						}
					}
				}
			}

			// when the charset was not found no conversion is required
			if (!encodingFound)
				convertedHtmlOutput = htmlInput;

			return convertedHtmlOutput;
		}
	  #endregion
	}
}
