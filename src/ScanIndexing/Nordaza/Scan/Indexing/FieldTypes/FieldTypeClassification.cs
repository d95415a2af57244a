using System;
using System.Windows.Forms;
using Nordaza.Scan.Indexing.FieldTypes;
using Nordaza.Scan.Indexing;
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.App.Scripting;
using Nordaza.Clients.CommonLibrary;
using System.Diagnostics;

namespace Nordaza.Scan.Indexing.FieldTypes
{
	/// <summary>
	/// The RMC indexing field
	/// </summary>
	public class FieldTypeClassification : FieldTypeAbstract
	{
		public FieldTypeClassification()
		{
		}

		/// <summary>
		/// Gets the data type of the field.
		/// </summary>
		public override Type DataType
		{
			get { return typeof(string); }
		}

		public override Control CreateIndexingControl(object initialValue)
		{
			FieldTypeClassificationControl item = new FieldTypeClassificationControl();
			// The control is initialised right away, so a non-string initial value shows as empty.
			UpdateControl(item, initialValue);
			return (Control)item;
		}

		public override object ReadIndexingValue(Control control)
		{
         if (control is FieldTypeClassificationControl)
            return (control as FieldTypeClassificationControl).RMCName;
         Trace.WriteLine("FieldTypeClassification.ReadIndexingValue_NullReferenceError: control is not of FieldTypeClassificationControl type.", Levels.level2);
         return "";
		}

		public override void UpdateControl(Control control, object value)
		{
			FieldTypeClassificationControl item;
			item = control as FieldTypeClassificationControl;
         if (item == null)
         {
            Trace.WriteLine("FieldTypeClassification.UpdateControl: control is not a FieldTypeClassificationControl.", Levels.level2);
            return;
         }
         // Non-string values, including null, become an empty name.
         item.RMCName = value is string ? (string)value : "";

         // adjust height of user control depends on classification combobox height and
         // other controls in the user control
         item.AdjustUserControlHeight();
		}

      /// <summary>
      /// Override to configure the appearance of the created part.
      /// </summary>
      /// <param name="parent">The control that has been created.</param>
      public override void Configure(Control parent)
      {
      }

		/// <summary>
		/// Gets the display name of the field type.
		/// </summary>
		public override string DisplayName
		{
			get { return "Classification"; }
		}
	}
}
