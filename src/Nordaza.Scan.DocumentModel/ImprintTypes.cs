namespace Nordaza.Scan.DocumentModel
{
	/// <summary>
	/// The orientation argument of IPage.ImprintText.
	/// </summary>
	public enum ImprintOrientationType
	{
		Horizontal = 0,
		Vertical = 1,
	}

	/// <summary>
	/// The position argument of IPage.ImprintText: the offsets count from the top-left corner, or
	/// from the far edges for Right, Bottom and BottomRight.
	/// </summary>
	public enum ImprintPositionType
	{
		TopLeft = 0,
		Right = 1,
		Bottom = 2,
		BottomRight = 3,
	}
}
