using System;
using System.Windows.Forms;
using AlraVia.Cafe.Controllers;
using AlraVia.Cafe.Controls;
using AlraVia.Cafe.Views;

namespace AlraVia.Cafe.Actions
{
	/// <summary>
	///	An action to perform paste function on the given selected object.
	///	This class implements the 'edit paste' command for CAFE, which is
	///	based on the Command design pattern.  For more information see
	///	Gamma, E.; Helm, R.; Johnson, R. and Vlisides, J. "Command."  Ch. 5.9
	///	in "Design Patterns:  Elements of Reusable Object-Oriented Software."
	///	Reading, MA:  Addison-Wesley.
	/// </summary>
	public class PasteAction : PlaceholderAction
	{
		public PasteAction(IController creator) : base(creator)
		{
			id = "EditPasteActionId";
			text = IXCafe.GetString("PasteAction.Text");
			mainMenuOrder = ActionMainMenuOrder.Edit;
			subMenuMergeOrder = ActionMergeOrder.Pos20;
			toolbarMergeOrder = ActionMergeOrder.Pos20;
			contextMenuMergeOrder = ActionMergeOrder.Pos60;
			iconName = "AlraVia.Cafe.Icons.paste_16x16_8bit";
			MenuShortcut = Keys.V | Keys.Control;
			// Kept false so that paste stays with the properties view and can put text into its
			// editors.
			LeavesPropertyView = false; // paste in property view for text pasting
		}

		/// <summary>
		/// A focused text box receives clipboard text; everything else falls through to the item
		/// paste in the base action.
		/// </summary>
		public override void Execute()
		{
			TextBoxBase tb = FocusedControl as TextBoxBase;
			if (tb != null)
			{
				// a control with text editing capabilities (textbox, rich textbox) is focused
				if (tb.ReadOnly == false)
				{
					tb.Paste();
				}
			}
			else
			{
				// do regular paste of item
				base.Execute();
			}
		}

		/// <summary>
		/// Any editable text box enables paste, even when the clipboard holds no text.
		/// </summary>
		public override bool Executable
		{
			get
			{
				TextBoxBase tb = FocusedControl as TextBoxBase;
				if (tb != null)
				{
					// a control with text editing capabilities (textbox, rich textbox) is focused
					return tb.ReadOnly == false;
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
