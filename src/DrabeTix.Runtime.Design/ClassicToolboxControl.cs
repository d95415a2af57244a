using System.Drawing;
using System.Windows.Forms;
using DrabeTix.Ide.ExplorerBar;

namespace DrabeTix.Runtime.Design
{
	/// <summary>
	/// The Toolbox User control
	/// </summary>
	public class ClassicToolboxControl : DrabeTix.Ide.ExplorerBar.ExplorerBar
	{
		/// <summary>
		/// Items are dragged as copies, carry their Tag object with them, and are sorted in
		/// ascending order.
		/// </summary>
		public ClassicToolboxControl() : base()
		{
			// Bar style
			Style = ExplorerBarStyle.Explorer;
			
			// Specify the dragging behaviour
			ItemDragStyle = ItemDragStyle.Copy;
			EnableTagObjectDragging = true;
			
			// Set back color
			BackColor = Color.White;

			// Specify the sorting behaviour
			SortItem = ItemSortOrder.Ascending;
		}
	}
}
