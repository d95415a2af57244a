/*
 * Combo box field that shows display texts in place of stored values, using the translation list
 * the document provides for its output field. Reading Value maps a stored value to the first
 * matching non-empty display text; writing maps a display text back, and unknown text passes
 * through unchanged. Verification accepts empty input or any entry of Values, ignoring case, and
 * the field never transfers values with errors.
 */
using System;
using System.Collections.Generic;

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
	public class ComboBoxBusinessField : XmlBusinessField
	{
		public ComboBoxBusinessField (IUnityContainer services, BusinessDocument parent, Field model, OutputField outputField)
			: base (services, parent, null, model, outputField)
		{

		}

		/// <summary>
		/// An empty array when there is no output field; otherwise the string form of each
		/// translation, in order.
		/// </summary>
		public String[] Values
		{
        	get
			{
				var result = new List<String> ();
				if (this.OutputField == null)
					return result.ToArray();

				foreach (var item in this.Document.GetComboBoxTranslations(this.OutputField))
				{
					result.Add (item.ToString ());
				}
				return result.ToArray();
			}
		}

		/// <summary>
		/// Example: with a translation Value "DE" and DisplayValue "Germany", a stored "DE" reads
		/// as "Germany"; a value without a translation reads as stored. The match is
		/// case-sensitive.
		/// </summary>
		public override String Value
		{
			get
			{
				var result = base.Value;
				foreach (var item in this.Document.GetComboBoxTranslations(this.OutputField))
				{
					if (!String.IsNullOrEmpty(item.DisplayValue) &&
						item.Value == result)
					{
						result = item.DisplayValue;
						break;
					}
				}
				return result;
			}
			// Display text is mapped back to the stored value. The belravel flag is forced to true
			// during the base set and then restored.
			set
			{
				var val = value;
				foreach (var item in this.Document.GetComboBoxTranslations(this.OutputField))
				{
					if (!String.IsNullOrEmpty(item.DisplayValue) && 
						val == item.DisplayValue)
					{
						val = item.Value;
						break;
					}
				}
				// The previous flag is saved so it can be restored after the base set.
				bool belravel = this.belravel;

				this.belravel = true;
				base.Value = val;
				this.belravel = belravel;
			}
		}

		/// <summary>
		/// Unlike the mapping in Value, the list check ignores case, so "germany" passes against
		/// "Germany".
		/// </summary>
		public override ValueVerifyResult OnVerifyValue (String value)
		{
			ValueVerifyResult result = base.OnVerifyValue (value);
			if ((result != null) && (result.Success == false))
				return result;

			if (String.IsNullOrEmpty(value))
			{
				return new ValueVerifyResult(value, true);
			}

			foreach (String candidate in this.Values)
			{
				if (String.Equals (value, candidate, StringComparison.InvariantCultureIgnoreCase))
				{
					return new ValueVerifyResult (value, true);
				}
			}
			var message = String.Format(Lorvidex.Data.Properties.Resources.Value0NotInValueList, value);
			return new ValueVerifyResult (value, false, message);
		}

		/// <summary>
		/// Always false, whatever the base class returns.
		/// </summary>
		public override bool TransferValueWithErrors
		{
			get
			{
				return false;
			}
		}
	}
}
