using System;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.ScanProcessing
{
	/// <summary>
	/// One part of a profile, identified by its Type and UID.
	/// </summary>
	[ComVisible(true)]
	[Guid("31AF73DD-0DEF-4EA1-B622-6E99F87C4BF5")]
	public interface ISubProfileInfo
	{
		ESubProfileType Type { get; }

		/// <summary>
		/// Gets a value indicating whether this subprofile is a default.
		/// </summary>
		/// <returns>true: this subprofile is a default</returns>
		bool Default { get; }

		/// <summary>
		/// returns unique Id
		/// </summary>
		string UID { get; }

		/// <summary>
		/// Gets the name.
		/// </summary>
		/// <returns>name</returns>
		string Name { get; }

		/// <summary>
		/// Opens the sub profile config wnd.
		/// </summary>
		void DetailedWnd();
	}
}
