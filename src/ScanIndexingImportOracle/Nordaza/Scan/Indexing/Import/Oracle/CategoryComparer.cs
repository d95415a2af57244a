/*
 * Orders Field objects by their Name, ascending or descending as set by a SortDirection, and
 * places nulls at one end.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Collections;
using System.Xml.Schema;
using System.Windows.Forms;

namespace Nordaza.Scan.Indexing.Import.Oracle
{
  public enum SortDirection
  {
    Asc, Desc
  }

	/// <summary>
	/// Comparer class for Categories
	/// </summary>
  public class CategoryComparer : IComparer
  {
    private SortDirection m_direction;

    /// <summary>
    /// With no argument m_direction keeps its default value, Asc, because Asc is the first enum
    /// member.
    /// </summary>
    public CategoryComparer()
    {
    }

    public CategoryComparer(SortDirection direction)
    {
      m_direction = direction;
    }

    /// <summary>
    /// Both arguments are cast to Field, so any other item type throws. A null sorts first in Asc
    /// and last in Desc. For names "a" and "b", Asc returns a negative value and Desc a positive
    /// one, because Desc swaps the operands.
    /// </summary>
    int System.Collections.IComparer.Compare(object x, object y)
    {
      Field objA = (Field)x;
      Field objB = (Field)y;
      if ((objA == null) && (objB == null)) return 0;
      if ((objA == null) && (objB != null))
      {
        if (m_direction != SortDirection.Asc)
        {
          return 1;
        }
        return -1;
      }
      if ((objA != null) && (objB == null))
      {
        if (m_direction != SortDirection.Asc)
        {
          return -1;
        }
        return 1;
      }
      if (m_direction != SortDirection.Asc)
      {
        return objB.Name.CompareTo(objA.Name);
      }
      return objA.Name.CompareTo(objB.Name);
    }
  }
}
