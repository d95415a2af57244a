using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml.Serialization;

namespace CaptureEngines.TiffText
{
	/// <summary>
	/// Represents text in a TIFF page image.
	/// </summary>
	public class TiffText
	{
		/// <summary>
		/// Array of all the characters in a given TIFF page image.
		/// </summary>
		[XmlArray]
		public List<TiffCharacter> Characters;

		/// <summary>
		/// Array of descriptions of fonts used in any character of the array Characters.
		/// </summary>
		[XmlArray]
		public List<TiffFont> Fonts;

		/// <summary>
		/// Represents an error catched when reading Tiff Tags.
		/// </summary>
		[XmlIgnore]
		public Exception Error;

		public override string ToString()
		{
			if (!IsValid)
				return "TiffText (invalid)";
			else
				if (IsEmpty)
					return "TiffText (empty)";
				else
					return string.Format("TiffText, {0} characters, {1} fonts", Characters.Count, Fonts.Count);
		}

		/// <summary>
		/// Determines whether the instance can expose the Text (regardless whether can be empty).
		/// </summary>
		/// <remarks>
		/// Returns false only when reading TIFF tags raised an exception.
		/// </remarks>
		public bool IsValid
		{
			// False when a list is null, as it can be after XML reading, or when an error was
			// recorded.
			get
			{
				return Characters != null && Fonts != null && Error == null;
			}
		}

		/// <summary>
		/// Determines whether the instance is empty.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				if (IsValid)
				{
					return Characters.Count == 0;
				}
				else
				{
					return true;
				}
			}
		}

		/// <summary>
		/// Sets a TIFF page reading error to this instance.
		/// </summary>
		/// <param name="ex">The exception caught while reading TIFF tags.</param>
		public void SetError(Exception ex)
		{
			Error = ex;
		}

		/// <summary>
		/// Clears all the text from this instance.
		/// </summary>
		public void Clear()
		{
			if (Characters == null)
			{
				Characters = new List<TiffCharacter>();
			}
			else
			{
				Characters.Clear();
			}
			if (Fonts == null)
			{
				Fonts = new List<TiffFont>();
			}
			else
			{
				Fonts.Clear();
			}
			// Clearing also resets any earlier read error.
			Error = null;
		}

		/// <summary>
		/// Gets all text that actually can be published (without lenguage- or vendor specific control codes).
		/// </summary>
		/// <returns>The text as string (UTF-16).</returns>
		public string GetPlainText()
		{
			StringBuilder sb = new StringBuilder();
			foreach (TiffCharacter character in Characters)
			{
				// Each code is cast to one UTF-16 unit; codes of 0x10000 or more are truncated.
				sb.Append((char)character.CharacterCode);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Writes TIFF text as XML to a given writer.
		/// </summary>
		/// <param name="writer">TextWriter to write the text to.</param>
		public void WriteTo(TextWriter writer)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(TiffText));
			serializer.Serialize(writer, this);
		}

		/// <summary>
		/// Writes TIFF text as XML to a given file.
		/// </summary>
		/// <param name="path">Path of the file to write the text to.</param>
		public void ToFile(string path)
		{
			using (StreamWriter writer = new StreamWriter(path))
			{
				WriteTo(writer);
			}
		}

		/// <summary>
		/// Reads TIFF text from XML text.
		/// </summary>
		/// <param name="reader">TextReader to read the text from.</param>
		public static TiffText ReadFrom(TextReader reader)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(TiffText));
			// Returns null when the XML root is not a TiffText.
			return serializer.Deserialize(reader) as TiffText;
		}

		/// <summary>
		/// Reads TIFF text from an XML file.
		/// </summary>
		/// <param name="path">Path of the file to read the text from.</param>
		public static TiffText FromFile(string path)
		{
			using (StreamReader reader = new StreamReader(path))
			{
				return ReadFrom(reader);
			}
		}

	}
}
