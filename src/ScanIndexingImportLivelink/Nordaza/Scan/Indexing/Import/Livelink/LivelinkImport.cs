/*
 * Turns attribute definitions read through a session into indexing Field objects. GetAttributes
 * picks the session query by item type and passes the results through ProcessAttributes.
 * ProcessAttributes maps each attribute to a field type, builds category ids, attaches default
 * values and scripts, and nests set members under their set. It finishes with FillScripts, which
 * links table-key-lookup fields through update scripts. Retention attributes take a separate path
 * through ProcessRMAttributes, which builds one field per attribute with an RM: prefixed category.
 * Choice lists are written as init script text, so values pass through EscapeString before being
 * placed in quotes.
 */
#region Usings
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Nordaza.Scan.Extension.Livelink;
using Nordaza.Scan.Indexing;
using Nordaza.Scan.Indexing.FieldTypes;
using System.Diagnostics;
#endregion

namespace Nordaza.Scan.Indexing.Import.Livelink
{
    /// <summary>
    /// Provides methods for querying attributes from Livelink.
    /// </summary>
    public class LivelinkImport
    {
        #region private fields
        /// <summary>
        /// Used by the instance query methods. The static helpers below work only on the data
        /// passed to them.
        /// </summary>
        private ILapiSession session;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the LivelinkImport class.
        /// </summary>
        /// <param name="session">Livelink session.</param>
        public LivelinkImport(ILapiSession session)
        {
            this.session = session;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Queries the attributes of the given Livelink item.
        /// </summary>
        /// <param name="category">Livelink Category or Workflow definition.</param>
        /// <returns>The imported fields.</returns>
        public ArrayList GetAttributes(Item category)
        {
            ArrayList fields = new ArrayList();

            // A null item yields null rather than an empty list. The error path below instead
            // returns whatever was collected.
            if (category == null)
                return null;
            try
            {
                // Items that carry categories get one batch of fields for each attached category,
                // followed by the system attributes with their default values.
                if (category.Type == EObjectType.Category ||
                    category.Type == EObjectType.Folder ||
                    category.Type == EObjectType.Document ||
                    category.Type == EObjectType.Url ||
                    category.Type == EObjectType.Shortcut)
                {
                    long[] ids = session.GetCategoryIds(category.Id);
                    foreach (long id in ids)
                    {
                        // The display name passed here is later used to prefix the names of set
                        // and table-key-lookup fields.
                        ILapiAttributeInfo[] infos = session.ListObjectCategory(category.Id, id);
                        fields.AddRange(ProcessAttributes(EAttributeOrigin.ObjectCategory, category.DisplayName, id, infos));
                    }

                    ILapiAttributeInfo[] systemInfos = session.ListSystemAttributesWithDefaultValues(category.Id);
                    // System attributes use category 0 and the overload that supplies an empty
                    // category name, so their names are never prefixed.
                    fields.AddRange(ProcessAttributes(EAttributeOrigin.System, 0, systemInfos));
                }
                else if (category.Type == EObjectType.LibraryCategoryTemplate)
                {
                    ILapiAttributeInfo[] infos = session.ListCategory(category.Id);
                    // The template and workflow branches replace the list instead of appending,
                    // because nothing was collected before them.
                    fields = ProcessAttributes(EAttributeOrigin.ObjectCategory, category.DisplayName, category.Id, infos);
                }
                else if (category.Type == EObjectType.WfDefinition)
                {
                    ILapiAttributeInfo[] infos = session.ListWorkflowAttributes(category.VolumeId, category.Id,
                        category.Version);
                    // The workflow origin makes ProcessAttributes build ids of the form
                    // origin.id.version and take display names from the attributes.
                    fields = ProcessAttributes(EAttributeOrigin.WfDefinition, (int)category.Id, infos);
                }
                else
                {
                    // Any other item type falls back to the plain system attribute list.
                    ILapiAttributeInfo[] infos = session.ListSystemAttributes();
                    fields.AddRange(ProcessAttributes(EAttributeOrigin.System, 0, infos));
                }
            }
            catch (Exception ex)
            {
                // Errors are traced and shown to the user. Fields gathered before the failure are
                // still returned, so callers may get a partial list.
                Trace.WriteLine(ex.Message, "2.LOGSEV");
                Trace.WriteLine(ex.StackTrace);

                System.Windows.Forms.MessageBox.Show(null,
                                                     Clients.CommonLibrary.StringTable.GetString("Error occured during attributes download. ") + 
                                                        ex.Message,
                                                     Clients.CommonLibrary.Caption.EnterpriseScan,
                                                     System.Windows.Forms.MessageBoxButtons.OK,
                                                     System.Windows.Forms.MessageBoxIcon.Error);

            }
            return fields;
        }

        /// <summary>
        /// Queries the Retention Metadata Attributes of the given Livelink item.
        /// </summary>
        /// <param name="category">Livelink Category.</param>
        /// <returns>The imported fields.</returns>
        public ArrayList GetRMAttributes(Item category)
        {
            ArrayList fields = new ArrayList();

            if (category == null)
                return null;
            try
            {
                // Each retention classification entry becomes one field. A failure keeps the
                // fields built so far, as in GetAttributes.
                ArrayList rmAttlist = session.GetRMClassifications(category.Id);
                foreach (RMAttributes rmAtt in rmAttlist)
                {
                    fields.AddRange(ProcessRMAttributes(rmAtt));
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message, "2.LOGSEV");
                Trace.WriteLine(ex.StackTrace);

                System.Windows.Forms.MessageBox.Show(null,
                                                     Clients.CommonLibrary.StringTable.GetString("Error occured during attributes download. ") + 
                                                        ex.Message,
                                                     Clients.CommonLibrary.Caption.EnterpriseScan,
                                                     System.Windows.Forms.MessageBoxButtons.OK,
                                                     System.Windows.Forms.MessageBoxIcon.Error);

            }
            return fields;
        }

        /// <summary>
        /// Adds the fields for the given Retention Metadata Attributes.
        /// </summary>
        /// <param name="rmAttlist">Retention Metadata Attributes.</param>
        /// <param name="fields">Fields to add to.</param>
        /// <returns>fields</returns>
        public ArrayList GetRMAttributes(ArrayList rmAttlist, ref ArrayList fields)
        {
            // Appends to the caller's list in place and also returns it. Any exception, such as a
            // null list or an element of another type, yields null and may leave the list partly
            // extended.
            try
            {
                { 
                    foreach (RMAttributes rmAtt in rmAttlist)
                    {
                        fields.AddRange(ProcessRMAttributes(rmAtt));
                    }
                    return fields;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Process the Retention Metadata Attribute of the given Livelink item.
        /// </summary>
        /// <param name="rmAtt">Retention Metatdata Object.</param>
        /// <returns>The fields for the attribute.</returns>
        public ArrayList ProcessRMAttributes(RMAttributes rmAtt)
        {
            // Always returns a list with exactly one field.
            ArrayList rmfields = new ArrayList();
            String attName = rmAtt.Name;
            EAttributeType attType = rmAtt.Type;
            Boolean required = rmAtt.required;

            IFieldType fieldType = AttrTypeConvertor.GetFieldType(attType);
            Field field;
            // Default
            if (attType == EAttributeType.StringMultiLine)
            {
                // Retention multi-line strings always get 3 rows. The type map alone would have
                // produced a single-line string.
                int rows = 3;
                fieldType = AttrTypeConvertor.GetFieldStringMulti(rows);
            }
            field = null;

            // Classification attributes are always required, whatever the source flag says.
            if (attType == EAttributeType.Classification)
            {
                required = true;
            }
            // The category is RM: plus the attribute name; for example, an attribute named Status
            // gets category RM:Status.
            field = new Field(string.Format("RM:{0}", attName), attName, fieldType, required);

            try
            {
                // Only list-based field types get a choice script. Its first choice is a
                // null-valued pair labelled with the localized none text.
                if (fieldType is FieldTypeList)
                {
                    string script = "import Nordaza.Scan.Indexing;" + Environment.NewLine +
                        "Field.Choices.Clear();" + Environment.NewLine + 
                        "Field.Choices.Add(new IndexingPair(null, \"" + 
                        Clients.CommonLibrary.StringTable.GetString("<None>") + "\"));" + Environment.NewLine;

                    ArrayList validValues = rmAtt.popupValues;
                    foreach (object value in validValues)
                    {
                        // Compares against the localized label, so the special handling applies
                        // only when the name matches the translated string.
                        if (attName != Clients.CommonLibrary.StringTable.GetString("Update Cycle Period"))
                        {
                            // A non-string value becomes null here. EscapeString then throws, and
                            // the outer catch leaves the field without an init script.
                            string validValue = value as string;
                            script += string.Format ("Field.Choices.Add(\"{0}\");" + Environment.NewLine,
                                                                EscapeString(validValue));
                        }
                        else
                        {
                            string validValue = value as string;
                            if (validValue != null)
                            {
                                // Splits length/interval text. For example, 5/12 emits
                                // IndexingPair("12","5"), and a value without a slash uses
                                // interval 0. A non-numeric interval makes int.Parse throw, and
                                // the field is kept with no init script.
                                string[] lengthAndInterval = validValue.Split ('/');
                                int interval = 0;
                                if (lengthAndInterval.Length > 1 && lengthAndInterval [1] != null)
                                    interval = int.Parse(lengthAndInterval [1]);
                                string length = lengthAndInterval [0];
                                script += string.Format("Field.Choices.Add(new IndexingPair(\"{1}\",\"{0}\"));" + Environment.NewLine,
                                                                EscapeString (length), interval);
                            }
                            else
                                Trace.WriteLine("LivelinkImport.ProcessRMAttributes_NullReferenceError: validValue variable is null.", "2.LOGSEV");
                        }
                    }
                    field.InitScript = script;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message, "2.LOGSEV");
            }

            // Unlimited counts are turned off. The count itself stays as the Field constructor set
            // it.
            field.CountUnlimited = false;
            rmfields.Add(field);
            return rmfields;
        }

        #endregion

        #region internal methods
        /// <summary>
        /// Overload for origins without a display name. The empty name means set and
        /// table-key-lookup names are not prefixed.
        /// </summary>
        internal static ArrayList ProcessAttributes(EAttributeOrigin attrOrigin,
                                      int category, ILapiAttributeInfo[] infos)
        {
            return ProcessAttributes(attrOrigin, string.Empty, category, infos);
        }
        private static ArrayList ProcessAttributes(EAttributeOrigin attrOrigin,
                                string categoryName, long category,
                                               ILapiAttributeInfo[] infos)
        {
            ArrayList fields = new ArrayList();
            // Null or empty input returns an empty list without running FillScripts.
            if (infos == null || infos.Length == 0)
                return fields;

            // Top-level fields are keyed as category:display name, and set members look up their
            // parent with category:set name. A set must therefore come before its members in the
            // input, or the members are lost.
            Dictionary<string, Field> fieldMap = new Dictionary<string, Field>();
            foreach (ILapiAttributeInfo a_Info in infos)
            {
                string attName = a_Info.name;
                EAttributeType attType = a_Info.type;
                bool required = a_Info.required;

                IFieldType fieldType = AttrTypeConvertor.GetFieldType(attType);

                // Child links and browse strings are skipped and produce no field.
                switch (attType)
                {
                    case EAttributeType.ChildLink:
                        continue;
                    case EAttributeType.StringBrowse:
                        continue;
                    case EAttributeType.Date:
                        // Date attributes that carry a time part use the date-time type instead of
                        // the mapped date type.
                        bool istimefield = a_Info.timeField;
                        if (istimefield)
                            fieldType = AttrTypeConvertor.GetFieldTypeDateTime();
                        break;
                    case EAttributeType.DatePopup:
                        bool istimefieldpop = a_Info.timeField;
                        if (istimefieldpop)
                            fieldType = AttrTypeConvertor.GetFieldTypeDateTimePopup();
                        break;
                    case EAttributeType.StringMultiLine:
                        // The 3 is overwritten at once, so the row count always comes from the
                        // attribute.
                        int rows = 3;
                        rows = a_Info.rows;
                        fieldType = AttrTypeConvertor.GetFieldStringMulti(rows);
                        break;
                }

                string setName = string.Empty;
                if (a_Info.setName.Length != 0)
                    setName = a_Info.setName;

                // Category id examples: category 42 with version 3 gives 42.3, and a workflow also
                // prepends the numeric origin, giving origin.42.3. Version 0 leaves plain 42.
                string fieldCategory = category.ToString();
                if (a_Info.version != 0)
                {
                    if (attrOrigin == EAttributeOrigin.WfDefinition)
                    {
                        fieldCategory = string.Format("{0}.{1}.{2}", (int)attrOrigin, category, a_Info.version);
                    }
                    else
                    {
                        fieldCategory = string.Format("{0}.{1}", category, a_Info.version);
                    }
                }


                Field field = new Field(fieldCategory, setName, attName, a_Info.rowIndex, fieldType, required);
                // The steps in this block are best effort. An exception silently skips the
                // remaining steps, but the field is still kept.
                try
                {
                    if (attrOrigin == EAttributeOrigin.WfDefinition && !String.IsNullOrEmpty(a_Info.displayName))
                        field.DisplayName = a_Info.displayName;

                    // When a category name is known, set and table-key-lookup names get a
                    // :category:name prefix, for example :Invoice:Amount.
                    if (fieldType is FieldTypeStringTableKeyLookup || fieldType is FieldTypeSet)
                    {
                        if (!string.IsNullOrEmpty(categoryName))
                            field.Name = string.Format(":{0}:{1}", categoryName, field.Name);
                    }
                    else if (fieldType is FieldTypeList)
                        field.InitScript = GetInitScriptForFieldTypeList(a_Info);

                    // Empty default strings are skipped but still advance the index, so later
                    // values keep their positions.
                    if (a_Info.setValues.Length != 0)
                        field.DefaultValueCount = a_Info.setValues.Length;
                    int index = 0;
                    foreach (string value in a_Info.setValues)
                    {
                        if (value.Length != 0)
                            field.SetDefaultValue(index, value);
                        index++;
                    }

                    // Appends a length line to any existing init script. A null script
                    // concatenates as empty text.
                    if (attType == EAttributeType.String)
                        field.InitScript +=
                            string.Format("Field.Length = {0};" + Environment.NewLine, a_Info.length);
                }
                catch { }

                if (a_Info.type == EAttributeType.User)
                    field.UserSystem = "Content Server";

                // Row settings come directly from the attribute.
                field.CountMax = a_Info.rowsMax;
                field.Count = a_Info.rowsDefault;
                field.CountUnlimited = false;
                field.CountLocked = a_Info.rowsLocked;


                // nested fields, set name is important for that
                if (a_Info.setName.Length != 0)
                {
                    string key = string.Format("{0}:{1}", field.CategoryName, a_Info.setName);
                    Field parent;
                    if (fieldMap.TryGetValue(key, out parent))
                    {
                        // Members are added to the parent's children under their row index. A
                        // member whose parent key is not yet in the map is dropped.
                        parent.Children.Add(a_Info.rowIndex, field);
                    }
                }
                else
                {
                    // A repeated category and display name makes Add throw. This lies outside the
                    // try block, so the exception leaves this method and ends the whole batch.
                    fieldMap.Add(string.Format("{0}:{1}", field.CategoryName, field.DisplayName), field);
                }
            }

            // add all single fields first
            foreach (Field field in fieldMap.Values)
            {
                fields.Add(field);
                if (field.FieldType is FieldTypeSet)
                {
                    // A set's count becomes its number of children, overriding the row default
                    // assigned above.
                    field.Count = field.Children.Count;
                }
            }

            // Runs once over the finished top-level list, so each lookup field is linked with its
            // siblings.
            FillScripts(fields, null);

            return fields;
        }

        /// <summary>
        /// Constructs list initialization script.
        /// </summary>
        /// <param name="a_Info">Attribute query information.</param>
        /// <returns>Initialization script.</returns>
        internal static string GetInitScriptForFieldTypeList(ILapiAttributeInfo a_Info)
        {
            // Produces the same script shape as the retention choices: a null none entry, then one
            // quoted, escaped Add line per popup value.
            string initScript = "import Nordaza.Scan.Indexing;" + Environment.NewLine +
                "Field.Choices.Clear();" + Environment.NewLine +
                "Field.Choices.Add(new IndexingPair(null, \"" + Clients.CommonLibrary.StringTable.GetString("<None>") + "\"));" + Environment.NewLine;

            string[] validValues = a_Info.popupValues;
            foreach (string value in validValues)
            {
                // A null popup value makes EscapeString throw, which the caller's catch absorbs.
                // The field then has no choice script.
                string validValue = value as string;
                initScript += string.Format("Field.Choices.Add(\"{0}\");" + Environment.NewLine, EscapeString(validValue));
            }
            return initScript;
        }

        /// <summary>
        /// Escapes the string.
        /// Note: can't use Nordaza.Scan.Restructs.String.EscapeString, because it is the client of this plugin.
        /// </summary>
        /// <param name="str">The string to escape.</param>
        /// <returns>The escaped string.</returns>
        internal static string EscapeString(string str)
        {
            // Backslashes are escaped before quotes, so the backslashes added for quotes are not
            // doubled. For example, ab"c becomes ab\"c and a\b becomes a\\b. CRLF pairs then
            // become the literal text \r\n, while a lone CR or LF passes through unchanged.
            string result = str;
            string[] chars = { @"\", @"""" };
            foreach (string ch in chars)
                result = result.Replace(ch, @"\" + ch);
            result = result.Replace("\r\n", "\\r\\n");
            return result;
        }

        #endregion

        #region helper methods
        /// <summary>
        /// Walks a field list and recurses into each child entry of a set. The shared myFieldList
        /// is seeded by the top call and extended by every recursive call. A lookup field's Init
        /// therefore sees its own level plus every level visited before it, but no deeper level.
        /// </summary>
        private static void FillScripts(IList fields, List<Field> myFieldList)
        {
            if (myFieldList == null)
                myFieldList = new List<Field>(fields.Count);
            foreach (Field field in fields)
                myFieldList.Add(field);

            for (int i = 0; i < fields.Count; i++)
            {
                Field field = fields[i] as Field;
                if (field != null && field.FieldType is FieldTypeStringTableKeyLookup)
                {
                    // The update script covers only other lookup fields in the same list, so
                    // lookups are linked only within one level.
                    field.UpdateScript = GetUpdateScriptForTableKeyLookup(field, fields, i);
                    // Replaces any init script assigned earlier during processing.
                    field.InitScript = string.Empty;

                    FieldTypeStringTableKeyLookup fieldType = field.FieldType as FieldTypeStringTableKeyLookup;
                    fieldType.Init(field, myFieldList);
                    continue;
                }

                if (field != null && field.FieldType is FieldTypeSet)
                {
                    for (int k = 0; k < field.Children.Count; k++)
                        FillScripts(field.Children[k], myFieldList);
                    continue;
                }
            }
        }

        /// <summary>
        /// Builds a script that resets the current row of each dependent lookup field. It returns
        /// an empty string when no field depends on the current one, so no header-only script is
        /// produced.
        /// </summary>
        internal static string GetUpdateScriptForTableKeyLookup(Field currentField, IList fields, int index)
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("// Reset all string table key lookup fields which depend on current one");
            sb.AppendLine("import Nordaza.Scan.Indexing;");
            sb.AppendLine(string.Empty);

            StringBuilder sbFields = new StringBuilder();

            // Perform bi-directional structured list matching
            int i = FieldTypeStringTableKeyLookup.LookForTKLKeysInBothDirections ? 0 : index + 1;
            // With the bi-directional switch off, only fields after the current one are scanned;
            // with it on, all fields except the current one are scanned.
            for (; i < fields.Count; i++)
            {
                if (i == index)
                    continue;
                Field field = fields[i] as Field;
                if (field != null && field.FieldType is FieldTypeStringTableKeyLookup)
                {
                    // A field is reset only when it has the same category and IsKeyField accepts
                    // the pair.
                    if (TableKeyLookup.AreSameCategory(currentField, field)
                        && FieldTypeStringTableKeyLookup.IsKeyField(field, currentField))
                    {
                        // For a field named B, the emitted script resets row Field.Current of B,
                        // but only if B has more rows than that index.
                        sbFields.AppendFormat("if (Field.Current <  Fields[\"{0}\"].Count)", field.Name);
                        sbFields.AppendLine(Environment.NewLine + "{");
                        sbFields.AppendFormat("Fields[\"{0}\"].SetValue(Field.Current, " +
                                              "TableKeyLookup.GetResetValue(Fields[\"{0}\"], Field.Current));" +
                                              Environment.NewLine, field.Name);
                        sbFields.AppendLine("}" + Environment.NewLine);
                    }
                }
            }

            if (sbFields.Length > 0)
            {
                string result = sb.ToString() + sbFields.ToString();
                return result;
            }
            return string.Empty;
        }
        #endregion
    }
}
