using System;
using AlraVia.Cafe.Controllers;
using AlraVia.Cafe.Events;

namespace AlraVia.Cafe.Actions
{
  /// <summary>
  /// A CompositeAction allows to execute multiple Actions as one. To create a
  /// CompositeAction a collection of Action objects must be given to the CompositeAction
  /// constructor. In addition you should provide the IController instance that created
  /// the multiple Action objects, so the group of actions can be announced to it.
  /// <br><br>
  /// For executing a CompositeAction means to execute first action of the given action
  /// collection, to go along the given action collection and finally execute the last
  /// one. Describing execution this way means that all given objects are executed orderly.
  /// <br><br>
  /// Before the first action is processed a GroupCommandsEvent with mode Begin is passed
  /// to IController.ProcessAppEvent(), and after the last action was executed one with
  /// mode End, so the whole group of Actions can be treated as one unit.
  /// </summary>
  public class CompositeAction : IAction
  {
    private ActionCollection actions;

    private string customMainMenuOrderId;
    private ActionMainMenuOrder mainMenuOrder = ActionMainMenuOrder.Unknown;
    private ActionMergeOrder subMenuMergeOrder = ActionMergeOrder.Unknown;
    private ActionMergeOrder toolbarMergeOrder = ActionMergeOrder.Unknown;
    private ActionMergeOrder contextMenuMergeOrder = ActionMergeOrder.Unknown;
    protected System.Windows.Forms.Keys menuShortcut;
    protected object tag;
    private IController creator;

    /// <summary>
    /// Create a CompositeAction.
    /// </summary>
    /// <param name="creator">IController which has created the Action instances.</param>
    /// <param name="actions">Collection of action objects.</param>
    public CompositeAction(IController creator, ActionCollection actions)
    {
      this.creator = creator;
      this.actions = actions;
      if (actions != null && actions.Count > 0)
      {
        mainMenuOrder = this.actions[0].MainMenuOrder;
        customMainMenuOrderId = this.actions[0].CustomMainMenuOrderId;
        subMenuMergeOrder = this.actions[0].SubMenuMergeOrder;
        toolbarMergeOrder = this.actions[0].ToolbarMergeOrder;
        contextMenuMergeOrder = this.actions[0].ContextMenuMergeOrder;
        menuShortcut = this.actions[0].MenuShortcut;
      }
    }

    #region IAction Members

    /// <summary>
    /// Begin and End events bracket the whole group so the controller can treat it as one unit, for
    /// example one undo step. If a member throws, End is never sent.
    /// </summary>
    public virtual void Execute()
    {
      if (actions != null && 0 < actions.Count)
      {
        GroupCommandsEvent groupCommandsEvent = new GroupCommandsEvent(creator,
          GroupCommandsMode.Begin);
        // creator must be non-null whenever the collection is non-empty.
        creator.ProcessAppEvent(groupCommandsEvent);
        for (int i = 0; i < actions.Count; i++)
        {
          actions[i].Execute();
        }

        groupCommandsEvent = new GroupCommandsEvent(creator, GroupCommandsMode.End);
        creator.ProcessAppEvent(groupCommandsEvent);
      }
    }

    /// <summary>
    /// The composite action is executable if it contains actions, all of them are
    /// executable and all of them share the check mode of the first action.
    /// </summary>
    /// <returns>A boolean value holding information, if Method can be executed (currently)
    /// </returns>
    public virtual bool Executable
    {
      get
      {
        // An empty collection is not executable. A member with a different check mode makes the
        // whole group non-executable, because one check state could not represent them all.
        bool result = 0 < actions.Count;
        ActionCheckMode mode = 0 < actions.Count ? actions[0].CheckMode : 
          ActionCheckMode.None;
        for (int i = 0; i < actions.Count; i++)
        {
          if (!actions[i].Executable)
          {
            result = false;
            break;
          }
          if (actions[i].CheckMode != mode)
          {
            result = false;
            break;
          }
        }

        return result;
      }
    }

    public virtual bool Visible
    { 
      get
      {
        bool result = true;
        for (int i = 0; i < actions.Count; i++)
        {
          if (!actions[i].Visible)
          {
            result = false;
            break;
          }
        }
        
        return result;      
      }
    }

    /// <summary>
    /// These accessors index the first action, so they throw on an empty collection, unlike the
    /// constructor and Execute.
    /// </summary>
    public string Id { get { return actions[0].Id; } }
    /// <summary>
    /// A single action shows its singular text; two or more show the first action's plural.
    /// </summary>
    public string Text { get { return actions.Count == 1 ? actions[0].Text : 
      actions[0].TextPlural; } }
    public string TextPlural { get { return actions[0].TextPlural; } }

    public ActionMainMenuOrder MainMenuOrder { get { return mainMenuOrder; }
      set { mainMenuOrder = value; } }

    public string CustomMainMenuOrderId { get { return customMainMenuOrderId; }
      set { customMainMenuOrderId = value; } }

    public ActionMergeOrder SubMenuMergeOrder { get { return subMenuMergeOrder; }
      set { subMenuMergeOrder = value; } }

    public ActionMergeOrder ToolbarMergeOrder
    {
      get { return toolbarMergeOrder; }
      set { toolbarMergeOrder = value; }
    }

    public ActionMergeOrder ContextMenuMergeOrder
    {
      get { return contextMenuMergeOrder; }
      set { contextMenuMergeOrder = value; }
    }

    public System.Windows.Forms.Keys MenuShortcut
    {
      get { return menuShortcut; }
      set { menuShortcut = value; }
    }

    public ActionMultiMode MultiMode { get { return actions[0].MultiMode; } }
    public virtual ActionCheckMode CheckMode
    { 
      get { return actions[0].CheckMode; } 
    }
    public string IconName { get { return actions[0].IconName; } }
    public ActionCollection Actions { get { return actions; } }
    public bool GroupCommands { get { return actions[0].GroupCommands; } }

    /// <summary>
    /// True if any member leaves the property view. The setter ignores assigned values.
    /// </summary>
    public bool LeavesPropertyView
    {
      get 
      { 
        bool result = false;
        for (int i = 0; i < actions.Count; i++)
        {
          if (actions[i].LeavesPropertyView)
          {
            result = true;
            break;
          }
        }
        return result;
      }
      set
      {
      }
    }

    public object Tag
    {
      get { return tag; }
      set { tag = value; }
    }

    /// <summary>
    /// Every action has to be of the same type in its inner list.
    /// </summary>
    /// <returns>true if it is homogenous</returns>
    private bool HasHomogenousActionCollection()
    {
      if (actions != null && actions.Count > 1)
      {
        string TypeName = actions[0].GetType().FullName;
        foreach (IAction action in actions)
        {
          if (action.GetType().FullName != TypeName)
          {
            return false;
          }
        }
      }

      return true;
    }

    #endregion
  }
}
