/*
 * Implements IStringLinkList over an array whose size is fixed at construction. Add appends at
 * count and never grows the array, so adding past the size throws IndexOutOfRangeException. Only
 * appending, reading, searching and clearing work; setting by index, Insert and RemoveAt throw
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;

namespace DrabeTix.SnapMatch.Core
{
  /// <summary>
  /// fixed size array based implementation of a string link list
  /// </summary>
  internal class StringLinkArray : IStringLinkList
  {
    internal StringLinkArray(Comparer<StringLink> comparer, int size)
    {
      this.comparer = comparer;
      array = new StringLink[size];
    }

    public Int32 Count
    {
      get
      {
        return count;
      }
    }

    public StringLink this[Int32 index]
    {
      get
      {
        // The index is not checked against count. An index between count and the array size
        // returns a null or stale entry left by an earlier Clear.
        return array[index];
      }
      set
      {
						throw new NotSupportedException("The method or operation is not supported.");
      }
    }

    public void Add(StringLink item)
    {
      array[count] = item;
      count ++;
    }

    public Int32 BinarySearch(string searchValue, StringLink item)
    {
      StringLinkValueComparer vComparer = new StringLinkValueComparer(comparer, searchValue);
      // Only the first count entries are searched, and they must already be sorted under this
      // value comparer. A miss returns the bitwise complement of the insertion point.
      return Array.BinarySearch<StringLink>( array, 0, count, item, vComparer );
    }

    public void Clear()
    {
      // Only count is reset, and the old references stay in the array until they are overwritten.
      count = 0;
    }

    public void Insert(Int32 index, StringLink item)
    {
			throw new NotSupportedException("The method or operation is not supported.");
		}

    public void RemoveAt(Int32 index)
    {
			throw new NotSupportedException("The method or operation is not supported.");
		}

    private int count = 0;
    private StringLink[] array;
    private Comparer<StringLink> comparer;
		

  }
}
