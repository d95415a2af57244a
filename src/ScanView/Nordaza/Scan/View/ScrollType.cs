using System;

namespace Nordaza.Scan.View
{
	/// <summary>
	/// Type of scroll event
	/// </summary>
	public enum ScrollType
	{
		/// <summary>
		/// None is the default value, so an unset ScrollType field means no scroll.
		/// </summary>
		None,
		ScrollUp,
		ScrollDown,
		ScrollLeft,
		ScrollRight
	}
}
