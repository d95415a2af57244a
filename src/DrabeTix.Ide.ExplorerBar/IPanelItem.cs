/*
 * Contract for a panel item with a read-only key and an editable name.
 */
namespace DrabeTix.Ide.ExplorerBar
{
	public interface IPanelItem
	{
		string Key { get; }
		string Name { get; set; }
	}
}
