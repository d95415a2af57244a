/*
 * Abstract base for a function that turns a document into a typed BobResult, normalizes string
 * results and converts data-pool fields back into results. The full constructor checks the name,
 * sets defaults, calls the DefineTypes and DefineUI hooks and then builds output fields from
 * Subfields through InitSubfields. For each document, InitDocument stores the runtime document,
 * WorkDocument produces a result that goes through NormalizeResult, and Dispose releases the
 * stored document. Registered ZENRATOR instances are kept in one list, so ClearModels and
 * ZENRATORInstanceNames cover this function's own instances and any copied from functions it
 * depends on.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using IXRARIX.Base;
using DalmeVia.Common;
using System.Xml;
using ProjectBaseIEE;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using ContSelfAdapt;
using System.Linq;
using DrabeTix.SnapMatch.Core;

namespace Bob
{
    /// <summary>
    /// Encapsulates a BOB function.
    /// Should be derived to do useful work.
    /// </summary>
    [Serializable]
    public abstract class BobFunction : OutputGroup
    {
        /// <summary>
        /// Set by InitDocument and released and nulled by Dispose; it stays null before the first
        /// document.
        /// </summary>
        protected BobRuntimeDocument runtimeDocument;

        [XmlIgnore]
        public BobParams BobFunctionParams
        {
            // Yields null when AutomationProperties is null or when Practice holds something other
            // than BobParams; the setter expects AutomationProperties to be set already.
            get { return AutomationProperties?.Practice as BobParams; }
            protected set { AutomationProperties.Practice = value; }
        }

        /// <summary>
        /// Chooses the class built by CreateEmptyResult and ConvertToBobResult; the full
        /// constructor defaults it to BobStringResult, while the parameterless constructor leaves
        /// it unset.
        /// </summary>
        [XmlIgnore]
        public virtual Type ResultType { get; protected set; }

        [XmlIgnore]
        public int CloudStep { get; set; }

        public virtual bool CanHaveCustomSubfield
        {
            get { return false; }
        }

        public virtual Type Parameters { get; set; }

        public bool Inactive { get; set; }

        public string DisplayName { get; set; }

        public virtual string[] ZENRATORInstanceNames
        {
            get
            {
                // Collects model names from every registered instance and keeps those that contain
                // Name as a case-sensitive substring, unless their lowercase form contains
                // "global". Example: with Name "Total", "Total_de" and "Subtotal" are kept, but
                // "global_Total" is dropped.
                return zenratorInstances.SelectMany(x => x.GetModelNames()).Where(x => x.Contains(Name) && !x.ToLower().Contains("global")).ToArray();
            }
        }

        // to allow for a clean cleanup
        protected List<ZENRATOR_Instance> zenratorInstances = new List<ZENRATOR_Instance>();

        /// <summary>
        /// Runs only the two hooks and creates PresentationProperties; it sets no ResultType,
        /// CloudStep or DisplayName and builds no subfields.
        /// </summary>
        public BobFunction()
        {
            DefineTypes();
            PresentationProperties = new PresentationProperties();
            DefineUI();
        }

        /// <summary>
        /// Wraps the name in a new DataSourceGroup and the parameters in
        /// AutomationProperties.Practice, so InitSubfields can cast the field to a group.
        /// </summary>
        public BobFunction(string name, BobParams parameters)
            : this(null, new DataSourceGroup() { Name = name },
                   new AutomationProperties { Practice = parameters },
                   new CommonProperties(),
                   new PresentationProperties())
        {
        }

        public BobFunction(
            NormFieldManager nfm,
            DataSourceField dataSourceField,
            AutomationProperties ap,
            CommonProperties cp,
            PresentationProperties pp)
            : base(dataSourceField)
        {
            // Throws if the name is not a valid XML name: "InvoiceDate" passes, "Invoice Date"
            // fails on the space, and null throws ArgumentNullException.
            XmlConvert.VerifyName(dataSourceField.Name);
            AutomationProperties = ap;
            CommonProperties = cp;
            PresentationProperties = pp;
            dataSourceField.IsBobField = true;
            // -1 is the starting value; derived code or callers may set it later.
            CloudStep = -1;
            ResultType = typeof (BobStringResult);
            DisplayName = GetType().Name;
            PresentationProperties.ControlType = ControlType.FulltextElement;
            // Virtual calls made from a base constructor reach the derived overrides before the
            // derived constructor body runs, so the overrides must not rely on state that body
            // sets.
            DefineTypes();
            DefineUI();
            // Runs last, after the hooks, with no item qualifier names, so no subfield gets
            // IntegerOrText at construction; if Subfields is non-empty, the data-source field must
            // be a DataSourceGroup or the cast throws.
            InitSubfields(new string[0]);
        }

        /// <summary>
        /// Factory method for result instances
        /// </summary>
        public BobResult CreateEmptyResult()
        {
            // ResultType must be a BobResult type with a constructor that accepts a single string,
            // or the call throws.
            return (BobResult) Activator.CreateInstance(ResultType, Name);
        }

        /// <summary>
        /// Both hooks are called from the constructors before InitSubfields runs.
        /// </summary>
        protected virtual void DefineTypes() { }
        protected virtual void DefineUI() { }

        public virtual void Configure(NormFieldManager nfm, scenario_operator parameters) { }

        public virtual void Configure(XmlNode node) { }

        public virtual void SetProfileModel(XmlNode node) { }

        public virtual string GetProfileModel() { return String.Empty; }

        /// <summary>
        /// Keeps each instance at most once, compared by reference, so ClearModels and
        /// ZENRATORInstanceNames visit it a single time.
        /// </summary>
        protected void RegisterZENRATORInstance(ZENRATOR_Instance c)
        {
            for (int i = 0; i < zenratorInstances.Count; i++)
            {
                if (ReferenceEquals(zenratorInstances[i], c))
                {
                    // A match returns at once, so the list never holds the same object twice.
                    zenratorInstances[i] = c;
                    return;
                }
            }
            zenratorInstances.Add(c);
        }

        /// <summary>
        /// Copies another function's instances into this list, skipping duplicates, so ClearModels
        /// here also clears the models owned by f.
        /// </summary>
        protected void RegisterDependentZENRATORInstances(BobFunction f)
        {
            foreach (var c in f.zenratorInstances)
            {
                RegisterZENRATORInstance(c);
            }
        }

        /// <param name="itemQualifierNames">List of qualifier names that are to be counted by item</param>
        protected void InitSubfields(string[] itemQualifierNames)
        {
            // Output fields are rebuilt from scratch on every call, so repeated calls don't pile
            // up; data-source fields are reused by name instead.
            Fields.Clear();
            foreach (var sf in Subfields)
            {
                var wasInitialized = false;
                DataSourceField df = null;
                // Reusing an existing child with the same name keeps its object and its ID; a new
                // ID is made only for subfields not yet present.
                foreach (var dsf in ((DataSourceGroup) dataSourceField).Fields)
                {
                    if (dsf.Name == sf)
                    {
                        df = dsf;
                        wasInitialized = true;
                        break;
                    }
                }

                if (!wasInitialized)
				{
                    // A table subfield becomes a group with one child per GetSubSubFields name. A
                    // group that already exists is reused as it stands, so sub-subfields added
                    // later are not added to it.
                    if (IsSubfieldATable(sf)) {
                        // Each new ID is "ID" followed by a GUID in "N" format, which is 32 hex
                        // digits without dashes.
                        var DSG = new DataSourceGroup("ID" + Guid.NewGuid().ToString("N"), sf, null);

                        foreach (var s in GetSubSubFields(sf)) {
                            var f = new DataSourceField("ID" + Guid.NewGuid().ToString("N"), s, null);
                            DSG.Fields.Add(f);
                            // Only a sub-subfield named exactly "Vat" is typed Number; the others
                            // keep the default type.
                            if (f.Name == "Vat")
                                f.DataType = DataType.Number;
						}

                        df = DSG;
                    }
					else {
                        df = new DataSourceField("ID" + Guid.NewGuid().ToString("N"), sf, null);
                        // An exact-name match against the qualifier list decides whether the field
                        // gets IntegerOrText.
                        if (itemQualifierNames.Contains(sf))
                        {
                            df.DataType = DataType.IntegerOrText;
                        }
                    }
                    ((DataSourceGroup)dataSourceField).Fields.Add(df);
                }

                OutputField of;
                // A group subfield becomes an OutputGroup whose children point to that group as
                // Parent; a plain subfield points to this function.
                if (df is DataSourceGroup)
                {
                    var formerTable = new OutputGroup(df);
                    foreach (var dsubf in ((DataSourceGroup)df).Fields)
                    {
                        var outputfield = new OutputField(dsubf) { Parent = formerTable };
                        formerTable.Fields.Add(outputfield);
                    }
                    of = formerTable;
                }
                else
                {
                    of = new OutputField(df) { Parent = this };
                }
                Fields.Add(of);
            }
        }

        /// <summary>
        /// A second call does nothing, because the field is nulled after disposal.
        /// </summary>
        public virtual void Dispose()
        {
            if (runtimeDocument != null)
            {
                runtimeDocument.Dispose();
                runtimeDocument = null;
            }
        }

        /// <summary>
        /// Can be overridden by the function e.g. to update its parameters ...
        /// </summary>
        public virtual void Compatibility(int oldProjectVersion, int newProjectVersion) { }

        /// <summary>
        /// Called by Bob to register the accompanying extraction engines to the
        /// application.
        /// </summary>
        public virtual void RegisterEngines(ApplicationData applicationData) { }

        /// <summary>
        /// Allows the BOB function to perform a plausibilization of its settings before
        /// it is being applied.
        /// </summary>
        public virtual void CheckFunction() { }

        /// <summary>
        /// Called by Bob once prior to execution of any documents.
        /// </summary>
        public virtual void Prepare(BobContext bobContext, ApplicationData applicationData) { }

        public virtual void Learn(
            BobResult recResult,
            ZENRATOR_TempReaderExt tempReader,
            BobResult valResult,
            string layout,
            BobFieldRuleTransform fieldNormalizer)
        { }

        /// <summary>
        /// Can be called to initialize a function just after the project is loaded.
        /// </summary>
        public virtual void InitApplication(string engineBaseDir) { }

        public virtual void OverrideFunctionSettings(XmlDocument parameters) { }

        /// <summary>
        /// Will be called before any pool document is executed.
        /// </summary>
        public virtual void InitDocument(ApplicationData applicationData, BobRuntimeDocument doc, XmlNode xmlParameters)
        {
            // Overrides should call this base method, or runtimeDocument stays unset and Dispose
            // has nothing to release.
            runtimeDocument = doc;
        }

        /// <summary>
        /// Overridden by the actual function.
        /// Called for the BOB function after all doc server operations have been executed.
        /// </summary>
        public virtual BobResult WorkDocument(
            ApplicationData applicationData,
            UsedPages usedPages,
            string[] cultures,
            string parentname)
        {
            // A plain BobResult is not a BobStringResult, so NormalizeResult returns it unchanged
            // and the culture is null.
            var result = new BobResult(Name);
            CultureInfo ci;
            return NormalizeResult(result, applicationData.FieldNormalizer, parentname, out ci);
        }

        /// <summary>
        /// Only BobStringResult instances are normalized, in place; any other result comes back
        /// untouched, with usedCultureInfo null.
        /// </summary>
        public virtual BobResult NormalizeResult(BobResult result, BobFieldRuleTransform fieldNormalizer, string parentname, out CultureInfo usedCultureInfo)
        {
            usedCultureInfo = null;
            var dummyDataPool = new DataPool();

            var strResult = result as BobStringResult;
            if (strResult != null)
            {
                // Keeps the text from before normalization, because Value is overwritten below.
                strResult.RawResult = strResult.Value;
                // The field lives in a throwaway DataPool and exists only to carry the value
                // through the normalizer.
                var rawField = new Field(dummyDataPool, result.Name, strResult.RawResult);
                var paramDict = FillRuntimeNormalizationParams();                
                // Runs the rules at the Validation point with the hook's parameters and reports
                // the culture they used.
                usedCultureInfo = fieldNormalizer.Transform(rawField, parentname, NormActionPoint.Validation, paramDict);
                // Value takes whatever the normalizer left in the field even when normalization
                // failed. Only State tells the two cases apart: the field rules leave a value that
                // passed Empty, and one that no rule touched None.
                if (rawField.State == DataState.Empty || rawField.State == DataState.None)
                {
                    strResult.Value = rawField.Value;
                    strResult.State = BobResultState.Ok;
                }
                else
                {
                    strResult.Value = rawField.Value;
                    strResult.State = BobResultState.Error;
                }
            }
            // The same instance that came in is returned, now carrying the new Value and State.
            return result;
        }

        /// <summary>
        /// Derived functions can add runtime parameters here; the default passes an empty
        /// dictionary to the normalizer.
        /// </summary>
        protected virtual ListDictionary FillRuntimeNormalizationParams()
        {
            return new ListDictionary();
        }

        public virtual void Cleanup()
        {
        }

        public virtual IEnumerable<Field> ToDataPool(BobResult result, Document doc)
        {
            return result.ToDataPool(doc);
        }

        /// <summary>
        /// The default returns an empty result named after the function.
        /// </summary>
        public virtual BobResult ReadCloudResult(SerializationResult result)
        {
            return new BobResult(Name);
        }

        public virtual List<Type> ApprovedApplication
        {
            get { return null; }
        }

        /// <param name="oldname">old key for the engine parameters parameters.engine_operator.classes.class.key</param>
        /// <param name="newname">new key for the engine parameters parameters.engine_operator.classes.class.key</param>
        public virtual void RenameSubfield(String oldname, String newname) { }

        /// <param name="oldname">old key for the engine parameters parameters.engine_operator.initialization.initparameter.c_field_name</param>
        /// <param name="newname">new key for the engine parameters parameters.engine_operator.initialization.initparameter.c_field_name</param>
        public virtual void RenameFieldName(String oldname, String newname, string recognitionBaseDir) { }

        /// <summary>
        /// returns a bool value which is true if the subfield is a table and false otherwise
        /// </summary>
        public virtual bool IsSubfieldATable(String subfield) {
            // The default treats no subfield as a table, so InitSubfields creates only plain
            // fields.
            return false;
        }

        /// <summary>
        /// Returns a String array containing all necessary parameter names of the underlying table defined by the parameter subfield  
        /// </summary>
        public virtual String[] GetSubSubFields(String subfield) {
            return new string[0];
        }

        protected static string GetBobTemplatesFolder()
        {
            // GetExecutingAssembly here refers to the assembly that contains BobFunction, not a
            // derived plugin, so the path is pluginsBob/BobTemplates beside that assembly.
            return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "pluginsBob", "BobTemplates");
        }

        protected void InstallRuleComponents(NormFieldManager nfm, NormField[] normFields, string fieldName)
        {
            bool changed = false;
            foreach (var nf in normFields)
            {
                // The non-short-circuit |= makes both calls run for every norm field, even after a
                // change has been seen.
                changed |= nf.Add(fieldName);
                changed |= nfm.AddNormField(nf);
            }
            // The configuration XML is regenerated once, and only when at least one add reported a
            // change.
            if (changed)
                nfm.CreateConfigurationXml();
        }

        public void ClearModels(string layout)
        {
            // This includes any instances copied in through RegisterDependentZENRATORInstances.
            foreach (var zenratorInstance in zenratorInstances)
            {
                zenratorInstance.ClearCharModel(layout);
            }
        }

        public virtual BobResult ConvertToBobResult(IField datapoolField)
        {
            CompactField cField = new CompactField(datapoolField);

            // The single field goes into a temporary list, so the removal inside the overload
            // affects nothing the caller holds.
            return ConvertToBobResult(new List<CompactField> {cField});
        }

        /// <summary>
        /// Matching entries are removed from the caller's list, so a list passed to several
        /// functions shrinks as each one takes its fields.
        /// </summary>
        public virtual BobResult ConvertToBobResult(List<CompactField> cfields)
        {
            BobResult result = null;
            if (ResultType == typeof(BobTableResult) || ResultType == typeof(BobStringsResult))
            {
                // Every CompactTableField whose TableName equals Name goes into one result, and
                // all of them are removed afterwards.
                var compactTableFields = cfields
                    .Where(x => x is CompactTableField)
                    .Cast<CompactTableField>()
                    .Where(x => x.TableName == Name).ToArray();
                if (compactTableFields.Length > 0)
                {
                    if (ResultType == typeof(BobTableResult))
                    {
                        result = new BobTableResult(compactTableFields, Name);
                    }
                    else if (ResultType == typeof(BobStringsResult))
                    {
                        result = new BobStringsResult(compactTableFields, Name);
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException("Unknown result type: " + ResultType);
                    }
                    foreach (CompactTableField f in compactTableFields)
                    {
                        cfields.Remove(f);
                    }
                }
            }
            else
            {
                // Plain fields match by Name. Only the first match is used and removed: with two
                // fields named "Date", the second stays in the list.
                var compactFields = cfields.Where(x => !(x is CompactTableField) && x.Name == Name).ToArray();
                if (compactFields.Length > 0)
                {
                    var compactField = compactFields[0];
                    // This string result is built for every type, but only the string, date,
                    // amount, decimal and barcode branches use it.
                    var baseStringResult = new BobStringResult(compactField);
                    try
                    {
                        if (ResultType == typeof(BobDateResult))
                        {
                            result = new BobDateResult(baseStringResult, compactField.NormedValue, "", false);
                        }
                        else if (ResultType == typeof(BobAmountResult))
                        {
                            var dec = new BobDecimalResult(baseStringResult, compactField.NormedValue);
                            result = new BobAmountResult(dec, dec, "");
                        }
                        else if (ResultType == typeof(BobDecimalResult))
                        {
                            result = new BobDecimalResult(baseStringResult, compactField.NormedValue);
                        }
                        else if (ResultType == typeof(BobStringResult))
                        {
                            result = baseStringResult;
                        }
                        else if (ResultType == typeof(BobDependentPartnersResult))
                        {
                            result = new BobDependentPartnersResult(Name, compactField.NormedValue);
                        }
                        else if (ResultType == typeof(BobLookupListResult))
                        {
                        }
                        else if (ResultType == typeof(BobBarcodeResult))
                        {
                            result = new BobBarcodeResult(baseStringResult);
                        }
                        else if (ResultType == typeof(BobSwissQRCodeResult) ||
                            ResultType == typeof(BobIndiaQRCodeResult)||
                            ResultType == typeof(BobPortugueseQRCodeResult) || ResultType == typeof(BobAmountBlockResult))
                        {
                            // leave result == null to create based on the BobResult type below
                        }
                        else
                        {
                            // An unknown type throws before the removal below, so its field stays
                            // in the list.
                            throw new ArgumentOutOfRangeException("Unknown result type: " + ResultType);
                        }
                    }
                    catch (FormatException e)
                    {
                        // The failing value is logged and the exception rethrown, and the field is
                        // not removed.
                        trace.WriteError("Caught FormatException while trying to parse string '" + compactField.NormedValue + "': " + e);
                        throw;
                    }
                    cfields.Remove(compactField);
                }
            }

            // Reached when no field matched, or for types built from the name alone.
            // Type.GetConstructor finds only public instance constructors, so ResultType needs a
            // public constructor taking one string.
            if (result == null)
            {
                var cinfo = ResultType.GetConstructor(new[] { typeof(string) });
                if (cinfo == null)
                {
                    throw new ArgumentOutOfRangeException("Constructor not found for " + ResultType.FullName);
                }
                result = (BobResult)cinfo.Invoke(new Object[] { Name });
            }
            return result;
        }

        /// <summary>
        /// The tracer is obtained for typeof(BobApplication), so messages appear under that type.
        /// </summary>
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(BobApplication));
    }
}
