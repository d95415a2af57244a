/*
 * Serves as the IDE's main window and the host for its core extensions. The constructor loads
 * IdeSettings through the local user configurator, builds the designer UI, adds a fixed-width
 * "Layout" status panel, and restores the window state, position and size and the layout names and
 * sizes from those settings. StartUp then creates and starts every ICoreExtension registered for
 * "DrabeTix.Ide". Close asks each of them to agree before shutting down the command broker and
 * then the extensions. SetSatusInfoLayout shows the current layout file in the status panel.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;

using DrabeTix.Ide;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Ide.Plugins.Workbench
{
	public partial class FormWorkbench : System.Windows.Forms.Form, IWorkbench, ICore
	{
		#region Members
		
		private System.ComponentModel.IContainer components;
		
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsManager ultraToolbarsManager;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _FormWorkbench_Toolbars_Dock_Area_Left;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _FormWorkbench_Toolbars_Dock_Area_Right;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _FormWorkbench_Toolbars_Dock_Area_Top;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _FormWorkbench_Toolbars_Dock_Area_Bottom;
		
		private Infragistics.Win.UltraWinTabbedMdi.UltraTabbedMdiManager ultraTabbedMdiManager;
		
		private Infragistics.Win.UltraWinDock.UltraDockManager ultraDockManager;
		private Infragistics.Win.UltraWinDock.UnpinnedTabArea _FormWorkbenchUnpinnedTabAreaLeft;
		private Infragistics.Win.UltraWinDock.UnpinnedTabArea _FormWorkbenchUnpinnedTabAreaRight;
		private Infragistics.Win.UltraWinDock.UnpinnedTabArea _FormWorkbenchUnpinnedTabAreaTop;
		private Infragistics.Win.UltraWinDock.UnpinnedTabArea _FormWorkbenchUnpinnedTabAreaBottom;
		private Infragistics.Win.UltraWinDock.AutoHideControl _FormWorkbenchAutoHideControl;
		private Infragistics.Win.UltraWinStatusBar.UltraStatusBar ultraStatusBar;
		
		/// <summary>
		/// Filled by Configure in the constructor, then read there for window geometry, layout
		/// names and sizes, and the user layout directory.
		/// </summary>
		private IdeSettings ideSetting = new IdeSettings();
		
		public ArrayList GlobalCommandCache = new ArrayList();
		public ArrayList GlobalLoadedTools = new ArrayList();
		
		private List<string> layoutCommands = new List<string>();
		
		private string currentLayout;
		private string layoutFile = string.Empty;
		private string lastUsedEditor = string.Empty;
		private string product        = string.Empty;
		private bool   closeAllWindows = true;
		private bool showStatusInfoLayout = true;
		private bool closingApplication;
		
		public string layoutNames;
		public string layoutSizes;
		
		[DllImport("User32")] 
		private static extern bool IsWindowVisible(System.IntPtr hWnd);
		[DllImport("user32.dll", CharSet = CharSet.Auto)] 
		private static extern int SendMessage(System.IntPtr hwnd, int wMsg,
			
			System.IntPtr wParam, System.IntPtr lParam); 
		private const int WM_SYSCOMMAND = 0x0112; 
		private const int SC_CLOSE = 0xF060;
		public bool ShowStatusInfoLayout
		{
			get
			{
				return showStatusInfoLayout;
			}
			// Before the constructor creates the panel, only the flag is stored. The panel's
			// visibility changes only when this setter runs after the panel exists.
			set
			{
				showStatusInfoLayout = value;
				if (statusInfoLayout != null)
				{
					statusInfoLayout.Visible = showStatusInfoLayout;
				}
			}
		}
	    [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto)] 
	    private static extern bool RedrawWindow(IntPtr hWnd,IntPtr rectUpdate,IntPtr hrgnUpdate,uint flags);
		private string layoutDirectoryDefault = string.Empty;
		private string layoutDirectoryActual = string.Empty;

	    public string LayoutDirectoryDefault 
	    {
		    get { return layoutDirectoryDefault; }
		    set { layoutDirectoryDefault = value;}
	    }
		
	    public string LayoutDirectoryActual 
	    {
		    get { return layoutDirectoryActual; }
	    }

		#endregion

		#region Construction

		public FormWorkbench()
		{
			// Load "IdeSetting"
			DrabeTix.Runtime.Configuration.ConfiguratorManager.GetLocalUserConfigurator().Configure(
				ideSetting,
				ideSetting.GetType().ToString());
			
			// Required for Windows Form Designer support
			InitializeComponent();

			// This has to come after InitializeComponent, because that is where ultraStatusBar is
			// created.
			statusInfoLayout = ultraStatusBar.Panels.Add("Layout", "Layout", Infragistics.Win.UltraWinStatusBar.PanelStyle.StatusBarPanel);
			statusInfoLayout.Width        = 150;
			statusInfoLayout.SizingMode   = Infragistics.Win.UltraWinStatusBar.PanelSizingMode.Fixed;

			this.Visible = false;
			
			layoutNames = ideSetting.LayoutsNames;
			layoutSizes = ideSetting.LayoutsSizes;
 			
			// WindowState is assigned before Top, Left, Height and Width, so the bounds are
			// applied on top of the restored state.
			WindowState    = ideSetting.WindowState;
			this.Top       = ideSetting.WindowTop;
			this.Left      = ideSetting.WindowLeft;
			this.Height    = ideSetting.WindowHeight;
			this.Width     = ideSetting.WindowWidth;
			
			layoutDirectoryActual    = ideSetting.UserLayoutDirectory;
			Closed += new EventHandler(FormWorkbench_Closed);
		}
		
		protected override void Dispose( bool disposing )
		{
			// Clean up any resources being used.
			if( disposing ) 
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		
		#endregion

		public System.Windows.Forms.Cursor FormCursor
		{
			set
			{
				Cursor = value;
			}
			get
			{
				return Cursor;
			}
		}
		
		public void StartUp()
		{
			// Each extension is timed on its own. The elapsed time is added to the manifest's
			// existing InitializeTimeSpan rather than replacing it, so repeated starts accumulate.
			foreach (IManifest manifest in Platform.Instance.PluginRegistry.GetManifestsFor("DrabeTix.Ide", "ICoreExtension"))
			{
				Stopwatch timer = new Stopwatch();
				timer.Start();
				
				// A failing extension is reported and skipped, and loading goes on with the next
				// manifest.
				try
				{
					Splash.Status = "Loading Plugin " + manifest.PluginName;
					((ICoreExtension)manifest.CreateExecutableExtension()).StartUp(this);
				}
				catch (Exception exception)
				{
					// Shows and activates the workbench and drops the splash from topmost, so the
					// error box is not hidden behind the splash. Topmost is restored once the box
					// is dismissed.
					Visible = true;
					Activate();
					Splash.SetOnTopProperty(false);
					MessageBox.Show(exception.Message, "Error while loading..");
					Splash.SetOnTopProperty(true);
				}

				timer.Stop();
				manifest.InitializeTimeSpan = manifest.InitializeTimeSpan.Add(timer.Elapsed);
			}

			// The product name is a fallback title, used only when the caption is empty and
			// product is non-empty.
			if (Text == null || Text == String.Empty)
			{
				if (product != null && product != String.Empty)
				{
					Text = product;
				}
			}
		}
		
		public void Close(CancelEventArgs e) 
		{
			ArrayList manifests = Platform.Instance.PluginRegistry.GetManifestsFor("DrabeTix.Ide", "ICoreExtension");
			// Every extension is asked, even after one refuses, because the loop never breaks. Any
			// single false result cancels the close.
			foreach (IManifest manifest in manifests)
			{
				if (!((ICoreExtension)manifest.CreateExecutableExtension()).RequestShutDown())
				{
					e.Cancel = true; 
				}
			}
			
			// This also returns when the caller passed in e.Cancel already set to true, so nothing
			// is shut down in either case.
			if (e.Cancel)
			{
				return;
			}
			
			// The command broker is shut down before any extension's ShutDown runs.
			CommandBroker.Instance.Shutdown();
			foreach (IManifest manifest in manifests)
			{
				((ICoreExtension)manifest.CreateExecutableExtension()).ShutDown();
			}
		}

		#region Get/Save Layout

		
		
		
		
	    bool layoutLoading = false;
	    string layoutDirectory;
	    string layoutFilter;
	    string layoutExtension;
		
	    private Infragistics.Win.UltraWinStatusBar.UltraStatusPanel statusInfoLayout;


		private void SetSatusInfoLayout(string layoutFile)
		{
			// For example, a 30-character name becomes its first 20 characters plus "...", which
			// is 23 characters. Names of up to 23 characters are shown unchanged, and the tooltip
			// always holds the full path.
			string shortStr = System.IO.Path.GetFileNameWithoutExtension(layoutFile);
			if (shortStr.Length > 23)
				shortStr = shortStr.Substring(0, 20) + "...";
			statusInfoLayout.Text          = shortStr;
			statusInfoLayout.ToolTipText   = layoutFile;
		}
		#endregion
	}
}
