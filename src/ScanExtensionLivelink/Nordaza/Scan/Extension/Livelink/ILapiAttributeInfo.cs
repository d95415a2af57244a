using System;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.Extension.Livelink
{
	/// <summary>
	/// Information about an LiveLink attribute (e.g. Archive category).
	/// </summary>
	[Guid("D353652E-A207-4B69-8337-3DB0212A0FF1")]
	[ComVisible(true)]
	public interface ILapiAttributeInfo
	{
		/// <summary>
		/// Returns the number of rows of the attribute.
		/// </summary>
		int				rows { get; }
		
		/// <summary>
		/// Returns true, if the attribute is a date/time, otherwise false.
		/// </summary>
		bool			timeField { get; }

		/// <summary>
		/// Returns true, if the attribute requires a value, otherwise false.
		/// </summary>
		bool			required { get; }

		/// <summary>
		/// The type of the attribute.
		/// </summary>
		EAttributeType	type { get; }

		/// <summary>
		/// Returns the name of this attribute.
		/// </summary>
		string			name { get; }

		/// <summary>
		/// Returns the name of the container where this attribute is located.
		/// </summary>
		string			setName { get; }

		/// <summary>
		/// The row index, if this attribute is located inside a container.
		/// </summary>
		int				rowIndex { get; }

		/// <summary>
		/// Array of possible values, available fpr attributes. May be null.
		/// </summary>
		string[]		popupValues { get; }

		/// <summary>
		/// A collection of sub-attributes. May be null.
		/// </summary>
		string[]		setValues { get; }

		/// <summary>
		/// Returns the version number of a workflow attribute.
		/// </summary>
		int				version { get; }
		/// <summary>
		/// Row defaults and limits for multi-row attributes; rowsLocked means the row count is
		/// fixed.
		/// </summary>
		int				rowsDefault { get; }
		int				rowsMax { get; }
		bool			rowsLocked { get; }
		int				length { get; }
		/// <summary>
		/// Name shown to users, which can differ from name.
		/// </summary>
		string			displayName { get; }
		/// <summary>
		/// Key that identifies the attribute.
		/// </summary>
		string			key { get; }
	}
}
