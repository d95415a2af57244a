using System;
using System.Collections;
using System.Windows.Forms;

namespace AlraVia.Cafe.Actions
{
  /// <summary>
  /// Summary description for AbstractAction.
  /// </summary>
  public abstract class AbstractAction : IAction
  {
    /// <summary>
    /// Counts live instances: constructors increment and the finalizer decrements, so it only drops
    /// after garbage collection runs.
    /// </summary>
    public static int InstanceCount = 0;

    private ActionCollection actions;

    protected string id;
    protected string text = "";
    protected string textPlural = "";
    protected string customMainMenuOrderId;
    protected Keys menuShortcut;
    protected ActionMultiMode multiMode;    
    protected ActionCheckMode checkMode;
    protected ActionMainMenuOrder mainMenuOrder = ActionMainMenuOrder.Unknown;
    protected ActionMergeOrder subMenuMergeOrder = ActionMergeOrder.Unknown;
    protected ActionMergeOrder toolbarMergeOrder = ActionMergeOrder.Unknown;
    protected ActionMergeOrder contextMenuMergeOrder = ActionMergeOrder.Unknown;
    protected string iconName;
    protected bool groupCommands = true;
    protected bool leavesPropertyView = true;
    protected object tag;

    /// <summary>
    /// Single-selection form: Id defaults to the full type name and Text to the short type name
    /// until a subclass overwrites them.
    /// </summary>
    public AbstractAction() 
    {
      ++InstanceCount;
      id = GetType().FullName;
      text = GetType().Name;
    }

    /// <summary>
    /// Multi-selection form used by ActionManager for ActionMultiMode.Full; the collection must not
    /// be null, because Count is read on it directly.
    /// </summary>
    public AbstractAction(ActionCollection actions)
    {
      ++InstanceCount;      
      id = GetType().FullName;
      
      this.actions = actions;      
      // With an empty collection the Id stays the type name and Text stays empty; otherwise
      // identity, ordering and shortcut are copied from the first action.
      if (0 < this.actions.Count)
      {
        id = this.actions[0].Id;
        text = this.actions[0].Text;
        this.mainMenuOrder = this.actions[0].MainMenuOrder;
        this.subMenuMergeOrder = this.actions[0].SubMenuMergeOrder;
        this.toolbarMergeOrder = this.actions[0].ToolbarMergeOrder;
        this.contextMenuMergeOrder = this.actions[0].ContextMenuMergeOrder;
        this.menuShortcut = this.actions[0].MenuShortcut;
      }
      // The grouped instance reports no multi mode and no check mode, whatever the wrapped actions
      // report.
      multiMode = ActionMultiMode.None;
      checkMode = ActionCheckMode.None;
    }

    ~AbstractAction()
    {
      --InstanceCount;
    }

    #region IAction Members

    public abstract void Execute();

    public virtual bool Executable 
    { 
      get {return true;} 
    }

    public virtual bool Visible
    { 
      get {return true;} 
    }

    /// <summary>
    /// Unique identifier of Action.
    /// </summary>
    public string Id 
    { 
      get {return id;} 
    }

    /// <summary>
    /// Text of action for menu/toolbar.
    /// </summary>
    public virtual string Text 
    { 
      set {text = value;} 
      get {return text;} 
    }

    /// <summary>
    /// Text of action for menu/toolbar. This plural version of the Text property
    /// is used in situations where the object being acted upon has multiple objects
    /// of interest.
    /// </summary>
    public virtual string TextPlural
    { 
      // An empty plural falls back to the singular text, so subclasses only set textPlural when it
      // differs.
      get {return textPlural != "" ? textPlural : text;} 
    }

    /// <summary>
    /// The place in the menu the action belongs to is defined by the MainMenuOrder.
    /// </summary>
    public ActionMainMenuOrder MainMenuOrder 
    { 
      get {return mainMenuOrder;} 
      set {mainMenuOrder = value;} 
    }

    /// <summary>
    /// Need for dynamicaly hooking menus from add-ins.
    /// </summary>
    public string CustomMainMenuOrderId 
    { 
      get {return customMainMenuOrderId;} 
      set {customMainMenuOrderId = value;} 
    }

    public ActionMergeOrder SubMenuMergeOrder 
    { 
      get {return subMenuMergeOrder;} 
      set {subMenuMergeOrder = value;} 
    }

    public ActionMergeOrder ToolbarMergeOrder 
    { 
      get {return toolbarMergeOrder;} 
      set {toolbarMergeOrder = value;} 
    }

    public ActionMergeOrder ContextMenuMergeOrder 
    { 
      get {return contextMenuMergeOrder;} 
      set {contextMenuMergeOrder = value;} 
    }

    /// <summary>
    /// Shortcut it this action will appear in a menu
    /// </summary>
    public Keys MenuShortcut 
    { 
      get {return menuShortcut;} 
      set {menuShortcut = value;} 
    }

    /// <summary>
    /// Specify weather to execute for each item in a selection list (Sequential) or    
    /// to execute once with the complete selection list (Full).
    /// </summary>
    public ActionMultiMode MultiMode 
    { 
      get {return multiMode;} 
    }

    /// <summary>
    /// Tells if the action will alway change after execution or maybe will change it's checked state.    
    /// </summary>
    public virtual ActionCheckMode CheckMode 
    { 
      get {return checkMode;} 
    }

    /// <summary>
    /// Gets the name of an image that is linked as a resource to the core resource container assembly.
    /// If the name of the resource container is provided the name of the image might
    /// also include an extension or even a path.
    /// </summary>
    public string IconName 
    { 
      get {return iconName;} 
    }    

    /// <summary>
    /// Tells weather to put this action into a group.
    /// </summary>
    public bool GroupCommands 
    { 
      get {return groupCommands;} 
      set {groupCommands = value;} 
    }

    /// <summary>
    /// Tells weather the default view will be restored after execution.
    /// </summary>
    public virtual bool LeavesPropertyView 
    { 
      get {return leavesPropertyView;} 
      set {leavesPropertyView = value;} 
    }

    /// <summary>
    /// Allows Controllers to attach arbitrary data to this action.
    /// </summary>
    public object Tag 
    { 
      get {return tag;} 
      set {tag = value;} 
    }

    /// <summary>
    /// Removes mnemonic ampersands and a trailing ellipsis, then trims, e.g. "Save &amp;As..."
    /// becomes "Save As" and "Fish &amp;&amp; Chips" becomes "Fish &amp; Chips".
    /// </summary>
    public static string StripText(string text)
    {
      string s = StripTextInternal(text);      
      s = s.Trim();

      return s;
    }

    private static string StripTextInternal(string text)
    {
      string s = text;

      // Handles one ampersand per call and recurses on the rest, so every single '&' is removed.
      int index = text.IndexOf('&');
      if (index != -1)
      {
        string prefix = text.Substring(0, index);
        string suffix = text.Substring(index + 1);
        // A doubled "&&" is an escaped literal ampersand; one '&' is kept and the second is
        // skipped, so the recursion does not strip it.
        if (0 < suffix.Length && suffix[0] == '&') // shift ("&&")
        {
          prefix = text.Substring(0, index + 1);
          suffix = suffix.Substring(1);
        }

        s = prefix + StripTextInternal(suffix);
      }

      // Runs at every recursion level, so an ellipsis is cut from the end of the suffix as well as
      // from the full string.
      if (s.EndsWith("..."))
      {
        s = s.Substring(0, s.Length - 3);
      }

      return s;
    }

    #endregion IAction Members

    /// <summary>
    /// True only for the parameterless constructor; the collection constructor stores the
    /// collection, so this is false for grouped actions.
    /// </summary>
    public bool SingleSelection 
    { 
      get {return actions == null;} 
    }
        
    /// <summary>
    /// Lets Execute code treat single and grouped instances alike: it yields the grouped actions,
    /// or this instance alone.
    /// </summary>
    protected IEnumerable ActionsIterator 
    { 
      get 
      { 
        if (actions != null)
        {
          foreach (IAction action in actions)
          {
            yield return action;
          }
        }
        else
        {
          yield return this;
        }
      } 
    }
  }
}
