using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Crownwood.DotNetMagic.Controls;

using AlraVia.Cafe;
using AlraVia.Cafe.Controllers;
using AlraVia.Cafe.Events;
using AlraVia.Cafe.Actions;

using TabControl = Crownwood.DotNetMagic.Controls.TabControl;
using TabPage = Crownwood.DotNetMagic.Controls.TabPage;

namespace AlraVia.Cafe.Views
{
	/// <summary>
	/// Summary description for PropertiesAreaView.
	/// </summary>
	public class PropertiesAreaView : AbstractViewContainer
	{
		// this holds a tab control container for the stack of views in the view container
		protected TabControl tabControl;

		// holds the mapping between views and tabpages
		protected Hashtable viewMap;

		// used to map event handlers for the Displayed event to prevent memory leaks
		protected Hashtable viewEventMap;

		// used to suppress control change events when the tab control focus is 
		// set programmatically through this.ActiveView.
		private bool suppressTabControlEvents;
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Handlers are attached after InitializeComponent, because that is where tabControl is
		/// created.
		/// </summary>
		public PropertiesAreaView(PropertiesController controller, IView parent) : base(controller, parent, null)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			Title = AbstractAction.StripText(IXCafe.GetString("PropertiesAreaView.DisplayName"));

			viewMap = new Hashtable();
			viewEventMap = new Hashtable();

			children.Inserted+=new ViewCollection.InsertHandler(children_ViewInserted);
			children.Removing+=new ViewCollection.RemoveHandler(children_ViewRemoving);
			children.Cleared+= new ViewCollection.ClearHandler(children_ViewsCleared);

			tabControl.SelectionChanging+=new Crownwood.DotNetMagic.Controls.SelectTabHandler(tabControl_SelectionChanging);
			tabControl.SelectionChanged+=new Crownwood.DotNetMagic.Controls.SelectTabHandler(tabControl_SelectionChanged);
			tabControl.PageGotFocus+= new EventHandler(tabControl_PageGotFocus);
			tabControl.PageLostFocus+= new EventHandler(tabControl_PageLostFocus);

			SetTabStyles();
		}

		private void SetTabStyles()
		{
			CafeMainForm mForm = this.MainForm;
			if ( null != mForm )
			{
				tabControl.Style = mForm.MainFormSettings.visualStyle;
			}
			tabControl.BoldSelectedPage = false;
			tabControl.TextInactiveColor = tabControl.TextColor;
		}

		public new AlraVia.Cafe.Config.ViewDescriptor Descriptor 
		{
			get { return base.Descriptor; }
			set { descriptor = value; }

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
				// When shown, reactivates the selected tab's view so focus moves into it.
				if(value && null != tabControl.SelectedTab )
				{
					// the following seems to put focus onto this.
					IView v  = tabControl.SelectedTab.Control as IView;
					if ( null != v )
					{
						v.Active = true;
					}
				}
			} 
		}

		protected void children_ViewInserted(int index, IView view)
		{
			AddView(view);
			EventHandler eventHandler = new EventHandler(IView_DisplayChanged);
			view.DisplayChanged+=eventHandler;
			viewEventMap.Add(view, eventHandler);
		}

		protected void children_ViewRemoving(int index, IView view)
		{
			EventHandler eventHandler = viewEventMap[view] as EventHandler;
			if(eventHandler != null)
			{
				viewEventMap.Remove(view);
				view.DisplayChanged-=eventHandler;
			}
			RemoveView(view);
		}

		protected void children_ViewsCleared()
		{
			foreach (DictionaryEntry entry in viewEventMap)
			{
				IView view = entry.Key as IView;
				EventHandler eventHandler = entry.Value as EventHandler;
				view.DisplayChanged-=eventHandler;
			}
			viewEventMap.Clear();
			ClearViews();
		}


		// currently this is only used to move focus into the tabControl as changes
		// to tab selection seem to behave more intuitavely when the tab control has
		// focus as well.
		private void tabControl_SelectionChanging(Crownwood.DotNetMagic.Controls.TabControl sender, Crownwood.DotNetMagic.Controls.TabPage oldPage, Crownwood.DotNetMagic.Controls.TabPage newPage)
		{
			if(!suppressTabControlEvents)
			{
				IView oldView = ActiveView;
				if (oldView != null)
				{
					oldView.Active = false;
				}
				// Reads ActiveView again after deactivating; it still points to the old page
				// because the selection has not changed yet.
				Controller.ProcessAppEvent(new TabSelectEvent(this, this, ActiveView, false));
			}
		}

		// in the single leaf tab control case, this event is fired when the set of current 
		// views are selected or deselected through the tab controls.
		private void tabControl_SelectionChanged(Crownwood.DotNetMagic.Controls.TabControl sender, Crownwood.DotNetMagic.Controls.TabPage oldPage, Crownwood.DotNetMagic.Controls.TabPage newPage)
		{
			if(!suppressTabControlEvents)
			{
				IView ap = ActiveView;
				if (ap != null)
				{
					ap.Active = true;
				}

				Controller.ProcessAppEvent(new TabSelectEvent(this, this, ActiveView, true));

				// Posts a completion status message after each user tab switch.
				MessageEvent msgEvent = new MessageEvent(Controller, IXCafe.GetString("CafeTreeView.ProgressFeedback.Done"), 1, MessageEventType.StatusInfo);
				Controller.ProcessAppEvent(msgEvent);
			}
		}

		// just traps when the view gets the focus, used for dynamic reordering of
		//the view in the parent's list.
		private void tabControl_PageGotFocus( object sender, EventArgs e)
		{
			if(!suppressTabControlEvents)
			{
				Controller.AppState.Focus(this);
			}
		}

		private void tabControl_PageLostFocus( object sender, EventArgs e)
		{
			if(!suppressTabControlEvents)
			{
				Control control = sender as Control;
				// Focus is only cleared when it has really left the control, not when it just
				// moved to a child inside it.
				if(!( control != null  && control.ContainsFocus))
				{
					Controller.AppState.Focus(null);
				}
			}
		}
		
		/// <summary>
		/// This event watches for child views to change their display state.
		/// This in turn reflected into the display state of the pane's UI.
		/// </summary>
		public void IView_DisplayChanged(object sender, EventArgs e)
		{
			IView view = sender as IView;
			if(view.Displayed)
			{
				if(!viewMap.Contains(view))
				{
					AddView(view);
				}
				else
				{
					// Focus() doesn't seem to get called on activation.
					TabPage page = viewMap[view] as TabPage;
					// remove any sticky start focus setting
					page.StartFocus = null;
				}
			}
			else
			{
				if(viewMap.Contains(view))
				{
					RemoveView(view);
				}
			}
		}

		// Local helper method for put the view into the list area
		private void AddView(IView view)
		{
			TabPage tabPage = new TabPage(view.Title, view as Control);
			tabControl.TabPages.Add(tabPage);
			// Tab visibility is updated before viewMap changes, so it depends only on the pages in
			// the control.
			SetShowHideTabsMode();
			viewMap.Add(view, tabPage);

			// A Form hosted in a tab can show its DropDown combo boxes with their text selected;
			// this clears that selection. Controls nested in containers are not touched.
			DeselectAllComboBoxContent(view as Form);
		}

		// Local helper method for removing a view from the list area
		private void RemoveView(IView view)
		{
			// If the view has no tab, Remove gets null, and viewMap.Remove on a missing key does
			// nothing.
			TabPage tabPage = viewMap[view] as TabPage;
			tabControl.TabPages.Remove(tabPage);
			viewMap.Remove(view);
			SetShowHideTabsMode();
		}

		// local cleanup for removing views from the display list.
		private void ClearViews()
		{
			tabControl.TabPages.Clear();
			viewMap.Clear();
			SetShowHideTabsMode();
		}

		public bool Sort(ViewCollection viewCollection)
		{
			ViewCollection visibleViews = new ViewCollection();

			// this relies on the child's of a viewCollection being unique and the
			// hash codes being based on reference and not the underlying values.
			// In this way Contains provides a test of reference inclusion.
			foreach(IView view in viewCollection)
			{
				if(children.Contains(view) && view.Displayed)
				{
					visibleViews.Add(view);
				}
			}

			// for now we just check that the new ordering puts the views list in
			// the same relative ordering.  If not we clear and start over.
			bool isOrdered = true;

			ArrayList currentOrdering = new ArrayList();
			foreach(TabPage page in tabControl.TabPages)
			{
				currentOrdering.Add(page.Title);
			}
			ArrayList sortedOrdering = new ArrayList();
			foreach(IView view in visibleViews)
			{
				sortedOrdering.Add(view.Title);
			}

			if (currentOrdering.Count == sortedOrdering.Count)
			{
				for (int i = 0; i < sortedOrdering.Count; i++)
				{
					// Reference comparison of titles; see ListAreaView.Sort. Equal text from
					// different string instances still triggers a rebuild.
					if (currentOrdering[i] != sortedOrdering[i])
					{
						isOrdered = false;
						break;
					}
				}
			}
			else
			{
				isOrdered = false;
			}
			if(!isOrdered)
			{
				ClearViews();
				foreach(IView view in visibleViews)
				{
					AddView(view);
				}
			}
			return true;
		}

		// use default behaviour for always having one tab open
		void SetShowHideTabsMode()
		{
			if(tabControl.TabPages.Count == 0)
			{
				tabControl.HideTabsMode = HideTabsModes.HideAlways;
			}
			else if(tabControl.TabPages.Count == 1)
			{						
				IView childView = tabControl.TabPages[0].Control as IView;
				if(childView != null && childView.Title == "" )
				{
					tabControl.HideTabsMode = HideTabsModes.HideAlways;
					return;
				}
				tabControl.HideTabsMode = HideTabsModes.ShowAlways;
			}
			else
			{
				tabControl.HideTabsMode = HideTabsModes.ShowAlways;
			}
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
				if(tabControl.SelectedTab != null)
				{
					return tabControl.SelectedTab.Control as IView;
				}
				return null; 
			}
			set
			{
				// Stops the selection handlers from raising tab events or resetting focus state
				// while the selection is set here.
				suppressTabControlEvents = true;
				for(int i=0; i < tabControl.TabPages.Count; ++i)
				{
					IView view = tabControl.TabPages[i].Control as IView;
					if(value == view)
					{
						tabControl.SelectedTab = tabControl.TabPages[i];
						view.Active = true;
					}
					else
					{
						 view.Active = false;
					}
				}
				suppressTabControlEvents = false;
			}
		}

		/// <summary>
		/// This helper method clears the text selection in the DropDown style
		/// ComboBox controls placed directly on the given form. It is used when
		/// the form is added to the tab control.
		/// </summary>
		/// <param name="form">typically the 
		/// form that contains the comboBox</param>
		private void DeselectAllComboBoxContent(Form form)
		{
			if (form != null)
			{
				foreach (Control formControl in form.Controls)
				{
					if (formControl is ComboBox)
					{
						ComboBox box = formControl as ComboBox;
						if (box.DropDownStyle == ComboBoxStyle.DropDown)
						{
							box.SelectionStart = 0;
							box.SelectionLength = 0;
						}
					}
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

		/// <summary>
		/// Shows the message icon on the view's tab and returns true; returns false if the view has
		/// no tab, for example while it is hidden.
		/// </summary>
		public override bool SetStatusInfo(string infoText, int panel, IView view, MessageBoxIcon msgBoxIcon)
		{
			TabPage page = viewMap[view] as TabPage;
			if(page != null)
			{
				page.Icon = IXCafe.IconManager.GetStandardIcon(msgBoxIcon);
				return true;
			}
			return false;
		}

		#region Designer Code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.tabControl = new Crownwood.DotNetMagic.Controls.TabControl();
			this.SuspendLayout();
			// 
			// tabControl
			// 
			this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl.Name = "tabControl";
			this.tabControl.Size = new System.Drawing.Size(520, 400);
			this.tabControl.TabIndex = 0;
			// 
			// PropertiesAreaView
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.tabControl});
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = AbstractAction.StripText(IXCafe.GetString("PropertiesAreaView.DisplayName"));
			this.Size = new System.Drawing.Size(520, 400);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
