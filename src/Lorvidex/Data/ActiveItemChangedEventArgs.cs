/*
 * Carries the previous and the new Workspace of an active-item change; both are set once in the
 * constructor and are read-only afterwards.
 */
using System;

namespace Lorvidex.Data
{
	/// <seealso cref="System.EventArgs"/>
	public class ActiveItemChangedEventArgs : EventArgs
	{
		public Workspace OldWorkspace { get; private set; }

		public Workspace NewWorkspace { get; private set; }

		public ActiveItemChangedEventArgs(Workspace oldWorkspace, Workspace newWorkspace)
		{
			this.OldWorkspace = oldWorkspace;
			this.NewWorkspace = newWorkspace;
		}
	}
}
