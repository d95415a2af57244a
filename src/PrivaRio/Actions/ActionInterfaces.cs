using System;
using System.Windows.Forms;

namespace AlraVia.Cafe.Actions
{
	/// <summary>Where an action is offered.</summary>
	public enum ActionType { MainMenu, Toolbar, ContextMenu, DragDropMenu }

	/// <summary>Which controllers an action is asked from.</summary>
	public enum ActionContext { Static, Global, Context, ContextChild, AsTopLevel, Toolbar }

	public enum ActionCheckMode { None, Unchecked, Checked }

	/// <summary>How an action of several selected controllers is joined into one.</summary>
	public enum ActionMultiMode { None, Sequential, Full }

	/// <summary>The main menu that an action belongs to.</summary>
	public enum ActionMainMenuOrder { Unknown, File, Edit, View, Project, DataDictionary, Tools, Custom, Help }

	/// <summary>Position of an action inside its menu or toolbar; lower values come first.</summary>
	public enum ActionMergeOrder
	{
		Top = 0,
		Pos20 = 20,
		Pos40 = 40,
		Pos50 = 50,
		Pos60 = 60,
		Pos70 = 70,
		Pos80 = 80,
		Pos90 = 90,
		Bottom = 100,
		Unknown = 105
	}

	/// <summary>A user action shown in menus and toolbars.</summary>
	public interface IAction
	{
		string Id { get; }
		string Text { get; }
		string TextPlural { get; }
		string IconName { get; }
		bool Visible { get; }
		bool Executable { get; }
		ActionCheckMode CheckMode { get; }
		ActionMultiMode MultiMode { get; }
		bool GroupCommands { get; }
		bool LeavesPropertyView { get; }
		Keys MenuShortcut { get; }
		ActionMainMenuOrder MainMenuOrder { get; set; }
		string CustomMainMenuOrderId { get; }
		ActionMergeOrder SubMenuMergeOrder { get; set; }
		ActionMergeOrder ToolbarMergeOrder { get; set; }
		ActionMergeOrder ContextMenuMergeOrder { get; set; }
		void Execute();
	}

	/// <summary>An action that holds sub actions.</summary>
	public interface IActionContainer : IAction
	{
		ActionCollection Actions { get; }
	}
}
