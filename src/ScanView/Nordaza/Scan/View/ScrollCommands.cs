namespace Nordaza.Scan.View
{
	/// <summary>
	/// The scroll request a document selection carries (IDocumentSelection.ScrollCommand) for
	/// the thumbnails: none, or go to the newest page once it has arrived.
	/// </summary>
	public enum ScrollCommands
	{
		NoCommand,
		NewTopPage,
	}
}
