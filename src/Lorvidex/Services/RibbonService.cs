/*
 * Holds the application's XamRibbon and notifies listeners around ribbon changes. Assigning Ribbon
 * configures the control, then raises BeginRibbonChanging, RibbonChanging and RibbonChanged in
 * that order. RaiseChangingEvent raises only RibbonChanging, for use when the ribbon's content
 * changes without a new ribbon. FindElement searches the assigned ribbon by name.
 */
using System;
using System.Windows;
using Infragistics.Windows.Ribbon;

namespace Lorvidex.Services
{
	public class RibbonService
	{
		#region Events///////////////////////////////////////////////////////////////////////////////

		public event EventHandler<EventArgs> BeginRibbonChanging;
		
		public event EventHandler<EventArgs> RibbonChanging;
		
		public event EventHandler<EventArgs> RibbonChanged;

		#endregion

		#region Properties///////////////////////////////////////////////////////////////////////////

		public XamRibbon Ribbon
		{
			get
			{
				return this.ribbon;
			}
			set
			{
				this.ribbon = value;
				// The assigned value must not be null, because the setter dereferences it before
				// any event is raised.
				this.ribbon.IsTabStop = true;
				this.ribbon.ToolTip = "Main menu";
				this.ribbon.QuickAccessToolbar.Visibility = Visibility.Collapsed;
				this.ribbon.QuickAccessToolbar.IsEnabled = false;

				if (this.BeginRibbonChanging != null)
					this.BeginRibbonChanging(this, EventArgs.Empty);
				if (this.RibbonChanging != null)
					this.RibbonChanging(this, EventArgs.Empty);

				if (this.RibbonChanged != null)
					this.RibbonChanged(this, EventArgs.Empty);
			}
		}
		private XamRibbon ribbon;

		#endregion

		#region Methods//////////////////////////////////////////////////////////////////////////////

		public void RaiseChangingEvent()
		{
			if (this.RibbonChanging != null)
				this.RibbonChanging(this, EventArgs.Empty);
		}

		public DependencyObject FindElement(string name)
		{
			if (this.ribbon == null)
				return null;

			// Returns null when no ribbon has been assigned or no logical descendant has that
			// name; FindLogicalNode walks the logical tree, not the visual tree.
			return LogicalTreeHelper.FindLogicalNode(this.ribbon , name);
		}

		#endregion
	}
}
