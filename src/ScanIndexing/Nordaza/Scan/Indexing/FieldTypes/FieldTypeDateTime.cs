/*
 * Provides a date-and-time picker for an indexing field and converts values between the picker and
 * storage. CreatePicker builds the control and wires its events, then UpdateControl loads the
 * initial value. A CustomFormat of a single space marks an empty field, and ReadIndexingValue
 * reports that as string.Empty instead of a date. The event handlers switch between that blank
 * format and the real one. ClearValue lowers the shared ValueChanged flag while blanking, so the
 * value-changed handler does not restore the format straight away.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
namespace Nordaza.Scan.Indexing.FieldTypes
{
	public class FieldTypeDateTime : FieldTypeAbstract
	{
		public FieldTypeDateTime()
		{
		}

		public override Type DataType
		{
			get { return typeof( DateTime ); }
		}

		public override Control CreateIndexingControl(object initialValue)
		{
			CustomDateTimePicker picker = CreatePicker();
			UpdateControl( picker, initialValue );
			return picker;
		}

		/// <summary>
		/// Retrieves the type save indexing value from the supplied control.
		/// </summary>
		/// <param name="control">The control containing the value.</param>
		/// <returns>The type save value.</returns>
		public override object ReadIndexingValue(Control control)
		{
			if (control is DateTimePicker)
			{
				DateTimePicker picker = control as DateTimePicker;
				// The single-space format is the empty marker. The picker still holds some Value
				// underneath it, so that Value must not be returned.
				if (picker.CustomFormat == " ")
				{
					return string.Empty;
				}
				return picker.Value;
			}
			Trace.WriteLine( "FieldTypeDateTime.ReadIndexingValue_NullReferenceError: control is not of DateTimePicker type.", "2.LOGSEV" );
			return string.Empty;
		}

		/// <summary>
		/// Updates the class as a .Net WinForms control.
		/// </summary>
		/// <param name="control">The control to be updated.</param>
        /// <param name="value">The value for updating the control.</param>
		public override void UpdateControl(Control control, object value)
		{
			DateTimePicker picker = control as DateTimePicker;
			if (picker == null)
			{
				Trace.WriteLine( "FieldTypeDateTime.UpdateControl: control is not a DateTimePicker.", "2.LOGSEV" );
				return;
			}

			if (value == null)
			{
				ClearValue( picker );
			}
			else
			{
				if (value is DateTime)
				{
					picker.Value = (DateTime)value;
				}
				else
				{
					// Values that are not DateTime go through their string form. An empty string
					// clears the field, and text that DateTime.Parse rejects also clears it
					// instead of throwing.
					string sValue = value.ToString();
					if (sValue == string.Empty)
					{
						ClearValue( picker );
					}
					else
					{
						try
						{
							picker.Value = DateTime.Parse( sValue );
						}
						catch (Exception)
						{
							ClearValue( picker );
						}
					}
				}
			}

			// For mandatory fields, reinitialize if empty
			if (Mandatory && picker.Text == string.Empty)
			{
				// A mandatory field is not left blank; it falls back to the current date and time.
				picker.Value = DateTime.Now;
			}

		}

		public override string DisplayName
		{
			get { return "DateTime"; }
		}

		internal virtual CustomDateTimePicker CreatePicker()
		{
			CustomDateTimePicker picker = new CustomDateTimePicker();
			picker.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			picker.Format = DateTimePickerFormat.Custom;
			picker.ShowUpDown = false;
			if (Mandatory)
			{
				picker.CustomFormat = this.CustomFormat;
			}
			else
			{
				// initialize empty fields to ' ', empty fields generate exceptions while accessing value
				picker.CustomFormat = " ";
			}

			picker.DropDown += new EventHandler( _Picker_DropDown );
			picker.KeyDown += new KeyEventHandler( _Picker_KeyDown );
			picker.MouseDown += new MouseEventHandler( _Picker_MouseDown );
			picker.ValueChanged += new EventHandler( _Picker_ValueChanged );
			return picker;
		}

		protected virtual string CustomFormat
		{
			get
			{
				// For example, en-US culture gives "M/d/yyyy h:mm:ss tt".
				return System.Globalization.DateTimeFormatInfo.CurrentInfo.ShortDatePattern + " " +
					   System.Globalization.DateTimeFormatInfo.CurrentInfo.LongTimePattern;
			}
		}

		protected virtual void _Picker_DropDown(object sender, EventArgs e)
		{
			DateTimePicker picker = sender as DateTimePicker;
			if (picker == null)
			{
				Trace.WriteLine( "FieldTypeDateTime._Picker_DropDown: control is not a DateTimePicker.", "2.LOGSEV" );
				return;
			}

			if (picker.CustomFormat == " ")
			{
				// Opening the calendar on a blank field switches to the real format so the chosen
				// date becomes visible.
				picker.CustomFormat = this.CustomFormat;
			}
		}

		protected virtual void _Picker_KeyDown(object sender, KeyEventArgs e)
		{
			// KeyData equality matches Delete or Backspace only when no modifier keys are held.
			if (e.KeyData == Keys.Delete || e.KeyData == Keys.Back)
			{
				ClearValue( sender as DateTimePicker );
			}
		}

		protected virtual void _Picker_MouseDown(object sender, MouseEventArgs e)
		{
		}

		protected virtual void _Picker_ValueChanged(object sender, EventArgs e)
		{
			if (this.ValueChanged)
			{
				DateTimePicker picker = sender as DateTimePicker;
				if (picker == null)
				{
					Trace.WriteLine( "FieldTypeDateTime._Picker_ValueChanged: sender is not a DateTimePicker.", "2.LOGSEV" );
					return;
				}

				// A value change made while the flag is raised leaves the blank state by showing
				// the real format.
				picker.CustomFormat = this.CustomFormat;
			}
		}

		private void ClearValue(DateTimePicker picker)
		{
            // Setting Text can raise ValueChanged. With the flag false, _Picker_ValueChanged skips
            // restoring the real format, so the blank format survives until the flag is raised
            // again below.
            this.ValueChanged = false;
			picker.CustomFormat = " ";
			picker.Text = string.Empty;
            this.ValueChanged = true;
		}

	}
}
