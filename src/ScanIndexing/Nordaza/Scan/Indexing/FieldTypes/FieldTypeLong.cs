/*
 * Edits a 64-bit integer field in an integer-only NumericTextBox. UpdateControl normalises
 * incoming values and applies Precision as a length limit. ReadIndexingValue parses the text back
 * and turns bad input into a ValidationException.
 */
using System;
using System.Windows.Forms;

using Nordaza.Scan.App.Scripting;
using Nordaza.Clients.CommonLibrary;

namespace Nordaza.Scan.Indexing.FieldTypes
{
	public class FieldTypeLong : FieldTypeAbstract
	{
		private string m_unit;

		public FieldTypeLong()
		{
		}

		public override Type DataType
		{
			get { return typeof( long ); }
		}

		public override Control CreateIndexingControl(object initialValue)
		{
			NumericTextBox textBox = new NumericTextBox( NumericTextBox.Numeric.Integer );
			FieldTypeAbstract.EnableAutoComplete( textBox );
			textBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			UpdateControl( textBox, initialValue );
			return textBox;
		}

		/// <summary>
		/// Retrieves the type save indexing value from the supplied control.
		/// </summary>
		/// <param name="control">The control containing the value.</param>
		/// <returns>The type save value.</returns>
		public override object ReadIndexingValue(Control control)
		{
			try
			{
				TextBox box = control as TextBox;
				if (box != null)
				{
					string passive = box.Text;
					if (passive == "")
					{
						return null;
					}
					// For example, "12a" gives the number-format message, and
					// "9223372036854775808", one past long.MaxValue, gives the overflow message.
					// Any other exception yields null.
					return long.Parse( passive );
				}
				return null;
			}
			catch (FormatException)
			{
				throw new ValidationException(StringTable.GetString("NumberFormatValidationException"));
			}
			catch(OverflowException)
			{
				throw new ValidationException(StringTable.GetString("OverflowValidationException"));
			}
			catch
			{
				return null;
			}
		}

        /// <summary>
        /// Updates the class as a .Net WinForms control.
        /// </summary>
        /// <param name="control">The control to be updated.</param>
        /// <param name="value">The value for updating the control.</param>
		public override void UpdateControl(Control control, object value)
		{
			NumericTextBox numBox = (NumericTextBox) control;

			try
			{
				if (value != null)
				{
					string sValue = value.ToString();
					if (string.IsNullOrEmpty(sValue))
					{
						numBox.Text = "";
					}
					else
					{
						// Passing the value through long.Parse normalises the text, so "007"
						// becomes "7". A value that fails to parse is caught below and leaves the
						// box empty.
						numBox.Text = long.Parse( value.ToString() ).ToString();
					}
				}
				else
				{
					numBox.Text = "";
				}

				// This line is skipped when the parse above throws, so MaxLength is set only after
				// a successful load. A Precision of 0 or less leaves MaxLength unchanged.
				if (Precision > 0)
				{
					(control as TextBox).MaxLength = this.Precision;					
				}
			}
			catch
			{
				numBox.Text = "";
			}
		}

		public override void Configure(Control parent)
		{
		}

		public override string DisplayName
		{
			get { return "Integer"; }
		}

		public override string Unit
		{
			get { return m_unit; }
			set { m_unit = value; }
		}
	}
}
