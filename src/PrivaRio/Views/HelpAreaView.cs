using System.Windows.Forms;

using AlraVia.Cafe.Actions;
using AlraVia.Cafe.Controllers;

namespace AlraVia.Cafe.Views
{
	/// <summary>
	/// The assistance area of the main form. The view handler puts the assistance views of the
	/// selection in it; the newest one is shown, filling the area.
	/// </summary>
	public class HelpAreaView : AbstractViewContainer
	{
		public HelpAreaView(HelpAreaController controller, IView parent) : base(controller, parent, null)
		{
			Title = AbstractAction.StripText(IXCafe.GetString("HelpAreaView.DisplayName"));
			children.Inserted += new ViewCollection.InsertHandler(children_ViewInserted);
			children.Removed += new ViewCollection.RemoveHandler(children_ViewRemoved);
		}

		/// <summary>The descriptor of the area; the help area controller hands in the one its show/hide action uses.</summary>
		public new AlraVia.Cafe.Config.ViewDescriptor Descriptor
		{
			get { return base.Descriptor; }
			set { descriptor = value; }
		}

		private void children_ViewInserted(int index, IView view)
		{
			Control control = view as Control;
			if (control == null)
				return;
			SuspendLayout();
			control.Dock = DockStyle.Fill;
			Controls.Add(control);
			control.BringToFront();
			ResumeLayout(false);
		}

		private void children_ViewRemoved(int index, IView view)
		{
			if (view is Control)
				Controls.Remove(view as Control);
		}

		public override IView ActiveView
		{
			get { return Children.Count > 0 ? Children[Children.Count - 1] : null; }
			set { }
		}
	}
}
