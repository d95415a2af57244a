namespace DrabeTix.Ide.Plugins.Workbench
{
    partial class FormWorkbench
    {
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            Infragistics.Win.UltraWinToolbars.UltraToolbar ultraToolbar1 = new Infragistics.Win.UltraWinToolbars.UltraToolbar("Menu");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool1 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("File");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool2 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Windows");
            Infragistics.Win.UltraWinToolbars.UltraToolbar ultraToolbar2 = new Infragistics.Win.UltraWinToolbars.UltraToolbar("Standard");
            Infragistics.Win.UltraWinToolbars.LabelTool labelTool1 = new Infragistics.Win.UltraWinToolbars.LabelTool("LayoutLabel");
            Infragistics.Win.UltraWinToolbars.ComboBoxTool comboBoxTool1 = new Infragistics.Win.UltraWinToolbars.ComboBoxTool("Layout");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool3 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("File");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool1 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Exit");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool2 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Exit");
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.PopupMenuTool popupMenuTool4 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Windows");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool3 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Load Layout");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool4 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Save Layout");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool5 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Save Layout As");
            Infragistics.Win.UltraWinToolbars.MdiWindowListTool mdiWindowListTool1 = new Infragistics.Win.UltraWinToolbars.MdiWindowListTool("Documents");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool6 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Load Layout");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool7 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Save Layout As");
            Infragistics.Win.UltraWinToolbars.MdiWindowListTool mdiWindowListTool2 = new Infragistics.Win.UltraWinToolbars.MdiWindowListTool("Documents");
            Infragistics.Win.UltraWinToolbars.ComboBoxTool comboBoxTool2 = new Infragistics.Win.UltraWinToolbars.ComboBoxTool("Layout");
            Infragistics.Win.ValueList valueList1 = new Infragistics.Win.ValueList(0);
            Infragistics.Win.UltraWinToolbars.LabelTool labelTool2 = new Infragistics.Win.UltraWinToolbars.LabelTool("LayoutLabel");
            Infragistics.Win.UltraWinToolbars.ButtonTool buttonTool8 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Save Layout");
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinStatusBar.UltraStatusPanel ultraStatusPanel1 = new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormWorkbench));
            this.ultraToolbarsManager = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
            this._FormWorkbench_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._FormWorkbench_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._FormWorkbench_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._FormWorkbench_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this.ultraTabbedMdiManager = new Infragistics.Win.UltraWinTabbedMdi.UltraTabbedMdiManager(this.components);
            this.ultraDockManager = new Infragistics.Win.UltraWinDock.UltraDockManager(this.components);
            this._FormWorkbenchUnpinnedTabAreaLeft = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._FormWorkbenchUnpinnedTabAreaRight = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._FormWorkbenchUnpinnedTabAreaTop = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._FormWorkbenchUnpinnedTabAreaBottom = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._FormWorkbenchAutoHideControl = new Infragistics.Win.UltraWinDock.AutoHideControl();
            this.ultraStatusBar = new Infragistics.Win.UltraWinStatusBar.UltraStatusBar();
            ((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTabbedMdiManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraDockManager)).BeginInit();
            this.SuspendLayout();
            // 
            // ultraToolbarsManager
            // 
            this.ultraToolbarsManager.DesignerFlags = 1;
            this.ultraToolbarsManager.DockWithinContainer = this;
            this.ultraToolbarsManager.DockWithinContainerBaseType = typeof(System.Windows.Forms.Form);
            this.ultraToolbarsManager.ImageSizeLarge = new System.Drawing.Size(24, 24);
            this.ultraToolbarsManager.SaveSettingsFormat = Infragistics.Win.SaveSettingsFormat.Xml;
            this.ultraToolbarsManager.ShowFullMenusDelay = 500;
            this.ultraToolbarsManager.ShowQuickCustomizeButton = false;
            this.ultraToolbarsManager.ShowShortcutsInToolTips = true;
            this.ultraToolbarsManager.Style = Infragistics.Win.UltraWinToolbars.ToolbarStyle.OfficeXP;
            ultraToolbar1.DockedColumn = 0;
            ultraToolbar1.DockedRow = 0;
            ultraToolbar1.FloatingLocation = new System.Drawing.Point(172, 225);
            ultraToolbar1.FloatingSize = new System.Drawing.Size(168, 21);
            ultraToolbar1.IsMainMenuBar = true;
            ultraToolbar1.IsStockToolbar = false;
            ultraToolbar1.NonInheritedTools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            popupMenuTool1,
            popupMenuTool2});
            ultraToolbar1.Settings.AllowCustomize = Infragistics.Win.DefaultableBoolean.True;
            ultraToolbar1.Settings.AllowDockBottom = Infragistics.Win.DefaultableBoolean.False;
            ultraToolbar1.Settings.AllowDockLeft = Infragistics.Win.DefaultableBoolean.False;
            ultraToolbar1.Settings.AllowDockRight = Infragistics.Win.DefaultableBoolean.False;
            ultraToolbar1.Settings.AllowDockTop = Infragistics.Win.DefaultableBoolean.False;
            ultraToolbar1.Settings.AllowFloating = Infragistics.Win.DefaultableBoolean.False;
            ultraToolbar1.Settings.AllowHiding = Infragistics.Win.DefaultableBoolean.False;
            ultraToolbar1.ShowInToolbarList = false;
            ultraToolbar1.Text = "Menu";
            ultraToolbar2.DockedColumn = 0;
            ultraToolbar2.DockedRow = 1;
            ultraToolbar2.NonInheritedTools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            labelTool1,
            comboBoxTool1});
            ultraToolbar2.Text = "Standard";
            this.ultraToolbarsManager.Toolbars.AddRange(new Infragistics.Win.UltraWinToolbars.UltraToolbar[] {
            ultraToolbar1,
            ultraToolbar2});
            popupMenuTool3.SharedProps.Caption = "&File";
            popupMenuTool3.SharedProps.Category = "File";
            popupMenuTool3.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool1});
            appearance1.Image = ((object)(resources.GetObject("appearance1.Image")));
            buttonTool2.SharedProps.AppearancesLarge.Appearance = appearance1;
            appearance2.Image = ((object)(resources.GetObject("appearance2.Image")));
            buttonTool2.SharedProps.AppearancesSmall.Appearance = appearance2;
            buttonTool2.SharedProps.Caption = "E&xit";
            buttonTool2.SharedProps.Category = "File";
            buttonTool2.SharedProps.Shortcut = System.Windows.Forms.Shortcut.AltF4;
            popupMenuTool4.SharedProps.Caption = "&Windows";
            popupMenuTool4.SharedProps.Category = "Windows";
            buttonTool3.InstanceProps.IsFirstInGroup = true;
            buttonTool4.InstanceProps.IsFirstInGroup = true;
            popupMenuTool4.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            buttonTool3,
            buttonTool4,
            buttonTool5,
            mdiWindowListTool1});
            buttonTool6.SharedProps.Caption = "L&oad Layout...";
            buttonTool6.SharedProps.Category = "Windows";
            buttonTool7.SharedProps.Caption = "&Save Layout As...";
            buttonTool7.SharedProps.Category = "Windows";
            mdiWindowListTool2.SharedProps.Caption = "Documents";
            mdiWindowListTool2.SharedProps.Category = "Windows";
            comboBoxTool2.SharedProps.Caption = "Layout";
            comboBoxTool2.SharedProps.Category = "Windows";
            comboBoxTool2.ValueList = valueList1;
            labelTool2.SharedProps.Caption = "Layout: ";
            labelTool2.SharedProps.Category = "Windows";
            labelTool2.SharedProps.ShowInCustomizer = false;
            buttonTool8.SharedProps.Caption = "S&ave Layout";
            buttonTool8.SharedProps.Category = "Windows";
            this.ultraToolbarsManager.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            popupMenuTool3,
            buttonTool2,
            popupMenuTool4,
            buttonTool6,
            buttonTool7,
            mdiWindowListTool2,
            comboBoxTool2,
            labelTool2,
            buttonTool8});
            this.ultraToolbarsManager.UseLargeImagesOnToolbar = true;
            this.ultraToolbarsManager.ToolClick += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(this.ultraToolbarsManager_ToolClick);
            this.ultraToolbarsManager.AfterCustomizeDialogClosed += new System.EventHandler(this.ultraToolbarsManager_AfterCustomizeDialogClosed);
            this.ultraToolbarsManager.ToolValueChanged += new Infragistics.Win.UltraWinToolbars.ToolEventHandler(this.ultraToolbarsManager_ToolValueChanged);
            this.ultraToolbarsManager.BeforeDisplayCustomizeDialog += new Infragistics.Win.UltraWinToolbars.BeforeDisplayCustomizeDialogEventHandler(this.ultraToolbarsManager_BeforeDisplayCustomizeDialog);
            // 
            // _FormWorkbench_Toolbars_Dock_Area_Left
            // 
            this._FormWorkbench_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._FormWorkbench_Toolbars_Dock_Area_Left.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(215)))), ((int)(((byte)(215)))), ((int)(((byte)(229)))));
            this._FormWorkbench_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
            this._FormWorkbench_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
            this._FormWorkbench_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 54);
            this._FormWorkbench_Toolbars_Dock_Area_Left.Name = "_FormWorkbench_Toolbars_Dock_Area_Left";
            this._FormWorkbench_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(0, 489);
            this._FormWorkbench_Toolbars_Dock_Area_Left.ToolbarsManager = this.ultraToolbarsManager;
            // 
            // _FormWorkbench_Toolbars_Dock_Area_Right
            // 
            this._FormWorkbench_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._FormWorkbench_Toolbars_Dock_Area_Right.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(215)))), ((int)(((byte)(215)))), ((int)(((byte)(229)))));
            this._FormWorkbench_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
            this._FormWorkbench_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
            this._FormWorkbench_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(792, 54);
            this._FormWorkbench_Toolbars_Dock_Area_Right.Name = "_FormWorkbench_Toolbars_Dock_Area_Right";
            this._FormWorkbench_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(0, 489);
            this._FormWorkbench_Toolbars_Dock_Area_Right.ToolbarsManager = this.ultraToolbarsManager;
            // 
            // _FormWorkbench_Toolbars_Dock_Area_Top
            // 
            this._FormWorkbench_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._FormWorkbench_Toolbars_Dock_Area_Top.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(215)))), ((int)(((byte)(215)))), ((int)(((byte)(229)))));
            this._FormWorkbench_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
            this._FormWorkbench_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
            this._FormWorkbench_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
            this._FormWorkbench_Toolbars_Dock_Area_Top.Name = "_FormWorkbench_Toolbars_Dock_Area_Top";
            this._FormWorkbench_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(792, 54);
            this._FormWorkbench_Toolbars_Dock_Area_Top.ToolbarsManager = this.ultraToolbarsManager;
            // 
            // _FormWorkbench_Toolbars_Dock_Area_Bottom
            // 
            this._FormWorkbench_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._FormWorkbench_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(215)))), ((int)(((byte)(215)))), ((int)(((byte)(229)))));
            this._FormWorkbench_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
            this._FormWorkbench_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
            this._FormWorkbench_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 543);
            this._FormWorkbench_Toolbars_Dock_Area_Bottom.Name = "_FormWorkbench_Toolbars_Dock_Area_Bottom";
            this._FormWorkbench_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(792, 0);
            this._FormWorkbench_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.ultraToolbarsManager;
            // 
            // ultraTabbedMdiManager
            // 
            this.ultraTabbedMdiManager.MdiParent = this;
            appearance3.FontData.BoldAsString = "True";
            this.ultraTabbedMdiManager.TabSettings.ActiveTabAppearance = appearance3;
            this.ultraTabbedMdiManager.TabSettings.AllowClose = Infragistics.Win.DefaultableBoolean.True;
            this.ultraTabbedMdiManager.TabSettings.AllowDrag = Infragistics.Win.UltraWinTabbedMdi.MdiTabDragStyle.WithinAndAcrossGroups;
            this.ultraTabbedMdiManager.TabSettings.DisplayFormIcon = Infragistics.Win.DefaultableBoolean.True;
            this.ultraTabbedMdiManager.TabSettings.HotTrack = Infragistics.Win.DefaultableBoolean.True;
            appearance4.BackColor = System.Drawing.SystemColors.ControlLight;
            appearance4.BackColor2 = System.Drawing.SystemColors.InactiveCaptionText;
            this.ultraTabbedMdiManager.TabSettings.SelectedTabAppearance = appearance4;
            this.ultraTabbedMdiManager.TabSettings.TabCloseAction = Infragistics.Win.UltraWinTabbedMdi.MdiTabCloseAction.Hide;
            this.ultraTabbedMdiManager.ViewStyle = Infragistics.Win.UltraWinTabbedMdi.ViewStyle.Standard;
            this.ultraTabbedMdiManager.TabActivated += new Infragistics.Win.UltraWinTabbedMdi.MdiTabEventHandler(this.ultraTabbedMdiManager_TabActivated);
            this.ultraTabbedMdiManager.TabClosing += new Infragistics.Win.UltraWinTabbedMdi.CancelableMdiTabEventHandler(this.ultraTabbedMdiManager_TabClosing);
            this.ultraTabbedMdiManager.TabClosed += new Infragistics.Win.UltraWinTabbedMdi.MdiTabEventHandler(this.ultraTabbedMdiManager_TabClosed);
            // 
            // ultraDockManager
            // 
            this.ultraDockManager.DefaultPaneSettings.AllowClose = Infragistics.Win.DefaultableBoolean.True;
            this.ultraDockManager.DefaultPaneSettings.AllowDockAsTab = Infragistics.Win.DefaultableBoolean.True;
            this.ultraDockManager.DefaultPaneSettings.AllowDockBottom = Infragistics.Win.DefaultableBoolean.True;
            this.ultraDockManager.DefaultPaneSettings.AllowDockLeft = Infragistics.Win.DefaultableBoolean.True;
            this.ultraDockManager.DefaultPaneSettings.AllowDockRight = Infragistics.Win.DefaultableBoolean.True;
            this.ultraDockManager.DefaultPaneSettings.AllowDockTop = Infragistics.Win.DefaultableBoolean.True;
            this.ultraDockManager.DefaultPaneSettings.AllowDragging = Infragistics.Win.DefaultableBoolean.True;
            this.ultraDockManager.DefaultPaneSettings.AllowFloating = Infragistics.Win.DefaultableBoolean.True;
            this.ultraDockManager.DefaultPaneSettings.AllowMaximize = Infragistics.Win.DefaultableBoolean.True;
            this.ultraDockManager.DefaultPaneSettings.AllowMinimize = Infragistics.Win.DefaultableBoolean.True;
            this.ultraDockManager.DefaultPaneSettings.AllowPin = Infragistics.Win.DefaultableBoolean.True;
            this.ultraDockManager.DefaultPaneSettings.AllowResize = Infragistics.Win.DefaultableBoolean.True;
            this.ultraDockManager.DefaultPaneSettings.CanDisplayAsMdiChild = Infragistics.Win.DefaultableBoolean.True;
            this.ultraDockManager.DragWindowStyle = Infragistics.Win.UltraWinDock.DragWindowStyle.LayeredWindowWithIndicators;
            this.ultraDockManager.HostControl = this;
            this.ultraDockManager.WindowStyle = Infragistics.Win.UltraWinDock.WindowStyle.VisualStudio2005;
            this.ultraDockManager.PaneActivate += new Infragistics.Win.UltraWinDock.ControlPaneEventHandler(this.ultraDockManager_PaneActivate);
            this.ultraDockManager.AfterDockChange += new Infragistics.Win.UltraWinDock.PaneEventHandler(this.ultraDockManager_AfterDockChange);
            this.ultraDockManager.PaneDeactivate += new Infragistics.Win.UltraWinDock.ControlPaneEventHandler(this.ultraDockManager_PaneDeactivate);
            this.ultraDockManager.BeforeShowFlyout += new Infragistics.Win.UltraWinDock.CancelableControlPaneEventHandler(this.ultraDockManager_BeforeShowFlyout);
            this.ultraDockManager.AfterSplitterDrag += new Infragistics.Win.UltraWinDock.PanesEventHandler(this.ultraDockManager_AfterSplitterDrag);
            this.ultraDockManager.AfterPaneButtonClick += new Infragistics.Win.UltraWinDock.PaneButtonEventHandler(this.ultraDockManager_AfterPaneButtonClick);
            // 
            // _FormWorkbenchUnpinnedTabAreaLeft
            // 
            this._FormWorkbenchUnpinnedTabAreaLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this._FormWorkbenchUnpinnedTabAreaLeft.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this._FormWorkbenchUnpinnedTabAreaLeft.Location = new System.Drawing.Point(0, 54);
            this._FormWorkbenchUnpinnedTabAreaLeft.Name = "_FormWorkbenchUnpinnedTabAreaLeft";
            this._FormWorkbenchUnpinnedTabAreaLeft.Owner = this.ultraDockManager;
            this._FormWorkbenchUnpinnedTabAreaLeft.Size = new System.Drawing.Size(0, 489);
            this._FormWorkbenchUnpinnedTabAreaLeft.TabIndex = 5;
            // 
            // _FormWorkbenchUnpinnedTabAreaRight
            // 
            this._FormWorkbenchUnpinnedTabAreaRight.Dock = System.Windows.Forms.DockStyle.Right;
            this._FormWorkbenchUnpinnedTabAreaRight.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this._FormWorkbenchUnpinnedTabAreaRight.Location = new System.Drawing.Point(792, 54);
            this._FormWorkbenchUnpinnedTabAreaRight.Name = "_FormWorkbenchUnpinnedTabAreaRight";
            this._FormWorkbenchUnpinnedTabAreaRight.Owner = this.ultraDockManager;
            this._FormWorkbenchUnpinnedTabAreaRight.Size = new System.Drawing.Size(0, 489);
            this._FormWorkbenchUnpinnedTabAreaRight.TabIndex = 6;
            // 
            // _FormWorkbenchUnpinnedTabAreaTop
            // 
            this._FormWorkbenchUnpinnedTabAreaTop.Dock = System.Windows.Forms.DockStyle.Top;
            this._FormWorkbenchUnpinnedTabAreaTop.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this._FormWorkbenchUnpinnedTabAreaTop.Location = new System.Drawing.Point(0, 54);
            this._FormWorkbenchUnpinnedTabAreaTop.Name = "_FormWorkbenchUnpinnedTabAreaTop";
            this._FormWorkbenchUnpinnedTabAreaTop.Owner = this.ultraDockManager;
            this._FormWorkbenchUnpinnedTabAreaTop.Size = new System.Drawing.Size(792, 0);
            this._FormWorkbenchUnpinnedTabAreaTop.TabIndex = 7;
            // 
            // _FormWorkbenchUnpinnedTabAreaBottom
            // 
            this._FormWorkbenchUnpinnedTabAreaBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._FormWorkbenchUnpinnedTabAreaBottom.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this._FormWorkbenchUnpinnedTabAreaBottom.Location = new System.Drawing.Point(0, 543);
            this._FormWorkbenchUnpinnedTabAreaBottom.Name = "_FormWorkbenchUnpinnedTabAreaBottom";
            this._FormWorkbenchUnpinnedTabAreaBottom.Owner = this.ultraDockManager;
            this._FormWorkbenchUnpinnedTabAreaBottom.Size = new System.Drawing.Size(792, 0);
            this._FormWorkbenchUnpinnedTabAreaBottom.TabIndex = 8;
            // 
            // _FormWorkbenchAutoHideControl
            // 
            this._FormWorkbenchAutoHideControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this._FormWorkbenchAutoHideControl.Location = new System.Drawing.Point(0, 0);
            this._FormWorkbenchAutoHideControl.Name = "_FormWorkbenchAutoHideControl";
            this._FormWorkbenchAutoHideControl.Owner = this.ultraDockManager;
            this._FormWorkbenchAutoHideControl.Size = new System.Drawing.Size(0, 0);
            this._FormWorkbenchAutoHideControl.TabIndex = 9;
            // 
            // ultraStatusBar
            // 
            this.ultraStatusBar.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.ultraStatusBar.BorderStylePanel = Infragistics.Win.UIElementBorderStyle.Rounded4;
            this.ultraStatusBar.Location = new System.Drawing.Point(0, 543);
            this.ultraStatusBar.Name = "ultraStatusBar";
            ultraStatusPanel1.SizingMode = Infragistics.Win.UltraWinStatusBar.PanelSizingMode.Spring;
            this.ultraStatusBar.Panels.AddRange(new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel[] {
            ultraStatusPanel1});
            this.ultraStatusBar.ResizeStyle = Infragistics.Win.UltraWinStatusBar.ResizeStyle.Default;
            this.ultraStatusBar.Size = new System.Drawing.Size(792, 23);
            this.ultraStatusBar.TabIndex = 10;
            this.ultraStatusBar.Text = "Ready";
            this.ultraStatusBar.ViewStyle = Infragistics.Win.UltraWinStatusBar.ViewStyle.Standard;
            // 
            // FormWorkbench
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(792, 566);
            this.Controls.Add(this._FormWorkbenchAutoHideControl);
            this.Controls.Add(this._FormWorkbenchUnpinnedTabAreaTop);
            this.Controls.Add(this._FormWorkbenchUnpinnedTabAreaBottom);
            this.Controls.Add(this._FormWorkbenchUnpinnedTabAreaLeft);
            this.Controls.Add(this._FormWorkbenchUnpinnedTabAreaRight);
            this.Controls.Add(this._FormWorkbench_Toolbars_Dock_Area_Left);
            this.Controls.Add(this._FormWorkbench_Toolbars_Dock_Area_Right);
            this.Controls.Add(this._FormWorkbench_Toolbars_Dock_Area_Top);
            this.Controls.Add(this._FormWorkbench_Toolbars_Dock_Area_Bottom);
            this.Controls.Add(this.ultraStatusBar);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.IsMdiContainer = true;
            this.MinimumSize = new System.Drawing.Size(800, 600);
            this.Name = "FormWorkbench";
            this.Load += new System.EventHandler(this.FormWorkbench_Load);
            this.Activated += new System.EventHandler(this.FormWorkbench_Activated);
            this.MdiChildActivate += new System.EventHandler(this.FormWorkbench_MdiChildActivate);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormWorkbench_Closing);
            ((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTabbedMdiManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraDockManager)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
