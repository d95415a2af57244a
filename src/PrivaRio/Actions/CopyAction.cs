using System.Windows.Forms;
using AlraVia.Cafe.Controllers;
using AlraVia.Cafe.Util;
using AlraVia.Cafe.Views;

namespace AlraVia.Cafe.Actions
{	
  /// <summary>
  /// This is the implementation of a "CopyAction". Instances of that class can be
  /// reused instances of any IController. This action copies the selection of the
  /// currently focused control into the clipboard.
  /// </summary>  
  public class CopyAction : PlaceholderAction
  {
    public CopyAction(IController creator) : base(creator)
    {
      // This Id must match the key SortEditActions uses for copy.
      id = "EditCopyActionId";
      text = IXCafe.GetString("CopyAction.Text");
      mainMenuOrder = ActionMainMenuOrder.Edit;
      subMenuMergeOrder = ActionMergeOrder.Pos20;
      toolbarMergeOrder = ActionMergeOrder.Pos20;
      contextMenuMergeOrder = ActionMergeOrder.Pos60;
      iconName = "AlraVia.Cafe.Icons.copy_16x16_8bit";
      MenuShortcut = Keys.C | Keys.Control;
      // Copy does not change data, so the property view is kept after it runs.
      LeavesPropertyView = false;
    }

    /// <summary>
    /// A focused text box takes precedence over the bound inner action; an empty selection makes
    /// this a no-op.
    /// </summary>
    public override void Execute()
    {
      if (FocusedControl is TextBoxBase)
      {
        TextBoxBase textControl = (TextBoxBase)FocusedControl;
        if (0 < textControl.SelectedText.Length)
        {
          textControl.Copy();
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
          return 0 < textControl.SelectedText.Length;         
        }

        return base.Executable;
      }
    }

    /// <summary>
    /// In the properties area the caption is the placeholder's own text, not the bound action's
    /// caption.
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
