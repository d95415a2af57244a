using System;

namespace DrabeTix.Ide.Plugins.Workbench
{
	// Written from their callers: the command item (CommandItem.cs), the workbench interface
	// (IWorkbench.cs), the editor and view parts, and the workbench (163) name these and hold them
	// nowhere.

	public delegate void CommandItemEventHandler(object sender, CommandItemEventArgs e);

	public delegate void EditorEventHandler(object sender, EditorEventArgs e);

	public delegate void CancelableEditorEventHandler(object sender, CancelableEditorEventArgs e);

	/// <summary>
	/// How a command item shows in a menu or toolbar: the workbench makes a button, popup menu,
	/// state button, combo box or history list; the other names that plug-ins use stand for these.
	/// </summary>
	public enum CommandItemType
	{
		Button, PopupMenu, StateMenu, ComboBox, HistoryList
	}

	/// <summary>Whether a command item shows a check box.</summary>
	public enum CheckBoxStyle { None, CheckBox }

	/// <summary>Where the workbench docks a view.</summary>
	public enum DockingState { Left, Right, Top, Bottom, East, DockBottom, Floating }

	/// <summary>An editor registered for a resource type.</summary>
	public interface IEditorDescriptor
	{
		Type EditorType { get; }
		Type ResourceType { get; }
		string EditorTypeString { get; }
		string ResourceTypeString { get; }
	}

	/// <summary>A document editor of the workbench.</summary>
	public interface IEditorPart
	{
		void Init(IResource resource);
		bool Save();
		bool SaveAs();
		bool IsDirty();
		void Close();
	}

	/// <summary>A view of the workbench.</summary>
	public interface IViewPart
	{
		void Init(System.Windows.Forms.Control control);
	}
}
