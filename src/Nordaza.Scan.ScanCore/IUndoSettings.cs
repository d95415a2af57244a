/*
 * COM-visible, read-only undo settings: whether undo is enabled and an integer undo level.
 */
using System;

using Nordaza.Scan.App.Scripting;

namespace Nordaza.Scan.ScanCore
{
	[System.Runtime.InteropServices.ComVisible(true), 
    System.Runtime.InteropServices.Guid("7ee026e0-ef74-3bf7-b8de-436d1fb2d7e1")]
	public interface IUndoSettings
	{
		bool Enabled {get;}
		int Level {get;}
	}
}
