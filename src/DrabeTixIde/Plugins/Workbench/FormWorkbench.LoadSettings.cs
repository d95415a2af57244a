/*
 * Rebuilds the workbench's toolbars, menus and docking panes from an XML layout file, or from the
 * workbench extension plugins alone when no layout file is found. LoadSettings first resolves a
 * layout file and restores the window size recorded for it. It then clears the toolbar and dock
 * managers and recreates toolbars, tools and dock areas from the XML. Extensions receive
 * InitializeLayout before pane visibility, pinning and sizes are applied, and
 * InitializeLayoutComplete after updates end. SetFirstInGroupTools reapplies the first-in-group
 * flags gathered while tools were loaded, and the layoutLoading flag makes nested calls during a
 * load return at once.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Ide;
using DrabeTix.Runtime.Configuration;
using Infragistics.Win;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinStatusBar;
using Infragistics.Win.UltraWinTabbedMdi;
using Infragistics.Win.UltraWinToolbars;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;

namespace DrabeTix.Ide.Plugins.Workbench
{
	public partial class FormWorkbench : Form, IWorkbench, ICore
	{

		#region IWorkbench Member
		#endregion

		#region Layout loading and saving
		/// <summary>
		/// Returns true at once while another load is running. Returns false when the dialog is
		/// cancelled or the XML cannot be loaded, and true otherwise, including when no file exists
		/// and only extensions build the layout.
		/// </summary>
		private bool LoadSettings(string name, bool showDialog)
		{
			if (layoutLoading)
			{
				return true;
			}
			layoutLoading = true;
			// layoutDir stays empty when neither layoutDirectory nor layoutFile is set, so a
			// relative name is then used as given.
			var layoutDir = string.Empty;
			if (layoutDirectory == null || layoutDirectory == string.Empty)
			{
				if (layoutFile != null && layoutFile != string.Empty)
				{
					layoutDir = GetUserLayoutDirectory();
				}
			}
			else
			{
				layoutDir = layoutDirectory;
			}
			var completeName = string.Empty;
			// A rooted name is used unchanged; otherwise, for example, name "Debug" with layoutDir
			// "C:\L" gives "C:\L\Debug".
			if (name != null && name != string.Empty && Path.IsPathRooted(name))
			{
				completeName = name;
			}
			else
			{
				completeName = Path.Combine(layoutDir, name);
			}
			// A file picked in the dialog replaces the name computed above; cancelling resets
			// layoutLoading before returning.
			if (showDialog)
			{
				var openDialog = new OpenFileDialog
				{
					AddExtension = true,
					CheckFileExists = true,
					Multiselect = false,
					Title = "Load layout"
				};
				if (layoutExtension == null || layoutExtension == string.Empty)
				{
					openDialog.DefaultExt = ".layout";
				}
				else
				{
					openDialog.DefaultExt = layoutExtension;
				}
				if (layoutFilter == null || layoutFilter == string.Empty)
				{
					openDialog.Filter = "DrabeTix IDE Layouts|*.layout";
				}
				else
				{
					openDialog.Filter = layoutFilter;
				}
				openDialog.RestoreDirectory = true;
				openDialog.InitialDirectory = layoutDir;
				if (openDialog.ShowDialog() != DialogResult.OK)
				{
					layoutLoading = false;
					return false;
				}
				completeName = openDialog.FileName;
			}
			// Probes the exact path, then the path plus ".layout", then "<completeName>.layout"
			// under the plugin's layouts folder, and finally falls back to Default.layout there.
			// Because Path.Combine returns a rooted second argument unchanged, the third probe
			// differs from the second only for relative names.
			if (!System.IO.File.Exists(completeName))
			{
				if (!System.IO.File.Exists(completeName + ".layout"))
				{
					if (!System.IO.File.Exists(Path.Combine(Platform.Instance.PluginDirectory, Path.Combine("layouts", completeName + ".layout"))))
					{
						layoutFile = Path.Combine(Platform.Instance.PluginDirectory, Path.Combine("layouts", "Default.layout"));
					}
					else
					{
						layoutFile = Path.Combine(Platform.Instance.PluginDirectory, Path.Combine("layouts", completeName + ".layout"));
					}
				}
				else
				{
					layoutFile = completeName + ".layout";
				}
			}
			else
			{
				layoutFile = completeName;
			}
			// fileName, without its extension, is matched against the entries of layoutNames
			// below.
			var fileName = Path.GetFileNameWithoutExtension(layoutFile);
			var dir = Path.GetDirectoryName(layoutFile);
			// The directory is remembered in layoutDirectory only if it is not the plugin
			// directory, its layouts folder or the executing assembly's folder, compared
			// case-insensitively. Loading a built-in layout therefore leaves the user's layout
			// directory as it was.
			if (dir.ToLower() != Platform.Instance.PluginDirectory.ToLower() && dir.ToLower() != (Path.Combine(Platform.Instance.PluginDirectory, "layouts").ToLower()) && dir.ToLower() != System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location).ToLower())
			{
				layoutDirectory = dir;
			}
			var hasError = false;
			if (System.IO.File.Exists(layoutFile))
			{
				var xmlDocument = new XmlDocument();
				try
				{
					xmlDocument.Load(layoutFile);
				}
				catch
				{
					// A load or parse failure reports the file and returns false before anything
					// in the current UI is cleared.
					MessageBox.Show(layoutFile + " is not a proper layout file.", "Layout couldn't be loaded.", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					hasError = true;
					layoutLoading = false;
				}
				if (!hasError)
				{
					currentLayout = layoutFile;
					// layoutNames and layoutSizes are parallel ';' lists, where the i-th name
					// pairs with the i-th "width:height". For example, names "Default;Debug" with
					// sizes "1024:768;1280:1024" give Debug.layout a size of 1280 by 1024. A
					// missing or malformed entry ends the search, and non-numeric values are
					// ignored.
					if (layoutNames != string.Empty)
					{
						var shortNames = layoutNames.Split(';');
						var i = 0;
						foreach (var s in shortNames)
						{
							if (s == fileName)
							{
								var dims = layoutSizes.Split(';');
								if (dims.Length <= i)
								{
									break;
								}
								var size = dims[i].Split(':');
								if (size.Length != 2)
								{
									break;
								}
								try
								{
									var width = int.Parse(size[0]);
									var height = int.Parse(size[1]);
									Height = height;
									Width = width;
								}
								catch
								{
								}
							}
							i++;
						}
					}

					// Redraw, layout and updates are suspended so the rebuild is not painted
					// piecemeal. Each suspension is undone at the end of the try block or in its
					// catch.
					SetRedraw(ultraDockManager.HostControl, false, false);
					ultraDockManager.SuspendLayout();
					ultraToolbarsManager.BeginUpdate();
					ultraDockManager.BeginUpdate();
					try
					{

					// Everything is removed first, so the layout file fully replaces the existing
					// panes, areas, tools and toolbars.
					ultraDockManager.ControlPanes.Clear();
					ultraDockManager.DockAreas.Clear();
					ultraToolbarsManager.Tools.Clear();
					ultraToolbarsManager.Toolbars.Clear();

					// autoHidden collects list items, from LoadPane and from each dock area, whose
					// visibility, selection and pinning are applied only after the extensions run.
					// firstInGroupTools maps tool keys to first-in-group values recorded by
					// LoadTools.
					var autoHidden = new ArrayList();
					var firstInGroupTools = new Hashtable();

					SetSatusInfoLayout(layoutFile);

					// A missing or unreadable flag leaves the manager's current setting in place.
					try
					{
						var largMenuNode = xmlDocument.SelectSingleNode("/Layout/Tools/largeImagesOnMenu");
						if (largMenuNode != null)
						{
							ultraToolbarsManager.UseLargeImagesOnMenu = largMenuNode.InnerText.ToLower() == "true";
						}
					}
					catch
					{
					}


					try
					{
						var largeToolbarNode = xmlDocument.SelectSingleNode("/Layout/Tools/largeImagesOnToolbar");
						if (largeToolbarNode != null)
						{
							ultraToolbarsManager.UseLargeImagesOnToolbar = largeToolbarNode.InnerText.ToLower() == "true";
						}
					}
					catch
					{
					}

					//External Toolbars & Tools
					foreach (XmlNode node in xmlDocument.SelectNodes("/Layout/Tools/Toolbar"))
					{
						// A toolbar without a key is skipped along with its tools. "Menu" and
						// "visible" are compared case-sensitively against "True" and "False",
						// unlike the pane flags, which are lowercased.
						var toolbarName = GetSubnodeText(node, "key");
						var visible = GetSubnodeText(node, "visible");
						var dockedColumn = GetSubnodeText(node, "dockedColumn");
						var dockedRow = GetSubnodeText(node, "dockedRow");
						var isMenu = GetSubnodeText(node, "Menu");
						UltraToolbar toolbar = null;
						if (toolbarName != null)
						{
							toolbar = ultraToolbarsManager.Toolbars.AddToolbar(toolbarName);
							toolbar.Text = toolbarName;
							toolbar.IsMainMenuBar = (isMenu == "True");

							// Unparsable row or column values leave the toolbar's default
							// position.
							try
							{
								toolbar.DockedRow = int.Parse(dockedRow);
							}
							catch
							{
							}
							try
							{
								toolbar.DockedColumn = int.Parse(dockedColumn);
							}
							catch
							{
							}

							// The main menu bar's visibility is never changed here.
							if (!toolbar.IsMainMenuBar)
							{
								if (visible == "False")
								{
									toolbar.Visible = false;
								}
								else
								{
									toolbar.Visible = true;
								}
							}

							foreach (XmlNode subNode in node.SelectNodes("Tool"))
							{
								if (toolbar != null)
									LoadTools(toolbar.Tools, subNode, firstInGroupTools);
							}
						}
					}

					//External Tools
					foreach (XmlNode node in xmlDocument.SelectNodes("/Layout/Tools/Tool"))
					{
						// Top-level Tool nodes are passed a null collection rather than a
						// toolbar's tools, so they are loaded without belonging to any toolbar.
						LoadTools(null, node, firstInGroupTools);
					}

					// Snapshots the keys of the tools defined by the layout file, before the
					// standard menu elements and the extensions add their own.
					layoutCommands = new List<string>();

					foreach (ToolBase t in ultraToolbarsManager.Tools)
					{
						layoutCommands.Add(t.Key);
					}
					var sizedAreas = new List<SizedArea>();
					// load panes
					foreach (XmlNode node in xmlDocument.SelectNodes("/Layout/DockAreaPane"))
					{
						var location = GetSubnodeText(node, "dockedLocation");
						var childStyle = GetSubnodeText(node, "childPaneStyle");
						var width = GetSubnodeText(node, "width");
						var height = GetSubnodeText(node, "height");
						var visiblePane = GetSubnodeText(node, "firstVisiblePane");
						var tabIndex = GetSubnodeText(node, "selectedTabIndex");
						var visible = GetSubnodeText(node, "visible");
						var minimized = GetSubnodeText(node, "minimized");
						var locationX = GetSubnodeText(node, "locationX");
						var locationY = GetSubnodeText(node, "locationY");

						// An unknown or missing dockedLocation falls back to Floating, and an
						// unknown childPaneStyle falls back to TabGroup.
						var dockLocation = DockedLocation.Floating;
						switch (location)
						{
							case "DockedBottom":
								dockLocation = DockedLocation.DockedBottom;
								break;
							case "DockedLeft":
								dockLocation = DockedLocation.DockedLeft;
								break;
							case "DockedRight":
								dockLocation = DockedLocation.DockedRight;
								break;
							case "DockedTop":
								dockLocation = DockedLocation.DockedTop;
								break;
							case "Floating":
								dockLocation = DockedLocation.Floating;
								break;
							default:
								dockLocation = DockedLocation.Floating;
								break;
						}

						var style = ChildPaneStyle.TabGroup;
						switch (childStyle)
						{
							case "HorizontalSplit":
								style = ChildPaneStyle.HorizontalSplit;
								break;
							case "SlidingGroup":
								style = ChildPaneStyle.SlidingGroup;
								break;
							case "TabGroup":
								style = ChildPaneStyle.TabGroup;
								break;
							case "VerticalSplit":
								style = ChildPaneStyle.VerticalSplit;
								break;
							default:
								style = ChildPaneStyle.TabGroup;
								break;
						}

						var head = new DockAreaPane(dockLocation)
						{
							ChildPaneStyle = style
						};
						// Only an exact "Floating" value restores a position, and bad coordinates
						// leave the default position.
						if (location == "Floating")
						{
							try
							{
								head.FloatingLocation = new Point(int.Parse(locationX), int.Parse(locationY));
							}
							catch
							{
							}
						}

						// The area is added to the manager before LoadPane fills its pane
						// collection.
						ultraDockManager.DockAreas.Add(head);

						LoadPane(node, head.Panes, ref autoHidden);
						try
						{
							// Sizes are applied later, near the end of the update. An area with
							// unparsable width or height is left out and keeps the size the
							// manager gives it.
							sizedAreas.Add(new SizedArea(new Size(int.Parse(width), int.Parse(height)), head));
						}
						catch
						{
						}

						if (visible.ToLower() == "false")
						{
							head.Close();
						}

						if (minimized.ToLower() == "true")
						{
							head.Minimized = true;
						}
						else
						{
							head.Minimized = false;
						}

						// add the elements for later
						var tmp = new DockableAreaListItem
						{
							Pane = head,
							FirstVisiblePane = visiblePane,
							visible = visible.ToLower() != "false",
							minimized = minimized.ToLower() == "true"
						};
						// A TabIndex of -1 marks that no tab selection is restored for this area.
						try
						{
							var index = int.Parse(tabIndex);
							tmp.TabIndex = index;
						}
						catch
						{
							tmp.TabIndex = -1;
						}
						autoHidden.Add(tmp);
					}
					// LayoutLoaded fires once the file's panes exist, before the standard menu
					// elements and the extensions are added.
					if (LayoutLoaded != null)
					{
						LayoutLoaded(this, new IdeLayoutEventArgs(layoutFile));
					}

					CreateStandardMenuElements();

					// After GlobalLoadedTools is reset, any tool whose key is not added to it
					// again before the loop below is hidden.
					ResetGlobalLoadedTools();

					// Each extension is created and initialized in turn, and its elapsed time is
					// added to the manifest's InitializeTimeSpan. On failure, the splash is taken
					// off top so the error box can be seen, and loading continues with the next
					// extension.
					var manifests = Platform.Instance.PluginRegistry.GetManifestsFor("DrabeTix.Ide.Plugins.Workbench.DefaultWorkbench", "IWorkbenchExtension");
					foreach (IManifest manifest in manifests)
					{
						var sw1 = new Stopwatch();
						sw1.Start();
						try
						{
							var extension = manifest.CreateExecutableExtension();
							((IWorkbenchExtension)extension).InitializeLayout(this);
						}
						catch (Exception ex)
						{
							Visible = true;
							Activate();
							Splash.SetOnTopProperty(false);
							MessageBox.Show(ex.Message, "Error while loading..");
							Splash.SetOnTopProperty(true);
						}
						sw1.Stop();
						manifest.InitializeTimeSpan = manifest.InitializeTimeSpan.Add(sw1.Elapsed);
					}


					foreach (ToolBase currentTool in ultraToolbarsManager.Tools)
					{
						if (!GlobalLoadedTools.Contains(currentTool.Key))
						{
							currentTool.SharedProps.Visible = false;
						}
					}

					// Applies the deferred state of each item in order: the first visible pane and
					// selected tab for area or group panes, then show or close, then pinning.
					// Pinning is skipped for floating panes and for pinned values other than
					// "true" or "false", and pinning errors are ignored.
					foreach (DockableAreaListItem i in autoHidden)
					{
						if (i.FirstVisiblePane != string.Empty)
						{
							if (typeof(DockAreaPane).IsInstanceOfType(i.Pane))
							{
								var areaPane = (DockAreaPane)i.Pane;
								if (areaPane.Panes.Exists(i.FirstVisiblePane))
								{
									areaPane.Panes[i.FirstVisiblePane].Show();
								}
								if (i.TabIndex != -1)
								{
									areaPane.SelectedTabIndex = i.TabIndex;
								}
							}
							if (typeof(DockableGroupPane).IsInstanceOfType(i.Pane))
							{
								var groupPane = (DockableGroupPane)i.Pane;
								if (groupPane.Panes.Exists(i.FirstVisiblePane))
								{
									groupPane.Panes[i.FirstVisiblePane].Show();
								}
								if (i.TabIndex != -1)
								{
									groupPane.SelectedTabIndex = i.TabIndex;
								}
							}
						}
						if (i.visible)
						{
							i.Pane.Show();
						}
						else
						{
							// Before a hidden control pane is closed, its hosted control is hidden
							// too.
							if (typeof(DockableControlPane).IsInstanceOfType(i.Pane))
							{
								var pane = (DockableControlPane)i.Pane;
								pane.Control?.Hide();
							}
							i.Pane.Close();
						}
						try
						{
							if (i.Pane.DockedState != DockedState.Floating)
							{
								if (i.pinned == "true")
								{
									i.Pane.Pin();
								}
								if (i.pinned == "false")
								{
									i.Pane.Unpin();
								}
							}
						}
						catch
						{
						}
					}
					autoHidden.Clear();

					// Control panes that end up with no hosted control are marked closed. This
					// covers panes directly in an area and one level inside group panes.
					foreach (DockAreaPane area in ultraDockManager.DockAreas)
					{
						foreach (DockablePaneBase pane in area.Panes)
						{
							if (typeof(DockableControlPane).IsInstanceOfType(pane))
							{
								var control = (DockableControlPane)pane;
								if (control.Control == null)
								{
									control.Closed = true;
								}
							}
							if (typeof(DockableGroupPane).IsInstanceOfType(pane))
							{
								foreach (DockablePaneBase child in ((DockableGroupPane)pane).Panes)
								{
									if (typeof(DockableControlPane).IsInstanceOfType(child))
									{
										var control = (DockableControlPane)child;
										if (control.Control == null)
										{
											control.Closed = true;
										}
									}
								}
							}
						}
					}
					// First-in-group flags are set only now, once every tool and toolbar instance
					// exists.
					foreach (UltraToolbar toolbar in ultraToolbarsManager.Toolbars)
					{
						SetFirstInGroupTools(toolbar.Tools, firstInGroupTools);
					}
					ultraToolbarsManager.EndUpdate();

					// Sizes are set after the toolbar update ends but while the dock manager is
					// still in its update.
					foreach (var area in sizedAreas)
					{
						area.Pane.Size = area.Size;
					}

					ultraDockManager.EndUpdate();
					ultraDockManager.ResumeLayout();
					// The flag is cleared before InitializeLayoutComplete, so a LoadSettings call
					// made by an extension from there runs instead of returning early.
					layoutLoading = false;

					foreach (IManifest manifest in manifests)
					{
						var sw1 = new Stopwatch();
						sw1.Start();
						try
						{
							var extension = (IWorkbenchExtension)manifest.CreateExecutableExtension();
							extension.InitializeLayoutComplete();
						}
						catch (Exception ex)
						{
							Visible = true;
							Activate();
							Splash.SetOnTopProperty(false);
							MessageBox.Show(ex.Message, "Error while loading..");
							Splash.SetOnTopProperty(true);
						}
						sw1.Stop();
						manifest.InitializeTimeSpan = manifest.InitializeTimeSpan.Add(sw1.Elapsed);
					}

					SetRedraw(ultraDockManager.HostControl, true, true);
					}
					catch
					{
						// If the failure came before updates ended, the managers are ended and
						// resumed and the flag is cleared. Redraw is always restored, then the
						// exception is rethrown.
						if (layoutLoading)
						{
							ultraToolbarsManager.EndUpdate();
							ultraDockManager.EndUpdate();
							ultraDockManager.ResumeLayout();
							layoutLoading = false;
						}
						SetRedraw(ultraDockManager.HostControl, true, true);
						throw;
					}
				}
			}
			else
			{
				// With no layout file at all, the UI is rebuilt from the standard menu elements
				// and the extensions alone, and each extension receives both calls in a row.
				SetRedraw(ultraDockManager.HostControl, false, false);
				ultraDockManager.SuspendLayout();
				ultraToolbarsManager.BeginUpdate();
				ultraDockManager.BeginUpdate();

				ultraDockManager.ControlPanes.Clear();
				ultraDockManager.DockAreas.Clear();
				ultraToolbarsManager.Tools.Clear();
				ultraToolbarsManager.Toolbars.Clear();

				CreateStandardMenuElements();
				var manifests = Platform.Instance.PluginRegistry.GetManifestsFor("DrabeTix.Ide.Plugins.Workbench.DefaultWorkbench", "IWorkbenchExtension");
				foreach (IManifest manifest in manifests)
				{
					var sw1 = new Stopwatch();
					sw1.Start();
					try
					{
						var extension = (IWorkbenchExtension)manifest.CreateExecutableExtension();
						extension.InitializeLayout(this);
						extension.InitializeLayoutComplete();
					}
					catch (Exception ex)
					{
						Visible = true;
						Activate();
						Splash.SetOnTopProperty(false);
						MessageBox.Show(ex.Message, "Error while loading..");
						Splash.SetOnTopProperty(true);
					}
					sw1.Stop();
					manifest.InitializeTimeSpan = manifest.InitializeTimeSpan.Add(sw1.Elapsed);
				}

				ultraDockManager.EndUpdate();
				ultraToolbarsManager.EndUpdate();
				ultraDockManager.ResumeLayout();
				SetRedraw(ultraDockManager.HostControl, true, true);
				layoutLoading = false;
			}
			return !hasError;
		}

		/// <summary>
		/// Walks a tool collection and sets IsFirstInGroup on each tool that has instance
		/// properties and a recorded entry, recursing into popup menus. Tools without an entry keep
		/// their current flag.
		/// </summary>
		private void SetFirstInGroupTools(ToolsCollection toolsCollection, Hashtable firstInGroupTools)
		{
			using (var toolEnumerator = toolsCollection.GetEnumerator())
			{
				while (toolEnumerator.MoveNext())
				{
					var tool = toolEnumerator.Current;
					if (tool.InstanceProps != null && firstInGroupTools.ContainsKey(tool.Key))
					{
						// Only a stored value whose string form is exactly "True", as a boolean
						// true gives, sets the flag; any other value clears it.
						var firstInGroup = firstInGroupTools[tool.Key].ToString() == "True";
						tool.InstanceProps.IsFirstInGroup = firstInGroup;
						tool.InstanceProps.IsFirstInGroup = firstInGroup;
					}
					if (typeof(PopupMenuTool).IsInstanceOfType(tool))
					{
						var menu = (PopupMenuTool)tool;
						SetFirstInGroupTools(menu.Tools, firstInGroupTools);
					}
				}
			}
		}
		#endregion
	}
}
