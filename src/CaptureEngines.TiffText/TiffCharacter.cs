using System;
using System.Xml.Serialization;

namespace CaptureEngines.TiffText
{
	/// <summary>
	/// Represents a character in a TIFF page image.
	/// </summary>
	public struct TiffCharacter
	{
		/// <summary>
		/// Number of 32-bit fields per character written by Serialize; it is stored as a header in
		/// the tag and checked when reading.
		/// </summary>
		public const int ItemSize = 9;

		[XmlAttribute(AttributeName="Code")]
		/// <summary>
		/// Gets or sets the character code (i.e. its Unicode Position ).
		/// </summary>
		public int CharacterCode;

		[XmlAttribute]
		/// <summary>
		/// Gets or sets the horizontal coordinate of the lower left  corner of the character within the Tiff text, measured in points.
		/// </summary>
		public int X;

		[XmlAttribute]
		/// <summary>
		/// Gets or sets the vertical coordinate of the lower left corner of the character within the Tiff text, measured in points.
		/// </summary>
		public int Y;
		
		[XmlAttribute]
		/// <summary>
		/// Gets or sets the wideth of the character within the Tiff text, measured in points.
		/// </summary>
		public int Width;

		/// <summary>
		/// Stored in hundredths of a degree, as read by TiffAngle; the validator accepts -18000 to
		/// 18000.
		/// </summary>
		[XmlAttribute]
		/// <summary>
		/// Gets or sets the angle at which the base of the character is directed, measured in radians.
		/// </summary>
		public int Alpha;// char direction

		[XmlAttribute]
		/// <summary>
		/// Gets or sets the angle at which character is directed, measured in radians.
		/// </summary>
		public int Beta;// char inclination

		[XmlAttribute]
		/// <summary>
		/// Gets or sets Font size in points.
		/// </summary>
		public int FontSize;

		[XmlAttribute]
		/// <summary>
		/// Gets the identifier of the font used to render the character.
		/// </summary>
		public int FontId;

		[XmlAttribute(AttributeName = "Rendering")]
		/// <summary>
		/// Gets or sets the rendering text mode.
		/// </summary>
		public int TextRendering;

		public override string ToString()
		{
			return String.Format("TiffCharacter '{0}'", (char)CharacterCode);
		}

		/// <summary>
		/// Serialize the current character to the given TiffTagWriter.
		/// </summary>
		/// <param name="writer">The TiffTagWriter to store the data in.</param>
		public void Serialize(TiffTagWriter writer)
		{
			writer.Write(CharacterCode);
			writer.Write(X);
			writer.Write(Y);
			writer.Write(Width);
			writer.Write(Alpha);
			writer.Write(Beta);
			writer.Write(FontSize);
			writer.Write(FontId);
			writer.Write(TextRendering);
		}

		/// <summary>
		/// Deserialize the current character from the given TiffTagReader.
		/// </summary>
		/// <param name="reader">The TiffTagReader to retrieve the data from.</param>
		public void Deserialize(TiffTagReader reader)
		{
			CharacterCode = reader.ReadInt32();
			X = reader.ReadInt32();
			Y = reader.ReadInt32();
			Width = reader.ReadInt32();
			Alpha = reader.ReadInt32();
			Beta = reader.ReadInt32();
			FontSize = reader.ReadInt32();
			FontId = reader.ReadInt32();
			TextRendering = reader.ReadInt32();

		}
	}
}
