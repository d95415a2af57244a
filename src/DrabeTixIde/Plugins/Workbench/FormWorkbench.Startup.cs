/*
 * Handles the workbench form's startup and shutdown. On load, the form is hidden while StartUp and
 * InitWorkbench run; then it is shown, the splash is closed and any layout error is reported.
 * InitWorkbench starts each registered workbench extension, then picks a layout from the "layout"
 * command-line argument, the last used layout or "Default" and loads it. After that it calls each
 * extension's StartUpComplete and adds the time of both phases to the manifest. On close, window
 * bounds, window state, the layout directory and per-layout sizes are written to ideSetting and
 * serialized for the local user.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Windows.Forms;
using System.Diagnostics;
using System.Reflection;
using System.IO;
using System.Xml;
using DrabeTix.Ide;
using Infragistics.Win.UltraWinTabbedMdi;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinDock;
using DrabeTix.Runtime.Configuration;
using DrabeTix.Ide.Plugins;

namespace DrabeTix.Ide.Plugins.Workbench
{
	public partial class FormWorkbench : System.Windows.Forms.Form, IWorkbench, DrabeTix.Ide.ICore
	{
		#region IWorkbench Members

		#region events

		/// <summary>
		/// Nothing is saved if ideSetting was never set.
		/// </summary>
		private void FormWorkbench_Closed(object sender, System.EventArgs e)
		{
			if (ideSetting == null) return;

			// Bounds are stored only when not maximized, so a maximized close keeps the last
			// normal-state bounds.
			if (this.WindowState != FormWindowState.Maximized)
			{
				ideSetting.WindowTop = this.Top;
				ideSetting.WindowLeft = this.Left;
				ideSetting.WindowHeight = this.Height;
				ideSetting.WindowWidth = this.Width;
			}
			ideSetting.WindowState = this.WindowState;
			ideSetting.UserLayoutDirectory = this.layoutDirectoryActual;

			// layoutNames and layoutSizes are parallel semicolon lists pairing a name with
			// "width:height" by index. For example, with "Default;Big" and "800:600;1024:768",
			// currentLayout "big" and a 1200x900 form, sizes becomes "800:600;1200:900".
			string[] names = new string[0];
			if (this.layoutNames != null)
				names = this.layoutNames.Split(';');
			string[] sizes = new string[0];
			if (this.layoutSizes != null)
				sizes = this.layoutSizes.Split(';');
			int index = 0;
			bool found = false;
			this.layoutNames = string.Empty;
			this.layoutSizes = string.Empty;
			foreach (string name in names)
			{
				if (name != null && currentLayout != null && name.ToLower() == currentLayout.ToLower())
				{
					// If the size list is too short at the matching index, the loop stops and that
					// name and all later names are dropped. found stays false, so currentLayout is
					// appended below with the current size.
					if (sizes.Length <= index)
						break;

					sizes[index] = this.Width.ToString() + ":" + this.Height.ToString();
					found = true;
				}
				
				if (layoutNames == string.Empty)
					layoutNames += name;
				else
					layoutNames += ";" + name;

				// Sizes past the number of names are dropped, since only names drive the loop.
				if (sizes.Length > index)
				{
					if (layoutSizes == string.Empty)
						layoutSizes += sizes[index];
					else
						layoutSizes += ";" + sizes[index];
				}

				index++;
			}
			// A layout not yet listed is appended together with the current form size.
			if (!found)
			{
				if (this.layoutNames == string.Empty)
					this.layoutNames += this.currentLayout;
				else
					this.layoutNames += ";" + this.currentLayout;

				if (this.layoutSizes == string.Empty)
					this.layoutSizes += this.Width.ToString() + ":" + this.Height.ToString();
				else
					this.layoutSizes += ";" + this.Width.ToString() + ":" + this.Height.ToString();
			}

			ideSetting.LayoutsNames = layoutNames;
			ideSetting.LayoutsSizes = layoutSizes;

			try
			{
				string value = this.layoutFile;
				// A layout named "admin", compared ignoring case either as given or as a file name
				// without extension, is never recorded as last used.
				if (value != null && value != string.Empty && value.ToLower() != "admin" && Path.GetFileNameWithoutExtension(value.ToLower()) != "admin")
					ideSetting.LastUsedLayout = value;
			}
			catch
			{
				MessageBox.Show("4");
			}

			// Settings are stored under the full type name of ideSetting.
			XmlConfigurator cfg = ConfiguratorManager.GetLocalUserConfigurator();
			if (cfg != null)
			{
				cfg.Serialize(ideSetting, ideSetting.GetType().ToString());
			}
		}

		/// <summary>
		/// The close is never cancelled here; the event args are passed on to the Close(e)
		/// overload.
		/// </summary>
		private void FormWorkbench_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			e.Cancel = false;

			this.Close(e);
		}

		private void FormWorkbench_Load(object sender, System.EventArgs e)
		{
			string startupStack = string.Empty;

			try
			{
				// When closeAllWindows is false, the "Documents" tool is removed from the toolbar
				// manager. If it is an MdiWindowListTool, it is first removed from the Windows
				// menu.
				if (!this.closeAllWindows && this.ultraToolbarsManager.Tools.Exists("Documents"))
				{
					ToolBase tool = this.ultraToolbarsManager.Tools["Documents"];
					if (typeof(MdiWindowListTool).IsInstanceOfType(tool) && this.ultraToolbarsManager.Toolbars.Exists("Menu") && this.ultraToolbarsManager.Toolbars["Menu"].Tools.Exists("Windows"))
					{
						((PopupMenuTool)this.ultraToolbarsManager.Toolbars["Menu"].Tools["Windows"]).Tools.Remove(tool);
					}
					this.ultraToolbarsManager.Tools.Remove(tool);
				}

				// The form stays hidden while the UI is built; both the catch and finally blocks
				// show it again.
				this.Visible = false;
				base.Activate();

				this.StartUp();
				startupStack = this.InitWorkbench();
			}
			catch (Exception ex)
			{
				this.Visible = true;
				base.Activate();
				Splash.Close();
				// A failure during a layout load would otherwise leave the dock and toolbar
				// managers suspended.
				if (this.layoutLoading)
				{
					this.ultraDockManager.EndUpdate();
					this.ultraToolbarsManager.EndUpdate();
					this.ultraDockManager.ResumeLayout();
					this.layoutLoading = false;
				}

				MessageBox.Show(ex.Message, "Error while starting...", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				this.WindowState = ideSetting.WindowState;
			}
			finally
			{
				this.Visible = true;
				base.Activate();

				Splash.Close();
				// A layout error returned by InitWorkbench is shown only once the form is visible
				// and the splash is gone.
				if (startupStack != string.Empty)
					MessageBox.Show(startupStack);
			}
		}

		#endregion

		/// <summary>
		/// Returns an empty string on success, or a message naming the layout that failed to load.
		/// </summary>
		private string InitWorkbench()
		{
			this.GlobalCommandCache = new ArrayList();
			this.ResetGlobalLoadedTools();
			ArrayList list = DrabeTix.Ide.Platform.Instance.PluginRegistry.GetManifestsFor("DrabeTix.Ide.Plugins.Workbench.DefaultWorkbench", "IWorkbenchExtension");
			foreach (DrabeTix.Ide.IManifest manifest in list)
			{
				Stopwatch watch = new Stopwatch();
				watch.Start();
				((IWorkbenchExtension)manifest.CreateExecutableExtension()).StartUp(this);
				watch.Stop();

				manifest.InitializeTimeSpan = manifest.InitializeTimeSpan.Add(watch.Elapsed);
			}

			//load layout
			string layoutName = string.Empty;
			// Precedence is the command-line "layout" argument, then LastUsedLayout, which also
			// sets layoutFile, then "Default".
			string cmdLayout = parseCommandLineArguments(Environment.GetCommandLineArgs(), "layout");
			if (cmdLayout == null || cmdLayout == string.Empty)
			{
				//try loading last used layout

				if (ideSetting.LastUsedLayout != null && ideSetting.LastUsedLayout.Trim() != string.Empty)
				{
					layoutName = Path.GetFileNameWithoutExtension(ideSetting.LastUsedLayout);
					layoutFile = ideSetting.LastUsedLayout;
				}
				else
				{
					layoutName = "Default";
				}
			}
			else
			{
				layoutName = cmdLayout;
			}

			string startupStack = string.Empty;
			bool layoutLoaded = false;
			// When layoutFile fails to load, the bare name is tried. For example, LastUsedLayout
			// "Work.layout" gives layoutName "Work", and the message reads Cannot load layout file
			// "Work.layout".
			if (layoutFile != string.Empty)
			{
				layoutLoaded = this.LoadSettings(layoutFile, false);
				if (!layoutLoaded)
				{
					startupStack = "Cannot load layout file \"" + layoutName + ".layout\"";
				}
			}

			if (layoutName != string.Empty && !layoutLoaded && !this.LoadSettings(layoutName, false))
			{
				startupStack = "Cannot load layout file \"" + layoutName + ".layout\"";
			}

			Splash.Close();
			foreach (DrabeTix.Ide.IManifest manifest in list)
			{
				Stopwatch watch = new Stopwatch();
				watch.Start();
				// An exception from one extension is shown and the loop moves on to the next. The
				// splash is taken off top only while the message box is open.
				try
				{
					((IWorkbenchExtension)manifest.CreateExecutableExtension()).StartUpComplete(this);
				}
				catch (Exception ex)
				{
					this.Visible = true;
					base.Activate();
					Splash.SetOnTopProperty(false);
					MessageBox.Show(ex.Message, "Error while loading..");
					Splash.SetOnTopProperty(true);
				}
				watch.Stop();
				manifest.InitializeTimeSpan = manifest.InitializeTimeSpan.Add(watch.Elapsed);
			}
			this.SetStatusBarText("Ready");
			return startupStack;
		}

		/// <summary>
		/// The first cached command for a key is bound to its tool; later commands with the same
		/// key are skipped. Each handler is removed before it is added, so repeated calls don't
		/// subscribe it twice. Combo boxes use ToolValueChanged, while other tools use ToolClick.
		/// </summary>
		private void BindEvents()
		{
			ArrayList used = new ArrayList();
			foreach (CommandItem command in this.GlobalCommandCache)
			{
				ToolBase tool = GetTool(command.Key);
				if (tool != null && !used.Contains(command.Key))
				{
					if (typeof(ComboBoxTool).IsInstanceOfType(tool))
					{
						tool.ToolValueChanged -= new ToolEventHandler(command.ValueChanged);
						tool.ToolValueChanged += new ToolEventHandler(command.ValueChanged);
					}
					else
					{
						tool.ToolClick -= new ToolClickEventHandler(command.Clicked);
						tool.ToolClick += new ToolClickEventHandler(command.Clicked);
					}
					used.Add(command.Key);
				}
			}
		}

		/// <summary>
		/// Fills the Layout combo box with the names, without extension, of the *.layout files in
		/// layoutDirectory, or in the plugin directory's "layouts" folder, creating that folder if
		/// needed. The previous selection is kept; if no files exist, Default.layout is saved and
		/// "Default" is selected.
		/// </summary>
		private void listLayouts()
		{
			ComboBoxTool tool = (ComboBoxTool)this.ultraToolbarsManager.Tools["Layout"];
			if (tool == null)
				return;

			string layout = string.Empty;
			if (tool.Value != null)
				layout = tool.Value.ToString();
			tool.ValueList.ValueListItems.Clear();

			string directory = string.Empty;
			if (layoutDirectory == null || layoutDirectory == string.Empty)
			{
				directory = System.IO.Path.Combine(DrabeTix.Ide.Platform.Instance.PluginDirectory, "layouts");
			}
			else
			{
				directory = layoutDirectory;
			}
			if (!Directory.Exists(directory))
			{
				Directory.CreateDirectory(directory);
			}
			string[] files = Directory.GetFiles(directory, "*.layout");
			
			foreach (string file in files)
			{
				tool.ValueList.ValueListItems.Add(Path.GetFileNameWithoutExtension(file));
			}
			if (files.Length == 0)
			{
				this.SaveSettings("Default.layout", false);
				layout = "Default";
			}
			tool.Value = layout;
		}

		/// <summary>
		/// Errors are shown in a message box instead of thrown, and the load result is discarded.
		/// </summary>
		public void LoadLayout(string name)
		{
			try
			{
				this.LoadSettings(name, false);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		private bool LoadSettings(string name)
		{
			return this.LoadSettings(name, true);
		}

		/// <summary>
		/// Returns false for a null or hidden control, when disabling a window that is not visible,
		/// or on any exception. Otherwise it sends the message with 1 to enable or 0 to disable;
		/// when enabling with redraw set, it also calls RedrawWindow.
		/// </summary>
		internal bool SetRedraw(Control control, bool newValue, bool redraw)
		{
			if (control == null)
				return false;
			if (!control.Visible)
				return false;
			try
			{
				IntPtr handle = control.Handle;
				if (!newValue && !IsWindowVisible(handle))
					return false;
				SendMessage(handle, 0xb, newValue ? new IntPtr(1) : IntPtr.Zero, IntPtr.Zero);
				if (newValue & redraw)
					RedrawWindow(handle, IntPtr.Zero, IntPtr.Zero, 1671);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Returns the inner text of the first node matching the path, or an empty string.
		/// </summary>
		private string GetSubnodeText(XmlNode node, string nodeName)
		{
			XmlNode subNode = node.SelectSingleNode(nodeName);
			if (subNode != null && subNode.InnerText != null)
				return subNode.InnerText;
			return string.Empty;
		}

		/// <summary>
		/// Rebuilds the list of tool keys treated as globally loaded; "Documents" is included only
		/// when closeAllWindows is set, matching the removal done in the load handler.
		/// </summary>
		private void ResetGlobalLoadedTools()
		{
			this.GlobalLoadedTools = new ArrayList();

			//add global tools and relevant menus...
			this.GlobalLoadedTools.Add("Load Layout");
			this.GlobalLoadedTools.Add("Save Layout");
			this.GlobalLoadedTools.Add("Save Layout As");
			this.GlobalLoadedTools.Add("Windows");
			this.GlobalLoadedTools.Add("File");
			this.GlobalLoadedTools.Add("Exit");
			if (this.closeAllWindows)
				this.GlobalLoadedTools.Add("Documents");
		}
		#endregion
	}
}
