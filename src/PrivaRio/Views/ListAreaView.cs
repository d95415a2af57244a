using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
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
	/// Summary description for ListAreaView.
	/// </summary>
	public class ListAreaView : AbstractViewContainer
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Tab host for the child views; layout is locked in the constructor so users cannot split
		/// it into more leaves, though the code still walks every leaf.
		/// </summary>
		private Crownwood.DotNetMagic.Controls.TabbedGroups tabbedGroup;
		/// <summary>
		/// The leaf's tab control that currently carries the selection handlers, so they can be
		/// moved if the first leaf's control changes.
		/// </summary>
		private TabControl lastTabControl;
		/// <summary>
		/// Kept as fields so the same delegate instances can be unsubscribed from the old tab
		/// control.
		/// </summary>
		private Crownwood.DotNetMagic.Controls.SelectTabHandler selectionChangingHandler;
		private Crownwood.DotNetMagic.Controls.SelectTabHandler selectionChangedHandler;

		// used to maintain prior associations between TabPages and 
		// their containing views
		private System.Collections.Hashtable viewMap;

		// used to map event handlers for the Displayed event to prevent memory leaks
		private System.Collections.Hashtable viewDisplayEventMap;
		// used to map event handlers for the Title event to prevent memory leaks
		private System.Collections.Hashtable viewTitleEventMap;

		// used to suppress (disable) tab selection events when setting the active
		// view programmatically.
		private bool suppressTabControlEvents;

		/// <summary>
		/// Children must not be added before the maps exist, because the insert handler writes to
		/// all three of them.
		/// </summary>
		public ListAreaView(ListController controller, IView parent) : base(controller, parent, null)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			RegisterTabControlEventHandlers();

			viewMap = new System.Collections.Hashtable();
			viewDisplayEventMap = new Hashtable();
			viewTitleEventMap = new Hashtable();

			children.Inserted+=new ViewCollection.InsertHandler(children_ViewInserted);
			children.Removing+=new ViewCollection.RemoveHandler(children_ViewRemoving);
			children.Cleared+= new ViewCollection.ClearHandler(children_ViewsCleared);

			tabbedGroup.LayoutLock = true;
			SetTabStyles();
		}

		/// <summary>
		/// Subscribes the selection handlers to the first leaf's tab control, detaching them from
		/// the previous one first so a control never gets them twice.
		/// </summary>
		private void RegisterTabControlEventHandlers()
		{
			TabGroupLeaf leaf = tabbedGroup.RootSequence[0] as TabGroupLeaf ;
			TabControl  newTabControl = leaf.TabControl;
			// Only rewires when the first leaf's tab control has changed; otherwise the handlers
			// stay on the same control.
			if(lastTabControl != newTabControl)
			{
				if(selectionChangingHandler == null)
				{
					selectionChangingHandler = new Crownwood.DotNetMagic.Controls.SelectTabHandler(tabbedGroupRootSequence_SelectionChanging);
				}
				
				if(selectionChangedHandler == null)
				{
					selectionChangedHandler = new Crownwood.DotNetMagic.Controls.SelectTabHandler(tabbedGroupRootSequence_SelectionChanged);
				}

				if(lastTabControl != null)
				{
					lastTabControl.SelectionChanging -= selectionChangingHandler;
					lastTabControl.SelectionChanged -= selectionChangedHandler;
				}

				newTabControl.SelectionChanging += selectionChangingHandler;
				newTabControl.SelectionChanged += selectionChangedHandler;

				lastTabControl = newTabControl;
			}
		}

		/// <summary>
		/// Reapplied after every add, remove or clear so new leaves and pages get the main form's
		/// style, no close button and plain unselected text.
		/// </summary>
		private void SetTabStyles()
		{
			for(int i=0; i < tabbedGroup.RootSequence.Count; ++i)
			{
				TabGroupLeaf leaf = tabbedGroup.RootSequence[i] as TabGroupLeaf ;
				// The main form can be missing, for example during construction; the style is then
				// left as it is.
				CafeMainForm mForm = this.MainForm;
				if ( null != mForm )
				{
					leaf.TabControl.Style = mForm.MainFormSettings.visualStyle;
				}
				leaf.TabControl.ShowClose = false;
				leaf.TabControl.BoldSelectedPage = false;
				leaf.TabControl.TextInactiveColor = leaf.TabControl.TextColor;
			}
		}

		// listener to child view insert events, this is used to translate views into 
		// TabPages.
		private void children_ViewInserted(int index, IView view)
		{
			// The tab is added before the handlers are hooked up. A view inserted twice makes the
			// map Add calls throw.
			AddView(view);
			EventHandler displayChangedHandler = new EventHandler(IView_DisplayChanged);
			view.DisplayChanged+=displayChangedHandler;
			// Storing the delegate lets removal unsubscribe the exact instance, so the view no
			// longer keeps this container alive.
			viewDisplayEventMap.Add(view, displayChangedHandler);
			
			EventHandler titleChangedHandler = new EventHandler(IView_TitleChanged);
			view.TitleChanged+=titleChangedHandler;
			viewTitleEventMap.Add(view, titleChangedHandler);
		}

		// listener to child view removing events, this is used to translate views into 
		// TabPages.
		private void children_ViewRemoving(int index, IView view)
		{
			EventHandler displayChangedHandler = viewDisplayEventMap[view] as EventHandler;
			if(displayChangedHandler != null)
			{
				viewDisplayEventMap.Remove(view);
				view.DisplayChanged-=displayChangedHandler;
			}
		
			EventHandler titleChangedHandler = viewTitleEventMap[view] as EventHandler;
			if(titleChangedHandler != null)
			{
				viewTitleEventMap.Remove(view);
				view.TitleChanged-=titleChangedHandler;
			}

			// Handlers are detached before the tab goes away, so a late display or title event
			// cannot re-add a view that is being removed.
			RemoveView(view);
		}

		// listener to child view cleared events, this is used to translate views into 
		// TabPages.
		private void children_ViewsCleared()
		{
			// The maps are only cleared after the loops end, because a Hashtable cannot be changed
			// while it is being enumerated.
			foreach (DictionaryEntry entry in viewDisplayEventMap)
			{
				IView view = entry.Key as IView;
				EventHandler displayChangedHandler = entry.Value as EventHandler;
				view.DisplayChanged-=displayChangedHandler;
			}
			viewDisplayEventMap.Clear();

			foreach (DictionaryEntry entry in viewTitleEventMap)
			{
				IView view = entry.Key as IView;
				EventHandler titleChangedHandler = entry.Value as EventHandler;
				view.TitleChanged-=titleChangedHandler;
			}
			viewTitleEventMap.Clear();

			ClearViews();
		}

		// IView instances within the ListAreaView's ViewCollection can set their
		// Displayed property to control whether or not they appear in the list
		// display area.  When they change their displayed property they generate
		// a display changed event that is relayed through the ViewContainer class
		// as a view display changed event.  This is reflected by the handler below,
		// where set to the displayed property of a view is treated equivilant to
		// adding or removing the view from the containers' ViewCollection.
		private void IView_DisplayChanged(object sender, EventArgs e)
		{
			IView view = sender as IView;
			// Hiding a view removes its tab but keeps it in children, so showing it again adds it
			// back at the end, not at its old position.
			if(view.Displayed)
			{
				if(!viewMap.Contains(view))
				{
					AddView(view);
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

		/// <summary>
		/// Runs before the switch, so ActiveView is still the outgoing view and it is deactivated
		/// and reported as deselected.
		/// </summary>
		private void tabbedGroupRootSequence_SelectionChanging(Crownwood.DotNetMagic.Controls.TabControl sender, Crownwood.DotNetMagic.Controls.TabPage oldPage, Crownwood.DotNetMagic.Controls.TabPage newPage)
		{
			if(!suppressTabControlEvents)
			{
				IView oldView = ActiveView;
				if (oldView != null)
				{
					oldView.Active = false;
				}
				Controller.ProcessAppEvent(new TabSelectEvent(this, this, oldView, false));
			}
		}

		/// <summary>
		/// Runs after the switch, so ActiveView is now the incoming view and it is reported as
		/// selected.
		/// </summary>
		private void tabbedGroupRootSequence_SelectionChanged(Crownwood.DotNetMagic.Controls.TabControl sender, Crownwood.DotNetMagic.Controls.TabPage oldPage, Crownwood.DotNetMagic.Controls.TabPage newPage)
		{
			if(!suppressTabControlEvents)
			{
				IView newView = ActiveView;
				if (newView != null)
				{
					newView.Active = true;
				}
				Controller.ProcessAppEvent(new TabSelectEvent(this, this, newView, true));
			}
		}

		// handles title changed events from child views.
		private void IView_TitleChanged(object sender, EventArgs e)
		{
			IView view = sender as IView;
			// A hidden view has no tab, so its title change is dropped; it picks up the current
			// title when it is added again.
			TabPage tabPage = viewMap[view] as TabPage;
			if(tabPage != null)
			{
				tabPage.Title = view.Title;
			}
		}

		// Local helper method for put the view into the list area
		private void AddView(IView view)
		{
			// Called first because the leaf layout can change the first leaf's tab control between
			// additions.
			RegisterTabControlEventHandlers();

			TabGroupLeaf leaf = tabbedGroup.RootSequence[0] as TabGroupLeaf ;
			TabPage tabPage = new TabPage(view.Title, view as Control);
			leaf.TabPages.Add(tabPage);
			// Called before the view is added to viewMap, so the tab visibility depends only on
			// the leaf's pages.
			SetShowHideTabsMode();
			viewMap.Add(view, tabPage);

			SetTabStyles();
		}

		// Local helper method for removing a view from the list area
		private void RemoveView(IView view)
		{
			TabPage tabPage = viewMap[view] as TabPage;
			// The page can sit in any leaf, so every leaf is searched. If it is not found, the
			// view stays in viewMap.
			for(int i=0;i<tabbedGroup.RootSequence.Count;++i)
			{
				TabGroupLeaf leaf = tabbedGroup.RootSequence[i] as TabGroupLeaf ;
				if(leaf.TabPages.Contains(tabPage))
				{
					leaf.TabPages.Remove(tabPage);
					viewMap.Remove(view);
					break;
				}
			}
			SetShowHideTabsMode();
			SetTabStyles();
		}

		// use for eaful cleanup when Views are removed.
		private void ClearViews()
		{
			// Leaves are cleared from last to first.
			for(int i=tabbedGroup.RootSequence.Count-1; i >= 0  ; --i)
			{
				TabGroupLeaf leaf = tabbedGroup.RootSequence[i] as TabGroupLeaf ;
				leaf.TabPages.Clear();
			}
			viewMap.Clear();
			SetShowHideTabsMode();
			SetTabStyles();
		}

		// The Sort method is only supported in the single leaf configuration
		public bool Sort(ViewCollection viewCollection)
		{
			// Returns false when the group has more than one leaf; the caller then has to keep the
			// current order.
			if (tabbedGroup.RootSequence.Count > 1)
				return false;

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

			// Order is compared by title, so two views with the same titles in the same positions
			// count as already in order.
			ArrayList currentOrdering  = new ArrayList();
			for(int i=0; i < tabbedGroup.RootSequence.Count; i++)
			{
				TabGroupLeaf leaf = tabbedGroup.RootSequence[i] as TabGroupLeaf ;
				foreach(TabPage page in leaf.TabPages)
				{
					currentOrdering.Add(page.Title);
				}
			}
			ArrayList sortedOrdering = new ArrayList();
			foreach(IView view in visibleViews)
			{
				sortedOrdering.Add(view.Title);
			}

			if (currentOrdering.Count == sortedOrdering.Count)
			{
				for (int i = 0; i < sortedOrdering.Count; ++i)
				{
					// != on object references compares string identity, not text, so equal titles
					// from different string instances count as out of order and cause a rebuild.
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
				// A rebuild recreates every tab, so the current selection is not kept.
				ClearViews();
				foreach(IView view in visibleViews )
				{
					AddView(view);
				}
			}
			return true;
		}

		/// <summary>
		/// The ViewContainer.Views property which refers to the children
		/// does not provide a representation of active view within a container
		/// (if appropriate).  Subclasses should override this property to
		/// provide that funtionality.  By default, it simply returns null.
		/// </summary>
		public override IView ActiveView
		{
			// get the active view
			get
			{
				// Only the active leaf is searched; if no leaf is active this returns null even
				// when tabs exist.
				if(tabbedGroup.ActiveLeaf != null)
				{
					foreach(TabPage page in tabbedGroup.ActiveLeaf.TabPages)
					{
						if(page.Selected)
						{
							IView view = page.Control as IView;
							return view;
						}
					}
				}
				return null;
			}
			
			// set the active view
			set
			{
				// tab control events are shut off while the selection is
				// changed programmatically.
				suppressTabControlEvents = true;
				// Selects value in every leaf it appears in and deactivates all other views. A
				// page whose Control is not an IView would throw here.
				TabGroupLeaf leaf = tabbedGroup.FirstLeaf();
				while ( null != leaf )
				{
					foreach(TabPage page in leaf.TabPages)
					{											
						IView view = page.Control as IView;
						if(view == value)
						{
							this.tabbedGroup.ActiveLeaf = leaf;
							page.Selected = true;
							view.Active = true;
						}
						else
						{
							view.Active = false;
						}
					}
					leaf = tabbedGroup.NextLeaf( leaf ) ;
				}
				// This flag is not reset if an exception is thrown above, so later tab events
				// would stay suppressed.
				suppressTabControlEvents = false;
			}
		}
		
		/// <summary>
		/// Hides the tab strip when there are no tabs, or a single tab whose view has an empty
		/// title, so a lone untitled view fills the pane.
		/// </summary>
		void SetShowHideTabsMode()
		{
			TabGroupLeaf leaf = tabbedGroup.RootSequence[0] as TabGroupLeaf ;
			if(leaf.TabPages.Count == 0)
			{
				leaf.TabbedGroups.DisplayTabMode = DisplayTabModes.HideAll;
			}
			else if(leaf.TabPages.Count == 1)
			{						
				IView childView = leaf.TabPages[0].Control as IView;
				if(childView != null && childView.Title == "" )
				{
					leaf.TabbedGroups.DisplayTabMode = DisplayTabModes.HideAll;
					return;
				}
				
				leaf.TabbedGroups.DisplayTabMode = DisplayTabModes.ShowAll;
			}
			else
			{
				leaf.TabbedGroups.DisplayTabMode = DisplayTabModes.ShowAll;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if ( null != components )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Designer Code

		private void InitializeComponent() 
		{
			this.tabbedGroup = new Crownwood.DotNetMagic.Controls.TabbedGroups();
			((System.ComponentModel.ISupportInitialize)(this.tabbedGroup)).BeginInit();
			this.SuspendLayout();
			this.tabbedGroup.ActiveLeaf = null;
			this.tabbedGroup.AllowDrop = true;
			this.tabbedGroup.AtLeastOneLeaf = true;
			this.tabbedGroup.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabbedGroup.Name = "tabbedGroup";
			this.tabbedGroup.ProminentLeaf = null;
			this.tabbedGroup.ResizeBarColor = System.Drawing.SystemColors.Control;
			this.tabbedGroup.Size = new System.Drawing.Size(456, 320);
			this.tabbedGroup.TabIndex = 0;
			this.tabbedGroup.PageCloseRequest +=new Crownwood.DotNetMagic.Controls.TabbedGroups.PageCloseRequestHandler(tabbedGroup_PageCloseRequest);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.tabbedGroup});
			this.Name = "ListAreaView";
			this.Size = new System.Drawing.Size(456, 320);
			((System.ComponentModel.ISupportInitialize)(this.tabbedGroup)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		/// Always cancels, so users can never close tabs; tabs only go away when views are removed
		/// or hidden.
		/// </summary>
		private void tabbedGroup_PageCloseRequest(Crownwood.DotNetMagic.Controls.TabbedGroups tg, Crownwood.DotNetMagic.Controls.TGCloseRequestEventArgs e)
		{
			e.Cancel = true;
		}
	}
}
