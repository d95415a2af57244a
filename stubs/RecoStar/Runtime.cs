// Stand-in for the RecoStar OCR engine's runtime (projects, work items, messages, licence and
// library set-up): the native engine is outside code that no registry serves. A project runs its
// recognising fields on an image work item; the stand-in does no pixel recognition but reads the
// image's embedded electronic text (eText, as CaptureEngines.TiffText writes it) inside each
// field's zone, restricted to the field's character set, into lines, words and characters.
// The licence never loads: the stand-in has no licence.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using CaptureEngines.TiffText;
using RecoStar.Parameter;
using RecoStar.Parameter.Recognition;
using RecoStar.Result.Parser;
using RecoStar.Runtime;

namespace RecoStar
{
	public abstract class PWorkItem
	{
		public abstract PWorkItem CloneManagedOnly();
	}

	/// <summary>A work item that holds a recognition result.</summary>
	public class PTagWorkItem : PWorkItem, IDisposable
	{
		static readonly XmlSerializer serializer = new XmlSerializer(typeof(DocumentParser));

		readonly string result;

		PTagWorkItem(string result)
		{
			this.result = result;
		}

		internal PTagWorkItem(DocumentParser document)
		{
			using (var writer = new StringWriter())
			{
				serializer.Serialize(writer, document);
				result = writer.ToString();
			}
		}

		internal static void Serialize(DocumentParser document, Stream stream)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(new PTagWorkItem(document).result);
			stream.Write(bytes, 0, bytes.Length);
		}

		public static PTagWorkItem LoadFromMemoryStream(MemoryStream stream)
		{
			return new PTagWorkItem(Encoding.UTF8.GetString(stream.ToArray()));
		}

		internal DocumentParser ParseResult()
		{
			using (var reader = new StringReader(result))
				return (DocumentParser)serializer.Deserialize(reader);
		}

		public override PWorkItem CloneManagedOnly()
		{
			return new PTagWorkItem(result);
		}

		public void Dispose()
		{
		}
	}

	public enum EMessageId { eUnknown, eClearError, eNoLicense, eWrongInput, eNoOperator, WarnGraphicNoiseRemoved, OK = eUnknown, FiniDone, InfoStartRecoWorkItem = eClearError }

	public enum EMessageCategory { eInformationMessage, eWarningMessage, eErrorMessage, eFatal, UNKNOWN, WARN = eWarningMessage, ERROR = eErrorMessage, FATAL = eFatal, Info = eInformationMessage, Warning = eWarningMessage, Error = eErrorMessage, Fatal = eFatal, Mc_None = UNKNOWN }

	public class Message
	{
		public EMessageId MessageId { get; internal set; }
		public EMessageCategory Category { get; internal set; }
		public string Description { get; internal set; }
		public string SourcePath { get; internal set; }
		public string SourceClassName { get; internal set; }
	}

	/// <summary>Receives the engine's messages on the thread it was registered on.</summary>
	public abstract class MessageHandler : IDisposable
	{
		[ThreadStatic]
		static List<MessageHandler> handlers;

		public void Register()
		{
			if (handlers == null)
				handlers = new List<MessageHandler>();
			handlers.Add(this);
		}

		public abstract void OnMessage(Message message);

		/// <summary>Unregisters the handler.</summary>
		public void Dispose()
		{
			if (handlers != null)
				handlers.Remove(this);
		}

		internal static void Post(EMessageCategory category, EMessageId id, string description, object source)
		{
			if (handlers == null)
				return;
			var message = new Message { Category = category, MessageId = id, Description = description, SourcePath = "", SourceClassName = (source as Type ?? source.GetType()).Name };
			foreach (MessageHandler handler in handlers)
				handler.OnMessage(message);
		}
	}

	public class PProject : PMember, IDisposable
	{
		PProject()
		{
		}

		public PMember Operator { get; private set; }

		public PWorkItem OutputWorkItem { get; private set; }

		public static PProject FromString(string projectXml)
		{
			var document = new XmlDocument();
			document.LoadXml(projectXml);
			if (document.DocumentElement.Name != "_Project")
				throw new ArgumentException("No project: " + document.DocumentElement.Name);
			return new PProject();
		}

		public static PProject LoadFromFile(string path)
		{
			return FromString(File.ReadAllText(path));
		}

		/// <summary>Inserts the project's operator, a form or full-page operator.</summary>
		public PMember InsertMember(string typeName, string name)
		{
			return Operator = PMember.Create(typeName);
		}

		public bool Init()
		{
			return CheckRequirements();
		}

		public bool CheckRequirements()
		{
			if (Operator == null)
				MessageHandler.Post(EMessageCategory.eErrorMessage, EMessageId.eNoOperator, "The project has no operator.", this);
			return Operator != null;
		}

		/// <param name="keepIntermediate">The stand-in keeps no intermediate results.</param>
		public bool Work(PWorkItem input, bool keepIntermediate)
		{
			return Work(input);
		}

		public bool Work(PWorkItem input)
		{
			MessageHandler.Post(EMessageCategory.eInformationMessage, EMessageId.eClearError, "Work started.", this);
			var image = input as PImageWorkItem;
			if (image == null || Operator == null)
			{
				MessageHandler.Post(EMessageCategory.eErrorMessage, image == null ? EMessageId.eWrongInput : EMessageId.eNoOperator,
					image == null ? "The input is no image work item." : "The project has no operator.", this);
				return false;
			}
			var fields = new List<PMember>();
			bool relativeToField = false;
			var formOperator = Operator as FormOperator;
			if (formOperator != null)
			{
				foreach (FormRecoOperator form in formOperator.Forms.All)
					fields.AddRange(form.RecoOperators.Items);
				relativeToField = formOperator.ResultCoordinates == FormOperator.EResultCoordinates.SegmentationRectangle;
			}
			var fullPageOperator = Operator as FullPageOperator;
			if (fullPageOperator != null && fullPageOperator.TextField != null)
			{
				fields.Add(fullPageOperator.TextField);
				relativeToField = fullPageOperator.ResultCoordinates == FullPageOperator.EResultCoordinates.eField;
			}
			// A project without recognising fields only treats the image.
			if (fields.Count == 0)
			{
				OutputWorkItem = image.CloneManagedOnly();
				return true;
			}
			TiffText text = image.ReadEText();
			var document = new DocumentParser();
			foreach (PMember field in fields)
				document.ReadAreas.Add(Recognize(field, text, image, relativeToField));
			OutputWorkItem = new PTagWorkItem(document);
			return true;
		}

		static ReadAreaParser Recognize(PMember field, TiffText text, PImageWorkItem image, bool relativeToField)
		{
			var readArea = new ReadAreaParser();
			string mask = null;
			var icr = field as IcrField;
			var fullPage = field as FullPageField;
			if (icr != null)
				mask = icr.CharacterSet;
			else if (fullPage != null)
				mask = fullPage.RestrictOutputToCharacterSet == FullPageField.ERestrictOutputToCharacterSet.RC_SET ? fullPage.CharacterSet : null;
			else
				return readArea; // only text fields read eText

			Rectangle zone = ZoneInPixels(((PFieldOperator)field).Zone, image);
			Point origin = relativeToField ? zone.Location : Point.Empty;
			TextLineParser line = null;
			WordParser word = null;
			foreach (TiffCharacter c in text.Characters)
			{
				int height = c.FontSize > 0 ? c.FontSize : 2 * c.Width;
				var box = new Rectangle(c.X - origin.X, c.Y - origin.Y, c.Width, height);
				if (!zone.Contains(c.X + c.Width / 2, c.Y + height / 2))
					continue;
				Rectangle last = line == null ? Rectangle.Empty : line.Geometry.ToRectangle();
				if (line == null || Math.Abs(box.Y - last.Y) > height / 2 || box.X < last.Right)
				{
					line = new TextLineParser { Info = TextLineParser.ELineInfo.eReal, Geometry = Geometry.FromRectangle(box) };
					readArea.TextLines.Add(line);
					word = null;
				}
				line.Geometry = Geometry.FromRectangle(Rectangle.Union(line.Geometry.ToRectangle(), box));
				char code = (char)c.CharacterCode;
				if (char.IsWhiteSpace(code))
				{
					word = null;
					continue;
				}
				if (word == null)
				{
					word = new WordParser { Geometry = Geometry.FromRectangle(box) };
					line.Words.Add(word);
				}
				word.Geometry = Geometry.FromRectangle(Rectangle.Union(word.Geometry.ToRectangle(), box));
				bool reject = mask != null && !InMask(code, mask);
				word.Characters.Add(new CharacterParser { UnicodeChar = code, IsReject = reject, Confidence = reject ? 0u : 255u, Geometry = Geometry.FromRectangle(box) });
			}
			return readArea;
		}

		/// <summary>The zone (hundredths of millimetres) in pixels; a zone of no size is the whole image.</summary>
		static Rectangle ZoneInPixels(PZone zone, PImageWorkItem image)
		{
			if (zone.Width <= 0 || zone.Height <= 0)
				return new Rectangle(0, 0, image.PixelWidth, image.PixelHeight);
			double f = image.ResolutionX / 2540.0;
			return new Rectangle((int)(zone.Left * f), (int)(zone.Top * f), (int)(zone.Width * f), (int)(zone.Height * f));
		}

		/// <summary>Is the character in a mask such as "[0-9a\-]"? A backslash takes the next character as it is.</summary>
		static bool InMask(char code, string mask)
		{
			string set = mask.StartsWith("[") && mask.EndsWith("]") ? mask.Substring(1, mask.Length - 2) : mask;
			for (int i = 0; i < set.Length; i++)
			{
				char from = set[i] == '\\' && i + 1 < set.Length ? set[++i] : set[i];
				char to = from;
				if (i + 2 < set.Length && set[i + 1] == '-')
				{
					i += 2;
					to = set[i] == '\\' && i + 1 < set.Length ? set[++i] : set[i];
				}
				if (code >= from && code <= to)
					return true;
			}
			return false;
		}

		public void ClearIntermediateResult()
		{
			OutputWorkItem = null;
		}

		public void Term()
		{
			Operator = null;
		}

		public void Dispose()
		{
			ClearIntermediateResult();
		}
	}
}

namespace RecoStar.Runtime
{
	public static class RSOLicense
	{
		public static bool IsLoaded { get; private set; }

		/// <summary>The stand-in holds no licence, so no file loads one.</summary>
		public static bool LoadFromFile(string path)
		{
			MessageHandler.Post(EMessageCategory.eErrorMessage, EMessageId.eNoLicense, "No licence could be loaded from " + path, typeof(RSOLicense));
			return false;
		}
	}

	public static class InternalFunctions
	{
		internal static string LibraryPath;

		public static void SetLibraryPath(string path, bool addToDllSearchPath)
		{
			LibraryPath = path;
		}

		/// <summary>The stand-in's parts are all in managed code: nothing to load.</summary>
		public static void LoadLibrary(string name)
		{
		}
	}

	public static class GlobalFunctions
	{
		public static void ChangeLibraryPath(string path, bool addToDllSearchPath)
		{
			InternalFunctions.SetLibraryPath(path, addToDllSearchPath);
		}

		public static void Shutdown()
		{
			InternalFunctions.LibraryPath = null;
		}
	}
}
