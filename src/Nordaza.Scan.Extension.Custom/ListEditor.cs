/*
 * Provides an in-place text box editor that passes navigation and closing to its parent
 * ExportCustomConfigForm. Return moves down, or closes when it cannot move. Escape cancels, the
 * arrow keys move, and losing focus commits. Typed characters are filtered by CharSet, and a
 * rejected one makes the form show a message. When the parent is not that form, these actions do
 * nothing.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel.Design;

namespace Nordaza.Scan.Extension.Custom
{
	internal class ListEditor : TextBox
	{
		public enum ECharSet
		{
			UTF16,
			ASCII,
			NAME
		}

		/// <summary>
		/// Selects the key filter in Editor_KeyPress; it defaults to UTF16, which accepts every
		/// character.
		/// </summary>
		public ECharSet CharSet;

		public ListEditor()
		{
			this.KeyDown += new KeyEventHandler( Editor_KeyDown );
			this.KeyPress += new KeyPressEventHandler( Editor_KeyPress );
			this.Leave += new System.EventHandler( Editor_Leave );
        }

		private void Close( bool cancel )
		{
			ExportCustomConfigForm form = Parent as ExportCustomConfigForm;
			if (form == null)
				return;
			form.HideEditor( cancel );
		}

		private bool MoveUp()
		{
			ExportCustomConfigForm form = Parent as ExportCustomConfigForm;
			if (form == null)
				return false;
			return form.MoveUp();
		}

		private bool MoveDown()
		{
			ExportCustomConfigForm form = Parent as ExportCustomConfigForm;
			if (form == null)
				return false;
			return form.MoveDown();
		}

		private void Editor_KeyDown( object sender, KeyEventArgs e )
		{
			switch( e.KeyCode )
			{
				case Keys.Return:
					// When the form cannot move down, Return commits and closes the editor
					// instead.
					if (!MoveDown())
						Close( false );
					e.Handled = true; 
					break;
				case Keys.Escape:	   
					Close( true ); 
					e.Handled = true; 
					break;
				case Keys.Up:
					MoveUp(); 
					e.Handled = true; 
					break;
				case Keys.Down:
					MoveDown(); 
					e.Handled = true; 
					break;
			}
		}

		private void Editor_KeyPress( object sender, KeyPressEventArgs e )
		{
			// Control characters (below 32, e.g. backspace at 8) pass through unfiltered, so
			// editing keys keep working.
			if (e.KeyChar < 32)
				return;
			switch (CharSet)
			{
				case ECharSet.UTF16:
					break;
				case ECharSet.ASCII:
					if (!CommandListItem.IsASCII( e.KeyChar ))
					{
						ExportCustomConfigForm form = Parent as ExportCustomConfigForm;
						if (form == null)
							return;
						form.Tell( "TellIsNotASCII" );
						// Marking the key as handled keeps the rejected character out of the text.
						e.Handled = true;
					}
					break;
				case ECharSet.NAME:
					if (!CommandListItem.IsName( e.KeyChar ))
					{
						ExportCustomConfigForm form = Parent as ExportCustomConfigForm;
						if (form == null)
							return;
						form.Tell( "TellIsNotName" );
						e.Handled = true;
					}
					break;
			}
		}

		private void Editor_Leave( object sender, EventArgs e )
		{
			Close( false );
		}
	}
}
