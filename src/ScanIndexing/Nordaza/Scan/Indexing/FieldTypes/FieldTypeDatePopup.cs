/*
 * Date field type shown as a combo box of date items; it keeps the list handling of FieldTypeList
 * and reports DateTime as its data type. UpdateControl finds the item matching a given value
 * through DateAdapter.Equals. In editable auto-complete mode it clears the box when no item or no
 * valid date matches, and calls OnInvalidValueEmptied if the focused box held text.
 * ReadIndexingValue turns the selected item or typed text back into a DateTime and reports parse
 * failures as a ValidationException.
 */
using System;
using System.Windows.Forms;
using Nordaza.Scan.Indexing.FieldTypes;
using Nordaza.Scan.App.Scripting;

namespace Nordaza.Scan.Indexing.FieldTypes
{
	/// <summary>
	/// Field for showing a popup with a calendar.
	/// </summary>
	public class FieldTypeDatePopup : FieldTypeList
	{
		public FieldTypeDatePopup()
		{
			
		}
		
		
		/// <summary>
		/// Gets the data type of the field.
		/// </summary>
		public override Type DataType
		{
			get { return typeof(DateTime); }
		}

		/// <summary>
		/// Gets the display name of the field type.
		/// </summary>
		public override string DisplayName
		{
			get { return "Date Popup"; }
		}

      public override void UpdateControl(Control control, object value)
      {
         ComboBox ctlDateTimePicker = control as ComboBox;
         try
         {
            if (ctlDateTimePicker != null)
            {
               if (ctlDateTimePicker.Items.Count > 0)
               {
                  // Null is treated as empty text, which takes the branch that clears the
                  // selection.
                  string intValue = (value != null) ? value.ToString() : string.Empty;

                  if (!String.IsNullOrEmpty(intValue))
                  {
                     bool bItemFound = false;
                     // An unreadable value throws here and lands in the catch, which clears an
                     // editable box just as an unmatched value does. A DateTime item must equal
                     // the parsed value exactly, while a DateAdapter item matches by its short
                     // date text.
                     DateAdapter given = new DateAdapter(value.ToString());
                     foreach (object item in ctlDateTimePicker.Items)
                     {
                        if (given.Equals(item))
                        {
                           ctlDateTimePicker.SelectedItem = item;
                           bItemFound = true;
                           break;
                        }
                     }
                     // Only an editable box in auto-complete mode is cleared; a drop-down-only box
                     // keeps its previous selection.
                     if (!bItemFound && FieldTypeList.EnableComboBoxAutoComplete
                        && ctlDateTimePicker.DropDownStyle == ComboBoxStyle.DropDown)
                     {
                        // The text is captured before clearing, so the callback fires only when a
                        // focused box actually loses content.
                        String pastContent = ctlDateTimePicker.Text;
                        ctlDateTimePicker.SelectedIndex = -1;
                        ctlDateTimePicker.Text = String.Empty;
                        if (ctlDateTimePicker.Focused
                           && !String.IsNullOrEmpty(pastContent))
                        {
                           OnInvalidValueEmptied(control);
                        }
                     }
                  }
                  else
                  {
                     ctlDateTimePicker.SelectedIndex = -1;
                     ctlDateTimePicker.Text = intValue;
                  }
               }
               else if (!String.IsNullOrEmpty(ctlDateTimePicker.Text) && ctlDateTimePicker.DropDownStyle == ComboBoxStyle.DropDown
                  && FieldTypeList.EnableComboBoxAutoComplete)
               {
                  // With no items, any leftover text in an editable auto-complete box is removed,
                  // because nothing can match it.
                  ctlDateTimePicker.Text = String.Empty;
               }
            }
         }
         catch 
         {
            if (ctlDateTimePicker != null && FieldTypeList.EnableComboBoxAutoComplete
               && ctlDateTimePicker.DropDownStyle == ComboBoxStyle.DropDown)
            {
               String pastContent = ctlDateTimePicker.Text;
               ctlDateTimePicker.SelectedIndex = -1;
               ctlDateTimePicker.Text = String.Empty;
               if (ctlDateTimePicker.Focused
                  && !String.IsNullOrEmpty(pastContent))
               {
                  OnInvalidValueEmptied(control);
               }
            }
         }
      }

      public override object ReadIndexingValue(Control control)
      {
         ComboBox ctlDateTimePicker = control as ComboBox;
         try
         {
            if (ctlDateTimePicker != null)
            {
               string strSelectedItem = ctlDateTimePicker.SelectedItem != null ?
                  ctlDateTimePicker.SelectedItem.ToString() : string.Empty;

               if (!string.IsNullOrEmpty(strSelectedItem))
               {
                  object item = ctlDateTimePicker.SelectedItem;
                  // Items may be DateAdapter objects or plain values; plain values are parsed from
                  // their text.
                  if (item is DateAdapter)
                     return (item as DateAdapter).Date;
                  else
                  {
                     DateAdapter adapter = new DateAdapter(strSelectedItem);
                     return adapter.Date;
                  }
               }
               else
               {
                  // With nothing selected, typed text counts only in editable auto-complete mode;
                  // otherwise the method falls through to null.
                  if (FieldTypeList.EnableComboBoxAutoComplete
                     && ctlDateTimePicker.DropDownStyle == ComboBoxStyle.DropDown
                     && !String.IsNullOrEmpty(ctlDateTimePicker.Text))
                     return new DateAdapter(ctlDateTimePicker.Text).Date;
               }
            }
         }
         catch (Exception)
         {
            // Any failure, such as text that DateTime.Parse rejects, becomes a ValidationException
            // built from the localized format message for Date.
            throw new ValidationException(String.Format(
               Clients.CommonLibrary.StringTable.GetString("FormatValidationException"), "Date"));
         }
         // Null means no date: the control is not a ComboBox, or nothing is selected and there is
         // no usable typed text.
         return null;
      }
	}
}
