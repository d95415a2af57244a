/*
 * Edits a ReplaceStrings list in a grid that is bound through bindingSourceReplaceStrings. The
 * CellFormatting handler shows stored text with escapes and the CellParsing handler turns typed
 * escapes back into characters, so the two must stay exact inverses. The CurrentItemChanged
 * handler enables or disables the buttons from the current position, and the button handlers
 * change the list only through the binding source so that the grid and the button states stay in
 * step. Reset and Clear act on whatever list was last assigned through the ReplaceStrings
 * property.
 */
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.SnapMatch.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Windows.Forms;

namespace DrabeTix.SnapMatch.Design.Import
{
	public partial class ShowReplaceList : UserControl
	{
		ReplaceStrings replaceStrings;
		public ShowReplaceList()
		{
			InitializeComponent();

			this.bindingSourceReplaceStrings.CurrentItemChanged +=
				new EventHandler(bindingSourceReplaceStrings_CurrentItemChanged);

			dataGridViewReplaceList.CellFormatting +=
				new DataGridViewCellFormattingEventHandler(dataGridViewReplaceList_CellFormatting);
			dataGridViewReplaceList.CellParsing +=
				new DataGridViewCellParsingEventHandler(dataGridViewReplaceList_CellParsing);
		}
		/// <summary>
		/// Turns typed escapes back into characters: \b becomes a space, \\ a backslash, \n and \r
		/// line breaks. For example, typing x\by\\z stores "x y\z".
		/// </summary>
		void dataGridViewReplaceList_CellParsing(object sender, DataGridViewCellParsingEventArgs e)
		{
			if (e.Value == null)
			{
				return;
			}

			try
			{
				StringBuilder temp = new StringBuilder();
				string tempString = e.Value.ToString();
				for (int i = 0; i < tempString.Length; i++)
				{
					// A backslash in the last position has no following character, so it is copied
					// literally.
					if (tempString[i] == '\\' && (i + 1) < tempString.Length)
					{
						switch (tempString[i + 1])
						{
							case 'b':
								temp.Append(" ");
								i++;
								break;
							case '\\':
								temp.Append(@"\");
								i++;
								break;
							case 'n':
								temp.Append("\n");
								i++;
								break;
							case 'r':
								temp.Append("\r");
								i++;
								break;
							// An unknown escape logs a warning and then leaves the loop through
							// the FormatException, so the partly built text is discarded.
							default:
								TraceManager.GetTracer(this.GetType())
									.WriteWarning(string.Format(System.Globalization.CultureInfo.InvariantCulture,
										"Unknown escape Sequence \\{0} detected.", tempString[i + 1]));
								temp.Append(@"\\" + (new string(tempString[i + 1], 1)));
								i++;
								throw new System.FormatException(string.Format(System.Globalization.CultureInfo.InvariantCulture,
									"Unknown escape Sequence \\{0} detected.", tempString[i]));
						}
					}
					else
					{
						temp.Append(tempString[i]);
						continue;
					}
				}
				e.Value = temp.ToString();
				e.ParsingApplied = true;
			}
			catch (FormatException)
			{
				// With ParsingApplied false, the grid falls back to its own parsing of the typed
				// text.
				e.ParsingApplied = false;
			}
		}

		void dataGridViewReplaceList_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			if (e.Value == null)
			{
				return;
			}
			string temp = e.Value.ToString();
			// Backslashes must be doubled first. Otherwise the backslashes added by the later
			// replacements would be doubled too. For example, "x y" shows as x\by and c:\d shows
			// as c:\\d.
			temp = temp.Replace(@"\", @"\\").Replace(" ", @"\b").Replace("\n", @"\n").Replace("\r", @"\r");
			e.Value = temp;
		}

		/// <summary>
		/// Gets or Sets the actual <see cref="ReplaceStrings"/> the user is working on
		/// </summary>
		public ReplaceStrings ReplaceStrings
		{
			get
			{
				return replaceStrings;
			}
			set
			{
				replaceStrings = value;
				this.bindingSourceReplaceStrings.DataSource = replaceStrings;
				// Rebinds the grid so that it shows the newly assigned list.
				this.dataGridViewReplaceList.DataSource = bindingSourceReplaceStrings;
			}
		}

		/// <summary>
		/// Event handler: Enables/Disables buttons when movements are no longer possible.
		/// </summary>
		private void bindingSourceReplaceStrings_CurrentItemChanged(object sender, EventArgs e)
		{
			// A negative position means the list is empty, so only inserting a first entry is
			// possible.
			if (bindingSourceReplaceStrings.Position < 0)
			{
				buttonDelete.Enabled = buttonMoveUp.Enabled = buttonMoveDown.Enabled = false;
				buttonInsert.Enabled = true;
				return;
			}

			if (bindingSourceReplaceStrings.Current != null)
			{
				buttonInsert.Enabled = true;
				buttonDelete.Enabled = true;
				// With 3 entries at position 2, MoveUp is enabled, and MoveDown is not because 3 <
				// 3 is false.
				buttonMoveUp.Enabled = (bindingSourceReplaceStrings.Position > 0);
				buttonMoveDown.Enabled = (bindingSourceReplaceStrings.Position + 1 <
					bindingSourceReplaceStrings.List.Count);
			}
			else
			{
				buttonInsert.Enabled = buttonDelete.Enabled = buttonMoveUp.Enabled = buttonMoveDown.Enabled = false;
			}
		}

		/// <summary>
		/// Event handler: Move selected entry up
		/// </summary>
		private void buttonMoveUp_Click(object sender, EventArgs e)
		{
			if (bindingSourceReplaceStrings.Current != null)
			{
				int pos = bindingSourceReplaceStrings.Position;
				// The copy inserted at pos-1 pushes the original from pos to pos+1, which is why
				// pos+1 is removed. This relies on the button being disabled at position 0.
				bindingSourceReplaceStrings.Insert(pos - 1,
					bindingSourceReplaceStrings.Current);
				bindingSourceReplaceStrings.RemoveAt(pos + 1);
				bindingSourceReplaceStrings.Position = pos - 1;
			}
		}

		/// <summary>
		/// Event handler: Move selected entry down
		/// </summary>
		private void buttonMoveDown_Click(object sender, EventArgs e)
		{
			if (bindingSourceReplaceStrings.Current != null)
			{
				int pos = bindingSourceReplaceStrings.Position;
				// Inserting at pos+2 places the copy after the next entry. For example, [A,B,C] at
				// position 0 becomes [A,B,A,C], then removing index 0 gives [B,A,C] with A
				// selected at 1.
				bindingSourceReplaceStrings.Insert(pos + 2,
					bindingSourceReplaceStrings.Current);
				bindingSourceReplaceStrings.RemoveAt(pos);
				bindingSourceReplaceStrings.Position = pos + 1;
			}
		}

		/// <summary>
		/// Event handler: Delete selected entry
		/// </summary>
		private void buttonDelete_Click(object sender, EventArgs e)
		{
			bindingSourceReplaceStrings.RemoveCurrent();
		}

		/// <summary>
		/// Event handler: Reset entire table 
		/// </summary>
		private void buttonReset_Click(object sender, EventArgs e)
		{
			this.replaceStrings.SetDefault();
		}

		/// <summary>
		/// Event handler: Insert entry before the selected one
		/// </summary>
		private void buttonInsert_Click(object sender, EventArgs e)
		{
			// Position is negative when the list is empty, so the new entry then goes to index 0.
			int position = Math.Max(bindingSourceReplaceStrings.Position, 0);
			bindingSourceReplaceStrings.Insert(position, new ReplaceString());
			bindingSourceReplaceStrings.Position = position;
		}

		/// <summary>
		/// Does nothing when no list has been assigned yet.
		/// </summary>
		internal void Clear()
		{
			if (replaceStrings != null)
			{
				((Collection<ReplaceString>)replaceStrings).Clear();
			}
		}
	}
}
