using System;
using System.Windows.Forms;
using System.Diagnostics;

using Nordaza.Scan.App.Scripting;
using Nordaza.Clients.CommonLibrary;

namespace Nordaza.Scan.Indexing.FieldTypes
{
	public class FieldTypeFlag : FieldTypeAbstract
	{
		public FieldTypeFlag()
		{
		}

		public override Type DataType
		{
			get { return typeof( bool ); }
		}

		public override Control CreateIndexingControl(object initialValue)
		{
			CheckBox checkBox = new CustomCheckBox();
			checkBox.Anchor = (AnchorStyles.Top | AnchorStyles.Left);
			checkBox.AutoSize = true;
			checkBox.RightToLeft = RightToLeft.No;
			UpdateControl( checkBox, initialValue );
			return checkBox;
		}

		/// <summary>
		/// Retrieves the type save indexing value from the supplied control.
		/// </summary>
		/// <param name="control">The control containing the value.</param>
		/// <returns>The type save value.</returns>
		public override object ReadIndexingValue(Control control)
		{
			// Throws if the control is not a CheckBox.
			return (control as CheckBox).Checked;
		}

        /// <summary>
        /// Updates the class as a .Net WinForms control.
        /// </summary>
        /// <param name="control">The control to be updated.</param>
        /// <param name="value">The value for updating the control.</param>
		public override void UpdateControl(Control control, object value)
		{
			try
			{
				CheckBox box = control as CheckBox;
				if (box == null)
				{
					Trace.WriteLine( "FieldTypeFlag.UpdateControl: control is not a CheckBox.", "2.LOGSEV" );
					return;
				}
				// A null value throws here and the catch only logs it, so the box keeps its
				// previous state.
				if (value.ToString() != "")
				{
					// Strings must be "True" or "False" in any case; other text fails and is
					// logged.
					box.Checked = (bool) Convert.ChangeType( value, typeof( bool ) );
				}
				else
				{
					box.Checked = false;
				}
			}
			catch (Exception e)
			{
				Trace.WriteLine( e.Message + e.StackTrace );
			}
		}

		public override void Configure(Control parent)
		{
		}

		public override string DisplayName
		{
			get { return "Flag"; }
		}
	}
}
