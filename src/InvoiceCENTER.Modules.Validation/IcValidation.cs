/*
 * Hooks the validation step's field events (showing, changing, deactivating, formatting) and
 * routes each field through the project's BobValidationNormalizer at NormActionPoint.Display. Each
 * handler builds a ListDictionary of context: transform tables under lower-cased keys, step,
 * document, culture, date limits and row index. The normalizer works on a clone of the field, and
 * the chosen results are copied back onto the field. Every handler first checks for a "legacy"
 * strategy or the inherited legacy flag and, if set, defers to the base class. After a field
 * changes, dependent fields listed in RefreshOtherField are located by GetRefreshField and run
 * through the same handler again. lowerLimit and upperLimit are inherited members shared by all
 * handlers and overwritten on each call.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Drawing;
using Lorvidex.Data;

using DalmeVia.Common;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Data.Xml;
using System.IO;
using Table = DrabeTix.Data.Xml.Table;

namespace InvoiceCENTER.Modules.Validation
{
    public class IcValidation : InvoiceCENTER.Modules.Validation.BaseIcValidation
    {
        /// <summary>
        /// Static, so all instances share one tracer; each constructor call replaces it with a
        /// tracer for its own runtime type.
        /// </summary>
        private static ITrace trace;
        /// <summary>
        /// True only while SignFlagMimik runs for an InvoiceCreditMemo change. An ItemSignFlag
        /// change handled in that window copies it into fieldChanged and keeps that flag true; at
        /// any other time it resets fieldChanged to false.
        /// </summary>
        private bool signflagChanged = false;

        public IcValidation()
        {
            trace = TraceManager.GetTracer(GetType());
        }

        /// <summary>
        /// Runs only for a non-legacy strategy in the Offline role. It writes three XML files to
        /// the temp directory: the whole pool, a display form of the first document, and a second
        /// normalized copy of that display form.
        /// </summary>
        protected override void HandleRoleUnattended(DataPool pool)
        {
            // Only the first output channel's strategy is checked; a strategy of another type
            // casts to null and counts as non-legacy.
            InvoiceDocumentTypeStrategy strat = descr.Project.OutputChannels[0].Strategy as InvoiceDocumentTypeStrategy;
            if (strat != null && strat.MigrationHints == "legacy")
                return;

            if (ProjectManager.Instance.Role != DalmeVia.Common.Role.Offline)
                return;

            // First we save our pool to disk
            var basePath = Path.GetTempPath();
            // GetTempPath returns a path that ends with a separator, which is why the later paths
            // are built by plain string concatenation.
            var valoutXmlPath = Path.Combine(basePath, "_Val_out.xml");
            pool.Save(valoutXmlPath);

            // then we extract the Document from the Pool...
            var doc = pool.RootNode.Documents[0];

            // ...and create a DisplayDocument from it
            Field df = FieldToShow(doc);

            //then we save it as _Val_Disp.xml
            string DispLoc = Path.GetTempPath() + "_Val_Disp.xml";

            DataPool disppool = new DataPool();
            // The clone is kept apart from df so that only the copy written to _Val_Keyb.xml gets
            // the extra Validation-step transform below.
            Field _df = (Field)df.Clone();
            disppool.RootNode.ChildNodes.Add(disppool.ImportNode(df));
            disppool.Save(DispLoc);

            // ListDictionary.Add throws on a duplicate key, so two transform tables whose names
            // differ only in case would fail here.
            ListDictionary dict = new ListDictionary();
            dict.Add("step", "Validation");
            foreach (var kvp in dbTransformTables)
            {
                dict.Add(kvp.Key.ToLower(), kvp.Value);
            }
            if (ProjectManager.Instance.BobValidationNormalizer != null)
            {
                // The empty table name makes the normalizer treat the whole document clone as a
                // header-level node.
                ProjectManager.Instance.BobValidationNormalizer.Transform(_df, "", NormActionPoint.Display, dict);
            }

            string EncLoc = Path.GetTempPath() + "_Val_Keyb.xml";

            DataPool encpool = new DataPool();
            encpool.RootNode.ChildNodes.Add(encpool.ImportNode(_df));
            encpool.Save(EncLoc);
        }

        /// <summary>
        /// Always reports the event as handled and returns only the normalized value string. The
        /// field passed in is not altered, because the private overload normalizes a clone.
        /// </summary>
        public override string FieldToShow(IField field, ref bool handled)
        {
            trace.WriteFinest(string.Format("IN: FieldToShow. Name:{0} Value:{1}", field.Name, field.Value));

            handled = true;
            Field ret = FieldToShow(field);

            // The logged Handled-Flag is whether the field state is SuccessMandatory, not the
            // value of the handled parameter.
            trace.WriteFinest(string.Format("OUT: FieldToShow. Name:{0} Value:{1} Handled-Flag:{2}", field.Name, field.Value, (field.State == DataState.SuccessMandatory) ? true : false));

            return ret.Value;
        }

        /// <summary>
        /// Builds the display context (display culture, parent document, date limits) and returns a
        /// normalized clone; the original field is left untouched.
        /// </summary>
        private Field FieldToShow(IField field)
        {
            ListDictionary dict = new ListDictionary();
            foreach (var kvp in dbTransformTables)
            {
                dict.Add(kvp.Key.ToLower(), kvp.Value);
            }

            dict.Add("formatCult", this.displayCi);

            dict.Add("document", field.ParentDocument);

            string tblName = this.GetTableName(field);

            // Any exception while looking up or adding the limits is swallowed, so a display value
            // is still produced, possibly without one or both limit entries.
            try
            {
                var ap = this.GetAutomationProperties(tblName + field.Name);
                if (ap != null)
                {
                    var dp = ap.Practice as InvoiceDatePractice;
                    if (dp != null)
                    {
                        // A customer-extension limit for this table/field key takes precedence
                        // over the practice's own settings.
                        if (IsFieldExtCustDI(tblName + field.Name))
                        {
                            lowerLimit = DateFieldLimitsDI(tblName + field.Name, "lower-limit");
                            upperLimit = DateFieldLimitsDI(tblName + field.Name, "upper-limit");
                        }
                        else
                        {
                            // A relative limit is passed as a day count: DaysLowerLimit 30 becomes
                            // the string "30". An absolute limit is passed as a dd.MM.yyyy date.
                            if (dp.LowerRelative)
                            {
                                lowerLimit = dp.DaysLowerLimit.ToString();
                            }
                            else
                            {
                                // The fixed de-DE culture makes absolute limits format the same
                                // way whatever the display or machine culture.
                                lowerLimit = dp.DateLowerLimit.ToString("dd.MM.yyyy", new CultureInfo("de-DE"));
                            }
                            if (dp.UpperRelative)
                            {
                                upperLimit = dp.DaysUpperLimit.ToString();
                            }
                            else
                            {
                                upperLimit = dp.DateUpperLimit.ToString("dd.MM.yyyy", new CultureInfo("de-DE"));
                            }
                        }

                        dict.Add("upper-limit", upperLimit);
                        dict.Add("lower-limit", lowerLimit);
                    }
                }
            }
            catch (Exception)
            {
            }
            string tableName = this.GetTableName(field);
            // The clone is what gets normalized and returned, so the caller's field keeps its
            // value and state.
            Field ret = (Field)field.Clone();

            if (ProjectManager.Instance.BobValidationNormalizer != null)
            {
                ProjectManager.Instance.BobValidationNormalizer.Transform(ret, tableName, NormActionPoint.Display, dict);
            }

            return ret;
        }

        /// <summary>
        /// In non-legacy mode it normalizes the changed field, refreshes its state, annotations and
        /// error display, and handles sign-flag fields. In both modes it then re-runs FieldChanged
        /// for the fields registered as depending on it.
        /// </summary>
        public override
        
        
        void FieldChanged(IField field, ref bool handled)
        {
            
            // st receives the document's CountryLegal annotation for list-field formatting; it
            // stays empty when the annotation is absent.
            string st = "";
            string tableName = this.GetTableName(field);
           

            if (!legacy)
            {
                // Assumes the field belongs to a document, because ParentDocument is cast and
                // dereferenced without a null check.
                Annotation annotation = ((Field)field.ParentDocument).Annotations["CountryLegal"];
                if (annotation != null)
                {
                    st = ((DataNode)annotation).Value;
                }

                ListDictionary dict = new ListDictionary();
                dict.Add("step", "Validation");
                dict.Add("document", field.ParentDocument);


                foreach (var kvp in dbTransformTables)
                {
                    dict.Add(kvp.Key.ToLower(), kvp.Value);
                }

                AutomationProperties Automation = this.GetAutomationProperties(tableName + field.Name);
                CommonProperties Common = this.GetCommonProperties(tableName + field.Name);
                DataSourceField dsrc = null;
                // A data source field is only looked up for table columns; header fields have an
                // empty table name.
                if (!string.IsNullOrEmpty(tableName))
                {
                    dsrc = GetDataSourceField(tableName);
                }

                //Even if the Table/column is not part of the source template (because table/row data comes from a data model) we can use the dispaly values calculation


                Practice p = null;
                // The field's own practice wins. The data source field's practice is used only
                // when the field has automation properties but no practice of its own.
                if (Automation != null)
                {
                    p = Automation.Practice;
                    if (p == null && dsrc != null)
                    {
                        p = this.GetAutomationProperties(dsrc).Practice;
                    }
                }


                if (p != null)
                {
                    // personalize calendar limits.

                    var typ = p.GetType();

                    // Reflection lets any Practice type that exposes these six properties supply
                    // limits, not just InvoiceDatePractice. Only LowerRelative is tested for
                    // presence; the other five are assumed to exist with bool, int and DateTime
                    // types.
                    System.Reflection.PropertyInfo pi;

                    pi = typ.GetProperty("LowerRelative");
                    if (pi != null)
                    {

                        // The values are read from p, which may have come from the data source
                        // field when the field has no practice of its own.
                        Boolean lowerRelative = (Boolean)(pi.GetValue(p, null));
                        Boolean upperRelative = (Boolean)(typ.GetProperty("UpperRelative").GetValue(p, null));
                        Int32 daysLowerLimit = (Int32)(typ.GetProperty("DaysLowerLimit").GetValue(p, null));
                        Int32 daysUpperLimit = (Int32)(typ.GetProperty("DaysUpperLimit").GetValue(p, null));
                        DateTime dateLowerLimit = (DateTime)(typ.GetProperty("DateLowerLimit").GetValue(p, null));
                        DateTime dateUpperLimit = (DateTime)(typ.GetProperty("DateUpperLimit").GetValue(p, null));

                        // The change path uses the MI extension lookup, while the display and
                        // format paths use the DI variant.
                        if (IsFieldExtCustMI(tableName + field.Name))
                        {
                            lowerLimit = DateFieldLimitsMI(tableName + field.Name, "lower-limit");
                            upperLimit = DateFieldLimitsMI(tableName + field.Name, "upper-limit");
                        }
                        else
                        {
                            if (lowerRelative)
                            {
                                lowerLimit = daysLowerLimit.ToString();
                            }
                            else
                            {
                                lowerLimit = dateLowerLimit.ToString("dd.MM.yyyy", new CultureInfo("de-DE"));
                            }
                            if (upperRelative)
                            {
                                upperLimit = daysUpperLimit.ToString();
                            }
                            else
                            {
                                upperLimit = dateUpperLimit.ToString("dd.MM.yyyy", new CultureInfo("de-DE"));
                            }
                        }

                        dict.Add("upper-limit", upperLimit);
                        dict.Add("lower-limit", lowerLimit);


                    }
                }


                Field ret = (Field)field.Clone();

                // A row index is added only for cells, that is, fields whose grandparent is a
                // Table, so the normalizer can address the right row.
                if (tableName.Length > 0 && field.ParentNode != null && field.ParentNode.ParentNode != null)
                {
                    if (field.ParentNode.ParentNode is Table)
                    {
                        dict.Add("rowindex", GetRowIndex(field));
                    }
                }

                // An empty value is not normalized. Its zone and sources are cleared, and its
                // state depends only on whether the column is NotNull (SuccessMandatory) or
                // optional (Success).
                if (field.Value.Length == 0)
                {
                    field.Zone = Rectangle.Empty;
                    field.Sources.Clear();
                    if (Common != null && Common.NotNull == true)
                        field.State = DataState.SuccessMandatory;
                    else
                        field.State = DataState.Success;


                    if (this.ListFieldListe.ContainsKey(ret.Name))
                    {
                        this.setHeaderWithListfield(field);
                    }
                }
                else
                {
                    // Presetting Success on the clone means a normalizer that does not set a state
                    // leaves the field successful.
                    ret.State = DataState.Success;                    

                    // List fields are formatted with the country code instead of being normalized,
                    // and nothing is copied back from ret.
                    if (this.ListFieldListe.ContainsKey(ret.Name))
                    {
                        this.formatListfield(field, st);
                        this.setHeaderWithListfield(field);
                    }
                    else
                    {           
                            if (ProjectManager.Instance.BobValidationNormalizer != null)
                                ProjectManager.Instance.BobValidationNormalizer.Transform(ret, tableName, NormActionPoint.Display, dict);

                        field.Value = ret.Value;
                        field.State = ret.State;

                        // The four result annotations from any earlier run are removed before
                        // fresh copies from ret are added, so stale sum, difference, limit or
                        // equation results do not survive a new value.
                        if (field.Annotations["limitReached"] != null)
                            field.Annotations.Remove(field.Annotations["limitReached"]);

                        if (field.Annotations["columnSum"] != null)
                            field.Annotations.Remove(field.Annotations["columnSum"]);

                        if (field.Annotations["columnDiff"] != null)
                            field.Annotations.Remove(field.Annotations["columnDiff"]);

                        if (field.Annotations["EquationFail"] != null)
                            field.Annotations.Remove(field.Annotations["EquationFail"]);


                        if (ret.Annotations["limitReached"] != null)
                            field.Annotations.Add((Annotation)((DataNode)ret.Annotations["limitReached"]).Clone());

                        if (ret.Annotations["columnSum"] != null)
                            field.Annotations.Add((Annotation)((DataNode)ret.Annotations["columnSum"]).Clone());

                        if (ret.Annotations["columnDiff"] != null)
                            field.Annotations.Add((Annotation)((DataNode)ret.Annotations["columnDiff"]).Clone());

                        if (ret.Annotations["EquationFail"] != null)
                            field.Annotations.Add((Annotation)((DataNode)ret.Annotations["EquationFail"]).Clone());

                    }
                }

                // Clears a stored check result for this field. itemPos is 0 for header fields and
                // the 1-based row number for row fields.
                if ((CheckResult != null) && (document != null))
                {
                    int itemPos = 0;
                    if (field.ParentNode is TableRow)
                    {
                        itemPos = ((Table)field.ParentNode.ParentNode).Rows.IndexOf(field.ParentNode) + 1;
                    }
                    if (document.RemoveCheckResult((Field)field, itemPos+1))
                    {
                        this.CustomHelper.ClearError(field);
                    }
                }

                // The final state decides the displayed error: Success clears it, and any other
                // state shows a status text chosen from the table/field key, the state and the
                // normalized clone.
                if (field.State == DataState.Success)
                {
                    this.CustomHelper.ClearError(field);
                }
                else
                {
                    String statusText = getStatusText(tableName + field.Name, field.State, ret);
                    this.CustomHelper.SetError(field, statusText);
                }

                // The sign-flag and confirmation handling below runs only for changes made while
                // the field is active. Nested refresh calls switch isFieldActivated off, so they
                // skip this block.
                if (isFieldActivated)
                {
                    fieldChangedField = field;
                    fieldChanged = true;
                    if (field.Name == "InvoiceCreditMemo")
                    {
                        // signflagChanged brackets the SignFlagMimik call and is cleared
                        // afterwards, together with fieldChanged.
                        signflagChanged = true;
                        SignFlagMimik(field, tableName);
                        signflagChanged = false;
                        fieldChanged = false;
                    }
                    if (field.Name == "ItemSignFlag")
                    {
                        TableRow row = (TableRow)field.ParentNode;
                        // Changing an item's sign flag reapplies the sign to the same row's
                        // ItemAmount in import mode.
                        this.ItemAmountflag(row.Fields["ItemAmount"], "", SignFlagMode.import);
                        fieldChanged = signflagChanged;
                    }

                    // A change by the active field revokes the extraction confirmation and stores
                    // that as the field's confirmed value.
                    if (xFld != null && fieldChanged)
                    {
                        xFld.IsConfirmed = false;
                        this.setConfirmedValue(field, xFld.IsConfirmed.ToString());
                    }
                }

                BaseFieldChanged(field, ref handled);
            }
            else
            {
                base.FieldChanged(field, ref handled);
            }



            // Refresh keys have the form Table!Field for columns and the bare name for header
            // fields.
            if (tableName.Length > 0)
            {
                tableName = tableName + "!";
            }
            bool multF = false;
            // For a changed table, every key that starts with the table name plus "!" is
            // processed. Otherwise only the exact key is used, and the loop returns after its
            // first pass.
            if ((field is Table))
                foreach (string key in this.RefreshOtherField.Keys)
                {
                    if (key.StartsWith(field.Name + "!"))
                        multF = true;
                }

            string RefreshOtherFieldKey = tableName + field.Name;
            if (this.RefreshOtherField.ContainsKey(RefreshOtherFieldKey) | multF)
            {
                foreach (string key in this.RefreshOtherField.Keys)
                {
                    if (multF)
                    {
                        if (!key.StartsWith(field.Name + "!"))
                            continue;
                        RefreshOtherFieldKey = key;
                    }

                    for (int i = 0; i < this.RefreshOtherField[RefreshOtherFieldKey].Count; i++)
                    {
                        // Nested calls run with ScriptingUpdate set, so they skip refreshing their
                        // own dependants; this keeps refresh chains one level deep and stops
                        // cycles from recursing.
                        if (!ScriptingUpdate)
                        {
                            IField rField = GetRefreshField(this.RefreshOtherField[RefreshOtherFieldKey][i], field.ParentDocument, GetRowIndex(field));
                            if (rField != null)
                            {
                                // isFieldActivated is saved and switched off so the nested
                                // FieldChanged skips the sign-flag and confirmation logic, then it
                                // is restored afterwards.
                                var old_isFieldActivated = isFieldActivated;
                                isFieldActivated = false;
                                ScriptingUpdate = true;
                                FieldChanged(rField, ref handled);
                                // The business field's checksum rule error follows the refreshed
                                // field: SuccessMandatory sets it, and any other state clears it.
                                var f = ((Lorvidex.Data.CustomHelper)CustomHelper).GetBusinessField(rField);
                                if (f != null && f.ChecksumRuleField != null)
                                {
                                    if (rField.State == DataState.SuccessMandatory)
                                    {
                                        f.ChecksumRuleField.RuleError = true;
                                    }
                                    else
                                    {
                                        f.ChecksumRuleField.RuleError = false;
                                    }
                                }
                                var value = rField.Value;
                                rField.Value = string.Empty;
                                rField.Value = value;
                                ScriptingUpdate = false;
                                isFieldActivated = old_isFieldActivated;
                            }
                        }
                    }
                    // A non-table change has handled its single key and stops here; a table change
                    // continues with the next key.
                    if (!multF)
                        return;
                }
            }
        }
        /// <summary>
        /// the events can be catched to execute actions if the operator deactivates a specific field
        /// </summary>		

        public override void FieldDeactivated(IField field, bool belravel, ref bool handled)
        {
            // In legacy mode the base handler does all the work and the flags below are not reset
            // here.
            InvoiceDocumentTypeStrategy strat = descr.Project.OutputChannels[0].Strategy as InvoiceDocumentTypeStrategy;
            if (strat != null && strat.MigrationHints == "legacy")
            {
                base.FieldDeactivated(field, belravel, ref handled);
                return;
            }

            // Without configuration the list and sign-flag handling is skipped, but fieldChanged
            // and isFieldActivated are still reset.
            if (conf != null)
            {
                try
                {
                    trace.WriteFinest(string.Format("IN: onFieldDeactivated. Name:{0} Value:{1} BELRAVEL-Flag:{2}", field.Name, field.Value, belravel));

                    string st = null;
                    string TableName = this.GetTableName(field);
              
                    if (field.ParentDocument != null)
                    {
                        Annotation annotation = ((Field)field.ParentDocument).Annotations["CountryLegal"];
                        if (annotation != null)
                        {
                            st = ((DataNode)annotation).Value;
                        }
                    }

                    // A list field gets its header updated only when formatListfield reports
                    // success.
                    if (this.ListFieldListe.ContainsKey(field.Name))
                    {

                        if (this.formatListfield(field, st))
                        {
                            this.setHeaderWithListfield(field);
                        }
                    }
                    else
                    {
                        // Fields other than list fields are passed to SignFlagMimik. Fields
                        // registered in ListFieldListeR also get the first item of their list
                        // applied.
                        this.SignFlagMimik(field, TableName);

                        if (this.ListFieldListeR.ContainsKey(field.Name))
                        {
                            this.setFirstItemOfListfield(field);
                        }
                    }
                    trace.WriteFinest(string.Format("OUT: onFieldDeactivated. Name:{0} Value:{1} Handled-Flag:{2}", field.Name, field.Value, (field.State == DataState.SuccessMandatory) ? true : false));
                }
                catch (Exception e)
                {
                    // The exception is logged and swallowed, so the flag reset below still runs
                    // and the operator is not interrupted.
                    trace.WriteError(string.Format("ERROR: onFieldDeactivated. Name:{0} Value:{1} Handled-Flag:{2}\n{3}", field.Name, field.Value, (field.State == DataState.SuccessMandatory) ? true : false,e.ToString()));

                }
            }
            // Clearing both flags ensures the next FieldChanged is not treated as part of this
            // activation.
            fieldChanged = false;
            isFieldActivated = false;
        }


        /// <summary>
        /// Export events end here at once. Import events only flag visible fields that are not
        /// successful. Other events normalize non-empty, non-list values and show errors. These
        /// early returns also skip the dependant refresh at the end.
        /// </summary>
        protected override void formatField(IField field, String step, String parseCultList, BaseIcValidation.EventType type)
        {
            InvoiceDocumentTypeStrategy strat = descr.Project.OutputChannels[0].Strategy as InvoiceDocumentTypeStrategy;
            if (strat == null || strat.MigrationHints != "legacy")
            {
                PresentationProperties presentation = this.GetPresentationProperties(field.Name);
                
                if (type == EventType.export)
                {
                    return;
                }

                if (type == EventType.import)
                {
                    if (field.State != DataState.Success)
                    {
                        if (presentation != null && presentation.Visible == true)
                        {
                            // On import the error is marked with empty text, so only the error
                            // state appears, without a message.
                            CustomHelper.SetError(field, "");
                        }
                    }
                    return;
                }

                string tableName = this.GetTableName(field);
                AutomationProperties Automation = this.GetAutomationProperties(tableName + field.Name);
                CommonProperties Common = this.GetCommonProperties(tableName + field.Name);
                DalmeVia.Common.IProjectManager iProjectManager = ProjectManager.Instance;


                ListDictionary dict = new ListDictionary();

                dict.Add("step", step);
                foreach (var kvp in dbTransformTables)
                {
                    dict.Add(kvp.Key.ToLower(), kvp.Value);
                }

                dict.Add("formatCult", this.displayCi);

                dict.Add("document", field.ParentDocument);

                String format = "";
                // Date limits are supplied only when the table/field key's normalizer format type
                // is "Date" and its practice is an InvoiceDatePractice.
                if (getNormFormatType(tableName + field.Name) == "Date")
                {
                    var dp = Automation.Practice as InvoiceDatePractice;
                    if (dp != null)
                    {

                        if (IsFieldExtCustDI(tableName + field.Name))
                        {
                            lowerLimit = DateFieldLimitsDI(tableName + field.Name, "lower-limit");
                            upperLimit = DateFieldLimitsDI(tableName + field.Name, "upper-limit");
                        }
                        else
                        {
                            if (dp.LowerRelative)
                            {
                                lowerLimit = dp.DaysLowerLimit.ToString();
                            }
                            else
                            {
                                lowerLimit = dp.DateLowerLimit.ToString("dd.MM.yyyy", new CultureInfo("de-DE"));
                            }
                            if (dp.UpperRelative)
                            {
                                upperLimit = dp.DaysUpperLimit.ToString();
                            }
                            else
                            {
                                upperLimit = dp.DateUpperLimit.ToString("dd.MM.yyyy", new CultureInfo("de-DE"));
                            }
                        }

                        dict.Add("upper-limit", upperLimit);
                        dict.Add("lower-limit", lowerLimit);
                    }
                }
                else
                {
                    format = "";
                }
                if (format.Length > 0)
                {
                    dict.Add("format", format);
                }
                if (parseCultList != null)
                {
                    dict.Add("parseCultList", parseCultList);
                }

                // groupError defaults to "false". It is read when the status text is built, where
                // "true" selects the Erroneous message instead of the SuccessMandatory one.
                if (field.Annotations["groupError"] == null)
                {
                    field.Annotations.Add(new Annotation(field.OwnerDataPool, "groupError", "false"));
                }

                // ret starts as the field itself, so for list controls and empty values the status
                // text is built from the unnormalized field.
                Field ret = (Field)field;

                if (presentation == null || presentation.ControlType != ControlType.List)
                {
                    if (field.Value.Length == 0)
                    {
                        if (Common != null && Common.NotNull == true)
                            field.State = DataState.SuccessMandatory;
                        else
                            field.State = DataState.Success;
                    }
                    else
                    {

                        // The extraction confirmation is mirrored into the field as a lower-case
                        // "true" or "false".
                        if (xFld != null)
                        {
                            this.setConfirmedValue(field, xFld.IsConfirmed.ToString().ToLower());
                        }

                        // Changed events and confirmed values start as Success. The normalizer's
                        // clone inherits that state, which is then copied back at the end.
                        if(type == EventType.changed || getOrInitConfirmedValue(field) == "true")
                        {
                            field.State = DataState.Success;
                        }

                        //try to normalize the field via normalizinglib if there is a rule connected

                        if (type != EventType.import)
                        {
                            ret = (Field)((DataNode)field).Clone();

                            if (tableName.Length > 0 && field.ParentNode != null && field.ParentNode.ParentNode != null)
                            {
                                if (field.ParentNode.ParentNode is Table)
                                {
                                    dict.Add("rowindex", GetRowIndex(field));
                                }
                            }

                            if (iProjectManager.BobValidationNormalizer != null)
                                iProjectManager.BobValidationNormalizer.Transform(ret, tableName, NormActionPoint.Display, dict);

                            field.State = ret.State;

                            field.Value = ret.Value;
                        }
                    }
                }
                // A visible field that is still not successful loses its confirmation and gets an
                // error text.
                if (field.State != DataState.Success && presentation != null && presentation.Visible == true)
                {
                    if (xFld != null)
                    {
                        xFld.IsConfirmed = false;
                    }
                    setConfirmedValue(field, false.ToString().ToLower());

                    String statusText = getStatusText(tableName + field.Name, bool.Parse(((DataNode)field.Annotations["groupError"]).Value) ? DataState.Erroneous : DataState.SuccessMandatory, ret);
                    CustomHelper.SetError(field, statusText);


                }
            }
            else
            {
                base.formatField(field, step, parseCultList, type);
            }

            // Dependants are keyed by the bare field name here, not Table!Field, and each one is
            // formatted with the same step, cultures and event type.
            if (RefreshOtherField.ContainsKey(((DataNode)field).Name))
            {
                for (int i = 0; i < this.RefreshOtherField[((DataNode)field).Name].Count; i++)
                {
                    IField rField = GetRefreshField(this.RefreshOtherField[((DataNode)field).Name][i], field.ParentDocument, GetRowIndex(field));
                    if (rField != null)
                        formatField(rField, step, parseCultList, type);
                }
            }
        }




        /// <summary>
        /// Finds a refresh target by name. It first looks for a document-level field, then for the
        /// first top-level node whose name prefixes the requested name. For a table with a row
        /// index it takes the suffix from that row: "ItemsAmount" with table "Items" and row 1
        /// gives Rows[1].Fields["Amount"].
        /// </summary>
        IField GetRefreshField(String refreshFieldName, Document doc, int rowindex)
        {
            IField rField = ((Field)doc).Fields[refreshFieldName];

            if (rField == null)
            {
                for (var i = 0; i < ((Field)doc).Fields.Count; i++)
                {
                    var treeNode = ((Field)doc).Fields[i];
                    if (refreshFieldName.StartsWith(treeNode.Name))
                    {
                        if (rowindex < 0 || !(treeNode is Table))
                        {
                            rField = treeNode.Fields[refreshFieldName];
                            if (rField != null)
                                break;

                            // Replace removes every occurrence of the node name, not only the
                            // leading prefix.
                            String fieldNameWOPrefix = refreshFieldName.Replace(treeNode.Name, "");
                            rField = treeNode.Fields[fieldNameWOPrefix];
                            break;
                        }
                        rField = ((Table)treeNode).Rows[rowindex].Fields[refreshFieldName.Substring(treeNode.Name.Length)];
                    }
                }
            }

            return rField;
        }
    }

}
