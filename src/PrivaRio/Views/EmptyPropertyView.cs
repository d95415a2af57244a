using System.Windows.Forms;

using AlraVia.Cafe.Config;
using AlraVia.Cafe.Controllers;

namespace AlraVia.Cafe.Views
{
	/// <summary>
	/// The placeholder page that the view handler shows in an area that has no view for the
	/// current selection.
	/// </summary>
	public class EmptyPropertyView : BasePropertyView
	{
		public EmptyPropertyView(IController controller, IView parent, ViewDescriptor descriptor)
			: base(controller, parent, descriptor)
		{
			label.Dock = DockStyle.Fill;
			label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			Controls.Add(label);
		}

		private Label label = new Label();

		/// <summary>Shows why the area is empty.</summary>
		public void SetText(string text)
		{
			label.Text = text;
		}
	}
}
