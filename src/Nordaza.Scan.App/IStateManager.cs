using System;
using System.Windows.Forms;

namespace Nordaza.Scan.App
{
	/// <summary>
	/// The frame as the states see it: a stack of states, the global menu and toolbar, and the
	/// status bar.
	/// </summary>
	public interface IStateManager
	{
		void PushState(Type newState, params object[] constructorParams);
		void ReplaceTopState(Type newState, params object[] constructorParams);
		StateGUI TopState { get; }
		void SaveState();
		void ExitApplication();
		void UpdateRegistry();

		void AddGlobalMenuCommands(MenuStrip commands);
		void RemoveGlobalMenuCommands();
		void AddGlobalToolbarButtons(ToolStrip strip);
		void EnableMenu(bool enable);
		void EnableMenuAndKeyboard(bool enable);
		void VisibleMenu(bool visible);
		void SetWaitCursor(bool set);

		void SetStatusText(string statusString);
		string StatusBarUser { set; }
		string StatusBarText { set; }
		string StatusBarDocs { set; }
		string StatusBarPages { set; }
		string StatusBarScanned { set; }
		string StatusBarArchived { set; }
		string StatusBarPageId { set; }
		string StatusBarSelected { set; }
		string StatusBarTotalPages { set; }
	}
}
