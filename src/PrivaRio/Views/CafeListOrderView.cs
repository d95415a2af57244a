using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Drawing.Drawing2D;
using System.Data;
using System.Windows.Forms;

using AlraVia.Cafe.Config;
using AlraVia.Cafe.Controllers;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Commands;
using AlraVia.Cafe.Events;
using System.Resources;
using AlraVia.Cafe.Forms;

namespace AlraVia.Cafe.Views
{
	/// <summary>
	/// Summary description for CafeListOrderView.
	/// </summary>
	public class CafeListOrderView : CafeListViewEx
	{
		private Panel panelRight;
		private Splitter splitter1;
		private Panel panelLeft;
		private Button buttonUp;
		private Button buttonDown;
		private System.Windows.Forms.ToolTip toolTip;
		private Button buttonTop;
		private Button buttonBottom;

		/// <summary>
		/// If true, the user may change the order of the items in the CafeListView
		/// </summary>
		private bool navigationButtonsEnabled = true;

		/// <summary>
		/// If true, the navigation buttons act on multiple selected items;
		/// otherwise only a single selected item can be moved.
		/// </summary>
		private bool supportMultiSelect = true;

		public CafeListOrderView()
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="controller"></param>
		/// <param name="parent"></param>
		/// <param name="descriptor"></param>
		public CafeListOrderView(IController controller, IView parent, ViewDescriptor descriptor) :
			base(controller, parent, descriptor)
		{
		}


		/// <summary>
		/// Initialize the view.
		/// </summary>
		/// <param name="controller"></param>
		/// <param name="parent"></param>
		/// <param name="descriptor"></param>
		public override void Init(IController controller, IView parent, ViewDescriptor descriptor)
		{
			base.Init(controller, parent, descriptor);

			// move the cafelistview panel to show the buttons
			cafeListView.Dock = DockStyle.Fill;
			// The list view is moved into the left panel and fills it, so the docked right panel
			// holds the buttons beside it.
			panelLeft.Controls.AddRange(new Control[] {cafeListView});

			// set the header style to nonclickable
			CafeListView.HeaderStyle = ColumnHeaderStyle.Nonclickable;

			// set the visibility
			this.panelRight.Visible = descriptor.HasChangeOrderBar;
			// The descriptor only controls whether the order bar is shown. The buttons start
			// disabled until the view is updated.
			this.splitter1.Visible = descriptor.HasChangeOrderBar;
			this.buttonBottom.Visible = descriptor.HasChangeOrderBar;
			this.buttonDown.Visible = descriptor.HasChangeOrderBar;
			this.buttonTop.Visible = descriptor.HasChangeOrderBar;
			this.buttonUp.Visible = descriptor.HasChangeOrderBar;
			
			//disable all buttons till there are sufficient items loaded in the list
			buttonBottom.Enabled = false;
			buttonDown.Enabled = false;
			buttonTop.Enabled = false;
			buttonUp.Enabled = false;
			
			//attach event listener
			CafeListView.SelectedIndexChanged+= new EventHandler(cafeListView_SelectedIndexChanged);

			// set tooltip values
			toolTip.AutoPopDelay = 5000;
			toolTip.InitialDelay = 1000;
			toolTip.ReshowDelay = 500;
			toolTip.ShowAlways = true;

			// set tooltips on all buttons
			toolTip.SetToolTip(this.buttonTop, IXCafe.GetString("CafeListOrderView.MoveTop"));
			toolTip.SetToolTip(this.buttonUp, IXCafe.GetString("CafeListOrderView.MoveUp"));
			toolTip.SetToolTip(this.buttonDown, IXCafe.GetString("CafeListOrderView.MoveDown"));
			toolTip.SetToolTip(this.buttonBottom, IXCafe.GetString("CafeListOrderView.MoveBottom"));

			// This runs after the selection handler is attached, so the first sort also sets the
			// button states.
			UpdateView(ViewUpdateMode.Full);
		}

		/// <summary>
		/// Initialize the components for this view.
		/// </summary>
		protected override void InitializeComponent()
		{
			base.InitializeComponent();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CafeListOrderView));
			this.panelRight = new System.Windows.Forms.Panel();
			this.buttonBottom = new System.Windows.Forms.Button();
			this.buttonTop = new System.Windows.Forms.Button();
			this.buttonDown = new System.Windows.Forms.Button();
			this.buttonUp = new System.Windows.Forms.Button();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.panelLeft = new System.Windows.Forms.Panel();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.panelRight.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelRight
			// 
			this.panelRight.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.buttonBottom,
																					 this.buttonTop,
																					 this.buttonDown,
																					 this.buttonUp});
			this.panelRight.Dock = System.Windows.Forms.DockStyle.Right;
			this.panelRight.Location = new System.Drawing.Point(408, 0);
			this.panelRight.Name = "panelRight";
			this.panelRight.Size = new System.Drawing.Size(40, 318);
			this.panelRight.TabIndex = 0;
			// 
			// buttonBottom
			// 
			this.buttonBottom.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.buttonBottom.Image = ((System.Drawing.Image)(resources.GetObject("buttonBottom.Image")));
			this.buttonBottom.Location = new System.Drawing.Point(8, 104);
			this.buttonBottom.Name = "buttonBottom";
			this.buttonBottom.Size = new System.Drawing.Size(24, 24);
			this.buttonBottom.TabIndex = 3;
			this.buttonBottom.TabStop = false;
			this.buttonBottom.Click += new System.EventHandler(this.buttonBottom_Click);
			// 
			// buttonTop
			// 
			this.buttonTop.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.buttonTop.Image = ((System.Drawing.Image)(resources.GetObject("buttonTop.Image")));
			this.buttonTop.Location = new System.Drawing.Point(8, 8);
			this.buttonTop.Name = "buttonTop";
			this.buttonTop.Size = new System.Drawing.Size(24, 24);
			this.buttonTop.TabIndex = 2;
			this.buttonTop.TabStop = false;
			this.buttonTop.Click += new System.EventHandler(this.buttonTop_Click);
			// 
			// buttonDown
			// 
			this.buttonDown.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.buttonDown.Image = ((System.Drawing.Image)(resources.GetObject("buttonDown.Image")));
			this.buttonDown.Location = new System.Drawing.Point(8, 72);
			this.buttonDown.Name = "buttonDown";
			this.buttonDown.Size = new System.Drawing.Size(24, 24);
			this.buttonDown.TabIndex = 1;
			this.buttonDown.TabStop = false;
			this.buttonDown.Click += new System.EventHandler(this.buttonDown_Click);
			// 
			// buttonUp
			// 
			this.buttonUp.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.buttonUp.Image = ((System.Drawing.Image)(resources.GetObject("buttonUp.Image")));
			this.buttonUp.Location = new System.Drawing.Point(8, 40);
			this.buttonUp.Name = "buttonUp";
			this.buttonUp.Size = new System.Drawing.Size(24, 24);
			this.buttonUp.TabIndex = 0;
			this.buttonUp.TabStop = false;
			this.buttonUp.Click += new System.EventHandler(this.buttonUp_Click);
			// 
			// splitter1
			// 
			this.splitter1.Dock = System.Windows.Forms.DockStyle.Right;
			this.splitter1.Enabled = false;
			this.splitter1.Location = new System.Drawing.Point(405, 0);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(3, 318);
			this.splitter1.TabIndex = 1;
			this.splitter1.TabStop = false;
			// 
			// panelLeft
			// 
			this.panelLeft.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelLeft.Name = "panelLeft";
			this.panelLeft.Size = new System.Drawing.Size(405, 318);
			this.panelLeft.TabIndex = 2;
			// 
			// CafeListOrderView
			// 
			this.ClientSize = new System.Drawing.Size(448, 318);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.panelLeft,
																		  this.splitter1,
																		  this.panelRight});
			this.Name = "CafeListOrderView";
			this.Text = "CafeListOrderView";
			this.panelRight.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Sorting is never desired in the case of this view.
		/// </summary>
		public override bool IsSortable
		{
			get
			{
				// Column sorting would override the stored order, so this view never allows it.
				return false;
			}
		}

		/// <summary>
		/// Update the view.
		/// </summary>
		/// <param name="updateMode"></param>
		public override void UpdateView(ViewUpdateMode updateMode)
		{
			base.UpdateView(updateMode);

			// sort the list in the order of the model item collection
			cafeListView.IsSortable = true;
			// Items are ordered by their position in the controller's model item collection, not
			// by any column text. Sorting on the list view is switched on only around this one
			// Sort call and then switched off again.
			cafeListView.ListViewItemSorter = new CafeListOrderViewItemComparer(cafeListView);
			cafeListView.InternalSortOrder = SortOrder.Ascending;
			cafeListView.Sort();
			cafeListView.IsSortable = false;
			
			if(Controller != null)
			{
				//In a read-only case, navigationButtons should SHOW but always be
				//in a GRAYED OUT state, even if the listbox itself is in a sortable state
				NavigationButtonsEnabled = !Controller.ReadOnly;
			}
		}

		/// <summary>
		/// If true, the user may change the order of the items in the CafeListView (the Ctreate Location
		/// tab is one example)
		/// </summary>
		public bool NavigationButtonsEnabled
		{
			get
			{
				return navigationButtonsEnabled;
			}
			set
			{
				navigationButtonsEnabled = value;
				UpdateNavigationButtons();
			}
		}

			/// <summary>
			/// update navigation buttons based on the ListBox
			/// </summary>
			private void UpdateNavigationButtons()
			{
				// When navigation is disabled, all four buttons stay off whatever the selection.
				if(!navigationButtonsEnabled)
				{
					buttonBottom.Enabled = false;
					buttonDown.Enabled = false;
					buttonTop.Enabled = false;
					buttonUp.Enabled = false;
					return;
				}

				if (supportMultiSelect)
				{
					UpdateNavigationButtonsForMultiSelect();
				}
				else
				{
					UpdateNavigationButtonsForSingleSelect();
				}
			}

			private void UpdateNavigationButtonsForSingleSelect()
			{
				// Single-select mode needs at least two rows and exactly one selected row.
				if(cafeListView.Items.Count > 1 && cafeListView.SelectedIndices.Count == 1)
				{
					int SelectedIndex = cafeListView.SelectedIndices[0];
					if(SelectedIndex == 0)
					{
						//up and top buttons would be disabled
						buttonBottom.Enabled = true;
						buttonDown.Enabled = true;
						buttonTop.Enabled = false;
						buttonUp.Enabled = false;
					}
					else if(SelectedIndex == cafeListView.Items.Count-1)
					{
						//bottom and down buttons will be  disabled
						buttonBottom.Enabled = false;
						buttonDown.Enabled = false;
						buttonTop.Enabled = true;
						buttonUp.Enabled = true;
					}
					else
					{
						//enable all - somewhere in middle
						buttonBottom.Enabled = true;
						buttonDown.Enabled = true;
						buttonTop.Enabled = true;
						buttonUp.Enabled = true;
					}
				}
				else
				{
					//disable all buttons
					buttonBottom.Enabled = false;
					buttonDown.Enabled = false;
					buttonTop.Enabled = false;
					buttonUp.Enabled = false;
				}	
			}

			private void UpdateNavigationButtonsForMultiSelect()
			{
				// A move is only possible when at least one row is selected and at least one row
				// is left unselected. Selecting every row disables all buttons.
				if(cafeListView.SelectedIndices.Count > 0 && cafeListView.Items.Count > cafeListView.SelectedIndices.Count)
				{
					int smallestIndex = GetSmallestSelectedIndex();
					int largestIndex = GetLargestSelectedIndex();

					// A selection that reaches both the first and the last row disables every
					// button, even when there are unselected rows between the selected ones.
					if (smallestIndex == 0 && largestIndex == cafeListView.Items.Count-1)
					{
						//disable all buttons (some items are selected, but
						//all items can't be moved either down or up.
						buttonBottom.Enabled = false;
						buttonDown.Enabled = false;
						buttonTop.Enabled = false;
						buttonUp.Enabled = false;
					}
					else if (smallestIndex == 0 && largestIndex < cafeListView.Items.Count-1)
					{
						//up and top buttons would be disabled
						buttonBottom.Enabled = true;
						buttonDown.Enabled = true;
						buttonTop.Enabled = false;
						buttonUp.Enabled = false;
					}
					else if (smallestIndex > 0 && largestIndex == cafeListView.Items.Count-1)
					{
						//bottom and down buttons will be  disabled
						buttonBottom.Enabled = false;
						buttonDown.Enabled = false;
						buttonTop.Enabled = true;
						buttonUp.Enabled = true;
					}
					else
					{
						//enable all - somewhere in middle
						buttonBottom.Enabled = true;
						buttonDown.Enabled = true;
						buttonTop.Enabled = true;
						buttonUp.Enabled = true;
					}
				}
				else
				{
					//disable all buttons
					buttonBottom.Enabled = false;
					buttonDown.Enabled = false;
					buttonTop.Enabled = false;
					buttonUp.Enabled = false;
				}
			}

		    private int GetSmallestSelectedIndex()
		    {
				// -1 means no row is selected; callers only use the result when at least one is.
				int smallestIndex = -1;
				for (int i=0;i<cafeListView.SelectedIndices.Count;i++)
				{
					if (smallestIndex == -1 || smallestIndex > cafeListView.SelectedIndices[i])
					{
						smallestIndex = cafeListView.SelectedIndices[i];
					}
				}

				return smallestIndex;
		    }

			private int GetLargestSelectedIndex()
			{
				int largestIndex = -1;
				for (int i=0;i<cafeListView.SelectedIndices.Count;i++)
				{
					if (largestIndex == -1 || largestIndex < cafeListView.SelectedIndices[i])
					{
						largestIndex = cafeListView.SelectedIndices[i];
					}
				}

				return largestIndex;
			}

		private void cafeListView_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateNavigationButtons();
		}

			#region event handlers for moving of panels

			/// <summary>
			/// Button UP clicked.  Moves one panel UP.
			/// </summary>
			/// <param name="sender"></param>
			/// <param name="e"></param>
			private void buttonUp_Click(object sender, EventArgs e)
			{
				if (cafeListView.SelectedIndices.Count == 1)
				{
					// get target index (item above this one in list!
					int newUIIndex = cafeListView.SelectedIndices[0];
					// The Up button is disabled at row 0, so the row above (newUIIndex-1) always
					// exists here.
					CafeListViewItem targetUIItem = cafeListView.Items[newUIIndex-1] as CafeListViewItem;

					// get index for target item in ModelItem list
					int newIndex = Controller.ModelItemCollection.IndexOf(targetUIItem.Controller.ModelItem);
					// Model and list positions are passed separately because a row's index in the
					// list view need not equal its index in the model collection. The item takes
					// the model index of the row above it.
					PerformSingleModelItemMove(newIndex, newUIIndex, newUIIndex - 1);
				}
				else if (cafeListView.SelectedIndices.Count > 1)
				{
					PerformMultipleModelItemMove(ModelItemMoveDirection.Up, 1);
				}

				// Button states are recomputed for the item's new position, since a move can bring
				// it to the first or last row.
				cafeListView_SelectedIndexChanged(this, new EventArgs());
			}

			/// <summary>
			/// Button DOWN clicked. Moves one item DOWN.
			/// </summary>
			/// <param name="sender"></param>
			/// <param name="e"></param>
			private void buttonDown_Click(object sender, EventArgs e)
			{
				if (cafeListView.SelectedIndices.Count == 1)
				{
					// get target index (item below this one in list!)
					CafeListViewItem targetUIItem = cafeListView.Items[cafeListView.SelectedIndices[0] + 1] as CafeListViewItem;

					// get index for target item in ModelItem list
					int targetIndex = cafeListView.SelectedIndices[0];
					// targetIndex is the selected row's list index; the model index comes from the
					// row below it.
					int newIndex = Controller.ModelItemCollection.IndexOf(targetUIItem.Controller.ModelItem);
					PerformSingleModelItemMove(newIndex, targetIndex, targetIndex + 1);
				}
				else if (cafeListView.SelectedIndices.Count > 1)
				{
					PerformMultipleModelItemMove(ModelItemMoveDirection.Down, 1);
				}

				cafeListView_SelectedIndexChanged(this, new EventArgs());
			}

			/// <summary>
			/// Button TOP clicked.  Moves the panel to the TOP of the panels.
			/// </summary>
			/// <param name="sender"></param>
			/// <param name="e"></param>
			private void buttonTop_Click(object sender, EventArgs e)
			{
				if(cafeListView.SelectedIndices.Count == 1)
				{
					// Top uses model index 0 and list row 0; Bottom uses the last model index and
					// the last list row.
					PerformSingleModelItemMove(0, cafeListView.SelectedIndices[0], 0);
				}
				else if (cafeListView.SelectedIndices.Count > 1)
				{
					PerformMultipleModelItemMove(ModelItemMoveDirection.Top, -1);
				}

				cafeListView_SelectedIndexChanged(this, new EventArgs());
			}

			/// <summary>
			/// Button BOTTOM clicked.  Moves the panel to the bottom of the panels.
			/// </summary>
			/// <param name="sender"></param>
			/// <param name="e"></param>
			private void buttonBottom_Click(object sender, EventArgs e)
			{
				if(cafeListView.SelectedIndices.Count == 1)
				{
					PerformSingleModelItemMove(Controller.ModelItemCollection.Count-1, cafeListView.SelectedIndices[0], cafeListView.Items.Count-1);
				}
				else if (cafeListView.SelectedIndices.Count > 1)
				{
					PerformMultipleModelItemMove(ModelItemMoveDirection.Bottom, -1);
				}

				cafeListView_SelectedIndexChanged(this, new EventArgs());
			}

			private void PerformSingleModelItemMove(int newIndex, int oldUIIndex, int newUIIndex)
		    {
				// get the selected item from the collection
				CafeListViewItem item = cafeListView.SelectedItems[0] as CafeListViewItem;
				MoveModelItemCommand cmd = new MoveModelItemCommand(Controller, Controller.ModelItemCollection, item.Controller.ModelItem, newIndex, oldUIIndex, newUIIndex);
				ExecuteMoveCommand(cmd);
				// Only controllers that are AbstractController get their working copy refreshed
				// after the move.
				AbstractController widget = item.Controller as AbstractController;
				if (widget != null)
				{
					widget.UpdateWorkingCopy();
				}
			}

		    private void PerformMultipleModelItemMove(ModelItemMoveDirection position, int indexMove)
		    {
				// create composite command
				CommandCollection cmdCollection = new CommandCollection();

				if (position == ModelItemMoveDirection.Top)
				{
					int newIndex = 0;
					for (int i=0;i<cafeListView.SelectedItems.Count;i++)
					{
						CafeListViewItem item = cafeListView.SelectedItems[i] as CafeListViewItem;
						// SelectedItems[i] and SelectedIndices[i] are expected to name the same
						// row. Example: rows 2 and 5 selected give model indices 0 and 1 and list
						// rows 0 and 1, so their relative order is kept.
						cmdCollection.Add(new MoveModelItemCommand(Controller, Controller.ModelItemCollection, item.Controller.ModelItem, newIndex++, cafeListView.SelectedIndices[i], i));
					}
				}
				else if (position == ModelItemMoveDirection.Up)
				{
					for (int i=0;i<cafeListView.SelectedItems.Count;i++)
					{
						int newUIIndex = cafeListView.SelectedIndices[i];
						CafeListViewItem item = cafeListView.Items[newUIIndex] as CafeListViewItem;
						CafeListViewItem targetUIItem = cafeListView.Items[newUIIndex-1] as CafeListViewItem;
						int newIndex = Controller.ModelItemCollection.IndexOf(targetUIItem.Controller.ModelItem);
						cmdCollection.Add(new MoveModelItemCommand(Controller, Controller.ModelItemCollection, item.Controller.ModelItem, newIndex, newUIIndex, newUIIndex - 1));
					}
				}
				else if(position == ModelItemMoveDirection.Bottom)
				{
					int newIndex = Controller.ModelItemCollection.Count -1;
					int newUIIndex = cafeListView.Items.Count -1;
					// Walks the selection from the last row back, filling the end slots downward.
					// Example: 6 rows with rows 1 and 3 selected puts row 3 at 5 and row 1 at 4.
					for (int i=cafeListView.SelectedItems.Count-1;i>=0;i--)
					{
						CafeListViewItem item = cafeListView.SelectedItems[i] as CafeListViewItem;
						cmdCollection.Add(new MoveModelItemCommand(Controller, Controller.ModelItemCollection, item.Controller.ModelItem, newIndex--, cafeListView.SelectedIndices[i], newUIIndex--));
					}
				}
				else if (position == ModelItemMoveDirection.Down)
				{
					// The selection is walked bottom-up, mirroring Up, which walks top-down. Every
					// target model index is read before any command runs.
					for (int i=cafeListView.SelectedItems.Count-1;i>=0;i--)
					{
						int newUIIndex = cafeListView.SelectedIndices[i];
						CafeListViewItem item = cafeListView.Items[newUIIndex] as CafeListViewItem;
						CafeListViewItem targetUIItem = cafeListView.Items[newUIIndex+1] as CafeListViewItem;
						int newIndex = Controller.ModelItemCollection.IndexOf(targetUIItem.Controller.ModelItem);
						cmdCollection.Add(new MoveModelItemCommand(Controller, Controller.ModelItemCollection, item.Controller.ModelItem, newIndex, cafeListView.SelectedIndices[i], cafeListView.SelectedIndices[i]+1));
					}
				}

				// execute command
                IController controller = Controller;
                // For a generic list controller, the composite command runs under the nearest
                // EditContextController parent when there is one, and otherwise under this view's
                // controller.
                if (controller is GenericCafeListViewController)
                {
                    EditContextController parentController = Hierarchy.GetParentOfType(Controller, typeof(EditContextController)) as EditContextController;
                    if (parentController != null)
                        controller = parentController;
                }
				ExecuteMoveCommand(new CompositeCommand(controller, cmdCollection));

				// get selected item from the collection
				foreach (CafeListViewItem item in cafeListView.SelectedItems)
				{
					AbstractController widget = item.Controller as AbstractController;
					if (widget != null)
					{
						widget.UpdateWorkingCopy();
					}
				}
			}

		private void ExecuteMoveCommand(ICommand cmd)
		{
			// Inside a modal form the command runs at once; otherwise it is passed to the
			// controller as a CommandEvent.
			if (cafeListView.HasModalParentForm())
			{
				cmd.Execute();
			}
			else
			{
				Controller.ProcessAppEvent(new CommandEvent(this, cmd));
			}
		}

			#endregion

		#region Private Helper Classes

		internal class CafeListOrderViewItemComparer : IComparer
		{
			CafeListView cafeListView;

			public CafeListOrderViewItemComparer(CafeListView cafeListView)
			{
				this.cafeListView = cafeListView;
			}

			public int Compare(object obj1, object obj2)
			{
				// With no sort order set the comparer keeps every pair equal, so UpdateView sets
				// Ascending before sorting.
				if (cafeListView.InternalSortOrder == SortOrder.None)
					return 0;

				CafeListViewItem item1 = (CafeListViewItem) obj1;
				CafeListViewItem item2 = (CafeListViewItem) obj2;

				if (item1 != null && item2 != null)
				{
					// sort by modelitem collection
					IModelItem modelItem1 = item1.Controller.ModelItem;
					IModelItem modelItem2 = item2.Controller.ModelItem;
					IModelItemCollection coll = cafeListView.Controller.ModelItemCollection;

					// Distinct items never compare equal. An item whose index is not greater than
					// the other's sorts first, so equal indices give -1.
					if (coll.IndexOf(modelItem1) > coll.IndexOf(modelItem2))
						return 1;
					else
						return -1;
				}
				return 0;
			}
		}

		#endregion

	}
}
