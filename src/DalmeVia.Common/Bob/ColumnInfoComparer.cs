using System.Collections.Generic;
using ZENRATOR.Table;

namespace Bob
{
	/// <summary>
	/// Sorts columns by tab order, then by name.  
	/// </summary>
	public class ColumnInfoComparer : IComparer<ColumnInfo>
	{
		#region IComparer<ColumnInfo> Members

		/// <summary>
		/// Orders by TabOrder first; equal tab orders fall back to an ordinal-culture name
		/// comparison, so ties stay deterministic.
		/// </summary>
		public int Compare( ColumnInfo a, ColumnInfo b )
		{
			int c = a.TabOrder.CompareTo( b.TabOrder );
			if ( c == 0 )
				c = a.Name.CompareTo( b.Name );
			return c;
		}

		#endregion

	}
}
