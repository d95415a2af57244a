// Stand-in for the RecoStar OCR engine's result parser (RecoStar.Result.Parser): the native
// engine is outside code that no registry serves. A tag work item's result is read as a
// document of read areas (one per recognising field), their text lines, words and characters.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Serialization;

namespace RecoStar.Result.Parser
{
	public class DocumentParser : IDisposable
	{
		public List<ReadAreaParser> ReadAreas = new List<ReadAreaParser>();

		/// <summary>A fresh copy of the result the tag work item holds, or null for none.</summary>
		public static DocumentParser LoadFromTagWorkItem(PTagWorkItem tagWorkItem)
		{
			return tagWorkItem == null ? null : tagWorkItem.ParseResult();
		}

		public void Dispose()
		{
		}
	}

	public class ReadAreaParser
	{
		public List<TextLineParser> TextLines = new List<TextLineParser>();
	}

	/// <summary>Position is the top left corner; Horizontal and Vertical are the width and height vectors.</summary>
	public class Geometry
	{
		public Point Position;
		public Point Horizontal;
		public Point Vertical;

		public static Geometry FromRectangle(Rectangle r)
		{
			return new Geometry { Position = r.Location, Horizontal = new Point(r.Width, 0), Vertical = new Point(0, r.Height) };
		}

		public Rectangle ToRectangle()
		{
			return new Rectangle(Position.X, Position.Y, Horizontal.X, Vertical.Y);
		}
	}

	public class TextLineParser : ICloneable
	{
		public enum ELineInfo { eReal, eVirtual }

		public Geometry Geometry;
		public ELineInfo Info;
		/// <summary>Text direction in degrees.</summary>
		public int Orientation;
		public List<WordParser> Words = new List<WordParser>();

		[XmlIgnore]
		public List<CharacterParser> Characters
		{
			get
			{
				var characters = new List<CharacterParser>();
				foreach (WordParser word in Words)
					characters.AddRange(word.Characters);
				return characters;
			}
		}

		public object Clone()
		{
			var line = (TextLineParser)MemberwiseClone();
			line.Words = Words.ConvertAll(w => (WordParser)w.Clone());
			return line;
		}
	}

	public class WordParser : ICloneable
	{
		public Geometry Geometry;
		public List<CharacterParser> Characters = new List<CharacterParser>();

		public object Clone()
		{
			var word = (WordParser)MemberwiseClone();
			word.Characters = new List<CharacterParser>(Characters);
			return word;
		}
	}

	public class CharacterParser
	{
		public char UnicodeChar;
		/// <summary>0 to 255.</summary>
		public uint Confidence;
		public bool IsReject;
		public Geometry Geometry;
	}
}
