using System.Windows.Forms;
using AlraVia.Cafe.Controllers;
using AlraVia.Cafe.Util;
using AlraVia.Cafe.Views;

namespace AlraVia.Cafe.Actions
{
  /// <summary>
  /// This is the implementation of a "CutAction". Instances of that class can be
  /// reused instances of any IController. This action cuts the selection of the
  /// currently focused control into the clipboard.
  /// </summary>
  public class CutAction : PlaceholderAction
  {    
    public CutAction(IController creator) : base(creator)
    {
      // This Id must match the key SortEditActions uses for cut.
      id = "EditCutActionId";
      text = IXCafe.GetString("CutAction.Text");
      mainMenuOrder = ActionMainMenuOrder.Edit;
      subMenuMergeOrder = ActionMergeOrder.Pos20;
      toolbarMergeOrder = ActionMergeOrder.Pos20;
      contextMenuMergeOrder = ActionMergeOrder.Pos60;
      iconName = "AlraVia.Cafe.Icons.cut_16x16_8bit";
      MenuShortcut = Keys.X | Keys.Control;
    }

    /// <summary>
    /// Read-only text boxes and empty selections do nothing, matching Executable, so the command is
    /// shown disabled rather than failing.
    /// </summary>
    public override void Execute()
    {
      if (FocusedControl is TextBoxBase)
      {
        TextBoxBase textControl = (TextBoxBase)FocusedControl;
        if (!textControl.ReadOnly && 0 < textControl.SelectedText.Length)
        {
          textControl.Cut();
        }
      }      
      else 
      {
        base.Execute();
      }
    }

    public override bool Executable
    {
      get
      {
        if (FocusedControl is TextBoxBase)
        {
          TextBoxBase textControl = (TextBoxBase)FocusedControl;
          return !textControl.ReadOnly && 0 < textControl.SelectedText.Length;
        }

        return base.Executable;
      }
    }

    /// <summary>
    /// creator and its AppState must be non-null whenever this caption is read.
    /// </summary>
    public override string Text
    {
      get
      {
        if (creator.AppState.FocusedArea is PropertiesAreaView)
        {
          return text;
        }

        return base.Text;
      }
    }
  }
}
