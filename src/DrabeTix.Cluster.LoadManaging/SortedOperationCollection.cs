/*
 * Keeps operations in descending order of the comparer given at construction;
 * OperationPriorityComparer compares operations by Priority, so with it the highest priority comes
 * first.
 */
using System;
using System.Collections;

namespace DrabeTix.Cluster
{

 /// <summary>
 /// Summary description for SortedOperationCollection.
 /// </summary>
 public class SortedOperationCollection : OperationCollection
 {
  private IComparer comparer;

  public SortedOperationCollection(IComparer comparer)
  {
   this.comparer=comparer;
  }

  public void Sort()
  {
   this.InnerList.Sort(comparer);
   // Sorting ascending and then reversing gives descending order; the sort is not stable, so equal
   // items may change order here.
   this.InnerList.Reverse();
  }

  public int Add(IOperation value)
  {
   lock(this.List.SyncRoot)
   {
    int index=0;
    // Skips every entry the new value does not exceed and inserts before the first smaller one, so
    // equal items keep their arrival order. With priorities 5,3,3,1, adding 3 stops at index 3,
    // before the 1. This assumes the list is already descending.
    for(index=0;index < base.List.Count && comparer.Compare(value,base.List[index]) <= 0;index++);
    base.Insert(index, value);

    return index;
   }
  }
 }

 /// <summary>
 /// Summary description for OperationPriorityComparer.
 /// </summary>
 public class OperationPriorityComparer : IComparer
 {
  public int Compare(object x, object y)
  {
   Operation opX=x as Operation;
   Operation opY=y as Operation;

   if(opX.Priority<opY.Priority)
    return -1;
   else
   if(opX.Priority>opY.Priority)
    return 1;
   else
    return 0;
  }
 }

}
