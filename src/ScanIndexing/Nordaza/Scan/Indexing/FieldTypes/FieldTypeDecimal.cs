using System;
using System.Windows.Forms;
using Nordaza.Scan.App.Scripting;
using Nordaza.Clients.CommonLibrary;

namespace Nordaza.Scan.Indexing.FieldTypes
{
	/// <summary>
	/// Decimal field in a DecimalTextBox. Precision limits the text length and Scale sets the
	/// number of fractional digits.
	/// </summary>
	public class FieldTypeDecimal : FieldTypeAbstract
	{
		private int m_scale;
		private string m_unit;

		public FieldTypeDecimal()
		{
			// Setting default values here so that these
			// values are available even when not configured
			this.Precision = 29;
			this.Scale = 2;
		}

		public override Type DataType
		{
			get { return typeof( decimal ); }
		}

		public override Control CreateIndexingControl(object initialValue)
		{
			DecimalTextBox textBox = new DecimalTextBox();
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
				if (control is TextBox)
				{
					string passive = (control as TextBox).Text;
					// An empty box means "no value" and returns null, not zero.
					if (passive == "")
					{
						return null;
					}
					return Decimal.Parse(passive);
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
			DecimalTextBox textBox = (DecimalTextBox) control;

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
						// Parsing and reformatting normalizes the text to the current culture.
						// Text that is not a number falls to the catch and blanks the box.
						textBox.Text = Decimal.Parse( sValue ).ToString();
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
			finally
			{
				textBox.MaxLength = this.Precision;
				textBox.DecimalScale = this.Scale;
			}
		}

		public override string DisplayName
		{
			get { return "Decimal"; }
		}

		public override int Scale
		{
			get { return m_scale; }
			set { m_scale = value; }
		}

		public override string Unit
		{
			get { return m_unit; }
			set { m_unit = value; }
		}
	}
}
