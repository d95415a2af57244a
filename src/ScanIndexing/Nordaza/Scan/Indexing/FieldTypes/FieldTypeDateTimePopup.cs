using System;
using System.Windows.Forms;

using Nordaza.Scan.App.Scripting;
using Nordaza.Clients.CommonLibrary;

namespace Nordaza.Scan.Indexing.FieldTypes
{
	/// <summary>
	/// Field DateTime with popup choices
	/// </summary>
	public class FieldTypeDateTimePopup : FieldTypeList
	{
		public FieldTypeDateTimePopup()
		{
		}

		public override Type DataType
		{
			get { return typeof( DateTime ); }
		}

		public override string DisplayName
		{
			get { return "DateTime Popup"; }
		}

		/// <summary>
		/// Updates the class as a .Net WinForms control.
		/// </summary>
		/// <param name="control">The control to be updated.</param>
        /// <param name="value">The value for updating the control.</param>
		public override void UpdateControl(Control control, object value)
		{
			// Everything is inside a catch-all, so a value that does not parse as a date leaves
			// the combo box as it was and no error is raised.
			ComboBox comboBox = control as ComboBox;

			try
			{
				if (comboBox != null)
				{
					if (comboBox.Items.Count > 0)
					{
						string sValue = value != null ? value.ToString() : string.Empty;
						if (!string.IsNullOrEmpty(sValue))
						{
							// The parse result is not used. It only throws for non-dates, which
							// skips the selection below.
							DateTime d = DateTime.Parse(sValue);
							// attempt explicit selection
							bool bSelected = false;
							foreach (object item in comboBox.Items)
							{
								// The match is exact and case-sensitive on the item text, so a
								// date written in another format does not select the item.
								if (sValue.Equals( item.ToString() ))
								{
									comboBox.SelectedItem = item;
									bSelected = true;
									break;
								}
							}
		
							// empty the user entry as comboBox.SelectedItem is not set
							// do that only when not loading from config / extracting barcodes
                            if (!bSelected && FieldTypeList.EnableComboBoxAutoComplete && comboBox.DropDownStyle == ComboBoxStyle.DropDown)
							{
								string textToRestore = comboBox.Text;
								comboBox.SelectedIndex = -1;
								comboBox.Text = string.Empty;

								if (comboBox.Focused && !string.IsNullOrEmpty(textToRestore))
								{
									OnInvalidValueEmptied(control);
								}
							}
						}
						else
						{
							comboBox.SelectedIndex = -1;
							comboBox.Text = sValue;
						}
					}
                    else if (!string.IsNullOrEmpty(comboBox.Text) && comboBox.DropDownStyle == ComboBoxStyle.DropDown && FieldTypeList.EnableComboBoxAutoComplete)
					{
						comboBox.Text = string.Empty;
					}
				}
			}
			catch
			{}
		}

        /// <summary>
        /// Retrieves the type save indexing value from the supplied control.
        /// </summary>
        /// <param name="control">The control containing the value.</param>
        /// <returns>The type save value.</returns>
        public override object ReadIndexingValue(Control control)
        {
            ComboBox comboBox = control as ComboBox;
            try
            {
                if (comboBox != null)
                {
                    // A date string is returned rather than a DateTime. Parsing only validates it.
                    string value = comboBox.SelectedItem != null ? comboBox.SelectedItem.ToString() : string.Empty;
                    if (!string.IsNullOrEmpty(value))
                    {
                        DateTime d = DateTime.Parse(value);
                        return value;
                    }
                    else if (FieldTypeList.EnableComboBoxAutoComplete
                        && comboBox.DropDownStyle == ComboBoxStyle.DropDown
                        && !string.IsNullOrEmpty(comboBox.Text))
                    {
                        value = comboBox.Text;
                        DateTime d = DateTime.Parse(value);
                        return value;
                    }
                }
            }
            catch (Exception)
            {
                // Any parse failure becomes a localized validation error that names the type as
                // "DateTime".
                throw new ValidationException(string.Format(StringTable.GetString("FormatValidationException"), "DateTime"));
            }
            return null;
        }
    }
}
