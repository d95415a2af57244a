/*
 * Builds and edits the workbench's Infragistics menus, toolbars, status bar panels and dock views
 * on behalf of plugins. Menu entries are added through slash-separated paths whose segments may
 * carry a name, caption and shortcut; each segment is looked up or created as a popup menu, and
 * the final CommandItem is attached under the last one. Toolbar items either refresh an existing
 * tool with the same key or add a new tool, creating the toolbar when no toolbar has the given
 * key; while a layout is loading, keys recorded in layoutCommands are not added again. New status
 * panels are inserted at index 1, leaving the first panel to the keyless text and tooltip setters.
 * Lookups go through helpers such as GetTool and FindMenuItem, and a key that resolves to nothing
 * is quietly ignored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinTabbedMdi;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinStatusBar;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Ide;

namespace DrabeTix.Ide.Plugins.Workbench
{
    /// <summary>
    /// The default IDE Workbench.
    /// </summary>
    public partial class FormWorkbench : Form, Ide.Plugins.Workbench.IWorkbench, DrabeTix.Ide.ICore
    {
        /// <summary>
        /// Makes sure the main menu bar holds File (with Exit) and Windows (with Load Layout, Save
        /// Layout and Save Layout As, plus a Documents window list when closeAllWindows is set).
        /// Each tool is registered with the manager only if its key is missing, and is placed on
        /// the bar or popup only if it is not already there, so the method can run again after a
        /// layout has created some of these tools without duplicating keys.
        /// </summary>
        private void CreateStandardMenuElements()
        {
            UltraToolbar MenuToolbar = null;
            // A toolbar keyed "Menu" may already exist, for example from a loaded layout, so an
            // existing one is reused instead of a second one being added.
            if (!ultraToolbarsManager.Toolbars.Exists("Menu"))
            {
                // The UltraToolbar instance, which will represent the MenuToolbar
                MenuToolbar = ultraToolbarsManager.Toolbars.AddToolbar("Menu");
                // Tell the manager that this is the main menubar
                MenuToolbar.Text = "Menu";
                // IsMainMenuBar makes this toolbar act as the form's menu strip rather than an
                // ordinary button bar.
                MenuToolbar.IsMainMenuBar = true;
            }
            else
            {
                MenuToolbar = ultraToolbarsManager.Toolbars["Menu"];
            }

            // The items of the MenuToolbar
            PopupMenuTool mtFile = new PopupMenuTool("File");
            // The ampersand marks the next letter as the keyboard mnemonic, so Alt+F opens this
            // menu.
            mtFile.SharedProps.Caption = "&File";
            mtFile.SharedProps.Category = "File";

            ButtonTool btnExit = new ButtonTool("Exit");
            btnExit.SharedProps.ShowInCustomizer = true;
            btnExit.SharedProps.Caption = "&Exit";
            // Alt+F4 is bound to Exit as its shortcut, and the menu shows it beside the caption.
            btnExit.SharedProps.Shortcut = System.Windows.Forms.Shortcut.AltF4;
            btnExit.SharedProps.Category = "File";

            PopupMenuTool mtWindows = new PopupMenuTool("Windows");
            mtWindows.SharedProps.Caption = "&Windows";
            mtWindows.SharedProps.Category = "Windows";

            ButtonTool btnLoadLayout = new ButtonTool("Load Layout");
            btnLoadLayout.SharedProps.Caption = "L&oad Layout...";
            btnLoadLayout.SharedProps.Category = "Windows";

            ButtonTool btnSaveLayout = new ButtonTool("Save Layout");
            btnSaveLayout.SharedProps.Caption = "S&ave Layout";
            btnSaveLayout.SharedProps.Category = "Windows";

            ButtonTool btnSaveLayoutAs = new ButtonTool("Save Layout As");
            btnSaveLayoutAs.SharedProps.Caption = "&Save Layout As...";
            btnSaveLayoutAs.SharedProps.Category = "Windows";

            // Toolbar and popup collections take instances of tools the manager already holds, so
            // the manager's root Tools collection is filled first; each add is guarded by an
            // Exists check on the key.
            if (!ultraToolbarsManager.Tools.Exists("File"))
            {
                ultraToolbarsManager.Tools.Add(mtFile);
            }
            if (!ultraToolbarsManager.Tools.Exists("Windows"))
            {
                ultraToolbarsManager.Tools.Add(mtWindows);
            }
            if (!ultraToolbarsManager.Tools.Exists("Exit"))
            {
                ultraToolbarsManager.Tools.Add(btnExit);
            }
            if (!ultraToolbarsManager.Tools.Exists("Load Layout"))
            {
                ultraToolbarsManager.Tools.Add(btnLoadLayout);
            }
            if (!ultraToolbarsManager.Tools.Exists("Save Layout"))
            {
                ultraToolbarsManager.Tools.Add(btnSaveLayout);
            }
            if (!ultraToolbarsManager.Tools.Exists("Save Layout As"))
            {
                ultraToolbarsManager.Tools.Add(btnSaveLayoutAs);
            }
            else
            {
                // When Save Layout As is already registered, the registered root tool replaces the
                // fresh instance, so the Windows popup below receives the tool the manager knows.
                btnSaveLayoutAs = (Infragistics.Win.UltraWinToolbars.ButtonTool)ultraToolbarsManager.Tools["Save Layout As"];
            }

            if (!MenuToolbar.Tools.Exists("File"))
            {
                MenuToolbar.Tools.Add(mtFile);
            }
            if (!MenuToolbar.Tools.Exists("Windows"))
            {
                MenuToolbar.Tools.Add(mtWindows);
            }
            else
            {
                // When Windows is already on the menu bar, mtWindows is switched to the registered
                // root tool, so the layout entries below are checked and added against it rather
                // than against the unregistered new popup.
                mtWindows = (PopupMenuTool)ultraToolbarsManager.Tools["Windows"];
            }

            mtFile.Tools.Add(btnExit);

            // Each layout command is added only when the Windows popup lacks that key, so repeated
            // calls leave one entry per key.
            if (!mtWindows.Tools.Exists("Load Layout"))
            {
                mtWindows.Tools.Add(btnLoadLayout);
            }
            if (!mtWindows.Tools.Exists("Save Layout"))
            {
                mtWindows.Tools.Add(btnSaveLayout);
            }
            if (!mtWindows.Tools.Exists("Save Layout As"))
            {
                mtWindows.Tools.Add(btnSaveLayoutAs);
            }

            // The Documents entry is an MdiWindowListTool, which lists the open MDI child windows;
            // it is built only when closeAllWindows is set, and is registered and placed under
            // Windows only if no tool keyed "Documents" exists yet.
            if (closeAllWindows)
            {
                MdiWindowListTool btnDocuments = new MdiWindowListTool("Documents");
                btnDocuments.SharedProps.Caption = "Documents";
                btnDocuments.SharedProps.Category = "Windows";

                if (!ultraToolbarsManager.Tools.Exists("Documents"))
                {
                    ultraToolbarsManager.Tools.Add(btnDocuments);
                    mtWindows.Tools.Add(btnDocuments);
                }
            }
        }

        /// <summary>
        /// Forwards the key and flag unchanged to SetToolSeparator.
        /// </summary>
        public void SetSeparator(string key, bool separator)
        {
            SetToolSeparator(key, separator);
        }

        #region IGuiHandler-Members

        #region Menu

        /// <summary>
        /// Adds a new CommandItem to a given MenuPath.
        /// </summary>
        /// <param name="path">The path to the menuitem
        /// in the following notation: [NameOfTheTopmenu]/[NameOfTheEntry]/...
        /// e.g. &quot;File/Export to XML&quot;
        /// The name parts could be composed
        /// like this: [CaptionOfMenuItem]|[NameOfMenuItem]|[ShortCut]
        /// e.g. %quot;File|mnuFile/Export to XML|mnuExportToXml|Ctrl+S&quot;.
        /// If you just want to specify a new caption you could also do it in
        /// the notation: [NameOfMenuItem]|[CaptionOfMenuItem]|[ShortCut]
        /// e.g. &quot;mnuFile|File/Export to XML&quot;</param>
        /// <param name="item">CommandItem containing the event methods</param>
        /// <param name="onlyIfPathExists">Determines if the Menuitem should be
        /// created, if the Menu(s) specified by path does not exist</param>
        public void AddMenuItem(string path, CommandItem item, bool onlyIfPathExists)
        {
            // The menu bar is fetched or created as in CreateStandardMenuElements, except that its
            // Text is not set here.
            UltraToolbar MenuToolbar = null;

            if (!ultraToolbarsManager.Toolbars.Exists("Menu"))
            {
                MenuToolbar = ultraToolbarsManager.Toolbars.AddToolbar("Menu");
                MenuToolbar.IsMainMenuBar = true;
            }
            else
            {
                MenuToolbar = ultraToolbarsManager.Toolbars["Menu"];
            }

            if (MenuToolbar == null)
            {
                return;
            }

            PopupMenuTool parent;

            //if path is emtpy it refers to the menu
            if (path == String.Empty)
            {
                // With an empty path the item becomes a top-level entry on the menu bar itself;
                // the tool is created from the item first and added only if GetTopMenuTool finds
                // no top-level tool with that key.
                ToolBase tool = CreateTool(item);

                if (GetTopMenuTool(item.Key) == null)
                {
                    MenuToolbar.Tools.Add(tool);
                }

                // The lookup runs again after the add, so the separator flag reaches whichever
                // instance now sits on the bar, new or pre-existing; IsFirstInGroup draws a group
                // line before the tool.
                ToolBase checker = GetTopMenuTool(item.Key);
                if (checker != null)
                {
                    checker.InstanceProps.IsFirstInGroup = item.Separator;
                }
            }
            else
            {
                parent = null;

                // Walks the path one segment at a time, with parent as the popup reached so far.
                // Example: "mnuFile|&File/Export" first resolves or creates popup mnuFile
                // captioned &File, then resolves or creates Export inside it, and the item is
                // placed under Export.
                foreach (string s in path.Split(new char[] { '/' }))
                {
                    // A segment that is empty (as from "File//Export" or a trailing slash), or is
                    // only "&" or "|", throws ArgumentException; popups already created for
                    // earlier segments stay in place.
                    if (s == String.Empty || s == "&" || s == "|")
                    {
                        throw new ArgumentException("Incorrect menu path");
                    }

                    // Segments split on "|" as name|caption|shortcut: "Edit" gives name and
                    // caption "Edit"; "mnuEdit|&Edit" gives name mnuEdit and caption &Edit;
                    // "mnuEdit|&Edit|Ctrl+E" adds the shortcut text; four or more parts throw.
                    string[] parts = s.Split(new char[] { '|' });
                    string caption = String.Empty;
                    string name = string.Empty;
                    string shortcut = string.Empty;

                    if (parts.Length == 1)
                    {
                        caption = parts[0];
                        name = parts[0];
                    }
                    else if (parts.Length == 2)
                    {
                        caption = parts[1];
                        name = parts[0];
                    }
                    else if (parts.Length == 3)
                    {
                        caption = parts[1];
                        name = parts[0];
                        shortcut = parts[2];
                    }
                    else
                    {
                        throw new ArgumentException("Incorrect menu path");
                    }

                    // Each segment name is recorded once in GlobalLoadedTools, even when the walk
                    // later returns early because onlyIfPathExists is set.
                    if (!GlobalLoadedTools.Contains(name))
                    {
                        GlobalLoadedTools.Add(name);
                    }

                    if (parent == null)
                    {
                        // The first segment is looked up without a parent; a tool that exists but
                        // is not a PopupMenuTool is handled as missing, so a plain button with the
                        // same key never becomes a menu parent.
                        ToolBase tool = GetTool(name);

                        if (tool == null || !typeof(PopupMenuTool).IsInstanceOfType(tool))
                        {
                            // With onlyIfPathExists the method stops at the first missing level:
                            // nothing is created at this or any deeper level and the item is not
                            // added.
                            if (onlyIfPathExists)
                            {
                                return;
                            }

                            parent = CreatePopupTool(name, caption, shortcut);

                            // The new popup goes onto the menu bar only when no top-level tool
                            // already has this name.
                            if (GetTopMenuTool(name) == null)
                            {
                                MenuToolbar.Tools.Add(parent);
                            }
                        }
                        else
                        {
                            parent = (PopupMenuTool)tool;

                            // An existing popup takes the caption from the path, so
                            // "mnuFile|&Datei" renames it, while "mnuFile|" gives an empty caption
                            // and leaves the current one unchanged.
                            if (caption != String.Empty)
                            {
                                parent.SharedProps.Caption = caption;
                            }
                        }
                    }
                    else
                    {
                        // Deeper segments are looked up within the current parent; a new popup is
                        // appended to that parent and becomes the parent for the next segment.
                        ToolBase tool = GetTool(name, parent);

                        if (tool == null || !typeof(PopupMenuTool).IsInstanceOfType(tool))
                        {
                            if (onlyIfPathExists)
                            {
                                return;
                            }

                            PopupMenuTool t = CreatePopupTool(name, caption, shortcut);

                            parent.Tools.Add(t);
                            parent = t;
                        }
                        else
                        {
                            parent = (PopupMenuTool)tool;

                            if (caption != String.Empty)
                            {
                                parent.SharedProps.Caption = caption;
                            }
                        }
                    }
                }

                // After the last segment the item itself is created under the deepest popup
                // reached.
                CreateTool(item, parent);
            }
        }

        #endregion

        #region Toolbar

        /// <summary>
        /// Adds or refreshes a CommandItem on the toolbar whose key equals toolBar. If that toolbar
        /// already holds a tool with the item's key, the tool is updated from the item's non-empty
        /// fields and its handlers are rewired; otherwise a new tool is built by CreateTool. When
        /// no toolbar matches, a toolbar keyed and titled toolBar is added with the new tool.
        /// </summary>
        public void AddToolbarItem(string toolBar, CommandItem item)
        {
            // The key is recorded before any toolbar is searched, so it is listed even if the tool
            // turns out not to be added.
            if (!GlobalLoadedTools.Contains(item.Key))
            {
                GlobalLoadedTools.Add(item.Key);
            }

            foreach (UltraToolbar tb in ultraToolbarsManager.Toolbars)
            {
                if (tb.Key == toolBar)
                {
                    foreach (ToolBase t in tb.Tools)
                    {
                        if (t.Key == item.Key)
                        {
                            // We have to update the tool...
                            if (item.Name != string.Empty)
                            {
                                t.SharedProps.Caption = item.Name;
                            }
                            if (item.Tooltip != String.Empty)
                            {
                                t.SharedProps.ToolTipText = item.Tooltip;
                            }
                            if (item.Shortcut != Shortcut.None)
                            {
                                t.SharedProps.Shortcut = item.Shortcut;
                            }
                            // The large image falls back to the small one when ImageLarge is null;
                            // when Image is null neither image changes, even if ImageLarge is set.
                            if (item.Image != null)
                            {
                                t.SharedProps.AppearancesSmall.Appearance.Image = item.Image;

                                if (item.ImageLarge == null)
                                {
                                    t.SharedProps.AppearancesLarge.Appearance.Image = item.Image;
                                }
                                else
                                {
                                    t.SharedProps.AppearancesLarge.Appearance.Image = item.ImageLarge;
                                }
                            }

                            // The item is linked to this form only on this refresh path; new tools
                            // are set up through CreateTool instead.
                            item.Form = this;

                            // A null Tag leaves the tool's current tag in place rather than
                            // clearing it.
                            if (item.Tag != null)
                            {
                                t.Tag = item.Tag;
                            }

                            if (typeof(ComboBoxTool).IsInstanceOfType(t))
                            {
                                // Removing the handler before adding it keeps one subscription for
                                // an item passed again, since delegates on the same target and
                                // method compare equal and removing an absent one does nothing.
                                t.ToolValueChanged -= new ToolEventHandler(item.ValueChanged);
                                t.ToolValueChanged += new ToolEventHandler(item.ValueChanged);

                                ComboBoxTool cbt = t as ComboBoxTool;
                                // The combo's value list is rebuilt from item.List in order,
                                // replacing all earlier entries.
                                cbt.ValueList.ValueListItems.Clear();

                                foreach (object o in item.List)
                                {
                                    cbt.ValueList.ValueListItems.Add(o);
                                }

                                return;
                            }
                            else
                            {
                                // Non-combo tools get the item's Clicked handler, again removed
                                // first so repeat calls do not stack subscriptions.
                                t.ToolClick -= new ToolClickEventHandler(item.Clicked);
                                t.ToolClick += new ToolClickEventHandler(item.Clicked);
                                return;
                            }
                        }
                    }

                    // No tool with this key is on the toolbar yet: during a layout load, keys
                    // listed in layoutCommands are skipped; otherwise a new tool is created and
                    // added.
                    if (layoutLoading)
                    {
                        if (!ToolExist(item.Key))
                        {
                            tb.Tools.Add(CreateTool(item));
                        }
                    }
                    else
                    {
                        tb.Tools.Add(CreateTool(item));
                    }

                    // The separator flag is applied after the add; the refresh branch above
                    // returns before reaching this, so it leaves the separator unchanged.
                    this.SetToolSeparator(item.Key, item.Separator);
                    return;
                }
            }

            // Add a new Toolbar
            if (!layoutLoading || !ToolExist(item.Key))
            {
                // No toolbar had the given key, so one is created with its key and Text both set
                // to toolBar; during a layout load this is skipped when layoutCommands already
                // names the item's key.
                UltraToolbar tb = ultraToolbarsManager.Toolbars.AddToolbar(toolBar);
                tb.Text = toolBar;
                tb.Tools.Add(CreateTool(item));
            }
        }

        /// <summary>
        /// Linear, case-sensitive search of layoutCommands for p; an empty list gives false.
        /// </summary>
        private bool ToolExist(string p)
        {
            foreach (string s in layoutCommands)
            {
                if (s == p)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion

        #region Statusbar

        /// <summary>
        /// Adds a statusbarpanel to the IDE's statusbar.
        /// </summary>
        /// <param name="name">the name/key of the panel</param>
        /// <param name="text">the text of the panel</param>
        /// <param name="width">the width of the panel</param>
        /// <param name="tooltip">the tooltip of the panel</param>
        public void AddStatusBarPanel(string name, string text, int width, string tooltip)
        {
            // A null name throws ArgumentNullException, an empty one ArgumentException.
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            if (name == string.Empty)
            {
                throw new ArgumentException("name");
            }

            //search the collection for existing panels
            foreach (UltraStatusPanel panel in ultraStatusBar.Panels)
            {
                // Keys compare exactly; when a panel with this key exists the call returns without
                // changing that panel's text, width or tooltip.
                if (panel.Key == name)
                {
                    //and return it if the panel already exists
                    return;
                }
            }

            //create the new panel
            UltraStatusPanel newpanel = new UltraStatusPanel();
            // Index 1 places each new panel right after the first one, so panels added later come
            // before those added earlier.
            newpanel.Key = name;
            //insert it after the first panel
            ultraStatusBar.Panels.Insert(
                1,      //second panel
                newpanel);
            newpanel.Text = text;
            newpanel.Style = (PanelStyle)11;
            newpanel.Width = width;
            // The tooltip is stored as given, including null or empty, unlike the control overload
            // below.
            newpanel.ToolTipText = tooltip;
            // Fixed sizing keeps the panel at the requested width instead of letting the status
            // bar resize it.
            newpanel.SizingMode = PanelSizingMode.Fixed;
        }

        /// <summary>
        /// Adds a statusbarpanel to the IDE's statusbar.
        /// </summary>
        /// <param name="control">the embedded control</param>
        /// <param name="name">the name/key of the panel</param>
        /// <param name="width">the width of the panel</param>
        /// <param name="tooltip">the tooltip of the panel</param>
        public void AddStatusBarPanel(Control control, string name, int width, string tooltip)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            if (name == string.Empty)
            {
                throw new ArgumentException("name");
            }

            //check, if name/key already exists

            //search the collection for existing panels
            foreach (UltraStatusPanel panel in ultraStatusBar.Panels)
            {
                if (panel.Key == name)
                {
                    //and return it if the panel already exists
                    return;
                }
            }

            //create the new panel
            UltraStatusPanel newpanel = new UltraStatusPanel();
            newpanel.Key = name;
            // The name also serves as the panel text.
            newpanel.Text = name;
            newpanel.Style = (PanelStyle)4;
            //insert it after the first panel
            ultraStatusBar.Panels.Insert(
                1,      //second panel
                newpanel);
            // A null or empty tooltip leaves the panel's tooltip unset, which is what the
            // three-argument overload passes.
            if (tooltip != null && tooltip != string.Empty)
            {
                newpanel.ToolTipText = tooltip;
            }
            newpanel.Width = width;
            newpanel.SizingMode = PanelSizingMode.Fixed;
            // The control is attached last, once the panel is in the collection and sized.
            newpanel.Control = control;
        }

        /// <summary>
        /// Sets the text of an existing statusbarpanel to the IDE's statusbar.
        /// </summary>
        /// <param name="statusBarName">the name/key of the panel</param>
        /// <param name="text">new text</param>
        public void SetStatusBarText(string statusBarName, string text)
        {
            if (statusBarName == null)
            {
                throw new ArgumentNullException("statusBarName");
            }
            if (statusBarName == string.Empty)
            {
                throw new ArgumentException("statusBarName");
            }
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }

            //search the collection for existing panels
            foreach (UltraStatusPanel panel in ultraStatusBar.Panels)
            {
                // Every panel with a matching key is updated, not only the first; a key that
                // matches nothing is ignored without error.
                if (panel.Key == statusBarName)
                {
                    panel.Text = text;
                }
            }
        }

        /// <summary>
        /// Sets the tooltip of an existing statusbarpanel to the IDE's statusbar.
        /// </summary>
        /// <param name="statusBarName">the name/key of the panel</param>
        /// <param name="tooltip">tooltip for the panel</param>
        public void SetStatusBarPanelTooltip(string statusBarName, string tooltip)
        {
            if (statusBarName == null)
            {
                throw new ArgumentNullException("statusBarName");
            }
            if (statusBarName == string.Empty)
            {
                throw new ArgumentException("statusBarName");
            }
            if (tooltip == null)
            {
                throw new ArgumentNullException("tooltip");
            }

            //search the collection for existing panels
            foreach (UltraStatusPanel panel in ultraStatusBar.Panels)
            {
                // As with the text setter, an unknown key is ignored and each match is updated.
                if (panel.Key == statusBarName)
                {
                    panel.ToolTipText = tooltip;
                }
            }
        }

        /// <summary>
        /// Sets the tooltip of the automatically added statusbar panel to the IDE's statusbar.
        /// </summary>
        /// <param name="tooltip">tooltip for the panel</param>
        public void SetStatusBarPanelTooltip(string tooltip)
        {
            // Index 0 is the panel the AddStatusBarPanel overloads never displace, since they
            // insert at index 1; on an empty bar nothing happens. A null tooltip is passed
            // straight through here, whereas the keyed overload throws on null.
            if (ultraStatusBar.Panels.Count > 0)
            {
                ultraStatusBar.Panels[0].ToolTipText = tooltip;
            }
        }

        /// <summary>
        /// Adds a statusbarpanel to the IDE's statusbar.
        /// </summary>
        /// <param name="control">the embedded control</param>
        /// <param name="name">the name/key of the panel</param>
        /// <param name="width">the width of the panel</param>
        public void AddStatusBarPanel(Control control, string name, int width)
        {
            // Passing an empty tooltip means the four-argument overload sets no tooltip.
            this.AddStatusBarPanel(control, name, width, string.Empty);
        }

        /// <summary>
        /// Sets the text of the automatically added statusbarpanel to the IDE's statusbar.
        /// </summary>
        /// <param name="text">new text</param>
        public void SetStatusBarText(string text)
        {
            // Same first-panel rule as the keyless tooltip setter; text is not checked for null
            // here.
            if (ultraStatusBar.Panels.Count > 0)
            {
                ultraStatusBar.Panels[0].Text = text;
            }
        }

        #endregion

        #region Methods

        public void EnableMenuItem(string path, string key)
        {
            // FindMenuItem resolves the path and key to a tool; an unresolved item is ignored, as
            // in the other path-based methods below.
            ToolBase tool = this.FindMenuItem(path, key);

            if (tool != null)
            {
                tool.SharedProps.Enabled = true;
            }
        }

        public object GetMenuTag(string path, string key)
        {
            ToolBase tool = this.FindMenuItem(path, key);

            if (tool != null)
            {
                // A found tool with no tag and a missing tool both give null, so callers cannot
                // tell them apart.
                return tool.Tag;
            }

            return null;
        }

        public void SwitchMenuItemState(string path, string key)
        {
            ToolBase tool = this.FindMenuItem(path, key);

            if (tool != null)
            {
                // Toggles: an enabled item becomes disabled and a disabled one enabled.
                tool.SharedProps.Enabled = !tool.SharedProps.Enabled;
            }
        }

        public bool ButtonChecked(string key)
        {
            ToolBase tool = this.GetTool(key);

            if (tool == null)
            {
                return false;
            }

            // Only StateButtonTool carries a checked state, so a missing key or any other tool
            // type reads as false.
            if (typeof(Infragistics.Win.UltraWinToolbars.StateButtonTool).IsInstanceOfType(tool))
            {
                return ((Infragistics.Win.UltraWinToolbars.StateButtonTool)tool).Checked;
            }

            return false;
        }

        public void SetComboBoxValue(string key, object val)
        {
            ToolBase tool = this.GetTool(key);

            if (tool == null)
            {
                return;
            }

            // Non-combo tools with this key are left untouched.
            if (typeof(ComboBoxTool).IsInstanceOfType(tool))
            {
                bool found = false;
                ComboBoxTool t = (ComboBoxTool)tool;

                foreach (object o in t.ValueList.ValueListItems.All)
                {
                    // Entries match by ToString text, so the integer 5 and the string "5" count as
                    // the same entry and no second one is added; null entries are skipped.
                    if (o != null && o.ToString() == val.ToString())
                    {
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    // A value not yet listed is appended first, so the selected Value is also
                    // present in the list.
                    t.ValueList.ValueListItems.Add(val);
                }

                t.Value = val;
            }
        }

        public void SetComboBoxValue(string key, ICollection values)
        {
            ToolBase tool = this.GetTool(key);

            if (tool == null)
            {
                return;
            }

            if (typeof(ComboBoxTool).IsInstanceOfType(tool))
            {
                ComboBoxTool t = (ComboBoxTool)tool;

                // The whole list is replaced in the order of values; Value is not set by this
                // overload.
                t.ValueList.ValueListItems.Clear();
                foreach (object o in values)
                {
                    t.ValueList.ValueListItems.Add(o);
                }
            }
        }

        public string GetComboBoxValue(string key)
        {
            ToolBase tool = this.GetTool(key);

            // A missing key and a non-combo tool both yield an empty string, as does a combo with
            // no selection.
            if (tool == null)
            {
                return string.Empty;
            }

            if (typeof(ComboBoxTool).IsInstanceOfType(tool))
            {
                // A combo with no selected value has a null Value and gives an empty string.
                object value = ((ComboBoxTool)tool).Value;
                return value == null ? string.Empty : value.ToString();
            }

            return string.Empty;
        }

        public void SetMenuItemState(string key, bool isChecked)
        {
            // Combines CheckMenuItem and UncheckMenuItem; missing keys and tools other than
            // StateButtonTool are ignored.
            ToolBase tool = this.GetTool(key);

            if (tool == null)
            {
                return;
            }

            if (typeof(StateButtonTool).IsInstanceOfType(tool))
            {
                ((StateButtonTool)tool).Checked = isChecked;
            }
        }

        public void ClearSubMenu(string key)
        {
            ToolBase tool = this.GetTool(key);

            if (tool == null)
            {
                return;
            }

            // Tools that are not popups are left alone, so the call does nothing for a plain
            // button key.
            if (typeof(PopupMenuTool).IsInstanceOfType(tool))
            {
                // The children are copied into a separate list first, because removing tools while
                // enumerating the popup's own Tools collection would change it mid-loop.
                ArrayList deleteItems = new ArrayList();
                foreach (ToolBase t in ((PopupMenuTool)tool).Tools)
                {
                    deleteItems.Add(t);
                }

                foreach (ToolBase t in deleteItems)
                {
                    // Removal goes through the manager's root Tools collection rather than the
                    // popup's list, so each child key is no longer registered with the manager;
                    // the popup itself stays.
                    ultraToolbarsManager.Tools.Remove(t);
                }
            }
        }

        public void RemoveMenuItem(string key)
        {
            ToolBase tool = this.GetTool(key);

            if (tool == null)
            {
                return;
            }

            // The tool is removed from the manager's root collection by reference; an unknown key
            // does nothing.
            ultraToolbarsManager.Tools.Remove(tool);
        }

        public void DisableMenuItem(string path, string name)
        {
            // Counterpart of EnableMenuItem, using the same FindMenuItem lookup.
            ToolBase tool = this.FindMenuItem(path, name);

            if (tool != null)
            {
                tool.SharedProps.Enabled = false;
            }
        }

        public void CheckMenuItem(string key)
        {
            ToolBase tool = this.GetTool(key);

            if (tool == null)
            {
                return;
            }

            // Only StateButtonTool can be checked; other tool types are ignored.
            if (!typeof(StateButtonTool).IsInstanceOfType(tool))
            {
                return;
            }

            ((StateButtonTool)tool).Checked = true;
        }

        public void UncheckMenuItem(string key)
        {
            ToolBase tool = this.GetTool(key);

            if (tool == null)
            {
                return;
            }

            // Mirrors CheckMenuItem, clearing the checked state.
            if (!typeof(StateButtonTool).IsInstanceOfType(tool))
            {
                return;
            }

            ((StateButtonTool)tool).Checked = false;
        }

        #endregion

        #region Layout

        /// <summary>
        /// Plain pass-through to layoutFilter; the value is stored as given, with no check for null
        /// or empty.
        /// </summary>
        public string LayoutFilter
        {
            get
            {
                return layoutFilter;
            }
            set
            {
                this.layoutFilter = value;
            }
        }

        /// <summary>
        /// Plain pass-through to layoutExtension, stored as given.
        /// </summary>
        public string LayoutExtension
        {
            get
            {
                return layoutExtension;
            }
            set
            {
                layoutExtension = value;
            }
        }

        #endregion

        #region View

        public void SwitchVisibleStateView(string name)
        {
            // FindView resolves the name to a dock pane; unknown names do nothing.
            DockablePaneBase pane = FindView(name);

            if (pane != null)
            {
                // Toggles visibility: an open pane is closed, a closed one is shown and then
                // activated so it becomes the active pane.
                if (!pane.Closed)
                {
                    pane.Close();
                }
                else
                {
                    pane.Show();
                    pane.Activate();

                }
            }
        }

        /// <summary>
        /// Searches the panes of each dock area for the key, renaming the first direct match and
        /// returning. The key is compared before the group check, so a group pane whose own key
        /// matches is renamed and not descended into; other group panes are searched through the
        /// three-argument overload.
        /// </summary>
        public void SetViewName(string key, string name)
        {
            foreach (DockableGroupPane dgp in ultraDockManager.DockAreas)
            {
                foreach (DockablePaneBase pb in dgp.Panes)
                {
                    if (pb.Key == key)
                    {
                        pb.Text = name;
                        return;
                    }

                    if (typeof(DockableGroupPane).IsInstanceOfType(pb))
                    {
                        SetViewName(key, name, (DockableGroupPane)pb);
                    }
                }
            }
        }

        #endregion


        #endregion
    }
}
