using System;
using System.Windows.Forms;
using AlraVia.Cafe.Controllers;
using AlraVia.Cafe.Controls;
using AlraVia.Cafe.Views;

namespace AlraVia.Cafe.Actions
{
	/// <summary>
	///	An action to perform delete function on the given selected object.
	///	This class implements the 'edit delete' command for CAFE, which is
	///	based on the Command design pattern.  For more information see
	///	Gamma, E.; Helm, R.; Johnson, R. and Vlisides, J. "Command."  Ch. 5.9
	///	in "Design Patterns:  Elements of Reusable Object-Oriented Software."
	///	Reading, MA:  Addison-Wesley.
	/// </summary>
	public class DeleteAction : PlaceholderAction
	{
		public DeleteAction(IController creator) : base(creator)
		{
			id = "EditDeleteActionId";
			text = IXCafe.GetString("DeleteAction.Text");
			mainMenuOrder = ActionMainMenuOrder.Edit;
			subMenuMergeOrder = ActionMergeOrder.Pos20;
			toolbarMergeOrder = ActionMergeOrder.Pos20;
			contextMenuMergeOrder = ActionMergeOrder.Pos60;
			iconName = "AlraVia.Cafe.Icons.delete_16x16_8bit";
			MenuShortcut = Keys.Delete;
		}

		/// <summary>
		/// Text editors handle their own selection here; other focused controls fall through to the
		/// item delete in the base action, except plain list views and grids, which are left to
		/// their own key handling.
		/// </summary>
		public override void Execute()
		{
			TextBoxBase tb = FocusedControl as TextBoxBase;
			if (tb != null)
			{
				// a control with text editing capabilities (textbox, rich textbox) is focused
				if (tb.ReadOnly == false && tb.SelectedText.Length > 0 && 
					!(tb is ScriptEditTextBox) &&
					!(tb is DataGridViewTextBoxEditingControl))
				{
					// delete selected text (can't just clear selection because SelectionStart gets reset to begin of control
					// when removing selection manually
					int selectionStart = tb.SelectionStart;
					// Assigning Text moves the caret to the start, so the saved start is restored
					// afterwards. Example: deleting 3 characters at position 5 leaves the caret at
					// 5.
					tb.Text = tb.Text.Remove(selectionStart, tb.SelectionLength);
					tb.SelectionStart = selectionStart;
					tb.SelectionLength = 0;
				}
			}
            else if (FocusedControl is ListView && !(FocusedControl is AlraVia.Cafe.Views.CafeListView))
            {
                // Allow normal processing.  Perhaps base.Execute should execute this code.
            }
			else if (FocusedControl is DataGridView)
			{
				// Allow normal processing.  Perhaps base.Execute should execute this code.
			}
			else
			{
				// do regular delete of item
				base.Execute();
			}
		}

		/// <summary>
		/// Must match the conditions in Execute, so the menu entry is enabled exactly when Execute
		/// would act.
		/// </summary>
		public override bool Executable
		{
			get
			{
				TextBoxBase tb = FocusedControl as TextBoxBase;
				if (tb != null)
				{
					// a control with text editing capabilities (textbox, rich textbox) is focused
					return tb.ReadOnly == false && tb.SelectedText.Length > 0 && 
							!(tb is ScriptEditTextBox) &&
							!(tb is DataGridViewTextBoxEditingControl);
				}
                else if (FocusedControl is ListView && !(FocusedControl is AlraVia.Cafe.Views.CafeListView))
                {
                    // A plain list view or grid disables the command so it does not compete with
                    // the control's own Delete handling.
                    return false;
                }
				else if (FocusedControl is DataGridView)
				{
					// Disallow processing.  Perhaps a base.Executable property should exist that returns
					// this code.
					return false;
				}
				return base.Executable;
			}
		}

		/// <summary>
		/// In the properties area the fixed text is shown instead of the base text.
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
