namespace Nordaza.Scan.View
{
	/// <summary>
	/// Event text is changed
	/// </summary>
	public delegate void TextChange(string text);
}
