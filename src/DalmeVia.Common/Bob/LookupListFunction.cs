using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using DrabeTix.Data.Xml;
using DrabeTix.SnapMatch.Engine;
using ProjectBaseIEE;
using DalmeVia.Common;
using Bob;
using System.Globalization;

namespace Bob
{
    /// <summary>
    /// Lookup-list extraction: matches document text against an imported table through the
    /// SnapMatch engine and exposes each table column as a subfield.
    /// </summary>
    [Serializable]
    public class LookupListFunction : BobFunction
    {
        private string snapmatchFieldName;

        /// <summary>
        /// Initializes a new instance of the <see cref="LookupListFunction"/> that can be added easily from the outside.
        /// </summary>
        public LookupListFunction()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="LookupListFunction"/> class which is constructed by the reader and initialized before returned from the GetParameterObject() method.
        /// </summary>
        /// <param name="nfm">Normalization</param>
        /// <param name="dataSourceField">Datasourcefield of the Knowledge Graph</param>
        /// <param name="ap">Automation Properties from Knowledge Graph</param>
        /// <param name="cp">Common Properties from Knowledge graph</param>
        /// <param name="pp">Presentation Properties from Knowledge Graph</param>
        public LookupListFunction(NormFieldManager nfm, DataSourceField dataSourceField, AutomationProperties ap, CommonProperties cp, PresentationProperties pp)
                    : base(nfm, dataSourceField, ap, cp, pp)
        {
            // The base constructor may leave the parameters unset; a default keeps the later casts
            // to LookupListParams from yielding null.
            if (BobFunctionParams == null)
            {
                BobFunctionParams = new LookupListParams();
            }

            // Init runs after the parameter default so that it sees a complete object; it reads
            // dataSourceField, which the base constructor supplies.
            Init();
        }

        /// <summary>
        /// Defines the types
        /// </summary>
        protected override void DefineTypes()
        {
            Parameters = typeof(LookupListParams);
            ResultType = typeof(BobLookupListResult);
        }

        /// <summary>
        /// Defines the user interface
        /// </summary>
        protected override void DefineUI()
        {
            DisplayName = "Lookuplist";
        }

        private void Init()
        {
            // The engine table is keyed by the data source field name, captured once here and
            // reused by Prepare and WorkDocument.
            snapmatchFieldName = dataSourceField.Name;

            // Only a dropdown is kept; any other control type is forced to a static table.
            if (PresentationProperties.ControlType != ControlType.dropdown)
            {
                PresentationProperties.ControlType = ControlType.staticTable;
            }

            // Each subfield maps to the table column of the same name, creating presentation
            // settings where none exist.
            foreach (var field in Fields)
            {
                if (field.PresentationProperties == null)
                {
                    field.PresentationProperties = new PresentationProperties();
                }
                field.PresentationProperties.LookupListSettings.Column = field.Name;
            }
        }

        public override bool CanHaveCustomSubfield
        {
            get { return true; }
        }

        public override string[] Subfields
        {
            get
            {
                // When parameters are missing the list is empty, which makes CheckFunction reject
                // the function.
                var parameters = (LookupListParams)BobFunctionParams;
                if (parameters == null)
                    return new string[] { };

                // Right after an import the columns come from the imported file; otherwise they
                // come from the data source subfields.
                if (parameters.NewImport)
                {
                    return parameters.Columns;
                }

                var subfields = new List<string>();
                foreach (var field in ((DataSourceGroup)dataSourceField).Fields)
                {
                    subfields.Add(field.Name);
                }

                return subfields.ToArray();
            }
        }

        public override void RegisterEngines(ApplicationData applicationData)
        {
            applicationData.CreateSnapmatchEngine();
        }

        public override void Prepare(BobContext bobContext, ApplicationData applicationData)
        {
            applicationData.GetFulltextEngine().Prepare(bobContext);

            LookupListParams parameters = (LookupListParams)BobFunctionParams;
            // Translation must happen before NewImport is cleared below, because Subfields reads
            // that flag to choose the column source.
            Parameters snapmatchParams = LookupListParams.TranslateToSnapmatchParams(parameters, Subfields);

            // With no source file the engine is not prepared at all; WorkDocument then only maps
            // an existing pool field.
            if (!String.IsNullOrEmpty(parameters.OriginalSourceFile))
            {
                if (parameters.NewImport)
                {
                    // The flag is cleared so that a second Prepare takes the plain path and does
                    // not rename the table again.
                    parameters.NewImport = false;

                    applicationData.CreateSnapmatchEngine();
                    var tableName = applicationData.SnapmatchEngine.PrepareBobFunction(bobContext.BobRecognitionBaseDir, snapmatchFieldName, snapmatchParams);

                    // The displayed table name is the engine's table file name without its
                    // extension.
                    PresentationProperties.LookupListSettings.Table = System.IO.Path.GetFileNameWithoutExtension(tableName);
                }
                else
                {
                    applicationData.CreateSnapmatchEngine();
                    applicationData.SnapmatchEngine.PrepareBobFunction(bobContext.BobRecognitionBaseDir, snapmatchFieldName, snapmatchParams);
                }
            }

            // The lookup ID is copied every time, so presentation settings follow the parameters
            // even when nothing is imported.
            PresentationProperties.LookupListSettings.LookupID = parameters.LookupID;

            // change column names to make sure the part index is extracted.
            foreach (var field in Fields)
            {
                // remove function name from field name if prefix is present
                string fieldName = RemoveFieldNamePrefix(field.Name);

                // Every subfield is shown as a static table, whatever Init chose for the function
                // itself.
                field.PresentationProperties.ControlType = ControlType.staticTable;
                // The column name loses the "Name_" prefix that ToDataPool adds; for a function
                // named "Inv", the field "Inv_No" maps to column "No".
                field.PresentationProperties.LookupListSettings.Column = fieldName;
            }
        }

        /// <summary>
        /// Works the document.
        /// </summary>
        /// <param name="applicationData">The application data.</param>
        /// <param name="usedPages">The used pages.</param>
        /// <param name="cultures">The cultures.</param>
        /// <param name="parentname">The name of the parent field (in dependency case).</param>
        public override BobResult WorkDocument(ApplicationData applicationData, UsedPages usedPages, string[] cultures, string parentname)
        {
            var parameters = (LookupListParams)BobFunctionParams;
            BobResult result;
            // This branch needs no engine, which matches Prepare skipping engine setup when there
            // is no source file.
            if (String.IsNullOrEmpty(parameters.OriginalSourceFile))
            {
                // no source defined: just map result, no need for lower-level engine
                var snapmatchResultField = (Field)runtimeDocument.PoolDoc.Fields[snapmatchFieldName];
                // The field is created empty when absent, so the result always wraps a real pool
                // field.
                if (snapmatchResultField == null)
                {
                    snapmatchResultField = new Field(runtimeDocument.PoolDoc.OwnerDataPool, snapmatchFieldName);
                    runtimeDocument.PoolDoc.Fields.Add(snapmatchResultField);
                }

                result = new BobLookupListResult((IField)snapmatchResultField);
            }
            else
            {
                // convert runtime params
                var snapmatchParams = LookupListParams.TranslateToSnapmatchParams(parameters,Subfields);
                
                // Parameters are rebuilt from the current Subfields on each call instead of being
                // cached from Prepare.
                result = applicationData.SnapmatchEngine.WorkDocument(snapmatchFieldName, snapmatchParams, usedPages);
            }

            CultureInfo culture;
            var bobResult = NormalizeResult(result, applicationData.FieldNormalizer, parentname, out culture);

            return bobResult;
        }

        /// <summary>
        /// Renames the subfield.
        /// </summary>
        /// <param name="oldname">the old name of the subfield.</param>
        /// <param name="newname">the new name of the subfield.</param>
        public override void RenameSubfield(string oldname, string newname)
        {
            // An empty or null new name means the subfield is deleted rather than renamed.
            bool delete = String.IsNullOrEmpty(newname);
            // Only names present in Subfields are handled; unknown names are ignored, and only the
            // first match is acted on.
            foreach (var field in Subfields)
            {
                if (field == oldname)
                {
                    if (delete)
                    {
                        Fields.Remove(GetSubfield(oldname, newname));
                    }
                    else
                    {
                        GetSubfield(oldname, newname).Name = newname;
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Looks up the old name first, then the new name, so the call still finds the field when
        /// the rename has already been applied.
        /// </summary>
        private OutputField GetSubfield(string name, string newname)
        {
            foreach (var f in Fields)
            {
                if (f.Name == name)
                {
                    return f;
                }
            }

            foreach (var f in Fields)
            {
                if (f.Name == newname)
                {
                    return f;
                }
            }

            return null;
        }

        /// <summary>
        /// Removes the field prefix of the function from the field name (if prefix exists)
        /// </summary>
        /// <param name="fieldName">The name of the field.</param>
        string RemoveFieldNamePrefix(string fieldName)
        {
            // remove function name from field name if prefix is present
            if (fieldName.StartsWith(this.Name + "_"))
            {
                // The length includes the underscore; for Name "Inv", 4 characters are cut.
                int lenPrefix = (this.Name + "_").Length;
                return fieldName.Substring(lenPrefix);
            }
            else
                return fieldName;
        }

        public override void CheckFunction()
        {
            // indication of table, set the column name
            if (Subfields.Length == 0)
            {
                throw new Exception("Please define at least one column");
            }

            // check if column name exists for display and available in the Knowledge Graph
            bool column_exists = false;

            // Only a dropdown needs an index column, and that column must be one of the subfields.
            if (PresentationProperties.ControlType == ControlType.dropdown)
            {
                foreach (var q in Fields)
                {
                    if (q.Name == PresentationProperties.LookupListSettings.Column)
                    {
                        column_exists = true;
                        break;
                    }
                }
                if (!column_exists)
                {
                    throw new Exception("Index column must exist in the subfields of the lookup list field");
                }
            }
        }

        public override IEnumerable<Field> ToDataPool(BobResult result, Document doc)
        {
            var bobResult = (BobLookupListResult)result;

            // An empty array means nothing is written to the data pool.
            if (bobResult.SnapmatchResultField == null)
            {
                return new DrabeTix.Data.Xml.Field[] { };
            }

            var subfields = bobResult.SnapmatchResultField.Fields;
            // Slot 0 holds the function's own field, followed by one slot per matched column.
            var fields = new DrabeTix.Data.Xml.Field[subfields.Count + 1];

            // own field
            fields[0] = new DrabeTix.Data.Xml.Field(doc.OwnerDataPool, Name);

            // sub fields
            for (int i = 0; i < subfields.Count; i++)
            {
                var newName = Name + "_" + subfields[i].Name;
                // Each clone is renamed to "Name_column" and imported into the document's pool,
                // which leaves the engine's result field unchanged.
                var fieldClone = (DrabeTix.Data.Xml.Field)subfields[i].Clone();
                fieldClone.Rename(newName);
                doc.OwnerDataPool.ImportNode(fieldClone);
                fields[i + 1] = fieldClone;
            }

            return fields;
        }
    }
}
