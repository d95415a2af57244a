using System;
using System.Collections.Generic;
using System.Linq;

namespace ZENRATOR.Table
{
	/// <summary>
	/// Compares two table lines on the basis of their costs.
	/// </summary>
	public class TableLineComparerByCosts : IComparer<TableLine>
	{
		#region IComparer<TableLine> Members

		/// <summary>
		/// Sorts table lines by their costs.
		/// </summary>
		/// <param name="a">Specifies the first table line.</param>
		/// <param name="b">Specifies the second table line.</param>
		/// <returns>Returns, whether table line a is lower, greater or equal to table line b.</returns>
		public int Compare(TableLine a, TableLine b)
		{
			// Both lines need Costs of the same concrete type, because the CompareTo
			// implementations cast the argument.
			return a.Costs.CompareTo(b.Costs);
		}

		#endregion
	}

	//*************************************************************************

	/// <summary>
	/// Compares two table lines on the basis of their vertical position.
	/// First the page is regarded
	/// Then the page break status
	/// Then the position on the page
	/// last the left position of the first cell
	/// </summary>
	public class TableLineComparerByVerPos : IComparer<TableLine>
	{
		#region IComparer<TableLine> Members

		/// <summary>
		/// Compares two table lines.
		/// </summary>
		/// <param name="a">Specifies the first table line to match.</param>
		/// <param name="b">Specifies the second table line to match.</param>
		/// <returns>Returns, whether table line a is lower, greater or equal to table line b.</returns>
		public int Compare(TableLine a, TableLine b)
		{
			int c = a.PageNumber.CompareTo(b.PageNumber);
			if (c == 0)
			{
				// false sorts before true, so on one page lines without a page break come first.
				c = a.WithPageBreak.CompareTo(b.WithPageBreak);
				if (c == 0)
				{
					c = a.Top.CompareTo(b.Top);
					if (c == 0)
					{
						c = a.Bottom.CompareTo(b.Bottom);
						if (c == 0)
						{
							// Final tie break on the left edge of the first non-null cell; throws
							// if either line has no cells.
							c = a.Cells.Where(x => x != null).First().Zone.Left.CompareTo(b.Cells.Where(x => x != null).First().Zone.Left);
						}
					}
				}
			}
			return c;
		}

		#endregion
	}
}
