/*
 * Checkbox field that keeps a boolean as the text "true" or "false" in the inherited string value
 * and shows it through TypedValue. Parsing never fails: empty text and "0" mean false, "true" or
 * "false" in any case are parsed, and any other text means true. TypedValue is notified on both
 * value paths.
 */
using System;

using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Presentation.Commands;
using Microsoft.Practices.Composite.Presentation.Regions;
using Microsoft.Practices.Unity;

using DalmeVia.Common;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Rules.DataTypeLocator;
using DrabeTix.Data.Xml.Norm;
using DrabeTix.Localization;

using DrabeTix.Data.Xml.Schema;

namespace Lorvidex.Data
{
	public class CheckBoxBusinessField : XmlBusinessField
	{
		/// <summary>
		/// The getter reads Value as a bool; the setter writes the normalized "true" or "false"
		/// text back.
		/// </summary>
		public Boolean TypedValue
		{
			get
			{
				return TransformValue (Value);
			}
			set
			{
				Value = TransformValue (value);
			}
		}

		public CheckBoxBusinessField (IUnityContainer services, BusinessDocument parent, Field model, OutputField outputField)
			: base (services, parent, null, model, outputField)
		{
		}

		/// <summary>
		/// After the base checks pass, the result carries the normalized text, e.g. "0" verifies
		/// with "false".
		/// </summary>
		public override ValueVerifyResult OnVerifyValue (string value)
		{
			ValueVerifyResult result = base.OnVerifyValue (value);
			if ((result != null) && (result.Success == false))
				return result;

			Boolean typedValue;
			if (TryTransformValue (value, out typedValue))
				return new ValueVerifyResult (value, true, null, TransformValue (typedValue));

			var message = String.Format(Lorvidex.Data.Properties.Resources.Value0HasWrongFormat, value);
			return new ValueVerifyResult (value, false, message);
		}

		/// <summary>
		/// Both change paths, normal editing and scripting, raise TypedValue so bound checkboxes
		/// refresh.
		/// </summary>
		public override void OnValueChanged (String oldValue, String newValue)
		{
			base.OnValueChanged (oldValue, newValue);
			this.SendPropertyChanged ("TypedValue");
		}

		protected override void ValueSetByScripting()
		{
			base.ValueSetByScripting();
			this.SendPropertyChanged("TypedValue");
		}

		protected Boolean TransformValue(String value)
		{
			Boolean result;
			TryTransformValue (value, out result);
			return result;
		}

		/// <summary>
		/// Null or empty gives false. "1" or "yes" gives true, since only "false" and "0" map to
		/// false.
		/// </summary>
		protected Boolean TryTransformValue (String value, out Boolean result)
		{
			result = false;
			if (String.IsNullOrEmpty (value))
			{
				return true;
			}

			if (Boolean.TryParse (value, out result))
				return true;

			if (String.Equals (value, "false", StringComparison.InvariantCultureIgnoreCase) ||
				String.Equals (value, "0", StringComparison.InvariantCultureIgnoreCase))
			{
				result = false;
				return true;
			}

			result = true;
			return true;
		}

		protected String TransformValue (Boolean value)
		{
			if (value)
				return "true";
			else
				return "false";
		}
	}
}
