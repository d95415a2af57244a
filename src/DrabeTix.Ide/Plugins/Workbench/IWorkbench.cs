using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace DrabeTix.Ide.Plugins.Workbench
{
	#region IconSize
	/// <summary>
	/// Explicit values make each member map to a fixed integer, so reordering the members does not
	/// change what a stored or passed number means.
	/// </summary>
	public enum IconSize
	{
		Large = 0,
		Small = 1,
		Shell = 2
	}
	#endregion

	#region IWorkbench
	/// <summary>
	/// Extensions receive this contract in every IWorkbenchExtension callback and use it to add and
	/// control views, editors, menus, toolbar items and status bar panels, each addressed by a
	/// string name or key.
	/// </summary>
	public interface IWorkbench
	{
		#region Properties
		string Title
		{
			get;
			set;
		}

		/// <summary>
		/// Write-only, so an extension can set the window icon but never read it back through this
		/// contract.
		/// </summary>
		Icon ApplicationIcon
		{
			set;
		}

		string LayoutFilter
		{
			get;
			set;
		}

		string LayoutExtension
		{
			get;
			set;
		}

		string LayoutDirectoryDefault
		{
			get;
			set;
		}

		/// <summary>
		/// Read-only, unlike LayoutDirectoryDefault, which callers may set.
		/// </summary>
		string LayoutDirectoryActual
		{
			get;
		}

		/// <summary>
		/// shows a status info bar at the bottom of the screen that contains
		/// buttons and progressbar
		/// </summary>
		bool ShowStatusInfoLayout
		{
			get;
			set;
		}
		
		Cursor FormCursor
		{
			get;
			set;
		}

		#endregion
		
		#region IWorkbench methods
		/// <summary>
		/// The showSaveAsDialog flag decides whether a save dialog is offered before saving under
		/// layoutName.
		/// </summary>
		void SaveLayout(string layoutName, bool showSaveAsDialog);
		void SaveLayout();
		void LoadLayout(string layoutName);
		#endregion
		
		#region Workbench events
		event EventHandler WorkbenchActivated;
		event EditorEventHandler EditorClosed;
		/// <summary>
		/// Uses a cancelable handler, unlike EditorClosed, so a subscriber can act before the
		/// editor closes.
		/// </summary>
		event CancelableEditorEventHandler EditorClosing;
		event EditorEventHandler EditorActivated;
		event EditorEventHandler EditorDeactivated;
		event ViewEventHandler ViewClosed;
		event ViewEventHandler ViewResized;
		event ViewEventHandler ViewActivated;
		event ViewEventHandler ViewDeactivated;
		/// <summary>
		/// LayoutLoaded and LayoutSaved use the generic EventHandler with IdeLayoutEventArgs, while
		/// editor and view events use their own delegate types.
		/// </summary>
		event EventHandler<IdeLayoutEventArgs> LayoutLoaded;
		event EventHandler<IdeLayoutEventArgs> LayoutSaved;
		#endregion
		
		#region Workbench methods, adding components, etc.
		void AddView(Control control, DockingState state, string name);
		void AddView(Control control, DockingState state, string name, object image);
		void AddViewButton(string viewName, string buttonKey);
		void RemoveView(string name);
		/// <summary>
		/// hides or shows a view
		/// </summary>
		void SwitchVisibleStateView(string name);
		void EnableView(string name);
		void DisableView(string name);
		
		void AddEditor(EditorPart editor, string name);
		void AddEditor(Control control, string name);
		void AddEditor(Control control, string name, object image);
		void AddEditor(Control control, string name, string key,  object image);
		void AddEditor(Control control, string name, bool visible);
		void AddEditor(Control control, string name, object image, bool visible);
		void AddEditorButton(string viewName, string buttonKey);
		void RemoveEditor(string name);
		/// <summary>
		/// hides or shows an editor
		/// </summary>
		void SwitchVisibleStateEditor(string name);
		/// <summary>
		/// returns whether an editor is visible
		/// </summary>
		bool EditorVisible(string name);
		/// <summary>
		/// refreshes an editor
		/// </summary>
		void RefreshEditor(string name);
		/// <summary>
		/// shows an editor
		/// </summary>
		void ShowEditor(string name);
		/// <summary>
		/// hides an editor
		/// </summary>
		void HideEditor(string name);
		/// <summary>
		/// Unlike the overload above, this one is also given the control to use for the named
		/// editor.
		/// </summary>
		void RefreshEditor(System.Windows.Forms.Control control, string name);
		void SetEditorName(string key, string name);
		void SetEditorIcon(string key, Icon icon);
		Control GetEditorControl(string key);
		bool ButtonChecked(string name);

		/// <summary>
		/// The onlyIfPathExists flag tells whether the item should be added only when the menu path
		/// is already present.
		/// </summary>
		void AddMenuItem(string path, CommandItem item, bool onlyIfPathExists);
		void AddMenuItem(string path, CommandItem item);
		object GetMenuTag(string path, string name);
		void EnableMenuItem(string path, string name);
		void DisableMenuItem(string path, string name);
		void SwitchMenuItemState(string path, string name);
		void ClearSubMenu(string key);
		void RemoveMenuItem(string key);
		void SetMenuItemState(string key, bool isChecked);
		void SetMenuTooltip(string key, string tooltip);
		void Unpin (string name);
		void SetSeparator(string key, bool separator);
		void SetViewName(string key,string name);
		
		void AddToolbarItem(string toolBar, CommandItem item);
		
		void AddStatusBarPanel(string name, string text, int width, string tooltip);
		void AddStatusBarPanel(Control control, string name, int width);
		void AddStatusBarPanel(Control control, string name, int width, string tooltip);
		void SetStatusBarText(string text);
		void SetStatusBarText(string name, string text);
		void SetStatusBarPanelTooltip(string statusBarName, string tooltip);
		void SetStatusBarPanelTooltip(string tooltip);

		// combobox (dropdown)
		void SetComboBoxValue(String key, object val);
		/// <summary>
		/// Takes a collection, unlike the object overload above, which sets a single value.
		/// </summary>
		void SetComboBoxValue(String key, ICollection values);
		String GetComboBoxValue(String key);

		// Workbench methods
		void Refresh();
		#endregion
	} // interface IWorkbench
	
	/// <summary>
	/// View events pass a ViewEventArgs with the sender.
	/// </summary>
	public delegate void ViewEventHandler(object sender, ViewEventArgs e);
	#endregion

	#region IWorkbenchExtension
	/// <summary>
	/// This interface represents a WorkbenchExtension 
	/// a WorkbenchExtension is used to add
	/// Services (Views, Editors) to the Workbench
	/// </summary>
	public interface IWorkbenchExtension
	{

		/// <summary>
		/// called when the class is initialized
		/// </summary>
        void StartUp(IWorkbench workbench);
		
		/// <summary>
		///  called when the Layout is initialized
		/// </summary>
		void InitializeLayout(IWorkbench workbench);
		
		/// <summary>
		/// called when the class is initialized completely
		/// </summary>
		void StartUpComplete(IWorkbench workbench);
		
		/// <summary>
		///  called when the Layout is initialized completely
		/// </summary>
		void InitializeLayoutComplete();
	}
	#endregion
}
