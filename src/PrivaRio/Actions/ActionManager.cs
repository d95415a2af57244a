/*
 * Static helpers that turn the actions offered by one or more providers into the actions a menu or
 * toolbar shows. CreateExecutableActions keeps only executable, visible actions. With more than
 * one provider it calls GroupActions to bucket them by Id, keeping only same-typed buckets that
 * are large enough, and then CreateCompositeActions to merge each bucket into one action.
 * Containers are handled by recursing on their pooled children. UpdatePlaceholderActions binds
 * standard placeholder actions to matching context actions. SortEditActions moves cut, copy, paste
 * and delete into a fixed order.
 */
using System;
using System.Collections;
using AlraVia.Cafe.Controllers;

namespace AlraVia.Cafe.Actions
{
  /// <summary>
  /// Summary description for ActionManager.
  /// </summary>
  public sealed class ActionManager
  {
    private ActionManager() {}

    /// <summary>
    /// Create sub arrays of the given actions with the same
    /// content (same type and therefor ids). We assume if a
    /// provider supports a custom Action it supports it for
    /// all entities.
    /// </summary>
    public static ActionCollection[] GroupActions(ActionCollection actions,
      int actionProviderCount)
    {      
      ActionCollection[] result = null;
      // The Hashtable maps Id to its bucket. groupList keeps the buckets in order of first
      // appearance, so the output follows the input order.
      Hashtable groupHashtable = new Hashtable();
      ArrayList groupList = new ArrayList();

      // Separate into multiple groups.
      for (int i = 0; i < actions.Count; i++)
      {
        // Null entries are skipped and never reach a bucket.
        if (actions[i] == null) {continue;}

        string id = actions[i].Id;
        object actionList = groupHashtable[id];
        ActionCollection ac = null;
        if (actionList == null)
        {        
          ac = new ActionCollection();
          groupHashtable[id] = ac;
          groupList.Add(ac);
        }
        else
        {
          ac = actionList as ActionCollection;
        }

        ac.Add(actions[i]);
      }

      // Get rid of heterogenous sets.
      for (int i = groupList.Count - 1; 0 <= i; i--)
      {
        // The loop runs backwards, so removing a bucket does not shift entries that have not been
        // visited yet.
        ActionCollection ac = groupList[i] as ActionCollection;
        if (!ac.IsHomogeneous())
        {
          groupList.Remove(ac);
        }
      }

      result = new ActionCollection[groupList.Count];

      // Get rid of actions that can't handle all the selected items.
      ArrayList compactList = new ArrayList();
      foreach (object o in groupList)
      {
        ActionCollection ac = o as ActionCollection;
        // Example: with 3 providers, an Id offered by only 2 of them gives a bucket of 2, which is
        // dropped. A bucket larger than the provider count is kept.
        if (actionProviderCount <= ac.Count)
        {
          compactList.Add(ac);
        }
      }

      result = new ActionCollection[compactList.Count];
      for (int i = 0; i < compactList.Count; i++)
      {
        result[i] = compactList[i] as ActionCollection;
      }
   
      return result;
    }

    /// <summary>
    /// Create actions on a per provider basis for all of them to work.
    /// If selection contains more than one entity.
    /// </summary>
    public static ActionCollection CreateCompositeActions(IController controller, 
      ActionCollection[] actionCollections, int actionProviderCount)
    {      
      ActionCollection result = new ActionCollection();
      for (int i = 0; i < actionCollections.Length; i++)
      {
        ActionCollection ac = actionCollections[i];
        // Null or empty buckets produce nothing.
        if (ac != null && 0 < ac.Count)
        {
          // The branch is chosen from the first member only. The foreach below casts every member
          // to IActionContainer, which relies on GroupActions having kept only same-typed buckets.
          if (ac[0] is IActionContainer)
          {
            ActionCollection containerAc = new ActionCollection();
            foreach (IActionContainer actionContainer in ac)
            {
              // The children of all containers are pooled, then regrouped and merged recursively
              // with the same provider count. The container survives only if at least one
              // sub-group does.
              containerAc.Add(actionContainer.Actions);
            }

            string text = ac[0].Text;
            ActionCollection[] subActionCollections = GroupActions(containerAc, 
              actionProviderCount);
            if (0 < subActionCollections.Length)
            {
              containerAc = CreateCompositeActions(controller, subActionCollections, 
                actionProviderCount);            
              IActionContainer container = new GenericActionContainer(text, 
                containerAc);

              // The new container takes its menu and merge positions from the first original
              // container.
              container.MainMenuOrder = ac[0].MainMenuOrder;
              container.SubMenuMergeOrder = ac[0].SubMenuMergeOrder;
              container.ToolbarMergeOrder = ac[0].ToolbarMergeOrder;
              container.ContextMenuMergeOrder = ac[0].ContextMenuMergeOrder;              

              result.Add(container);
            }
          }
          else if (ac.Count == 1 || ac[0].MultiMode == ActionMultiMode.Sequential)
          {
            // A lone action, or one in Sequential mode, is wrapped in a CompositeAction. That runs
            // each member in turn between Begin and End group events. A multi-member bucket whose
            // mode is neither Sequential nor Full is dropped.
            result.Add(new CompositeAction(controller, ac));
          }
          else if (ac[0].MultiMode == ActionMultiMode.Full)
          {
            // In Full mode one new instance of the same concrete type is built by reflection,
            // passing the whole bucket. The type must declare a public constructor taking an
            // ActionCollection.
            Type type = ac[0].GetType();
            System.Reflection.ConstructorInfo constructor =
              type.GetConstructor(new Type[]{typeof(ActionCollection)});
            object[] arguments = new object[]{ac};
            IAction action = (IAction)constructor.Invoke(arguments);
            // The ordering values are copied from the first member after construction, whatever
            // the constructor set.
            action.MainMenuOrder = ac[0].MainMenuOrder;
            action.SubMenuMergeOrder = ac[0].SubMenuMergeOrder;
            action.ToolbarMergeOrder = ac[0].ToolbarMergeOrder;
            action.ContextMenuMergeOrder = ac[0].ContextMenuMergeOrder;
            result.Add(action);
          }
        }
      }

      return result;
    }

    public static ActionCollection UpdatePlaceholderActions(ActionCollection staticActions, 
      ActionCollection contextActions)
    {
      // The result starts with every context action. Those bound to a placeholder are removed, so
      // only unabsorbed context actions are returned.
      ActionCollection result = new ActionCollection();
      foreach (IAction action in contextActions)
      {
        result.Add(action);
      }

      foreach (IAction action in staticActions)
      {
        if (action is PlaceholderAction)
        {
          PlaceholderAction placeholderAction = action as PlaceholderAction;
          // The binding is cleared first, so a placeholder with no current match does not keep a
          // stale inner action.
          placeholderAction.InnerAction = null;
          foreach (IAction innerAction in contextActions)
          {        
            // Only the first visible context action with the same Id binds. Later duplicates stay
            // in the result.
            if (innerAction.Id == placeholderAction.Id && 
              innerAction.Visible && placeholderAction.InnerAction == null)
            {
              placeholderAction.InnerAction = innerAction;
              result.Remove(innerAction);
            }          
          }
        }
      }

      return result;
    }

    public static ActionCollection CreateExecutableActions(IController controller,
      ActionCollection actionCollection, int actionProviderCount)
    {
      ActionCollection tempActionCollection = new ActionCollection();
      foreach (IAction action in actionCollection)
      {
        // An action whose Executable or Visible getter throws is dropped instead of stopping the
        // whole list.
        try
        {
          if (action.Executable && action.Visible)
          {
            tempActionCollection.Add(action);
          }
        }
        catch (Exception)
        {
          //Make sure every action is really executable even when faulty implemented!
          continue;
        }
      }

      // With zero or one provider the filtered list is returned without grouping.
      if (1 < actionProviderCount)
      {
        ActionCollection[] groupedActions = GroupActions(tempActionCollection, 
          actionProviderCount);
        ActionCollection executableActions = CreateCompositeActions(controller, 
          groupedActions, actionProviderCount);

        return executableActions;
      }
      
      return tempActionCollection;
    }

    public static void SortEditActions(ActionCollection actions)
    {
      // The four edit Ids map to their buckets. actionOrder fixes the output as cut, copy, paste,
      // delete, independent of Hashtable enumeration order.
      Hashtable defaultOrder = new Hashtable();

      ArrayList actionOrder = new ArrayList();
      
      ActionCollection cutActionOrder = new ActionCollection();
      actionOrder.Add(cutActionOrder);
      
      ActionCollection copyActionOrder = new ActionCollection();
      actionOrder.Add(copyActionOrder);

      ActionCollection pasteActionOrder = new ActionCollection();
      actionOrder.Add(pasteActionOrder);

      ActionCollection deleteActionOrder = new ActionCollection();      
      actionOrder.Add(deleteActionOrder);

      defaultOrder.Add("EditCutActionId", cutActionOrder);
      defaultOrder.Add("EditCopyActionId", copyActionOrder);
      defaultOrder.Add("EditPasteActionId", pasteActionOrder);
      defaultOrder.Add("EditDeleteActionId", deleteActionOrder);

      // Example: for [A, Paste, B, Cut] the first edit action is at index 1. Removing the edit
      // actions leaves [A, B], and inserting from index 1 gives [A, Cut, Paste, B].
      int firstEditActionIndex = -1;
      for (int i = 0; i < actions.Count; i++)
      {
        IAction action = actions[i];        
        if (defaultOrder.ContainsKey(action.Id))
        {      
          ActionCollection defaultOrderingActions = 
            defaultOrder[action.Id] as ActionCollection;
          defaultOrderingActions.Add(action);

          if (firstEditActionIndex == -1)
          {
            firstEditActionIndex = i;
          }
        }        
      }

      foreach (DictionaryEntry de in defaultOrder)
      {
        ActionCollection ac = de.Value as ActionCollection;
        foreach (IAction action in ac)
        {
          actions.Remove(action);
        }
      }

      // If no edit action was found, the index stays at -1, but every bucket is empty, so nothing
      // is inserted.
      int index = firstEditActionIndex;
      foreach (ActionCollection ac in actionOrder)
      {
        foreach (IAction action in ac)
        {
          actions.Insert(index++, action);
        }
      }
    }
  }
}
