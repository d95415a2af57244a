using System;
using System.Xml;

namespace AlraVia.Customization.Model.Project.Xml
{
	/// <summary>
    /// Different directions of sorting used for sorting the Entity Type columns in the ButtonBar list
	/// </summary>
	public enum SortingDirection
	{
		/// <summary>
		/// The case-insensitive members follow the plain ones, so appending keeps existing ordinal
		/// values stable.
		/// </summary>
		Ascending,
		Descending,
        AscendingCaseInsensitive,
        DescendingCaseInsensitive
	}	
} // end-of-namespace
