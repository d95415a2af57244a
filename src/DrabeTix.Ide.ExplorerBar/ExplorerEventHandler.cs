/*
 * Signature of the per-item click handlers that ExplorerBar stores and invokes.
 */
namespace DrabeTix.Ide.ExplorerBar
{
	public delegate void ExplorerEventHandler( object sender, ExplorerEventArgs e );
}
