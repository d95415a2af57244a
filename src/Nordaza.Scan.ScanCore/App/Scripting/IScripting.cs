/*
 * Declares a disposable scripting service that registers named global objects, compiles a script,
 * executes it, and reports the last error in a window owned by a given parent.
 */
using System;
using System.Windows.Forms;
using Nordaza.Clients.CommonLibrary;

namespace Nordaza.Scan.App.Scripting
{
	/// <summary>
	/// Handles script compiling, script added objects
	/// </summary>
	public interface IScripting : IDisposable
	{
		void AddGlobalItem(object item, string name);
		void SetCompile( bool compile );
		bool Compile( string script );
		void Execute();
		bool IsExecuting { get; }
		string LastError { get; }
		void ShowError(IWin32Window parent, string windowTitle);
	}
}
