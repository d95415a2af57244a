/*
 * Builds and refreshes the views shown in the list, properties and assistance areas whenever the
 * routed controller reports a selection, tab, command, edit or show/hide event. ProcessAppEvent
 * dispatches on the event's type name. Selection events rebuild the set of visible views through
 * GetCreateView, SwitchController and FeedWithControllers. Command events reselect controllers,
 * refresh icons and reactivate tabs. Shared state is the area-to-container map filled by Attach,
 * the current visibleViews, and two flags: programmaticalSelection, set while SelectController
 * re-enters ProcessAppEvent, and allowUpdateHints, which switches selection and command handling
 * off. Most paths index the List, Properties and Assistance containers without a null check, so
 * those three must be attached before selection events arrive.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using AlraVia.Cafe.Actions;
using AlraVia.Cafe.Commands;
using AlraVia.Cafe.Config;
using AlraVia.Cafe.Controllers;
using AlraVia.Cafe.Events;
using AlraVia.Cafe.Exceptions;
using AlraVia.Cafe.Forms;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Util;

namespace AlraVia.Cafe.Views
{
	/// <summary>
	/// Automatically creates and updates views which are bound to an active controller in a application environment.
	/// </summary>
	public class ViewHandler : IViewHandler
	{
		#region constants

        /// <summary>
        /// Name of an optional XML attribute on a view descriptor. FeedWithControllers reads it,
        /// and a value of exactly "true" keeps a list view bound to its previous controller when a
        /// select-open leaves it with no controllers.
        /// </summary>
        private const string UpdateOnce = "updateOnce";
		#endregion

		#region instance variables

		/// <summary>Handles application wide state information.</summary>
		protected AppState appState;

		/// <summary>Maps container views to area types.</summary>
		protected Hashtable areaMap;

		/// <summary>The currently visible views.</summary>
		protected ViewCollection visibleViews;

		/// <summary>An empty dummy view for each area.</summary>
		protected Hashtable emptyPageMap;

        /// <summary>
        /// Returned by ApplicationName and used as the edit dialog title when the edit event
        /// carries none.
        /// </summary>
        private string applicationName;

        /// <summary>Indicates a programmatically initiated selection, e.g. in case of a MoveNode command.
        ///		If true, no validity update of visible properties view will occur.</summary>
        private bool programmaticalSelection;

        /// <summary>
        /// When false, selection and select-open events are ignored entirely, status bar included,
        /// and HandleCommandEvent returns at once. Only an AllowUpdateHintsEvent changes it, and
        /// that event also brackets the active list view with BeginViewUpdate and EndViewUpdate.
        /// </summary>
        private bool allowUpdateHints = true;
        /// <summary>
        /// Snapshot taken by GetActiveAreaViews before the view set is rebuilt. SetActiveAreaViews
        /// reselects a tab with the same title from it, and the AllowUpdateHintsEvent branch uses
        /// it to find the list view to suspend or resume.
        /// </summary>
        private IView activeListAreaView;
        /// <summary>
        /// Properties-area counterpart of activeListAreaView, restored by title in
        /// SetActiveAreaViews.
        /// </summary>
        private IView activePropertiesAreaView;
        /// <summary>
        /// The first attached container that is a Form. It owns the modal edit dialogs and stays
        /// null if no attached container is a Form.
        /// </summary>
        private Form mainForm;

        /// <summary>
        /// Holds a freshly constructed view while GetCreateView names it and applies its readOnly
        /// attribute. It is searched after the container's children, so a lookup by the same
        /// descriptor during that setup finds this instance.
        /// </summary>
        private ViewCollection newlyCreatedViews = new ViewCollection();
		#endregion

		#region ctors

		/// <summary>
		/// Initialize the view handler.
		/// </summary>
		/// <param name="appState">Application wide state information.</param>
		/// <param name="applicationName">Application name.</param>
        public ViewHandler(AppState appState, string applicationName)
		{
            // The three maps start empty, and containers arrive later through Attach.
            this.applicationName = applicationName;
            this.appState = appState;

			this.areaMap = new Hashtable();
			this.visibleViews = new ViewCollection();
			this.emptyPageMap = new Hashtable();

            // Every entry uses the same empty view class and differs only by area. CheckEmptyAreas
            // walks this map, so only the Properties, List and Assistance areas ever receive a
            // placeholder; Navigation and the other areas never do.
            this.emptyPageMap.Add(AreaType.Properties, new ViewDescriptor(
                    "AlraVia.Cafe.Views.EmptyPropertyView", 
                    "PrivaRio", 
                    "", 
                    AreaType.Properties
                ));

            this.emptyPageMap.Add(AreaType.List, new ViewDescriptor(
                    "AlraVia.Cafe.Views.EmptyPropertyView", 
                    "PrivaRio", 
                    "", 
                    AreaType.List
                ));

            this.emptyPageMap.Add(AreaType.Assistance, new ViewDescriptor(
                    "AlraVia.Cafe.Views.EmptyPropertyView", 
                    "PrivaRio", 
                    "", 
                    AreaType.Assistance
                ));

            // The idle handler runs each time the message loop empties. It tolerates a missing
            // Properties container because the Hashtable indexer yields null for an absent key.
            Application.Idle += new EventHandler(Application_Idle);
        }
		#endregion

		#region IViewHandler interface implementation


		/// <summary>
		/// Get the application name.
		/// </summary>
        public string ApplicationName
        {
            // Set once in the constructor.
            get { return this.applicationName; }
        }

		/// <summary>
		/// Register IViewContainer instance for the specified area type.
		/// </summary>
		/// <param name="viewContainer">A dockable container view.</param>
		/// <param name="areaType">e.g. AreaType.List or AreaType.Properties.</param>
		public void Attach( IViewContainer viewContainer, AreaType areaType )
		{
			// Hashtable.Add throws ArgumentException for a key already present, so each area type
			// can be attached only once.
			this.areaMap.Add( areaType, viewContainer );

		    // A later Form never replaces the first one.
		    if (this.mainForm == null && viewContainer is Form)
		    {
                this.mainForm = viewContainer as Form;
		    }
		}

		/// <summary>
		/// Evaluate the specified application event.
		/// </summary>
		/// <param name="appEvent">Application event to process (e.g. a SelectEvent, EditModelItemEvent, CommandEvent).</param>
		/// <param name="controller">Forwarded by the CommandRouter (is of no interest for a view handler).</param>
		public virtual void ProcessAppEvent( IAppEvent appEvent, IController controller )
		{
            // Matching is on the simple runtime type name, so a subclass of one of these events
            // has a different name and falls through unhandled. Any other event name is ignored.
            switch (appEvent.GetType().Name)
            {
                case "SelectOpenEvent":
                    // Requires at least one attached container; otherwise a select-open changes
                    // neither the views nor the application state.
                    if ( ( this.areaMap.Count > 0 ) && this.allowUpdateHints )
					{
						// Every WaitBegin here must be matched by the WaitEnd at the end of the
						// block. The WaitEnd is sent in a finally clause, so an exception in between, such as NavigationException, does not skip it.
						controller.ProcessAppEvent( new WaitEvent( this, WaitEventType.WaitBegin ) );
						try
						{
						
						// The properties flush below runs before any view is rebuilt, so edits in
						// the outgoing properties tab reach the model before navigation replaces
						// the view set.
						SelectOpenEvent evt = appEvent as SelectOpenEvent;

                        // the ModelItem collection has to be updated if it has changed its item order!
                        // if not, the ModelItemCollection is updated when the next SelectOpenEvent is processed,
                        // but before HandleCommandEvent is called
                        if (evt.SelectedAreaType == AreaType.Navigation)
                        {
                            IViewContainer viewContainer = this.areaMap[AreaType.Properties] as IViewContainer;
                            if (viewContainer != null)
                            {
                                // Only a BasePropertyView that opts in through
                                // AutoUpdateModelItemCollection is flushed here; other active
                                // views keep their unsaved state.
                                BasePropertyView view = viewContainer.ActiveView as BasePropertyView;
                                if (view != null && view.AutoUpdateModelItemCollection)
                                {   // prevent event routing and therefore endless recursion: call method directly
                                    view.UpdateModelItemCollection();
                                }
                            }
                        }
						
						// Stays true unless HandleSelectOpenEvent returns false. That happens for
						// a List or Tool selection whose controller offers no list view.
						// Application state is then left untouched and only the status bar and
						// read-only view are refreshed.
						bool updateView = true;
						if ( evt.UpdateAreas )
						{
							updateView = HandleSelectOpenEvent( evt );
						}

						if ( updateView )
						{
							// The first selected item becomes the open item before the full
							// selection is recorded. Both calls pass UpdateAreas through, so a
							// select-open without area updates still moves the application state.
							this.appState.SelectOpen( evt.SelectedAreaType, evt.SelectedItems[ 0 ], evt.UpdateAreas );
                            this.appState.Select(evt.SelectedAreaType, evt.SelectedItems, evt.UpdateAreas);

							if ( evt.UpdateAreas )
							{
								// Title and navigation focus change only when areas were rebuilt.
								SetPropertiesAreaTitle( evt.SelectedItems );
								SetActiveNavigationArea();
							}
						}

						// selected item(s) changed -> information in status bar has to changed, too
						SetStatusInformation( controller );

						// update readOnly property (general data) view
						InitializeActiveReadOnlyPropertyView( null );

						}
						finally
						{
							controller.ProcessAppEvent( new WaitEvent( this, WaitEventType.WaitEnd ) );
						}
					}

                    break;

                case "SelectEvent":
					if ( ( this.areaMap.Count > 0 ) && this.allowUpdateHints )
					{
						controller.ProcessAppEvent( new WaitEvent( this, WaitEventType.WaitBegin ) );
						try
						{
						
						SelectEvent evt = appEvent as SelectEvent;
						// HandleSelectEvent always rebuilds when UpdateAreas is set, and the
						// application state is updated whether or not that happened.
						bool updateView = true;

						if ( evt.UpdateAreas )
						{
							HandleSelectEvent( evt );
						}

						if ( updateView )
						{
							// For a selection made in the list area, the list tab holding the
							// first controller is activated before appState.Select. For any other
							// area it is activated afterwards, once the properties title is set.
							// Both orders run SetActiveListAreaTab only when UpdateAreas is set.
							bool selectList = ( evt.SelectedAreaType == AreaType.List );
							if ( evt.UpdateAreas )
							{
								if ( selectList )
								{
									SetActiveListAreaTab( evt.SelectedItems );
								}
							}

							this.appState.Select( evt.SelectedAreaType, evt.SelectedItems, evt.UpdateAreas );

							if ( evt.UpdateAreas )
							{
								SetPropertiesAreaTitle( evt.SelectedItems );
								if ( ! selectList )
								{
									SetActiveListAreaTab( evt.SelectedItems );
								}
							}
						}

						// selected item(s) changed -> information in status bar has to changed, too
						SetStatusInformation( controller );

						// update readOnly property (general data) view
						InitializeActiveReadOnlyPropertyView( null );

						}
						finally
						{
							controller.ProcessAppEvent( new WaitEvent( this, WaitEventType.WaitEnd ) );
						}
					}

                    break;

				case "CommandEvent":
					// HandleCommandEvent returns immediately while update hints are disallowed.
					CommandEvent commandEngEvent = appEvent as CommandEvent;
					HandleCommandEvent( commandEngEvent );

					break;

				case "ShowHideEvent":
					HandleShowHideEvent( appEvent as ShowHideEvent );
                    break;

				case "EditModelItemEvent":
					HandleEditModelItemEvent( appEvent as EditModelItemEvent );
                    break;

				case "TabSelectEvent":
					// WaitBegin and WaitEnd bracket the tab handling so the controller can show a
					// busy state.
					TabSelectEvent evtTabSelect = appEvent as TabSelectEvent;

					controller.ProcessAppEvent( new WaitEvent( this, WaitEventType.WaitBegin ) );

					// selected tab changed -> information in status bar has to changed, too
					SetStatusInformation( controller );

					// Only a tab becoming selected refreshes its controller's working copy and
					// redraws it if invalid. Deselection falls through to
					// InitializeActiveReadOnlyPropertyView, which may suspend updates of a
					// read-only tab.
					if ( evtTabSelect.Selected && evtTabSelect.Tab != null )
					{
						// update controlller's "working copy"
						if ( evtTabSelect.Tab.Controller != null )
						{
							AbstractController controller1 
								= evtTabSelect.Tab.Controller as AbstractController;

							if ( controller1 != null )
							{
								controller1.UpdateWorkingCopy();
							}
						}

						if ( !evtTabSelect.Tab.Valid )
						{
							evtTabSelect.Tab.UpdateView( ViewUpdateMode.Full );
						}
					}

					// update readOnly property (general data) view
					InitializeActiveReadOnlyPropertyView( evtTabSelect );

					controller.ProcessAppEvent( new WaitEvent( this, WaitEventType.WaitEnd ) );

					break;

                case "AllowUpdateHintsEvent":
                    AllowUpdateHintsEvent aouh = appEvent as AllowUpdateHintsEvent;
                    // The list view acted on is whatever activeListAreaView holds at this moment.
                    // For a CafeListViewEx the inner CafeListView is used. A Begin and its later
                    // End reach the same view only if that field is unchanged in between.
                    this.allowUpdateHints = aouh.AllowUpdates;
                    if (this.allowUpdateHints)
                    {
                        // end view update in case ListView
                        CafeListView clv = null;
                        if (this.activeListAreaView is CafeListView)
                        {
                            clv = this.activeListAreaView as CafeListView;
                        }
                        else if (this.activeListAreaView is CafeListViewEx)
                        {
                            clv = (this.activeListAreaView as CafeListViewEx).CafeListView;
                        }

                        if (clv != null)
                        {
                            clv.EndViewUpdate();
                        }
                    }
                    else
                    {
                        // begin view update in case ListView
                        CafeListView clv = null;
                        if (this.activeListAreaView is CafeListView)
                        {
                            clv = this.activeListAreaView as CafeListView;
                        }
                        else if (this.activeListAreaView is CafeListViewEx)
                        {
                            clv = (this.activeListAreaView as CafeListViewEx).CafeListView;
                        }

                        if (clv != null)
                        {
                            clv.BeginViewUpdate();
                        }
                    }
                    break;
			}
		}

		/// <summary>
		/// Handle the systems behavior when a SelectOpenEvent is being processed.
		/// </summary>
		/// <param name="evt">Application event to process.</param>
		protected bool HandleSelectOpenEvent( SelectOpenEvent evt )
		{
			// An empty selection throws NavigationException with the first requested identifier.
			// ProcessAppEvent's finally clause still sends the matching WaitEnd.
			if ( evt.SelectedItems.Count == 0 )
			{
				StringCollection identifiers = evt.SelectedIdentifiers;
				throw new NavigationException( identifiers[ 0 ] );
			}
			else if ( evt.SelectedItems.Count == 1 )
			{
				// create a new list of views to become visible
				ViewCollection newVisibleViews   = new ViewCollection();
				ViewCollection createdViews      = new ViewCollection();

				// This cast requires the selected item to be an AbstractController.
				AbstractController controller
					= evt.SelectedItems[ 0 ] as AbstractController;

				// Captures the currently active tabs before any view is replaced, so
				// SetActiveAreaViews can restore tabs with the same titles afterwards.
				GetActiveAreaViews();

				// Skipped when SelectController drives the selection, since the command that
				// triggered it already works on current data.
				if ( ! this.programmaticalSelection )
				{
					controller.UpdateWorkingCopy();
				}

				// A controller in error state shows nothing: every previously visible view is
				// hidden and the set is cleared. Returning true still lets the caller record the
				// open item.
				if ( controller.Error != null )
				{
					foreach ( IView view in this.visibleViews )
					{
						view.Displayed = false;
					}
					this.visibleViews.Clear();
					return true;
				}

					// this area only has to be evaluated if a tree node has been moved during runtime
				if ( this.programmaticalSelection )
				{
					// Walks up from the selected controller, collecting each ancestor until one is
					// shown as a node of a tree view owned by a TreeController. That tree-owned
					// controller is not collected. Example: with C selected under B under A, and A
					// in the tree, the list becomes [C, B].
					ControllerCollection controllerCollection = new ControllerCollection();
					for ( IController evalController = controller; evalController != null; evalController = evalController.Parent )
					{
						foreach ( IView view in evalController.Views )
						{
							if ( view is CafeTreeNode )
							{
								CafeTreeNode treeNode = view as CafeTreeNode;
								CafeTreeView treeView = treeNode.TreeView as CafeTreeView;
								if ( treeView.Controller is TreeController )
								{
									// Clearing the loop variable serves two purposes: the inner
									// break leaves the views loop, and the null check after it
									// leaves the ancestor walk.
									evalController = null;
									break;
								}
							}
						}

						if ( evalController == null )
						{
							break;
						}

						controllerCollection.Add( evalController );
					}

					// Expands from the root down, so each parent node is expanded before its
					// child. For [C, B] the nodes of A are expanded first (B's parent), then those
					// of B (C's parent).
					for ( int i = controllerCollection.Count; i > 0; i-- )
					{
						IController evalController = controllerCollection[ i - 1 ];
						if ( evalController.Parent != null )
						{
							foreach ( IView view in evalController.Parent.Views )
							{
								if ( view is CafeTreeNode )
								{
									( view as CafeTreeNode ).ExpandData(true);
								}
							}
						}
					}
				}

				// early exit: do nothing for list controllers
				if ( evt.SelectedAreaType == AreaType.List || evt.SelectedAreaType == AreaType.Tool )
				{
					// only list views may have changed -> multi-selection and single selection handled equally
					bool childrenAvailable = false;
					// A List or Tool selection continues only if the controller has a List view
					// descriptor of its own or somewhere in its embedded children. Returning false
					// leaves areas and application state unchanged.
					foreach ( ViewDescriptor descriptor in controller.Descriptor.ViewDescriptors )
					{
						if ( descriptor.AreaType == AreaType.List )
						{
							childrenAvailable = true;
							break;
						}
					}
					if ( !childrenAvailable )
					{
						childrenAvailable = HasEmbeddedChildControllers( controller.Descriptor );
					}
					if ( !childrenAvailable )
					{
						return false;
					}
				}

				// add or update one or more embedded controllers
				foreach ( IController child in controller.Children )
				{
					// Embedded children are processed before the controller's own descriptors,
					// which sets their order in newVisibleViews until SortViews moves list-area
					// property views to the end.
					CreateEmbeddedSubViews( child, newVisibleViews, createdViews, true, true );
				}

				// search for suitable views
				CreateDirectSubViews( controller.Descriptor.ViewDescriptors, evt.SelectedItems, 
                    newVisibleViews, createdViews, true, true );

				// update existing views with appropriate content
				foreach ( IView view in newVisibleViews )
				{
					// Views that already existed are fed the selection. The true argument also
					// refreshes list and assistance views, which a plain select leaves alone.
					if ( ! createdViews.Contains( view ) )
					{
						FeedWithControllers( view, evt.SelectedItems, true );
					}
				}

				// Assistance views visible before the select-open stay visible even when the new
				// controller does not describe them.
				foreach ( IView view in this.visibleViews )
				{
					if ( ! newVisibleViews.Contains( view )
						&& view.Descriptor.AreaType == AreaType.Assistance )
					{
						newVisibleViews.Add( view );
					}
				}

				// show an empty view instead of an empty area
				CheckEmptyAreas( newVisibleViews, true );

				// Detaching old views first and hiding them in a separate pass means every leaving
				// view has lost its controller before any container reacts to a view disappearing.
				foreach ( IView view in this.visibleViews )
				{
					if ( ! newVisibleViews.Contains( view ) 
						&& view.Descriptor.AreaType != AreaType.Assistance ) // this refers to the empty page
					{
						FeedWithControllers( view, new ControllerCollection(), true );
					}
				}

				foreach ( IView view in this.visibleViews )
				{
					if ( ! newVisibleViews.Contains( view )
						&& view.Descriptor.AreaType != AreaType.Assistance ) // this refers to the empty page
					{
						view.Displayed = false;
					}
				}

				foreach ( IView view in newVisibleViews )
				{
					// Whether a view is shown depends only on its Available flag.
					view.Displayed = IsVisibleView( view );
				}

				// SortViews reorders this same collection object in place, so the stored set ends
				// up sorted as well.
				this.visibleViews = newVisibleViews;

				SortViews( newVisibleViews );
				SortAreaTabs( newVisibleViews );

				// Tabs are restored before UpdateViews, so the update reaches the restored active
				// tabs rather than the ones the rebuild happened to leave active.
				SetActiveAreaViews();
				UpdateViews();
			}
			else
			{
				// The selection is not rebuilt, but the method still returns true, so the caller
				// records the multi-selection in the application state.
				Trace.WriteLine( "Multiple selection is not supported by 'SelectOpenEvent'." );
			}

			return true;
		}

		/// <summary>
		/// Handle the systems behavior when a SelectEvent is being processed.
		/// </summary>
		/// <param name="evt">Application event to process.</param>
		protected bool HandleSelectEvent( SelectEvent evt )
		{
			// Filled only if one of the carried-over list or assistance views had keyboard focus;
			// focus is returned to it at the end.
			IView focusedView = null;
			ViewCollection newVisibleViews = new ViewCollection();
			ViewCollection reusedViews = new ViewCollection();

			// A plain select never rebuilds list or assistance views, so the existing ones, minus
			// empty placeholders, are carried into the new set before anything else is added.
			CopyAllListAndAssistanceViews( this.visibleViews, newVisibleViews, ref focusedView );

			GetActiveAreaViews();

			if ( evt.SelectedItems.Count == 0 )
			{
				// An advanced search might result in a collection of ModelItems.
				// The visible result of a search is in the list area, not in the
				// navigation area. Therefore it has to be dealt with differently.
				StringCollection identifiers = evt.SelectedIdentifiers;
				// An empty selection with no identifiers is not an error. It falls through to
				// CheckEmptyAreas, which then shows placeholders using the single-selection text.
				if ( identifiers.Count > 0 )
				{
					throw new NavigationException( identifiers[ 0 ] );
				}
			}
			else if ( IsHomogeneousControllerCollection( evt.SelectedItems ) ) 
			{
				bool singleSelection = ( evt.SelectedItems.Count == 1 );

				// update "working copy" information
				if ( ! this.programmaticalSelection )
				{
					foreach( AbstractController controller in evt.SelectedItems )
					{
						// The first controller found in error stops the rebuild. Views that were
						// not carried over are hidden, and only the carried list and assistance
						// views remain visible.
						controller.UpdateWorkingCopy();
                    
						if ( controller.Error != null )
						{
							foreach ( IView view in this.visibleViews )
							{
								if ( ! newVisibleViews.Contains( view ) )
								{
									view.Displayed = false;
								}
							}
							this.visibleViews = newVisibleViews;
							return true;
						}
					}
				}
                
				// Embedded children are taken from the first selected controller only. Each child
				// view is then accepted or rejected for multi-selection by CreateEmbeddedSubViews.
				IController controller1 = evt.SelectedItems[ 0 ];

				// add or update embedded controllers
				foreach ( IController child in controller1.Children )
				{
					CreateEmbeddedSubViews( child, newVisibleViews, reusedViews, false, singleSelection );
				}

				// search for suitable views
				ViewDescriptorCollection viewDescCollection 
					= GetCommonViewDescriptors( evt.SelectedItems );

				CreateDirectSubViews( viewDescCollection, evt.SelectedItems, 
					newVisibleViews, reusedViews, false, singleSelection );

				// update existing views with appropriate content
				foreach ( IView view in newVisibleViews )
				{
					// Views not in this list were found already existing, including the
					// carried-over ones, and are fed the selection without touching list or
					// assistance views.
					if ( ! reusedViews.Contains( view ) ) // this means a newly created view
					{
						FeedWithControllers( view, evt.SelectedItems, false );
					}
				}
			}

			CheckEmptyAreas( newVisibleViews, evt.SelectedItems.Count <= 1 );

			foreach ( IView view in newVisibleViews )
			{
				view.Displayed = IsVisibleView( view );
			}

			// If the previously active properties tab is not part of the new set, the first child
			// of the Properties container that is part of it becomes active. This requires the
			// Properties container to be a PropertiesAreaView.
			PropertiesAreaView propsView 
				= this.areaMap[ AreaType.Properties ] as PropertiesAreaView;
			IView activeView = propsView.ActiveView;
			if ( activeView != null && !newVisibleViews.Contains( activeView ) )
			{
				foreach ( IView view in propsView.Children )
				{
					if ( newVisibleViews.Contains( view ) )
					{
						propsView.ActiveView = view;
						break;
					}
				}
			}

			// Views leaving the set are fed an empty collection and hidden. For list views this
			// detaches nothing, because the false argument skips them.
			foreach ( IView view in this.visibleViews )
			{
				if ( ! newVisibleViews.Contains( view ) )
				{
					FeedWithControllers( view, new ControllerCollection(), false );
					view.Displayed = false;
				}
			}

			this.visibleViews = newVisibleViews;
			SortViews( newVisibleViews );
			SortAreaTabs( newVisibleViews );

			SetActiveAreaViews();

			// Rebuilding tabs can move keyboard focus, so the list or assistance view that held it
			// gets it back.
			if ( focusedView != null )
			{
				((Control)focusedView ).Focus();
				focusedView = null;
			}

			return true;
		}

		/// <summary>
		/// Every view here is cast to Control to test focus, so carried views must be controls.
		/// Empty placeholders are left out so CheckEmptyAreas decides afresh whether an area still
		/// needs one.
		/// </summary>
		private void CopyAllListAndAssistanceViews( ViewCollection sourceViews, ViewCollection targetViews, ref IView focusedView )
		{
			foreach ( IView view in sourceViews )
			{
				if ( view.Descriptor.AreaType == AreaType.List || view.Descriptor.AreaType == AreaType.Assistance )
				{
					if ( ! ( view is EmptyPropertyView ) )
					{
						targetViews.Add( view );

						if ( ((Control )view ).Focused )
						{
							focusedView = view;
						}
					}
				}
			}
		}

		/// <summary>
		/// Check, if the specified controller has any children, i.e. embedded children of the type {TreeController, ListController}.
		/// </summary>
		/// <param name="controllerDescriptor">Controller with children to check.</param>
		private bool HasEmbeddedChildControllers( ControllerDescriptor controllerDescriptor )
		{
			// Only embedded children count, and the search recurses through embedded children
			// only. Example: an embedded child without List descriptors whose own embedded child
			// has one returns true, while a non-embedded child's subtree is never examined.
			foreach ( ControllerDescriptor candidateController in controllerDescriptor.Children )
			{
				if ( candidateController.ViewType != ControllerViewType.Embedded )
				{
					continue;
				}
                foreach (ViewDescriptor descriptor in candidateController.ViewDescriptors)
                {
                    if (descriptor.AreaType == AreaType.List)
                    {
                        return true;
                    }
                }

                if (HasEmbeddedChildControllers(candidateController))
                {
                    return true;
                }
            }
			return false;
		}

		/// <summary>
		/// Views are created for, or switched to, the first controller only; the others influence
		/// only the multi-selection check. Failure to create a view stops the remaining descriptors
		/// from being processed.
		/// </summary>
		private void CreateDirectSubViews( ViewDescriptorCollection viewDescriptors, 
			ControllerCollection controllers, ViewCollection visibleViews,
			ViewCollection createdViews, bool selectOpen, bool singleSelection )
		{
			IController controller = controllers[ 0 ];

			foreach ( ViewDescriptor descriptor in viewDescriptors )
			{
				// A plain select never creates or switches list-area views; only select-open does.
				if (selectOpen || descriptor.AreaType != AreaType.List)
				{
					if ( ! IsSpecialView( descriptor ) )
					{
						bool createdView = false;
						IView view = GetCreateView( controller, descriptor, ref createdView );
						if ( view == null )
						{
							break;
						}

						// Select-open and single selection always show the view. Under
						// multi-selection only a BasePropertyView that supports several
						// controllers and accepts every selected model item is shown. Example:
						// three items where SupportsModelItem rejects the second hides the view,
						// and any non-property view stays hidden.
						bool multiOrSingleSelect = ( selectOpen ? true : singleSelection );
						if ( !multiOrSingleSelect && 
							view.SupportsMultipleControllers && 
							view is BasePropertyView )
						{
							BasePropertyView propertyView = view as BasePropertyView;
							multiOrSingleSelect = true;

							// check if the other items are supported, otherwise hide the view
							foreach ( IController controller1 in controllers )
							{
								if ( !propertyView.SupportsModelItem( controller1.ModelItem ) )
								{
									multiOrSingleSelect = false;
									break;
								}
							}
						}
						if ( multiOrSingleSelect )
						{
							visibleViews.Add( view );

							// An existing view is rebound to the first controller. A new one is
							// recorded so callers skip feeding it.
							if ( ! createdView )
							{
								SwitchController( view, controller );
							}
							else
							{
								createdViews.Add( view );
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Only an Embedded controller contributes views, and only its static children are recursed
		/// into. A non-embedded controller contributes nothing, not even through its children. Here
		/// a failed creation skips just that descriptor.
		/// </summary>
		private void CreateEmbeddedSubViews( IController controller, 
			ViewCollection visibleViews, ViewCollection createdViews, bool selectOpen, bool singleSelection )
		{
			if ( controller.Descriptor.ViewType == ControllerViewType.Embedded )
			{
					{
						foreach ( ViewDescriptor descriptor in controller.Descriptor.ViewDescriptors )
						{
							if ( selectOpen || descriptor.AreaType != AreaType.List )
							{
								if ( ! IsSpecialView( descriptor ) )
								{
									bool createdView = false;
									IView view = GetCreateView( controller, descriptor, ref createdView );
									if ( view != null )
									{
										// Unlike CreateDirectSubViews, there is no per-item
										// SupportsModelItem check: any view claiming
										// multi-controller support is shown.
										if ( selectOpen || singleSelection || view.SupportsMultipleControllers )
										{
											visibleViews.Add( view );

											if ( ! createdView )
											{
												SwitchController( view, controller );
											}
											else
											{
												createdViews.Add( view );
											}
										}
									}
								}
							}
						}
					}

				// if the controller has children, they can only be static ones (has already been tested)
				if ( controller.ChildrenType == ControllerChildrenType.Static )
				{
					foreach ( IController child in controller.Children )
					{
						CreateEmbeddedSubViews( child, visibleViews, createdViews, selectOpen, singleSelection );
					}
				}
			}
		}

		// sort List and properties views
		private void SortViews( ViewCollection viewCollection )
		{
			// Moves every list-area BasePropertyView to the end of the collection, keeping their
			// relative order. Example: [L1, P1, L2, P2] becomes [P1, P2, L1, L2].
			ViewCollection sortedViews = new ViewCollection();

			// the ordering is important for keeping empty tabs at the
			// end of the child collection
			foreach ( IView view in viewCollection )
			{
				if ( view is BasePropertyView )
				{
					if ( ( view ).Descriptor.AreaType == AreaType.List )
					{
						sortedViews.Add( view );
					}
				}
			}
			foreach ( IView view in sortedViews )
			{
				viewCollection.Remove( view );
				viewCollection.Add( view );
			}
		}

		/// <summary>
		/// Requires the Properties container to be a PropertiesAreaView and the List container a
		/// ListAreaView; each sorts its own tabs by the given collection.
		/// </summary>
		private void SortAreaTabs( ViewCollection viewCollection )
		{
			// sort properties tabs
			PropertiesAreaView propertiesAreaView 
				= this.areaMap[ AreaType.Properties ] as PropertiesAreaView;
			propertiesAreaView.Sort( viewCollection );

			// sort list tabs
			ListAreaView listAreaView 
				= this.areaMap[ AreaType.List ] as ListAreaView;
			listAreaView.Sort( viewCollection );
		}

		/// <summary>
		/// Does nothing when the controller is unchanged. Otherwise the view is invalidated,
		/// removed from the old controller's view list and attached to the new one. Passing null
		/// only detaches it and leaves the title as it was.
		/// </summary>
		private void SwitchController( IView view, IController controller )
		{
			if ( view.Controller != controller )
			{
				view.Valid = false;

				if ( view.Controller != null )
				{
					view.Controller.Views.Remove( view );
				}

				// List views first get an explicit null, so their controller setter sees a detach
				// before the new controller is attached.
				if ( view is CafeListView || view is CafeListViewEx )
				{
					view.Controller = null;
				}
				view.Controller = controller;

				if ( controller != null )
				{
					if ( ! controller.Views.Contains( view ) )
					{
						controller.Views.Add( view );
					}

					// Only an active view is redrawn immediately; an inactive one stays invalid
					// until UpdateViews, a tab selection or the idle handler redraws it.
					if ( view.Active && ! view.Valid )
					{
						view.UpdateView( ViewUpdateMode.Full );
					}

					SetViewName( view );
				}
			}
		}

		private bool IsSpecialView( ViewDescriptor viewDescriptor )
		{
			// Views for these areas are never created by selection handling; CreateDirectSubViews
			// and CreateEmbeddedSubViews skip them.
			switch ( viewDescriptor.AreaType )
			{
				case AreaType.Unknown: // default ListView
				case AreaType.Tool:
				case AreaType.Creator:
				case AreaType.Editor:
					return true;
				default:
					break;
			}
			return false;
		}

		private void FeedWithControllers( IView view, ControllerCollection controllerCollection, bool updateListViews )
		{
            // Only the first attribute named updateOnce is read. Any value other than "true"
            // leaves alwaysUpdate set.
            bool alwaysUpdate = true;
            if (null != view.Descriptor.XmlAttributes)
            {
                foreach( XmlAttribute attribute in view.Descriptor.XmlAttributes)
                {
                    if( attribute.Name == UpdateOnce )
                    {
                        if( !attribute.Value.Equals("true") )
                        {
                            break;
                        }
                        alwaysUpdate = false;
                        break;
                    }
                }
            }
			// The && binds tighter than ||, so the test reads "neither List nor Assistance, or
			// updateListViews". Properties-area views are fed on every selection; list and
			// assistance property views only on select-open.
			if ( view is BasePropertyView )
			{
				if ( view.Descriptor.AreaType != AreaType.List 
                    && view.Descriptor.AreaType != AreaType.Assistance
                    || updateListViews 
                    )
				{
					BasePropertyView propEditView = view as BasePropertyView;

					// For a view whose current controller is not Static, each selected controller
					// is replaced by its descendant whose descriptor lists this view's descriptor.
					// Controllers without such a descendant are dropped, so the view may be fed
					// fewer controllers than were selected.
					if ( controllerCollection.Count > 0 
						&& propEditView.Controller.Descriptor.ViewType != ControllerViewType.Static )
					{
						// check if view is embedded in editor, then use the child controller
						// that lies behind the editor as the view's controller
						ViewDescriptor viewDesc = propEditView.Descriptor;
						ControllerCollection newControllers = new ControllerCollection();
						foreach ( IController controller in controllerCollection )
						{
							IController child = FindMatchingChildController( controller, viewDesc );
							if ( child != null )
							{
								newControllers.Add( child );
							}
						}

						propEditView.SetControllerCollection(newControllers, true);
					}
					else
					{
						propEditView.SetControllerCollection( controllerCollection, true );
					}

					// An empty feed also unbinds the view from its controller.
					if ( controllerCollection.Count == 0 )
					{
						SwitchController( view, null );
					}
				}
			}
			else
			{
                // List views that are not property views are only detached, on an empty
                // select-open, unless their descriptor sets updateOnce to "true".
                if(updateListViews)
                {
                    if ( view is CafeListView || view is CafeListViewEx )
                    {
                        if (controllerCollection.Count == 0)                        
                        {
                            if (alwaysUpdate)
                                SwitchController(view, null);
                        }
                    }
                }
			}

		}

		private IController FindMatchingChildController(IController controller, ViewDescriptor vd)
		{
			// Checks all direct children before descending, then searches each child's subtree in
			// order and returns the first match. It returns null when no descendant has the
			// descriptor.
			IController result = null;

			foreach (IController child in controller.Children)
			{
				if (child.Descriptor.ViewDescriptors.Contains(vd))
				{
					result = child;
					break;
				}
			}

			if (result == null)
			{
				foreach (IController child in controller.Children)
				{
					result = FindMatchingChildController(child, vd);
					if (result != null)
					{
						break;
					}
				}
			}

			return result;
		}

		private bool IsHomogeneousControllerCollection( ControllerCollection controllers )
		{
			// If the collection's own check fails, the exact runtime types of the model items are
			// compared. An empty collection counts as homogeneous.
			if ( controllers.IsHomogeneous() )
			{
				return true;
			}

			// if not, check it by hand
			Type type = null;
			foreach ( IController controller in controllers )
			{
				if ( type == null )
				{
					type = controller.ModelItem.GetType();
				}
				else if ( type != controller.ModelItem.GetType() )
				{
					return false;
				}
			}

			return true;
		}

		private void CheckEmptyAreas( ViewCollection visibleViews, bool singleSelect )
		{
			// resulting views have to be added after evaluation
			ViewCollection resultViews = new ViewCollection();

			foreach ( DictionaryEntry entry in this.emptyPageMap )
			{
				// for each container that has been registered..
				IViewContainer viewContainer = this.areaMap[ entry.Key ] as IViewContainer;
				// Areas in emptyPageMap that have no attached container are skipped.
				if ( viewContainer != null )
				{
					// check, if it contains a view that contains no subviews
					bool hasChildView = false;
					foreach ( IView view in visibleViews )
					{
						// Only an available view whose parent is this very container counts as
						// filling the area.
						if ( view.Available && view.ParentView == viewContainer )
						{
							hasChildView = true;
							break;
						}
					}

					// if not, add a new empty view
					if ( ! hasChildView )
					{
						bool createViewResult = false;
						// GetCreateView finds an existing view by descriptor identity, so each
						// area reuses its one placeholder instead of creating a new one per
						// selection. The placeholder is bound to the container's own controller.
						IView emptyView = GetCreateView( viewContainer.Controller, 
							entry.Value as ViewDescriptor, ref createViewResult );
						if ( emptyView != null )
						{
							EmptyPropertyView view = emptyView as EmptyPropertyView;

							{
								if ( singleSelect )
								{
									// The text is chosen by singleSelect, which callers derive
									// from the selection count or pass as true for select-open.
									view.SetText( IXCafe.GetString( "ViewHandler.NothingToDisplay" ) );
								}
								else
								{
									view.SetText( IXCafe.GetString( "ViewHandler.NoCommonProperties" ) );
								}
							}

							resultViews.Add( emptyView );
						}
					}
				}
			}

			// add the evaluated views to the resulting visible views
			foreach ( IView view in resultViews )
			{
				visibleViews.Add( view );
			}
		}

		/// <summary>
		/// Absent areas leave the previous snapshot in the field, so a later SetActiveAreaViews may
		/// compare against an older view.
		/// </summary>
		private void GetActiveAreaViews()
		{
			// used for refreshing views after new search...
			if ( this.areaMap.ContainsKey( AreaType.List ) )
			{
				this.activeListAreaView 
					= ( this.areaMap[ AreaType.List ] as IViewContainer ).ActiveView;
			}

			if ( this.areaMap.ContainsKey( AreaType.Properties ) )
			{
				this.activePropertiesAreaView 
					= ( this.areaMap[ AreaType.Properties ] as IViewContainer ).ActiveView;
			}
		}

		/// <summary>
		/// A tab is restored only when the snapshot differs from the view now active. The first
		/// displayed child with the same title wins, which handles a view that was recreated under
		/// the same title. Both containers must be attached.
		/// </summary>
		private void SetActiveAreaViews()
		{
			IViewContainer listAreaView = this.areaMap[ AreaType.List ] as IViewContainer;
			IViewContainer propAreaView = this.areaMap[ AreaType.Properties ] as IViewContainer;

			IView activeListView = listAreaView.ActiveView;
			IView activePropView = propAreaView.ActiveView;

			// active views contain out before-dated image - recreated views have been evolved
			// to the currently active list and properties pages - update the pages with the syncImages
			if ( this.activeListAreaView != null && 
				this.activeListAreaView != activeListView )
			{
				foreach ( IView view in listAreaView.Children )
				{
					if ( view.Displayed && view.Title == this.activeListAreaView.Title )
					{
						listAreaView.ActiveView = view;
						break;
					}
				}
			}

			if ( this.activePropertiesAreaView != null && 
				this.activePropertiesAreaView != activePropView )
			{
				foreach ( IView view in propAreaView.Children )
				{
					if ( view.Displayed && view.Title == this.activePropertiesAreaView.Title )
					{
						propAreaView.ActiveView = view;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Only displayed, active and invalid views get a full update, so hidden or inactive tabs
		/// stay invalid until they are shown. All three containers must be attached.
		/// </summary>
		private void UpdateViews()
		{
			// update list views when switching to a different folder
			IViewContainer listAreaView = this.areaMap[ AreaType.List ] as IViewContainer;
			foreach ( IView view in listAreaView.Children )
			{
				if ( view.Displayed && view.Active && ! view.Valid )
				{
					view.UpdateView( ViewUpdateMode.Full );		
				}
			}

			// update property views when switching to a different node
			IViewContainer propertiesViewContainer = this.areaMap[ AreaType.Properties ] as IViewContainer;
			foreach ( IView view in propertiesViewContainer.Children )
			{
				if ( view.Displayed && view.Active && ! view.Valid )
				{
					view.UpdateView( ViewUpdateMode.Full );
				}
			}

			// support updating of tool bars, if displayed
			IViewContainer areaViewContainer = this.areaMap[ AreaType.Assistance ] as IViewContainer;
			foreach ( IView view in areaViewContainer.Children )
			{
				if ( view.Displayed && view.Active && ! view.Valid )
				{
					view.UpdateView( ViewUpdateMode.Full );
				}
			}
		}

		private ViewDescriptorCollection GetCommonViewDescriptors(ControllerCollection controllers)
		{
			// Computes the descriptors present in every controller, kept in the first controller's
			// order. Example: {D1, D2, D3} and {D2, D3, D4} give {D2, D3}. Controllers with no
			// descriptor or descriptor list are skipped.
			ViewDescriptorCollection viewDescCollection = new ViewDescriptorCollection();

			// add only common view descriptors for multi selection
			foreach ( IController controller in controllers )
			{
				if ( controller.Descriptor != null &&
					controller.Descriptor.ViewDescriptors != null )
				{
					if ( viewDescCollection.Count == 0 )
					{
						viewDescCollection.Add( controller.Descriptor.ViewDescriptors );
					}
					else
					{
						// Iterating a copy lets descriptors be removed from viewDescCollection
						// without changing the collection being enumerated.
						ViewDescriptorCollection copies = new ViewDescriptorCollection();
						copies.Add( viewDescCollection );

						foreach ( ViewDescriptor viewDesc in copies )
						{
							if ( ! controller.Descriptor.ViewDescriptors.Contains( viewDesc ) )
							{
								viewDescCollection.Remove( viewDesc );
							}
						}
					}
				}
			}
			return viewDescCollection;
		}

		/// <summary>
		/// The command event is used to handle different types of commands appropriately.
		/// </summary>
		/// <param name="commandEvent">Application event to process.</param>
		protected bool HandleCommandEvent(CommandEvent commandEvent)
		{
			if (!this.allowUpdateHints)
				return true;

			ICommand command = commandEvent.Command;
			// evaluate combined command events (e.g. MoveModelItemCommand - EditModelItemCommand)
			CommandUpdateHint commandHint = GetUpdateHint( command );

			switch ( commandEvent.Mode )
			{
				case CommandEventMode.Do:
				{
					// Runs on Do only, so the tabs recorded are those active when the command was
					// first executed.
					UpdateUpdateHints( command );

					// update controller while f.e. a TreeController's child collection
					// is suddenly altered; this has to be done before update hints are processed
					if ( ( commandHint & CommandUpdateHint.SelectModelItemOnDo ) != 0 )
					{
						SelectController( command, true, false );
					}
					else if ( ( commandHint & CommandUpdateHint.ExpandModelItemOnDo ) != 0 )
					{
						SelectController( command, true, true );
					}
					else if ( ( commandHint & CommandUpdateHint.SelectControllerOnDo ) != 0 )
					{
						SelectController( command, false, false );
					}
					break;
				}
				case CommandEventMode.Undo:
				{
					// update controller while f.e. a TreeController's child collection
					// is suddenly altered; this has to be done before update hints are processed
					if ( ( commandHint & CommandUpdateHint.SelectModelItemOnUndo ) != 0 )
					{
						SelectController( command, true, false );
					}
					else if ( ( commandHint & CommandUpdateHint.ExpandModelItemOnUndo ) != 0 )
					{
						SelectController( command, true, true );
					}
					else if ( ( commandHint & CommandUpdateHint.SelectControllerOnUndo ) != 0 )
					{
						SelectController( command, false, false );
					}
					break;
				}
				case CommandEventMode.Redo:
				{
					// update controller while f.e. a TreeController's child collection
					// is suddenly altered; this has to be done before update hints are processed
					if ( ( commandHint & CommandUpdateHint.SelectModelItemOnRedo ) != 0 )
					{
						SelectController( command, true, false );
					}
					else if ( ( commandHint & CommandUpdateHint.ExpandModelItemOnRedo ) != 0 )
					{
						SelectController( command, true, true );
					}
					else if ( ( commandHint & CommandUpdateHint.SelectControllerOnRedo ) != 0 )
					{
						SelectController( command, false, false );
					}
					break;
				}
			}

			// Icon and tab-page refreshes run for every mode, after any reselection, so they see
			// the reselected views.
			if ( ( commandHint & CommandUpdateHint.UpdateDisplayIcon ) != 0 )
			{
				UpdateControllerIcon( command );
			}

			if ( ( commandHint & CommandUpdateHint.UpdateTabPages ) != 0 )
			{
				UpdateTabPages( command );
			}

			// Tab activation comes last, so the recorded titles are matched against the views that
			// the reselection and refresh just built.
			switch ( commandEvent.Mode )
			{
				case CommandEventMode.Do:
				{
					if ( ( commandHint & CommandUpdateHint.ActivateAreaTabOnDo ) != 0 )
					{
						ActivateAreaTab( command );
					}
					break;
				}
				case CommandEventMode.Undo:
				{
					if ( ( commandHint & CommandUpdateHint.ActivateAreaTabOnUndo ) != 0 )
					{
						ActivateAreaTab( command );
					}
					break;
				}
				case CommandEventMode.Redo:
				{
					if ( ( commandHint & CommandUpdateHint.ActivateAreaTabOnRedo ) != 0 )
					{
						ActivateAreaTab( command );
					}
					break;
				}
			}
			return true;
		}

		/// <summary>
		/// Takes effect only the first time a command passes through. It records the titles of the
		/// last active list view and the last active property view, in that order, and flags tab
		/// activation for Do, Undo and Redo, so undoing or redoing later reopens the same tabs.
		/// </summary>
		private void UpdateUpdateHints( ICommand command )
		{
			if ( command.UpdateHintData == null )
			{
				IViewContainer listViewContainer = this.areaMap[ AreaType.List ] as IViewContainer;
				IViewContainer propertiesViewContainer = this.areaMap[ AreaType.Properties ] as IViewContainer;

				StringCollection titles = new StringCollection();
				if ( listViewContainer != null && appState.LastActiveCafeListView != null )
				{
					titles.Add( appState.LastActiveCafeListView.Title );
				}
				if ( propertiesViewContainer != null && appState.LastActiveBasePropertyView != null )
				{
					titles.Add( appState.LastActiveBasePropertyView.Title );
				}

				String[] titleBuffer = new String[ titles.Count ];
				for ( int i = 0; i < titles.Count; i++ )
				{
					titleBuffer[ i ] = titles[ i ];
				}

				command.UpdateHintData = titleBuffer;
				command.UpdateHint |= CommandUpdateHint.ActivateAreaTabOnDo         | 
									CommandUpdateHint.ActivateAreaTabOnRedo         | 
									CommandUpdateHint.ActivateAreaTabOnUndo;
			}
		}

		/// <summary>
		/// Get combined update hint from all operations.
		/// </summary>
		/// <param name="command">Command.</param>
		private CommandUpdateHint GetUpdateHint( ICommand command )
		{
			// For a composite command only its children's hints are combined with OR; the
			// composite's own hint is not read. Example: children carrying SelectModelItemOnDo and
			// UpdateDisplayIcon yield both flags.
			CommandUpdateHint commandHint = CommandUpdateHint.None;
			if ( command is CompositeCommand )
			{
				CompositeCommand compCommand = command as CompositeCommand;
				foreach ( ICommand hintedCommand in compCommand.Commands )
				{
					commandHint |= hintedCommand.UpdateHint;
				}
			}
			else
			{
				commandHint = command.UpdateHint;
			}

			return commandHint;
		}

		/// <summary>
		/// Select the specified controller.
		/// </summary>
		/// <param name="command">Command.</param>
		private void SelectController( ICommand command, bool selectModelItem, bool expandModelItem )
		{
			// The flag tells the re-entrant selection handlers to skip working-copy updates and
			// the read-only view refresh. The finally clause clears it even when a
			// NavigationException escapes.
			this.programmaticalSelection = true;
			try
			{

			CommandCollection list = new CommandCollection();
			if ( command is CompositeCommand )
			{
				CompositeCommand compCommand = command as CompositeCommand;
				foreach ( ICommand singleCommand in compCommand.Commands )
				{
					list.Add( singleCommand );
				}
			}
			else
			{
				list.Add( command );
			}

			// The starting point is the first command's controller; the loop further down climbs
			// from it to the tree-view controller that gets reopened.
			IController controller = list[ 0 ].ControllerPath.Controller;
			
			ControllerCollection controllers = new ControllerCollection();
			
			if ( selectModelItem )
			{
				foreach ( ICommand singleCommand in list )
				{
					IController childController = singleCommand.ControllerPath.Controller;

                    IController selectedController = null;
                    // A model item with a runtime id is found among the path controller's children
                    // by that id. Otherwise a collection item is matched to the first child whose
                    // model item is a collection of the same Type. An embedded match is replaced
                    // by its parent, because embedded controllers have no selectable node of their
                    // own.
                    if ( singleCommand.ControllerModelItem.RuntimeId != String.Empty )
                    {
                        selectedController = childController.Children.FindModelItemRuntimeId(singleCommand.ControllerModelItem.RuntimeId);
                    }
                    else if ( singleCommand.ControllerModelItem is IModelItemCollectionInternal )
                    {
                        IModelItemCollectionInternal parentModelItemCol = singleCommand.ControllerModelItem as IModelItemCollectionInternal;
                        foreach( IController candidateController in childController.Children)
                        {
                            IModelItemCollectionInternal candidateModelItemCol = candidateController.ModelItem as IModelItemCollectionInternal;
                            if (null != candidateModelItemCol && parentModelItemCol.Type == candidateModelItemCol.Type)
                            {
                                selectedController = candidateController;
                                break;
                            }
                        }
                    }
					if ( selectedController != null )
					{
						if ( selectedController.Descriptor.ViewType == ControllerViewType.Embedded )
						{
							selectedController = selectedController.Parent;
						}
                        controllers.Add( selectedController );
					}
				}
			}

			// Climbs until a controller displayed as a tree view is reached.
			while ( controller.Descriptor.DisplayType != ControllerDisplayType.TreeView )
			{
				controller = controller.Parent;
			}

			SelectEventData selectEventData = new SelectEventData();
			selectEventData.AddNavigationHistory = false;
			selectEventData.UpdateAreas = true;
			selectEventData.SelectedAreaType = AreaType.Unknown;
                    
			// if the user wants to select a referenced and, at the moment selected, node, then
            // it is necessary to switch to the linked parent
			if ( controllers.Count == 1 )
			{
				IController controller1 = controllers[ 0 ];
				if ( controller1 == controller1.AppState.OpenItem )
				{
					controller = controller1;
					controllers.Clear();
				}
			}
			else if ( controller != null && 
				controllers.Count == 0 && 
				controller.AppState.SelectedItems.Count == 1 )
			{
					IController controller1
						= controller.AppState.SelectedItems[ 0 ];

				if ( controller1 != controller.AppState.OpenItem )
				{
					if ( controller1 == controller )
					{
						controllers.Add( controller );
						controller = null;
					}
				}
			}
                    
			AreaType selectedAreaType = AreaType.Unknown;
			// Example: after a move of item X, X is the single target and is not open, so tree
			// controller T is reopened. The area type stays Unknown because the command is a move,
			// and X is then selected through a SelectEvent.
			if ( controller != null && ! expandModelItem )
			{
				// reactivate open node
				SelectOpenEvent selOpenEvt
					= new SelectOpenEvent( this, selectEventData, controller );
				ProcessAppEvent( selOpenEvt, controller );

				// since the model item is now selected,
				// now the list view has to be selected as well
				if ( command is MoveModelItemCommand )
				{
					selectedAreaType = AreaType.Unknown;
				}
				else
				{
					selectedAreaType = AreaType.List;
				}
			}
                    
			if ( controllers.Count > 0 )
			{
				// Expanding reopens the first target itself and expands the first tree node among
				// its views.
				if ( expandModelItem )
				{
					SelectOpenEvent selOpenEvt
						= new SelectOpenEvent( this, selectEventData, controllers );
					ProcessAppEvent( selOpenEvt, controllers[ 0 ] );

					// tree = non visible areas -> get the associated controllers
					foreach ( IView viewx in controllers[ 0 ].Views )
					{
						if ( viewx is CafeTreeNode )
						{
							( viewx as CafeTreeNode ).Expand();
							break;
						}
					}
				}
				else
				{
					selectEventData.SelectedAreaType = selectedAreaType;
					SelectEvent selEvt 
						= new SelectEvent( this, selectEventData, controllers );					
					ProcessAppEvent( selEvt, controllers[ 0 ] );
				}
			}

			}
			finally
			{
				this.programmaticalSelection = false;
			}
		}

		/// <summary>
		/// Activate the area tabs whose titles or ids are stored in the command's update hint data.
		/// </summary>
		/// <param name="command">Command.</param>
		private void ActivateAreaTab(ICommand command )
		{
			// Stored titles are tried in order. Each is looked up among the displayed children of
			// the List, Properties and Assistance containers, in that order, matching either the
			// title or the descriptor Id; the first match becomes active and is redrawn if
			// invalid. Each container must also be an IView for the casts.
			if (command.UpdateHintData != null)
			{
				String[] viewTitles = command.UpdateHintData as String[];

				for (int i = 0; i < viewTitles.Length; i++)
				{
					bool tabFound = false;

					ViewCollection areaViews = new ViewCollection();
					areaViews.Add((IView)(this.areaMap[AreaType.List] as IViewContainer));
					areaViews.Add((IView)(this.areaMap[AreaType.Properties] as IViewContainer));
					areaViews.Add((IView)(this.areaMap[AreaType.Assistance] as IViewContainer));

					foreach (IViewContainer viewContainer in areaViews)
					{
						foreach (IView view in viewContainer.Children)
						{
							if (view.Displayed)
							{
								if (view.Title == viewTitles[i] || 
                                    ((null != view.Descriptor) && (view.Descriptor.Id == viewTitles[i]))
                                    )
								{
									viewContainer.ActiveView = view;
									tabFound = true;

									if (view.Valid)
									{
										break;
									}
									else
									{
										view.UpdateView(ViewUpdateMode.Full);
										break;
									}
								}
							}
						}

						if (tabFound)
						{
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Update the controller icons of the command's controller path.
		/// </summary>
        /// <remarks>
        /// Update is also done for the child controller of the path's controller that holds the command's model item.
        /// </remarks>
		/// <param name="command">Command.</param>
		private void UpdateControllerIcon( ICommand command )
		{
			// The child lookup uses the outer command's model item for every entry, while each
			// entry contributes its own path controller. Both the path controller and that child
			// get their list-item and tree-node overlay icons refreshed.
			CommandCollection list = new CommandCollection();
			if ( command is CompositeCommand )
			{
				CompositeCommand compCommand = command as CompositeCommand;
				foreach ( ICommand singleCommand in compCommand.Commands )
				{
					list.Add( singleCommand );
				}
			}
			else
			{
				list.Add( command );
			}

			foreach ( ICommand singleCommand in list )
			{
                ControllerCollection controllerCollection = new ControllerCollection();

                ControllerPath path = singleCommand.ControllerPath;

                IController updateController = null;
                if (null != path)
                {
                    updateController = path.Controller;
                }
                if (null != updateController)
                {
					controllerCollection.Add( updateController );
					IController updateControllerSub = updateController.Children.FindModelItem( command.ModelItem );
					if ( updateControllerSub != null )
					{
						controllerCollection.Add( updateControllerSub );						
					}
                    foreach (IController updateController2 in controllerCollection)
                    {
					    foreach ( IView view in updateController2.Views )
					    {
						    if ( view is CafeListViewItem )
						    {
							    CafeListViewItem item = view as CafeListViewItem;
							    item.UpdateOverlayIcon();
						    }
						    else if ( view is CafeTreeNode )
						    {
							    CafeTreeNode node = view as CafeTreeNode;
							    node.UpdateOverlayIcon();
						    }
					    }
                    }
				}
			}
		}

		/// <summary>
		/// Re-runs selection from the current application state: the current selection if there is
		/// one, otherwise the open item, rebuilding the tabs after a command changed which views
		/// apply.
		/// </summary>
		private void UpdateTabPages( ICommand command )
		{
			ControllerCollection selectedControllerCollection = appState.SelectedItems;
			IController openController = appState.OpenItem;
			SelectEventData selectEventData = new SelectEventData();
			selectEventData.AddNavigationHistory = false;
            selectEventData.SelectedAreaType = AreaType.Unknown;
			selectEventData.UpdateAreas = true;

			if ( selectedControllerCollection != null &&
				selectedControllerCollection.Count > 0 )
			{
				ProcessAppEvent( new SelectEvent( this, selectEventData, 
					selectedControllerCollection ), selectedControllerCollection[ 0 ] );
			}
			else if ( openController != null )
			{
				ProcessAppEvent( new SelectOpenEvent( this, selectEventData, 
					openController ), openController );
			}
		}

		private void HandleEditModelItemEvent( EditModelItemEvent editEvent )
		{
			ViewDescriptorCollection viewDescCollection = editEvent.ViewDescriptorCollection;

			// With no descriptor, no dialog is shown and the event is marked failed.
			if ( viewDescCollection.Count > 0 )
			{
				UserSettings settings = new UserSettings();
                // Builds the key under which dialog bounds persist. Example: controller type N.C,
                // no single descriptor Id and title "Edit & Copy" give
                // "GuiConfig/EditModelItem/N.C/Edit___Copy/Position", since spaces and ampersands
                // both become underscores.
                string settingsName = "GuiConfig/EditModelItem/" + editEvent.Controller.GetType().ToString();
                string defaultViewDescName = "";
                if (1 == editEvent.ViewDescriptorCollection.Count)
                {
                    defaultViewDescName = editEvent.ViewDescriptorCollection[0].Id;
                }
                if (null == defaultViewDescName || "" == defaultViewDescName)
                {
                    if (null != editEvent.Title && String.Empty != editEvent.Title)
                    {
                        defaultViewDescName = editEvent.Title;
                    }
                }
                if (null != defaultViewDescName && "" != defaultViewDescName)
                {
                    settingsName += "/" + defaultViewDescName;
                }
                settingsName += "/Position";
                settingsName = settingsName.Replace(" ", "_");
                settingsName = settingsName.Replace("&", "_");

				Rectangle clientBounds = settings.GetControlSizeAndPosition( settingsName );
				settings.Close();

				Form editForm = null;
                string title = editEvent.Title;
                if (null == title || "" == title)
                {
                    title = this.applicationName;
                }

				// One descriptor opens a dialog for the whole controller collection. Several open
				// a wizard, which receives only the first controller of the collection.
				if ( 1 == viewDescCollection.Count )
				{
					editForm 
						= new GenericDialogForm(
								editEvent.Controller, 
								editEvent.ControllerCollection, 
								viewDescCollection[ 0 ],
								title, 
								editEvent.UseWorkingCopy, 
								clientBounds,
								editEvent.DialogButtonMode 
							);
				}
				else
				{
					editForm 
						= new GenericWizardForm(
								editEvent.Controller, 
								editEvent.ControllerCollection[ 0 ],
                                viewDescCollection,
								title, 
								clientBounds,
								editEvent.DialogButtonMode 
							);
				}
				// Blocks until the dialog closes; mainForm stays null when no Form was attached.
				editForm.ShowDialog( this.mainForm );

				// A single EditContextController passes its result back to the event and is
				// cleaned up before the dialog result is copied into that result.
				if ( 1 == editEvent.ControllerCollection.Count &&
					editEvent.ControllerCollection[ 0 ] is EditContextController )
				{
					EditContextController ctrl 
						= editEvent.ControllerCollection[ 0 ] as EditContextController;
					if ( ctrl.ViewResult != null )
					{
						editEvent.ViewResult = ctrl.ViewResult;
					}
					ctrl.CleanUp();
				}

				editEvent.DialogResult = editForm.DialogResult;
				editEvent.ViewResult.DialogResult = editForm.DialogResult;

				editEvent.State = AppEventState.ProcessedSucceeded;

				// The closing bounds are saved under the same key, so the next dialog for this
				// controller and title opens where this one was left.
				clientBounds = UserSettings.GetRectFromControlClientRect( editForm );

                // changing control dimensions during the UI session are persistent as well
				settings = new UserSettings();
				settings.SetControlSizeAndPosition( settingsName, clientBounds );
				settings.Close();
			}
			else
			{
				// cannot create an edit control -> transmit an error message
				String msgId = IXCafe.FormatString( "ViewHandler.HandleEditModelItemEvent.NoViewDescriptor", editEvent.Sender.GetType().FullName );
				CafeLog.WriteMessage( LogType.UserWarning, msgId );

				editEvent.State = AppEventState.ProcessedFailed;
			}
		}

		/// <summary>
		/// Show/Hode property view in tab
		/// </summary>
		/// <param name="evt">ShowHideEvent.</param>
		protected void HandleShowHideEvent(ShowHideEvent evt)
		{
			// Without a view, the descriptor's view is fetched or created. Show and Hide set
			// visibility; any other mode shows a newly created view and toggles an existing one. A
			// given view is always toggled, whatever the mode.
			if (null == evt.View)
			{
				bool wasCreated = false;
				IView singleView = GetCreateView(evt.Controller, evt.ViewDescriptor, ref wasCreated);
				if (null != singleView)
				{
					if (evt.ShowHideMode == ShowHideMode.Hide)
					{
						singleView.Displayed = false;
					}
					else if ( evt.ShowHideMode ==  ShowHideMode.Show )
					{
						singleView.Displayed = true;
					}
					else
					{
						if (wasCreated)
						{
							singleView.Displayed = true;
						}
						else
						{
							singleView.Displayed = !singleView.Displayed;
						}
					}
				}
			}
			else
			{
				evt.View.Displayed = !evt.View.Displayed;
			}
		}

		/// <summary>
		/// Only the first child with an exactly matching title is activated.
		/// </summary>
		private void ActivateAreaTab( IViewContainer area, string title )
		{
			// look for the currently active tab with the specified title and select it.
			foreach ( IView view in area.Children )
			{
				// cause the event "SelectTabRequested" to fire by calling "setter"
				if ( view.Title == title )
				{
					area.ActiveView = view;
					break;
				}
			}
		}

		private IView GetCreateView( IController controller, ViewDescriptor viewDesc, ref bool wasCreated )
		{
			// An unregistered area is a configuration error and throws rather than returning null.
			if( !areaMap.ContainsKey(viewDesc.AreaType) )
            {
                throw new ApplicationException(IXCafe.FormatString("ViewHandler.MsgAreaNotRegistered", viewDesc.AreaType.ToString()));
            }
			IViewContainer viewContainer = areaMap[viewDesc.AreaType] as IViewContainer;

			// try to find an already created view of that type
			IView foundView = null;
			foreach( IView view in viewContainer.Children )
			{
				// The object cast forces a reference comparison: only a view created from this
				// very descriptor instance is reused.
				if( ((object)view.Descriptor) == viewDesc )
				{
					foundView = view;
					break; // foreach loop
				}
			}
            if(null == foundView)
            {
                foreach (IView view in this.newlyCreatedViews)
				{
					if (((object)view.Descriptor) == viewDesc)
					{
						foundView = view;
						break; // foreach loop
					}
				}
            }
			if( foundView == null ) // CreateNewInstance - normally this will happen
			{
				// Creation failures are reported to the controller as message events and leave
				// foundView null. The method then returns null and leaves wasCreated as the caller
				// set it. A constructor's CafeException thrown through reflection arrives wrapped
				// and is unwrapped for the message.
				try
				{
					foundView = CreateViewInstance( controller, viewContainer, viewDesc );
				}
				catch( CafeException e )
				{
					String message = IXCafe.FormatString( "ViewHandler.CreateViewFailed", e.Message );
					MessageEvent evt = new MessageEvent( this, message, e, MessageEventType.SystemErrorDetails );
					controller.ProcessAppEvent( evt );
				}
				catch( System.Reflection.TargetInvocationException te )
				{
					if ( te.InnerException is CafeException )
					{
						CafeException cc = te.InnerException as CafeException;

						String message = IXCafe.FormatString( "ViewHandler.CreateViewFailed", cc.Message );
						MessageEvent evt = new MessageEvent( this, message, cc, MessageEventType.SystemErrorDetails );
						controller.ProcessAppEvent( evt );
					}
					else
					{
						Exception ex = te;
						String message = IXCafe.FormatString( "ViewHandler.CreateViewFailed", ex.Message );
						MessageEvent evt = new MessageEvent( this, message, MessageEventType.SystemError );
						controller.ProcessAppEvent( evt );
					}
				}
				catch( Exception ex )
				{
					String message = IXCafe.FormatString( "ViewHandler.CreateViewFailed", ex.Message );
					MessageEvent evt = new MessageEvent( this, message, MessageEventType.SystemError );
					controller.ProcessAppEvent( evt );
				}

                if (null != foundView)
                {
                    SetViewName(foundView);
                    this.newlyCreatedViews.Add(foundView);
                    if (null != viewDesc.XmlAttributes)
                    {
                        foreach (XmlAttribute attribute in viewDesc.XmlAttributes)
                        {
                            // Only an exact readOnly="true" attribute marks the view read-only;
                            // other values leave the default.
                            if (attribute.Name == "readOnly" && attribute.Value.Equals("true"))
                            {
                                foundView.ReadOnly = true;
                            }
                        }
                    }
                    this.newlyCreatedViews.Remove(foundView);
				    // The new view joins the container's children and the controller's view list,
				    // so the next lookup for this descriptor reuses it.
				    viewContainer.Children.Add( foundView );
				    if( ! controller.Views.Contains( foundView ) )
				    {
					    controller.Views.Add( foundView );
				    }

                    // options are only added to the list when they are actually needed -> save memory
				    IXCafe.OptionManager.AddOptions( foundView.GetOptions() );
				    wasCreated = true;
                }
			}
			else
			{
                // A reused CafeListView has its window handle recreated before being shown again.
                if (foundView is CafeListView)
                {
                    CafeListView clv = foundView as CafeListView;
                    clv.RecreateHandle();
                }
				wasCreated = false;
			}

			return foundView;
		}

		private IView CreateViewInstance( IController controller, IViewContainer viewContainer, ViewDescriptor descriptor )
		{
			// The view class must have a public constructor taking the controller, the container
			// and the descriptor, in that order. The assembly and class come from the descriptor's
			// names, resolved case-sensitively.
			object[] viewCreationData = { controller, viewContainer, descriptor };

			// an CafeException might be thrown by the contructor of the view to be created,
			// so a try catch block has do be added outside this method ...
			IView newView = System.Activator.CreateInstance(
				descriptor.AssemblyName, descriptor.ClassName, false, 
				System.Reflection.BindingFlags.Default, 
				null, 
				viewCreationData, 
				null, 
				null, 
				null).Unwrap() as IView;

			// Views implementing IViewInternal get a post-construction init call before any
			// attribute is applied.
			IViewInternal newViewInternal = newView as IViewInternal;
			if (newViewInternal != null)
			{
				newViewInternal.OnInitView(InitViewMode.AfterConstructor);
			}

			// set all XmlAttributes for the new IView (ListController, EmptyView, TreeView, etc...)
			if ( descriptor.XmlAttributes != null )
			{
                // Each descriptor attribute sets the public instance string property with exactly
                // the same name, if the view type has one. Example: an attribute named Caption
                // sets a string Caption property; attributes without a matching property are
                // ignored.
                for (int i = 0; i < descriptor.XmlAttributes.Length; i++)
                {
                    XmlAttribute attribute = descriptor.XmlAttributes[i];

					System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance
							| System.Reflection.BindingFlags.Public 
							| System.Reflection.BindingFlags.SetField
							| System.Reflection.BindingFlags.SetProperty;
					System.Reflection.PropertyInfo attributeInfo 
						= newView.GetType().GetProperty( attribute.Name, flags, null, 
						typeof( string ), new Type[ 0 ], null );
					if ( attributeInfo != null )
					{
						newView.GetType().InvokeMember( attributeInfo.Name,
							System.Reflection.BindingFlags.SetProperty, null,
							newView, new object[] { attribute.Value } );
					}
				}
			}

			return newView;
		}

		/// <summary>
		/// An explicit descriptor title wins. Otherwise the text comes from the controller's
		/// tree-node property, read from its model item or, failing that, its model, and the
		/// fallback is the controller's display name. With no controller or descriptor the title
		/// becomes empty.
		/// </summary>
		private void SetViewName( IView view )
		{
			ViewDescriptor viewDesc = view.Descriptor;
			if ( viewDesc != null && viewDesc.ViewTitle != "" )
			{
				view.Title = AbstractAction.StripText( viewDesc.ViewTitle );
			}
			else
			{
				// update title
				IController controller = view.Controller;
				if ( controller == null )
				{
					Trace.WriteLine( "No controller assigned to this view." );
					view.Title = "";
					return;
				}

				ControllerDescriptor controllerDesc = controller.Descriptor;
				if ( controllerDesc == null )
				{
					Trace.WriteLine( "No controller descriptor assigned to this view." );
					view.Title = "";
					return;
				}

				TreeNodeDescriptor nodeDesc = controller.Descriptor.TreeNodeDescriptor;
				if ( nodeDesc != null && nodeDesc.PropertyName != "" )
				{
					// obtain a text value from an IModelItem property
					EvalModelItem evalItem;
					if (controller.ModelItem != null)
					{
						evalItem = new EvalModelItem(controller.ModelItem);
					} 
					else
					{
						evalItem = new EvalModelItem(controller.Model);
					}

					object viewText = null;
					try
					{
						viewText = CafeTreeNode.GetText( nodeDesc, evalItem, controller );
					}
					catch ( Exceptions.CafeException ce )
					{
						CafeLog.WriteMessage( LogType.UserWarning, ce, false );
					}

					if ( viewText != null )
					{
						view.Title = viewText.ToString();
						return;
					}
				}
				view.Title = controller.Descriptor.DisplayName;
			}
		}

		private void SetPropertiesAreaTitle( ControllerCollection controllerCollection )
		{
			// Names the area after the first controller's display name through a formatted
			// resource string; an empty selection or empty name gives the generic resource title.
			// The Properties container must also be an IView.
			IView propertiesAreaView = this.areaMap[ AreaType.Properties ] as IView;

			if ( controllerCollection.Count > 0 )
			{
				IController controller = controllerCollection[ 0 ];
				string area = controller.Descriptor.DisplayName;
				if ( area != "" )
				{
					propertiesAreaView.Title = IXCafe.FormatString( "ViewHandler.PropertiesOf", area );
					return;
				}
			}
			propertiesAreaView.Title = IXCafe.GetString( "ViewHandler.Properties" );
		}

		/// <summary>
		/// Invalid displayed list views are redrawn first so their items exist. The first list
		/// holding an item for the first controller becomes the active tab and receives focus,
		/// which is also recorded in the application state.
		/// </summary>
		private void SetActiveListAreaTab( ControllerCollection controllerCollection )
		{
			IViewContainer listAreaView = this.areaMap[ AreaType.List ] as IViewContainer;

			if ( listAreaView != null && controllerCollection.Count > 0 )
			{
				IController controller = controllerCollection[ 0 ];

				foreach ( IView listView in listAreaView.Children )
				{
					CafeListView cafeListView = listView as CafeListView;

					if ( cafeListView == null )
					{
						CafeListViewEx cafeListViewEx = listView as CafeListViewEx;
						if ( cafeListViewEx != null )
						{
							cafeListView = cafeListViewEx.CafeListView;
						}
					}

					if ( cafeListView != null && cafeListView.Displayed )
					{
						if ( !cafeListView.Valid )
						{
							cafeListView.UpdateView( ViewUpdateMode.Full );
						}

						foreach ( CafeListViewItem item in cafeListView.Children )
						{
							if ( item.Controller == controller )
							{
								listAreaView.ActiveView = listView;

                                Control c = listView as Control;
                                if (c != null)
                                {
                                    if (!c.ContainsFocus)
                                    {
                                        c.Focus();
                                    }
                                    this.appState.Focus(listAreaView);
                                }

								return;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Focus goes to the navigation area's active view and is recorded in the application
		/// state, if that view is a Control.
		/// </summary>
		private void SetActiveNavigationArea()
		{
			IViewContainer navigationAreaView = this.areaMap[ AreaType.Navigation ] as IViewContainer;
			if ( navigationAreaView != null )
			{
				Control ctrl = navigationAreaView.ActiveView as Control;
				if ( ctrl != null )
				{
					ctrl.Focus();
					this.appState.Focus( navigationAreaView );
				}
			}
		}

		/// <summary>
		/// Example: three selected items produce the "objects selected" text with "3". A single
		/// selection equal to the open item falls through to the item count of the active list
		/// view. With neither, an empty message is sent, clearing the status text.
		/// </summary>
		private void SetStatusInformation(IController controller)
		{
			string result = "";

			ControllerCollection selectedControllerCollection = appState.SelectedItems;
			IController openController = appState.OpenItem;
			IViewContainer listAreaView = this.areaMap[ AreaType.List ] as IViewContainer;
			CafeListView cafeListView = listAreaView != null ? listAreaView.ActiveView as CafeListView : null;

			if ( cafeListView == null && listAreaView != null )
			{
				CafeListViewEx cafeListViewEx = listAreaView.ActiveView as CafeListViewEx;
				if ( cafeListViewEx != null )
				{
					cafeListView = cafeListViewEx.CafeListView;
				}
			}

			if ( selectedControllerCollection.Count > 0 &&
				( selectedControllerCollection.Count != 1 || 
				openController != selectedControllerCollection[ 0 ] ) )
			{
				result = IXCafe.FormatString( "ViewHandler.ObjectsSelected", 
					selectedControllerCollection.Count.ToString() );
			}
			else if ( cafeListView != null )
			{
				result = IXCafe.FormatString( "ViewHandler.ObjectsInFolder", 
					cafeListView.Items.Count.ToString() );
			}

			controller.ProcessAppEvent( new MessageEvent( this, result, 
				2, MessageEventType.StatusInfo ) );
		}

		/// <summary>
		/// In case of an tabselect event the readOnlyView (e.g. general data) is set to 
		/// do view updates according to the selected tab. In case of an selection event the
		/// active tab is set to do view updates.
		/// </summary>
		/// <param name="tabSelectEvent"></param>
		private void InitializeActiveReadOnlyPropertyView(TabSelectEvent tabSelectEvent)
		{
			// skip this part of code during an programmatical selection
			if (this.programmaticalSelection)
				return;

			// Without a tab event the active properties view is used and treated as selected.
			IView activeProperty = null;
			bool tabSelected = true;

			if ( tabSelectEvent != null )
			{
				activeProperty = tabSelectEvent.Tab;
				tabSelected = tabSelectEvent.Selected;
			}
			else
			{
				IViewContainer propAreaContainer 
					= this.areaMap[ AreaType.Properties ] as IViewContainer;

				if ( propAreaContainer != null )
				{
					activeProperty = propAreaContainer.ActiveView;
				}
			}

			if ( activeProperty is BasePropertyView )
			{
				BasePropertyView activePropertyView = activeProperty as BasePropertyView;

				// Selecting a tab whose updates were suspended turns them on and redraws it fully.
				// Deselecting suspends updates only for a read-only tab.
				if ( tabSelected )
				{   // turning view updates back on
					if ( ! activePropertyView.AllowViewUpdates )
					{
						activePropertyView.AllowViewUpdates = true;
						activePropertyView.UpdateView( ViewUpdateMode.Full );
					}
				}
				else
				{
					if ( activePropertyView.ReadOnly )
					{
						activePropertyView.AllowViewUpdates = false;
					}
				}
			}
		}

		/// <summary>
		/// Evaluate, if a view should not be displayed or not.
		/// </summary>
		/// <param name="view">View to evaluate.</param>
		private bool IsVisibleView( IView view )
		{
			// Both branches return Available, so the controller does not affect visibility.
			if ( view.Controller == null )
			{
				return view.Available;
			}

			return view.Available;
		}

		/// <summary>
		/// Apply all changes made in the property views to the controllers.
		/// </summary>
		public bool ApplyViewChanges()
		{
			// Only the first visible property view that is the active tab of a PropertiesAreaView
			// is applied, then the loop stops. A null result counts as success, and with no such
			// view the method returns true.
			bool processed = true;

			foreach ( IView view in this.visibleViews )
			{
				if (view is BasePropertyView)
				{
					PropertiesAreaView parent = view.ParentView as PropertiesAreaView;
					if ( parent != null )
					{
						if ( parent.ActiveView == view )
						{
							BasePropertyView propertyView = view as BasePropertyView;

							ViewResult result = propertyView.UpdateModelItemCollection();
							if ( result != null && !result.OK )
							{
								processed = false;
							}
							break;
						}
					}
				}
			}
			return processed;
		}

		/// <summary>
		/// Refresh all visible property views from the model.
		/// </summary>
		public void ApplyModelChanges()
		{
			// Every visible property view inside a PropertiesAreaView is fully redrawn, active tab
			// or not.
			foreach ( IView view in this.visibleViews )
			{
				if (view is BasePropertyView)
				{
					PropertiesAreaView parent = view.ParentView as PropertiesAreaView;
					if ( parent != null )
					{
						BasePropertyView propertyView = view as BasePropertyView;

						{
							propertyView.UpdateView(ViewUpdateMode.Full);
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns an enumeration of all views of the specified type.
		/// </summary>
		/// <param name="areaType">The area type to query.</param>
		public IEnumerable Views( AreaType areaType )
		{
			// Area types are tested as bit flags: an area is included when it shares any bit with
			// the argument, so a combined value enumerates several areas. Being an iterator,
			// nothing runs until the result is enumerated, and null children are skipped.
			foreach ( AreaType type in this.areaMap.Keys )
			{
				if ( ( type & areaType ) == 0 )
					continue; // foreach loop

                IViewContainer area = this.areaMap[type] as IViewContainer;
                IEnumerator en = area.Children.GetEnumerator();
				while ( en.MoveNext() )
				{
					IView view = (IView)en.Current;
					if ( view != null )
					{
						yield return view;
					}
				}
			}
		}
		#endregion

        /// <summary>
        /// Application wide idle event - update the active PropertyView if it became invalid,
        /// so that the details view will be filled upon receipt of data.
        /// </summary>
        private void Application_Idle(object sender, System.EventArgs e)
        {
            // Runs on every idle pass, so an invalid active properties view is redrawn as soon as
            // the message loop is idle.
            IView activePropertyView = null;

            IViewContainer propertiesViewContainer = this.areaMap[AreaType.Properties] as IViewContainer;
            if (null != propertiesViewContainer)
            {
                activePropertyView = propertiesViewContainer.ActiveView;
            }

            BasePropertyView propertyView = activePropertyView as BasePropertyView;
            if (null != propertyView)
            {
                if (false == propertyView.Valid)
                {
                    // Updates are switched back on first, so an invalid read-only view that a tab
                    // deselection suspended is still redrawn here.
                    propertyView.AllowViewUpdates = true;
                    propertyView.UpdateView( ViewUpdateMode.Full );
                }
            }
        }
	}
}
