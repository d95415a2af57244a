/*
 * Shows a list of ParametrizeItem objects as an options dialog: each item gets a large toolbar
 * button, and clicking one highlights it and shows that item's ParametrizeObject in panel1. The
 * constructor builds the buttons from items, seeds panel1 with a PropertyGrid, then calls the
 * click handler once itself. The handler finds items by tool Key and passes them to
 * ShowParameters, which swaps the panel between a docked UserControl and one reused PropertyGrid.
 * RunDialogNodeTextDrawFilter is a separate tree draw filter that trims long node captions until
 * they fit their text area.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinTree;

namespace DrabeTix.Runtime.Design
{
	public class VisualDesignerPropertiesDialog : System.Windows.Forms.Form
	{		
		private System.Windows.Forms.TreeView treeView1;
		private System.Windows.Forms.Button btnClose;		
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.ImageList imageList1;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsManager ultraToolbarsManager1;
		private System.ComponentModel.IContainer components;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Left;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Right;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Top;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Bottom;

		/// <summary>
		/// Read again on every tool click, so later changes to this list change which item a click
		/// shows, but the buttons are built only once, in the constructor.
		/// </summary>
		private List<ParametrizeItem> items;

		/// <summary>
		/// Builds one toolbar button per item; clicking a button shows that item's
		/// ParametrizeObject in panel1, as a UserControl or in a PropertyGrid.
		/// </summary>
		public VisualDesignerPropertiesDialog(List<ParametrizeItem> items)
		{
			// Checked before InitializeComponent, so a null list creates no controls.
			if(items == null)
			{
				throw new ArgumentNullException("items");
			}

			InitializeComponent();

			this.items = items;
			// Must run before the simulated click below, which opens the first item's button at
			// Tools[0]. An empty list leaves no tool at that index.
			RefreshToolbar();

			// Starts panel1 with a PropertyGrid so the first non-UserControl page reuses it.
			PropertyGrid grid = new PropertyGrid();
			panel1.Controls.Clear();
			panel1.Controls.Add(grid);			
			grid.Dock = DockStyle.Fill;

			// Selects and shows the first page on open. The handler never reads sender, so null is
			// fine.
			ultraToolbarsManager1_ToolClick(null, new Infragistics.Win.UltraWinToolbars.ToolClickEventArgs(ultraToolbarsManager1.Toolbars[0].Tools[0], null));
		}

		private void RefreshToolbar()
		{
			// This is the UltraToolbar1 created in InitializeComponent; it is the only toolbar the
			// manager holds.
			Infragistics.Win.UltraWinToolbars.UltraToolbar toolbar = ultraToolbarsManager1.Toolbars[0];
			// Only the toolbar is cleared; the designer's tools stay in the manager's Tools
			// collection.
			toolbar.Tools.Clear();

			foreach(ParametrizeItem item in items)
			{
				// Key names the tool here and is what the click handler matches, so each item
				// needs its own Key.
				Infragistics.Win.UltraWinToolbars.ToolBase tool = new Infragistics.Win.UltraWinToolbars.ButtonTool(item.Key);
				// The tool must be registered with the manager before AddTool can place it by key.
				ultraToolbarsManager1.Tools.Add(tool);
				toolbar.Tools.AddTool(item.Key);
				// The caption comes from Group while matching uses Key, so two buttons can show
				// the same caption and still open different items.
				tool.SharedProps.Caption = item.Group;
				tool.SharedProps.AppearancesLarge.Appearance.Image = item.Image;				
				tool.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
				tool.Tag = item;
			}
		}
		
		/// <summary>
		/// components owns imageList1 and ultraToolbarsManager1, which were both created with it;
		/// the form's child controls are disposed by base.Dispose.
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
		
		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VisualDesignerPropertiesDialog));
			Infragistics.Win.Appearance appearance19 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.UltraToolbar ultraToolbar1 = new Infragistics.Win.UltraWinToolbars.UltraToolbar("UltraToolbar1");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool6 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool1");
			Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool5 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool1");
			Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool2 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool2");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool3 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool3");
			Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool4 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ButtonTool4");
			this.treeView1 = new System.Windows.Forms.TreeView();
			this.btnClose = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this._VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this.ultraToolbarsManager1 = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
			this._VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this._VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this._VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager1)).BeginInit();
			this.SuspendLayout();
			// 
			// treeView1
			// 
			this.treeView1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
			this.treeView1.HideSelection = false;
			this.treeView1.Location = new System.Drawing.Point(111, 158);
			this.treeView1.Name = "treeView1";
			this.treeView1.Size = new System.Drawing.Size(59, 90);
			this.treeView1.TabIndex = 0;
			// 
			// btnClose
			// 
			this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Location = new System.Drawing.Point(465, 360);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(75, 23);
			this.btnClose.TabIndex = 2;
			this.btnClose.Text = "&Close";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.panel1.Location = new System.Drawing.Point(12, 91);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(528, 263);
			this.panel1.TabIndex = 3;
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "delete.png");
			this.imageList1.Images.SetKeyName(1, "desktop.png");
			this.imageList1.Images.SetKeyName(2, "disk_blue.png");
			this.imageList1.Images.SetKeyName(3, "disk_blue_error.png");
			this.imageList1.Images.SetKeyName(4, "disk_blue_information.png");
			this.imageList1.Images.SetKeyName(5, "disk_blue_ok.png");
			// 
			// _VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Left
			// 
			this._VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Left.BackColor = System.Drawing.Color.FromArgb(((System.Int32)(((System.Byte)(158)))), ((System.Int32)(((System.Byte)(190)))), ((System.Int32)(((System.Byte)(245)))));
			this._VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
			this._VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.Color.White;
			this._VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 56);
			this._VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Left.Name = "_VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Left";
			this._VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(0, 339);
			this._VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Left.ToolbarsManager = this.ultraToolbarsManager1;
			// 
			// ultraToolbarsManager1
			// 
			this.ultraToolbarsManager1.AlwaysShowMenusExpanded = Infragistics.Win.DefaultableBoolean.False;
			appearance19.BackColor = System.Drawing.SystemColors.InactiveCaption;
			appearance19.BackColor2 = System.Drawing.SystemColors.Desktop;
			appearance19.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
			appearance19.ForeColor = System.Drawing.Color.White;
			this.ultraToolbarsManager1.Appearance = appearance19;
			this.ultraToolbarsManager1.DesignerFlags = 1;
			this.ultraToolbarsManager1.DockWithinContainer = this;
			this.ultraToolbarsManager1.DockWithinContainerBaseType = typeof(System.Windows.Forms.Form);
			this.ultraToolbarsManager1.ImageSizeLarge = new System.Drawing.Size(48, 48);
			this.ultraToolbarsManager1.LockToolbars = true;
			this.ultraToolbarsManager1.ShowFullMenusDelay = 500;
			this.ultraToolbarsManager1.Style = Infragistics.Win.UltraWinToolbars.ToolbarStyle.OfficeXP;
			ultraToolbar1.DockedColumn = 0;
			ultraToolbar1.DockedRow = 0;
			ultraToolbar1.IsMainMenuBar = true;
			buttonTool6.InstanceProps.RecentlyUsed = false;
			ultraToolbar1.NonInheritedTools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
                                                                                                          buttonTool6});
			ultraToolbar1.Settings.AllowCustomize = Infragistics.Win.DefaultableBoolean.False;
			ultraToolbar1.Settings.AllowFloating = Infragistics.Win.DefaultableBoolean.False;
			ultraToolbar1.Settings.FillEntireRow = Infragistics.Win.DefaultableBoolean.True;
			appearance4.ForeColor = System.Drawing.Color.White;
			appearance4.TextHAlignAsString = "Center";
			appearance4.TextVAlignAsString = "Bottom";
			ultraToolbar1.Settings.ToolAppearance = appearance4;
			ultraToolbar1.Settings.ToolDisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.TextOnlyAlways;
			ultraToolbar1.Settings.ToolOrientation = Infragistics.Win.UltraWinToolbars.ToolOrientation.Vertical;
			ultraToolbar1.Settings.UseLargeImages = Infragistics.Win.DefaultableBoolean.True;
			ultraToolbar1.ShowInToolbarList = false;
			ultraToolbar1.Text = "UltraToolbar1";
			this.ultraToolbarsManager1.Toolbars.AddRange(new Infragistics.Win.UltraWinToolbars.UltraToolbar[] {
                                                                                                                  ultraToolbar1});
			appearance2.TextHAlignAsString = "Center";
			appearance2.TextVAlignAsString = "Bottom";
			this.ultraToolbarsManager1.ToolbarSettings.Appearance = appearance2;
			this.ultraToolbarsManager1.ToolbarSettings.CaptionPlacement = Infragistics.Win.TextPlacement.BelowImage;
			this.ultraToolbarsManager1.ToolbarSettings.FillEntireRow = Infragistics.Win.DefaultableBoolean.True;
			appearance3.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
			appearance3.BackColor2 = System.Drawing.SystemColors.InactiveCaption;
			appearance3.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
			this.ultraToolbarsManager1.ToolbarSettings.HotTrackAppearance = appearance3;
			appearance1.TextHAlignAsString = "Center";
			appearance1.TextVAlignAsString = "Bottom";
			this.ultraToolbarsManager1.ToolbarSettings.ToolAppearance = appearance1;
			this.ultraToolbarsManager1.ToolbarSettings.ToolDisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
			this.ultraToolbarsManager1.ToolbarSettings.ToolSpacing = 10;
			this.ultraToolbarsManager1.ToolbarSettings.UseLargeImages = Infragistics.Win.DefaultableBoolean.True;
			appearance5.Image = ((object)(resources.GetObject("appearance23.Image")));
			buttonTool5.SharedProps.AppearancesLarge.Appearance = appearance5;
			buttonTool5.SharedProps.Caption = "General";
			buttonTool5.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageOnlyOnToolbars;
			buttonTool2.SharedProps.Caption = "ButtonTool2";
			buttonTool3.SharedProps.Caption = "ButtonTool3";
			buttonTool4.SharedProps.Caption = "ButtonTool4";
			this.ultraToolbarsManager1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
                                                                                                           buttonTool5,
                                                                                                           buttonTool2,
                                                                                                           buttonTool3,
                                                                                                           buttonTool4});
			this.ultraToolbarsManager1.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
			this.ultraToolbarsManager1.UseLargeImagesOnToolbar = true;
			this.ultraToolbarsManager1.ToolClick += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(this.ultraToolbarsManager1_ToolClick);
			// 
			// _VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Right
			// 
			this._VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Right.BackColor = System.Drawing.Color.FromArgb(((System.Int32)(((System.Byte)(158)))), ((System.Int32)(((System.Byte)(190)))), ((System.Int32)(((System.Byte)(245)))));
			this._VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
			this._VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.Color.White;
			this._VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(558, 56);
			this._VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Right.Name = "_VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Right";
			this._VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(0, 339);
			this._VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Right.ToolbarsManager = this.ultraToolbarsManager1;
			// 
			// _VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Top
			// 
			this._VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Top.BackColor = System.Drawing.Color.FromArgb(((System.Int32)(((System.Byte)(158)))), ((System.Int32)(((System.Byte)(190)))), ((System.Int32)(((System.Byte)(245)))));
			this._VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
			this._VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.Color.White;
			this._VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
			this._VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Top.Name = "_VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Top";
			this._VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(558, 56);
			this._VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Top.ToolbarsManager = this.ultraToolbarsManager1;
			// 
			// _VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Bottom
			// 
			this._VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.Color.FromArgb(((System.Int32)(((System.Byte)(158)))), ((System.Int32)(((System.Byte)(190)))), ((System.Int32)(((System.Byte)(245)))));
			this._VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
			this._VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.Color.White;
			this._VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 395);
			this._VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Bottom.Name = "_VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Bottom";
			this._VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(558, 0);
			this._VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.ultraToolbarsManager1;
			// 
			// VisualDesignerPropertiesDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(558, 395);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.treeView1);
			this.Controls.Add(this._VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Left);
			this.Controls.Add(this._VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Right);
			this.Controls.Add(this._VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Top);
			this.Controls.Add(this._VisualDesignerPropertiesDialog_Toolbars_Dock_Area_Bottom);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(558, 395);
			this.Name = "VisualDesignerPropertiesDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Options";
			((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region Methods

		/// <summary>
		/// This check sits outside the try, so a null item throws to the caller instead of showing
		/// a message box.
		/// </summary>
		private void ShowParameters(ParametrizeItem item)
		{	
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}

			try
			{
				Cursor = Cursors.WaitCursor;

				// A UserControl replaces the panel content. Controls.Clear does not dispose it, so
				// it can be shown again later.
				if(item.ParametrizeObject is UserControl)
				{		
					panel1.Controls.Clear();
					panel1.Controls.Add((UserControl)item.ParametrizeObject);
					((UserControl)item.ParametrizeObject).Dock = DockStyle.Fill;
				}
				else
				{
					// A grid is reused only if it is the panel's first control; after a
					// UserControl page this stays null, and a new grid replaces it.
					PropertyGrid grid = null;
					// An existing grid is kept and only its SelectedObject changes.
					if(panel1.Controls.Count > 0 && panel1.Controls[0] is PropertyGrid)
						grid = (PropertyGrid)panel1.Controls[0];

					if(grid == null)
					{
						panel1.Controls.Clear();
						grid = new PropertyGrid();
						panel1.Controls.Add(grid);			
						grid.Dock = DockStyle.Fill;
					}
		
					grid.SelectedObject = item.ParametrizeObject;
				}


				// The cursor is reset on both paths so it is not left as a wait cursor.
				Cursor = Cursors.Default;
			}
			catch(Exception ex)
			{
				// The reset inside the try is skipped when an exception is thrown, so it is
				// repeated here.
				Cursor = Cursors.Default;
				// Errors are reported and the dialog stays open.
				MessageBox.Show(ex.Message, "Options", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}		
		}

		#endregion

		#region Event Handlers

		private void btnClose_Click(object sender, System.EventArgs e){Close();}

		#endregion

		/// <summary>
		/// With items keyed "A" and "B", clicking B clears every tool's highlight, gives B the
		/// gradient, then passes the item with Key "B" to ShowParameters.
		/// </summary>
		private void ultraToolbarsManager1_ToolClick(object sender, Infragistics.Win.UltraWinToolbars.ToolClickEventArgs e)
		{
			// Clears every tool's highlight, the designer's tools included, before marking the
			// clicked one.
			foreach(Infragistics.Win.UltraWinToolbars.ToolBase tool in ultraToolbarsManager1.Tools)
			{
				tool.SharedProps.AppearancesLarge.Appearance.BackColor = Color.Transparent;
				tool.SharedProps.AppearancesLarge.Appearance.BackColor2 = Color.Transparent;
			}
			
			// These are the same colors and gradient as the manager's HotTrackAppearance, so the
			// selected button looks like a hovered one.
			e.Tool.SharedProps.AppearancesLarge.Appearance.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
			e.Tool.SharedProps.AppearancesLarge.Appearance.BackColor2 = System.Drawing.SystemColors.InactiveCaption;
			e.Tool.SharedProps.AppearancesLarge.Appearance.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;

			// No break, so every item with a matching Key is shown in turn and the last one stays
			// visible.
			foreach(ParametrizeItem item in items)
			{
				if(item.Key == e.Tool.Key)
					ShowParameters(item);
			}

		}
	}

	/// <summary>
	/// Shortens a tree node's caption to fit its text area, keeping the part before the first
	/// directory separator.
	/// </summary>
	internal class RunDialogNodeTextDrawFilter : Infragistics.Win.IUIElementDrawFilter
	{

		#region IUIElementDrawFilter Members

		/// <summary>
		/// DrawElement calls this for each shortened caption it tries.
		/// </summary>
		internal float MeasureDisplayStringWidth(System.Drawing.Graphics graphics, string text, Font font)
		{
			return graphics.MeasureString(text, font).Width;
		}

		Infragistics.Win.DrawPhase Infragistics.Win.IUIElementDrawFilter.GetPhasesToFilter(ref Infragistics.Win.UIElementDrawParams drawParams)
		{
			// Only node text is redrawn, in place of its default foreground drawing.
			if (drawParams.Element is Infragistics.Win.UltraWinTree.NodeTextUIElement)
				return Infragistics.Win.DrawPhase.BeforeDrawForeground;
			else
				return Infragistics.Win.DrawPhase.None;
		}

		bool Infragistics.Win.IUIElementDrawFilter.DrawElement(Infragistics.Win.DrawPhase drawPhase, ref Infragistics.Win.UIElementDrawParams drawParams)
		{
			// Any element without an UltraTreeNode context leaves node null, so nothing is drawn,
			// but true is still returned.
			Infragistics.Win.UltraWinTree.UltraTreeNode node = drawParams.Element.GetContext(typeof(Infragistics.Win.UltraWinTree.UltraTreeNode), true) as Infragistics.Win.UltraWinTree.UltraTreeNode;
			if ( node != null )
			{
				string text = node.Text;
				RectangleF rect = drawParams.Element.RectInsideBorders;
				// The caption must contain a directory separator, or IndexOf returns -1 and
				// Substring throws.
				string startOfPath = text.Substring(0, text.IndexOf(System.IO.Path.DirectorySeparatorChar));
				bool foundFit = true;
				int counter = 0;
				// Each pass that still overflows drops one more leading character of the original
				// caption. The loop stops when the text fits or when the cut would pass the end of
				// the string.
				do
				{
					foundFit = true;

					// calculate new text width
					float newWidth = MeasureDisplayStringWidth(drawParams.Graphics, text, drawParams.Font);

					if (newWidth > rect.Width)
					{
						foundFit = false;

						// Stops before 4 + counter could exceed the text length, so Substring
						// below stays in range.
						if ( counter > (node.Text.Length - 4) )
							break;

						// For "C:\data\x.txt", startOfPath is "C:", so the first try is
						// "C:\...ata\x.txt" and the next is "C:\...ta\x.txt". The inserted
						// separator is a literal backslash, whatever DirectorySeparatorChar is.
						text = startOfPath + @"\..." + node.Text.Substring(4 + counter);
						counter++;
					}
				}
				while (foundFit == false);

				// White text on a selected node, black text otherwise.
				SolidBrush brush;
				if ( node.Selected )
					brush = new SolidBrush(Color.White);
				else
					brush = new SolidBrush(Color.Black);

				drawParams.Graphics.DrawString(text, drawParams.Font, brush, rect);
			}

			// Returning true here stops the element's default foreground drawing, so the original
			// caption is not drawn over the shortened one.
			return true;
		}

		#endregion
	}
}
