/*
 * Defines a table extraction function: it describes a table by its column parameters, builds
 * ZENRATOR operators for those columns, learns from corrected tables and produces tables on new
 * documents. Init builds the column descriptions, caches them in the columns field and registers a
 * table operator, a voting operator, and normalization, cut, ACT and date-endian operators. Learn
 * and WorkDocument pass these shared operators to static versions of themselves. WorkDocument
 * collects up to four candidate tables (geometric, categorical and classification from the table
 * operator, plus DSE extraction) and normalizes each cell through NormResInternal.
 * ZENRATOR_Table_Op.Vote then picks the result, and classification columns are filled in per row
 * from that row's fulltext. A column change must run Init again, because Init clears and rebuilds
 * both the cached columns and the operators.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using ContSelfAdapt;
using ZENRATOR.Table;
using DrabeTix.Act.Core;
using DrabeTix.Act.Engine;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Extraction.Result;
using DrabeTix.SnapMatch.Core;
using DrabeTix.SnapMatch.Engine;
using DrabeTix.USE;
using IXRARIX.Base;
using DalmeVia.Common;
using Rectangle = System.Drawing.Rectangle;
using Source = DrabeTix.Data.Xml.Source;
using Table = DrabeTix.Data.Xml.Table;

namespace Bob
{
    [Serializable]
    public class TableFunction : BobFunction
    {
        /// <summary>
        /// Supplies the columns instead of ColumnParams. When it is set, GetColumns calls it and
        /// GetColumnsWithStringReplacement returns no columns.
        /// </summary>
        public delegate ColumnInfo[] GetColumnsDelegate();
        /// <summary>
        /// Hook that receives the DSE extraction table before cells of unknown columns are removed.
        /// The default FilterDSEResult returns its input unchanged.
        /// </summary>
        public delegate BobTableResult CbFilterDSEResult(BobTableResult resultDSE);
        /// <summary>
        /// Set only by the constructor that takes a GetColumnsDelegate.
        /// </summary>
        protected TableFunction.GetColumnsDelegate dlgColumns;
        /// <summary>
        /// Cached column descriptions. Null means GetColumns rebuilds them on the next call, and
        /// Clear sets it back to null.
        /// </summary>
        protected ColumnInfo[] columns;
        /// <summary>
        /// Created in Init only when feedback is on or some column uses intelligent normalization,
        /// and only if at least one learnable column exists. Otherwise it stays null.
        /// </summary>
        protected ZENRATOR_Table_Op operatorHandle;
        /// <summary>
        /// Created in Init only when TableParams.UseFeedback is set. WorkDocument skips voting-id
        /// lookup when it is null.
        /// </summary>
        private ZENRATOR_TableVoting_Op votingHandle;
        /// <summary>
        /// Created in Init only when some column parameter has the Date type. It is shared by every
        /// date column of the table.
        /// </summary>
        private ZENRATOR_DateEndian_Op dateEndianOp;
        /// <summary>
        /// Stored as the model-id annotation on every row that comes from DSE extraction.
        /// </summary>
        protected const string DSEModelAnnotation = "DSE";
        protected ITrace trace = TraceManager.GetTracer(MethodBase.GetCurrentMethod().DeclaringType);
        
		#region Constructors
        /// <summary>
        /// Leaves ColumnParams, the columns cache and every operator unset, because Init is not run
        /// here.
        /// </summary>
        public TableFunction()
        {
            
        }
        /// <summary>
        /// Table parameters without columns. It passes bccInit false, so no subfields are
        /// initialized.
        /// </summary>
        public TableFunction(NormFieldManager nfm, string name, TableParams parameters)
            : this(nfm, name, parameters, new TableItemParams[0], false){}

        /// <summary>
        /// Columns with default TableParams, and bccInit false.
        /// </summary>
        public TableFunction(NormFieldManager nfm, string name, TableItemParams[] columnParams)
            : this(nfm, name, new TableParams(), columnParams, false) { }

        /// <summary>
        /// The only public overload that passes bccInit true, so subfields for the ItemQualifier
        /// columns are initialized after Init.
        /// </summary>
        public TableFunction(NormFieldManager nfm, string name, TableParams parameters, TableItemParams[] columnParams)
            : this(nfm, name, parameters, columnParams, true) { }

        private TableFunction(NormFieldManager nfm, string name, TableParams parameters, TableItemParams[] columnParams, bool bccInit)
            : base(name, parameters)
        {
            trace = TraceManager.GetTracer(MethodBase.GetCurrentMethod().DeclaringType);
            // Must be assigned before Init, because Init reads ColumnParams for normalization
            // rules, operators and the date-endian check.
            ColumnParams = columnParams;

            Init(nfm);

            // InitSubfields receives only the names of ItemQualifier (classification) columns. For
            // example, columns Qty (Amount) and Cat (ItemQualifier) pass just "Cat".
            if (bccInit)
            {
                InitSubfields(ColumnParams.Where(x => x.Type == ZENRATOR.Table.TableItemType.ItemQualifier).Select(x => x.ColumnName).ToArray());
            }
        }

        /// <summary>
        /// Builds the function from a data source field. Cast&lt;TableItemParams&gt; throws
        /// InvalidCastException if any entry in columnParams is a different BobParams type.
        /// </summary>
        public TableFunction(NormFieldManager nfm, DataSourceField dataSourceField, AutomationProperties ap, CommonProperties cp, PresentationProperties pp, BobParams[] columnParams)
            : base(nfm, dataSourceField, ap, cp, pp)
        {
            ColumnParams = columnParams.Cast<TableItemParams>().ToArray();
            
            // Init and every later method cast BobFunctionParams to TableParams and read its
            // flags, so a default instance is supplied when the base left it null.
            if (BobFunctionParams == null)
            {
                BobFunctionParams = new TableParams();
            }

            Init(nfm);
        }

        /// <summary>
        /// Columns come from the delegate, and ColumnParams stays null. The Init steps that read
        /// ColumnParams all tolerate null: CreateNormRules returns, ColumnUsesZENRATOR yields
        /// false, the date check is guarded, and string replacement is skipped because dlgColumns
        /// is set.
        /// </summary>
        public TableFunction(NormFieldManager nfm, string name, TableFunction.GetColumnsDelegate columns, TableParams parameters)
            : base(name, parameters)
        {
            dlgColumns = columns;
            Init(nfm);
        }

        #endregion

        /// <summary>
        /// Declares TableParams as the parameter type and BobTableResult as the result type for the
        /// base class.
        /// </summary>
        protected override void DefineTypes()
        {
            Parameters = typeof(TableParams);
            ResultType = typeof(BobTableResult);
        }

        /// <summary>
        /// Tables are shown as a grid control named "Table".
        /// </summary>
        protected override void DefineUI()
        {
            PresentationProperties.ControlType = ControlType.GRIDCONTROL;
            DisplayName = "Table";
        }

        /// <summary>
        /// A list of the description of each column in this function.
        /// </summary>
        [XmlIgnore]
        public TableItemParams[] ColumnParams
        {
            get;
            // Only the constructors and AddColumn replace the array. AddColumn replaces it with a
            // longer copy rather than changing it in place.
            private set;
        }

        /// <summary>
        /// Rebuilds every ZENRATOR operator from the current columns. Clear runs first so operators from
        /// an earlier Init are not registered twice. AddColumn relies on this to pick up a new
        /// column.
        /// </summary>
        private void Init(NormFieldManager nfm)
        {
            Clear();

            if (nfm != null)
            {
                // Normalization rules are installed only when a NormFieldManager is given.
                // Operators below are still built without one.
                CreateNormRules(nfm);
            }

            TableParams tableParams = (TableParams)BobFunctionParams;
            // The table operator serves both feedback learning and intelligent normalization, so
            // either condition creates it.
            if (tableParams.UseFeedback || ColumnUsesZENRATOR())
            {
                // Learnable columns exclude ItemQualifier columns and, when CreateItemText is on,
                // the generated item-text column.
                var learnedColumnNames = GetLearnableColumns().Select(x => x.Name).ToArray();
                if (learnedColumnNames.Any())
                {
                    var engineParams = new ZENRATOR.Table.TableParams();
                    if (tableParams.AlsoLayoutIndependent)
                    {
                        // Adds the Global algorithm flag to the engine's default algorithm instead
                        // of replacing it.
                        engineParams.Algorithm |= ZENRATOR.Table.TableParams.AlgorithmEnum.Global;
                    }

                    // The operator instance is keyed by the function name and the first learnable
                    // column name.
                    operatorHandle = new ZENRATOR_Table_Op(Name, learnedColumnNames[0], engineParams);

                    RegisterZENRATORInstance(operatorHandle);
                }
            }

            if (tableParams.UseFeedback)
            {
                votingHandle = new ZENRATOR_TableVoting_Op(Name);
                RegisterZENRATORInstance(votingHandle);
            }

            // Clear set the cache to null, so this call rebuilds the column descriptions that the
            // loops below attach operators to.
            var columns = GetColumns();

            // Only columns configured for StringReplacement get a normalization operator.
            // NormResInternal later uses it instead of the field rules.
            foreach (ColumnInfo column in GetColumnsWithStringReplacement(columns))
            {
                string normalizationName = TranslateToNormalizationName(this.Name, column.Name);

                var nfo = new ZENRATOR_Normalization_Op(Name, column.Name, normalizationName);
                RegisterZENRATORInstance(nfo);
                column.NormalizationOperator = nfo;
            }

            // Each learnable column gets its own cut operator. ExpandCells trains it and
            // WorkDocument loads its model through LoadCutModel.
            foreach (ColumnInfo column in GetLearnableColumns())
            {
                ZENRATOR_Cut_Op cutOperator = new ZENRATOR_Cut_Op(TranslateToCutInstanceName(column.Name));
                RegisterZENRATORInstance(cutOperator);
                column.CutOperator = cutOperator;
            }

            // Each ItemQualifier column gets an ACT classifier, used by LearnClassificationColumns
            // and WorkClassificationColumns.
            foreach (ColumnInfo column in GetClassificationColumns(columns))
            {
                string actInstanceName = TranslateToActInstanceName(column.Name);

                ZENRATOR_ACT_Op actOperator = new ZENRATOR_ACT_Op(column.Name, actInstanceName);
                RegisterZENRATORInstance(actOperator);
                column.ActOperator = actOperator;
            }

            if (ColumnParams != null)
            {
                if (ColumnParams.Any(x => x.Type == ZENRATOR.Table.TableItemType.Date))
                {
                    // All date columns share one operator registered under the fixed name
                    // "dateendian".
                    this.dateEndianOp = new ZENRATOR_DateEndian_Op("dateendian");
                    this.RegisterZENRATORInstance(this.dateEndianOp);
                }
            }
        }

        /// <summary>
        /// For function "Items" and column "Qty", this gives "act_Items_Qty".
        /// </summary>
        private string TranslateToActInstanceName(string columnName)
        {
            return string.Format("act_{0}_{1}", Name, columnName);
        }

        /// <summary>
        /// For function "Items" and column "Qty", this gives "cut_Items_Qty".
        /// </summary>
        private string TranslateToCutInstanceName(string columnName)
        {
            return string.Format("cut_{0}_{1}", Name, columnName);
        }

        /// <summary>
        /// For function "Items" and column "Qty", this gives "norm_Items_Qty".
        /// </summary>
        private static string TranslateToNormalizationName(string functionName, string columnName)
        {
            return "norm_" + functionName + "_" + columnName;
        }

        /// <summary>
        /// Resets the cache and operator references and empties the list of registered ZENRATOR
        /// instances. ColumnParams and Fields are kept, so Init can rebuild from them.
        /// </summary>
        private void Clear()
        {
            columns = null;
            operatorHandle = null;
            votingHandle = null;
            this.dateEndianOp = null;
            this.zenratorInstances.Clear();
        }

        /// <summary>
        /// Adds one column per custom operator, named "Custom_" plus the operator name. Each
        /// AddColumn runs Init again, so three custom operators cause three rebuilds.
        /// </summary>
        public override void Configure(NormFieldManager nfm, scenario_operator parameters)
        {
            if (parameters.custom_operator_set != null)
            {
                foreach (custom_operator o in parameters.custom_operator_set)
                {
                    var column = new TableItemParams("Custom_" + o.operator_name)
                                     {
                                         Type = TranslateTableItemType(o.operator_type)
                                     };

                    AddColumn(nfm, column);
                }
            }
        }

        /// <summary>
        /// Matching is exact and case-sensitive. Both "class" and "itemqualifier" map to
        /// ItemQualifier, and any other string, including null, throws.
        /// </summary>
        private ZENRATOR.Table.TableItemType TranslateTableItemType(string str)
        {
            if (str == "string")
            {
                return ZENRATOR.Table.TableItemType.Generic;
            }
            else if (str == "decimal")
            {
                return ZENRATOR.Table.TableItemType.Decimal;
            }
            else if (str == "amount")
            {
                return ZENRATOR.Table.TableItemType.Amount;
            }
            else if (str == "date")
            {
                return ZENRATOR.Table.TableItemType.Date;
            }
            else if (str == "class")
            {
                return ZENRATOR.Table.TableItemType.ItemQualifier;
            }
            else if (str == "unit")
            {
                return ZENRATOR.Table.TableItemType.Unit;
            }
            else if (str == "description")
            {
                return ZENRATOR.Table.TableItemType.Description;
            }
            else if (str == "itemqualifier")
            {
                return ZENRATOR.Table.TableItemType.ItemQualifier;
            }
            else
            {
                throw new ArgumentOutOfRangeException("unknown table item type: " + str);
            }
        }

        /// <summary>
        /// Appends a column to the parameters, creates a matching data source field and output
        /// field, then rebuilds the operators. ColumnParams must be non-null and dataSourceField
        /// must be a DataSourceGroup, or the first steps throw.
        /// </summary>
        public void AddColumn(NormFieldManager nfm, TableItemParams newCol)
        {
            var cols = ColumnParams.ToList();
            cols.Add(newCol);
            ColumnParams = cols.ToArray();

            // The field id is "ID" followed by a 32-digit hex GUID, so each added column gets a
            // distinct id.
            var field = new DataSourceField("ID" + Guid.NewGuid().ToString("N"), newCol.ColumnName, null);
            ((DataSourceGroup)dataSourceField).Fields.Add(field);

            var outputField = new OutputField(field)
            {
                PresentationProperties = new PresentationProperties(),
                AutomationProperties = new AutomationProperties(),
                CommonProperties = new CommonProperties()
            };
            Fields.Add(outputField);

            // Init runs after the output field is added, so TryResortColumns in the rebuilt
            // GetColumns can see the new field.
            Init(nfm);

            // Only Amount, Date and Decimal columns get a specific data type. Other types keep the
            // field's default.
            switch (newCol.Type)
            {
                case ZENRATOR.Table.TableItemType.Amount:
                    field.DataType = DataType.Number;
                    break;

                case ZENRATOR.Table.TableItemType.Date:
                    field.DataType = DataType.Date;
                    break;

                case ZENRATOR.Table.TableItemType.Decimal:
                    field.DataType = DataType.Decimal;
                    break;
            }
        }

        /// <summary>
        /// Builds the result against the current column descriptions, which may have been re-sorted
        /// by tab order.
        /// </summary>
        public override BobResult ReadCloudResult(SerializationResult result)
        {
            TableSerializationResult res = (TableSerializationResult)result;
            ZENRATOR.Table.ColumnDescription[] cols = GetColumns();
            return new BobTableResult(res, cols);
        }

        /// <summary>
        /// Rejects a table whose Subfields property yields no names.
        /// </summary>
        public override void CheckFunction()
        {
            if (Subfields.Length == 0)
            {
                throw new Exception("Please define at least one column");
            }
        }

        public override bool CanHaveCustomSubfield
        {
            get { return true; }
        }

        /// <summary>
        /// Names come from ColumnParams (plus item text) while the data source group has no fields
        /// yet, and from the group's field names once it has some. Without TableParams or a
        /// DataSourceGroup the list is empty.
        /// </summary>
        public override string[] Subfields
        {
            get
            {
                TableParams parameters = (TableParams)BobFunctionParams;
                if (parameters != null && dataSourceField is DataSourceGroup)
                {
                    List<string> result = new List<string>();

                    if (((DataSourceGroup)dataSourceField).Fields.Count == 0 && ColumnParams != null && ColumnParams.Length > 0)
                    {
                        foreach (TableItemParams param in ColumnParams)
                        {
                            result.Add(param.ColumnName);
                        }

                        // For example, columns Qty and Price with CreateItemText on give Qty,
                        // Price and the item-text name. The name is not added twice if it is
                        // already a column.
                        if (parameters.CreateItemText && !result.Contains(BobInvoiceCloudResult.Itemname_Text))
                        {
                            result.Add(BobInvoiceCloudResult.Itemname_Text);
                        }
                    }
                    else
                    {
                        foreach (var dField in ((DataSourceGroup)dataSourceField).Fields)
                        {
                            result.Add(dField.Name);
                        }
                    }

                    return result.ToArray();
                }
                else
                {
                    return new string[0];
                }
            }
        }

        /// <summary>
        /// Builds the descriptions once, from the delegate when present or else from ColumnParams.
        /// Later calls reuse the cache.
        /// </summary>
        protected virtual ColumnInfo[] GetColumns()
        {
            if (this.columns == null)
            {
                if (dlgColumns != null)
                {
                    this.columns = dlgColumns();
                }
                else
                {
                    this.columns = GetColumnDescriptions();
                }
            }
            // Re-sorting runs on every call, cached or not, so tab orders set on output fields
            // later are still picked up.
            this.columns = TryResortColumns(this.columns);

            return this.columns;
        }

        private ColumnInfo[] GetLearnableColumns()
        {
            var tableParams = (TableParams)BobFunctionParams;
            var colInfos = GetLearnableColumns(GetColumns(), tableParams);
            return colInfos;
        }

        /// <summary>
        /// Adapts ColumnInfo arrays to the ColumnDescription overload. The cast back succeeds
        /// because only filtering happens in between.
        /// </summary>
        private static ColumnInfo[] GetLearnableColumns(IEnumerable<ColumnInfo> columns, TableParams parameters)
        {
            var cds = GetLearnableColumns(columns.Cast<ZENRATOR.Table.ColumnDescription>(), parameters);
            var result = cds.Cast<ColumnInfo>().ToArray();
            return result;
        }

        private static ZENRATOR.Table.ColumnDescription[] GetLearnableColumns(IEnumerable<ZENRATOR.Table.ColumnDescription> columns, TableParams parameters)
        {
            // Classification columns are learned by ACT operators, not by the table operator, so
            // they are removed here.
            columns = columns.Where(x => x.Type != ZENRATOR.Table.TableItemType.ItemQualifier).ToArray();

            if (parameters != null && parameters.CreateItemText)
            {
                // The item-text column is generated by CreateItemText rather than learned, so it
                // is left out when that option is on.
                columns = columns.Where(x => x.Name != BobInvoiceCloudResult.Itemname_Text);
            }

            return columns.ToArray();
        }

        /// <summary>
        /// Selects the ItemQualifier columns, which are the ones given ACT operators.
        /// </summary>
        private ColumnInfo[] GetClassificationColumns(ColumnInfo[] columns)
        {
            var results = columns.Where(x => x.Type == ZENRATOR.Table.TableItemType.ItemQualifier).ToArray();
            return results;
        }

        /// <summary>
        /// Returns nothing for delegate-driven tables. Otherwise, Single throws if a
        /// StringReplacement column name matches no column description or more than one.
        /// </summary>
        private ColumnInfo[] GetColumnsWithStringReplacement(ColumnInfo[] columns)
        {
            List<ColumnInfo> result = new List<ColumnInfo>();
            if (dlgColumns == null)
            {
                ZENRATOR.Table.TableParams engineParams = new ZENRATOR.Table.TableParams();
                foreach (var tip in ColumnParams)
                {
                    if (tip.IntelligentNormalization == IntelligentNormalization.StringReplacement)
                    {
                        result.Add(columns.Single(x => x.Name == tip.ColumnName));
                    }
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// Only datapool Table fields convert. Any other field yields null.
        /// </summary>
        public override BobResult ConvertToBobResult(IField datapoolField)
        {
            if (datapoolField is Table)
            {
                return new BobTableResult((Table)datapoolField);
            }

            return null;
        }

        /// <summary>
        /// Collects this table's compact fields by table name and removes them from the caller's
        /// list, so later conversions of the same list no longer see them.
        /// </summary>
        public override BobResult ConvertToBobResult(List<CompactField> cfields)
        {
            var tableFields = cfields.Where(x => x is CompactTableField).Cast<CompactTableField>().Where(x => x.TableName == Name).ToArray();
            var res = new BobTableResult(tableFields, Name);

            foreach (var cf in tableFields)
            {
                cfields.Remove(cf);
            }

            return res;
        }

        /// <summary>
        /// Does nothing unless feedback is on. Otherwise it builds a fulltext container over the
        /// temp reader, runs table learning, then learns classification columns on the copies the
        /// static Learn hands back.
        /// </summary>
        public override void Learn(BobResult recResult, ZENRATOR_TempReaderExt tempReader, BobResult valResult, string layout, BobFieldRuleTransform fieldNormalizer)
        {
            ZENRATOR.Table.TableParams engineParams = new ZENRATOR.Table.TableParams();
            TableParams bobParams = (TableParams)BobFunctionParams;
            if (!bobParams.UseFeedback)
            {
                return;
            }

            BobTableResult recResultT = (BobTableResult)recResult;
            BobTableResult valResultT = (BobTableResult)valResult;
            var columns = GetColumns();
            var learnableColumns = GetLearnableColumns();
            var columnsWithStringReplacement = GetColumnsWithStringReplacement(columns);
            var pages = new FulltextContainerTempReader(tempReader, engineParams);

            BobTableResult recResultClassi, valResultClassi;
            // recResultClassi and valResultClassi are clones made before any other step, with
            // empty cells removed, and they feed only classification learning.
            Learn(this.Name, operatorHandle, votingHandle, this.dateEndianOp, recResultT, valResultT, columns, learnableColumns, columnsWithStringReplacement, pages, layout, bobParams, engineParams, out recResultClassi, out valResultClassi);

            var classificationColumns = GetClassificationColumns(columns);
            LearnClassificationColumns(recResultClassi, valResultClassi, classificationColumns, tempReader, engineParams);
        }

        /// <summary>
        /// Runs table-operator, voting, normalization and date-endian learning, all from one
        /// recognized/validated pair. The steps run in a fixed order: the results are split by
        /// engine, the cut operators are trained, lines are associated, and then each operator
        /// learns.
        /// </summary>
        public static void Learn(string functionName, ZENRATOR_Table_Op operatorHandle, ZENRATOR_TableVoting_Op votingHandle, ZENRATOR_DateEndian_Op dateEndianOp, BobTableResult recResultT, BobTableResult valResultT, ColumnInfo[] columns, ColumnInfo[] learnableColumns, ColumnInfo[] columnsWithStringReplacement, ZENRATOR.Table.FulltextContainer pages, string layout, TableParams bobParams, ZENRATOR.Table.TableParams engineParams, out BobTableResult recResultClassi, out BobTableResult valResultClassi)
        {
            recResultClassi = (BobTableResult)recResultT.Clone();
            valResultClassi = (BobTableResult)valResultT.Clone();

            BobTableResult recCategoric, recClassification, recOthers, tableRecOthersClassi;
            // Splits the recognized table by which engine produced each part: categorical,
            // classification and others, plus a table used for extraction learning pairs.
            ZENRATOR_Table_Op.SortOutEngineResults(recResultT, valResultT, learnableColumns.Select(x => x.Name).ToArray(), out recCategoric, out recClassification, out recOthers, out tableRecOthersClassi);

            recResultClassi.RemoveEmptyCells();
            valResultClassi.RemoveEmptyCells();

            // Trains the cut operators on the validated cells before line association.
            ExpandCells(valResultT, columns, pages, layout);

            TableLinePair[] associatedLinesCategorical;
            TableLinePair[] associatedLinesClassification;
            TableLinePair[] associatedLinesOthers;

            // Pairs validated lines with recognized lines separately for each of the three engine
            // results. The pairs drive both the table and the voting learning.
            ZENRATOR_Table_Op.AssociateLines(learnableColumns, valResultT, recCategoric, recClassification, recOthers, operatorHandle.EngineParams, out associatedLinesCategorical, out associatedLinesClassification, out associatedLinesOthers);

            operatorHandle.Learn(associatedLinesCategorical, associatedLinesClassification, associatedLinesOthers, pages, layout);

            if (bobParams.UseExtraction)
            {
                // Learn pairs are stored on the extraction table, so the voting learning below can
                // read them.
                tableRecOthersClassi.LearnPairs = TableWrapper.PrepareLearn(tableRecOthersClassi.ToTableLines(learnableColumns), valResultT.ToTableLines(learnableColumns), engineParams);
            }

            if (bobParams.UseFeedback)
            {
                // The null-conditional operator passes null pairs when there is no extraction
                // table or when extraction was not enabled.
                votingHandle.Learn(associatedLinesCategorical, associatedLinesClassification, associatedLinesOthers, tableRecOthersClassi?.LearnPairs, layout);
            }
            foreach (ColumnInfo column in columnsWithStringReplacement)
            {
                ZENRATOR_Normalization_Op nameReplacer = column.NormalizationOperator;

                // Normalization learns from categorical recognized cells against all validated
                // cells of the same column, with null cells dropped on both sides.
                var recCellsCategoric = recCategoric.GetCellsOfColumn(column.Name).Where(x => x != null).ToArray();
                var valCellsCategoric = valResultT.GetCellsOfColumn(column.Name).Where(x => x != null).ToArray();

                nameReplacer.Learn(recCellsCategoric, valCellsCategoric);
            }

            var dateColumns = columns.Where(x => x.Type == ZENRATOR.Table.TableItemType.Date).ToArray();

            // The date-endian operator learns separately from each engine result. LearnDateEndian
            // returns at once for a missing table or missing learn pairs.
            LearnDateEndian(dateEndianOp, dateColumns, recCategoric, valResultT, recCategoric?.LearnPairs, layout);
            LearnDateEndian(dateEndianOp, dateColumns, recClassification, valResultT, recClassification?.LearnPairs, layout);
            LearnDateEndian(dateEndianOp, dateColumns, recOthers, valResultT, recOthers?.LearnPairs, layout);
        }

        /// <summary>
        /// For each validated string cell with a page position, it trains that column's cut
        /// operator on the cell's page. Cells without a page (PageNumber below 0) are skipped.
        /// </summary>
        private static void ExpandCells(BobTableResult table, ColumnInfo[] columns, ZENRATOR.Table.FulltextContainer pages, string layout)
        {
            foreach (var item in table.Items)
            {
                for (var index = 0; index < item.Cells.Length; index++)
                {
                    var cell = item.Cells[index] as BobStringResult;
                    if (cell != null && cell.PageNumber >= 0)
                    {
                        // Single throws if a cell name matches no column, so every validated cell
                        // name must be a known column.
                        var column = columns.Single(x => x.Name == cell.Name);
                        if (column.CutOperator != null)
                        {
                            var page = pages.GetNthPage(cell.PageNumber);
                            column.CutOperator.Learn(cell, page, layout);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds one ACT learning example per classification column for each validated line that
        /// has a geometric match. The examples are applied only if the validated classes differ.
        /// </summary>
        private void LearnClassificationColumns(BobTableResult recRes, BobTableResult valRes, ColumnInfo[] classificationColumns, ZENRATOR_TempReaderExt tempReader, ZENRATOR.Table.TableParams engineParams)
        {
            if (classificationColumns.Any())
            {
                // Table: First create the learn pairs
                // Then we know which lines of the valResultT are accounted for.
                var learnExamples = new List<ItemQualifierLearnInput>();
                // Uses the cached columns field rather than a parameter, so GetColumns must
                // already have filled it.
                var lines = ZENRATOR_Table_Op.PrepareLearn(recRes, valRes, columns, engineParams);
                // Lines only added on the recognized side are skipped, because classification
                // needs a validated line.
                foreach (var linePair in lines.Where(x => x.Identical || x.IsSubst || x.IsDelete))
                {
                    var cellWithGeoVal = linePair.LineVal.Cells[0];
                    // The first cell of the validated line locates its row. A cell without a zone
                    // cannot be matched, so that line is skipped.
                    if (!cellWithGeoVal.Zone.IsEmpty)
                    {
                        // Counts rows until the first one containing the cell, which gives its
                        // index. With 5 rows and a match in the third, this gives 2, and no match
                        // gives 5.
                        var rowValIndex = valRes.Items.TakeWhile(x => !RowContainsCell(x, cellWithGeoVal, linePair.LineVal.PageNumber)).Count();
                        if (rowValIndex < valRes.Items.Length)
                        {
                            BobTableResult.BobTableRow rowRec = null;
                            if (linePair.LineRec != null)
                            {
                                // SingleOrDefault throws if the recognized line holds more than
                                // one cell of that column.
                                var cellWithGeoRec = linePair.LineRec.Cells.Where(x => x.ColumnDescription.Name == cellWithGeoVal.ColumnDescription.Name).SingleOrDefault();
                                if (cellWithGeoRec != null)
                                {
                                    // rowRec stays null when no recognized row contains the
                                    // matching cell. The example then has an empty recognized
                                    // class.
                                    rowRec = recRes.Items.Where(x => RowContainsCell(x, cellWithGeoRec, linePair.LineRec.PageNumber)).FirstOrDefault();
                                }
                            }

                            var fulltext = GetFulltextOfLine(tempReader, valRes, rowValIndex);
                            var examplesRow = LearnOneLineClassification(classificationColumns, valRes.Items[rowValIndex], rowRec, fulltext);
                            learnExamples.AddRange(examplesRow);
                        }
                    }
                }

                // Requires at least two distinct validated classes across all examples. If every
                // line is validated as "A", nothing is learned.
                if (learnExamples.Select(x => x.ClassVal).Distinct().ToArray().Length > 1)
                {
                    foreach (var learnExample in learnExamples)
                    {
                        learnExample.Learn();
                    }
                }
            }
        }

        /// <summary>
        /// Makes one example per classification column. The recognized class is empty when there is
        /// no row, no cell, an Error state or zero confidence, and the validated class is empty
        /// when its cell is missing.
        /// </summary>
        private List<ItemQualifierLearnInput> LearnOneLineClassification(ColumnInfo[] classificationColumns, BobTableResult.BobTableRow rowVal, BobTableResult.BobTableRow rowRec, ClassificationInput lineText)
        {
            List<ItemQualifierLearnInput> result = new List<ItemQualifierLearnInput>();
            foreach (ColumnInfo column in classificationColumns)
            {
                ZENRATOR_ACT_Op actOperator = column.ActOperator;

                // The cast throws if a cell of a classification column is not a BobStringResult.
                BobStringResult cellVal = (BobStringResult)rowVal.Cells.Where(x => x.Name == column.Name).FirstOrDefault();
                BobStringResult cellRec = (BobStringResult)(rowRec == null ? null : rowRec.Cells.Where(x => x.Name == column.Name).FirstOrDefault());

                string rec = "", val = "";

                if (cellVal != null)
                {
                    val = ItemQualifierTranslationExternalToInternal(cellVal.Value);
                }
                if (cellRec != null && cellRec.State != BobResultState.Error && cellRec.Confidence > 0)
                {
                    rec = ItemQualifierTranslationExternalToInternal(cellRec.Value);
                }

                ItemQualifierLearnInput learnExample = new ItemQualifierLearnInput(actOperator, lineText, rec, val);
                result.Add(learnExample);
            }
            return result;
        }

        /// <summary>
        /// Maps a stored class name to the name the ACT operator uses. Here it returns the name
        /// unchanged, and subclasses can override it.
        /// </summary>
        protected virtual string ItemQualifierTranslationExternalToInternal(string name)
        {
            return name;
        }

        /// <summary>
        /// Learns date order only from identical or substituted line pairs where both sides have a
        /// date cell that can be found again as a BobDateResult on the same page.
        /// </summary>
        private static void LearnDateEndian(ZENRATOR_DateEndian_Op dateEndianOp, ColumnInfo[] dateColumns, BobTableResult recResultT, BobTableResult valResultT, ZENRATOR.Table.TableLinePair[] associatedLines, string layout)
        {
            if (recResultT == null || associatedLines == null)
            {
                return;
            }

            foreach (ColumnInfo dateColumn in dateColumns)
            {
                var dateRecs = recResultT.GetCellsOfColumn(dateColumn.Name).Where(x => x is BobDateResult).Cast<BobDateResult>().ToArray();
                var dateVals = valResultT.GetCellsOfColumn(dateColumn.Name).Where(x => x is BobDateResult).Cast<BobDateResult>().ToArray();

                foreach (var linePair in associatedLines.Where(x => x.Identical || x.IsSubst))
                {
                    var cellRec = linePair.LineRec.Cells.Where(x => x.Name == dateColumn.Name).SingleOrDefault();
                    var cellVal = linePair.LineVal.Cells.Where(x => x.Name == dateColumn.Name).SingleOrDefault();

                    if (cellRec != null && cellVal != null)
                    {
                        var foundInRec = dateRecs.Where(x => x.Equals(cellRec, linePair.LineRec.PageNumber)).FirstOrDefault();
                        var foundInVal = dateVals.Where(x => x.Equals(cellVal, linePair.LineVal.PageNumber)).FirstOrDefault();

                        if (foundInRec != null && foundInVal != null)
                        {
                            dateEndianOp.Learn(foundInRec, foundInVal, layout);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True if any cell of the row equals the given cell on the given page, as decided by the
        /// cell's Equals overload.
        /// </summary>
        private static bool RowContainsCell(BobTableResult.BobTableRow row, ZENRATOR.Table.TableCell cell, int linePageNumber)
        {
            return row.Cells.Where(x => x.Equals(cell, linePageNumber)).Any();
        }

        /// <summary>
        /// Loads one fulltext page per zone, consecutively from startPage, because
        /// GetCircumscribingZone returns one zone for each page from the row's first page to its
        /// last. A row with no positioned cells gives no zones and empty arrays.
        /// </summary>
        private ClassificationInput GetFulltextOfLine(ZENRATOR_TempReaderExt tempReader, BobTableResult table, int row)
        {
            int startPage;
            var zones = GetCircumscribingZone(table, row, out startPage);
            var fulltext = new XmlDocument[zones.Length];
            for (var index = 0; index < fulltext.Length; index++)
            {
                fulltext[index] = tempReader.GetPageDataXml(startPage + index);
            }

            var contentprovider = DrabeTix.Act.Engine.ContentProvider.GetContentProvider();
            var content = contentprovider.ContentFromFulltext(fulltext, zones, int.MaxValue);
            return content;
        }

        /// <summary>
        /// Same as the temp-reader overload, but reads each page's DSE fulltext from the running
        /// fulltext engine.
        /// </summary>
        private ClassificationInput GetFulltextOfLine(ApplicationData applicationData, BobRuntimeDocument bobRuntimeDocument, Rectangle[] zones, int startPage)
        {
            var fulltext = new XmlDocument[zones.Length];
            for (int index = 0; index < zones.Length; index++)
            {
                var page = applicationData.GetFulltextEngine().WorkPage(startPage + index);
                fulltext[index] = page.DseFulltext;
            }

            var contentprovider = DrabeTix.Act.Engine.ContentProvider.GetContentProvider();
            var content = contentprovider.ContentFromFulltext(fulltext, zones, int.MaxValue);
            return content;
        }

        /// <summary>
        /// Returns one zone per page the row spans, together with the first page. Each zone is the
        /// union of the row's cells on that page, widened to the full line and sized up to the next
        /// row. startPage stays -1 if no cell has a page.
        /// </summary>
        private static Rectangle[] GetCircumscribingZone(BobTableResult table, int row, out int startPage)
        {
            startPage = -1;
            List<Rectangle> zones = new List<Rectangle>();
            var cellsWithPage = table.Items[row].Cells.Where(x => x.PageNumber >= 0);
            if (cellsWithPage.Any())
            {
                var minPage = cellsWithPage.Select(x => x.PageNumber).Min();
                var maxPage = cellsWithPage.Select(x => x.PageNumber).Max();

                startPage = minPage;

                for (int pageNumber = minPage; pageNumber <= maxPage; pageNumber++)
                {
                    Rectangle zone = Rectangle.Empty;
                    foreach (var rect in table.Items[row].Cells.Where(x => x.PageNumber == pageNumber).Select(x => x.Zone))
                    {
                        // The first rectangle starts the union. A page with no cells of this row
                        // keeps an empty zone, which becomes (0, 0, 5000, 0) below.
                        if (zone == Rectangle.Empty)
                        {
                            zone = rect;
                        }
                        else
                        {
                            zone = Rectangle.Union(zone, rect);
                        }
                    }
                    // Keeps the vertical extent but sets x to 0 and width to 5000, so text left
                    // and right of the cells is included.
                    zone = new Rectangle(0, zone.Y, 5000, zone.Height);

                    Rectangle otherRow;
                    // If the next row lies on this page, the height stretches to its top. For
                    // example, y=100 with the next row's top at 130 gives height 30.
                    if (row + 1 < table.Items.Length && table.Items[row + 1].ComputeZone(out otherRow) == pageNumber)
                    {
                        zone = new Rectangle(zone.Left, zone.Top, zone.Width, otherRow.Top - zone.Top);
                    }
                    else if (row > 0 && table.Items[row - 1].ComputeZone(out otherRow) == pageNumber)
                    {
                        // Otherwise, if the previous row lies on this page, the height becomes the
                        // distance from its top. For example, y=200 with the previous top at 170
                        // gives height 30.
                        zone = new Rectangle(zone.Left, zone.Top, zone.Width, zone.Top - otherRow.Top);
                    }

                    zones.Add(zone);
                }
            }

            return zones.ToArray();
        }

        /// <summary>
        /// Installs type-specific normalization rules for each column, keyed by the function name
        /// and column name joined with no separator ("Items" and "Qty" give "ItemsQty"). Columns of
        /// other types get none.
        /// </summary>
        private void CreateNormRules(NormFieldManager nfm)
        {
            if (ColumnParams == null)
            {
                return;
            }

            foreach (TableItemParams param in ColumnParams)
            {
                string tableColumnName = Name + param.ColumnName;
                if (param.Type == ZENRATOR.Table.TableItemType.Amount)
                {
                    InstallRuleComponents(nfm, AmountFunction.CreateAmountNormfields(), tableColumnName);
                }
                else if (param.Type == ZENRATOR.Table.TableItemType.UnitAmount)
                {
                    InstallRuleComponents(nfm, AmountFunction.CreateUnitAmountNormfields(), tableColumnName);
                }
                else if (param.Type == ZENRATOR.Table.TableItemType.Date)
                {
                    InstallRuleComponents(nfm, DateFunction.CreateDateNormfields(nfm, new DateParams()), tableColumnName);
                }
                else if (param.Type == ZENRATOR.Table.TableItemType.Decimal)
                {
                    InstallRuleComponents(nfm, DecimalFunction.CreateDecimalNormfields(nfm), tableColumnName);
                }
            }
        }

        private static NormField[] CreateUnitNormfields()
        {
            // Single throws unless exactly one normfield exists for each configuration name.
            var mi = OutputField.GetNormfieldsFromConfigurationXml("MI_ItemUnit").Single();
            var exp = OutputField.GetNormfieldsFromConfigurationXml("EXP_ItemUnit").Single();

            return new[] { mi, exp };
        }

        /// <summary>
        /// Every feature that uses ZENRATOR creates the ZENRATOR engine, so the call can run more than once;
        /// extraction uses the DSE or the user DSE engine depending on the flag.
        /// </summary>
        public override void RegisterEngines(ApplicationData applicationData)
        {
            base.RegisterEngines(applicationData);
            TableParams parameters = (TableParams)BobFunctionParams;
            if (parameters.UseFeedback || ColumnUsesZENRATOR())
            {
                var learnedColumnNames = GetLearnableColumns().Select(x => x.Name).ToArray();
                if (learnedColumnNames.Any())
                {
                    applicationData.CreateZENRATOREngine();
                }
            }

            // Extraction needs a DSE engine, and ApplyDSEEngine decides which of the two is
            // created.
            if (parameters.UseExtraction)
            {
                if (parameters.ApplyDSEEngine)
                {
                    applicationData.CreateDSEEngine();
                }
                else
                {
                    applicationData.CreateUserDSEEngine();
                }
            }

            var columns = GetColumns();
            // String replacement, classification and date columns each need the ZENRATOR engine,
            // even when feedback is off.
            if (GetColumnsWithStringReplacement(columns).Any())
            {
                applicationData.CreateZENRATOREngine();
            }

            if (GetClassificationColumns(columns).Any())
            {
                applicationData.CreateZENRATOREngine();
            }

            if(ColumnParams != null)
            {
                if(ColumnParams.Any(x => x.Type == ZENRATOR.Table.TableItemType.Date))
                {
                    applicationData.CreateZENRATOREngine();
                }
            }
        }

        ///  if columns do not have tab order and output fields have one
        /// copies the tab order from the output fields to columns and re-sorts columns based on
        /// the tab order
        private ColumnInfo[] TryResortColumns(ColumnInfo[] columns)
        {
            // Does nothing once any column has a positive tab order, so tab orders set earlier are
            // kept.
            if (!columns.Any(x => x.TabOrder > 0))
            {

                // Every output field must have presentation properties, and at least one must have
                // a positive tab order.
                if (Fields.Any()
                   && !Fields.Any(x => x.PresentationProperties == null)
                   && Fields.Any(x => x.PresentationProperties.TabOrder > 0))
                {
                    foreach (ColumnInfo ci in columns)
                    {
                        // SingleOrDefault throws if two output fields share a column's name.
                        // Columns without a field keep their tab order.
                        OutputField column = Fields.SingleOrDefault(x => x.Name == ci.Name);
                        if (column != null)
                        {
                            ci.TabOrder = column.PresentationProperties.TabOrder;
                        }
                    }

                    List<ColumnInfo> cols = columns.ToList();
                    // The order comes from ColumnInfoComparer, applied to a copy. The caller
                    // stores the returned array.
                    cols.Sort(new ColumnInfoComparer());
                    columns = cols.ToArray();
                }
            }
            return columns;
        }

        /// <summary>
        /// Turns the DSE table for each used page into DataTable rows, skipping rows ruled out.
        /// Each cell holds all extraction alternatives. Columns are added as names first appear, so
        /// cells a row lacks stay DBNull.
        /// </summary>
        protected static DataTable userDSETableWithAlts(ApplicationData applicationData, string userTable, bool applyDSEEngine, BobRuntimeDocument runtimeDocument, ProjectBaseIEE.UsedPages usedPages)
        {
            DataTable result = new DataTable();
            foreach (int pageNo in runtimeDocument.GetUsedPageNumbers(usedPages))
            {
                DFieldTable dTable;

                if (applyDSEEngine)
                {
                    dTable = applicationData.DSEEngine.WorkPageTable(userTable, pageNo);
                }
                else
                {
                    dTable = applicationData.UserDSEEngine.WorkPageTable(userTable, pageNo);
                }

                if (dTable != null)
                {
                    foreach (DTableRow row in dTable.Rows)
                    {
                        if (row.State != DResult.ExtractionState.ValueRuledOut)
                        {
                            DataRow dataRow = result.NewRow();
                            result.Rows.Add(dataRow);

                            foreach (DField cell in row.Cells)
                            {

                                if (!result.Columns.Contains(cell.Name))
                                {
                                    result.Columns.Add(cell.Name, typeof(BobStringsResult));
                                }

                                // Reads the alternatives stored under the cell's node.
                                ZenratorFld container = new ZenratorFld(cell.ThisXmlNode, ((Field)runtimeDocument.PoolDoc).OwnerDataPool, "./alternatives/*");

                                var l_BobStringResults = new List<BobStringResult>();
                                if (container.State != DataState.Deleted)
                                {
                                    // Each alternative gets a clone of the page's source, so
                                    // results do not share one source object. Deleted containers
                                    // give an empty list.
                                    l_BobStringResults.AddRange(container.GetFieldList((Source)((Field)runtimeDocument.PoolDoc).Sources[pageNo].Clone()).Select(f => new BobStringResult(f, f.Name, pageNo)).ToList());
                                }

                                // Sets the page number on each alternative again, after
                                // construction.
                                foreach (BobStringResult r in l_BobStringResults)
                                {
                                    r.PageNumber = pageNo;
                                }

                                var res = new BobStringsResult(cell.Name, l_BobStringResults.ToArray());
                                // The container is marked Ok even when it holds no alternatives.
                                res.State = BobResultState.Ok;
                                
                                dataRow.SetField(cell.Name, res);
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Like userDSETableWithAlts, but each cell keeps only the single extracted value and zone.
        /// The result is named after the function.
        /// </summary>
        protected DataTable userDSETable(ApplicationData applicationData, string userTable, bool applyDSEEngine, ProjectBaseIEE.UsedPages usedPages)
        {
            DataTable result = new DataTable();
            foreach (int pageNo in runtimeDocument.GetUsedPageNumbers(usedPages))
            {
                DFieldTable dTable;

                if (applyDSEEngine)
                {
                    dTable = applicationData.UserDSEEngine.WorkPageTable(userTable, pageNo);
                }
                else
                {
                    dTable = applicationData.DSEEngine.WorkPageTable(userTable, pageNo);
                }

                if (dTable != null)
                {
                    foreach (DTableRow row in dTable.Rows)
                    {
                        if (row.State != DResult.ExtractionState.ValueRuledOut)
                        {
                            DataRow dataRow = result.NewRow();
                            result.Rows.Add(dataRow);

                            foreach (DField cell in row.Cells)
                            {
                                if (!result.Columns.Contains(cell.Name))
                                {
                                    result.Columns.Add(cell.Name, typeof(BobStringResult));
                                }

                                var newRes = new BobStringResult(Name);
                                newRes.PageNumber = pageNo;
                                newRes.Zone = BobDSEServer.DZone2Zone(cell.Zone);
                                newRes.Value = cell.Value;
                                newRes.State = BobResultState.Ok;

                                dataRow.SetField(cell.Name, newRes);
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Registers the user DSE field for all pages when a name is configured. A "model" node in
        /// the parameters becomes the table operator's debug model.
        /// </summary>
        public override void InitDocument(ApplicationData applicationData, BobRuntimeDocument doc, XmlNode xmlParameters)
        {
            TableParams parameters = (TableParams)BobFunctionParams;
            if (!string.IsNullOrEmpty(parameters.UserFieldName))
            {
                BobApplication.AddDSEOperator(parameters.UserFieldName, new ProjectBaseIEE.UsedPages(-1, -1, false));
            }
            var model = xmlParameters?.SelectSingleNode("model");
            if (model != null)
            {
                operatorHandle.DebugModel = model.InnerText;
            }

            base.InitDocument(applicationData, doc, xmlParameters);
        }

        /// <summary>
        /// Runs the fulltext engine on every used page first, because both the datapool fulltext
        /// container and classification read those pages.
        /// </summary>
        public override BobResult WorkDocument(ApplicationData applicationData, ProjectBaseIEE.UsedPages usedPages, string[] cultures, string parentname)
        {
            TableParams tableParams = (TableParams)BobFunctionParams;

            ZENRATOR.Table.TableParams engineParams = new ZENRATOR.Table.TableParams();

            foreach (int pageNumber in runtimeDocument.GetUsedPageNumbers(usedPages))
            {
                applicationData.GetFulltextEngine().WorkPage(pageNumber);
            }

            // The decimal normalizer is trained only when some column is numeric. NormResInternal
            // relies on it for numeric cells.
            if (GetColumns().Any(x => x.IsNumeric))
            {
                DecimalFunction.TrainDecimalNormalizer(applicationData, runtimeDocument, usedPages, cultures);
            }

            var pages = new FulltextContainerDatapool(this.runtimeDocument.PoolDoc, engineParams);
            var columns = GetColumns();
            var result = WorkDocument(this.Name, this.operatorHandle, this.votingHandle, columns, GetColumnsWithStringReplacement(columns), pages, applicationData, runtimeDocument, usedPages, this.dateEndianOp, tableParams, engineParams, new TableFunction.CbFilterDSEResult(this.FilterDSEResult));
            // Classification cells are added to the voted table after the engines run. Any column
            // still absent is then completed by name.
            WorkClassificationColumns(applicationData, result);

            var columnNames = GetColumns().Select(x => x.Name).ToArray();
            result.CompleteUnfoundColumns(columnNames);

            return result;
        }

        /// <summary>
        /// Collects engine and extraction candidates, normalizes each one, and returns the vote
        /// among them. Candidates that were not produced stay null.
        /// </summary>
        public static BobTableResult WorkDocument(string functionName, ZENRATOR_Table_Op operatorHandle, ZENRATOR_TableVoting_Op votingHandle, ColumnInfo[] columns, ColumnInfo[] columnsWithStringReplacement, ZENRATOR.Table.FulltextContainer pages, ApplicationData applicationData, BobRuntimeDocument bobRuntimeDocument, ProjectBaseIEE.UsedPages usedPages, ZENRATOR_DateEndian_Op dateEndianOp, TableParams bobParams, ZENRATOR.Table.TableParams engineParams, TableFunction.CbFilterDSEResult cbFilter)
        {
            BobTableResult allGeo = null, categorical = null, classification = null, extractionResults = null;
            var solicitedColumns = GetLearnableColumns(columns, bobParams);
            if (bobParams.UseFeedback)
            {
                foreach (var solicitedColumn in solicitedColumns)
                {
                    // Each learnable column's cut model is loaded for the document's template
                    // before the table operator runs.
                    solicitedColumn.LoadCutModel(bobRuntimeDocument.Template);
                }
                operatorHandle.Usage(pages, solicitedColumns, bobRuntimeDocument.Template, out allGeo, out categorical, out classification);
                if (bobParams.CreateItemText)
                {
                    // Item text is added before normalization, so those cells pass through
                    // NormResInternal like any other column.
                    allGeo = CreateItemText(applicationData, allGeo);
                    categorical = CreateItemText(applicationData, categorical);
                    classification = CreateItemText(applicationData, classification);
                }

                allGeo = NormResInternal(allGeo, functionName, null, columns, columnsWithStringReplacement, bobRuntimeDocument, applicationData.FieldNormalizer, dateEndianOp, out _);
                categorical = NormResInternal(categorical, functionName, null, columns, columnsWithStringReplacement, bobRuntimeDocument, applicationData.FieldNormalizer, dateEndianOp, out _);
                classification = NormResInternal(classification, functionName, null, columns, columnsWithStringReplacement, bobRuntimeDocument, applicationData.FieldNormalizer, dateEndianOp, out _);
            }
            if (bobParams.UseExtraction)
            {
                // DSE rows become a datapool table, and each row is tagged with the DSE model id
                // so the vote can tell its origin.
                Table tableExtraction = DatatableToDatapooltable(userDSETableWithAlts(applicationData, bobParams.UserFieldName, bobParams.ApplyDSEEngine, bobRuntimeDocument, usedPages), bobRuntimeDocument.PoolDoc, functionName);
                foreach (TableRow row in tableExtraction.Rows)
                {
                    TableWrapper.AddAnnotation(row, TableWrapper.ModelIdAnnotationName, DSEModelAnnotation);
                }
                extractionResults = new BobTableResult(tableExtraction);

                if (cbFilter != null)
                {
                    extractionResults = cbFilter(extractionResults);
                }

                var columnNames = columns.Select(x => x.Name).ToArray();
                // Cells of unknown columns are removed before normalization, because
                // NormResInternal finds each cell's column with Single and would throw on an
                // unknown name.
                extractionResults.RemoveUnknownCells(columnNames);

                extractionResults = NormResInternal(extractionResults, functionName, null, columns, columnsWithStringReplacement, bobRuntimeDocument, applicationData.FieldNormalizer, dateEndianOp, out _);
                // Raw values are cleared only after normalization has read them.
                extractionResults.ClearAllRawValues();
            }
            // The voting id stays empty when no voting operator exists.
            var id = "";
            if (votingHandle != null)
            {
                id = votingHandle.Usage(bobRuntimeDocument.Template);
            }

            return ZENRATOR_Table_Op.Vote(id, allGeo, categorical, classification, extractionResults, solicitedColumns, functionName, engineParams);
        }

        /// <summary>
        /// Adds to each row a text cell holding the fulltext of the row's zone on its first page. A
        /// null table is returned as is, and rows without positioned cells get no text.
        /// </summary>
        private static BobTableResult CreateItemText(ApplicationData applicationData, BobTableResult table)
        {
            if (table == null)
            {
                return table;
            }

            XmlDocument page = null;
            int loadedPageNumber = -1;
            for (var index = 0; index < table.Items.Length; index++)
            {
                Rectangle[] zones;
                int startPage;
                zones = GetCircumscribingZone(table, index, out startPage);
                if (zones.Any())
                {
                    // Consecutive rows on the same page reuse the loaded fulltext instead of
                    // reading it again.
                    if (startPage != loadedPageNumber)
                    {
                        page = applicationData.GetFulltextEngine().WorkPage(startPage).DseFulltext;
                        loadedPageNumber = startPage;
                    }

                    var contentprovider = DrabeTix.Act.Engine.ContentProvider.GetContentProvider();
                    var content = contentprovider.ContentFromFulltext(new[] { page }, new[] { zones[0] }, int.MaxValue);

                    // Line breaks become spaces, so a row spanning several text lines reads as one
                    // string.
                    string txt = content.Content.Replace("\r\n", " ").Trim();
                    BobStringResult cell = new BobStringResult(BobInvoiceCloudResult.Itemname_Text, txt, startPage, zones[0]);
                    table.Items[index].AddCell(cell);
                }
            }

            return table;
        }

        protected virtual BobTableResult FilterDSEResult(BobTableResult resultDSE)
        {
            return resultDSE;
        }

        /// <summary>
        /// For each row of the result, ACT classifies the row's fulltext for each classification
        /// column and adds the result as a cell.
        /// </summary>
        private void WorkClassificationColumns(ApplicationData applicationData, BobTableResult table)
        {
            var classificationColumns = GetClassificationColumns(GetColumns());
            if (classificationColumns.Any())
            {
                for (var index = 0; index < table.Items.Length; index++)
                {
                    Rectangle[] zones;
                    int startPage;
                    zones = GetCircumscribingZone(table, index, out startPage);

                    var content = GetFulltextOfLine(applicationData, runtimeDocument, zones, startPage);
                    foreach (ColumnInfo classiCol in classificationColumns)
                    {
                        var actRes = classiCol.ActOperator.Usage(content);
                        if (actRes != null)
                        {
                            // Single throws unless exactly one column parameter has this name.
                            var tip = ColumnParams.Where(x => x.ColumnName == classiCol.Name).Single();
                            actRes.Name = tip.ColumnName;
                            var classificationRes = ClassificationFunction.SimplifyActResult(actRes, new ClassificationParams(), tip.ColumnName);
                            // A position is set only when the row lies on a single page.
                            if (zones.Length == 1)
                            {
                                classificationRes.PageNumber = startPage;
                                classificationRes.Zone = zones[0];
                            }
                            // An empty class is stored as Error with no position and zero
                            // confidence. The value falls back to the first configured qualifier
                            // name when there is one.
                            if (classificationRes.Value == string.Empty)
                            {
                                if (tip.ItemQualifierNames.Length > 0)
                                {
                                    classificationRes.Value = tip.ItemQualifierNames[0];
                                }
                                classificationRes.Confidence = 0;
                                classificationRes.State = BobResultState.Error;
                                classificationRes.Zone = default(Rectangle);
                                classificationRes.PageNumber = -1;
                            }
                            table.Items[index].AddCell(classificationRes);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a datapool table with one row per DataTable row. Each row's zone is the union of
        /// its fields' zones, and it takes the source of the first field that has a zone.
        /// </summary>
        public static Table DatatableToDatapooltable(DataTable dataTable, Document poolDoc, string tableName)
        {
            Table table = new Table(poolDoc.OwnerDataPool, tableName);
            foreach (DataRow row in dataTable.Rows)
            {
                Rectangle zone = Rectangle.Empty;
                Source source = null;
                TableRow tableRow = new TableRow(poolDoc.OwnerDataPool);
                table.Rows.Add(tableRow);
                table.State = DataState.Ok;

                foreach (DataColumn column in dataTable.Columns)
                {
                    // Cells that are DBNull give null and are skipped, so the row holds only the
                    // columns present in that DataTable row.
                    var resultsContainer = ((BobStringsResult)row.Field<BobStringsResult>(column.ColumnName));
                    if (resultsContainer != null)
                    {
                        // Only the first datapool field from each container is kept.
                        Field field = resultsContainer.ToDataPoolBase(poolDoc).First();

                        tableRow.Fields.Add(field);

                        if (field.Zone != Rectangle.Empty)
                        {
                            if (zone == Rectangle.Empty)
                            {
                                zone = field.Zone;
                                if (field.Sources.Count > 0)
                                {
                                    source = (Source)((Source)field.Sources[0]).Clone();
                                }
                            }
                            else
                            {
                                zone = Rectangle.Union(zone, field.Zone);
                            }
                        }
                    }
                }
                tableRow.Zone = zone;
                if (source != null)
                {
                    tableRow.Sources.Add(source);
                }
            }
            return table;
        }

        public override IEnumerable<Field> ToDataPool(BobResult myResult, Document doc)
        {
            // Writes the result to the datapool in the current column order.
            return ((BobTableResult)myResult).ToDatapool(doc, GetColumns().Select(x => x.Name).ToArray());
        }

        /// <summary>
        /// Builds one description per column parameter, then appends a Generic item-text column
        /// when CreateItemText is on and no column already has that name. The capacity leaves room
        /// for that one extra column.
        /// </summary>
        private ColumnInfo[] GetColumnDescriptions()
        {
            TableParams parameters = (TableParams)BobFunctionParams;
            var engineParams = new ZENRATOR.Table.TableParams();

            var result = new List<ColumnInfo>(ColumnParams.Length + 1);
            for (int i = 0; i < ColumnParams.Length; ++i)
            {
                result.Add(new ColumnInfo(ColumnParams[i].ColumnName, ColumnParams[i].Type, engineParams));
            }

            if (parameters.CreateItemText)
            {
                if (!result.Where(x => x.Name == BobInvoiceCloudResult.Itemname_Text).Any())
                {
                    result.Add(new ColumnInfo(BobInvoiceCloudResult.Itemname_Text, ZENRATOR.Table.TableItemType.Generic, engineParams));
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Builds one description per parameter in the same order. Unlike GetColumnDescriptions, it
        /// adds no item-text column.
        /// </summary>
        public static ColumnInfo[] ToColumnDescriptions(TableItemParams[] itemParams)
        {
            ZENRATOR.Table.TableParams engineParams = new ZENRATOR.Table.TableParams();
            var retVal = new ColumnInfo[itemParams.Length];
            for (int i = 0; i < itemParams.Length; i++)
            {
                retVal[i] = new ColumnInfo(itemParams[i].ColumnName, itemParams[i].Type, engineParams);
            }
            return retVal;
        }

        public DataPool TableAutoCompletion(DataPool pool, ZENRATOR.Table.ColumnDescription[] columnDescriptions)
        {
            // If the parameters are not TableParams, the `as` cast gives null, and the item-text
            // filter is skipped.
            columnDescriptions = GetLearnableColumns(columnDescriptions, BobFunctionParams as TableParams);
            return TableWrapper.TableAutoCompletion(pool, columnDescriptions);
        }

        public override BobResult NormalizeResult(BobResult result, BobFieldRuleTransform normalizationInfo, string parentname, out System.Globalization.CultureInfo usedCultureInfo)
        {
            var columns = GetColumns();
            // Normalizes against the current columns with this function's operators and runtime
            // document.
            BobTableResult normResult = NormResInternal((result as BobTableResult), this.Name, parentname, columns, GetColumnsWithStringReplacement(columns), this.runtimeDocument, normalizationInfo, this.dateEndianOp, out usedCultureInfo);
            return normResult;
        }

        /// <summary>
        /// Normalizes each cell through the string-replacement operator or the field rules, then
        /// removes cells left invalid. usedCultureInfo ends as the culture from the last cell
        /// passed through the field rules, or null if none was.
        /// </summary>
        private static BobTableResult NormResInternal(BobTableResult result, string functionName, string parentname, ColumnInfo[] columns, ColumnInfo[] columnsWithStringReplacement, BobRuntimeDocument runtimeDocument, BobFieldRuleTransform fieldNormalizer, ZENRATOR_DateEndian_Op dateEndianOp, out System.Globalization.CultureInfo usedCultureInfo)
        {
            usedCultureInfo = null;

            if (result == null || fieldNormalizer == null)
            {
                // Without a result or a normalizer, the cells are returned unchanged.
                return result;
            }

            // The pool and tables exist only to host temporary fields for the field rules. Nothing
            // from them is returned.
            DataPool pool = new DataPool();

            for (int i = 0; i < result.Items.Length; ++i)
            {
                Table table = new Table(pool, functionName);
                BobTableResult.BobTableRow row = result.Items[i];
                TableRow tableRow = new TableRow(pool, "tableRow");
                table.Rows.Add(tableRow);

                for (int j = 0; j < row.Cells.Length; ++j)
                {
                    // Each cell is reset to Ok first; AddNormValue sets it back to Error
                    // when normalization yields no asserted value.
                    row.Cells[j].State = BobResultState.Ok;
                    string content = row.Cells[j].RawResult;
                    // Falls back to the cell's ToString when no raw text was kept, for example
                    // after ClearAllRawValues.
                    if (string.IsNullOrEmpty(content))
                    {
                        content = row.Cells[j].ToString();
                    }
                    Field field = new Field(pool, row.Cells[j].Name, content);
                    tableRow.Columns.Add(field);

                    // Single throws if the cell's name matches no column or more than one, so
                    // callers remove unknown cells first.
                    ColumnInfo column = columns.Where(x => x.Name == row.Cells[j].Name).Single();
                    ZENRATOR_Normalization_Op nameReplacement = column.NormalizationOperator;

                    if (nameReplacement != null)
                    {
                        var resultNameReplacement = nameReplacement.Usage(row.Cells[j].ToString()); // keep ToString is necessary for the cache to work

                        // The normalization operator's result replaces the value directly, and no
                        // field rules run for these columns.
                        row.Cells[j] = AddNormValue(row.Cells[j], column, runtimeDocument.Template, dateEndianOp, usedCultureInfo, resultNameReplacement.Value);
                    }
                    else
                    {
                        if (column.IsNumeric)
                        {
                            // Numeric columns go through the document's decimal normalizer before
                            // the field rules.
                            field.Value = runtimeDocument.DecimalNormalizer.Work(field.Value);
                        }

                        // Rules are looked up under the parent name when one is given, otherwise
                        // under the function name.
                        usedCultureInfo = fieldNormalizer.Transform(field, parentname ?? functionName, NormActionPoint.TABLECELL);
                        row.Cells[j] = AddNormValue(row.Cells[j], column, runtimeDocument.Template, dateEndianOp, usedCultureInfo, field);
                    }
                }
            }
            result.RemoveInvalidCells();
            return result;
        }

        /// <summary>
        /// Projects older than version 3260 have a plain Practice on an output field converted to a
        /// Generic TableItemParams of the same name. Fields that already hold TableItemParams are
        /// unchanged.
        /// </summary>
        public override void Compatibility(int oldProjectVersion, int newProjectVersion)
        {
            if (oldProjectVersion < 3260)
            {
                foreach (var outputField in this.Fields)
                {
                    TableItemParams tip = outputField.AutomationProperties.Practice as TableItemParams;
                    Practice prac = outputField.AutomationProperties.Practice;
                    if (tip == null && prac != null)
                    {
                        tip = new TableItemParams(prac.Name, ZENRATOR.Table.TableItemType.Generic);
                        outputField.AutomationProperties.Practice = tip;
                    }
                }
            }
        }

        /// <summary>
        /// Takes the field's value only when the field was left Empty (passed) or untouched (None) by the field rules; any
        /// other state passes null, which marks the cell Error.
        /// </summary>
        public static BobResult AddNormValue(BobResult cell, ColumnInfo columnDescription, string layout, ZENRATOR_DateEndian_Op dateEndianOp, System.Globalization.CultureInfo usedCultureInfo, Field field)
        {
            return AddNormValue(cell, columnDescription, layout, dateEndianOp, usedCultureInfo, field.State == DataState.Empty || field.State == DataState.None ? field.Value : null);
        }

        /// <summary>
        /// A null value marks the cell Error and keeps its old value. Otherwise the value is
        /// replaced, and Date columns are rebuilt as date results with the date-endian operator and
        /// culture.
        /// </summary>
        private static BobResult AddNormValue(BobResult cell, ColumnInfo columnDescription, string layout, ZENRATOR_DateEndian_Op dateEndianOp, System.Globalization.CultureInfo usedCultureInfo, string normedValue)
        {
            if (cell != null)
            {
                if (normedValue == null)
                {
                    cell.State = BobResultState.Error;
                    return cell;
                }

                // The cast throws if a non-null cell is not a BobStringResult.
                BobStringResult stringResult = (BobStringResult)cell;
                stringResult.Value = normedValue;

                if (columnDescription != null)
                {
                    if (columnDescription.Type == ZENRATOR.Table.TableItemType.Date)
                    {
                        return DateFunction.CreateDateResult(stringResult, null, dateEndianOp, layout, usedCultureInfo);
                    }
                }

                return stringResult;
            }
            return cell;
        }

        /// <summary>
        /// True when any column parameter has intelligent normalization other than None. Null or
        /// empty ColumnParams give false.
        /// </summary>
        private bool ColumnUsesZENRATOR()
        {
            foreach (var tip in ColumnParams ?? new TableItemParams[0])
            {
                if (tip.IntelligentNormalization != IntelligentNormalization.None)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
