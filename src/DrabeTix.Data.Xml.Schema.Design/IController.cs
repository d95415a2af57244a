using System;
using System.Drawing;
using System.Windows.Forms;

namespace DrabeTix.Data.Xml.Schema.Design
{
	/// <summary>
	/// A node of the schema designer's tree: its name, icon, menu and children.
	/// </summary>
	public interface IController
	{
		Icon Icon { get; }
		string Name { get; set; }
		void Rename(string name);
		object GetBitmap();
		IMainController MainController { get; }
		IController Parent { get; set; }
		ContextMenu ContextMenu { get; }
		string FullPath { get; }
		ControllerCollection Children { get; }
		string ToolTipText { get; }
		void RemoveChild(IController childController);
		void MoveUpChild(IController childController);
		void MoveDownChild(IController childController);
	}

	/// <summary>
	/// The root of the tree: it tells the designer of every change below it.
	/// </summary>
	public interface IMainController : IController
	{
		event ControllerChangedEventHandler Renaming;
		event ControllerChangedEventHandler ChildRemoved;
		event ControllerChangedEventHandler ChildInserted;
		event ControllerRenameEventHandler Renamed;
		event ControllerSelectedEventHandler Selected;
		event ControllerRequestRemoveHandler RequestRemove;
		event EventHandler Cleared;
		void OnRenaming(IController controller);
		void OnChildRemoved(IController controller, int index, IController childController);
		void OnChildInserted(IController controller, int index, IController childController);
		void OnNameChanged(IController controller, string oldName, string newName);
		void OnCleared();
		void OnSelected(IController controller);
		bool OnRequestRemove(IController controller, string[] elementsPaths);
	}

	/// <summary>
	/// A controller that holds the class tree of a document type.
	/// </summary>
	public interface IClassController
	{
		bool HideClasses { get; set; }
		void AddClass(string path);
		void RemoveClass(string path);
		void RenameClass(string oldName, string newName, string path);
	}

	/// <summary>
	/// What a reference says when its element is to be removed: Deny refuses the removal, the
	/// others let the user confirm it.
	/// </summary>
	public enum RequestRemoveMode
	{
		No,
		Warn,
		Deny
	}

	public delegate void ControllerChangedEventHandler(object sender, ControllerChangedEventArgs e);
	public delegate void ControllerRenameEventHandler(object sender, ControllerRenameEventArgs e);
	public delegate void ControllerSelectedEventHandler(object sender, ControllerEventArgs e);
	public delegate void ControllerRequestRemoveHandler(object sender, ControllerRequestRemoveHandlerArgs e);
	public delegate void SchemaProxyChangedEventHandler(object sender, SchemaProxyChangedEventArgs e);
}
