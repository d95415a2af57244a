/*
 * Holds IAction items in a CollectionBase list and also serves as its own comparer. Sort stores
 * the requested ActionType in a field and hands the inner list and this object to
 * ListSorterStable.Sort, which calls back into Compare. Compare reads that field to choose whether
 * the menu, toolbar or context-menu merge order is compared, so Compare only gives a meaningful
 * ordering after Sort has set it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AlraVia.Cafe.Util;

namespace AlraVia.Cafe.Actions
{
  /// <summary>
  /// Summary description for ActionCollection.
  /// </summary>
  public class ActionCollection : CollectionBase, IComparer
  {
    public ActionCollection() {}

    public int Add(IAction action) { return List.Add(action); }
    public void Add(IAction[] actions)
    {
      foreach (IAction action in actions)
      {
        Add(action);
      }
    }

    public void Add(ActionCollection actionCollection)
    {
      if (actionCollection != null)
      {
        foreach (IAction action in actionCollection)
        {
          Add(action);
        }
      }
    }

    public bool Contains(IAction action) { return List.Contains(action); }
    public void Insert(int index, IAction action) { List.Insert(index, action); }
    public void Remove(IAction action) { List.Remove(action); }
    public IAction this[int index] { get { return List[index] as IAction; } }
    
    /// <summary>
    /// Every action has to be of the same type in its inner list.
    /// </summary>
    /// <returns>true if it is homogenous</returns>
    public bool IsHomogeneous()
    {
      // Empty and single-item collections count as homogeneous without looking at any type.
      if (Count <= 1) {return true;}

      // Types are compared by full name, so two classes with the same simple name in different
      // namespaces make the collection heterogeneous.
      string TypeName = null;
      foreach (IAction action in this)
      {
        if (TypeName == null)
        {
          TypeName = action.GetType().FullName;
        }
        else if (TypeName != action.GetType().FullName)
        {
          return false;
        }
      }

      return true;
    }

    public int Compare(object x, object y)
    {
      int result = 0;

      long xMergeOrder;
      long yMergeOrder;
      // MainMenu ordering uses SubMenuMergeOrder, because it sorts items within a main menu.
      if (actionType == ActionType.MainMenu)
      {
        // Each merge order is cast to long before comparing. A null entry is ranked as 110 instead
        // of being dereferenced.
        xMergeOrder = x != null ? (long)((IAction)x).SubMenuMergeOrder : 110L;
        yMergeOrder = y != null ? (long)((IAction)y).SubMenuMergeOrder : 110L;
      }
      else if (actionType == ActionType.Toolbar)
      {
        xMergeOrder = x != null ? (long)((IAction)x).ToolbarMergeOrder : 110L;
        yMergeOrder = y != null ? (long)((IAction)y).ToolbarMergeOrder : 110L;
      }
      else if (actionType == ActionType.ContextMenu)
      {
        xMergeOrder = x != null ? (long)((IAction)x).ContextMenuMergeOrder : 110L;
        yMergeOrder = y != null ? (long)((IAction)y).ContextMenuMergeOrder : 110L;
      }
      else
      {
        // For any other ActionType both sides get 110, so every pair compares equal.
        xMergeOrder = 110L;
        yMergeOrder = 110L;
      }
      
      if (xMergeOrder < yMergeOrder)
      {
        result = -1;
      }
      else if (yMergeOrder < xMergeOrder)
      {
        result = 1;
      }

      return result;
    }

    /// <summary>
    /// Set by Sort and read by Compare. It persists between sorts, so Compare always uses the type
    /// from the most recent Sort call.
    /// </summary>
    ActionType actionType;
    public void Sort(ActionType actionType)
    {
      this.actionType = actionType;
      ListSorterStable.Sort(this.InnerList, this);        
    }
  }
}
