namespace DrabeTix.Runtime.HotFolders {
    partial class ConfigurationControl {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigurationControl));
            this.bwLoadConfiguration = new System.ComponentModel.BackgroundWorker();
            this.listViewInstances = new System.Windows.Forms.ListView();
            this.chName = new System.Windows.Forms.ColumnHeader();
            this.chProfile = new System.Windows.Forms.ColumnHeader();
            this.chLocation = new System.Windows.Forms.ColumnHeader();
            this.chState = new System.Windows.Forms.ColumnHeader();
            this.chLastRun = new System.Windows.Forms.ColumnHeader();
            this.chProcessing = new System.Windows.Forms.ColumnHeader();
            this.chMessage = new System.Windows.Forms.ColumnHeader();
            this.cnListView = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmProperties = new System.Windows.Forms.ToolStripMenuItem();
            this.cmStart = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.cmStop = new System.Windows.Forms.ToolStripMenuItem();
            this.cmRunNow = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.cmDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.cmTransferProcessing = new System.Windows.Forms.ToolStripMenuItem();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.toolStripMain = new System.Windows.Forms.ToolStrip();
            this.tsbNew = new System.Windows.Forms.ToolStripSplitButton();
            this.tsbProperties = new System.Windows.Forms.ToolStripButton();
            this.tsbDelete = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbStart = new System.Windows.Forms.ToolStripButton();
            this.tsbStop = new System.Windows.Forms.ToolStripButton();
            this.tsbRunNow = new System.Windows.Forms.ToolStripButton();
            this.ssStatusbar = new System.Windows.Forms.StatusStrip();
            this.tslConnectorStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.tsStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.tmrUpdate = new System.Windows.Forms.Timer(this.components);
            this.cnListView.SuspendLayout();
            this.toolStripMain.SuspendLayout();
            this.ssStatusbar.SuspendLayout();
            this.SuspendLayout();
            // 
            // bwLoadConfiguration
            // 
            this.bwLoadConfiguration.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bwLoadConfiguration_DoWork);
            this.bwLoadConfiguration.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bwLoadConfiguration_RunWorkerCompleted);
            // 
            // listViewInstances
            // 
            this.listViewInstances.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chName,
            this.chProfile,
            this.chLocation,
            this.chState,
            this.chLastRun,
            this.chProcessing,
            this.chMessage});
            this.listViewInstances.ContextMenuStrip = this.cnListView;
            resources.ApplyResources(this.listViewInstances, "listViewInstances");
            this.listViewInstances.FullRowSelect = true;
            this.listViewInstances.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewInstances.HideSelection = false;
            this.listViewInstances.MultiSelect = false;
            this.listViewInstances.Name = "listViewInstances";
            this.listViewInstances.SmallImageList = this.imageList;
            this.listViewInstances.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.listViewInstances.UseCompatibleStateImageBehavior = false;
            this.listViewInstances.View = System.Windows.Forms.View.Details;
            this.listViewInstances.ColumnWidthChanged += new System.Windows.Forms.ColumnWidthChangedEventHandler(this.lvInstances_ColumnWidthChanged);
            this.listViewInstances.SelectedIndexChanged += new System.EventHandler(this.lvInstances_SelectedIndexChanged);
            this.listViewInstances.DoubleClick += new System.EventHandler(this.lvInstances_DoubleClick);
            this.listViewInstances.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lvInstances_KeyDown);
            this.listViewInstances.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lvInstances_MouseDown);
            // 
            // chName
            // 
            resources.ApplyResources(this.chName, "chName");
            // 
            // chProfile
            // 
            resources.ApplyResources(this.chProfile, "chProfile");
            // 
            // chLocation
            // 
            resources.ApplyResources(this.chLocation, "chLocation");
            // 
            // chState
            // 
            resources.ApplyResources(this.chState, "chState");
            // 
            // chLastRun
            // 
            resources.ApplyResources(this.chLastRun, "chLastRun");
            // 
            // chProcessing
            // 
            resources.ApplyResources(this.chProcessing, "chProcessing");
            // 
            // chMessage
            // 
            resources.ApplyResources(this.chMessage, "chMessage");
            // 
            // cnListView
            // 
            this.cnListView.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmProperties,
            this.cmStart,
            this.toolStripMenuItem1,
            this.cmStop,
            this.cmRunNow,
            this.toolStripMenuItem2,
            this.cmDelete,
            this.toolStripMenuItem3,
            this.cmTransferProcessing});
            this.cnListView.Name = "cnListView";
            resources.ApplyResources(this.cnListView, "cnListView");
            // 
            // cmProperties
            // 
            resources.ApplyResources(this.cmProperties, "cmProperties");
            this.cmProperties.Image = global::DrabeTix.Runtime.HotFolders.Properties.Resources.gear;
            this.cmProperties.Name = "cmProperties";
            this.cmProperties.Click += new System.EventHandler(this.onPropertiesClicked);
            // 
            // cmStart
            // 
            resources.ApplyResources(this.cmStart, "cmStart");
            this.cmStart.Image = global::DrabeTix.Runtime.HotFolders.Properties.Resources.media_play;
            this.cmStart.Name = "cmStart";
            this.cmStart.Click += new System.EventHandler(this.onStartClicked);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
            // 
            // cmStop
            // 
            resources.ApplyResources(this.cmStop, "cmStop");
            this.cmStop.Image = global::DrabeTix.Runtime.HotFolders.Properties.Resources.media_stop;
            this.cmStop.Name = "cmStop";
            this.cmStop.Click += new System.EventHandler(this.onStopClicked);
            // 
            // cmRunNow
            // 
            resources.ApplyResources(this.cmRunNow, "cmRunNow");
            this.cmRunNow.Image = global::DrabeTix.Runtime.HotFolders.Properties.Resources.gear_run;
            this.cmRunNow.Name = "cmRunNow";
            this.cmRunNow.Click += new System.EventHandler(this.onNowClicked);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            resources.ApplyResources(this.toolStripMenuItem2, "toolStripMenuItem2");
            // 
            // cmDelete
            // 
            resources.ApplyResources(this.cmDelete, "cmDelete");
            this.cmDelete.Image = global::DrabeTix.Runtime.HotFolders.Properties.Resources.delete2;
            this.cmDelete.Name = "cmDelete";
            this.cmDelete.Click += new System.EventHandler(this.onDeletedClicked);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            resources.ApplyResources(this.toolStripMenuItem3, "toolStripMenuItem3");
            // 
            // cmTransferProcessing
            // 
            resources.ApplyResources(this.cmTransferProcessing, "cmTransferProcessing");
            this.cmTransferProcessing.Image = global::DrabeTix.Runtime.HotFolders.Properties.Resources.scroll;
            this.cmTransferProcessing.Name = "cmTransferProcessing";
            this.cmTransferProcessing.Click += new System.EventHandler(this.cmTransferProcessing_Click);
            // 
            // imageList
            // 
            this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            resources.ApplyResources(this.imageList, "imageList");
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // toolStripMain
            // 
            this.toolStripMain.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbNew,
            this.tsbProperties,
            this.tsbDelete,
            this.toolStripSeparator1,
            this.tsbStart,
            this.tsbStop,
            this.tsbRunNow});
            resources.ApplyResources(this.toolStripMain, "toolStripMain");
            this.toolStripMain.Name = "toolStripMain";
            this.toolStripMain.Resize += new System.EventHandler(this.tsMain_Resize);
            // 
            // tsbNew
            // 
            this.tsbNew.Image = global::DrabeTix.Runtime.HotFolders.Properties.Resources.add2;
            resources.ApplyResources(this.tsbNew, "tsbNew");
            this.tsbNew.Name = "tsbNew";
            this.tsbNew.ButtonClick += new System.EventHandler(this.tsbNew_ButtonClick);
            // 
            // tsbProperties
            // 
            this.tsbProperties.Image = global::DrabeTix.Runtime.HotFolders.Properties.Resources.edit;
            resources.ApplyResources(this.tsbProperties, "tsbProperties");
            this.tsbProperties.Name = "tsbProperties";
            this.tsbProperties.Click += new System.EventHandler(this.onPropertiesClicked);
            // 
            // tsbDelete
            // 
            resources.ApplyResources(this.tsbDelete, "tsbDelete");
            this.tsbDelete.Name = "tsbDelete";
            this.tsbDelete.Click += new System.EventHandler(this.onDeletedClicked);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // tsbStart
            // 
            this.tsbStart.Image = global::DrabeTix.Runtime.HotFolders.Properties.Resources.media_play;
            resources.ApplyResources(this.tsbStart, "tsbStart");
            this.tsbStart.Name = "tsbStart";
            this.tsbStart.Click += new System.EventHandler(this.onStartClicked);
            // 
            // tsbStop
            // 
            this.tsbStop.Image = global::DrabeTix.Runtime.HotFolders.Properties.Resources.media_stop;
            resources.ApplyResources(this.tsbStop, "tsbStop");
            this.tsbStop.Name = "tsbStop";
            this.tsbStop.Click += new System.EventHandler(this.onStopClicked);
            // 
            // tsbRunNow
            // 
            this.tsbRunNow.Image = global::DrabeTix.Runtime.HotFolders.Properties.Resources.gear_run;
            resources.ApplyResources(this.tsbRunNow, "tsbRunNow");
            this.tsbRunNow.Name = "tsbRunNow";
            this.tsbRunNow.Click += new System.EventHandler(this.onNowClicked);
            // 
            // ssStatusbar
            // 
            this.ssStatusbar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tslConnectorStatus,
            this.tsStatus});
            resources.ApplyResources(this.ssStatusbar, "ssStatusbar");
            this.ssStatusbar.Name = "ssStatusbar";
            // 
            // tslConnectorStatus
            // 
            this.tslConnectorStatus.Name = "tslConnectorStatus";
            resources.ApplyResources(this.tslConnectorStatus, "tslConnectorStatus");
            this.tslConnectorStatus.Spring = true;
            // 
            // tsStatus
            // 
            this.tsStatus.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsStatus.Name = "tsStatus";
            this.tsStatus.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            resources.ApplyResources(this.tsStatus, "tsStatus");
            // 
            // tmrUpdate
            // 
            this.tmrUpdate.Enabled = true;
            this.tmrUpdate.Interval = 5000;
            this.tmrUpdate.Tick += new System.EventHandler(this.tmrUpdate_Tick);
            // 
            // ConfigurationControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ssStatusbar);
            this.Controls.Add(this.listViewInstances);
            this.Controls.Add(this.toolStripMain);
            this.Name = "ConfigurationControl";
            this.Load += new System.EventHandler(this.ConfigurationControl_Load);
            this.cnListView.ResumeLayout(false);
            this.toolStripMain.ResumeLayout(false);
            this.toolStripMain.PerformLayout();
            this.ssStatusbar.ResumeLayout(false);
            this.ssStatusbar.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        

        #endregion

        private System.ComponentModel.BackgroundWorker bwLoadConfiguration;
        private System.Windows.Forms.ListView listViewInstances;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.ColumnHeader chName;
        private System.Windows.Forms.ColumnHeader chLocation;
        private System.Windows.Forms.ColumnHeader chState;
        private System.Windows.Forms.ColumnHeader chLastRun;
        private System.Windows.Forms.ColumnHeader chProcessing;
        private System.Windows.Forms.ColumnHeader chMessage;
        private System.Windows.Forms.ToolStrip toolStripMain;
        private System.Windows.Forms.ToolStripSplitButton tsbNew;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton tsbStart;
        private System.Windows.Forms.ToolStripButton tsbStop;
        private System.Windows.Forms.ToolStripButton tsbRunNow;
        private System.Windows.Forms.ToolStripButton tsbProperties;
        private System.Windows.Forms.StatusStrip ssStatusbar;
        private System.Windows.Forms.ToolStripStatusLabel tsStatus;
        private System.Windows.Forms.Timer tmrUpdate;
        private System.Windows.Forms.ToolStripButton tsbDelete;
        private System.Windows.Forms.ContextMenuStrip cnListView;
        private System.Windows.Forms.ToolStripMenuItem cmProperties;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem cmStart;
        private System.Windows.Forms.ToolStripMenuItem cmStop;
        private System.Windows.Forms.ToolStripMenuItem cmRunNow;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem cmDelete;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem cmTransferProcessing;
        private System.Windows.Forms.ToolStripStatusLabel tslConnectorStatus;
        private System.Windows.Forms.ColumnHeader chProfile;

    }
}
