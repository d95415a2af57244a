/*
 * Lets an object receive the library explorer bar through a write-only property.
 */
using Infragistics.Win.UltraWinExplorerBar;

namespace DrabeTix.Ide.ExplorerBar
{
	public interface IUltraExplorerBar
	{
		UltraExplorerBar ExplorerBar
		{
			set;
		}

	}
}
