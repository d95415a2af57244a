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
		public enum EDocumentInfo { IS_OK, IS_REJECT, IS_ERROR, ok = IS_OK }

		public List<ReadAreaParser> ReadAreas = new List<ReadAreaParser>();
		public EDocumentInfo Info;
		/// <summary>The page image, its size in pixels, resolution (dots per inch) and orientation (degrees).</summary>
		public string ImageName;
		public string Name;
		public Size PixelSize;
		public Point Resolution;
		public int Orientation;
		/// <summary>The technical ids of the languages read, separated by ';'.</summary>
		public string CountryList;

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
		public enum EReadAreaType { oneLineText, multiLineText, barCode, pixelCounter, checkBox }
		public enum EReadAreaInfo { ok, recoFailed, empty }
		public enum ESyntaxMode { standard, amountUnipolar, amountBipolar, amountWord, europeDateAmountEurope, europeDateAmountEnglandUsa }

		/// <summary>The name of the project's field that the area was read for.</summary>
		public string Name;
		public EReadAreaType Type = EReadAreaType.multiLineText;
		public EReadAreaInfo Info;
		public ESyntaxMode SyntaxMode;
		public Geometry Geometry;
		public int Encoding;
		public List<TextLineParser> TextLines = new List<TextLineParser>();
		public List<ReadAreaParser> SubReadAreas = new List<ReadAreaParser>();
		public List<PixelCounterParser> PixelCounters = new List<PixelCounterParser>();
		public List<BarCodeParser> BarCodes = new List<BarCodeParser>();
	}

	public class PixelCounterParser
	{
		/// <summary>Is the share of black pixels in the field's range (a ticked box)?</summary>
		public bool IsInRange;
	}

	public class BarCodeParser
	{
		public string Text;
		/// <summary>0 to 255.</summary>
		public int Quality;
		public Geometry Geometry;
	}

	public class StringParser
	{
		[Flags]
		public enum EStringInfo { none = 0, hasNoRejects = 1 }
	}

	/// <summary>Position is the top left corner; Horizontal and Vertical are the width and height vectors.</summary>
	public class Parallelogram
	{
		public Point Position;
		public Point Horizontal;
		public Point Vertical;

		public Rectangle ToRectangle()
		{
			return new Rectangle(Position.X, Position.Y, Horizontal.X, Vertical.Y);
		}
	}

	public class Geometry : Parallelogram
	{

		public static Geometry FromRectangle(Rectangle r)
		{
			return new Geometry { Position = r.Location, Horizontal = new Point(r.Width, 0), Vertical = new Point(0, r.Height) };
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
		/// <summary>The line's words in the segments of one font that a result written by a caller holds.</summary>
		public List<TextLineSegmentParser> TextLineSegments = new List<TextLineSegmentParser>();

		[XmlIgnore]
		public List<WordParser> AllWords { get { return Words; } }

		/// <summary>The lowest confidence of the line's characters, 0 to 255.</summary>
		[XmlIgnore]
		public int BestStringConfidence { get { int c = 255; foreach (CharacterParser ch in Characters) c = Math.Min(c, (int)ch.Confidence); return c; } }

		[XmlIgnore]
		public StringParser.EStringInfo BestStringInfo { get { return Characters.Exists(ch => ch.IsReject) ? StringParser.EStringInfo.none : StringParser.EStringInfo.hasNoRejects; } }

		[XmlIgnore]
		public string BestString { get { return string.Join(" ", Words.ConvertAll(w => w.BestWordString).ToArray()); } }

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

	public class TextLineSegmentParser
	{
		public Geometry Geometry;
		public Geometry CapitalHeightGeometry;
		/// <summary>Hundredths of millimetres.</summary>
		public short CapitalHeight;
		/// <summary>The stroke width of the segment's font, in pixels.</summary>
		public int Thickness;
		public List<WordParser> Words = new List<WordParser>();
	}

	public class WordParser : ICloneable
	{
		/// <summary>A geometric word (a run of characters without a gap) or a logical one within it.</summary>
		public enum EWordType { GEO_STRETCH, LOG_WORD }

		string bestWordString;

		public EWordType Type;

		public Geometry Geometry;
		public List<CharacterParser> Characters = new List<CharacterParser>();

		/// <summary>The word as written, or else as its characters read.</summary>
		public string BestWordString
		{
			get
			{
				if (bestWordString != null)
					return bestWordString;
				var text = new System.Text.StringBuilder();
				foreach (CharacterParser c in Characters)
					text.Append(c.UnicodeChar);
				return text.ToString();
			}
			set { bestWordString = value; }
		}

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
		/// <summary>The characters the engine also took into account, best first.</summary>
		public List<AlternativeCharacter> Alternatives = new List<AlternativeCharacter>();
	}

	public class AlternativeCharacter
	{
		public char UnicodeChar;
		/// <summary>0 to 255.</summary>
		public int Confidence;
	}
}

namespace RecoStar.Result.IO
{
	using System.IO;
	using RecoStar.Result.Parser;

	/// <summary>A parallelogram: position, width vector and height vector, in pixels.</summary>
	public class Geometry
	{
		public Geometry(int positionX, int positionY, int horizontalX, int horizontalY, int verticalX, int verticalY)
		{
			Position = new Point(positionX, positionY);
			Horizontal = new Point(horizontalX, horizontalY);
			Vertical = new Point(verticalX, verticalY);
		}

		public Point Position { get; private set; }
		public Point Horizontal { get; private set; }
		public Point Vertical { get; private set; }

		internal Parser.Geometry ToParser()
		{
			return new Parser.Geometry { Position = Position, Horizontal = Horizontal, Vertical = Vertical };
		}
	}

	/// <summary>A recognition result that a caller builds, written to a stream as the engine's tag work items hold it.</summary>
	public class Document
	{
		readonly List<ReadArea> readAreas = new List<ReadArea>();

		public string CountryList { get; set; }
		public string ImageName { get; set; }
		public Size PixelSize { get; set; }
		public Point Resolution { get; set; }
		public int Orientation { get; set; }

		public void Add(ReadArea readArea) { readAreas.Add(readArea); }

		public void Write(Stream stream)
		{
			var document = new DocumentParser { ImageName = ImageName, PixelSize = PixelSize, Resolution = Resolution, Orientation = Orientation, CountryList = CountryList };
			foreach (ReadArea area in readAreas)
			{
				var areaParser = new ReadAreaParser { Encoding = area.Encoding };
				foreach (Block block in area.Blocks)
					foreach (TextLine line in block.Lines)
					{
						var lineParser = new TextLineParser { Geometry = line.Geometry == null ? null : line.Geometry.ToParser() };
						foreach (TextLineSegment segment in line.Segments)
						{
							var segmentParser = new TextLineSegmentParser
							{
								Geometry = segment.Geometry == null ? null : segment.Geometry.ToParser(),
								CapitalHeightGeometry = segment.CapitalHeightGeometry == null ? null : segment.CapitalHeightGeometry.ToParser(),
								CapitalHeight = segment.CapitalHeight
							};
							foreach (Word word in segment.Words)
							{
								var wordParser = new WordParser { Geometry = word.Geometry == null ? null : word.Geometry.ToParser(), BestWordString = word.BestWordString };
								segmentParser.Words.Add(wordParser);
								lineParser.Words.Add(wordParser);
							}
							lineParser.TextLineSegments.Add(segmentParser);
						}
						areaParser.TextLines.Add(lineParser);
					}
				document.ReadAreas.Add(areaParser);
			}
			PTagWorkItem.Serialize(document, stream);
		}
	}

	public class ReadArea
	{
		internal readonly List<Block> Blocks = new List<Block>();
		/// <summary>The code page of the text; 20 for Thai and Vietnamese.</summary>
		public int Encoding { get; set; }
		public void Add(Block block) { Blocks.Add(block); }
	}

	public class Block
	{
		internal readonly List<TextLine> Lines = new List<TextLine>();
		public void Add(TextLine line) { Lines.Add(line); }
	}

	public class TextLine
	{
		internal readonly List<TextLineSegment> Segments = new List<TextLineSegment>();
		public Geometry Geometry { get; set; }
		public void Add(TextLineSegment segment) { Segments.Add(segment); }
	}

	public class TextLineSegment
	{
		internal readonly List<Word> Words = new List<Word>();
		public Geometry Geometry { get; set; }
		public Geometry CapitalHeightGeometry { get; set; }
		public short CapitalHeight { get; set; }
		public void Add(Word word) { Words.Add(word); }
	}

	public class Word
	{
		public Geometry Geometry { get; set; }
		public string BestWordString { get; set; }
	}
}
