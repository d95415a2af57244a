using System;
using System.ComponentModel;
using System.Windows.Forms;

using Crownwood.DotNetMagic.Controls;

using AlraVia.Cafe;
using AlraVia.Cafe.Controllers;
using AlraVia.Cafe.Events;
using AlraVia.Cafe.Actions;
using AlraVia.Cafe.Config;

namespace AlraVia.Cafe.Views
{
	/// <summary>
	/// Summary description for NavigationAreaView.
	/// </summary>
	public class NavigationAreaView : AbstractViewContainer
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Only inserts are handled; removals and clears leave the tree in the Controls collection.
		/// </summary>
		public NavigationAreaView(NavigationController controller, IView parent) : base(controller, parent, null)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			Title = AbstractAction.StripText(IXCafe.GetString("NavigationAreaView.DisplayName"));
			children.Inserted+=new ViewCollection.InsertHandler(children_ViewInserted);


		}
		/// <summary>
		/// Hides the base Descriptor; the setter writes the base field directly.
		/// </summary>
		public new AlraVia.Cafe.Config.ViewDescriptor Descriptor 
		{
			get { return base.Descriptor; }
			set { descriptor = value; }

		}

		protected void children_ViewInserted(int index, IView view)
		{
			// Every child is assumed to be a CafeTreeView; any other view makes tree null and the
			// next line throws.
			CafeTreeView tree = view as CafeTreeView ;
			this.SuspendLayout();
			tree.Dock = DockStyle.Fill;
			tree.TabIndex = 0;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {tree});
			this.ResumeLayout(false);

		}

		/// <summary>
		/// The ViewContainer.Views property which refers to the children
		/// does not provide a representation of active view within a container
		/// (if appropriate).  Subclasses should override this property to
		/// provide that funtionality.  By default, it simply returns null.
		/// </summary>
			public override IView ActiveView
		{
			get 
			{
				// The first child is treated as the active view, whatever its own Active state.
				if (Children.Count > 0)
					return Children[0];
				return null; 
			}
			set
			{
				foreach ( IView view in Children)
				{
					if( view == value)
					{
						view.Active = true;
					}
					else
					{
						view.Active = false;
					}
				}
			}
		}

		/// <summary>
		/// Especially if this view is being made visible,
		///  activate its contents with focus.
		/// </summary>
		/// <returns>The visibility of the whole view.</returns>
		public override bool Displayed
		{ get { return base.Displayed ; } 
			set	
			{ 
				base.Displayed = value;
				// Activating the first child when the pane is shown moves focus into the tree.
				if(value && 0 < Children.Count )
				{
					// <content>.Active = true seems to put focus onto this.
					Children[0].Active = true;
				}
			} 
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Designer Code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// NavigationAreaView
			// 
			this.Name = AbstractAction.StripText(IXCafe.GetString("NavigationAreaView.DisplayName"));

		}
		#endregion
	}
}
