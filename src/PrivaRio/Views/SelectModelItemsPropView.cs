/*
 * Shows a filterable, checkable list of model items and turns the user's check changes into
 * selection-change calls that subclasses handle. Init filters the source collection, wraps it in a
 * list-view controller, and records each item's starting checked state in its Tag. ItemCheck
 * forwards every toggle at once. Leave compares Tag with Checked to build add and remove lists,
 * asks overrides for referenced and dependent items, and reapplies the changes. Validation turns
 * those lists into a confirm-to-continue message, and Closing selects them and restores model
 * updates.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using AlraVia.Cafe.Config;
using AlraVia.Cafe.Controllers;
using AlraVia.Cafe.Forms;
using AlraVia.Cafe.Model;

// this is very close to the same as SelectProps, but it replaces the isFolderView with CafeTreeView and takes it 
// right on out

namespace AlraVia.Cafe.Views
{
    /// <summary>
    /// Summary description for SelectModelItemsPropView.
    /// </summary>
    public class SelectModelItemsPropView : BasePropertyView
    {
        public SelectModelItemsPropView()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // The designer layout turns check boxes on, so this shows the All and None buttons and
            // sizes the list beside them.
            UpdateAllNoneButtons();
        }

        public SelectModelItemsPropView( IController controller, IView parent, ViewDescriptor viewDescriptor )
            : base( controller, parent, viewDescriptor )
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Any exception from making the view visible is shown as text in a message box instead
            // of propagating, so construction still finishes.
            try
            {
                // Done to replace this.InitForm( true );
                this.Visible = true;
            }
            catch ( System.Exception e )
            {
                MessageBox.Show( e.ToString() );
            }

            UpdateAllNoneButtons();
        }

        public SelectModelItemsPropView( IController controller, IView parent, ViewDescriptor viewDescriptor, IModelItemCollection modelItemCollection, bool hideSystemTypes )
            : base( controller, parent, viewDescriptor )
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // With a null collection Init is skipped here, so the list stays empty until Init is
            // called later.
            if ( modelItemCollection != null )
            {
                Init( controller, viewDescriptor, modelItemCollection, hideSystemTypes );
            }

            try
            {
                // Done to replace this.InitForm( true );
                this.Visible = true;
            }
            catch ( System.Exception e )
            {
                MessageBox.Show( e.ToString() );
            }

            UpdateAllNoneButtons();
        }


        public void Init( IController controller, ViewDescriptor viewDescriptor, IModelItemCollection modelItemCollection, bool hideSystemTypes )
        {
            // Passes null as the icon procedure.
            Init( controller, viewDescriptor, modelItemCollection, null, hideSystemTypes );
        }

        public void Init( IController controller, ViewDescriptor viewDescriptor, IModelItemCollection modelItemCollection, GenericCafeListViewController.GetModelItemIconProc getModelItemIcon, bool hideSystemTypes )
        {
            // Detaches the list view from any controller built by an earlier Init before a new one
            // is created, so repeated Init calls do not leave it registered twice.
            CleanUp();

            this.hideSystemTypes = hideSystemTypes;

            if ( modelItemCollection == null )
            {
                modelItemCollection = controller.ModelItemCollection;
            }

            // A separate collection keyed by runtime id receives only the items FilterModelItem
            // keeps, so the caller's collection is not modified.
            ModelItemCollection<IModelItem> mic2 = new ModelItemCollection<IModelItem>( ModelItemCollectionKeyMode.RuntimeId, true );

            foreach ( IModelItem mi in modelItemCollection )
            {
                if ( !FilterModelItem( mi ) )
                {
                    mic2.Add( mi );
                }
            }

            genericCafeListViewController = new GenericCafeListViewController( controller, mic2, getModelItemIcon );

            this.modelItemsListView.Init( this.genericCafeListViewController, this, viewDescriptor, true );
            // CleanUp later removes the list view from this same views collection.
            this.modelItemsListView.Controller.Views.Add( this.modelItemsListView );

            // OnUpdateView repopulates only when the list is not valid and has a controller, which
            // Init has just supplied.
            OnUpdateView( false );

            UpdateAllNoneButtons();

            // Only the exact value "false" hides the filter bar; any other value keeps it, binds
            // it to this list view and refilters on every filter change.
            string showFilter = descriptor.GetXmlAttributeValue( "showFilterBar" );
            if ( showFilter == "false" )
            {
                HideFilterBar();
            }
            else
            {
                filterControl.Init( this.modelItemsListView );
                filterControl.FilterChanged += new EventHandler( filterControl_FilterChanged );
            }

            // These were added to mirror CafeTreeListView which has been added to this control
            this.modelItemsListView.Scrollable = true;
            this.modelItemsListView.View = System.Windows.Forms.View.Details;
            this.modelItemsListView.MultiSelect = true;

            this.modelItemsListView.SendSelectionAppEvents = false;

            // Recreates the list view's window handle after the property changes above.
            this.modelItemsListView.RecreateHandle();
        }

        protected void HideFilterBar()
        {
            // Positions are read before the filter control is removed, because the list takes over
            // from its top.
            int top = this.filterControl.Top;
            int bottom = this.modelItemsListView.Bottom;

            // With the designer layout the filter bar top is 12 and the list spans 41 to 92, so
            // offset is 29; the list moves to 12 with height 80, and the buttons move from 41 and
            // 70 to 12 and 41.
            int offset = this.modelItemsListView.Top - top;

            this.Controls.Remove( this.filterControl );

            // move the list view up into the filter bar's place
            this.modelItemsListView.Top = top;
            // Keeps the list's bottom edge fixed, so it grows by exactly the space the filter bar
            // gave up.
            this.modelItemsListView.Height = bottom - top;

            // move the all and none buttons up as well
            buttonAll.Top -= offset;
            buttonNone.Top -= offset;
        }



        /// <summary>
        /// Returning true excludes the item from the list; by default an item is excluded only when
        /// hideSystemTypes is set and it is a system type.
        /// </summary>
        protected virtual bool FilterModelItem( IModelItem modelItem )
        {
            bool result = false;

            if( this.hideSystemTypes )
            {
                result = modelItem.IsSystemType;
            }

            return result;
        }

        private void UpdateAllNoneButtons()
        {
            // The gap is measured on the first call only, and -1 marks it as not yet measured;
            // with the designer layout it is 248 - (12 + 230) = 6, and later calls reuse it after
            // the list width has changed.
            if ( -1 == this.initialListViewAllButtonDiff )
            {
                this.initialListViewAllButtonDiff = this.buttonAll.Left - this.modelItemsListView.Right;
            }

            this.buttonAll.Visible = this.modelItemsListView.CheckBoxes;
            this.buttonNone.Visible = this.modelItemsListView.CheckBoxes;

            // With check boxes the list ends that gap left of the All button (248 - 6 - 12 = 230
            // wide); without them it stretches under the hidden buttons to the All button's right
            // edge (248 + 48 - 12 = 284 wide).
            if ( this.modelItemsListView.CheckBoxes )
            {
                this.modelItemsListView.Width = this.buttonAll.Left - this.initialListViewAllButtonDiff - this.modelItemsListView.Left;
            }
            else
            {
                this.modelItemsListView.Width = this.buttonAll.Right - this.modelItemsListView.Left;
            }
        }

        public void filterControl_FilterChanged( object sender, EventArgs e )
        {
            filterControl.FilterListView();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if ( disposing )
            {
                if ( components != null )
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
		
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.modelItemsListView = new AlraVia.Cafe.Views.CafeListView();
            this.filterControl = new AlraVia.Cafe.Controls.FilterControl();
            this.buttonAll = new System.Windows.Forms.Button();
            this.buttonNone = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // modelItemsListView
            // 
            this.modelItemsListView.Active = false;
            this.modelItemsListView.ActiveView = null;
            this.modelItemsListView.AllowColumnReorder = true;
            this.modelItemsListView.AllowDrop = true;
            this.modelItemsListView.Anchor = ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
                        | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right );
            this.modelItemsListView.AutoArrange = false;
            this.modelItemsListView.CheckBoxes = true;
            this.modelItemsListView.Controller = null;
            this.modelItemsListView.Displayed = false;
            this.modelItemsListView.FullRowSelect = true;
            this.modelItemsListView.GridLines = true;
            this.modelItemsListView.HideSelection = false;
            this.modelItemsListView.InternalSortOrder = System.Windows.Forms.SortOrder.None;
            this.modelItemsListView.IsSortable = false;
            this.modelItemsListView.Location = new System.Drawing.Point( 12, 41 );
            this.modelItemsListView.MultiSelect = false;
            this.modelItemsListView.Name = "modelItemsListView";
            this.modelItemsListView.ParentView = null;
            this.modelItemsListView.ReadOnly = false;
            this.modelItemsListView.SendSelectionAppEvents = true;
            this.modelItemsListView.Size = new System.Drawing.Size( 230, 51 );
            this.modelItemsListView.TabIndex = 1;
            this.modelItemsListView.Title = null;
            this.modelItemsListView.UseCompatibleStateImageBehavior = false;
            this.modelItemsListView.Valid = false;
            this.modelItemsListView.View = System.Windows.Forms.View.Details;
            this.modelItemsListView.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler( this.SelectModelItemsPropView_ItemCheck );
            // 
            // filterControl
            // 
            this.filterControl.Anchor = ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right );
            this.filterControl.Location = new System.Drawing.Point( 12, 12 );
            this.filterControl.Name = "filterControl";
            this.filterControl.NameFilter = "";
            this.filterControl.NamespaceFilter = "";
            this.filterControl.Size = new System.Drawing.Size( 276, 23 );
            this.filterControl.TabIndex = 0;
            // 
            // buttonAll
            // 
            this.buttonAll.Anchor = ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right );
            this.buttonAll.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonAll.Location = new System.Drawing.Point( 248, 41 );
            this.buttonAll.Name = "buttonAll";
            this.buttonAll.Size = new System.Drawing.Size( 48, 23 );
            this.buttonAll.TabIndex = 2;
            this.buttonAll.Text = "&All";
            this.buttonAll.Click += new System.EventHandler( this.buttonAll_Click );
            // 
            // buttonNone
            // 
            this.buttonNone.Anchor = ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right );
            this.buttonNone.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonNone.Location = new System.Drawing.Point( 248, 70 );
            this.buttonNone.Name = "buttonNone";
            this.buttonNone.Size = new System.Drawing.Size( 48, 23 );
            this.buttonNone.TabIndex = 3;
            this.buttonNone.Text = "&None";
            this.buttonNone.Click += new System.EventHandler( this.buttonNone_Click );
            // 
            // SelectModelItemsPropView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size( 308, 104 );
            this.ClientSize = new System.Drawing.Size( 308, 104 );
            this.Controls.Add( this.buttonNone );
            this.Controls.Add( this.buttonAll );
            this.Controls.Add( this.filterControl );
            this.Controls.Add( this.modelItemsListView );
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "SelectModelItemsPropView";
            this.Load += new System.EventHandler( this.SelectModelItemsPropView_Load );
            this.Leave += new System.EventHandler( this.SelectModelItemsPropView_Leave );
            this.Closing += new System.ComponentModel.CancelEventHandler( this.SelectModelItemsPropView_Closing );
            this.ResumeLayout( false );

        }
        #endregion

        /// <summary>
        /// Acts only when Init has created a list-view controller, so base.CleanUp also runs only
        /// then; the list view is detached from the controller before both are cleaned up and
        /// unparented.
        /// </summary>
        public override void CleanUp()
        {
            if ( genericCafeListViewController != null )
            {
                genericCafeListViewController.Views.Remove( this.modelItemsListView );

                modelItemsListView.CleanUp();
                modelItemsListView.ParentView = null;

                genericCafeListViewController.CleanUp();
                genericCafeListViewController.Parent = null;

                base.CleanUp();
            }
        }

        /// <summary>
        /// Only collections of model items are accepted.
        /// </summary>
        public override bool SupportsModelItem( IModelItem modelItem )
        {
            return ( modelItem is IModelItemCollection );
        }

        protected override void OnUpdateView( bool isInitialUpdate )
        {
            // After a full repopulation InitTags records the freshly queried state, so that Leave
            // can tell which items the user changed.
            if ( !modelItemsListView.Valid && modelItemsListView.Controller != null )
            {
                modelItemsListView.UpdateView( ViewUpdateMode.Full );

                this.InitTags(); // added to init the initial checked state so that actions can be generated in response to changes
                                 // from the initial checked state.
            }

            filterControl.FilterListView();

            // Setting Checked on a Windows Forms list item raises ItemCheck, so each assignment
            // here also reaches OnHandleSelectionChange with leaving false.
            if ( this.modelItemsListView.CheckBoxes )
            {
                foreach ( CafeListViewItem i in modelItemsListView.Items )
                {
                    i.Checked = this.OnQuerySelectionState( i.Controller.ModelItem );
                }
            }
        }

        /// <summary>
        /// Default of false means no item starts checked.
        /// </summary>
        protected virtual bool OnQuerySelectionState( IModelItem modelItem )
        {
            return false;
        }

        /// <summary>
        /// Receives leaving false for each check toggle, and leaving true when Leave applies or
        /// undoes changes and when Closing selects items; the default does nothing.
        /// </summary>
        protected virtual void OnHandleSelectionChange( IModelItem modelItem, bool selected, bool leaving )
        {
        }

        /// <summary>
        /// Overrides fill the second list from the items about to be removed; validation reports
        /// them as in use and Closing selects them again.
        /// </summary>
        protected virtual void GetReferencedItems( ArrayList modelItemsToRemove, ArrayList referencedItems )
        {
        }

        /// <summary>
        /// Overrides fill the second list from the items about to be added; Leave drops those
        /// already checked or already referenced, and validation reports the rest as implicit
        /// additions.
        /// </summary>
        protected virtual void GetDependentItems( ArrayList modelItemsToAdd, ArrayList dependentItems )
        {
        }

        private void SelectModelItemsPropView_Load( object sender, EventArgs e )
        {
            this.InitTags();
        }

        /// <summary>
        /// Stores each item's initial checked state as a boxed bool in its Tag; Leave casts Tag to
        /// bool, so every item must pass through here before Leave runs.
        /// </summary>
        private void InitTags()
        {
            int num = this.modelItemsListView.Items.Count;

            for ( int i = 0; i < num; i++ )
            {
                CafeListViewItem lvi = this.modelItemsListView.Items[i] as CafeListViewItem;

                lvi.Tag = ( OnQuerySelectionState( lvi.Controller.ModelItem ) );
            }
        }

        private void SelectModelItemsPropView_Leave( object sender, EventArgs e )
        {
            // Does nothing once Closing has run, or when the list has no check boxes.
            if ( !this.isClosed && this.modelItemsListView.CheckBoxes )
            {
                // View updates are restored to their earlier value at the end, but model updates
                // stay off until Closing turns them back on.
                bool allowViewUpdates = this.AllowViewUpdates;
                this.AllowViewUpdates = false;
                this.Controller.AllowModelUpdates = false;

                // Undoes the changes applied by an earlier Leave before the lists are rebuilt, so
                // leaving the view several times never applies the same change twice.
                ResetModelChanges();

                modelItemsToAdd.Clear();
                modelItemsToRemove.Clear();

                referencedItems.Clear();
                dependentItems.Clear();

                foreach ( CafeListViewItem lvi in modelItemsListView.Children )
                {
                    IModelItem mi = lvi.Controller.ModelItem;

                    // Unchecked at start and checked now is an addition; checked at start and
                    // unchecked now is a removal; unchanged items go in neither list.
                    if ( ( false == (bool)lvi.Tag ) && ( true == lvi.Checked ) )
                    {
                        modelItemsToAdd.Add( mi );
                    }
                    else
                        if ( ( true == (bool)lvi.Tag ) && ( false == lvi.Checked ) )
                    {
                        modelItemsToRemove.Add( mi );
                    }
                }

                GetReferencedItems( modelItemsToRemove, referencedItems );

                GetDependentItems( modelItemsToAdd, dependentItems );

                // check the dependents list for items that should already be in the listview as checked
                // either means remove them from this list because the user has checked them or they are
                // in the reference list already so that these dependents are already being added.
                // do this last so the ok button dialog comes up last
                for ( int i = dependentItems.Count - 1; i >= 0; i-- )
                {
                    // The loop walks backwards so RemoveAt does not shift entries still to be
                    // visited; for dependents A and B where B is checked in the list, B is
                    // dropped, and A is dropped too if it is in referencedItems.
                    IModelItem mi = dependentItems[i] as IModelItem;

                    bool found = false;

                    foreach ( CafeListViewItem lvi in modelItemsListView.Children )
                    {
                        if ( lvi.Checked && ( mi.RuntimeId == lvi.Controller.ModelItem.RuntimeId ) )
                        {
                            dependentItems.RemoveAt( i );
                            found = true;
                        }
                    }

                    // A dependent that is not checked in the list is still dropped when it is
                    // already in referencedItems.
                    if ( !found && ( true == this.referencedItems.Contains( mi ) ) )
                    {
                        dependentItems.RemoveAt( i );
                    }
                }

                // moved here so that the ok button dialog comes up last
                PerformModelChanges();

                this.AllowViewUpdates = allowViewUpdates;
            }
        }

        /// <summary>
        /// Reverses the previous pass: earlier additions are deselected and earlier removals are
        /// reselected.
        /// </summary>
        private void ResetModelChanges()
        {
            foreach ( IModelItem mi in modelItemsToAdd )
            {
                OnHandleSelectionChange( mi, false, true );
            }

            foreach ( IModelItem mi in modelItemsToRemove )
            {
                OnHandleSelectionChange( mi, true, true );
            }
        }

        /// <summary>
        /// Applies the current pass, the mirror image of ResetModelChanges.
        /// </summary>
        private void PerformModelChanges()
        {
            foreach ( IModelItem mi in modelItemsToAdd )
            {
                OnHandleSelectionChange( mi, true, true );
            }

            foreach ( IModelItem mi in modelItemsToRemove )
            {
                OnHandleSelectionChange( mi, false, true );
            }
        }

        /// <summary>
        /// Referenced items become information-level in-use constraints whose removal is ignored,
        /// and dependents become warning-level implicit additions. A non-empty message gives a
        /// ViewResult that asks whether to continue and sets a user error type; otherwise the
        /// result is null.
        /// </summary>
        protected override ViewResult OnValidateViewAfterUpdateModelItemCollection()
        {
            ViewResult vr = null;
            string message = "";

            string displayId = "";
            // For an EditContextController the label comes from its own model item, otherwise from
            // that item's parent.
            if ( this.Controller is EditContextController )
            {
                displayId = this.Controller.ModelItem.DisplayIdentifier;
            }
            else
            {
                displayId = this.Controller.ModelItem.ParentItem.DisplayIdentifier;
            }

            ArrayList constraints = new ArrayList();

            foreach ( IModelItem mi in referencedItems )
            {
                ModelItemConstraint mic = new ModelItemConstraint( mi, displayId, ModelItemConstraint.Reason.inUse, ModelItemConstraint.Action.ignoreRemove, ModelItemConstraint.Severity.info );
                constraints.Add( mic );
            }

            foreach ( IModelItem mi in dependentItems )
            {
                ModelItemConstraint mic = new ModelItemConstraint( mi, displayId, ModelItemConstraint.Reason.dependant, ModelItemConstraint.Action.implicitAdd, ModelItemConstraint.Severity.warning );
                constraints.Add( mic );
            }

            if ( constraints.Count > 0 )
            {
                message = ModelItemConstraint.MessageText( constraints );
            }

            if ( message != "" )
            {
                this.ValidateErrorType = ValidateErrorType.User;

                vr = new ViewResult( message );
                vr.ShowDoYouWantToContinueMessage = true;
            }
            else
            {
                this.ValidateErrorType = ValidateErrorType.None;
            }

            return vr;
        }

        /// <summary>
        /// Selects every referenced and dependent item, turns back on the model updates that Leave
        /// turned off, and sets isClosed so a later Leave recomputes nothing.
        /// </summary>
        private void SelectModelItemsPropView_Closing( object sender, System.ComponentModel.CancelEventArgs e )
        {
            foreach ( IModelItem mi in referencedItems )
            {
                this.OnHandleSelectionChange( mi, true, true );
            }

            foreach ( IModelItem mi in dependentItems )
            {
                this.OnHandleSelectionChange( mi, true, true );
            }

            Controller.AllowModelUpdates = true;

            this.modelItemsListView.SaveLayout();

            this.isClosed = true;
        }

        private void SelectModelItemsPropView_ItemCheck( object sender, ItemCheckEventArgs e )
        {
            CafeListViewItem lvi = modelItemsListView.Items[e.Index] as CafeListViewItem;

            // NewValue is the state being applied; Indeterminate counts as not selected.
            this.OnHandleSelectionChange( lvi.Controller.ModelItem, ( e.NewValue == CheckState.Checked ), false );
        }

        private void buttonAll_Click( object sender, System.EventArgs e )
        {
            // Each assignment passes through the ItemCheck handler, so every item's change is
            // forwarded one by one.
            if ( this.modelItemsListView.CheckBoxes )
            {
                foreach ( CafeListViewItem lvi in modelItemsListView.Items )
                {
                    lvi.Checked = true;
                }
            }
        }

        private void buttonNone_Click( object sender, System.EventArgs e )
        {
            if ( this.modelItemsListView.CheckBoxes )
            {
                foreach ( CafeListViewItem lvi in modelItemsListView.Items )
                {
                    lvi.Checked = false;
                }
            }
        }

        protected GenericCafeListViewController genericCafeListViewController;
        protected CafeListView modelItemsListView;
        private AlraVia.Cafe.Controls.FilterControl filterControl = new AlraVia.Cafe.Controls.FilterControl();

        /// <summary>
        /// Set by Closing and checked by Leave.
        /// </summary>
        private bool isClosed; // used to track when the listview wants to steal away control at the last moment to force a misleading message
        /// <summary>
        /// Filled on Leave by the two Get hooks, then read by validation and Closing.
        /// </summary>
        private ArrayList referencedItems = new ArrayList();
        private ArrayList dependentItems = new ArrayList();
        /// <summary>
        /// Additions and removals from the latest Leave, kept so the next Leave can undo them
        /// first.
        /// </summary>
        private ArrayList modelItemsToAdd = new ArrayList();
        private ArrayList modelItemsToRemove = new ArrayList();

        /// <summary>
        /// Pixel gap between the list and the All button; -1 until UpdateAllNoneButtons first
        /// measures it.
        /// </summary>
        private int initialListViewAllButtonDiff = -1;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.Button buttonAll;
        private System.Windows.Forms.Button buttonNone;
        private bool hideSystemTypes;
    }
}
