/*
 * Drop-down choice field for long values, built on FieldTypeList. UpdateControl compares values by
 * their string form, unwrapping IndexingPair items and values to their Value. It selects the first
 * match, and when no item matches and free typing is allowed, it clears the entry.
 * ReadIndexingValue checks that the selected or typed text parses as a long but returns the string
 * itself, so callers get text rather than a number.
 */
using System;
using System.Windows.Forms;
using System.Globalization;

using Nordaza.Scan.App.Scripting;
using Nordaza.Clients.CommonLibrary;

namespace Nordaza.Scan.Indexing.FieldTypes
{
	/// <summary>
	/// Field LongInteger with popup choices
	/// </summary>
	public class FieldTypeLongPopup : FieldTypeList
	{
		public FieldTypeLongPopup()
		{
		}

		public override Type DataType
		{
			get { return typeof( long ); }
		}

		public override string DisplayName
		{
			get { return "Long Popup"; }
		}

		/// <summary>
		/// Updates the class as a .Net WinForms control.
		/// </summary>
		/// <param name="control">The control to be updated.</param>
        /// <param name="value">The value for updating the control.</param>
		public override void UpdateControl(Control control, object value)
		{
			ComboBox comboBox = control as ComboBox;

			try
			{
				if (comboBox != null)
				{
					if (comboBox.Items.Count > 0)
					{
						string sValue = value != null ? value.ToString() : string.Empty;
						// An IndexingPair is matched by its Value. A pair whose Value is null
						// throws here, and the catch below leaves the control untouched.
						if (value is IndexingPair)
						{
							sValue = (value as IndexingPair).Value.ToString();
						}
						if (!string.IsNullOrEmpty(sValue))
						{
							// This parse only validates. Text that is not a plain integer under
							// the default NumberStyles.Integer throws, and the method exits
							// through the empty catch without changing the selection.
							long d = long.Parse(sValue);
							// attempt explicit selection
							bool bSelected = false;
							foreach (object item in comboBox.Items)
							{
								string sItem = item.ToString();
								if (item is IndexingPair)
								{
									sItem = (item as IndexingPair).Value.ToString();
								}
								// The comparison is ordinal and case-sensitive, so "5" does not
								// match an item "05".
								if (sValue.Equals( sItem ))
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

								// Listeners are told about the discarded entry only when the box
								// has focus and some text had actually been typed.
								if (comboBox.Focused && !string.IsNullOrEmpty(textToRestore))
								{
									OnInvalidValueEmptied( control );
								}
							}
						}
						else
						{
							// A null or empty value deselects and blanks the text.
							comboBox.SelectedIndex = -1;
							comboBox.Text = sValue;
						}
					}
                    else if (!string.IsNullOrEmpty(comboBox.Text)
						&& comboBox.DropDownStyle == ComboBoxStyle.DropDown
						&& FieldTypeList.EnableComboBoxAutoComplete)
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
                    if (comboBox.SelectedItem != null)
                    {
                        string value = comboBox.SelectedItem.ToString();
                        if (comboBox.SelectedItem is IndexingPair)
                        {
                            value = (comboBox.SelectedItem as IndexingPair).Value.ToString();
                        }
                        // A selected item whose text is empty falls through to return null.
                        if (!string.IsNullOrEmpty(value))
                        {
                            // NumberStyles.Number also permits thousands separators, so "1,000"
                            // under en-US is accepted and returned unchanged as "1,000". Any
                            // failure, including a null pair Value, becomes a ValidationException
                            // that names Long.
                            long d = long.Parse(value, NumberStyles.Number);
                            return value;
                        }
                    }
                    else if (FieldTypeList.EnableComboBoxAutoComplete
                       && comboBox.DropDownStyle == ComboBoxStyle.DropDown
                       && !string.IsNullOrEmpty(comboBox.Text))
                    {
                        string value = comboBox.Text;
                        long d = long.Parse(value, NumberStyles.Number);
                        return value;
                    }
                }
            }
            catch (Exception)
            {
                throw new ValidationException(string.Format(StringTable.GetString("FormatValidationException"), "Long"));
            }
            return null;
        }
    }
}
