using System;
using System.Windows.Forms;
using System.Diagnostics;

namespace Nordaza.Scan.Indexing.FieldTypes
{
	/// <summary>
	/// Free-text field in a plain TextBox. Precision, when above zero, limits the length.
	/// </summary>
	public class FieldTypeString : FieldTypeAbstract
	{
		public FieldTypeString()
		{
		}

		public override Type DataType
		{
			get { return typeof( string ); }
		}

		protected virtual bool AutoCompleteSupported()
		{
			return true;
		}

		public override Control CreateIndexingControl(object initialValue)
		{
			TextBox textBox = new TextBox();
			if (AutoCompleteSupported())
			{
				FieldTypeAbstract.EnableAutoComplete( textBox );
			}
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
			// Text is returned as typed, and an empty box gives an empty string rather than null.
			if (control is TextBox)
			{
				return (control as TextBox).Text;
			}
			Trace.WriteLine( "FieldTypeString.ReadIndexingValue_NullReferenceError: control is not a TextBox.", "2.LOGSEV" );
			return string.Empty;
		}

        /// <summary>
        /// Updates the class as a .Net WinForms control.
        /// </summary>
        /// <param name="control">The control to be updated.</param>
        /// <param name="value">The value for updating the control.</param>
		public override void UpdateControl(Control control, object value)
		{
			TextBox textBox = control as TextBox;
			if (textBox == null)
			{
				Trace.WriteLine( "FieldTypeString.UpdateControl: textBox is not a TextBox.", "2.LOGSEV" );
				return;
			}

			// The length limit is set before the text. A longer value assigned from code is not
			// cut short by MaxLength.
			if (Precision > 0)
			{
				textBox.MaxLength = Precision;
			}

			string sValue = string.Empty;

			// Null becomes an empty string; any other object shows through ToString.
			if (value != null)
			{
				sValue = value.ToString();
			}

			textBox.Text = sValue;

		}

		public override void Configure(Control parent)
		{
		}

		public override string DisplayName
		{
			get { return "String"; }
		}
	}
}
