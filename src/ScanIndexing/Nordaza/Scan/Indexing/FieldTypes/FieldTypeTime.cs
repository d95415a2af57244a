/*
 * Time-only variant of FieldTypeDateTime. The inherited picker becomes an up-down spinner, shows
 * the culture's long time pattern, and leaves the blank state on a mouse click.
 */
using System.Diagnostics;
using System.Globalization;
using System.Windows.Forms;

namespace Nordaza.Scan.Indexing.FieldTypes
{
	public class FieldTypeTime : FieldTypeDateTime
	{
		public FieldTypeTime()
		{
		}

		public override Control CreateIndexingControl(object initialValue)
		{
			CustomDateTimePicker picker = CreatePicker();
			// This has to come after CreatePicker, which sets ShowUpDown to false.
			picker.ShowUpDown = true;
			UpdateControl( picker, initialValue );
			return picker;
		}

		public override string DisplayName
		{
			get { return "Time"; }
		}

		protected override string CustomFormat
		{
			get { return DateTimeFormatInfo.CurrentInfo.LongTimePattern; }
		}

		protected override void _Picker_MouseDown(object sender, MouseEventArgs e)
		{
			DateTimePicker picker = sender as DateTimePicker;
			if (picker == null)
			{
				Trace.WriteLine( "FieldTypeTime._Picker_MouseDown: picker is not a DateTimePicker.", "2.LOGSEV" );
				return;
			}

			// A click on a blank picker changes Value, which raises ValueChanged, and then shows
			// the real format so the time becomes editable.
			if (picker.CustomFormat == " ")
			{
				picker.Value = picker.Value.AddSeconds( 1 );	// Add one 
																// second ...
																// because year 0 
																// is not valid
				picker.CustomFormat = CustomFormat;
			}
		}
	}
}
