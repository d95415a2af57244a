/*
 * Copies the rows of an invoice table or data grid into a separate training data pool, passes that
 * pool to a table auto-completion engine or a TableFunction, and writes the rows that come back
 * into the business table. Each public entry point builds the pool first: one document holding
 * imported copies of every page image, plus a training table whose rows are each marked as a
 * sample. It then runs the completion and merges the result, either by rebuilding the whole table
 * or by keeping the rows that come before a chosen starting row. Two static maps link original
 * page images to their imported copies, and all of this state is static and shared by every call.
 * The maps are filled while the pool is built, read while result rows are converted back, and
 * emptied by the entry points after the merge. The helper region derives row zones from field
 * zones, split by page.
 */
namespace Lorvidex.Data.UI
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows;
    using System.Xml;

    using Bob;

    using ZENRATOR.Table;

    using DrabeTix.Art.Engine;
    using DrabeTix.Art.Engine.Interface;
    using DrabeTix.Data.Xml;
    using DrabeTix.Diagnostics.Tracing;

    using DalmeVia.Common;
    using Rectangle = System.Drawing.Rectangle;
    using Table = DrabeTix.Data.Xml.Table;
    using TableParams = ZENRATOR.Table.TableParams;

    /// <summary>
    /// Every member is static, so one instance holds no state of its own and all calls share the
    /// same maps, engine and interface.
    /// </summary>
    public class TableAutoCompletion
    {
        /// <summary>
        /// Name given to the one document placed in each training pool; results are read back from
        /// the first document of the returned pool, not looked up by this name.
        /// </summary>
        private const string ART_DOCUMENT_NAME = "TrainingDocument";
        /// <summary>
        /// Name of the training table inside that document. ProcessTACResult looks the returned
        /// table up by this same name and does nothing when it is absent.
        /// </summary>
        private const string ART_TABLE_NAME = "TrainingTable";
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(TableAutoCompletion));

        // Dictionary Art Image --> orig Image to get zone infomation about memorized rows
        private static Dictionary<Guid, ImageSource> newGuidToOldImage = new Dictionary<Guid, ImageSource>();
        /// <summary>
        /// Reverse direction, from the original image GUID to its imported copy. Both maps are
        /// filled together in the pool builders, one entry per page image, and emptied by the
        /// public entry points once the result has been processed.
        /// </summary>
        private static Dictionary<Guid, ImageSource> oldGuidToNewImage = new Dictionary<Guid, ImageSource>();
        private static Engine aIEngine = null;

        /// <summary>
        /// The engine is created on first access and then reused by every later call in the
        /// process.
        /// </summary>
        private static Engine AIEngine
        {
            get
            {
                if (aIEngine == null)
                {
                    aIEngine = Engine.CreateEngine();
                }
                return aIEngine;
            }
        }

        private static ITableAutoCompletion aITableAutoCompletion;
        /// <summary>
        /// The completion interface is obtained from the engine on first use and cached, just like
        /// the engine.
        /// </summary>
        private static ITableAutoCompletion AITableAutoCompletion
        {
            get
            {
                if (aITableAutoCompletion == null)
                {
                    aITableAutoCompletion = AIEngine.GetTableAutoCompletionInterface();
                }
                return aITableAutoCompletion;
            }
        }

        /// <summary>
        /// Completes a table by copying training rows into the art training pool and calling art with the training
        /// pool. We take the basic definition of the columns from the first training row. If there are no training
        /// rows we use the definition for a "new" table. We then take the output of art and build the form data
        /// structure from the data pool returned from art
        /// </summary>
        /// <param name="businessTable"></param>
        public static void CompleteTable(InvoiceTableBusinessField businessTable)
        {
            // Builds the pool from every row, with no cut at a highlighted row and no deleted
            // rows, then runs the engine's completion. A null result means that one of these steps
            // failed and its error has already been traced.
            DataPool pool = BuildPoolAndCallTAC(businessTable);

            if (null == pool)
            {
                // Returning here leaves the existing rows of the table untouched.
                return;
            }

            // Now we've gotten everything back, clear the table and build the new one

            // Now ready to build the returned pool into our business data model  

            businessTable.InvoiceTableRows.Clear();
            // With a null starting row, ProcessTACResult also empties the business rows and the
            // model table's rows before it adds the result.
            ProcessTACResult(pool.RootNode.Documents[0], businessTable, null);
            // The image maps are needed only while ProcessTACResult runs; emptying them afterwards
            // keeps one document's entries out of the next call.
            newGuidToOldImage.Clear();
            oldGuidToNewImage.Clear();
        }

        /// <summary>
        /// Complete Table below the current row
        /// </summary>
        /// <param name="businessTable"></param>
        /// <param name="startingRow"></param>
        public static void CompleteTableBelow(InvoiceTableBusinessField businessTable, InvoiceTableRow startingRow)
        {
            // Same pool and engine call as CompleteTable, but the existing rows are not cleared
            // here, and the merge keeps the rows positioned above the starting row.
            DataPool pool = BuildPoolAndCallTAC(businessTable);

            if (null == pool)
            {
                return;
            }

            // Now ready to build the returned pool into our business data model  

            ProcessTACResult(pool.RootNode.Documents[0], businessTable, startingRow);
            newGuidToOldImage.Clear();
            oldGuidToNewImage.Clear();
        }

        /// <summary>
        /// Data grid variant. It sends the rows up to and including the current cell's row, plus
        /// the deleted rows, runs the TableFunction completion, and replaces the grid's model rows
        /// after the starting row.
        /// </summary>
        public static void CompleteTableBob(BusinessDataGrid businessTable)
        {
            string[] columnNames;
            FieldRow startingRow;
            DataPool pool = BuildTrainingPool(businessTable, true, out columnNames, out startingRow);

            if (null != pool)
            {
                // The copy is taken before the completion call; AnnotateTrainingRows later reads
                // the training rows and their manual-added annotations from it.
                DataPool trainedpool = (DataPool)pool.Clone();

                // table column definition
                ColumnDescription[] columndescr;
                TableFunction tablefunction;

                // Column definitions come from the configured TableFunction when the grid's output
                // field is one. Otherwise they are derived from the sorted, distinct column names
                // collected while the pool was built.
                if (businessTable.OutputField is TableFunction)
                {
                    tablefunction = businessTable.OutputField as TableFunction;
                    ColumnDescription[] columnParams = TableFunction.ToColumnDescriptions(tablefunction.ColumnParams);
                    columndescr = columnParams;
                }
                else
                {
                    columndescr = new ColumnDescription[columnNames.Length];
                    for (int i = 0; i < columndescr.Length; i++)
                    {
                        // The type is guessed from the column name. A name containing "Amount" is
                        // Amount, one containing "UnitPrice" or "Quantity" is UnitAmount, and
                        // anything else is Generic. The Amount test runs first, so "UnitAmount"
                        // and "TotalAmount" both become Amount.
                        var colType = TableItemType.Generic;
                        if (columnNames[i].Contains("Amount"))
                        {
                            colType = TableItemType.Amount;
                        }
                        else if (columnNames[i].Contains("UnitPrice") || columnNames[i].Contains("Quantity"))
                        {
                            colType = TableItemType.UnitAmount;
                        }

                        columndescr[i] = new ColumnDescription(columnNames[i], colType, new TableParams());
                    }

                    // A default TableFunction performs the completion when the grid has none
                    // configured.
                    tablefunction = new TableFunction();
                }


                DataPool result = tablefunction.TableAutoCompletion(pool, columndescr);

                // startingRow is the grid row of the current cell; rows up to its index keep their
                // existing model rows.
                ProcessTACResult(result.RootNode.Documents[0], businessTable, startingRow);

                // Only classic invoice grids get their training rows marked again as manually
                // added in the business pool.
                if (businessTable.isInvoiceClassic)
                {
                    AnnotateTrainingRows(trainedpool, businessTable.Model.OwnerDataPool);
                }
            }

            // This runs whether or not a pool was built, because the grid builder adds to these
            // maps without resetting them first.
            newGuidToOldImage.Clear();
            oldGuidToNewImage.Clear();
        }

        public static void CompleteTableBob(InvoiceTableBusinessField businessTable)
        {
            // Training pool cut after the highlighted row, with the deleted rows included; the
            // columns come from the output field's TableFunction parameters.
            DataPool pool = BuildTrainingPool(businessTable, true);
            if (null != pool)
            {
                TableFunction tablefunction = businessTable.OutputField as TableFunction;
                ColumnDescription[] columnParams = TableFunction.ToColumnDescriptions(tablefunction.ColumnParams);
                ColumnDescription[] columndescr = columnParams;

                // The TableFunction's own completion runs here in place of the engine interface
                // used by CompleteTable.
                DataPool result = tablefunction.TableAutoCompletion(pool, columndescr);
                // A null starting row replaces every row of the table with the result.
                ProcessTACResult(result.RootNode.Documents[0], businessTable, null);
            }

            newGuidToOldImage.Clear();
            oldGuidToNewImage.Clear();
        }

        /// <summary>
        /// Looks for training rows in the art result and annotates the corresponding row 
        /// in the result as a train row
        /// </summary>
        /// <param name="trainedpool">Training pool</param>
        /// <param name="result"></param>
        private static void AnnotateTrainingRows(DataPool trainedpool, DataPool result)
        {
            // Both tables are read from the first document: the training table by its pool name,
            // and the result table as "InvoiceItems" from the business pool passed in by
            // CompleteTableBob.
            Table trainedtable = (Table)trainedpool.RootNode.Documents[0].Fields[ART_TABLE_NAME];
            Table resulttable = (Table)result.RootNode.Documents[0].Fields["InvoiceItems"];
            for (int i = 0; i < trainedtable.Rows.Count; i++)
            {
                TableRow trainingrow = (TableRow)trainedtable.Rows[i];
                // Only rows that carry the manual-added annotation are matched; all other training
                // rows are ignored.
                if (trainingrow.Annotations[ViewModel.TableRowManualAdded] != null)
                {
                    TableRow resultrow = FindRowInResult(trainingrow, resulttable);
                    if (null != resultrow)
                    {
                        // The new annotation is owned by the result pool, not by the training pool
                        // that the marker came from.
                        resultrow.Annotations.Add(new Annotation(result, ViewModel.TableRowManualAdded));
                    }
                }
            }
        }

        /// <summary>
        /// Finds the proper row in the result table for a manualy entered training row
        /// </summary>
        /// <param name="trainingrow"></param>
        /// <param name="resulttable"></param>
        /// <returns></returns>
        private static TableRow FindRowInResult(TableRow trainingrow, Table resulttable)
        {
            // The best match is the last result row on the same page that starts above the
            // training row's bottom. Rows are walked in order, and the walk stops at the first row
            // that starts below the training row. Example: training 100..120 and results A
            // 90..110, B 110..130, C 125..145. A and then B become the best match; at C the
            // overlaps are 10 for B and -5 for C, so B is kept.
            TableRow bestmatchrow = null;

            // A row with no source gets one from encloseZone, which also sets its zone. If no
            // field has both a source and a non-empty zone, the row still has no source and null
            // is returned.
            if (trainingrow.Sources.Count == 0)
            {
                encloseZone(trainingrow);
            }

            if (trainingrow.Sources.Count > 0)
            {
                int trainingrowtopy = trainingrow.Zone.Y;
                int trainingrowbottomy = trainingrow.Zone.Y + trainingrow.Zone.Height;

                for (int i = 0; i < resulttable.Rows.Count; i++)
                {
                    TableRow resultrow = (TableRow)resulttable.Rows[i];
                    // Only the page number of the first source is compared, on both rows.
                    if (trainingrow.Sources[0].PageNumber == resultrow.Sources[0].PageNumber)
                    {
                        int resultrowtopy = resultrow.Zone.Y;
                        int highestbottomy = resultrow.Zone.Y + resultrow.Zone.Height;
                        // The result row lies entirely below the training row. With no candidate
                        // yet there is no match. Otherwise this row replaces the candidate only if
                        // it overlaps more, and the search ends either way.
                        if (trainingrowbottomy < resultrowtopy)
                        {
                            if (bestmatchrow == null)
                            {
                                break;
                            }
                            else
                            {
                                int totaloverlapprev = GetOverlappingDistance(trainingrow.Zone, bestmatchrow.Zone);
                                int totaloverlap = GetOverlappingDistance(trainingrow.Zone, resultrow.Zone);
                                if (totaloverlap > totaloverlapprev)
                                {
                                    bestmatchrow = resultrow;
                                }
                                break;
                            }
                        }
                        else if (!((trainingrowtopy < resultrowtopy) && (trainingrowbottomy <= resultrowtopy)))
                        {
                            // Here the training bottom is at or below the result top. This rejects
                            // only a result row whose top equals the training bottom while the
                            // training row starts above it; any other row starting higher,
                            // including one wholly above, becomes the candidate.
                            bestmatchrow = resultrow;
                        }
                    }
                    else if (trainingrow.Sources[0].PageNumber < resultrow.Sources[0].PageNumber)
                    {
                        // Reaching a result row on a later page ends the search; rows on earlier
                        // pages are skipped.
                        break;
                    }
                }
            }
            return bestmatchrow;
        }

        /// <summary>
        /// Computes overlapping distance in y axis
        /// </summary>
        /// <param name="r1"></param>
        /// <param name="r2"></param>
        /// <returns></returns>
        private static int GetOverlappingDistance(System.Drawing.Rectangle r1, System.Drawing.Rectangle r2)
        {
            // The overlap is the lower of the two bottoms minus the higher of the two tops, and it
            // is negative when the ranges are apart. Example: Y 100 with height 20 and Y 110 with
            // height 30 give 120 - 110 = 10.
            int maxy = Math.Max(r1.Y, r2.Y);
            int miny = Math.Min(r1.Y + r1.Height, r2.Y + r2.Height);
            return miny - maxy;
        }

        /// <summary>
        /// A helper function for table complete. We duplicate the first row in the table into the ART training pool
        /// and add the pages with the images attached
        /// </summary>
        /// <param name="businessTable"></param>
        /// <returns></returns>
        private static DataPool BuildPoolAndCallTAC(InvoiceTableBusinessField businessTable)
        {
            // false means that all rows are sent and deleted rows are left out.
            DataPool pool = BuildTrainingPool(businessTable, false);

            if (null == pool)
            {
                return null;
            }

            return CallTAC(pool, businessTable.Document);
        }

        /// <summary>
        /// Builds a fresh pool with one document that holds imported copies of all page images and
        /// a training table of the business rows. With bob set, rows stop after the first
        /// highlighted row, which is included, and the deleted rows follow with Delete state.
        /// Returns null, after tracing the error, when the first training row has no fields or any
        /// step throws.
        /// </summary>
        private static DataPool BuildTrainingPool(InvoiceTableBusinessField businessTable, bool bob)
        {
            BusinessDocument businessDoc = businessTable.Document;

            // prepare the ART interface
            oldGuidToNewImage = new Dictionary<Guid, ImageSource>();
            // New map instances replace whatever a previous call left behind, so this path always
            // starts from empty maps.
            newGuidToOldImage = new Dictionary<Guid, ImageSource>();

            DataPool pool = new DataPool();
            // The pool gets a single document, which CallTAC and both ProcessTACResult callers
            // read as Documents[0].
            Document doc = new Document(pool, ART_DOCUMENT_NAME);
            pool.RootNode.Documents.Add(doc);

            try
            {
                foreach (BusinessImage businessImage in businessDoc.Images)
                {
                    ImageSource source = businessImage.Model;
                    // The imported copy is a node of the training pool. The maps record both GUIDs
                    // so that fields coming back from the completion can be tied to the original
                    // page image.
                    ImageSource newSource = (ImageSource)pool.ImportNode(source);
                    doc.Sources.Add(newSource);
                    // Dictionary.Add throws on a GUID that is already present; the catch below
                    // turns that into a null pool.
                    oldGuidToNewImage.Add(source.Guid, newSource);
                    newGuidToOldImage.Add(newSource.Guid, source);
                }

                Table table = new Table(pool, ART_TABLE_NAME);
                doc.Fields.Add(table);

                foreach (InvoiceTableRow row in businessTable.InvoiceTableRows)
                {
                    BuildTrainingTableRow(pool, table, row, DataState.Valid);
                    if (bob && row.IsHighlighted)
                    {
                        break;
                    }
                }

                if (bob)
                {
                    foreach (InvoiceTableRow row in businessTable.DeletedRows)
                    {
                        BuildTrainingTableRow(pool, table, row, DataState.Delete);
                    }
                }

                // Consider empty training pool*rows as failed training.
                if (table.Rows[0].Fields.Count == 0)
                {
                    // Only the first row is checked. If it got no field with both a value and a
                    // source, the whole training is treated as failed.
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a duplicate GUID in the maps, is traced and reported to
                // the caller as a null pool.
                trace.WriteError("Error creating data pool for TAC", ex);
                return null;
            }

            return pool;
        }

        /// <summary>
        /// Generic build training pool for one trained table
        /// </summary>
        /// <param name="businessTable">Trained data grid</param>
        /// <param name="bob">Build ART classic or V2</param>
        /// <param name="columnNames">Empty column names to be filled by this method</param>
        /// <param name="startingRow">Starting row to be filled by this method</param>
        /// <returns>Data pool or null on error</returns>
        private static DataPool BuildTrainingPool(BusinessDataGrid businessTable, bool bob, out string[] columnNames, out FieldRow startingRow)
        {
            // The out values get defaults first, so the caller has them even when building fails.
            startingRow = null;
            columnNames = new string[] { };
            List<string> columnNameCollection = new List<string>();

            BusinessDocument businessDoc = businessTable.Document;

            DataPool pool = new DataPool();
            Document doc = new Document(pool, ART_DOCUMENT_NAME);
            pool.RootNode.Documents.Add(doc);

            try
            {
                // Unlike the other builder, this one does not reset the shared maps. Entries are
                // added to whatever is already there, and CompleteTableBob empties the maps when
                // it finishes.
                foreach (BusinessImage businessImage in businessDoc.Images)
                {
                    ImageSource source = businessImage.Model;
                    ImageSource newSource = (ImageSource)pool.ImportNode(source);
                    doc.Sources.Add(newSource);
                    oldGuidToNewImage.Add(source.Guid, newSource);
                    newGuidToOldImage.Add(newSource.Guid, source);
                }

                Table table = new Table(pool, ART_TABLE_NAME);
                doc.Fields.Add(table);

                // The row of the grid's current cell marks where the training set ends in bob
                // mode. In ProcessTACResult it also marks up to which index the existing rows are
                // kept.
                startingRow = businessTable.GetCurrentFieldCell().FieldRow;

                foreach (FieldRow row in businessTable.rows)
                {
                    BuildTrainingTableRow(pool, table, row, DataState.Valid, columnNameCollection);
                    // Rows are compared by reference; the starting row is added before the loop
                    // ends.
                    if (bob && row == startingRow)
                    {
                        break; // Send rows only till the selected row
                    }
                }

                if (bob)
                {
                    foreach (FieldRow row in businessTable.DeletedRows)
                    {
                        BuildTrainingTableRow(pool, table, row, DataState.Delete, columnNameCollection);
                    }

                    // Deleted rows are sent once and then forgotten, so a later completion does
                    // not send them again.
                    businessTable.DeletedRows.Clear();
                }

                // Need this to preserve column order for new TAC format (column names under TrainingTable have to go with Column.Source property)
                // Always sort collection to avoid TAC exception
                columnNameCollection.Sort();
                // Example: names collected as Qty, Amount, Qty sort to Amount, Qty, Qty and then
                // reduce to Amount, Qty, giving one name per column in sorted order.
                columnNames = columnNameCollection.Distinct().ToArray();

                // Consider empty training pool*rows as failed training.
                if (table.Rows[0].Fields.Count == 0)
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                trace.WriteError("Error creating data pool for TAC", ex);
                return null;
            }

            return pool;
        }

        /// <summary>
        /// Appends one training row for a grid row. It copies the row's annotations, marks the row
        /// as a sample, and adds one field per cell that has a value and an image source, or per
        /// list cell. Each added field's name also goes into columnNames, so a name is repeated
        /// once for every row that fills that column.
        /// </summary>
        private static void BuildTrainingTableRow(DataPool pool, Table table, FieldRow tableRow, DataState state, List<string> columnNames)
        {
            TableRow artRow = new TableRow(pool) { State = state };

            table.Rows.Add(artRow);

            // Copy custom annotations
            TableAutoCompletion.CopyAnnotations(tableRow.drow, artRow);

            // Writes <ART><Type>Sample</Type></ART> under the row's XML; IsSampleRow looks for
            // this marker in the rows that come back.
            XmlElement artElement = artRow.InnerXmlNode.AppendChild(artRow.InnerXmlNode.OwnerDocument.CreateElement("ART")) as XmlElement;
            artElement.AppendChild(artRow.InnerXmlNode.OwnerDocument.CreateElement("Type")).InnerText = "Sample";

            int currentCell = 0;
            foreach (FieldCell cell in tableRow.cells)
            {
                // Cells with no value or no source are skipped, except list cells. A list cell
                // gives a field whose value is the selected display value or, when that is null,
                // the display value of the first list entry. Such a field keeps its zone but gets
                // no source.
                if (string.IsNullOrEmpty(cell.MyValue) || cell.Field.Sources.Count == 0)
                {
                    // The type is matched by its exact runtime name, so a subclass of
                    // FieldCellList does not take this branch.
                    if (cell.GetType().Name == "FieldCellList")
                    {
                        // currentCell advances once for every cell, so it indexes the same cell
                        // that the foreach is on.
                        FieldCellList cellList = (tableRow.cells[currentCell] as FieldCellList);
                        columnNames.Add(cell.Field.Name);
                        Field artField = new Field(pool, cell.Field.Name) { Zone = cell.Field.Zone };
                        artField.Value = (cellList.MySelectedValue.DisplayValue != null) ? cellList.MySelectedValue.DisplayValue : cellList.clist.FirstOrDefault().DisplayValue;
                        artRow.Fields.Add(artField);
                        currentCell++;
                    }
                    else
                    {
                        currentCell++;
                    }

                    continue;
                }

                columnNames.Add(cell.Field.Name);
                Field artField2 = new Field(pool, cell.Field.Name) { Zone = cell.Field.Zone };
                artField2.Value = cell.MyValue;
                // The raw value annotation goes with the field into the pool when it is present.
                Annotation rawValueAnnotation = cell.Field.Annotations[BobResult.RawValueAnnotation];
                if (rawValueAnnotation != null)
                {
                    artField2.Annotations.Add(new Annotation(pool, BobResult.RawValueAnnotation, rawValueAnnotation.Value));
                }

                // Only an image source is imported into the training pool; a field whose first
                // source is another kind is sent without a source.
                ImageSource originalSource = cell.Field.Sources[0] as ImageSource;
                if (originalSource != null)
                {
                    ImageSource newSource = (ImageSource)pool.ImportNode(originalSource);
                    artField2.Sources.Add(newSource);
                }

                artRow.Fields.Add(artField2);
                currentCell++;
            }
        }

        /// <summary>
        /// Invoice-row version. It copies every main and second-line field that has a non-empty
        /// value and at least one source, with its zone and imported image source, into a new
        /// sample row.
        /// </summary>
        private static void BuildTrainingTableRow(DataPool pool, Table table, InvoiceTableRow tableRow, DataState state)
        {
            TableRow artRow = new TableRow(pool) { State = state };
            table.Rows.Add(artRow);

            XmlElement artElement = artRow.InnerXmlNode.AppendChild(artRow.InnerXmlNode.OwnerDocument.CreateElement("ART")) as XmlElement;
            artElement.AppendChild(artRow.InnerXmlNode.OwnerDocument.CreateElement("Type")).InnerText = "Sample";

            foreach (XmlBusinessField businessField in tableRow.Fields)
            {
                if (!string.IsNullOrEmpty(businessField.Value) && businessField.Model.Sources.Count != 0)
                {
                    Field artField = new Field(pool, businessField.Model.Name) { Zone = businessField.Model.Zone };
                    artField.Value = businessField.Model.Value;
                    Annotation rawValueAnnotation = businessField.Model.Annotations[BobResult.RawValueAnnotation];
                    if (rawValueAnnotation != null)
                    {
                        artField.Annotations.Add(new Annotation(pool, BobResult.RawValueAnnotation, rawValueAnnotation.Value));
                    }

                    if (businessField.Model.Sources[0] is ImageSource originalSource)
                    {
                        ImageSource source = (ImageSource)pool.ImportNode(originalSource);
                        artField.Sources.Add(source);
                    }

                    artRow.Fields.Add(artField);
                }
            }

            // Second-line fields go into the same training row as the main fields, but without the
            // raw value annotation.
            foreach (XmlBusinessField businessField in tableRow.SecondLineFields)
            {
                if (!string.IsNullOrEmpty(businessField.Value) && businessField.Model.Sources.Count != 0)
                {
                    Field artField = new Field(pool, businessField.Model.Name) { Zone = businessField.Model.Zone };
                    artField.Value = businessField.Value;
                    if (businessField.Model.Sources[0] is ImageSource originalSource)
                    {
                        ImageSource source = (ImageSource)pool.ImportNode(originalSource);
                        artField.Sources.Add(source);
                    }
                    artRow.Fields.Add(artField);
                }
            }
        }

        /// <summary>
        /// Sets things up for the Art Interface and the calls it
        /// </summary>
        /// <param name="pool"></param>
        /// <param name="businessDoc"></param>
        /// <returns></returns>
        private static DataPool CallTAC(DataPool pool, BusinessDocument businessDoc)
        {
            try
            {
                // The first document is completed, with the table identified by ART_TABLE_NAME.
                // Any exception is traced and becomes a null result, and the callers then leave
                // the table alone.
                return AITableAutoCompletion.CompleteTable(pool.RootNode.Documents[0], null, ART_TABLE_NAME);
            }
            catch (Exception ex)
            {
                trace.WriteError("Error calling TAC", ex);
                return null;
            }
        }

        /// <summary>
        /// Process the Table data returned from ART
        /// </summary>
        /// <param name="artDoc">Root document node</param>
        /// <param name="businessTable">FormBuilder's table business field</param>
        /// <param name="startingRow">Optional starting row</param>
        private static void ProcessTACResult(Document artDoc, InvoiceTableBusinessField businessTable, InvoiceTableRow startingRow)
        {
            // The whole merge runs inside one try block. An exception is traced and leaves the
            // table with whatever rows were added before it.
            try
            {
                // A missing document, a missing training table or an empty table each leave the
                // business table unchanged.
                if (artDoc == null)
                {
                    return;
                }

                Table artTable = artDoc.Fields[ART_TABLE_NAME] as Table;
                if (artTable == null)
                {
                    return;
                }
                if (artTable.Rows.Count == 0)
                {
                    return;
                }

                int startingRowImageIndex = 0;
                int startingRowTopY = 0;

                // The current selection is cleared before any rows are replaced.
                if (businessTable.SelectionScope.SelectedItem != null)
                {
                    businessTable.SelectionScope.SelectedItem.IsSelected = false;
                }

                // Without a starting row the table is rebuilt, so both the business rows and the
                // model table's rows are emptied.
                if (startingRow == null)
                {
                    // Remove all existing rows before starting
                    businessTable.InvoiceTableRows.Clear();
                    ((Table)businessTable.Model).Rows.Clear();
                }
                else
                {
                    // The starting row's position is its page, meaning its index among the
                    // business document's sources, and its smallest non-zero field top.
                    // DeleteExistingRowsBehind removes that row and every row after the position.
                    startingRowImageIndex = GetRowImageIndex(startingRow.Document.Model, startingRow.Model as TableRow);
                    startingRowTopY = GetTopY(startingRow.Model as TableRow);

                    DeleteExistingRowsBehind(businessTable, startingRowImageIndex, startingRowTopY);
                }

                // Now walk through the results from TAC
                DataPool iccPool = businessTable.Model.OwnerDataPool;
                // Table-level annotations from the result go onto the business table, with
                // ModifiedZone added when the result table has a value.
                CopyAnnotationsAndSetModified(artTable, businessTable.Model);
                foreach (TableRow artRow in artTable.Rows)
                {
                    // Gives each result row a zone covering its fields and sets its source to the
                    // first field source.
                    encloseZone(artRow);

                    if (startingRow != null)
                    {
                        // Result rows on an earlier page than the starting row, or on the same
                        // page with a higher top, are skipped, because those rows were kept in the
                        // table. A result row with no image source has index -1 and is skipped
                        // whenever the starting row has one. Example: the start is at index 1, top
                        // 300. A result row at index 1, top 250 is skipped; one at top 300, or one
                        // at index 2, is added.
                        int rowImageIndex = GetRowImageIndex(artDoc, artRow);

                        if (startingRow != null && rowImageIndex < startingRowImageIndex)
                        {
                            continue;
                        }

                        if (startingRow != null && rowImageIndex == startingRowImageIndex)
                        {
                            if (GetTopY(artRow) < startingRowTopY)
                            {
                                continue;
                            }
                        }
                    }

                    // Each result row is rebuilt in the business pool; the result fields and their
                    // image sources are imported into that pool.
                    TableRow newRow = new TableRow(iccPool);
                    CopyAnnotationsAndSetModified(artRow, newRow);

                    foreach (Field artField in artRow.Fields)
                    {
                        // A returned field without an image source is added without a source.
                        ImageSource source = artField.Sources.Count > 0 ? artField.Sources[0] as ImageSource : null;
                        Field newField = new Field(iccPool, artField.Name) { Value = artField.Value, Zone = artField.Zone, State = artField.State };
                        if (source != null)
                        {
                            ImageSource newSource = (ImageSource)iccPool.ImportNode(source);
                            newField.Sources.Add(newSource);
                        }
                        CopyAnnotationsAndSetModified(artField, newField);
                        newRow.Fields.Add(newField);
                    }

                    // Sample rows are those that still carry the marker written when the pool was
                    // built.
                    bool isSampleRow = IsSampleRow(artRow);

                    bool resetImage = false;
                    // resetImage is set only for sample rows during a rebuild of the whole table.
                    if (isSampleRow && startingRow == null)
                    {
                        resetImage = true;
                    }

                    // first check if this is a new row or already existing
                    trace.WriteFiner("Add table row to businesstable");
                    InvoiceTableRow addedRow = businessTable.AddTacResultRow(newRow, isSampleRow, resetImage);
                    trace.WriteFiner("Table row added");

                    // then enclose the zone of the new rows, so the memorized rows get also the encolsed zone
                    encloseZone(addedRow);

                }

                // tells the form builder that the value of the face value
                // fields have to be re-evaluated
                BusinessDocument businessDoc = businessTable.Document;

                // Cleanup identical rows        
                TableAutoCompletion.CleanupIdenticalRows(businessTable);

                // This is raised only when the merge finished without an exception.
                businessDoc.OnTableRowsChanged();
            }
            catch (Exception ex)
            {
                trace.WriteError("Error processing results from TAC", ex);
            }
        }

        /// <summary>
        /// Grid version of the merge. Model rows at indexes up to startingRow.RowIndex are kept,
        /// later indexes are filled from the result row with the same index, and model rows past
        /// the last result index are removed. The grid's rows collection is cleared here. Example:
        /// starting index 2, five model rows and seven result rows keep rows 0 to 2, replace 3 and
        /// 4, and append 5 and 6.
        /// </summary>
        private static void ProcessTACResult(Document document, BusinessDataGrid businessTable, FieldRow startingRow)
        {
            try
            {
                if (document == null)
                {
                    return;
                }

                Table artTable = document.Fields[ART_TABLE_NAME] as Table;
                if (artTable == null)
                {
                    return;
                }

                if (artTable.Rows.Count == 0)
                {
                    return;
                }

                if (businessTable.SelectionScope.SelectedItem != null)
                {
                    businessTable.SelectionScope.SelectedItem.IsSelected = false;
                }

                // Now walk through the results from ART
                DataPool iccPool = businessTable.Model.OwnerDataPool;
                CopyAnnotationsAndSetModified(artTable, businessTable.Model);

                businessTable.rows.Clear();
                int i = 0;
                foreach (TableRow artRow in artTable.Rows)
                {
                    encloseZone(artRow);

                    // Result rows at or before the starting index are not copied; the model's own
                    // rows at those indexes stay.
                    if (i > startingRow.RowIndex)
                    {
                        TableRow artTableRow = ConstructValRow(iccPool, artRow);

                        // i grows by one for each result row, so appending at the end places the
                        // new row at index i.
                        if (i >= ((Table)businessTable.Model).Rows.Count)
                        {
                            ((Table)businessTable.Model).Rows.Add(artTableRow);
                        }
                        else
                        {
                            ((Table)businessTable.Model).Rows[i] = artTableRow;
                        }
                    }

                    // After the loop, i equals the number of result rows, and the loop that
                    // follows trims the model to that length. Example: four result rows against
                    // six model rows remove rows 5 and 4, highest first.
                    i++;
                }

                // Remove rows that did not ART put back
                for (int k = ((Table)businessTable.Model).Rows.Count - 1; k >= i; k--)
                {
                    ((Table)businessTable.Model).Rows.RemoveAt(k);
                }
            }
            catch (Exception ex)
            {
                trace.WriteError("Error processing results from TAC", ex);
            }
        }

        /// <summary>
        /// Copies one result row into the business pool. A field's source is mapped back to the
        /// original page image through newGuidToOldImage, and a clone of that image is attached. A
        /// field whose source is not an imported page image gets no source. The maps must still be
        /// filled when this runs, which is why the callers clear them only afterwards.
        /// </summary>
        private static TableRow ConstructValRow(DataPool iccPool, TableRow artRow)
        {
            TableRow validationRow = new TableRow(iccPool);
            CopyAnnotationsAndSetModified(artRow, validationRow);

            // Find all fields of interest
            foreach (Field artField in artRow.Fields)
            {
                ImageSource source = null;
                if (artField.Sources.Count > 0)
                {
                    source = artField.Sources[0] as ImageSource;
                }

                ImageSource origSource = null;
                ImageSource newSource = null;

                if (source != null)
                {
                    Guid sourceGuid = source.Guid;
                    if (newGuidToOldImage.ContainsKey(sourceGuid))
                    {
                        origSource = newGuidToOldImage[sourceGuid];
                    }
                }

                Field newField = new Field(iccPool, artField.Name) { Value = artField.Value, Zone = artField.Zone, State = artField.State };
                if (origSource != null)
                {
                    newField.Sources.Add(origSource.Clone() as ImageSource);
                }

                CopyAnnotationsAndSetModified(artField, newField);

                validationRow.Fields.Add(newField);
            }

            trace.WriteFiner("Table row added");

            // then enclose the zone of the new rows, so the memorized rows get also the encolsed zone
            encloseZone(validationRow);

            return validationRow;
        }

        /// <summary>
        /// Copy individual ART annotations to the business table
        /// </summary>
        /// <param name="from">ART object</param>
        /// <param name="to">Business object</param>
        private static void CopyAnnotations(Field from, Field to)
        {
            // Keys already on the target are overwritten with the source value, and missing keys
            // are created in the target's own pool. Target annotations whose key is not on the
            // source are kept.
            foreach (Annotation artAnnotation in from.Annotations)
            {
                Annotation busAnnotation = to.Annotations[artAnnotation.Key];
                if (busAnnotation == null)
                {
                    busAnnotation = new Annotation(to.OwnerDataPool, artAnnotation.Key);
                    to.Annotations.Add(busAnnotation);
                }

                busAnnotation.Value = artAnnotation.Value;
            }
        }

        /// <summary>
        /// Copy individual ART annotations to the business table
        /// </summary>
        /// <param name="from">ART object</param>
        /// <param name="to">Business object</param>
        private static void CopyAnnotationsAndSetModified(Field from, Field to)
        {
            CopyAnnotations(from, to);

            // ModifiedZone = true is added whenever the source has a non-empty value. A new
            // annotation object is created and added on each call, not looked up first.
            var value = from.Value;
            if (!string.IsNullOrEmpty(value))
            {
                to.Annotations.Add(new Annotation(to.OwnerDataPool, "ModifiedZone", "true"));
            }
        }

        /// <summary>
        /// Removes every business row at or after the given position: rows without an image source,
        /// rows on a later page, and rows on the same page whose top is not above startingRowTopY.
        /// A row with no non-zero top reads as -1 and is kept on the starting page. Rows are
        /// collected first and deleted after the scan, so the indexed loop is not disturbed.
        /// Example: with the start at page 0, top 200, a row at (0,150) stays, while rows at
        /// (0,200) and (1,50) go.
        /// </summary>
        private static void DeleteExistingRowsBehind(InvoiceTableBusinessField businessTable, int startingRowImageIndex, int startingRowTopY)
        {
            Document doc = businessTable.Document.Model;

            List<InvoiceTableRow> del = new List<InvoiceTableRow>();

            for (int i = businessTable.InvoiceTableRows.Count - 1; i >= 0; i--)
            {
                TableRow row = businessTable.InvoiceTableRows[i].Model as TableRow;
                int rowImageIndex = GetRowImageIndex(doc, row);

                if (rowImageIndex == -1)
                {
                    del.Add(businessTable.InvoiceTableRows[i]);
                    continue;
                }

                if (rowImageIndex < startingRowImageIndex)
                {
                    continue;
                }

                if ((rowImageIndex == startingRowImageIndex) && (GetTopY(row) < startingRowTopY))
                {
                    continue;
                }

                del.Add(businessTable.InvoiceTableRows[i]);
            }

            foreach (InvoiceTableRow row in del)
            {
                businessTable.InvoiceTableRows.DeleteRow(row);
            }
        }

        /// <summary>
        /// Applies the same rule to the rows of the grid's model table, removing each collected row
        /// by reference.
        /// </summary>
        private static void DeleteExistingRowsBehind(BusinessDataGrid businessTable, int startingRowImageIndex, int startingRowTopY)
        {
            Document doc = businessTable.Document.Model;

            List<TableRow> del = new List<TableRow>();
            for (int i = ((Table)businessTable.Model).Rows.Count - 1; i >= 0; i--)
            {
                TableRow row = ((Table)businessTable.Model).Rows[i] as TableRow;
                int rowImageIndex = GetRowImageIndex(doc, row);

                if (rowImageIndex == -1)
                {
                    del.Add(row);
                    continue;
                }

                if (rowImageIndex < startingRowImageIndex)
                {
                    continue;
                }

                if ((rowImageIndex == startingRowImageIndex) && (GetTopY(row) < startingRowTopY))
                {
                    continue;
                }

                del.Add(row);
            }

            foreach (TableRow row in del)
            {
                ((Table)businessTable.Model).Rows.Remove(row);
            }
        }

        /// <summary>
        /// Returns the smallest non-zero Zone.Y among the row's fields, or -1 when every field has
        /// Y 0 or there are no fields; a Y of zero counts as no position. Example: fields at Y 0,
        /// 140 and 120 give 120.
        /// </summary>
        private static int GetTopY(TableRow row)
        {
            int top = -1;
            foreach (Field field in row.Fields)
            {
                if (field.Zone.Y == 0)
                {
                    continue;
                }

                if (top != -1)
                {
                    if (field.Zone.Y >= top)
                    {
                        continue;
                    }
                }

                top = field.Zone.Y;
            }

            return top;
        }

        /// <summary>
        /// The first field that has any source decides: its first source is returned if it is an
        /// image source, otherwise null, and later fields are not checked.
        /// </summary>
        private static ImageSource GetImageSource(TableRow row)
        {
            ImageSource retval = null;

            foreach (Field field in row.Fields)
            {
                if (field.Sources == null)
                {
                    continue;
                }
                if (field.Sources.Count == 0)
                {
                    continue;
                }

                retval = field.Sources[0] as ImageSource;
                break;
            }

            return retval;
        }

        /// <summary>
        /// Position of the row's image among the document's sources, matched by GUID. Returns -1
        /// when the row has no image source or its GUID is not among them. Non-image sources still
        /// count toward the index.
        /// </summary>
        private static int GetRowImageIndex(Document document, TableRow row)
        {
            ImageSource rowSource = GetImageSource(row);
            if (rowSource == null)
            {
                return -1;
            }

            for (int i = 0; i < document.Sources.Count; i++)
            {
                ImageSource docSource = document.Sources[i] as ImageSource;
                if (docSource == null)
                {
                    continue;
                }

                if (rowSource.Guid == docSource.Guid)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// True only when the row has an ART child whose Type child's text is exactly "Sample", the
        /// marker written by both BuildTrainingTableRow overloads.
        /// </summary>
        private static bool IsSampleRow(TableRow row)
        {
            IDataNode artNode = row.SelectSingleNode("ART");
            if (artNode == null)
            {
                return false;
            }

            IDataNode typeNode = artNode.SelectSingleNode("Type");
            if (typeNode == null)
            {
                return false;
            }

            if (typeNode.Text == "Sample")
            {
                return true;
            }

            return false;
        }

        #region helpers

        /// <summary>
        /// Computes an invoice row's zone from its fields, grouped by page. The page of the first
        /// field that has an image and a zone is the first page, and zones there are united into
        /// Zone. Zones on any other page are united into SecondSourceZone. The row takes the first
        /// such field's image, and the first field on another page sets SecondSourcePage and
        /// HasSecondSource.
        /// </summary>
        public static void encloseZone(InvoiceTableRow row)
        {
            Rect recRow1 = new Rect();
            Rect recRow2 = new Rect();
            bool first = true;
            bool second = true;
            int firstPageNumer = -1;
            foreach (XmlBusinessField field in row.Fields)
            {
                // Main fields count when their zone is not both zero wide and zero high;
                // second-line fields below need a non-zero width and a non-zero height.
                if (field.Image != null && !TableAutoCompletion.RectIsEmpty(field.Zone))
                {
                    int sourceNumber = field.Image.Model.GetSource().PageNumber;
                    if (firstPageNumer == -1 || firstPageNumer == sourceNumber)
                    {
                        // The first qualifying field decides the first page, because
                        // firstPageNumer is still -1 when it is reached.
                        if (RectIsEmpty(recRow1))
                        {
                            recRow1 = field.Zone;
                        }
                        else
                        {
                            recRow1 = encloseZone(recRow1, field.Zone);
                        }

                        if (first)
                        {
                            first = false;
                            row.Image = field.Image;
                            firstPageNumer = field.Image.ImageSource.PageNumber;
                        }
                    }
                    else
                    {
                        if (RectIsEmpty(recRow2))
                        {
                            recRow2 = field.Zone;
                        }
                        else
                        {
                            recRow2 = encloseZone(recRow2, field.Zone);
                        }

                        if (second)
                        {
                            second = false;
                            row.SecondSourcePage = field.Image.ImageSource.PageNumber;
                            row.HasSecondSource = true;
                        }
                    }
                }
            }

            // Second-line fields extend the same two zones. If no main field had a zone, the first
            // of them sets the page and the image.
            foreach (XmlBusinessField field in row.SecondLineFields)
            {
                if (field.Image != null)
                {
                    if ((field.Zone.Width != 0) && (field.Zone.Height != 0))
                    {
                        int sourceNumber = field.Image.Model.GetSource().PageNumber;
                        if (firstPageNumer == -1 || firstPageNumer == sourceNumber)
                        {
                            if (RectIsEmpty(recRow1))
                            {
                                recRow1 = field.Zone;
                            }
                            else
                            {
                                recRow1 = encloseZone(recRow1, field.Zone);
                            }

                            if (first)
                            {
                                first = false;
                                row.Image = field.Image;
                                firstPageNumer = field.Image.Model.GetSource().PageNumber;
                            }
                        }
                        else
                        {
                            if (RectIsEmpty(recRow2))
                            {
                                recRow2 = field.Zone;
                            }
                            else
                            {
                                recRow2 = encloseZone(recRow2, field.Zone);
                            }

                            if (second)
                            {
                                second = false;
                                row.SecondSourcePage = field.Image.ImageSource.PageNumber;
                                row.HasSecondSource = true;
                            }
                        }
                    }
                }
            }

            // Zone is always written, even when no field qualified and it stays a zero-size Rect.
            // The second zone is written only when HasSecondSource is true, and this method only
            // ever sets that flag, never clears it.
            row.Zone = recRow1;
            if (row.HasSecondSource)
            {
                row.SecondSourceZone = recRow2;
            }
        }

        /// <summary>
        /// Grid-row version. It unites the zones of fields that have a source, a non-empty zone and
        /// a visible column in the output group, split between the first page seen and any other
        /// page. Each zone is written only when a field on that page was found, so an earlier value
        /// remains when none was.
        /// </summary>
        public static void encloseZone(FieldRow row, OutputGroup table)
        {
            Rectangle recRow1 = new Rectangle();
            Rectangle recRow2 = new Rectangle();
            bool first = true;
            bool second = true;
            row.FirstSourcePage = -1;
            row.SecondSourcePage = -1;
            foreach (Field field in row.drow.Fields)
            {
                if (field.Sources.Count > 0)
                {
                    // System.Drawing.Rectangle.IsEmpty is true only when X, Y, width and height
                    // are all zero, so a zone at the origin that has a size still counts.
                    if (!field.Zone.IsEmpty)
                    {
                        // A field with no matching column, or with no output group at all, is not
                        // visible and adds nothing.
                        if (IsVisible(field.Name, table))
                        {
                            int sourceNumber = field.Sources[0].PageNumber;
                            if (row.FirstSourcePage == -1 || row.FirstSourcePage == sourceNumber)
                            {
                                if (recRow1.IsEmpty)
                                {
                                    recRow1 = field.Zone;
                                }
                                else
                                {
                                    recRow1 = encloseZone(recRow1, field.Zone);
                                }

                                if (first)
                                {
                                    first = false;
                                    row.FirstSourcePage = sourceNumber;
                                }
                            }
                            else
                            {
                                if (recRow2.IsEmpty)
                                {
                                    recRow2 = field.Zone;
                                }
                                else
                                {
                                    recRow2 = encloseZone(recRow2, field.Zone);
                                }

                                if (second)
                                {
                                    second = false;
                                    row.SecondSourcePage = sourceNumber;
                                }
                            }
                        }
                    }
                }
            }

            if (!first)
            {
                // The integer Rectangle is converted to a System.Windows Rect for the row.
                row.FirstSourceZone = new Rect(recRow1.X, recRow1.Y, recRow1.Width, recRow1.Height);
            }

            if (!second)
            {
                row.SecondSourceZone = new Rect(recRow2.X, recRow2.Y, recRow2.Width, recRow2.Height);
            }
        }

        /// <summary>
        /// Returns the visibility of the first output-group field whose data source field has this
        /// name, or false when there is no group or no match.
        /// </summary>
        private static bool IsVisible(string name, OutputGroup table)
        {
            bool retval = false;

            if (table != null)
            {
                for (int i = 0; i < table.Fields.Count; i++)
                {
                    if (table.Fields[i].DataSourceField.Name == name)
                    {
                        retval = table.Fields[i].PresentationProperties.Visible;
                        break;
                    }
                }
            }

            return retval;
        }

        /// <summary>
        /// Version for training and result rows. It unites the zones of fields that have a source
        /// and a non-empty zone into row.Zone, and replaces the row's sources with a clone of the
        /// first such field's first source. If no field qualifies, Zone becomes an empty rectangle
        /// and the sources are left as they were, which FindRowInResult relies on when it checks
        /// the source count again.
        /// </summary>
        public static void encloseZone(TableRow row)
        {
            Rectangle recRow1 = new Rectangle();
            bool first = true;

            foreach (Field field in row.Fields)
            {
                if (field.Sources.Count > 0)
                {
                    if (!field.Zone.IsEmpty)
                    {
                        if (recRow1.IsEmpty)
                        {
                            recRow1 = field.Zone;
                        }
                        else
                        {
                            recRow1 = encloseZone(recRow1, field.Zone);
                        }

                        if (first)
                        {
                            first = false;
                            row.Sources.Clear();
                            row.Sources.Add(field.Sources[0].Clone() as Source);
                        }
                    }
                }
            }
            row.Zone = recRow1;
        }

        /// <summary>
        /// Bounding box of two WPF rectangles. Rect.IsEmpty is true only for Rect.Empty, not for a
        /// zero-size Rect, so a zero-size rect2 still takes part. Example: (10,10,20,20) and
        /// (5,25,10,20) give X 5, Y 10, width 30 - 5 = 25 and height 45 - 10 = 35.
        /// </summary>
        public static Rect encloseZone(Rect rect1, Rect rect2)
        {
            if (rect2.IsEmpty)
            {
                return rect1;
            }

            Rect retRect = new Rect(rect1.Location, rect1.Size);

            double rect2X = rect2.X;
            double rect2R = rect2.X + rect2.Width;
            double rect2Y = rect2.Y;
            double rect2B = rect2.Y + rect2.Height;

            double rect1X = rect1.X;
            double rect1R = rect1.X + rect1.Width;
            double rect1Y = rect1.Y;
            double rect1B = rect1.Y + rect1.Height;

            if (rect2X < rect1X)
            {
                retRect.X = rect2X;
            }

            if (rect2Y < rect1Y)
            {
                retRect.Y = rect2Y;
            }

            // Width and height are measured from the left and top already chosen to whichever
            // right and bottom edge lies farther out.
            retRect.Width = rect2R > rect1R ? rect2R - retRect.X : rect1R - retRect.X;
            retRect.Height = rect2B > rect1B ? rect2B - retRect.Y : rect1B - retRect.Y;

            return retRect;
        }

        /// <summary>
        /// Integer version of the bounding box above; here rect2 is skipped only when all four of
        /// its values are zero.
        /// </summary>
        private static Rectangle encloseZone(Rectangle rect1, Rectangle rect2)
        {
            if (rect2.IsEmpty)
            {
                return rect1;
            }

            Rectangle retRect = new Rectangle(rect1.Location, rect1.Size);

            int rect2X = rect2.X;
            int rect2R = rect2.X + rect2.Width;
            int rect2Y = rect2.Y;
            int rect2B = rect2.Y + rect2.Height;

            int rect1X = rect1.X;
            int rect1R = rect1.X + rect1.Width;
            int rect1Y = rect1.Y;
            int rect1B = rect1.Y + rect1.Height;

            if (rect2X < rect1X)
            {
                retRect.X = rect2X;
            }

            if (rect2Y < rect1Y)
            {
                retRect.Y = rect2Y;
            }

            retRect.Width = rect2R > rect1R ? rect2R - retRect.X : rect1R - retRect.X;
            retRect.Height = rect2B > rect1B ? rect2B - retRect.Y : rect1B - retRect.Y;

            return retRect;
        }

        private static void CleanupIdenticalRows(InvoiceTableBusinessField table)
        {
        }

        /// <summary>
        /// Empty means zero width and zero height. The position is ignored, and a zone with only
        /// one zero side is not empty.
        /// </summary>
        public static bool RectIsEmpty(Rect rect)
        {
            bool returnValue = false;

            if (rect.Height == 0 && rect.Width == 0)
            {
                returnValue = true;
            }

            return returnValue;
        }

        /// <summary>
        /// Counts the zones in both main and second-line fields that RectIsEmpty does not treat as
        /// empty; the foreach casts each field to InvoiceItemBusinessField.
        /// </summary>
        private static int NumberOfZones(InvoiceTableRow row)
        {
            int zoneCount = 0;

            foreach (InvoiceItemBusinessField zone in row.Fields)
            {
                if (!RectIsEmpty(zone.Zone))
                {
                    zoneCount++;
                }
            }

            foreach (InvoiceItemBusinessField zone in row.SecondLineFields)
            {
                if (!RectIsEmpty(zone.Zone))
                {
                    zoneCount++;
                }
            }

            return zoneCount;
        }

        #endregion
    }
}
