using System;

using AlraVia.Cafe.Controllers;
using AlraVia.Cafe.Model;

namespace AlraVia.Cafe.Commands
{
	public enum CommandState { Unprocessed, Executed, Unexecuted, Failed }
	public enum CommandType { Unknown, Create, Delete, Modify }
	/// <summary>How a command event runs its command: Do (the default), Undo or Redo.</summary>
	public enum CommandEventMode { Do, Undo, Redo }

	/// <summary>What the views update after a command ran.</summary>
	[Flags]
	public enum CommandUpdateHint
	{
		None = 0,
		ModelItemCreated = 0x1,
		ModelItemDeleted = 0x2,
		ModelItemModified = 0x4,
		ModelItemMoved = 0x8,
		ModelItemsChanged = 0x10,
		DetailsRefresh = 0x20,
		UpdateDisplayIcon = 0x40,
		UpdateTabPages = 0x80,
		ActionPerformed = 0x100,
		SelectModelItemOnDo = 0x200,
		SelectModelItemOnUndo = 0x400,
		SelectModelItemOnRedo = 0x800,
		SelectControllerOnDo = 0x1000,
		SelectControllerOnUndo = 0x2000,
		SelectControllerOnRedo = 0x4000,
		ExpandModelItemOnDo = 0x8000,
		ExpandModelItemOnUndo = 0x10000,
		ExpandModelItemOnRedo = 0x20000,
		ActivateAreaTabOnDo = 0x40000,
		ActivateAreaTabOnUndo = 0x80000,
		ActivateAreaTabOnRedo = 0x100000
	}

	/// <summary>An undoable change of the model.</summary>
	public interface ICommand
	{
		string Text { get; }
		CommandState State { get; set; }
		bool Reversible { get; }
		IModelItem ModelItem { get; }
		IModelItem ControllerModelItem { get; }
		ControllerPath ControllerPath { get; }
		CommandUpdateHint UpdateHint { get; set; }
		object UpdateHintData { get; set; }
		void Execute();
		void Unexecute();
	}
}
