namespace BELRAVEL.Data.Paragraphs
{
	/// <summary>
	/// delegate for methods that compare paragraphs.
	/// It needs two paragraphs as input and returns the result as an int.
	/// </summary>
	/// <param name="value1">first paragraph to compare</param>
	/// <param name="value2">second paragraph to compare</param>
	/// <returns>int containing the result of the comparence</returns>
	internal delegate int CompareParagraphs(IParagraph value1, IParagraph value2);
}
