namespace Nordaza.Scan.View
{
	/// <summary>
	/// Possible scaling values
	/// </summary>
	public enum EScale 
	{
		/// <summary>
		/// Values are explicit, so the numbers stay fixed if they are stored.
		/// </summary>
		FitToWidth = 0,
		FitToWindow = 1,
		DoNotFit = 2,
		FitToHeight = 3
	}
}
