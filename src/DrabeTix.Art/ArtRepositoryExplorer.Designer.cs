namespace DrabeTix.Art
{
    using System;
    using Infragistics.Win.UltraWinToolbars;
    using System.Windows.Forms;
    using System.ComponentModel;
    using Infragistics.Win;
    using System.Drawing;
    using DrabeTix.Art.Repository;

    public class ArtRepositoryExplorer : UserControl
    {
        private IContainer components;

        public ArtRepositoryExplorer()
        {
            this.InitializeComponent();
        }

        private void GetCurrentRepoSettings(out ServerConnection computerConnection, out string repositoryName, out Version schemaVersion)
        {
            bool serverIsRegistered;
            bool readOnly;
            this.repositoryExplorerControl2.GetSelection(out computerConnection, out serverIsRegistered, out repositoryName, out schemaVersion, out readOnly);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        public DrabeTix.Art.Repository.Gui.RepositoryExplorerControl RepositoryExplorerControl
        {
            get
            {
                return this.repositoryExplorerControl2;
            }
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            UltraToolbar toolbar1 = new UltraToolbar("UltraToolbar1");
            ButtonTool tool1 = new ButtonTool("RegisterServer");
            ButtonTool tool2 = new ButtonTool("UnregisterServer");
            ButtonTool tool3 = new ButtonTool("NewRepository");
            ButtonTool tool4 = new ButtonTool("RemoveRepository");
            ButtonTool tool5 = new ButtonTool("NewRepository");
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            ButtonTool tool6 = new ButtonTool("RemoveRepository");
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            ButtonTool tool7 = new ButtonTool("RegisterServer");
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            ButtonTool tool8 = new ButtonTool("UnregisterServer");
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            ComponentResourceManager manager1 = new ComponentResourceManager(typeof(ArtRepositoryExplorer));
            this.ultraToolbarsManager1 = new UltraToolbarsManager(this.components);
            this._ArtAdministratorPlugin_Toolbars_Dock_Area_Left = new UltraToolbarsDockArea();
            this._ArtAdministratorPlugin_Toolbars_Dock_Area_Right = new UltraToolbarsDockArea();
            this._ArtAdministratorPlugin_Toolbars_Dock_Area_Top = new UltraToolbarsDockArea();
            this._ArtAdministratorPlugin_Toolbars_Dock_Area_Bottom = new UltraToolbarsDockArea();
            this.repositoryExplorerControl2 = new DrabeTix.Art.Repository.Gui.RepositoryExplorerControl();
            ((ISupportInitialize)(this.ultraToolbarsManager1)).BeginInit();
            base.SuspendLayout();
            this.ultraToolbarsManager1.DesignerFlags = 1;
            this.ultraToolbarsManager1.DockWithinContainer = this;
            this.ultraToolbarsManager1.ShowFullMenusDelay = 500;
            this.ultraToolbarsManager1.Style = ToolbarStyle.OfficeXP;
            toolbar1.DockedColumn = 0;
            toolbar1.DockedRow = 0;
            toolbar1.IsMainMenuBar = true;
            toolbar1.Text = "UltraToolbar1";
            tool2.InstanceProps.IsFirstInGroup = true;
            toolbar1.Tools.AddRange(new ToolBase[] { tool1, tool2, tool3, tool4 });
            this.ultraToolbarsManager1.Toolbars.AddRange(new UltraToolbar[] { toolbar1 });
            appearance1.Image = manager1.GetObject("appearance1.Image");
            tool5.SharedProps.AppearancesSmall.Appearance = appearance1;
            tool5.SharedProps.Caption = "Create new Repository";
            appearance2.Image = manager1.GetObject("appearance2.Image");
            tool6.SharedProps.AppearancesSmall.Appearance = appearance2;
            tool6.SharedProps.Caption = "Remove Repository";
            appearance3.Image = manager1.GetObject("appearance3.Image");
            tool7.SharedProps.AppearancesSmall.Appearance = appearance3;
            tool7.SharedProps.Caption = "Register Computer";
            appearance4.Image = manager1.GetObject("appearance4.Image");
            tool8.SharedProps.AppearancesSmall.Appearance = appearance4;
            tool8.SharedProps.Caption = "Unregister Computer";
            this.ultraToolbarsManager1.Tools.AddRange(new ToolBase[] { tool5, tool6, tool7, tool8 });
            this.ultraToolbarsManager1.ToolClick += new ToolClickEventHandler(this.ultraToolbarsManager1_ToolClick);
            this._ArtAdministratorPlugin_Toolbars_Dock_Area_Left.AccessibleRole = AccessibleRole.Grouping;
            this._ArtAdministratorPlugin_Toolbars_Dock_Area_Left.BackColor = Color.FromArgb(158, 190, 245);
            this._ArtAdministratorPlugin_Toolbars_Dock_Area_Left.DockedPosition = DockedPosition.Left;
            this._ArtAdministratorPlugin_Toolbars_Dock_Area_Left.ForeColor = SystemColors.ControlText;
            this._ArtAdministratorPlugin_Toolbars_Dock_Area_Left.Location = new Point(0, 0x19);
            this._ArtAdministratorPlugin_Toolbars_Dock_Area_Left.Name = "_ArtAdministratorPlugin_Toolbars_Dock_Area_Left";
            this._ArtAdministratorPlugin_Toolbars_Dock_Area_Left.Size = new Size(0, 0x17f);
            this._ArtAdministratorPlugin_Toolbars_Dock_Area_Left.ToolbarsManager = this.ultraToolbarsManager1;
            this._ArtAdministratorPlugin_Toolbars_Dock_Area_Right.AccessibleRole = AccessibleRole.Grouping;
            this._ArtAdministratorPlugin_Toolbars_Dock_Area_Right.BackColor = Color.FromArgb(158, 190, 245);
            this._ArtAdministratorPlugin_Toolbars_Dock_Area_Right.DockedPosition = DockedPosition.Right;
            this._ArtAdministratorPlugin_Toolbars_Dock_Area_Right.ForeColor = SystemColors.ControlText;
            this._ArtAdministratorPlugin_Toolbars_Dock_Area_Right.Location = new Point(0x108, 0x19);
            this._ArtAdministratorPlugin_Toolbars_Dock_Area_Right.Name = "_ArtAdministratorPlugin_Toolbars_Dock_Area_Right";
            this._ArtAdministratorPlugin_Toolbars_Dock_Area_Right.Size = new Size(0, 0x17f);
            this._ArtAdministratorPlugin_Toolbars_Dock_Area_Right.ToolbarsManager = this.ultraToolbarsManager1;
            this._ArtAdministratorPlugin_Toolbars_Dock_Area_Top.AccessibleRole = AccessibleRole.Grouping;
            this._ArtAdministratorPlugin_Toolbars_Dock_Area_Top.BackColor = Color.FromArgb(158, 190, 245);
            this._ArtAdministratorPlugin_Toolbars_Dock_Area_Top.DockedPosition = DockedPosition.Top;
            this._ArtAdministratorPlugin_Toolbars_Dock_Area_Top.ForeColor = SystemColors.ControlText;
            this._ArtAdministratorPlugin_Toolbars_Dock_Area_Top.Location = new Point(0, 0);
            this._ArtAdministratorPlugin_Toolbars_Dock_Area_Top.Name = "_ArtAdministratorPlugin_Toolbars_Dock_Area_Top";
            this._ArtAdministratorPlugin_Toolbars_Dock_Area_Top.Size = new Size(0x108, 0x19);
            this._ArtAdministratorPlugin_Toolbars_Dock_Area_Top.ToolbarsManager = this.ultraToolbarsManager1;
            this._ArtAdministratorPlugin_Toolbars_Dock_Area_Bottom.AccessibleRole = AccessibleRole.Grouping;
            this._ArtAdministratorPlugin_Toolbars_Dock_Area_Bottom.BackColor = Color.FromArgb(158, 190, 245);
            this._ArtAdministratorPlugin_Toolbars_Dock_Area_Bottom.DockedPosition = DockedPosition.Bottom;
            this._ArtAdministratorPlugin_Toolbars_Dock_Area_Bottom.ForeColor = SystemColors.ControlText;
            this._ArtAdministratorPlugin_Toolbars_Dock_Area_Bottom.Location = new Point(0, 0x198);
            this._ArtAdministratorPlugin_Toolbars_Dock_Area_Bottom.Name = "_ArtAdministratorPlugin_Toolbars_Dock_Area_Bottom";
            this._ArtAdministratorPlugin_Toolbars_Dock_Area_Bottom.Size = new Size(0x108, 0);
            this._ArtAdministratorPlugin_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.ultraToolbarsManager1;
            this.repositoryExplorerControl2.AllowOnlySelectionOfLastSchemaVersion = false;
            this.repositoryExplorerControl2.ExportAndImportDirectory = "";
            this.repositoryExplorerControl2.Dock = DockStyle.Fill;
            this.repositoryExplorerControl2.Location = new Point(0, 0x19);
            this.repositoryExplorerControl2.Name = "repositoryExplorerControl2";
            this.repositoryExplorerControl2.ReadOnly = false;
            this.repositoryExplorerControl2.RepositoryMode = RepositoryMode.DeveloperStudio;
            this.repositoryExplorerControl2.SelectMode = false;
            this.repositoryExplorerControl2.Size = new Size(0x108, 0x17f);
            this.repositoryExplorerControl2.TabIndex = 5;
            base.Controls.Add(this.repositoryExplorerControl2);
            base.Controls.Add(this._ArtAdministratorPlugin_Toolbars_Dock_Area_Left);
            base.Controls.Add(this._ArtAdministratorPlugin_Toolbars_Dock_Area_Right);
            base.Controls.Add(this._ArtAdministratorPlugin_Toolbars_Dock_Area_Top);
            base.Controls.Add(this._ArtAdministratorPlugin_Toolbars_Dock_Area_Bottom);
            base.Name = "ArtRepositoryExplorer";
            base.Size = new Size(0x108, 0x198);
            ((ISupportInitialize)(this.ultraToolbarsManager1)).EndInit();
            base.ResumeLayout(false);
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<ServerConnection> GetServerConnections()
        {
            return this.repositoryExplorerControl2.GetServerConnections();
        }

        private void ultraToolbarsManager1_ToolClick(object sender, ToolClickEventArgs e)
        {
            if (e.Tool.Key == "RegisterServer")
            {
                this.repositoryExplorerControl2.RegisterServer();
            }
            else if (e.Tool.Key == "UnregisterServer")
            {
                this.repositoryExplorerControl2.UnregisterSelectedServer();
            }
            else if (e.Tool.Key == "NewRepository")
            {
                this.repositoryExplorerControl2.CreateRepository();
            }
            else if (e.Tool.Key == "RemoveRepository")
            {
                this.repositoryExplorerControl2.DeleteSelectedRepository();
            }
        }

        private UltraToolbarsDockArea _ArtAdministratorPlugin_Toolbars_Dock_Area_Bottom;
        private UltraToolbarsDockArea _ArtAdministratorPlugin_Toolbars_Dock_Area_Left;
        private UltraToolbarsDockArea _ArtAdministratorPlugin_Toolbars_Dock_Area_Right;
        private UltraToolbarsDockArea _ArtAdministratorPlugin_Toolbars_Dock_Area_Top;
        private UltraToolbarsManager ultraToolbarsManager1;
        private DrabeTix.Art.Repository.Gui.RepositoryExplorerControl repositoryExplorerControl2;
    }
}
