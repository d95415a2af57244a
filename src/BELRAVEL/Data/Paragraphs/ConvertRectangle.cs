namespace BELRAVEL.Data.Paragraphs
{
	/// <summary>
	/// Delegate for methods that convert rectangles.
	/// It needs one rectangle as input and outputs it in a rectangle.
	/// </summary>
	/// <param name="rect">rectangle to convert</param>
	/// <returns>converted rectangle</returns>
	internal delegate System.Drawing.Rectangle ConvertRectangle(System.Drawing.Rectangle rect);
}
