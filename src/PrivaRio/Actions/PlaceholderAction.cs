using System.Windows.Forms;
using AlraVia.Cafe.Controllers;
using AlraVia.Cafe.Events;

namespace AlraVia.Cafe.Actions
{
  /// <summary>
  /// This class is a base implementation to allow the definition of standard actions
  /// for toolbar / menu actions like "CutAction", "CopyAction", "PasteAction",
  /// "UndoAction" and "RedoAction". They can be instantiated by any IController without
  /// special parameters, but the execution method of these commands can only be overridden
  /// in derived classes due to needed context information.
  /// <br><br>
  /// A PlaceholderAction acts as a wrapper for another action. In order to work properly,
  /// the derived class has to override any of the properties and the Execute() method to
  /// direct calls to an attached inner action. (see e.g. CopyAction for a complete example).
  /// </summary>
  public class PlaceholderAction : IAction
  {
    protected string id;
    protected string text;
    protected string textPlural;

    protected string iconName;

    private IAction innerAction;    
    private string customMainMenuOrderId;
    protected System.Windows.Forms.Keys menuShortcut;

    protected object tag;

    protected IController creator;

    protected bool groupCommands = true;
    protected bool leavesPropertyView = true;

    protected ActionMainMenuOrder mainMenuOrder = ActionMainMenuOrder.Unknown;
    protected ActionMergeOrder subMenuMergeOrder = ActionMergeOrder.Unknown;
    protected ActionMergeOrder toolbarMergeOrder = ActionMergeOrder.Unknown;
    protected ActionMergeOrder contextMenuMergeOrder = ActionMergeOrder.Unknown;

    public PlaceholderAction(IController creator)
    {
      this.creator = creator;
    }

    public IAction InnerAction
    {
      set { this.innerAction = value; }
      get { return innerAction; }
    }

    #region IAction Members

    /// <summary>
    /// With no bound inner action, Execute does nothing and Executable is false.
    /// </summary>
    public virtual void Execute()
    {
      if (innerAction != null)
      {
        innerAction.Execute();
      }
    }

    public virtual bool Executable
    {
      get
      {
        if (innerAction == null)
        {
          return false;
        }
        return innerAction.Executable;
      }
    }

    public virtual bool Visible { get { return true; } }
    public virtual string Id { get { return id; } }
    public virtual string Text 
    { 
      get { return innerAction == null ? text : innerAction.Text; } 
    }

    public virtual string TextPlural
    {
      get { return innerAction == null ? textPlural : innerAction.TextPlural; }
    }

    /// <summary>
    /// Ordering, shortcut and icon come from the placeholder's own fields, never from the inner
    /// action, so menu placement stays fixed whichever action is bound.
    /// </summary>
    public virtual ActionMainMenuOrder MainMenuOrder { get { return mainMenuOrder; }
      set { mainMenuOrder = value; } }

    public string CustomMainMenuOrderId { get { return customMainMenuOrderId; }
      set { customMainMenuOrderId = value; } }

    public virtual ActionMergeOrder SubMenuMergeOrder { get { return subMenuMergeOrder; }
      set { subMenuMergeOrder = value; } }

    public virtual ActionMergeOrder ToolbarMergeOrder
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

    public virtual ActionMultiMode MultiMode
    {
      get
      {
        if (innerAction == null)
        {
          return ActionMultiMode.None;
        }
        return innerAction.MultiMode;
      }
    }

    public virtual ActionCheckMode CheckMode
    {
      get
      {
        if (innerAction == null)
        {
          return ActionCheckMode.None;
        }

        return innerAction.CheckMode;
      }
    }

    public virtual string IconName { get { return iconName; } }

    public bool GroupCommands
    {
      get { return groupCommands; }
      set { groupCommands = value; }
    }

    public bool LeavesPropertyView
    {
      get { return leavesPropertyView; }
      set { leavesPropertyView = value; }
    }

    public virtual object Tag
    {
      get { return tag; }
      set { tag = value; }
    }

    #endregion    

    /// <summary>
    /// Returns null when no form of this application is active, so callers fall back to the inner
    /// action.
    /// </summary>
    protected Control FocusedControl
    {
      get
      {
        // Last Focused control must not neccessarily respect managed
        // controls. Return null. Must be handled by client class.
        if (Form.ActiveForm != null)
        {
          return GetFocusedControl(Form.ActiveForm.ActiveControl);
        }

        return null;
      }
    }

    /// <summary>
    /// Depth-first search from the active control for the one that holds focus; the first match in
    /// child order wins.
    /// </summary>
    private Control GetFocusedControl(Control control)
    {
      if (control != null)
      {
        if (control.Focused) { return control; }

        foreach (Control childControl in control.Controls)
        {
          Control childResult = GetFocusedControl(childControl);
          if (childResult != null)
          {
            return childResult;
          }
        }
      }

      return null;
    }
  }
}
