/*
 * Item looks, mapped case by case to the library ItemStyle in ExplorerBar.AddItem.
 */
namespace DrabeTix.Ide.ExplorerBar
{
	public enum ItemStyle
	{
		Label,
		Button,
		Separator,
		StateButton
	}
}
