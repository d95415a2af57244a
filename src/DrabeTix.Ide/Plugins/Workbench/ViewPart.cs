/*
 * Holds view and layout event arguments plus placeholder view types: ViewPart.Init and
 * ViewRegistry do nothing and keep no state.
 */
using System;
using System.Windows.Forms;

namespace DrabeTix.Ide.Plugins.Workbench 
{
	public class ViewEventArgs : EventArgs 
	{
		public string ViewName;
		
		public ViewEventArgs(string viewName) : base() 
		{
			this.ViewName = viewName;
		}
	}

	public class IdeLayoutEventArgs : EventArgs {
		public string Layout;
		
		public IdeLayoutEventArgs(string layout) : base() {
			this.Layout = layout;
		}
	}
	
	public class ViewPart : UserControl, IViewPart 
	{
		public ViewPart() {}

		public void Init(Control control) {}
	}

	public class ViewRegistry
	{
		public ViewRegistry() 
		{

		}
	}
}
