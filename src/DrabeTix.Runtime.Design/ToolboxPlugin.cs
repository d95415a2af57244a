/*
 * A docked workbench view whose content switches between a classic toolbox control and a module
 * manager control. The constructor registers the instance with the event and command brokers,
 * builds both child controls once, and shows the classic one. InitializeLayout then adds a View
 * menu command and docks the view at the bottom. Selecting a sitemap project refreshes and shows
 * the module list, and unselecting one brings back the classic toolbox. A module-created event
 * refreshes the list whichever child is on screen.
 */
using System.Windows.Forms;

using DrabeTix.Ide.Plugins.Workbench;

using DrabeTix.Ide.ExplorerBar;
using DrabeTix.Ide;

namespace DrabeTix.Runtime.Design {
	public class ToolboxPlugin : UserControl, IWorkbenchExtension {

        #region fields
        /// <summary>
        /// Set only in InitializeLayout, and read by ToolboxViewActivated, so the menu command
        /// relies on InitializeLayout having run first.
        /// </summary>
        private IWorkbench workbench;
		private CommandItem toolboxPluginCommand;

        private ClassicToolboxControl classicControl;

        private ModuleManagerControl modulesControl;

        private System.ComponentModel.IContainer components;
        #endregion

        #region constructor

        public ToolboxPlugin() {
			DrabeTix.Ide.EventBroker.Instance.Register(this);
            DrabeTix.Ide.CommandBroker.Instance.RegisterHandler(this);
            InitializeComponent();

            // Both children live as long as the plugin does, and switching views only detaches and
            // re-attaches them.
            classicControl = new ClassicToolboxControl();
            modulesControl = new ModuleManagerControl();

            ShowClassicControl();
        }

        #endregion

		#region methods

        private void ShowModulesControl() {
            // Clear detaches the other child without disposing it, so that child keeps its state
            // and can be shown again later.
            this.Controls.Clear();
            this.Controls.Add(modulesControl);
            modulesControl.Dock = System.Windows.Forms.DockStyle.Fill;
        }

        private void ShowClassicControl() {
            this.Controls.Clear();
            this.Controls.Add(classicControl);
            classicControl.Dock = System.Windows.Forms.DockStyle.Fill;
        }

        #endregion

        #region properties

        /// <summary>
        /// Returns the classic control even while the module list is the one displayed.
        /// </summary>
        public ExplorerBar ExplorerBar {
            get { return classicControl; }
        }

        public ModuleManagerControl ModulesControl {
            get { return modulesControl; }
        }

        #endregion
        #region workbench extension

        public void InitializeLayout(IWorkbench workbench) {
			this.workbench = workbench;
			toolboxPluginCommand = new CommandItem("Tool&box",
							 "Toolbox",
							 new CommandItemEventHandler(ToolboxViewActivated),
							 Properties.Resources.toolbox);
			toolboxPluginCommand.Tooltip = "Toolbox";
			workbench.AddMenuItem("View|&View", toolboxPluginCommand);
			workbench.AddView(this, DockingState.DockBottom, "Toolbox", Properties.Resources.toolbox);
		}

		public void InitializeLayoutComplete() {
			// DO NOTHING ... IMPLEMENTS INTERFACE REQUIREMENT 
		}

		public void StartUp(IWorkbench workbench) {
			// DO NOTHING ... IMPLEMENTS INTERFACE REQUIREMENT 
		}

		public void StartUpComplete(IWorkbench workbench) {
			// DO NOTHING ... IMPLEMENTS INTERFACE REQUIREMENT 
		}

		#endregion
		#region Command Handlers

		protected void ToolboxViewActivated(object sender, CommandItemEventArgs e) {
			// Docks this same instance at the bottom again, with the title and icon used in
			// InitializeLayout.
			workbench.AddView(this, DockingState.DockBottom, "Toolbox", Properties.Resources.toolbox);
		}

        #endregion

        #region DrabeTix Client events

        [DrabeTix.Ide.EventSubscription("topic://ProjectSelected")]
        protected void OnProjectSelected(object sender, DrabeTix.Ide.DataEventArgs<DrabeTix.Ide.IWorkspaceProject> e) {

            // Projects of any other type leave the current view unchanged.
            if (e.Data is SitemapProject) {
                // The list is filled before it is attached, so it is current when it appears.
                modulesControl.FillModulesView();
                ShowModulesControl();
                
            }            
        }

        [DrabeTix.Ide.EventSubscription("topic://ProjectUnselected")]
        protected void OnProjectUnselected(object sender, DrabeTix.Ide.DataEventArgs<DrabeTix.Ide.IWorkspaceProject> e) {

            if (e.Data is SitemapProject) {
                ShowClassicControl();               
            }            
        }

        [DrabeTix.Ide.EventSubscription("topic://ProjectModuleCreated")]
        protected void OnProjectModuleCreated(object sender, DrabeTix.Ide.DataEventArgs<object> e) {
            // Refreshes even while the classic control is displayed, so the list is already
            // current the next time a sitemap project is selected.
            modulesControl.FillModulesView();
        }
        
        #endregion

        #region Windows Forms designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
			// Only the designer container is disposed here, and the null check covers disposal
			// before InitializeComponent has created it.
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}

        #endregion
    }
}
