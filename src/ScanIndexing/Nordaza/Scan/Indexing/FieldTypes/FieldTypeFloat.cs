using System;
using System.Windows.Forms;
using Nordaza.Scan.App.Scripting;
using Nordaza.Clients.CommonLibrary;

namespace Nordaza.Scan.Indexing.FieldTypes
{
	/// <summary>
	/// Single-precision field that uses a NumericTextBox in decimal mode.
	/// </summary>
	public class FieldTypeFloat : FieldTypeAbstract
	{
		public FieldTypeFloat()
		{
		}

		public override Type DataType
		{
			get { return typeof( float ); }
		}

		public override Control CreateIndexingControl(object initialValue)
		{
			NumericTextBox textBox = new NumericTextBox( NumericTextBox.Numeric.Decimal );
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
					// Parses with the current culture, so the decimal separator must match the
					// user's locale.
					return float.Parse( passive );
				}
				return null;
			}
			catch (FormatException)
			{
				throw new ValidationException(StringTable.GetString("NumberFormatValidationException"));
			}
			catch (OverflowException)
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
			NumericTextBox textBox = (NumericTextBox) control;

			try
			{
				if (value != null)
				{
					string sValue = value.ToString();
					if (string.IsNullOrEmpty(sValue))
					{
						textBox.Text = "";
					}
					else
					{
						// Round-tripping through float can change the digits shown, for example by
						// rounding long inputs.
						textBox.Text = float.Parse( sValue ).ToString();
					}
				}
				else
				{
					textBox.Text = "";
				}
			}
			catch
			{
				textBox.Text = "";
			}
		}

		public override void Configure(Control parent)
		{
		}

		public override string DisplayName
		{
			get { return "Float"; }
		}
	}
}
