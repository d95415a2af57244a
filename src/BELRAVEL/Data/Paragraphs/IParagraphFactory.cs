using System.Collections.Generic;
using System.Drawing;
using BELRAVEL.Data.Xml.Configuration;
using BELRAVEL.Data.Xml.Document;

namespace BELRAVEL.Data.Paragraphs
{
	using Point = System.Drawing.Point;
	using Rectangle = System.Drawing.Rectangle;
	/// <summary>
	/// IParagraphFactory description
	/// </summary>
	internal interface IParagraphFactory
	{

		/// <summary>
		/// Gets or sets the page.
		/// </summary>
		/// <value>The page.</value>
		Page Page { get; set; }

		/// <summary>
		/// Gets or sets the field.
		/// </summary>
		/// <value>The field.</value>
		IField Field { get; set; }

		/// <summary>
		/// Finds the paragraph.
		/// </summary>
		/// <returns>returns IParagraph. null if no paragraph found</returns>
		IParagraph FindParagraph(Point Point, int border);

		/// <summary>
		/// Finds the paragraphs.
		/// </summary>
		/// <param name="box">The box.</param>
		/// <param name="exact">if set to <c>true</c> [exact].</param>
		/// <returns>returns List>IParagraph>, empty list if no paragraphs found</returns>
		List<IParagraph> FindParagraphs(Rectangle box, bool exact);
	}
}
