/*
 * Wraps a Bob application so an extraction project can configure, build and run its field groups,
 * with most runtime calls forwarded to the wrapped instance. CustomizeApplicationValidation reads
 * settings, custom-function and field DataTables. It creates custom functions through methods
 * found by reflection on the plugin manager's CloudRecoType, applies labels, tab orders, lookups
 * and combo lists, and then turns the collected checksum entries into norm fields. Execute
 * rebuilds the project's single output channel and inserts every function into it, while
 * InitializeFromProject reads the functions back from the first output channel.
 * CorrectLearnGeometries moves found table cells on each page by the median offset to matching OCR
 * words.
 */
using ContSelfAdapt;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime.Design;
using DrabeTix.Runtime.Processor;
using IXRARIX.Base;
using ProjectBaseBCC;
using Project = ProjectBaseBCC.Project;
using Repository;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using DrabeTix.SnapMatch.Engine;

namespace DalmeVia.Common {

    using Bob;



    /// <summary>
    /// Keeps no function list of its own: BobFunctions reads and writes the wrapped
    /// BobApplication's array, so both always see the same functions.
    /// </summary>
    public class BCCApplication : BobApplicationBase {

        /// <summary>
        /// Set from the "FieldSettingsComplete" settings row in CustomizeApplicationValidation.
        /// When true, SetDocumentProperties hides every non-custom group, field and subfield after
        /// setting their properties.
        /// </summary>
        private bool FieldSettingsComplete = false;

        /// <summary>
        /// The parameterless constructor passes true as the cloud flag to the base class.
        /// </summary>
        public BCCApplication()
            : base(true) { }

        public BCCApplication(bool cloud)
            : base(cloud) { }

        /// <summary>
        /// Uses a newly constructed RsoApi.Language as lang, so the country's Drabetix name is
        /// whatever that default instance reports.
        /// </summary>
        public BCCApplication(Bob.BobApplication bobApplication, BobDocument documentType, string outputChannelName, bool cloud)
            : this(bobApplication, documentType, outputChannelName, new RsoApi.Language(), cloud) {
        }

        /// <summary>
        /// The document type is linked to the same bobApplication, and its strategy receives the
        /// country and the culture list. Code that casts documentType to BaseDocumentTypeStrategy
        /// relies on this.
        /// </summary>
        public BCCApplication(Bob.BobApplication bobApplication, BobDocument documentType, string outputChannelName, RsoApi.Language lang, bool cloud)
            : this(cloud) {
            // The wrapper and the document type are both pointed at bobApplication.
            BobApplication = bobApplication;
            documentType.BobApplication = bobApplication;
            this.documentType = documentType;
            OutputChannelName = outputChannelName;
            // The country is always built from the "en-GB" node; only its Drabetix language name
            // comes from lang.
            Country country = Country.CreateCountry(Country.GetCountryNode("en-GB"));
            // This application's name and id are taken from the country, not from bobApplication.
            this.name = country.Name;
            this.id = country.Id;
            // The strategy stores the application's cultures joined by single spaces.
            // InitializeFromProject splits that string on ' ' to rebuild the array, e.g.
            // {"de-DE","fr-FR"} becomes "de-DE fr-FR" and back again.
            country.Drabetix = lang.Name;
            ((BaseDocumentTypeStrategy)documentType).Country = country;
            ((BaseDocumentTypeStrategy)documentType).Cultures = string.Join(" ", bobApplication.Cultures);
            string.Join(" ", IXRARIX.Base.MemberParams.formatInterpretationList);
        }

        /// <summary>
        /// XmlIgnore keeps this pass-through out of XML serialization of the wrapper. With no
        /// BobApplication set, reading or writing it throws a NullReferenceException.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public BobFunction[] BobFunctions {
            get { return BobApplication.BobFunctions; }
            set { BobApplication.BobFunctions = value; }
        }

        /// <summary>
        /// Set only by the four-argument constructors or by derived classes. The bool and
        /// parameterless constructors leave it null.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Bob.BobApplication BobApplication { get; protected set; }

        /// <summary>
        /// The source must be a BCCApplication, or the cast throws. The new array holds the same
        /// BobFunction objects as the source, so later changes to a function are seen through both
        /// applications.
        /// </summary>
        public override void CopyAdhocFunctions(BobApplicationBase source) {
            List<BobFunction> cbfs = new List<BobFunction>(((BCCApplication)source).BobFunctions);
            BobFunctions = cbfs.ToArray();
        }

        /// <summary>
        /// Gives functions with TabOrder 0 a tab order from their position: 10, 20, 30, and so on.
        /// The counter advances for every function, so the numbers keep their place. For example,
        /// orders 0, 15, 0 become 10, 15, 30.
        /// </summary>
        public override void Configure() {
            int taborder = 10;
            foreach (BobFunction func in BobFunctions) {
                if (func.PresentationProperties.TabOrder == 0) {
                    func.PresentationProperties.TabOrder = taborder;
                }
                taborder += 10;
            }
        }

        /// <summary>
        /// Replaces the field's LookupListSettings with a new object, so earlier settings such as
        /// Table are not kept. With column "NAME", the display format becomes "&lt;NAME&gt;",
        /// "&lt;COMPANY&gt;", "&lt;STREET&gt;" and "&lt;ZIP&gt; &lt;CITYNAME&gt;" on separate
        /// lines.
        /// </summary>
        protected void ConfigureLookup(OutputField of, string column, string lookupId) {
            of.PresentationProperties.LookupListSettings = new LookupListSettings() {
                Column = column,
                DisplayFormat = "<" + column + ">" + "\n<COMPANY>" + "\n<STREET>" + "\n<ZIP> <CITYNAME>",
                LookupID = lookupId
            };
        }

        /// <summary>
        /// Same as the overload above, but the caller supplies the display format string.
        /// </summary>
        protected void ConfigureLookup(OutputField of, string column, string lookupId, string displayformat) {
            of.PresentationProperties.LookupListSettings = new LookupListSettings() {
                Column = column,
                DisplayFormat = displayformat,
                LookupID = lookupId
            };
        }

        /// <summary>
        /// Presentation, common and automation properties are looked up from outputChannel by
        /// DataSourceField only where they are missing, so existing objects are kept and then
        /// overwritten field by field. For table functions, each column is paired with the field at
        /// the same index, which requires Fields to have at least as many entries as ColumnParams.
        /// </summary>
        public override void SetValidationProperties(OutputField outputgroup, bool notnull, int taborder, bool visibility, ControlType controltype = ControlType.TextBox) {
            if (outputgroup.PresentationProperties == null) {
                outputgroup.PresentationProperties = this.outputChannel.GetPresentationProperties(outputgroup.DataSourceField);
            }
            if (outputgroup.CommonProperties == null) {
                outputgroup.CommonProperties = this.outputChannel.GetCommonProperties(outputgroup.DataSourceField);
            }
            if (outputgroup.AutomationProperties == null) {
                outputgroup.AutomationProperties = this.outputChannel.GetAutomationProperties(outputgroup.DataSourceField);
            }
            outputgroup.PresentationProperties.TabOrder = taborder;
            outputgroup.PresentationProperties.Visible = visibility;
            outputgroup.CommonProperties.NotNull = notnull;
            outputgroup.PresentationProperties.ControlType = controltype;

            // The cast to OutputGroup inside the loop depends on every TableFunction being an
            // OutputGroup.
            TableFunction tf = outputgroup as TableFunction;
            if (tf != null) { // for all columns
                for (int i = 0; i < tf.ColumnParams.Length; i++) {
                    TableItemParams column = tf.ColumnParams[i];
                    // Pairing is by index only. When a column's name differs from the field's name
                    // at that index, the field keeps its properties unchanged and receives no
                    // Practice.
                    OutputField field = ((OutputGroup)outputgroup).Fields[i];

                    if (column.Name == field.Name) {
                        if (field.PresentationProperties == null) {
                            field.PresentationProperties = this.outputChannel.GetPresentationProperties(field.DataSourceField);
                        }
                        if (field.CommonProperties == null) {
                            field.CommonProperties = this.outputChannel.GetCommonProperties(field.DataSourceField);
                        }
                        if (field.AutomationProperties == null) {
                            field.AutomationProperties = this.outputChannel.GetAutomationProperties(field.DataSourceField);
                        }

                        field.AutomationProperties.Practice = column;
                        // Every column whose name matches its field gets a Practice.
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// Runs in phases: read settings, create or extend custom functions for this step, give
        /// every function default properties, apply the field rows, and build checksum norm fields.
        /// The DataTable columns are read with direct casts, so a DBNull or a wrongly typed value
        /// throws InvalidCastException.
        /// </summary>
        public override void CustomizeApplicationValidation(DataTable settings, DataTable fields, DataTable custom, int stepnum, int lastnum) {

            // The type is instantiated with its parameterless constructor, and its methods are
            // looked up by name. If a name is not found, GetMethod returns null and the later
            // Invoke throws.
            object cloudReco = Activator.CreateInstance(ProjectManager.Instance.PluginManager.CloudRecoType);
            MethodInfo m = ProjectManager.Instance.PluginManager.CloudRecoType.GetMethod("CreateBobFunction");
            MethodInfo mAddProperties = ProjectManager.Instance.PluginManager.CloudRecoType.GetMethod("CreateProperties");
            MethodInfo getSubOutput = ProjectManager.Instance.PluginManager.CloudRecoType.GetMethod("GetTableColumnField");

            // Checksum requests are only collected during the field pass. They are turned into
            // norm fields at the end, once every function, including new custom ones, exists.
            List<CheckSumField> csfs = new List<CheckSumField>();
            string AdditionalFormatInterpretationList = "";
            // The flags are reset first, so a settings table that lacks one of these rows leaves
            // it false.
            this.CheckAvailable = false;
            this.isFulltextZipped = false;
            this.isImageZipped = false;
            this.isResultZipped = false;

            // Maps the ID of each top-level row (PARENT_ID 0) to its NAME. A child row needs its
            // parent to appear earlier in the table; otherwise the dictionary lookup below throws
            // KeyNotFoundException.
            Dictionary<int, string> parentNames = new Dictionary<int, string>();
            for (int r = 0; r < settings.Rows.Count; r++) {
                DataRow row = settings.Rows[r];
                switch ((string)row["NAME"]) {
                    // The named flag rows are recognised by NAME alone, whatever their parent.
                    // bool.Parse accepts only "true" or "false" in any letter case and throws on
                    // anything else.
                    case "ExecuteCheckSAP": this.CheckAvailable = bool.Parse((string)row["VALUE"]);
                        continue;
                    case "FieldSettingsComplete": this.FieldSettingsComplete = bool.Parse((string)row["VALUE"]);
                        continue;
                    case "isFulltextZipped": this.isFulltextZipped = bool.Parse((string)row["VALUE"]);
                        continue;
                    case "isImageZipped": this.isImageZipped = bool.Parse((string)row["VALUE"]);
                        continue;
                    case "isExtractionResultZipped": this.isResultZipped = bool.Parse((string)row["VALUE"]);
                        continue;
                    default:
                        // A top-level row that is not a known flag only registers its name as a
                        // parent. It contributes no value itself.
                        if ((int)row["PARENT_ID"] == 0) {
                            parentNames[(int)row["ID"]] = (string)row["NAME"];
                            continue;
                        }
                        break;
                }
                // Only children of the "FormatInterpretationList" row are gathered, each followed
                // by a space. For example, children "de-DE" and "fr-FR" give "de-DE fr-FR ".
                if (parentNames[(int)row["PARENT_ID"]] == "FormatInterpretationList")
                    AdditionalFormatInterpretationList += (string)row["VALUE"] + " ";
            }
            // When any such values were read, they replace the application's culture list.
            // Otherwise the existing Cultures stay as they are.
            if (AdditionalFormatInterpretationList.Length > 0) {
                string[] cultures = AdditionalFormatInterpretationList.Split(' ');
                List<string> ciNames = new List<string>();
                // A name is kept only if CultureInfo can be constructed from it. Names for which
                // the constructor throws are dropped without notice.
                for (int i = 0; i < cultures.Length; i++) {
                    try {
                        CultureInfo ci = new CultureInfo(cultures[i]);
                        ciNames.Add(cultures[i]);
                    }
                    catch (Exception) {
                    }
                }
                this.BobApplication.Cultures = ciNames.ToArray();
            }

            //foreach function in document
            List<BobFunction> allfuncs = new List<BobFunction>(BobApplication.BobFunctions);
            // Records the plain names (without "Custom_") of custom functions created in this
            // call. The field and checksum passes use it to add the "Custom_" prefix.
            List<string> cusnames = new List<string>();
            // A null custom table skips custom-function handling entirely.
            if (custom != null) {
                for (int i = 0; i < custom.Rows.Count; i++) {
                    DataRow cusfunc = custom.Rows[i];

                    // Rows with an empty NAME or TYPE are skipped.
                    string cusname = (string)cusfunc["NAME"];
                    if (string.IsNullOrEmpty(cusname)) {
                        continue;
                    }
                    string custype = (string)cusfunc["TYPE"];
                    if (string.IsNullOrEmpty(custype)) {
                        continue;
                    }
                    DataTable cusdata = (DataTable)cusfunc["PARAMETER_SET"];
                    string source = "";
                    // Both columns are optional. Without SCENARIO_RELATED the source is empty, and
                    // without CUSTOM_OPERATOR_TAB an empty table makes the operator loop do
                    // nothing.
                    if (custom.Columns.Contains("SCENARIO_RELATED")) {
                        source = (string)cusfunc["SCENARIO_RELATED"];
                    }
                    DataTable rcusdata;
                    if (custom.Columns.Contains("CUSTOM_OPERATOR_TAB")) {
                        rcusdata = (DataTable)cusfunc["CUSTOM_OPERATOR_TAB"];
                    }
                    else {
                        rcusdata = new DataTable();
                    }
                    // STEP is one-based: a row with STEP 3 applies only when stepnum is 2. Without
                    // a STEP column, rows apply only when stepnum has reached lastnum.
                    if (custom.Columns.Contains("STEP")) {
                        if ((int)cusfunc["STEP"] - 1 != stepnum) {
                            continue;
                        }
                    }
                    else {
                        if (stepnum < lastnum) {
                            continue;
                        }
                    }

                    BobFunction cbf = null;
                    // With no scenario source, the function is named "Custom_" + NAME and built by
                    // the reflected CreateBobFunction. If a function with that name already
                    // exists, cbf stays null and the row is skipped, so no operators are added.
                    if (string.IsNullOrEmpty(source)) {
                        string gname = "Custom_" + cusname;
                        // GetBobFunction searches the application's current array. Functions added
                        // to allfuncs in this loop are not in it until the array is replaced after
                        // the loop.
                        if (GetBobFunction(gname) == null) {
                            cbf = (BobFunction)m.Invoke(cloudReco, new object[] { this.BobApplication.NormFieldManager, custype, gname });
                            cusnames.Add(cusname);
                            // Fills a missing PracticeId from the Practice's Id. The new function
                            // starts hidden.
                            if (string.IsNullOrEmpty(cbf.AutomationProperties.PracticeId) && cbf.AutomationProperties.Practice != null) {
                                cbf.AutomationProperties.PracticeId = cbf.AutomationProperties.Practice.Id;
                            }
                            cbf.PresentationProperties.Visible = false;
                            allfuncs.Add(cbf);
                        }
                    }
                    else {
                        // A scenario-related row refers to an existing function under its plain
                        // name. If there is none, cbf is null and the row has no effect.
                        cbf = GetBobFunction(cusname);
                    }
                    if ((cbf != null)) {
                        // Only the types "table" and "class" get extra configuration; any other
                        // type is used as created.
                        switch (custype) {
                            case "table":
                                foreach (DataRow cusopdata in rcusdata.Rows) {
                                    string cusopname = (string)cusopdata["NAME"];
                                    string cusoptype = (string)cusopdata["TYPE"];
                                    // Each operator that is not yet a "Custom_"-prefixed column is
                                    // added by configuring the function with a scenario_operator
                                    // holding only that operator. TableContainsColumn's cast means
                                    // a "table" row must resolve to a TableFunction.
                                    if (!TableContainsColumn(cbf, "Custom_" + cusopname)) {
                                        //by adding the operator, createneccessary lookup columns but not before creating the ocr
                                        var cstmop = new custom_operator();
                                        cstmop.operator_name = cusopname;
                                        cstmop.operator_type = cusoptype;

                                        var soCust = new scenario_operator();
                                        soCust.custom_operator_set = new custom_operator[] { cstmop };
                                        cbf.Configure(this.BobApplication.NormFieldManager, soCust);
                                    }
                                }
                                // Aligns columns with fields when the field list has an extra
                                // "Text" field. For example, columns [A,B] and fields [Text,A,B]
                                // give j=0 a mismatch on "Text", so offset becomes 1 and A pairs
                                // with Fields[1], B with Fields[2]. Once set, the offset stays 1
                                // for the remaining columns.
                                int offset = 0;
                                for (int j = 0; j < ((TableFunction)cbf).ColumnParams.Length; j++) {
                                    if (((TableFunction)cbf).ColumnParams[j].ColumnName != cbf.Fields[j + offset].Name && cbf.Fields[j + offset].Name == "Text") {
                                        offset = 1;
                                    }
                                    if (((TableFunction)cbf).ColumnParams[j].Type == ZENRATOR.Table.TableItemType.Amount) {
                                        cbf.Fields[j + offset].PresentationProperties.ControlType = ControlType.AmountBox;
                                    }
                                    if (cbf.Fields[j + offset].Parent == null) {
                                        cbf.Fields[j + offset].Parent = cbf;
                                    }
                                }
                                break;
                            // A "class" custom function is shown as a combo box. Its entries can
                            // come from FIELD_VALUES rows in the field pass.
                            case "class":
                                cbf.PresentationProperties.ControlType = ControlType.ComboBox;
                                break;
                        }
                        continue;
                    }
                }
            }

            // From here on, GetBobFunction also finds the custom functions created above.
            BobApplication.BobFunctions = allfuncs.ToArray();

            #region set some standard conventions...

            // CreateProperties is invoked on every function. Functions that had no
            // PresentationProperties beforehand get a tab order from their position (10, 20, …),
            // which relies on the call having filled them in. The counter advances for every
            // function.
            int tabval = 10;
            foreach (Bob.BobFunction bf in this.BobApplication.BobFunctions) {
                bool isNew = bf.PresentationProperties == null;
                mAddProperties.Invoke(cloudReco, new object[] { bf });
                if (isNew) {
                    bf.PresentationProperties.TabOrder = tabval;
                }
                tabval += 10;
            }

            // Runs before the field rows, so labels, tab orders and lookups from those rows are
            // applied on top of what it sets.
            SetDocumentProperties();

            #endregion

            // PATH is split on '-'. "ExtractionResult-X" addresses function X itself, and three or
            // more parts address a field inside X. Paths that do not start with "ExtractionResult"
            // are ignored.
            for (int r = 0; r < fields.Rows.Count; r++) {

                DataRow row = fields.Rows[r];

                // The optional columns default to 0, empty string or null when absent.
                string[] pathParts = ((string)row["PATH"]).Split('-');
                int custom_ident = 0;
                if (fields.Columns.Contains("CUSTOM_IDENT")) {
                    custom_ident = (int)row["CUSTOM_IDENT"];
                }
                string fieldDescription = (string)row["DESCRIPTION"];
                string fieldStatus = (string)row["FIELDSTATUS"];
                int sequence = 0;
                if (fields.Columns.Contains("SEQUENCE")) {
                    sequence = (int)row["SEQUENCE"];
                }
                string lookup = "";
                if (fields.Columns.Contains("LOOKUP")) {
                    lookup = (string)row["LOOKUP"];
                }
                // A CHECKSUM value is used only when ExecuteCheckSAP was false or absent.
                string checksum = null;
                if (fields.Columns.Contains("CHECKSUM")) {
                    if (!this.CheckAvailable) {
                        checksum = (string)row["CHECKSUM"];
                    }
                }
                DataTable DefaultValues = null;
                if (fields.Columns.Contains("FIELD_VALUES")) {
                    DefaultValues = (DataTable)row["FIELD_VALUES"];
                }
                string snapmatchTable = null;
                if (fields.Columns.Contains("SNAPMATCH")) {
                    snapmatchTable = (string)row["SNAPMATCH"];
                }

                if ((pathParts.Length >= 2) && (pathParts[0] == "ExtractionResult")) {
                    // && binds tighter than ||. The prefix applies when X is a custom function
                    // created in this call, when custom_ident is 1 on a two-part path, or when
                    // custom_ident is 2. So "ExtractionResult-Foo-Bar" with custom_ident 1 looks
                    // up "Foo" but field "Custom_Bar".
                    string cusPrefix = cusnames.Contains(pathParts[1]) || custom_ident == 1 && pathParts.Length == 2 || custom_ident == 2 ? "Custom_" : "";
                    string field_group_name = cusPrefix + pathParts[1];
                    BobFunction bf_fn = GetBobFunction(field_group_name);
                    // Rows that name an unknown function are ignored.
                    if ((bf_fn != null)) {
                        if (pathParts.Length == 2) {
                            //rows[i] contains headerfield
                            BobApplication.SetFieldProperties(fieldStatus, bf_fn);
                            if (!string.IsNullOrEmpty(fieldDescription)) {
                                bf_fn.PresentationProperties.Label = fieldDescription;
                            }
                            if (sequence > 0) {
                                bf_fn.PresentationProperties.TabOrder = sequence;
                            }
                            // Every "ExtractionResult-" occurrence is removed, then the prefix is
                            // rebuilt with the custom prefix. For example,
                            // "ExtractionResult-Vendors" with "Custom_" becomes
                            // "ExtractionResult-Custom_Vendors". LookupListSettings must already
                            // exist.
                            if (!string.IsNullOrEmpty(snapmatchTable)) {
                                snapmatchTable = snapmatchTable.Replace("ExtractionResult-", "");
                                snapmatchTable = "ExtractionResult-" + cusPrefix + snapmatchTable;
                                bf_fn.PresentationProperties.LookupListSettings.Table = snapmatchTable;
                            }
                            if (!string.IsNullOrEmpty(lookup)) {
                                bf_fn.PresentationProperties.LookupListSettings.LookupID = lookup;
                            }
                            // Combo entries are taken from VALUE/DESCRIPTION pairs and replace the
                            // list only when the function is a combo box and at least one row
                            // exists.
                            if (bf_fn.PresentationProperties.ControlType == ControlType.ComboBox && DefaultValues != null && DefaultValues.Rows.Count > 0) {
                                List<ComboBoxItem> items = new List<ComboBoxItem>();
                                for (int g = 0; g < DefaultValues.Rows.Count; g++) {
                                    DataRow DefaultValue = DefaultValues.Rows[g];
                                    items.Add(new ComboBoxItem((string)DefaultValue["VALUE"], (string)DefaultValue["DESCRIPTION"]));
                                }
                                bf_fn.PresentationProperties.ComboBoxSettings.List = items;
                            }
                        }
                        // The handling of deeper paths depends on the function kind: amount
                        // functions, invoice amount blocks, or any other function.
                        if (pathParts.Length >= 3) {
                            string fieldPrefix = custom_ident > 0 ? "Custom_" : "";
                            fieldPrefix += pathParts[2];
                            // On an amount function, a third part of "Amount" targets the function
                            // itself. Any other part is looked up as a subfield through the
                            // reflected GetTableColumnField.
                            if (bf_fn is AmountFunction) {
                                if (pathParts[2] == "Amount") {
                                    BobApplication.SetFieldProperties(fieldStatus, bf_fn);
                                    if (!string.IsNullOrEmpty(fieldDescription)) {
                                        bf_fn.PresentationProperties.Label = fieldDescription;
                                    }
                                    if (sequence > 0) {
                                        bf_fn.PresentationProperties.TabOrder = sequence;
                                    }
                                }
                                else {
                                    OutputField bf_group_field_subfield = (OutputField)getSubOutput.Invoke(cloudReco, new object[] { bf_fn, fieldPrefix });
                                    if ((bf_group_field_subfield != null)) {
                                        BobApplication.SetFieldProperties(fieldStatus, bf_group_field_subfield);
                                        if (!string.IsNullOrEmpty(fieldDescription)) {
                                            bf_group_field_subfield.PresentationProperties.Label = fieldDescription;
                                        }
                                        if (sequence > 0) {
                                            bf_group_field_subfield.PresentationProperties.TabOrder = sequence;
                                        }

                                        // Amount boxes as well as combo boxes receive the value
                                        // list. An empty FIELD_VALUES table leaves the existing
                                        // list untouched.
                                        if (DefaultValues != null && (bf_group_field_subfield.PresentationProperties.ControlType == ControlType.AmountBox ||
                                            bf_group_field_subfield.PresentationProperties.ControlType == ControlType.ComboBox)) {
                                            List<ComboBoxItem> items = new List<ComboBoxItem>();
                                            for (int g = 0; g < DefaultValues.Rows.Count; g++) {
                                                DataRow DefaultValue = DefaultValues.Rows[g];
                                                items.Add(new ComboBoxItem((string)DefaultValue["VALUE"], (string)DefaultValue["DESCRIPTION"]));
                                            }
                                            if (DefaultValues.Rows.Count > 0)
                                                bf_group_field_subfield.PresentationProperties.ComboBoxSettings.List = items;
                                        }
                                    }
                                }
                            }
                            else if (bf_fn is InvoiceAmountBlockFunction) {
                                // Subfield names are concatenations. Five parts, or four parts
                                // ending in the VAT category or rate name, give parts[1] +
                                // TaxTableName + parts[3]. Three parts, or other four-part paths,
                                // give parts[1] + parts[2]. Any other length finds no subfield.
                                OutputField bf_group_field_subfield = null;
                                // For four parts ending in the VAT rate name, this first branch
                                // matches before the else-if is tested.
                                if (((pathParts.Length == 5)) || (pathParts.Length == 4 && (pathParts[3] == BobAmountBlockResult.VatCategoryName || pathParts[3] == BobAmountBlockResult.VatRateName))) {
                                    bf_group_field_subfield = GetSubOutputField(bf_fn, pathParts[1] + BobAmountBlockResult.TaxTableName + pathParts[3]);
                                }
                                else if (((pathParts.Length == 3)) || (pathParts.Length == 4 && pathParts[3] != BobAmountBlockResult.VatCategoryName)) {
                                    bf_group_field_subfield = GetSubOutputField(bf_fn, pathParts[1] + pathParts[2]);
                                }

                                if (bf_group_field_subfield != null) {
                                    BobApplication.SetFieldProperties(fieldStatus, bf_group_field_subfield);
                                    if (!string.IsNullOrEmpty(fieldDescription)) {
                                        bf_group_field_subfield.PresentationProperties.Label = fieldDescription;
                                    }
                                    if (sequence > 0) {
                                        bf_group_field_subfield.PresentationProperties.TabOrder = sequence;
                                    }
                                    if (DefaultValues != null && (bf_group_field_subfield.PresentationProperties.ControlType == ControlType.ComboBox ||
                                        bf_group_field_subfield.PresentationProperties.ControlType == ControlType.AmountBox)) {
                                        List<ComboBoxItem> items = new List<ComboBoxItem>();
                                        for (int g = 0; g < DefaultValues.Rows.Count; g++) {
                                            DataRow DefaultValue = DefaultValues.Rows[g];
                                            items.Add(new ComboBoxItem((string)DefaultValue["VALUE"], (string)DefaultValue["DESCRIPTION"]));
                                        }
                                        if (DefaultValues.Rows.Count > 0)
                                            bf_group_field_subfield.PresentationProperties.ComboBoxSettings.List = items;
                                    }
                                    // A visible subfield makes the whole block visible, even after
                                    // FieldSettingsComplete hid it in SetDocumentProperties.
                                    if (bf_group_field_subfield.PresentationProperties.Visible) {
                                        //Gruppierung ausspassen, wenn eines der Felder sichtbar ist
                                        ((OutputField)bf_fn).PresentationProperties.Visible = true;
                                    }
                                }
                            }
                            else {
                                // Rows for "ItemType" are applied to the "ItemQualifier" subfield.
                                if (fieldPrefix == "ItemType") {
                                    fieldPrefix = "ItemQualifier";
                                }
                                OutputField bf_group_field_subfield = (OutputField)getSubOutput.Invoke(cloudReco, new object[] { bf_fn, fieldPrefix });
                                if ((bf_group_field_subfield != null)) {
                                    // Unless the row's status is "H", the parent function is first
                                    // given status "I", and then the subfield gets the row's own
                                    // status.
                                    if (fieldStatus != "H") {
                                        BobApplication.SetFieldProperties("I", bf_fn);
                                    }
                                    BobApplication.SetFieldProperties(fieldStatus, bf_group_field_subfield);
                                    if (!string.IsNullOrEmpty(fieldDescription)) {
                                        bf_group_field_subfield.PresentationProperties.Label = fieldDescription;
                                    }
                                    if (sequence > 0) {
                                        bf_group_field_subfield.PresentationProperties.TabOrder = sequence;
                                    }
                                    // For these subfields the SNAPMATCH value is used exactly as
                                    // given, without the prefix rebuilding done for functions.
                                    if (!string.IsNullOrEmpty(snapmatchTable)) {
                                        bf_group_field_subfield.PresentationProperties.LookupListSettings.Table = snapmatchTable;
                                    }
                                    // Checksum paths are split on '-'. Four parts name header
                                    // parts[1] + parts[2], e.g.
                                    // "ExtractionResult-Block-Net-Amount" gives "BlockNet". Two or
                                    // three parts name parts[1]. Other lengths are ignored. The
                                    // current table and column become the sum's source.
                                    if (!string.IsNullOrEmpty(checksum)) {
                                        // create checksum field
                                        string[] checkparts = checksum.Split('-');
                                        if (checkparts.Length == 4) {
                                            csfs.Add(new CheckSumField() { HeaderField = checkparts[1] + checkparts[2], TableName = bf_fn.Name, ColumnName = fieldPrefix });
                                        }
                                        else if (checkparts.Length == 3 || checkparts.Length == 2) {
                                            csfs.Add(new CheckSumField() { HeaderField = checkparts[1], TableName = bf_fn.Name, ColumnName = fieldPrefix });
                                        }
                                    }
                                    if (DefaultValues != null && (bf_group_field_subfield.PresentationProperties.ControlType == ControlType.AmountBox || bf_group_field_subfield.PresentationProperties.ControlType == ControlType.ComboBox)) {
                                        List<ComboBoxItem> items = new List<ComboBoxItem>();
                                        for (int g = 0; g < DefaultValues.Rows.Count; g++) {
                                            DataRow DefaultValue = DefaultValues.Rows[g];
                                            items.Add(new ComboBoxItem((string)DefaultValue["VALUE"], (string)DefaultValue["DESCRIPTION"]));
                                        }
                                        if (DefaultValues.Rows.Count > 0)
                                            bf_group_field_subfield.PresentationProperties.ComboBoxSettings.List = items;
                                    }
                                }
                            }

                        }
                    }
                }
            }

            // For each collected checksum, the header field's validation norm field is given a
            // CheckColumnSum step over the table column. When no such norm field exists, a
            // standard pair of amount check norm fields is created instead.
            foreach (CheckSumField csf in csfs) {
                //1. CheckSumField: TableName/ColumnName
                //Beispiele: 'ExtractionResult-Amounts-Amount' & 'ExtractionResult-TaxTable-Amount'
                NormFieldManager nfm = GetNormFieldManager();

                // Headers that refer to a custom function created in this call get the same
                // "Custom_" prefix as the function.
                if (cusnames.Contains(csf.HeaderField)) {
                    csf.HeaderField = "Custom_" + csf.HeaderField;
                }

                // The header is removed from the shared norm field and placed alone on a clone, so
                // the added sum step affects only this header.
                NormField nf = nfm.GetNormField(csf.HeaderField, "Validation");

                if ((nf != null)) {
                    nf.Remove(csf.HeaderField);
                    NormField nf_edit = (NormField)nf.Clone();
                    nf_edit.Description += "CheckColumnSum";
                    nf_edit.ClearFieldNames();
                    nf_edit.Add(csf.HeaderField);
                    nfm.add(nf_edit);
                    NormStep ns = new NormStep("CheckColumnSum", new Dictionary<string, string>() { { "table", csf.TableName }, { "column", csf.ColumnName } });
                    nf_edit.NormSteps.Add(ns);
                    // Walks down from the end and inserts a sum step before each "Or" step, so
                    // every alternative includes the check. For example, [A, Or, B, Sum] becomes
                    // [A, Sum, Or, B, Sum]. Index 0 is never examined, and inserting while walking
                    // down leaves the lower indices unchanged.
                    for (int i = nf_edit.NormSteps.Count - 1; i > 0; i--) {
                        if (nf_edit.NormSteps[i].Sequence == "Or") {
                            ns = new NormStep("CheckColumnSum", new Dictionary<string, string>() { { "table", csf.TableName }, { "column", csf.ColumnName } });
                            nf_edit.NormSteps.Insert(i, ns);
                        }
                    }
                }
                else {
                    // Depends on the step layout CreateAmountNormfieldsCheck returns: steps 4 and
                    // 7 of the first norm field carry the table and column, and both norm fields
                    // are bound to the header.
                    NormField[] nfs = AmountFunction.CreateAmountNormfieldsCheck();
                    nfs[0].Add(csf.HeaderField);
                    nfs[0].NormSteps[4].ParameterList["table"] = csf.TableName;
                    nfs[0].NormSteps[4].ParameterList["column"] = csf.ColumnName;
                    nfs[0].NormSteps[7].ParameterList["table"] = csf.TableName;
                    nfs[0].NormSteps[7].ParameterList["column"] = csf.ColumnName;
                    nfs[1].Add(csf.HeaderField);
                    nfm.add(nfs[0]);
                    nfm.add(nfs[1]);
                }
            }
        }

        /// <summary>
        /// Exact, case-sensitive name match. The first match wins, and null means no such function.
        /// </summary>
        public BobFunction GetBobFunction(string name) {
            for (int j = 0; j < BobFunctions.Length; j++) { // über alle Gruppen(BobFunctions)
                BobFunction curgroup = (BobFunctions[j]);
                if (curgroup.Name == name) {
                    return curgroup;
                }
            }
            return null;
        }

        /// <summary>
        /// A name matches a field by its own name or prefixed with the function name. A field one
        /// level deeper matches by parent + field or function + parent + field. For example,
        /// "AmountsTaxRate" or "TaxRate" finds Rate in Tax in Amounts. The first hit in field order
        /// wins, and deeper nesting is not searched.
        /// </summary>
        public OutputField GetSubOutputField(BobFunction og, string name) {
            for (int j = 0; j < og.Fields.Count; j++) {
                OutputField of = og.Fields[j];
                if (of.Name == name) { 
                    return of;
                }
                if (og.Name + of.Name == name) {
                    return of;
                }
                // Only one level of nested groups is checked.
                if (of is OutputGroup) {
                    for (int k = 0; k < ((OutputGroup)of).Fields.Count; k++) {
                        OutputField ofg = ((OutputGroup)of).Fields[k];
                        if (of.Name + ofg.Name == name) {
                            return ofg;
                        }
                        if (og.Name + of.Name + ofg.Name == name) {
                            return ofg;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the wrapped Bob application as a plain object.
        /// </summary>
        public override object GetIEEApplication() {
            return this.BobApplication;
        }

        #region Properties

        /// <summary>
        /// Reads and writes the wrapped application's setting directly.
        /// </summary>
        public bool ShowImagesAfterStop {
            get { return BobApplication.ShowImagesAfterStop; }
            set { BobApplication.ShowImagesAfterStop = value; }
        }

        /// <summary>
        /// The archive document types as they were when the settings dialog opened (copies), so a
        /// change can be told from them; not saved with the application.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public List<ArchiveDocumentType> PrevArchiveDocumentTypes { get; } = new List<ArchiveDocumentType>();

        #endregion Properties

        /// <summary>
        /// Each cleanup runs in its own try block, so a failure in one does not stop the rest, and
        /// its exception is discarded. ZENRATOR repositories and hotspots are kept when their Keep
        /// flags are set. The base deletion runs last.
        /// </summary>
        public override void Delete(Project project) {
            
            try {
                project.DeleteArtAndActRepositories();
            }
            catch (Exception e) {
            }

            if (!this.KeepZENRATORData) {
                try {
                    project.DeleteZenratorRepositories(project.Id);
                }
                catch (Exception) {
                }
            }
            try {
                base.DeleteDatabases(project.Descriptor, SourceType.Database);
            }
            catch (Exception e) {
            }
            if (!this.KeepHotspots) {
                try {
                    base.DeleteHotSpots(project.Descriptor);
                }
                catch (Exception e) {
                }
            }
            base.Delete(project);
        }

        /// <summary>
        /// Order matters: the environment is configured, the single output channel is rebuilt,
        /// properties are set on every function, and only then are the functions inserted into the
        /// new channel.
        /// </summary>
        public override void Execute(Project project) {
            this.ConfigureEnvironment(project);
            // All existing output channels are dropped. Afterwards the project has exactly one,
            // built from this document type and OutputChannelName.
            project.OutputChannels.Clear();
            this.outputChannel = project.CreateNewOutputChannel(DataSourceType.BOB, (BaseDocumentTypeStrategy)documentType, this.OutputChannelName);
            project.OutputChannels.Add(this.outputChannel);
            project.GroupColors = ProjectManager.Instance.GroupColors; // Colors assigned to SMART Divisions
            this.outputChannel.NormFieldComponents = this.GetNormFieldManager().CreateConfigurationXml();

            SetDocumentProperties();

            CopyAllDocumentProperties();

            var outputFields = this.outputChannel.OutputFields;
        }

        /// <summary>
        /// Functions and fields whose names start with "Custom_" are skipped, keeping the hidden
        /// state given to them at creation. Parent links are set for every field, including custom
        /// ones, before the skip. Subfields of skipped fields are not visited.
        /// </summary>
        public override void SetDocumentProperties() {
            foreach (OutputGroup outputGroup in GetBobFunctions()) {
                // The check is on the group's name, so a custom function's fields are not visited
                // either.
                if (outputGroup.Name.StartsWith("Custom_")) continue;
                if (outputGroup != null) {
                    if (outputGroup.AutomationProperties.Practice != null && string.IsNullOrEmpty(outputGroup.AutomationProperties.PracticeId)) {
                        outputGroup.AutomationProperties.PracticeId = outputGroup.AutomationProperties.Practice.Id;
                    }

                    SetFieldProperties(outputGroup);
                    if (FieldSettingsComplete) {
                        outputGroup.PresentationProperties.Visible = false;
                    }
                    for (int i = 0; i < outputGroup.Fields.Count; i++) {
                        OutputField outputField = outputGroup.Fields[i];
                        // The Parent link is set even for a field that is skipped next.
                        outputField.Parent = outputGroup;
                        if (outputField.Name.StartsWith("Custom_")) continue;

                        SetFieldProperties(outputField);
                        if (FieldSettingsComplete) {
                            outputField.PresentationProperties.Visible = false;
                        }
                        OutputGroup subGroup = outputField as OutputGroup;
                        if (subGroup != null) {
                            foreach (OutputField subfield in subGroup.Fields) {
                                subfield.Parent = subGroup;
                                SetFieldProperties(subfield);
                                if (FieldSettingsComplete) {
                                    subfield.PresentationProperties.Visible = false;
                                }
                            }
                        }
                    }
                }
            }
        }

        #region Document Open

        /// <summary>
        /// Copies the three property sets. For groups, it then copies each child onto the target
        /// child with the same DataSourceField name. A duplicate name among the target's children
        /// makes Dictionary.Add throw, and a source child with no counterpart makes the lookup
        /// throw.
        /// </summary>
        private void CopyAllProperties(OutputField from, OutputField to) {
            this.CopyAutomationProperties(from, to);
            this.CopyCommonProperties(from, to);
            this.CopyPresentationProperties(from, to);

            OutputGroup tog = to as OutputGroup;
            OutputGroup froms = from as OutputGroup;

            // Child fields are copied only when both sides are groups.
            if (froms != null && tog != null) {
                Dictionary<string, OutputField> ofs = new Dictionary<string, OutputField>();
                foreach (var of in tog.Fields) {
                    ofs.Add(of.DataSourceField.Name, of);
                }
                foreach (var of in froms.Fields) {
                    this.CopyAutomationProperties(of, ofs[of.DataSourceField.Name]);
                    this.CopyCommonProperties(of, ofs[of.DataSourceField.Name]);
                    this.CopyPresentationProperties(of, ofs[of.DataSourceField.Name]);
                }
            }
        }

        /// <summary>
        /// For table functions, each column's Id and the column itself become the automation
        /// properties of the field at the same index. Every function is then inserted into the
        /// current output channel.
        /// </summary>
        private void CopyAllDocumentProperties() {
            foreach (var bf in BobFunctions) {
                if (bf is TableFunction) {
                    for (int i = 0; i < ((TableFunction)bf).ColumnParams.Length; i++) {
                        TableItemParams column = ((TableFunction)bf).ColumnParams[i];
                        OutputField field = bf.Fields[i];

                        field.AutomationProperties.PracticeId = column.Id;
                        field.AutomationProperties.Practice = column;
                    }
                }

                // outputChannel must already be the new channel created in Execute.
                this.outputChannel.InsertBobFunction(bf);
            }
        }

        /// <summary>
        /// Copies only these automation values; any other automation properties of the target stay
        /// as they were.
        /// </summary>
        private void CopyAutomationProperties(OutputField from, OutputField to) {
            to.AutomationProperties.EnableHighlighting = from.AutomationProperties.EnableHighlighting;
            to.AutomationProperties.NormGuid = from.AutomationProperties.NormGuid;
            to.AutomationProperties.Practice = from.AutomationProperties.Practice;
            to.AutomationProperties.PracticeId = from.AutomationProperties.PracticeId;
        }

        private void CopyCommonProperties(OutputField from, OutputField to) {
            to.CommonProperties.DefaultValue = from.CommonProperties.DefaultValue;
            to.CommonProperties.Enabled = from.CommonProperties.Enabled;
            to.CommonProperties.Hidden = from.CommonProperties.Hidden;
            to.CommonProperties.NotNull = from.CommonProperties.NotNull;
        }

        /// <summary>
        /// Copies the listed presentation values one by one; the lookup and combo settings are
        /// assigned, not rebuilt.
        /// </summary>
        private void CopyPresentationProperties(OutputField from, OutputField to) {
            to.PresentationProperties.ComboBoxSettings = from.PresentationProperties.ComboBoxSettings;
            to.PresentationProperties.ControlType = from.PresentationProperties.ControlType;
            to.PresentationProperties.DisplayInSeparateLine = from.PresentationProperties.DisplayInSeparateLine;
            to.PresentationProperties.HideTableIfNoPO = from.PresentationProperties.HideTableIfNoPO;
            to.PresentationProperties.Label = from.PresentationProperties.Label;
            to.PresentationProperties.Layout = from.PresentationProperties.Layout;
            to.PresentationProperties.LookupListSettings = from.PresentationProperties.LookupListSettings;
            to.PresentationProperties.ReadOnly = from.PresentationProperties.ReadOnly;
            to.PresentationProperties.TabOrder = from.PresentationProperties.TabOrder;
            to.PresentationProperties.Visible = from.PresentationProperties.Visible;
        }

        #endregion Document Open

        /// <summary>
        /// Enum.TryParse compares names with case sensitivity and also accepts numeric strings, so
        /// a language name must match a member's spelling exactly to select it.
        /// </summary>
        private BobOcrClassifierType DeriveClassifier(string country) {
            BobOcrClassifierType cc;
            // A language name that is not a member of the enum falls back to the international classifier.
            if (!Enum.TryParse<BobOcrClassifierType>(country, out cc)) {
                cc = BobOcrClassifierType.international;
            }
            return cc;
        }

        /// <summary>
        /// The tracer is created once for the class declaring the static initializer, i.e.
        /// BCCApplication.
        /// </summary>
        private static ITrace trace = TraceManager.GetTracer(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Reads state back from the project's first output channel, which must exist. Only entries
        /// that are BobFunctions become functions, and the cultures are split back from the
        /// strategy's space-separated string.
        /// </summary>
        public void InitializeFromProject(Project project) {
            BobApplication.BobFunctions = ((IEnumerable<OutputField>)project.OutputChannels[0].OutputFields).Where(x => x is BobFunction).Cast<BobFunction>().ToArray();
            BobApplication.BobOcrClassifier = DeriveClassifier(project.Language.Name);
            // Culture names must be separated by single spaces; doubled spaces would produce empty
            // entries.
            BobApplication.Cultures = project.OutputChannels[0].Strategy.Cultures.Split(' ');
            trace.WriteInfo(string.Format("deriveClassifierFromCountry: BobOcrClassifier={0}", BobApplication.BobOcrClassifier));
            // Normalization is initialised only when the project file exists on disk. The display
            // culture is null when the project has no cloud profile data.
            if (File.Exists(project.Descriptor.RdaProjectFile)) {
                BobApplication.InitNormalizationBCC(project.Descriptor.RdaProjectFile, project.CloudProfiledata?.DisplayCulture);
            }
        }

        /// <summary>
        /// Registers a CSV-sourced table named after the lookup function, read from the import file
        /// with the SnapMatch separator and code page. parameters.ImportParameters must be
        /// FileImportParameters, or the cast throws.
        /// </summary>
        private void ImportLookupListTable(Project project, string tableName, DrabeTix.SnapMatch.Engine.Parameters parameters) {
            Table newTable = new Table(tableName);
            newTable.Modified = true;
            newTable.Source = SourceType.CSV;
            newTable.ImportSettings.DatabaseTableName = tableName;
            newTable.ImportSettings.FileName = ((FileImportParameters)parameters.ImportParameters).ImportFileName;
            newTable.ImportSettings.Separator = SnapmatchEngine.Separator;
            newTable.ImportSettings.CodePage = SnapmatchEngine.CodePage;
            newTable.ImportSettings.TextDelimiter = FileDataReader.TextDelimiters.None;
            newTable.Export = false;

            // Tables with the same name are removed first, so the project holds only the new one
            // afterwards.
            RemoveLookupListOldTables(project, tableName);

            project.Tables.Add(newTable);
            project.AddCsv(newTable);
        }

        /// <summary>
        /// Removes one matching table per call and then calls itself again, so the query is re-run
        /// until no table of that name remains. The recursion depth equals the number of
        /// duplicates.
        /// </summary>
        private void RemoveLookupListOldTables(Project project, string tableName) {
            var tables = project.Tables.Where(x => x.Name == tableName);
            if (tables.Any()) {
                var actualTable = tables.First();
                this.DeleteLookupListTable(project, actualTable);
                this.RemoveLookupListOldTables(project, tableName);
            }
        }

        private void DeleteLookupListTable(Project project, Table table) {
            project.Tables.Remove(table);

            project.RemoveCsv(table, true);
        }

        /// <summary>
        /// Exact, case-sensitive match on ColumnName. A function that is not a TableFunction makes
        /// the cast throw InvalidCastException.
        /// </summary>
        private bool TableContainsColumn(BobFunction bf, string col) {
            {
                bool found = false;
                TableFunction tf = (TableFunction)bf;
                for (int j = 0; j < tf.ColumnParams.Length; j++) {
                    if (tf.ColumnParams[j].ColumnName == col) {
                        found = true;
                        break;
                    }
                }

                return found;
            }
        }

        public Bob.BobResult[] ConvertToBobResults(Document doc) {
            return BobApplication.ConvertToBobResults(doc);
        }

        public Bob.BobResult[] ConvertToBobResults(CompactField[] cfields) {
            return BobApplication.ConvertToBobResults(cfields);
        }

        /// <summary>
        /// dspProcessor is used only for its cache directory, which is passed alongside
        /// dseCacheDir, so it must not be null.
        /// </summary>
        public Bob.BobRuntimeDocument Extract(Content[] inputImages, IRepo repo, string profileID, string sessionID, string requestID, string engineBaseDir, string dseCacheDir, DataPool pool, Processor dspProcessor, XmlDocument parameters, bool useSplitter) {
            return BobApplication.Extract(OutputChannelName, inputImages, repo, profileID, sessionID, requestID, engineBaseDir, dspProcessor.Cache.CacheDirectory, dseCacheDir, pool, parameters, useSplitter);
        }

        public ProjectBaseIEE.UsedPages GetUsedPagesForAllFields() {
            return this.BobApplication.GetUsedPagesForAllFields();
        }

        protected virtual Bob.BobRuntimeDocument InitDocument(IRepo repo, string profileID, string requestID, DataPool pool, string sitemapBasePath, string dseCacheDir, XmlDocument parameters) {
            return BobApplication.InitDocument(repo, profileID, requestID, pool, sitemapBasePath, dseCacheDir, parameters);
        }
        
        public void Learn(IRepo repo, string profileID, string sessionID, string requestID, BobCloudResult valResults) {

            BobApplication.Learn(repo, profileID, sessionID, requestID, valResults);

        }

        /// <summary>
        /// Lookup-list functions whose parameters name a source file and request a new import are
        /// imported as CSV tables first. Then the wrapped application is prepared with a SQL
        /// connection built from the configured connection string.
        /// </summary>
        public virtual void Prepare(Project project, SitemapProject sitemapProject) {
            var lookupFunctions = BobApplication.BobFunctions.Where(x => x is LookupListFunction).Cast<LookupListFunction>().ToArray();
            foreach (var lookupList in lookupFunctions) {
                LookupListParams bobParams = ((LookupListParams)lookupList.BobFunctionParams);
                var snapmatchParams = LookupListParams.TranslateToSnapmatchParams(bobParams, lookupList.Subfields);
                // The SnapMatch parameters are built for every lookup function but used only when
                // an import is needed.
                if (!string.IsNullOrEmpty(bobParams.OriginalSourceFile) && bobParams.NewImport) {
                    this.ImportLookupListTable(project, lookupList.Name, snapmatchParams);
                }
            }
            // The SecString is disposed when the block ends, after BobApplication.Prepare has
            // returned.
            using (SecString scs = new SecString(ProjectManager.Instance.DatabaseConnection.ConnectionString)) {
                System.Data.Common.DbConnection con = new System.Data.SqlClient.SqlConnection(scs.String);
                BobApplication.Prepare(project.Descriptor.Name, project.RdaProjectFile, sitemapProject.Sitemap.BasePath, con);
            }
        }

        protected virtual Dictionary<BobFunction, BobResult> WorkDocument() {
            return BobApplication.WorkDocument();
        }

        /// <summary>
        /// Returns the same array through array covariance, not a copy. Storing an OutputGroup that
        /// is not a BobFunction into it throws ArrayTypeMismatchException.
        /// </summary>
        public override OutputGroup[] GetBobFunctions() {
            OutputGroup[] BobFunctions = this.BobFunctions;
            return BobFunctions;
        }

        public override NormFieldManager GetNormFieldManager() {
            return BobApplication.NormFieldManager;
        }

        public void ToDataPool(System.Xml.XmlDocument cloudresult, DataPool pool, BobFieldRuleTransform bfrt) {
            BobApplication.ToDataPool(cloudresult, pool, bfrt);
        }

        /// <summary>
        /// Needs a GEOWORDS pool in the temp data, or the indexer throws. Cells with positive width
        /// and height are grouped by their one-based page number, and the geowords reader is asked
        /// for the zero-based page. Positions in valResults are changed in place, and the same
        /// object is returned.
        /// </summary>
        public BobCloudResult CorrectLearnGeometries(IRepo repo, string profileID, string sessionID, string requestID, BobCloudResult valResults) {
            Dictionary<TmpDataType, FB_TempPool> cloudTemp = repo.GetTemp(profileID, sessionID, requestID);
            FB_TempPool pool = cloudTemp[TmpDataType.GEOWORDS];
            var exporter = new ZENRATOR_ExportData_CSV(pool.PoolChar);
            FB_TempPool poolRes = null;
            cloudTemp.TryGetValue(TmpDataType.TMP_RESULT, out poolRes);
            FB_TempPool poolBin = null;
            cloudTemp.TryGetValue(TmpDataType.TMP_IMAGE, out poolBin);
            // The image pool's binary data is attached to the geowords pool when present, before
            // the reader is built on it.
            if (poolBin != null) {
                pool.PoolBin = poolBin.PoolBin;
            }
            var tempReader = new ZENRATOR_TempReaderExt(pool);

            // Materialised once, so the per-page filters below work on a fixed array.
            var cloudresults = this.GetAllSubresults(valResults).Where(x => x.width > 0 && x.height > 0).ToArray();
            List<int> pageNumbers = cloudresults.Select(x => x.page_number).Distinct().ToList();
            pageNumbers.Sort();
            foreach (int page in pageNumbers) {
                // page - 1 converts the results' one-based page number to the reader's zero-based
                // index.
                var geowords = tempReader.GetGeowordsOfPage(page - 1);
                this.CorrectLearnGeometriesForPage(cloudresults.Where(x => x.page_number == page).ToArray(), geowords, page);
            }

            return valResults;
        }

        /// <summary>
        /// Lazily yields cells from table lists only, and only those whose value_found is exactly
        /// "true".
        /// </summary>
        private IEnumerable<SerializationResult> GetAllSubresults(BobCloudResult cloudResult) {
            foreach (var container in cloudResult.Lists.Where(x => x is TableSerializationResult)) {
                foreach (var valRow in ((TableSerializationResult)container).Items) {
                    foreach (var subresult in valRow.Cells.Where(x => x.value_found == "true")) {
                        yield return subresult;
                    }
                }
            }
        }

        /// <summary>
        /// Cells with empty text and cells sharing a zone are dropped. Each remaining cell is
        /// matched to the nearest OCR word with identical text. The medians of the left and top
        /// offsets are then added to every remaining cell's position on the page, including cells
        /// that found no match.
        /// </summary>
        private void CorrectLearnGeometriesForPage(SerializationResult[] fieldsOfPage, CompactField[] geowords, int page) {
            List<int> dif_left = new List<int>();
            List<int> dif_top = new List<int>();
            // raw_value must not be null, since its Length is read.
            fieldsOfPage = fieldsOfPage.Where(x => x.raw_value.Length > 0).Distinct(new SerializationResultEqualityComparerByZone()).ToArray();

            foreach (var sr in fieldsOfPage) {
                var zone = sr.Zone;
                var closestGeoword = this.GetMatchingGeoword(sr, geowords);
                if (closestGeoword != null) {
                    int dif = closestGeoword.Rect.Left - zone.Left;
                    int dift = closestGeoword.Rect.Top - zone.Top;
                    // Offsets over 100 on either axis are treated as a different occurrence of the
                    // same text and left out. For example, left offsets 4, 6 and 250 keep 4 and 6.
                    if (Math.Abs(dif) <= 100 && Math.Abs(dift) <= 100) { // realinstances != same raw_value
                        dif_left.Add(dif);
                        dif_top.Add(dift);
                    }
                }
            }
            // With offsets 4 and 6, the median is 5 and every cell moves 5 to the right. With no
            // usable match, both medians are 0 and nothing moves.
            int horizontal = this.GetMedian(dif_left);
            int vertical = this.GetMedian(dif_top);

            // The shift is applied to pos_x and pos_y, not to Zone.
            foreach (var sr in fieldsOfPage) {
                sr.pos_x += horizontal;
                sr.pos_y += vertical;
            }
        }

        /// <summary>
        /// Only words whose RawValue equals the cell's raw_value are candidates. The closest by
        /// centre distance wins, a tie keeps the earlier word, and null means no word has that
        /// text.
        /// </summary>
        private CompactField GetMatchingGeoword(SerializationResult sr, CompactField[] geowords) {
            var possibleWords = geowords.Where(x => x.RawValue == sr.raw_value).ToArray();
            CompactField nearestWord = null;
            double mindist = double.MaxValue;

            foreach (CompactField cf in possibleWords) {
                double dist = GetDist(sr.Zone, cf.Rect);
                if (dist < mindist) {
                    nearestWord = cf;
                    mindist = dist;
                }
            }

            return nearestWord;
        }

        /// <summary>
        /// Centres use integer halves of width and height. For example, Left 10 and Width 5 give a
        /// centre of 12. The result is the Euclidean distance between the two centres.
        /// </summary>
        private double GetDist(System.Drawing.Rectangle a, System.Drawing.Rectangle b) {
            double x = (a.Left + a.Width / 2) - (b.Left + b.Width / 2);
            double y = (a.Top + a.Height / 2) - (b.Top + b.Height / 2);
            return Math.Sqrt(x * x + y * y);
        }

        /// <summary>
        /// Sorts the caller's list in place. An empty list gives 0.
        /// </summary>
        private int GetMedian(List<int> numbers) {
            if (numbers.Count == 0) {
                return 0;
            }
            numbers.Sort();
            if (numbers.Count % 2 == 0) {
                // An even count averages the two middle values, and Math.Round's default rounds
                // halves to even. For example, [1,2,3,4] gives 2.5, which rounds to 2, while
                // [1,4,7] gives 4 from the odd branch.
                return (int)Math.Round(((double)numbers[(numbers.Count - 2) / 2] + (double)numbers[numbers.Count / 2]) * 0.5);
            }
            return (int)(numbers[(numbers.Count - 1) / 2]);
        }

        public override void Compatibility(int oldProjectVersion, int newProjectVersion, OutputChannel channel) {

        }
    }
}
