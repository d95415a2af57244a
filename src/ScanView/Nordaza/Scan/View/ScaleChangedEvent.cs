namespace Nordaza.Scan.View
{
	/// <summary>
	/// represents a scale has changed event 
	/// </summary>
	public delegate void ScaleChangedEvent(object sender);
}
