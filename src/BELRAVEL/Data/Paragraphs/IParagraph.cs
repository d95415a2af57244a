using System;
using System.Collections.Generic;
using System.Drawing;
using BELRAVEL.Data.Paragraphs.Text;

namespace BELRAVEL.Data.Paragraphs
{
	using Rectangle = System.Drawing.Rectangle;
	using Word = BELRAVEL.Data.Paragraphs.Text.Word;
	using Character = BELRAVEL.Data.Paragraphs.Text.Character;
	/// <summary>
	/// IParagraph description
	/// </summary>
	internal interface IParagraph : IComparable, ICloneable
	{
		#region Properties
		/// <summary>
		/// Gets the text of the paragraph.
		/// </summary>
		string Text
		{
			get;
		}

		/// <summary>
		/// Gets the zone of the paragraph.
		/// </summary>
		Rectangle Zone
		{
			// CompareTo(object, ConvertRectangle) runs this zone through the converter before
			// ordering, and SameLine and SpaceBetween measure against it, so its coordinates
			// determine how paragraphs are sorted and grouped into lines.
			get;
		}

		/// <summary>
		/// Gets the first word of the paragraph.
		/// </summary>
		Word Word
		{
			// Only the first word of the paragraph is returned here. Callers needing every glyph
			// must use Characters instead.
			get;
		}

		/// <summary>
		/// Gets all the characters of the paragraph.
		/// </summary>
		List<Character> Characters
		{
			// The list type lets callers add or remove entries directly. Whether that alters the
			// paragraph itself depends on the implementation.
			get;
		}
		#endregion

		#region Methods
		/// <summary>
		/// Compares the paragraph with a given paragraph.
		/// </summary>
		/// <param name="Paragraph">Paragraph to compare with</param>
		/// <returns>true if equal, else false</returns>
		bool Equals(IParagraph Paragraph);

		/// <summary>
		/// Checks if the paragraph is on the same line as a given paragraah.
		/// does not check y-, but x-direction of the paragraphs position.
		/// </summary>
		/// <param name="paragraph">Paragraph to compare with</param>
		/// <returns>true if it has the same line y-direction, 
		/// false if not the same line</returns>
		bool SameLine(IParagraph paragraph);

		/// <summary>
		/// Checks if the paragraph is on the same line as a given paragraah.
		/// Where either paragraph has no word, the tops of the zones may differ by space.
		/// </summary>
		/// <param name="paragraph">paragraph to compare with</param>
		/// <param name="space">largest difference between the tops of the two zones, where either has no word</param>
		/// <returns>true if it has the same line y-direction, 
		/// false if not the same line</returns>
		bool SameLine(IParagraph paragraph, int space);

		/// <summary>
		/// Checks the space in x-direction between two paragraphs.
		/// </summary>
		/// <param name="paragraph">paragraph to compare with</param>
		/// <returns>space between the paragraphs (-1 if they are not on the same x-level)</returns>
		int SpaceBetween(IParagraph paragraph);

		/// <summary>
		/// Performs the CompareTo(), but allows the possibility to convert the zone before comparing.
		/// </summary>
		/// <param name="obj">Object to compare with a paragraph.</param>
		/// <param name="converter">Converter method that is called upon the zone of the paragraph.</param>
		/// <returns>0 if paragraph is the same
		/// 1 if paragraph is before(bigger) the given object
		/// -1 if paragraph is after(smaller) the given object</returns>
		int CompareTo(object obj, ConvertRectangle converter);
		#endregion
	}
}
