using System.Drawing;
using System.Windows.Forms;

namespace BELRAVEL.GUI.Controls
{
	/// <summary>
	/// TreeView control.
	/// </summary>
	[ToolboxBitmap(typeof(TreeView))]
	public class TreeView : System.Windows.Forms.TreeView
	{
		#region Construction

		/// <summary>
		/// Constructor.
		/// </summary>
		public TreeView()
		{
			SetStyle(ControlStyles.DoubleBuffer |
				ControlStyles.AllPaintingInWmPaint, true);
		}

		#endregion

		#region Methods

		/// <summary>
		/// Suppresses background erasing to reduce flicker.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			// Dropping the erase-background message leaves all drawing to the paint pass; with the
			// double buffering set in the constructor, the tree is not blanked before each redraw.
			if (m.Msg == 0x14) return;
			base.WndProc(ref m);
		}

		#endregion
	}
}
