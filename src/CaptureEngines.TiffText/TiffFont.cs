using System;

namespace CaptureEngines.TiffText
{
	/// <summary>
	/// Repressents a font used in a TIFF page image.
	/// </summary>
	public struct TiffFont
	{
		/// <summary>
		/// Number of 32-bit fields per font written by SerializeAttributes; it is stored as a
		/// header and checked when reading.
		/// </summary>
		public const int AttributItemSize = 4;

		/// <summary>
		/// The Postscri Name of the font.
		/// </summary>
		[System.Xml.Serialization.XmlAttribute]
		public string Name;

		/// <summary>
		/// Gets or sets the distance from the baseline of 1-pixel high characters.
		/// It is used to calculating the Y-position of a text-character.
		/// </summary>
		[System.Xml.Serialization.XmlAttribute]
		public int AscenderHeight;

		/// <summary>
		/// Gets or sets the distance from the baseline to the lowest point of lower case letters.
		/// It is used to calculating the Y-position of a text-character.
		/// </summary>
		[System.Xml.Serialization.XmlAttribute]
		public int DescenderHeight;

		/// <summary>
		/// Gets or sets the stem width, measured in points.
		/// It is used to calculating the Y-position of a text-character.
		/// </summary>
		[System.Xml.Serialization.XmlAttribute]
		public int Weight;

		/// <summary>
		/// Gets or sets the measured, clockwise from the vertical in radians.
		/// It is used to calculating the Y-position of a text-character.
		/// </summary>
		[System.Xml.Serialization.XmlAttribute]
		public int ItalicAngle;

		public override string ToString()
		{
			return String.Format("TiffFont '{0}'", Name);
		}

		/// <summary>
		/// Store the name of the current font in the given TiffTagWriter.
		/// </summary>
		/// <param name="writer">The TiffTagWriter to store the name in.</param>
		public void SerializeName(TiffTagWriter writer)
		{
			writer.Write(Name);
		}

		/// <summary>
		/// Set the name of the current font by reading it from the given TiffTagReader.
		/// </summary>
		/// <param name="reader">The TiffTagReader to retrieve the name from.</param>
		public void DeserializeName(TiffTagReader reader)
		{
			Name = reader.ReadString();
		}

		/// <summary>
		/// Store the attributes of the current font in the given TiffTagWriter.
		/// </summary>
		/// <param name="writer">The TiffTagWriter to store the font attributes in.</param>
		public void SerializeAttributes(TiffTagWriter writer)
		{
			writer.Write(AscenderHeight);
			writer.Write(DescenderHeight);
			writer.Write(Weight);
			writer.Write(ItalicAngle);
		}

		/// <summary>
		/// Set the attributes of the current font by reading it from the given TiffTagReader.
		/// </summary>
		/// <param name="reader">The TiffTagReader to retrieve the font attributes from.</param>
		public void DeserializeAttributes(TiffTagReader reader)
		{
			AscenderHeight = reader.ReadInt32();
			DescenderHeight = reader.ReadInt32();
			Weight = reader.ReadInt32();
			ItalicAngle = reader.ReadInt32();
		}
	}
}
