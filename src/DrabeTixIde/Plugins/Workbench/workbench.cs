/*
 * Builds toolbar and menu tools from CommandItem descriptions, reusing an existing tool with the
 * same key, and turns Infragistics toolbar, dock and tabbed-MDI events into the workbench's own
 * editor and view events. An editor is found either by a DspForm's Key or, for other MDI children,
 * by the form's Text, and GetEditorName, SetEditorName and the activation and closing handlers all
 * use this same two-way lookup. lastUsedEditor holds the key of the last activated editor and
 * feeds the names in activation, deactivation and close events. closingApplication is set when the
 * window gets the system close command, so EditorClosing handlers can tell an application shutdown
 * from a single tab close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.IsolatedStorage;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Binary;
using System.Drawing;
using Infragistics.Win;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinTabbedMdi;
using Infragistics.Win.UltraWinStatusBar;
using DrabeTix.Diagnostics;

namespace DrabeTix.Ide.Plugins.Workbench
{
	#region Internal subclasses
	/// <summary>
	/// MDI child whose Key, not its caption, identifies the editor, so SetEditorName can change its
	/// Text without breaking later lookups.
	/// </summary>
	internal class DspForm : System.Windows.Forms.Form
	{
		public string Key;

		public DspForm()
		{
		}
	}

	/// <summary>
	/// Holds a dock pane together with its first visible pane, tab index, and visible, minimized
	/// and pinned state.
	/// </summary>
	internal class DockableAreaListItem
	{
		public DockablePaneBase Pane;
		public string           FirstVisiblePane;
		public int              TabIndex;
		public bool             visible;
		public bool             minimized;
		public string           pinned;
		
		public DockableAreaListItem()
		{
		}
	}
	#endregion

	public partial class FormWorkbench : Form, IWorkbench, ICore
	{
		#region Internal subclasses
		/// <summary>
		/// Pairs a dock area pane with a size.
		/// </summary>
		internal class SizedArea
		{
			public Size           Size;
			public DockAreaPane   Pane;
				
			public SizedArea (Size size, DockAreaPane pane)
			{
				Size = size;
				Pane = pane;
			}
		}
		#endregion
		
		#region Tool manipulating
		/// <summary>
		/// Returns the tool for item.Key. If the manager already has one, only the item's non-empty
		/// fields are copied onto it and its handler is reattached. Otherwise a new tool of the
		/// item's type is built and added.
		/// </summary>
		private ToolBase CreateTool (CommandItem item)
		{
			if (GlobalLoadedTools.Contains (item.Key) == false)
			{
				GlobalLoadedTools.Add (item.Key);
			}
			
			// On this update path a blank tooltip, no shortcut or a null image keeps the tool's
			// current value, so registering a key a second time with sparse data does not wipe it.
			foreach (ToolBase tab in ultraToolbarsManager.Tools)
			{
				if (tab.Key == item.Key)
				{
					if (item.Name != string.Empty)
					{
						tab.SharedProps.Caption = item.Name;
					}
					if (item.Tooltip != string.Empty)
					{
						tab.SharedProps.ToolTipText = item.Tooltip;
					}
					if (item.Shortcut != Shortcut.None)
					{
						tab.SharedProps.Shortcut = item.Shortcut;
					}
					if ((item.Category != null) && (item.Category != string.Empty))
					{
						tab.SharedProps.Category = item.Category;
					}
					item.Form = this;
					// Each placed instance keeps its own IsFirstInGroup, so every copy in toolbars
					// and menus is updated, not just the shared tool.
					SetToolSeparator (item.Key, item.Separator);
					if (item.Image != null)
					{
						tab.SharedProps.AppearancesSmall.Appearance.Image = item.Image;
						// With no large image, the small image is used for both sizes.
						if (item.ImageLarge == null)
						{
							tab.SharedProps.AppearancesLarge.Appearance.Image = item.Image;
						}
						else
						{
							tab.SharedProps.AppearancesLarge.Appearance.Image = item.ImageLarge;
						}
					}
					if (item.Tag != null)
					{
						tab.Tag = item.Tag;
					}
					if (item.Type == CommandItemType.ComboBox)
					{
						// Delegates with the same target and method compare equal, so removing
						// before adding leaves exactly one subscription however often CreateTool
						// runs for this key.
						tab.ToolValueChanged -= new ToolEventHandler (item.ValueChanged);
						tab.ToolValueChanged += new ToolEventHandler (item.ValueChanged);
					}
					else
					{
						tab.ToolClick -= new ToolClickEventHandler (item.Clicked);
						tab.ToolClick += new ToolClickEventHandler (item.Clicked);
					}
					return tab;
				}
			}
			// The item is cached only here, so only once per newly created key.
			GlobalCommandCache.Add (item);
			ToolBase tb = null;
			switch (item.Type)
			{
				case CommandItemType.Button:
					tb = new ButtonTool (item.Key);
					break;
				case CommandItemType.PopupMenu:
					tb = new PopupMenuTool (item.Key);
					break;
				case CommandItemType.StateMenu:
					tb = new StateButtonTool (item.Key);
					// CheckBox style shows the tool image for the checked state; any other style
					// shows a checkmark.
					if (item.CheckBoxStyle == CheckBoxStyle.CheckBox)
					{
						((StateButtonTool)tb).MenuDisplayStyle = StateButtonMenuDisplayStyle.DisplayToolImage;
					}
					else
					{
						((StateButtonTool)tb).MenuDisplayStyle = StateButtonMenuDisplayStyle.DisplayCheckmark;
					}
					((StateButtonTool)tb).Checked = item.Checked;
					break;
				case CommandItemType.ComboBox:
				{
					tb = new ComboBoxTool (item.Key);
					ComboBoxTool ct = tb as ComboBoxTool;
					item.Form = this;
					// Values are added in List order; foreach needs List to be non-null.
					foreach (object value in item.List)
					{		
						ct.ValueList.ValueListItems.Add (value);
					}
					// This subscription is removed again by the -= below, which then adds it back,
					// so the combo ends up with one handler.
					ct.ToolValueChanged += new ToolEventHandler (item.ValueChanged);
					break;
				}
				// HistoryList builds a popup with a segmented arrow and text only in menus, tagged
				// "List"; a non-null item.Tag set below replaces that tag.
				case CommandItemType.HistoryList:
				{
					tb = new PopupMenuTool (item.Key);
					PopupMenuTool popUp = tb as PopupMenuTool;
					popUp.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.TextOnlyInMenus;
					popUp.DropDownArrowStyle = DropDownArrowStyle.Segmented;					
					popUp.Tag = "List";
					break;
				}
			}
			// Unlike the update path, a new tool takes every field as given, blank ones included.
			tb.SharedProps.Caption        = item.Name;
			tb.SharedProps.ToolTipText    = item.Tooltip;
			tb.SharedProps.Shortcut       = item.Shortcut;
			tb.InstanceProps.IsFirstInGroup = item.Separator;
			tb.SharedProps.Enabled        = item.Enabled;
			
			if ((item.Category != null) && (item.Category != string.Empty))
			{
				tb.SharedProps.Category = item.Category;
			}
			if (item.Image != null)
			{
				tb.SharedProps.AppearancesSmall.Appearance.Image = item.Image;
				if (item.ImageLarge == null)
				{
					tb.SharedProps.AppearancesLarge.Appearance.Image = item.Image;
				}
				else
				{
					tb.SharedProps.AppearancesLarge.Appearance.Image = item.ImageLarge;
				}
			}
			if (item.Tag != null)
			{
				tb.Tag = item.Tag;
			}
			if (tb is ComboBoxTool)
			{
				tb.ToolValueChanged -= new ToolEventHandler (item.ValueChanged);
				tb.ToolValueChanged += new ToolEventHandler (item.ValueChanged);
			}
			else
			{
				tb.ToolClick -= new ToolClickEventHandler (item.Clicked);
				tb.ToolClick += new ToolClickEventHandler (item.Clicked);
			}
		  
			// The tool only joins the manager's Tools collection; placing it on a menu is done by
			// callers such as the popup overload.
			ultraToolbarsManager.Tools.Add (tb);
			return tb;
		}
		
		/// <summary>
		/// Walks each toolbar and recurses into popup menus, setting IsFirstInGroup on every
		/// instance with this key; tools not placed anywhere are not reached.
		/// </summary>
		private void SetToolSeparator (string key, bool separator)
		{
			foreach (UltraToolbarBase bar in ultraToolbarsManager.Toolbars)
			{
				foreach (ToolBase tb in bar.Tools)
				{
					if( tb.Key == key)
					{
						if (tb.InstanceProps != null)
						{
							tb.InstanceProps.IsFirstInGroup = separator;
						}
					}
					if(tb is PopupMenuTool)
					{
						SetToolSeparator (tb as PopupMenuTool, key, separator);
					}
				}
			}
		}
		
		/// <summary>
		/// Walks toolbars and nested popup menus the same way as SetToolSeparator and sets the
		/// tooltip on each instance with this key.
		/// </summary>
		public void SetMenuTooltip (string key, string tooltip)
		{
			foreach (UltraToolbarBase bar in ultraToolbarsManager.Toolbars)
			{
				foreach (ToolBase tb in bar.Tools)
				{
					if( tb.Key == key)
					{
						if (tb.SharedProps != null)
						{
							tb.SharedProps.ToolTipText = tooltip;
						}
					}
					if(tb is PopupMenuTool)
					{
						SetMenuTooltip ((PopupMenuTool)tb, key, tooltip);
					}
				}
			}
		}
		
		private void SetMenuTooltip (PopupMenuTool menu, string key, string tooltip)
		{
			foreach (ToolBase tb in menu.Tools)
			{
				if( tb.Key == key)
				{
					if (tb.SharedProps != null)
					{
						tb.SharedProps.ToolTipText = tooltip;
					}
				}
				if(tb is PopupMenuTool)
				{
					SetMenuTooltip ((PopupMenuTool)tb, key, tooltip);
				}
			}
		}
		
		private void SetToolSeparator (PopupMenuTool menu, string key, bool separator)
		{
			foreach (ToolBase tb in menu.Tools)
			{
				if( tb.Key == key)
				{
					if (tb.InstanceProps != null)
					{
						tb.InstanceProps.IsFirstInGroup = separator;
					}
				}
				if(tb is PopupMenuTool)
				{
					SetToolSeparator ((PopupMenuTool)tb, key, separator);
				}
			}
		}
		
		/// <summary>
		/// Creates or updates the tool, then places it in popupTool only if the menu lacks it and
		/// no layout is loading or no tool with that key exists yet. Items without their own
		/// handler are registered with CommandBroker under their key.
		/// </summary>
		private ToolBase CreateTool (CommandItem item, PopupMenuTool popupTool)
		{
			ToolBase tb = CreateTool (item);			
			if (GetTool (item.Key, popupTool) == null)
			{
				if ((!layoutLoading) || (!ToolExist (item.Key)))
				{
					popupTool.Tools.Add (tb);
				}
			}
			SetToolSeparator (item.Key, item.Separator);
			if (item.HasHandler == false)
			{
				CommandBroker.Instance.RegisterCommand (tb, item.Key);			  
			}
			return tb;			
		}

		/// <summary>
		/// Returns the popup already registered under key, ignoring caption and category. If a tool
		/// of another kind has that key it throws ArgumentException; otherwise a new popup is
		/// created and added.
		/// </summary>
		private PopupMenuTool CreatePopupTool (string key, string caption, string category)
		{
			if (GlobalLoadedTools.Contains (key) == false)
			{
				GlobalLoadedTools.Add (key);
			}
			
			foreach (ToolBase tab in ultraToolbarsManager.Tools)
			{
				if (tab.Key == key)
				{
					if (tab is PopupMenuTool)
					{
						return tab as PopupMenuTool;
					}
					else
					{
						throw new ArgumentException ("Tool '" + key + "' already exists and is not a popup menu");
					}
				}
			}
			PopupMenuTool popupTool = new PopupMenuTool (key);
			popupTool.SharedProps.Caption = caption;
			if ((category != null) && (category != string.Empty))
			{
				popupTool.SharedProps.Category = category;
			}
			ultraToolbarsManager.Tools.Add (popupTool);
			return popupTool;			
		}
		#endregion

		#region Infragistics events
		/// <summary>
		/// Handles only the built-in layout and exit keys; every other tool's click is left to the
		/// handler attached in CreateTool.
		/// </summary>
		private void ultraToolbarsManager_ToolClick(object sender, Infragistics.Win.UltraWinToolbars.ToolClickEventArgs e)
		{
			switch (e.Tool.Key)
			{
				case "Exit":
					Close ();
					return;
				case "Load Layout":               
					LoadSettings (String.Empty);
					return;
				case "Save Layout As":
					// With no current layout file, the save is made under "NewLayout.layout" with
					// the flag set to true.
					if (layoutFile == string.Empty)
					{
						SaveSettings ("NewLayout.layout", true);
					}
					else
					{
						SaveSettings (layoutFile);
					}
					return;
				case "Save Layout":
					// An unnamed layout becomes "Default", and later saves keep using that name.
					if (layoutFile == string.Empty)
					{
						layoutFile = "Default";
					}
					SaveSettings(layoutFile, false);
					return;
				default:
					break;
			}
		}
		
		private void ultraToolbarsManager_ToolValueChanged (object sender, ToolEventArgs e)
		{
			switch (e.Tool.Key)
			{
				// Null, empty or already current values do nothing; otherwise the name gets the
				// extension, so "Debug" loads "Debug.layout".
				case "Layout":
					if ((e.Tool == null) || (((ComboBoxTool)e.Tool).Value == null))
					{
					 	break;
					}
					string name = ((ComboBoxTool)e.Tool).Value.ToString ();
					if (name == string.Empty)
					{
						break;
					}
					if (name == currentLayout)
					{
						break;	
					}
					LoadSettings (name + ".layout", false);
					break;
			}
		}

		/// <summary>
		/// Checks the menu item named by the tab's Tag, then reports activation by DspForm Key or
		/// form Text. A non-DspForm with empty Text raises nothing.
		/// </summary>
		private void ultraTabbedMdiManager_TabActivated(object sender, MdiTabEventArgs e)
		{
			if (e.Tab.Tag != null)
			{
				CheckMenuItem (e.Tab.Tag as string);
			}
			if (e.Tab.Form is DspForm)
			{
				OnEditorActivated (((DspForm)(e.Tab.Form)).Key);
			}
			else if (e.Tab.Form.Text != String.Empty)
			{
				OnEditorActivated (e.Tab.Form.Text);
			}
		}
		
		/// <summary>
		/// Raises Deactivated for the previous editor first, then records the new key and raises
		/// Activated. For example, with A active, activating B gives Deactivated(A), then
		/// Activated(B) with B's name. An empty key leaves lastUsedEditor unchanged, so the name
		/// reported is the previous editor's.
		/// </summary>
		private void OnEditorActivated (string editor)
		{
			if (lastUsedEditor != String.Empty)
			{
				if (EditorDeactivated != null)
				{
					EditorDeactivated (this, new EditorEventArgs (lastUsedEditor, GetEditorName (lastUsedEditor)));
				}
			}
			if (editor != String.Empty)
			{
				lastUsedEditor = editor;
			}
			if (EditorActivated != null)
			{
				EditorActivated (this, new EditorEventArgs (editor, GetEditorName (lastUsedEditor)));
			}
		}
		
		/// <summary>
		/// A DspForm matched by Key returns its form Text; other forms matched by Text return the
		/// tab text, or the key when the tab text is null. The first match across tab groups wins,
		/// and "" means no match.
		/// </summary>
		private string GetEditorName (string key)
		{
			foreach (MdiTabGroup tg in ultraTabbedMdiManager.TabGroups)
			{
				foreach (MdiTab mt in tg.Tabs)
				{
					if (mt.Form is DspForm)
					{
						if (((DspForm)(mt.Form)).Key == key)
						{
							return mt.Form.Text;
						}
					}
					else
					{
						if (mt.Form.Text == key)
						{
							return mt.Text ?? key;
						}
					}
				}
			}
			return "";
		}

		/// <summary>
		/// Returns the first child control of the form FindMdiForm finds, or null when there is no
		/// form or it has no controls.
		/// </summary>
		public Control GetEditorControl (string key)
		{
			Form form = FindMdiForm (key);
			if (form == null)
			{
				return null;
			}
			if (form.Controls.Count > 0)
			{
				return form.Controls[0];	
			}
			return null;						
		}
		
		/// <summary>
		/// Every pane button except Pin is treated as closing the view. The menu item named by the
		/// pane's Tag is unchecked, and ViewClosed carries the pane's Text.
		/// </summary>
		private void ultraDockManager_AfterPaneButtonClick(object sender, Infragistics.Win.UltraWinDock.PaneButtonEventArgs e)
		{		  
			if (e.Pane != null)
			{
				if (e.Button.ToString () != "Pin")
				{
			  	   	if (e.Pane.Tag != null)
				   	{
					   e.Pane.Closed = false;
					   UncheckMenuItem (e.Pane.Tag as string);
				   	}
					OnViewClosed (e.Pane.Text);
				}
			}
		}
		
		/// <summary>
		/// Returns the text between the first and second '=' of the first argument starting with
		/// "-name=". For name "layout", "-layout=Debug" gives "Debug" and "-layout=a=b" gives "a";
		/// with no match it returns string.Empty.
		/// </summary>
		private static string parseCommandLineArguments (string[] args, string name)
		{
			string prefix = "";
			
			foreach (string s in args)
			{
			    prefix = "-" + name + "=";
			    if (s.StartsWith (prefix))
				{
					return s.Split (new char[] { '=' } )[1];
				}
			}
			return string.Empty;
		}

        private void FormWorkbench_Activated(object sender, EventArgs e)
        {
            if (WorkbenchActivated != null)
            {
                WorkbenchActivated(this, new EventArgs());
            }
        }
		#endregion

		/// <summary>
		/// Flags the system close command before the default handling, so closes raised during
		/// shutdown report closingApplication as true.
		/// </summary>
		protected override void DefWndProc(ref Message m)
		{
			if (m.Msg == WM_SYSCOMMAND)
			{
				if (m.WParam.ToInt32() == SC_CLOSE)
				{
					closingApplication = true;
				}
			}
			base.DefWndProc(ref m);
		}
		

		/// <summary>
		/// Unchecks the menu item named by the form's Tag, then lets EditorClosing subscribers
		/// veto. A veto cancels the tab close and clears closingApplication, so later single closes
		/// are not reported as shutdown. Without a veto, EditorClosed fires here, before the tab is
		/// gone.
		/// </summary>
		private void ultraTabbedMdiManager_TabClosing(object sender, CancelableMdiTabEventArgs e)
		{    
			if ((e.Tab != null) && (e.Tab.Form != null) && (e.Tab.Form.Tag != null))
			{
				UncheckMenuItem (e.Tab.Form.Tag as string);
			}
			if (e.Tab.Form is DspForm)
			{
				string key = ((DspForm)(e.Tab.Form)).Key;
				if (EditorClosing != null)
				{
					CancelableEditorEventArgs args = new CancelableEditorEventArgs (key, GetEditorName(key), false, closingApplication);
					EditorClosing (sender, args);
					if (args.Cancel)
					{
						e.Cancel = true;
						closingApplication = false;
						return;
					}
				}
				OnEditorClosed (key);
			}
			else if (e.Tab.Form.Text != string.Empty)
			{
				string name = e.Tab.Form.Text;
				if (EditorClosing != null)
				{
					CancelableEditorEventArgs args = new CancelableEditorEventArgs(name, GetEditorName(name), false, closingApplication);
					EditorClosing (sender, args);
					if (args.Cancel)
					{
						e.Cancel = true;
						closingApplication = false;
						return;
					}
				}
				OnEditorClosed (name);
			}
		}
	
		#region Side menu management methods
		public Icon ApplicationIcon
		{
			// The assigned icon is ignored.
			set
			{
			}
		}

		public bool CloseAllWindows
		{
			get
			{
				return closeAllWindows;
			}
			set
			{
				closeAllWindows = value;
			}
		}

		public event EventHandler WorkbenchActivated;

		/// <summary>
		/// Keys letter values equal their uppercase character codes, so Alt+A passes 'A' to
		/// ProcessMnemonic.
		/// </summary>
		private void f_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Alt == true)
			{
				this.ProcessMnemonic (Convert.ToChar (e.KeyCode));
			}
		}
		#endregion

		#region IWorkbench implementation
		public event EditorEventHandler  EditorClosed;
		public event EditorEventHandler  EditorActivated;
		public event EditorEventHandler  EditorDeactivated;
		public event CancelableEditorEventHandler  EditorClosing;
		public event ViewEventHandler    ViewResized;
		public event ViewEventHandler    ViewActivated;
		public event ViewEventHandler    ViewDeactivated;
		public event ViewEventHandler    ViewClosed;
		
		/// <summary>
		/// The name in the event comes from lastUsedEditor, not from the closed key, so closing a
		/// background tab carries the active editor's name.
		/// </summary>
		public void OnEditorClosed (string name) 
		{
			if (EditorClosed != null)
			{
				EditorClosed (this, new EditorEventArgs (name, GetEditorName(lastUsedEditor)));
			}
		}
	
		public void OnViewClosed (string name)
		{
			if (ViewClosed != null)
			{
				ViewClosed (this, new ViewEventArgs (name));
			}
		}
		
		/// <summary>
		/// Each pane in the drag is reported, but only while ViewResized has subscribers, since
		/// ViewResizedPane does not check.
		/// </summary>
		private void ultraDockManager_AfterSplitterDrag(object sender, Infragistics.Win.UltraWinDock.PanesEventArgs e)
		{
			if (ViewResized != null)
			{
				foreach (DockablePaneBase p in e.Panes)
				{
					ViewResizedPane (p);
				}
			}
		}
		
		private void ultraDockManager_AfterDockChange(object sender, Infragistics.Win.UltraWinDock.PaneEventArgs e)
		{
			if (ViewResized != null)
			{
				ViewResizedPane (e.Pane);
			}
		}
		
		/// <summary>
		/// Raises ViewResized for the pane's Text and, for a dock area, for each direct child.
		/// Callers must make sure ViewResized has subscribers.
		/// </summary>
		public void ViewResizedPane (DockablePaneBase pane)
		{
			ViewResized (this, new ViewEventArgs (pane.Text));
			if (pane is DockAreaPane)
			{
				foreach (DockablePaneBase p in ((DockAreaPane)pane).Panes)
				{
					ViewResized (this, new ViewEventArgs (p.Text));			
				}
			}
		}
		
		/// <summary>
		/// Invalidate followed by Update repaints the form at once instead of waiting for the next
		/// paint message.
		/// </summary>
		public override void Refresh ()
		{
		  Invalidate ();
		  Update ();
		}
		
		private void ultraDockManager_PaneActivate(object sender, Infragistics.Win.UltraWinDock.ControlPaneEventArgs e)
		{
			if (ViewActivated != null)
			{
				// Activation events use the pane Key, while ViewClosed and ViewResized use the
				// pane Text.
				ViewActivated (this, new ViewEventArgs (e.Pane.Key));
			}
		}
		
		private void ultraDockManager_PaneDeactivate(object sender, Infragistics.Win.UltraWinDock.ControlPaneEventArgs e)
		{
			if (ViewDeactivated != null)
			{
				ViewDeactivated (this, new ViewEventArgs (e.Pane.Key));
			}
		}
		
		private void ultraTabbedMdiManager_TabClosed(object sender, MdiTabEventArgs e)
		{
		}
		
		/// <summary>
		/// For a DspForm both form and tab captions change, since its Key stays the identity. For
		/// other forms only the tab text changes, because their form Text is the key. Only the
		/// first match is renamed.
		/// </summary>
		public void SetEditorName (string key, string name)
		{
			foreach (MdiTabGroup tg in ultraTabbedMdiManager.TabGroups)
			{
				foreach (MdiTab mt in tg.Tabs)
				{
					if (mt.Form is DspForm)
					{
						if (((DspForm)(mt.Form)).Key == key)
						{
							mt.Form.Text = name;
							mt.Text = name;
							return;
						}
					}
					else
					{
						if (mt.Form.Text == key)
						{
							mt.Text = name;
							return;
						}
					}
				}
			}
		}

		/// <summary>
		/// A null icon throws before any search. Matching is by form Text only, so a DspForm is
		/// found by its caption, not its Key.
		/// </summary>
		public void SetEditorIcon (string key, Icon icon)
		{
			if (icon == null)
			{
				throw new ArgumentNullException("icon");
			}
			foreach (MdiTabGroup tg in ultraTabbedMdiManager.TabGroups)
			{
				foreach (MdiTab mt in tg.Tabs)
				{
					if (mt.Form.Text == key)
					{
						mt.Form.Icon = icon;
						mt.Form.Invalidate();
						mt.Form.Update();
						Invalidate();
						Update();
						return;
					}
				}
			}
		}
		
		/// <summary>
		/// When no MDI child stays active, Deactivated fires for the last editor; lastUsedEditor is
		/// kept, so the next activation raises Deactivated for it again.
		/// </summary>
		private void FormWorkbench_MdiChildActivate(object sender, EventArgs e)
		{
			if (ActiveMdiChild == null)
			{
				if (lastUsedEditor != String.Empty)
				{
					if (EditorDeactivated != null)
					{
						EditorDeactivated (this, new EditorEventArgs (lastUsedEditor, GetEditorName(lastUsedEditor)));
				    }
				}
			}
		}
		
	  	public event EventHandler<IdeLayoutEventArgs> LayoutLoaded;
	  	public event EventHandler<IdeLayoutEventArgs> LayoutSaved;
		#endregion
		
		private void ultraToolbarsManager_BeforeDisplayCustomizeDialog(object sender, Infragistics.Win.UltraWinToolbars.BeforeDisplayCustomizeDialogEventArgs e)
		{
		}

		private void ProceedDeletedTools (ToolsCollection tools, string parent)
		{
		}
		
		private void ultraToolbarsManager_AfterCustomizeDialogClosed(object sender, System.EventArgs e)
		{	
		}

		private void ultraDockManager_BeforeShowFlyout(object sender, Infragistics.Win.UltraWinDock.CancelableControlPaneEventArgs e)
		{
			// A flyout with zero width opens 150 pixels wide and keeps its height.
			if (e.Pane.FlyoutSize.Width == 0)
			{
				e.Pane.FlyoutSize = new System.Drawing.Size (150, e.Pane.FlyoutSize.Height);
			}
		}
	}
}
