/*
 * Reads and writes the window's layout files, which record the toolbars, their tools and nested
 * popup menus, and the docking areas with their panes as hand-written XML text. SaveLayoutFile
 * picks a target path and can let the user choose one in a save dialog. It then writes each
 * toolbar, the manager's full tool list through the recursive SaveTools, and each dock area
 * through the recursive SaveDockablePaneBase. LoadTools and LoadPane read the same element names
 * back, creating or reusing tools and panes and collecting DockableAreaListItem records in a list
 * the caller passes in. Saving updates the shared fields layoutDirectory, layoutDirectoryActual,
 * layoutFile and currentLayout, which GetUserLayoutDirectory and the parameterless SaveLayout read
 * on later calls.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using System.Xml;
using System.ComponentModel;

using Infragistics.Win.UltraWinTabbedMdi;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win;
using Infragistics.Win.UltraWinStatusBar;
using Infragistics.Win.UltraWinDock;
namespace DrabeTix.Ide.Plugins.Workbench
{
    /// <summary>
    /// Implementation of the ore program window.
    /// The standard program window will be extended with
    /// - selectable skins,
    /// - personalized menus and toolbars,
    /// - docking windows and
    /// - statusbar with progress bar
    /// </summary>
    public partial class FormWorkbench : System.Windows.Forms.Form, DrabeTix.Ide.Plugins.Workbench.IWorkbench, DrabeTix.Ide.ICore
    {
		#region PRIVATE METHODS

		/// <summary>
		///  loading of the used tools (their names, dispositions etc.)
		/// </summary>
		private void LoadTools( Infragistics.Win.UltraWinToolbars.ToolsCollectionBase tools, XmlNode toolNode, Hashtable firstInGroupTools )
		{
			string key          = GetSubnodeText(toolNode, "key");
			string caption      = GetSubnodeText(toolNode, "caption");
			string category     = GetSubnodeText(toolNode, "category");
			string type         = GetSubnodeText(toolNode, "type");
			string visible      = GetSubnodeText(toolNode, "visible");
			string separator    = GetSubnodeText(toolNode, "separator");
			string tag          = GetSubnodeText(toolNode, "tag");
			string xmlArrowStyle= GetSubnodeText(toolNode, "DropDownArrowStyle");
			string xmlDisplayStyle= GetSubnodeText(toolNode, "DisplayStyle");

			// An empty key skips the whole element, including its nested tools and its
			// firstInGroupTools entry.
			if ( key != string.Empty )
			{
				// A tool that GetTool returns for this key is reused and only updated, and exists
				// stays true so it is not added to the manager a second time.
				Infragistics.Win.UltraWinToolbars.ToolBase tool = GetTool(key);
				bool exists = true;

				if ( tool == null )
				{
					exists = false;

					// type holds the full .NET type name that SaveTools writes. Any other name
					// leaves tool null, so the block below is skipped and only the
					// firstInGroupTools entry is recorded.
					switch(type)
					{
						case "Infragistics.Win.UltraWinToolbars.PopupMenuTool":
							tool = new Infragistics.Win.UltraWinToolbars.PopupMenuTool(key);
							break;

						case "Infragistics.Win.UltraWinToolbars.LabelTool":
							tool = new Infragistics.Win.UltraWinToolbars.LabelTool(key);
							break;

						case "Infragistics.Win.UltraWinToolbars.ButtonTool":
							tool = new Infragistics.Win.UltraWinToolbars.ButtonTool(key);
							break;

						case "Infragistics.Win.UltraWinToolbars.MdiWindowListTool":
							tool = new Infragistics.Win.UltraWinToolbars.MdiWindowListTool(key);
							break;

						case "Infragistics.Win.UltraWinToolbars.StateButtonTool":
							tool = new Infragistics.Win.UltraWinToolbars.StateButtonTool(key);
							break;

						case "Infragistics.Win.UltraWinToolbars.ComboBoxTool":
                            tool = new Infragistics.Win.UltraWinToolbars.ComboBoxTool(key);
                            ((Infragistics.Win.UltraWinToolbars.ComboBoxTool)tool).ValueList = new Infragistics.Win.ValueList(0);
							break;
					}
				}

                if (tool != null)
                {
                    // Any other text, including empty text, leaves the tool's current DisplayStyle
                    // unchanged.
                    switch (xmlDisplayStyle)
                    {
                        case "Default":
                            tool.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.Default;
                            break;
                        case "TextOnlyInMenus":
                            tool.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.TextOnlyInMenus;
                            break;
                        case "TextOnlyAlways":
                            tool.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.TextOnlyAlways;
                            break;
                        case "ImageOnlyOnToolbars":
                            tool.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageOnlyOnToolbars;
                            break;
                        case "ImageAndText":
                            tool.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
                            break;
                        case "DefaultForToolType":
                            tool.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.DefaultForToolType;
                            break;
                    }

                    // Captions are written with "&" escaped as "&amp;" by SaveTools. Turning that
                    // back into "&" keeps the mnemonic marker, so a round trip through a layout
                    // file leaves the caption the same.
                    caption = caption.Replace("&amp;", "&");
                    tool.SharedProps.Caption = caption;

                    // An absent category keeps the tool's current category rather than clearing
                    // it.
                    if (category != string.Empty)
                    {
                        tool.SharedProps.Category = category;
                    }

                    // Only the exact text False hides the tool, so empty or differently cased text
                    // shows it. SaveTools writes bool ToString output, which is True or False.
                    tool.SharedProps.Visible = (visible == "False" ? false : true);

                    if (!exists)
                    {
                        ultraToolbarsManager.Tools.Add(tool);
                    }

                    // When a target collection is given, the tool is placed in it once, and a key
                    // that is already present is not added again.
                    if ((tools != null) && (ToolsCollectionContains(tools, key) == null))
                    {
                        tools.Add(tool);
                    }

                    // Child elements under Tools/Tool are loaded recursively into this menu's own
                    // collection and share the same firstInGroupTools table.
                    if (type == "Infragistics.Win.UltraWinToolbars.PopupMenuTool")
                    {
                        Infragistics.Win.UltraWinToolbars.PopupMenuTool mnuPopUp = (Infragistics.Win.UltraWinToolbars.PopupMenuTool)tool;

                        // Unknown or empty arrow style text leaves the menu's current style
                        // unchanged.
                        switch (xmlArrowStyle)
                        {
                            case "SegmentedStateButton":
                                mnuPopUp.DropDownArrowStyle = Infragistics.Win.UltraWinToolbars.DropDownArrowStyle.SegmentedStateButton;
                                break;
                            case "Standard":
                                mnuPopUp.DropDownArrowStyle = Infragistics.Win.UltraWinToolbars.DropDownArrowStyle.Standard;
                                break;
                            case "None":
                                mnuPopUp.DropDownArrowStyle = Infragistics.Win.UltraWinToolbars.DropDownArrowStyle.None;
                                break;
                            case "Default":
                                mnuPopUp.DropDownArrowStyle = Infragistics.Win.UltraWinToolbars.DropDownArrowStyle.Default;
                                break;
                            case "Segmented":
                                mnuPopUp.DropDownArrowStyle = Infragistics.Win.UltraWinToolbars.DropDownArrowStyle.Segmented;
                                break;
                        }

                        foreach (System.Xml.XmlNode node in toolNode.SelectNodes("Tools/Tool"))
                        {
                            this.LoadTools(mnuPopUp.Tools, node, firstInGroupTools);
                        }
                    }
                }

                try
                {
                    // Hashtable.Add throws when the key is already present, so only the first
                    // element with a given key reaches the IsFirstInGroup assignment. For repeats
                    // the catch skips it. The flag is true only for the exact text True.
                    firstInGroupTools.Add(key, separator);

                    if (tool.InstanceProps != null)
                    {
                        tool.InstanceProps.IsFirstInGroup = (separator == "True" ? true : false);
                    }
                }
                catch
                {
                    // to bad --> not implemented
                }
            }
		}

		/// <summary>
		/// Creates a pane for each DockablePaneBase child of node, adds it to panes and appends one
		/// DockableAreaListItem per pane to groupPanes. A group pane recurses before its own item
		/// is appended, so its children appear in groupPanes ahead of it.
		/// </summary>
		private void LoadPane(XmlNode node, Infragistics.Win.UltraWinDock.DockablePanesCollection panes, ref ArrayList groupPanes)
		{
			// Declared outside the loop, so once a group pane finds a firstVisiblePane value,
			// every later item in this call carries that value too.
			string firstVisiblePane = string.Empty;

			foreach (System.Xml.XmlNode paneNode in node.SelectNodes("DockablePaneBase"))
			{
				string key          = GetSubnodeText(paneNode, "id");
				string type         = GetSubnodeText(paneNode, "type");
				string text         = GetSubnodeText(paneNode, "text");
				string width        = GetSubnodeText(paneNode, "width");
				string height       = GetSubnodeText(paneNode, "height");
				string selectedTab  = GetSubnodeText(paneNode, "selectedTabIndex");
				string visible      = GetSubnodeText(paneNode, "visible");
				string minimized    = GetSubnodeText(paneNode, "minimized");
				string pin          = GetSubnodeText(paneNode, "pin");
				string closeds      = GetSubnodeText(paneNode, "closed");
				Infragistics.Win.UltraWinDock.DockablePaneBase newPane = null;

				if ( type == "DockableControlPane" )
				{
					Infragistics.Win.UltraWinDock.DockableControlPane cpane = new Infragistics.Win.UltraWinDock.DockableControlPane(key, text);
					cpane.Text = text;
					cpane.Control = null;
					panes.Add(cpane);

					try
					{
						// Pin state and sizes apply only when the new pane is not docked. A
						// failing int.Parse, such as on empty width text, abandons the rest of
						// this block, so the pin state is still applied but the sizes are not.
						if ( cpane.DockedState != Infragistics.Win.UltraWinDock.DockedState.Docked )
						{
							if ( pin.ToLower() == "true" )
							{
								cpane.Pin();
							}

							if ( pin.ToLower() == "false" )
							{
								cpane.Unpin();
							}

							// Example: width 200 and height 150 set Size, FlyoutSize and
							// MinimumSize all to 200 by 150.
							cpane.Size        = new System.Drawing.Size(int.Parse(width), int.Parse(height));
							cpane.FlyoutSize  = new System.Drawing.Size(int.Parse(width), int.Parse(height));
							cpane.MinimumSize = new System.Drawing.Size(int.Parse(width), int.Parse(height));
						}
					}
					catch
					{
						// to bad --> not implemented
					}

					newPane = cpane;
				}

				if ( type == "DockableGroupPane" )
				{
					Infragistics.Win.UltraWinDock.DockableGroupPane gpane = new Infragistics.Win.UltraWinDock.DockableGroupPane();
					gpane.Text = text;

					try
					{
						// A width or height that cannot be parsed leaves the group at its default
						// size.
						gpane.Size = new System.Drawing.Size(int.Parse(width), int.Parse(height));
					}
					catch
					{
						// to bad --> not implemented
					}

					panes.Add(gpane);
					string childPaneStyle = GetSubnodeText(paneNode, "childPaneStyle");
                    // Unknown or empty style text falls back to TabGroup.
                    Infragistics.Win.UltraWinDock.ChildPaneStyle childStyle = Infragistics.Win.UltraWinDock.ChildPaneStyle.TabGroup;

					switch (childPaneStyle)
					{
						case "HorizontalSplit":
							childStyle = Infragistics.Win.UltraWinDock.ChildPaneStyle.HorizontalSplit;
							break;
						case "SlidingGroup":
							childStyle = Infragistics.Win.UltraWinDock.ChildPaneStyle.SlidingGroup;
							break;
						case "TabGroup":
							childStyle = Infragistics.Win.UltraWinDock.ChildPaneStyle.TabGroup;
							break;
						case "VerticalSplit":
							childStyle = Infragistics.Win.UltraWinDock.ChildPaneStyle.VerticalSplit;
							break;
						default:
							childStyle = Infragistics.Win.UltraWinDock.ChildPaneStyle.TabGroup;
							break;
					}

					gpane.ChildPaneStyle = childStyle;
					// Child panes are nested inside this element, so the recursion reads paneNode
					// itself and fills the group's own Panes.
					this.LoadPane(paneNode, gpane.Panes, ref groupPanes);

                    // firstVisiblePane is looked up on the parent element node, not on paneNode,
                    // matching SaveLayoutFile, which writes it at the DockAreaPane level.
                    XmlNode firstVisiblePaneNode = node.SelectSingleNode("firstVisiblePane");

                    if (firstVisiblePaneNode != null && firstVisiblePaneNode.InnerText != string.Empty)
					{
                        firstVisiblePane = firstVisiblePaneNode.InnerText;
						Infragistics.Win.UltraWinDock.DockablePaneBase firstView = this.GetView(firstVisiblePane);
						if ( firstView != null )
						{
							firstView.Show();
						}
					}

					try
					{
						// A missing or non-numeric index leaves the group's current selection as
						// it is.
						int index = int.Parse(selectedTab);
						gpane.SelectedTabIndex = index;
					}
					catch
					{
						// to bad --> not implemented
					}

					newPane = gpane;
				}

				// A pane is closed only when visible is false and neither pin nor closed is false,
				// compared case-insensitively. Example: visible False, pin True and closed True
				// close it, while visible False with pin False keeps it open. Group panes have no
				// pin element, so for them the closed value decides.
				if ( visible.ToLower() == "false" && pin.ToLower() != "false" && closeds.ToLower() != "false" )
				{
					newPane.Close();
				}

				DockableAreaListItem items = new DockableAreaListItem();
				items.FirstVisiblePane = firstVisiblePane;
				items.Pane             = newPane;
				// The stored visible flag is the inverse of the close test above.
				items.visible          = ( visible.ToLower() == "false" && pin.ToLower() != "false" && closeds.ToLower() != "false" ? false : true);
				items.minimized        = ( minimized.ToLower() == "true" ? true : false);

				// int.TryParse sets its out value to 0 when parsing fails, so empty or non-numeric
				// selectedTab text yields 0, not -1.
				int tabIndex = -1;
				int.TryParse(selectedTab, out tabIndex);

				try
				{
					items.TabIndex = tabIndex;
				}
				catch
				{
					// Falls back to -1 if the TabIndex setter throws.
					items.TabIndex = -1;
				}

				groupPanes.Add(items);
			}
		}

		/// <summary>
		/// Save the layout (current tools and their dispositions, docking and dataview
		/// windows with their sizes and dispositions, ...).
		/// </summary>
		public void SaveLayout( string layoutName, bool showSaveAsDialog )
		{
			// Save errors are rethrown as ArgumentException rather than shown to the user.
			this.SaveLayoutFile(layoutName, showSaveAsDialog, true);
		}
		public void SaveLayout()
		{
			// Saves again to currentLayout without a dialog. A null currentLayout becomes
			// Default.layout under the user layout directory.
			this.SaveLayoutFile(currentLayout, false, true);
		}

		/// <summary>
		/// The SaveSettings overloads report errors in a message box instead of throwing, and this
		/// one-argument form always shows the dialog.
		/// </summary>
		private void SaveSettings( string name )
		{
			this.SaveLayoutFile(name, true, false);
		}

		private void SaveSettings( string name, bool showDialog )
		{
			this.SaveLayoutFile(name, showDialog, false);
		}

		/// <summary>
		/// Resolves the target path, optionally asks the user, updates the directory fields, then
		/// writes the file and raises LayoutSaved.
		/// </summary>
		private void SaveLayoutFile( string name, bool showDialog, bool throwExceptions )
		{
			#region save current

			if ( name == null )
			{
				name = "Default";
			}

			string currentDir = System.IO.Directory.GetCurrentDirectory();
			string userDir    = this.GetUserLayoutDirectory();

			// The extension test is case-insensitive: MyLayout.LAYOUT is kept as is, while
			// MyLayout becomes MyLayout.layout.
			if ( ! name.ToLower().EndsWith(".layout") )
			{
				name += ".layout";
			}

			string fileName = string.Empty;

            // An existing rooted path is used as given unless it lies directly in the plugin
            // directory, its layouts subfolder or the executing assembly's folder. Any other
            // rooted path keeps only its file name under userDir, and a relative name is placed
            // under userDir.
            if (name != null && name != string.Empty && System.IO.File.Exists(name) && System.IO.Path.IsPathRooted(name) && System.IO.Path.GetDirectoryName(name).ToLower() != Ide.Platform.Instance.PluginDirectory.ToLower() && System.IO.Path.GetDirectoryName(name).ToLower() != System.IO.Path.Combine(Ide.Platform.Instance.PluginDirectory, "layouts").ToLower() && System.IO.Path.GetDirectoryName(name).ToLower() != System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location).ToLower())
            {
    			fileName = name;
            }
			else if ( System.IO.Path.IsPathRooted(name) )
			{
				fileName = System.IO.Path.Combine(userDir, System.IO.Path.GetFileName(name));
			}
			else
			{
				fileName = System.IO.Path.Combine(userDir, name);
			}

			#endregion

			#region show dialog

			// Cancelling the dialog returns before any field changes, so no file is written and
			// LayoutSaved is not raised.
			if ( showDialog )
			{
				System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();

				dialog.AddExtension		= true;
				dialog.CheckFileExists	= false;
				dialog.Title			= "Save layout as";

				if ( layoutExtension == null || layoutExtension == string.Empty )
				{
					dialog.DefaultExt = ".layout";
				}
				else 
				{
					dialog.DefaultExt = layoutExtension;
				}

				dialog.DefaultExt = ".layout";

				if ( layoutFilter == null || layoutFilter == string.Empty )
				{
					dialog.Filter	= "DrabeTix IDE Layouts|*.layout";
				}
				else
				{
					dialog.Filter	= layoutFilter;
				}

				dialog.RestoreDirectory	= true;
				dialog.InitialDirectory = userDir;

				if ( dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK )
				{
					return;
				}

				fileName = dialog.FileName;
			}

			#endregion

			#region save to property

			string dir = Path.GetDirectoryName(fileName);
            // layoutDirectory follows the chosen file's folder except for the three protected
            // folders also tested above. A save into one of those leaves the previous directory in
            // place.
            if (dir != null && dir.ToLower() != Ide.Platform.Instance.PluginDirectory.ToLower() && dir.ToLower() != System.IO.Path.Combine(Ide.Platform.Instance.PluginDirectory, "layouts").ToLower() && dir.ToLower() != System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location).ToLower())
            {
			    this.layoutDirectory = dir;
            }

            // layoutDirectoryActual mirrors layoutDirectory under the same test.
            // GetUserLayoutDirectory returns it first, so later saves default to this folder.
            if (layoutDirectory != null && layoutDirectory.ToLower() != Ide.Platform.Instance.PluginDirectory.ToLower() && layoutDirectory.ToLower() != System.IO.Path.Combine(Ide.Platform.Instance.PluginDirectory, "layouts").ToLower() && layoutDirectory.ToLower() != System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location).ToLower())
            {
    			this.layoutDirectoryActual = layoutDirectory;
            }
            layoutFile = fileName;

			#endregion

			// try to save the layout file
			try
			{
				// Path.Combine returns fileName unchanged when it is rooted, as a dialog result
				// is, so layoutDirectory only prefixes a relative fileName.
				System.IO.StreamWriter sw = System.IO.File.CreateText(System.IO.Path.Combine(layoutDirectory, fileName));

				// Toolbars, each with its tools, sit inside Tools, followed by the manager's tool
				// list and then one DockAreaPane per dock area. These are the element names the
				// loaders read.
				sw.WriteLine("<Layout>");
				sw.WriteLine(" <Tools>");
				sw.WriteLine("   <largeImagesOnMenu>" + ultraToolbarsManager.UseLargeImagesOnMenu.ToString() + "</largeImagesOnMenu>");
				sw.WriteLine("   <largeImagesOnToolbar>" + ultraToolbarsManager.UseLargeImagesOnToolbar.ToString() + "</largeImagesOnToolbar>");

				using ( Infragistics.Win.UltraWinToolbars.ToolbarsCollection.ToolbarEnumerator toolbarsEnum = ultraToolbarsManager.Toolbars.GetEnumerator() )
				{
					while ( toolbarsEnum.MoveNext() )
					{
						Infragistics.Win.UltraWinToolbars.UltraToolbar toolbar = toolbarsEnum.Current;

						sw.WriteLine("  <Toolbar>");
						sw.WriteLine("      <Menu>" + toolbar.IsMainMenuBar.ToString() + "</Menu>");
						sw.WriteLine("      <dockedColumn>" + toolbar.DockedColumn.ToString() + "</dockedColumn>");
						sw.WriteLine("      <dockedRow>" + toolbar.DockedRow.ToString() + "</dockedRow>");
						sw.WriteLine("      <key>" + toolbar.Key.Replace("&", "&amp;") + "</key>");
						sw.WriteLine("      <visible>" + toolbar.Visible.ToString() + "</visible>");
						this.SaveTools(sw, toolbar.Tools);
						sw.WriteLine("  </Toolbar>");
					}
				}

				// The manager's full collection follows the per-toolbar lists, so a tool placed on
				// a toolbar appears more than once in the file. LoadTools reuses whatever GetTool
				// returns for a repeated key.
				this.SaveTools(sw, ultraToolbarsManager.Tools);
				sw.WriteLine(" </Tools>");

				using ( Infragistics.Win.UltraWinDock.DockAreaPaneEnumerator dockOnEnum = ultraDockManager.DockAreas.GetEnumerator() )
				{
					while ( dockOnEnum.MoveNext() )
					{
						Infragistics.Win.UltraWinDock.DockAreaPane area = dockOnEnum.Current;

						sw.WriteLine("  <DockAreaPane>");
						sw.WriteLine("      <dockedLocation>" + area.DockedLocation.ToString() + "</dockedLocation>");
						sw.WriteLine("      <childPaneStyle>" + area.ChildPaneStyle.ToString() + "</childPaneStyle>");
						sw.WriteLine("      <height>" + area.Size.Height.ToString() + "</height>");
						sw.WriteLine("      <width>" + area.Size.Width.ToString() + "</width>");
						sw.WriteLine("      <visible>" + area.IsVisible.ToString() + "</visible>");

						// The element is omitted when the area has no first visible pane.
						if ( area.FirstVisiblePane != null )
						{
							sw.WriteLine("      <firstVisiblePane>" + area.FirstVisiblePane.Key.Replace("&", "&amp;") + "</firstVisiblePane>");
						}

						sw.WriteLine("      <selectedTabIndex>" + area.SelectedTabIndex + "</selectedTabIndex>");
						sw.WriteLine("      <minimized>" + area.Minimized.ToString() + "</minimized>");
						sw.WriteLine("      <dockedState>" + area.DockedState.ToString() + "</dockedState>");

						// A floating location is written only for floating areas.
						if ( area.DockedLocation == Infragistics.Win.UltraWinDock.DockedLocation.Floating )
						{
							sw.WriteLine("      <locationX>" + area.FloatingLocation.X + "</locationX>");
							sw.WriteLine("      <locationY>" + area.FloatingLocation.Y + "</locationY>");
						}

						using ( Infragistics.Win.UltraWinDock.DockablePaneBaseEnumerator paneEnum = area.Panes.GetEnumerator() )
						{
							while ( paneEnum.MoveNext() )
							{
								Infragistics.Win.UltraWinDock.DockablePaneBase pane = paneEnum.Current;
								this.SaveDockablePaneBase(sw, pane);
							}

							sw.WriteLine("  </DockAreaPane>");
						}
					}
				}

				sw.WriteLine("</Layout>");
				sw.Close();

				// currentLayout changes only after the whole file has been written.
				currentLayout = fileName;

                this.SetSatusInfoLayout(fileName);
			}
			catch (System.Exception ex)
			{
				// With throwExceptions the error leaves as an ArgumentException carrying only the
				// message. Otherwise it is shown in a message box and not rethrown.
				if ( throwExceptions )
				{
					throw new System.ArgumentException(ex.Message);
				}
				else
				{
					System.Windows.Forms.MessageBox.Show(ex.Message);
				}
			}
			finally
			{
				// Runs after success and failure alike, so the working directory is restored and
				// LayoutSaved is raised even when writing failed, before any rethrown
				// ArgumentException leaves the method.
				System.IO.Directory.SetCurrentDirectory(currentDir);

				if ( this.LayoutSaved != null )
				{
					this.LayoutSaved(this, new IdeLayoutEventArgs(System.IO.Path.Combine(this.layoutDirectory, fileName)));
				}
			}
		}

		/// <summary>
		/// Returns layoutDirectoryActual if it is not empty, else layoutDirectoryDefault, else a
		/// folder under LocalApplicationData named by company and then product, creating that
		/// folder when missing.
		/// </summary>
		private string GetUserLayoutDirectory()
		{
            if (layoutDirectoryActual != string.Empty)
            {
                return layoutDirectoryActual;
            }
            if (layoutDirectoryDefault != string.Empty)
            {
                return layoutDirectoryDefault;
            }

			string productName      = DrabeTix.Runtime.Configuration.ConfiguratorManager.ProductName;
			string company          = DrabeTix.Runtime.Configuration.ConfiguratorManager.Company;

			string folder           = Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
			folder                  = Path.Combine(folder, company);

			// An empty configured product name is replaced by a fixed folder name.
			if( productName == null || productName == string.Empty )
			{
				productName = "Capture Document Reader CE";
			}

			folder                  = Path.Combine(folder, productName);

			if ( ! Directory.Exists(folder) )
			{
				Directory.CreateDirectory(folder);
			}

			return folder;
		}

		/// <summary>
		/// Writes one Tool element per tool and recurses into popup menus, so nested menus become
		/// nested Tools elements that LoadTools reads back through Tools/Tool.
		/// </summary>
		private void SaveTools( StreamWriter sw, Infragistics.Win.UltraWinToolbars.ToolsCollectionBase tools )
		{
			using ( Infragistics.Win.UltraWinToolbars.ToolEnumerator toolsEnum = tools.GetEnumerator() )
			{
				while ( toolsEnum.MoveNext() )
				{
					Infragistics.Win.UltraWinToolbars.ToolBase tool = toolsEnum.Current;
					string caption = tool.SharedProps.Caption;
					caption = caption.Replace("&", "&amp;");

					sw.WriteLine("      <Tool>");
					// The full type name from GetType matches the case labels LoadTools switches
					// on.
					sw.WriteLine("        <type>" + tool.GetType().ToString() + "</type>");
					sw.WriteLine("        <caption>" + caption + "</caption>");
					sw.WriteLine("        <visible>" + tool.SharedProps.Visible + "</visible>");

					if ( tool.SharedProps.Category != null &&  tool.SharedProps.Category != string.Empty )
					{
						sw.WriteLine("        <category>" + tool.SharedProps.Category.Replace("&", "&amp;") + "</category>");
					}

					sw.WriteLine("        <key>" + tool.Key.Replace("&", "&amp;") + "</key>");
					sw.WriteLine("        <DisplayStyle>" + tool.SharedProps.DisplayStyle + "</DisplayStyle>");

					// A tag element is written only when the tool has a tag.
					if ( tool.Tag != null )
					{
						sw.WriteLine("        <tag>" + tool.Tag.ToString() + "</tag>");
					}

					// IsFirstInGroupResolved is written as True or False, the text LoadTools
					// compares against.
					sw.WriteLine("        <separator>" + tool.IsFirstInGroupResolved + "</separator>");

					if ( typeof(Infragistics.Win.UltraWinToolbars.PopupMenuTool).IsInstanceOfType(tool) )
					{
						sw.WriteLine("        <DropDownArrowStyle>" + ((Infragistics.Win.UltraWinToolbars.PopupMenuTool)tool).DropDownArrowStyle + "</DropDownArrowStyle>");
						sw.WriteLine("        <Tools>");
						this.SaveTools(sw, ((Infragistics.Win.UltraWinToolbars.PopupMenuTool)tool).Tools);
						sw.WriteLine("        </Tools>");
					}

					sw.WriteLine("      </Tool>");
				}
			}
		}

		/// <summary>
		/// Group panes write their children as nested DockablePaneBase elements, matching the
		/// recursive LoadPane. The element written here is "closed", which LoadPane reads
		/// back.
		/// </summary>
		private void SaveDockablePaneBase( StreamWriter sw, Infragistics.Win.UltraWinDock.DockablePaneBase pane )
		{
			sw.WriteLine("  <DockablePaneBase>");
			sw.WriteLine("      <id>" + pane.Key.Replace("&", "&amp;") + "</id>");
			sw.WriteLine("      <text>" + pane.Text.Replace("&", "&amp;") + "</text>");
			sw.WriteLine("      <height>" + pane.Size.Height.ToString() + "</height>");
			sw.WriteLine("      <width>" + pane.Size.Width.ToString() + "</width>");
			sw.WriteLine("      <visible>" + pane.IsVisible.ToString() + "</visible>");
			sw.WriteLine("      <minimized>"+ pane.Minimized.ToString() + "</minimized>");
			sw.WriteLine("      <dockedState>"+ pane.DockedState.ToString() + "</dockedState>");
			sw.WriteLine("      <closed>"+ pane.Closed.ToString() + "</closed>");

			// Only control panes carry a pin element, and LoadPane treats a missing pin as not
			// false.
			if ( typeof(Infragistics.Win.UltraWinDock.DockableControlPane).IsInstanceOfType(pane) )
			{
				sw.WriteLine("      <pin>"+ ((Infragistics.Win.UltraWinDock.DockableControlPane)pane).Pinned.ToString() + "</pin>");
				sw.WriteLine("      <type>DockableControlPane</type>");
			}

			if ( typeof(Infragistics.Win.UltraWinDock.DockableGroupPane).IsInstanceOfType(pane) )
			{
				sw.WriteLine("      <type>DockableGroupPane</type>");
				Infragistics.Win.UltraWinDock.DockableGroupPane gpane = (Infragistics.Win.UltraWinDock.DockableGroupPane)pane;
				sw.WriteLine("      <selectedTabIndex>" + gpane.SelectedTabIndex + "</selectedTabIndex>");
				sw.WriteLine("      <childPaneStyle>" + gpane.ChildPaneStyle.ToString() + "</childPaneStyle>");

				// Children are written before this element's closing tag, nested to any depth.
				using ( Infragistics.Win.UltraWinDock.DockablePaneBaseEnumerator childEnum = gpane.Panes.GetEnumerator() )
				{
					while ( childEnum.MoveNext() )
					{
						Infragistics.Win.UltraWinDock.DockablePaneBase child = childEnum.Current;
						this.SaveDockablePaneBase(sw, child);
					}
				}
			}

			sw.WriteLine("  </DockablePaneBase>");
		}

        #endregion

        /// <summary>
        /// Forwards to the three-argument overload with false as its last argument.
        /// </summary>
        public void AddMenuItem(string path, CommandItem item)
        {
            AddMenuItem(path, item, false);
        }
	}
}
