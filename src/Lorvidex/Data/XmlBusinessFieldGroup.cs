/*
 * Represents one slot of a grouped field whose parent model field holds all slot values in a
 * single delimited string. Writing a slot runs the full base write first, then splits the parent
 * value on '|' or ';'. It pads the list with empty entries up to this slot's index, replaces that
 * slot, and joins the list back with '|'. The display name prefers the presentation label, then a
 * culture-specific resource, then the output-field name with the parent node's name stripped from
 * its front.
 */
namespace Lorvidex.Data
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Windows;
    using System.Linq;
    using Lorvidex.Data.Events;
    using DalmeVia.Common;
    using Lorvidex.Services;
    using Microsoft.Practices.Composite.Events;
    using Microsoft.Practices.Unity;
    using Lorvidex.UI;
    using DrabeTix.Data.Xml;
    using DrabeTix.Diagnostics.Tracing;

    public class XmlBusinessFieldGroup : XmlBusinessField
    {                       
        #region Fields                
        private IField groupParent;
        private readonly CultureInfo displayCulture;
        private readonly int groupIndex = -1;
        private readonly char[] seperator = { '|', ';' };
        #endregion Fields

        #region Constructor
        public XmlBusinessFieldGroup(IUnityContainer services, BusinessDocument parent, BusinessField parentField, DrabeTix.Data.Xml.Field model, OutputField outputField, int index)
            : base(services, parent, parentField, model, outputField)
        {
            // The parent model field is looked up by the data-source name of the enclosing output
            // field. If no field has that name, no write-through to the parent occurs.
            this.groupParent = ((DrabeTix.Data.Xml.Field)model.ParentDocument).Fields[((OutputField)outputField.Parent).DataSourceField.Name];
            this.displayCulture = parent.DisplayCulture;
            this.groupIndex = index;
        }
        #endregion Constructor        

        #region Public properties
        public override string Value
        {
            get
            {
                return base.Value;
            }

            set
            {
                base.Value = value;

                if (this.groupParent != null)
                {
                    // For example, with the parent holding a;b, slot index 3 and value x: the
                    // split gives a and b, padding adds two empty entries, and slot 3 becomes x.
                    // The parent is then written as a|b||x, so any ';' separators end up as '|'.
                    List<string> values = new List<string>(this.groupParent.Value.Split(this.seperator));
                    while (this.groupIndex >= values.Count)
                    {
                        values.Add("");
                    }

                    values[this.groupIndex] = value;
                    this.groupParent.Value = string.Join(this.seperator[0].ToString(), values);
                }
            }
        }
        public override string Name
        {
            get
            {
                OutputField o = this.OutputField;
                if (o != null && o.PresentationProperties != null && !string.IsNullOrEmpty(o.PresentationProperties.Label))
                {
                    return o.PresentationProperties.Label;
                }

                if (this.Model != null)
                {
                    string result = this.outputField.Name;
                    // The parent node's name is removed only when it is a prefix. For example, an
                    // output field named InvoiceTaxRate under a node named Invoice becomes
                    // TaxRate.
                    if (result.StartsWith(this.Model.ParentNode.Name))
                    {
                        result = this.outputField.Name.Remove(0, this.Model.ParentNode.Name.Length);
                    }

                    string resxResult = null;
                    if (((BusinessDocument)this.Parent).Model != null)
                    {
                        // The resource key is PredefField_, then the document model name, an
                        // underscore and the trimmed name, looked up in the display culture. A
                        // missing entry yields null, and the trimmed name is used instead.
                        resxResult = Properties.Resources.ResourceManager.GetString("PredefField_" + ((BusinessDocument)this.Parent).Model.Name + "_" + result, this.displayCulture);
                    }

                    if (resxResult != null)
                    {
                        return resxResult;
                    }

                    return result;
                }

                // Reached only when there is no label and no model, in which case the field has no
                // displayable name.
                return string.Empty;
            }
        }
        #endregion Public properties        
    }
}
