using System;
using System.Collections.Generic;
using System.Xml;

using BELRAVEL.Security;
using BELRAVEL.Data.Xml.Configuration;
using BELRAVEL.Data.Xml.Document;
using BELRAVEL.Features;
using BELRAVEL.Data.Xml;

namespace BELRAVEL.AutoFill
{
    /// <summary>
    /// Provides the auto fill of page field values
    /// </summary>
    public class AutoFillProvider
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AutoFillProvider" /> class.
        /// </summary>
        /// <param name="belravelControl">The BELRAVEL control instance</param>
        public AutoFillProvider(ISCEControl belravelControl)
        {
            // Every member checks belravelControl for null, so a provider built with null reports that
            // it cannot fill and does nothing.
            this.belravelControl = belravelControl;
        }

        private readonly ISCEControl belravelControl;

        /// <summary>
        /// Check, if the fill of the fields is possible
        /// </summary>
        /// <value>
        /// True, if the fill of the fields is possible, otherwise False
        /// </value>
        public bool CanFillFields
        {
            get
            {
                // These checks mirror the early returns in FillFields; keep the two in step, or
                // CanFillFields will promise a fill that FillFields skips.
                if (belravelControl == null)
                    return false;

                // Once belravelControl is set, its Controller is assumed to be non-null.
                IController controller = belravelControl.Controller;

                IConfiguration configuration = controller.Configuration;
                if (configuration == null)
                    return false;

                IDocument document = controller.Document;
                if (document == null)
                    return false;

                ISourceDocuments sources = document as ISourceDocuments;
                if (sources == null)
                    return false;

                ISourceDocument source = sources.GetSourceDocument(controller.ActivePage);
                if (source == null)
                    return false;

                if (!(controller is IDataTypeCollector))
                    return false;

                // Returns true as soon as any field has auto value enabled; it does not check
                // whether a value would be found.
                foreach (IField field in configuration.Fields)
                {
                    FieldConfigure config = new FieldConfigure(field);
                    if (config.FieldAutoValue)
                        return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Use the data type matching to fill the fields
        /// </summary>
        [ExecutionAccess()]
        public void FillFields()
        {
            // Check, if the AutoFill feature is enabled
            FeaturesManager.Instance.CheckFeature<bool>("Allow AutoFill", true, true);

            if (belravelControl == null)
                return;

            IController controller = belravelControl.Controller;

            IConfiguration configuration = controller.Configuration;
            if (configuration == null)
                return;

            IDocument document = controller.Document;
            if (document == null)
                return;

            ISourceDocuments sources = document as ISourceDocuments;
            if (sources == null)
                return;

            ISourceDocument source = sources.GetSourceDocument(controller.ActivePage);
            if (source == null)
                return;

            IDataTypeCollector dtController = controller as IDataTypeCollector;
            if (dtController == null)
                return;

            // The using block holds the NavigatorHide for the whole fill, including the early
            // return after internalnoselect.
            using (NavigatorHide navDummy = new NavigatorHide(belravelControl.Navigator))
            {
                // One entry per field and therefore per XML id
                Dictionary<string, string> fieldvalues = new Dictionary<string, string>();

                // A field without auto value gets an empty data type list and is still queried for
                // every page of the active page's source document.
                foreach (IField field in configuration.Fields)
                {
                    // Compose a list of auto fill data types
                    List<IDataType> datatypes = GetAutoFillDataTypes(field, configuration);

                    // Compose a list with all results. We stop, if we find more than one candidate
                    List<string> collection = new List<string>();

                    foreach (IPage page in source)
                    {
                        // Resolve the values from the data types
                        string[] values = dtController.GetDataTypeValues(page, datatypes.ToArray());

                        // The return value can be null
                        if (values != null)
                            collection.AddRange(values);

                        // Stop, if we find more than one candidate
                        if (collection.Count > 1)
                        {
                            // The count includes values from all pages, so two equal values from
                            // two pages also count as two candidates. Clearing makes the
                            // single-candidate test fail, and the break skips the remaining pages.
                            // A field with zero values is left unfilled as well. Field ids must be
                            // unique, because Dictionary.Add throws on a duplicate key.
                            collection.Clear();
                            break;
                        }
                    }

                    // We must only continue, if we have found exactly one candidate
                    if (collection.Count == 1)
                        fieldvalues.Add(field.Id, collection[0]);       // Store the field value to fill
                }

                // The index counts dictionary entries, not fields actually set, so it advances
                // even when a field id no longer resolves.
                int index = 0;

                foreach (KeyValuePair<string, string> pair in fieldvalues)
                {
                    IField field = configuration.Fields.GetById(pair.Key);
                    if (field != null)
                    {
                        string value = dtController.FormatText(pair.Value, field);

                        ((Controller)controller).SetFieldValue(field, value, index, fieldvalues.Count);
                    }

                    ++index;
                }

                // Check, if we have to select a field. This tag is used to suppress the setting
                // of a field active if the GUI uses the active field.
                if (document.XmlElement.Attributes.Contains("internalnoselect"))
                {
                    // The attribute is a one-shot flag: it is removed here so the next fill
                    // selects a field again, and the return skips the selection.
                    document.XmlElement.Attributes.Remove(document.XmlElement.Attributes["internalnoselect"]);
                    return;
                }

                // Resolve from all fields, the first one, which must be filled
                IField next = null;

                // Picks the first enabled field, unless that field skips filled fields and was
                // filled in this run; values set before this run do not count.
                foreach (IField field in configuration.Fields)
                {
                    if (field.Enabled)
                    {
                        FieldConfigure config = new FieldConfigure(field);
                        if (!config.SkipFieldWithValue || !fieldvalues.ContainsKey(field.Id))
                        {
                            next = field;
                            break;
                        }
                    }
                }

                // If no field qualifies, the active field is left unchanged.
                if (next != null)
                {
                    controller.ActiveField = next;
                }
            }
        }

        /// <summary>
        /// Gets the configured data type elements of the field
        /// </summary>
        /// <param name="field">The field</param>
        /// <param name="configuration">The configuration containing the data types</param>
        /// <returns>The configured data types for the autofill</returns>
        internal static List<IDataType> GetAutoFillDataTypes(IField field, IConfiguration configuration)
        {
            // The result is empty when auto value is off. Identifiers that are not in the
            // configuration are skipped without error, and the order follows the field's
            // identifier list.
            List<IDataType> datatypes = new List<IDataType>();

            FieldConfigure config = new FieldConfigure(field);
            if (!config.FieldAutoValue)
                return datatypes;

            foreach (string dtid in config.DataTypeIdentifiers)
            {
                if (configuration.DataTypes.Contains(dtid))
                    datatypes.Add(configuration.DataTypes.GetById(dtid));
            }

            return datatypes;
        }
    }
}
