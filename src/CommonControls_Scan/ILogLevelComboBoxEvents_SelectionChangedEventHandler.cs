/*
 * Parameterless delegate that the log-level sink helper calls on each selection change.
 */
using System.Runtime.InteropServices;

namespace CommonControls_Scan
{
	[ComVisible(false)]
	public delegate void ILogLevelComboBoxEvents_SelectionChangedEventHandler();
}
