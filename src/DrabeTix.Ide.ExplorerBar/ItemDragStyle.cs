/*
 * Item drag modes; ExplorerBar maps each one except Copy, which ends up as the library Default.
 */
namespace DrabeTix.Ide.ExplorerBar
{
	public enum ItemDragStyle
	{
		None,
		WithinGroupsOnly,
		WithinAndAcrossGroups,
		Copy
	}
}
