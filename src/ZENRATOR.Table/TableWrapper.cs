namespace ZENRATOR.Table
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text;

    using DrabeTix.Data.Xml;
    using DrabeTix.Diagnostics.Tracing;

    /// <summary>
    /// Wrapper for sst: stt and advanced table algorithm
    /// </summary>
    public class TableWrapper
    {
        /// <summary>
        /// The tracer.
        /// </summary>
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(TableAlgorithm));

        /// <summary>
        /// Gets the model id.
        /// </summary>
        /// <value>
        /// The model id.
        /// </value>
        public static string ModelIdAnnotationName = "__ModelId";

        /// <summary>
        /// The raw value annotation name
        /// </summary>
        public static string RawValueAnnotationName = "__RawValue";

        /// <summary>
        /// Initializes static members of the <see cref="TableWrapper"/> class.
        /// </summary>
        static TableWrapper()
        {
            // Routes trace output from the algorithm and the translator into this class's tracer,
            // so any call into the wrapper sets up logging before those classes write anything.
            TableAlgorithm.Trace = OnTrace;
            DataTranslator.Trace = OnTrace;
        }

        /// <summary>
        /// Adds the annotation.
        /// </summary>
        /// <param name="field">The field.</param>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        public static void AddAnnotation(Field field, string name, string value)
        {
            // An existing annotation of the same name is overwritten rather than duplicated, so
            // calling this twice leaves one annotation holding the last value.
            Annotation anno = field.Annotations[name];
            if (anno == null)
            {
                anno = new Annotation(field.OwnerDataPool, name);
                field.Annotations.Add(anno);
            }

            anno.Value = value;
        }

        /// <summary>
        /// Builds the table.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="table">The table.</param>
        /// <param name="lines">The lines.</param>
        private static void BuildTable(Document document, Table table, TableLine[] lines)
        {
            DataPool pool = document.OwnerDataPool;
            Source[] sources = document.Sources.Cast<Source>().ToArray();

            // The rows are built into a separate array first because confirmed lines index into
            // the current rows by their original number, and those rows must still be there until
            // every line has been resolved.
            TableRow[] rows = new TableRow[lines.Length];
            for (int i = 0; i < lines.Length; i++)
            {
                // A confirmed line with an original line number keeps its existing row object; any
                // other line, including a confirmed one with a negative number, gets a newly built
                // row.
                if (lines[i].Confirmed && lines[i].OriginalLineNumber >= 0)
                {
                    rows[i] = (TableRow)table.Rows[lines[i].OriginalLineNumber];
                }
                else
                {
                    rows[i] = BuildTableRow(sources, lines[i], pool);
                }
            }

            // The table is cleared only after all rows have been resolved; clearing earlier would
            // break the lookup by original line number.
            table.Rows.Clear();
            foreach (TableRow row in rows)
            {
                table.Rows.Add(row);
            }
        }

        /// <summary>
        /// Builds the table row.
        /// </summary>
        /// <param name="sources">The sources.</param>
        /// <param name="line">The line.</param>
        /// <param name="pool">The pool.</param>
        /// <returns>New Xml TableRow</returns>
        private static TableRow BuildTableRow(Source[] sources, TableLine line, DataPool pool)
        {
            // The page number is used directly as an index into the document sources, so it must
            // lie between zero and the source count minus one.
            int pageIndex = line.PageNumber;
            Source source = sources[pageIndex];
            Source sourceNext = null;
            // The following page is passed along only when one exists; on the last page the next
            // source stays null.
            if (pageIndex < sources.Length - 1)
            {
                sourceNext = sources[pageIndex + 1];
            }

            TableRow row = DataTranslator.ToTableRow(line, pool, source, sourceNext);
            
            return row;
        }

        /// <summary>
        /// Extracts the table with the given model and the given pages.
        /// </summary>
        /// <param name="pages">The pages.</param>
        /// <param name="model">The model.</param>
        /// <param name="configuredColumns">The configured columns.</param>
        /// <param name="parameters">The parameters.</param>
        /// <returns>Tablelines</returns>
        public static TableLine[] Extract(FulltextContainer pages, string model, ColumnDescription[] configuredColumns, TableParams parameters)
        {
            try
            {
                TableModel[] columns = TableModel.DeserializeModels(model, configuredColumns, parameters, OnTrace);
                // Models flagged as unusable are dropped before dumping and extraction, so they
                // never produce lines.
                columns = columns.Where(t => !t.Unusable).ToArray();

                // Dumping is switched on only by the presence of this file next to the executing
                // assembly; its content is never read.
                string modelDumpFile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "dumptablemodels.xml");
                if (File.Exists(modelDumpFile))
                {
                    // The dump name carries a sortable timestamp with colons replaced by dashes,
                    // since colons are not allowed in Windows file names, so each extraction
                    // writes its own file.
                    using (StreamWriter writer = new StreamWriter(Path.GetDirectoryName(modelDumpFile) + "\\" + Path.GetFileNameWithoutExtension(modelDumpFile) + "_" + string.Format("{0:s}", DateTime.Now).Replace(":", "-") + ".txt", false, Encoding.UTF8))
                    {
                        writer.WriteLine(model); // write xml model at top of document
                        writer.WriteLine();
                        foreach (var td in columns)
                        {
                            td.Dump(writer, pages);
                        }
                    }
                }

                return TableAlgorithm.Extract(pages, columns, parameters);
            }
            catch (Exception ex)
            {
                // The error is logged and then rethrown unchanged, so callers still receive the
                // original exception.
                trace.WriteError("Error in TableAlgorithm:Extract: " + ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Gets the page number for a field.
        /// </summary>
        /// <param name="field">The field.</param>
        /// <returns>Int</returns>
        public static int GetPageNumber(IField field)
        {
            SourceCollection sources;
            // Sources are searched in order: the field's parent document, then the pool's only
            // document, then the pool's root node; the first non-empty collection wins.
            if (field.ParentDocument != null && field.ParentDocument.Sources.Count > 0)
            {
                // .. take parent document
                sources = field.ParentDocument.Sources;
            }
            else if (field.OwnerDataPool.RootNode.Documents.Count == 1 && field.OwnerDataPool.RootNode.Documents[0].Sources.Count > 0)
            {
                // .. take the single document of the pool
                sources = field.OwnerDataPool.RootNode.Documents[0].Sources;
            }
            else if (field.OwnerDataPool.RootNode.Sources.Count > 0)
            {
                // .. take the sources of the pool's root node
                sources = field.OwnerDataPool.RootNode.Sources;
            }
            else
            {
                throw new ArgumentOutOfRangeException("Cannot determine page number of field " + field.Name + ": No sources found");
            }

            // With a single source the field's own sources are not inspected, so a field without
            // sources still yields page zero here.
            if (sources.Count == 1)
            {
                // one source is always the first source
                return 0;
            }

            for (int i = 0; i < sources.Count; i++)
            {
                // find the guid of the source in the collection of sources
                if (field.Sources[0].Guid == sources[i].Guid)
                {
                    return i;
                }
            }

            throw new ArgumentOutOfRangeException("Cannot determine page number of field " + field.Name);
        }

        /// <summary>
        /// Gets the page numbers for the given row. To be used for the multipage algorithm wrapper.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <returns>paginitions</returns>
        public static int[] GetPageNumbers(TableRow row)
        {
            // Holds one entry per column in column order; an exception from any column's page
            // lookup aborts the whole call.
            int[] pages = new int[row.Columns.Count];
            for (int i = 0; i < row.Columns.Count; i++)
            {
                pages[i] = GetPageNumber(row.Columns[i]);
            }

            return pages;
        }

        /// <summary>
        /// Increase all success counters of models that created lines that are equal to lines in the associated list.
        /// </summary>
        /// <param name="associatedLines">The associated lines.</param>
        /// <param name="tableModels">The table models.</param>
        private static void IncreaseSuccessCounters(TableLinePair[] associatedLines, List<TableModel> tableModels)
        {
            // for every model, count the number of lines that were created by it in a confirmed situation
            foreach (TableModel model in tableModels)
            {
                // A model is credited both for lines created under its own id and for lines whose
                // creator id plus a trailing dollar sign equals the model id.
                int numConfirmedLines = associatedLines.Count(x => x.Identical && (x.CreatorModel == model.Id || x.CreatorModel + "$" == model.Id));
                model.NumSuccessfulRows += numConfirmedLines;
            }
        }

        /// <summary>
        /// Learns the specified lines.
        /// </summary>
        /// <param name="associatedLines">The table lines.</param>
        /// <param name="pages">The sources.</param>
        /// <param name="modelStr">The model.</param>
        /// <param name="parameters">The parameters.</param>
        /// <returns>New model</returns>
        public static string Learn(TableLinePair[] associatedLines, FulltextContainer pages, string modelStr, TableParams parameters)
        {
            try
            {
                // load model
                List<TableModel> tableModels = TableModel.DeserializeModels(modelStr, parameters, OnTrace).ToList();

                // adjust success counters of models
                IncreaseSuccessCounters(associatedLines, tableModels);

                List<TableLine> lines = new List<TableLine>();
                // Delete sides of the pairs are treated as confirmed training lines and insert
                // sides as unconfirmed ones; both are cloned, so the later selection and training
                // steps do not touch the caller's pair objects, although the Confirmed flag is set
                // on the originals.
                foreach (TableLine line in associatedLines.Select(x => x.GetDelete()).Where(x => x != null).ToArray())
                {
                    line.Confirmed = true;
                    lines.Add((TableLine)line.Clone());
                }

                foreach (TableLine line in associatedLines.Select(x => x.GetInsert()).Where(x => x != null).ToArray())
                {
                    line.Confirmed = false;
                    lines.Add((TableLine)line.Clone());
                }

                // prepare lines for learning
                if (parameters.Algorithm != TableParams.AlgorithmEnum.Global)
                {
                    TableLine.SelectTrainableLines(lines);
                }

                // start learning
                tableModels = TableAlgorithm.TrainTable(lines.ToArray(), tableModels, pages, false, true, parameters);

                // serialize learning result
                return TableModel.SerializeModels(tableModels);
            }
            catch (Exception ex)
            {
                trace.WriteError("Error in TableAlgorithm:Learn: " + ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Reduces the table row to contain only the good parts.
        /// </summary>
        /// <param name="row">The table row.</param>
        /// <param name="knownColumns">The known columns.</param>
        /// <returns>Null if can't</returns>
        public static TableRow MakeRowConsistent(TableRow row, ColumnDescription[] knownColumns)
        {
            // Works on a clone, so columns removed below never disappear from the caller's row.
            row = (TableRow)row.Clone();

            // remove columns that are not known ...
            for (int i = 0; i < row.Columns.Count;)
            {
                // A column is dropped when its name is not among the known columns, its zone is
                // empty, or it has no sources; the last check keeps the page lookup from indexing
                // an empty source list. Duplicate known names make SingleOrDefault throw.
                if (knownColumns.Where(x => x.Name == row.Columns[i].Name).SingleOrDefault() == null || row.Columns[i].Zone.IsEmpty || row.Columns[i].Sources.Count == 0)
                {
                    row.Columns.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }

            // Returns null when no usable column remains, and callers skip such rows.
            if (row.Columns.Count == 0)
            {
                return null;
            }

            // determine page numbers ...
            int[] pageNumbers = GetPageNumbers(row);
            int minPageNumber = pageNumbers.Min();

            // A row whose columns are spread further apart than adjacent pages, for example pages
            // 2 and 4, is rejected; pages 2 and 3 are accepted.
            if (pageNumbers.Max() > minPageNumber + 1)
            {
                // we dont like tables that extend over more than 2 pages
                trace.WriteInfo("Skipping table row for learning because it extends over more than 2 pages");
                return null;
            }

            // we dont need to split the row, since the table alg only needs the first source

            return row;
        }

        /// <summary>
        /// Executed on trace message.
        /// </summary>
        /// <param name="msg">The message.</param>
        /// <param name="level">The level.</param>
        private static void OnTrace(string msg, int level)
        {
            // Levels 1 to 6 map from error down to finest; any other value, including 0, is
            // written as fatal.
            switch (level)
            {
                case 1:
                    trace.WriteError(msg);
                    return;
                case 2:
                    trace.WriteWarning(msg);
                    return;
                case 3:
                    trace.WriteInfo(msg);
                    return;
                case 4:
                    trace.WriteFine(msg);
                    return;
                case 5:
                    trace.WriteFiner(msg);
                    return;
                case 6:
                    trace.WriteFinest(msg);
                    return;
                default:
                    trace.WriteFatal(msg);
                    return;
            }
        }

        /// <summary>
        /// Prepares the learn.
        /// </summary>
        /// <param name="linesRec">The lines rec.</param>
        /// <param name="linesVal">The lines val.</param>
        /// <param name="parameters">The parameters.</param>
        /// <returns>TableLines</returns>
        public static TableLinePair[] PrepareLearn(TableLine[] linesRec, TableLine[] linesVal, TableParams parameters)
        {
            try
            {
                return TableAlgorithm.PrepareLearn(linesRec, linesVal, parameters);
            }
            catch (Exception ex)
            {
                trace.WriteError("Error in TableWrapper:PrepareLearn: " + ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Translate row into lines
        /// </summary>
        /// <param name="rows">The row.</param>
        /// <param name="columnDescriptions">The column descriptions.</param>
        /// <param name="tableModels">A list with all table models used to create a line. (Only needed for TAC)</param>
        /// <param name="tac">if set to <c>true</c> [TAC].</param>
        /// <param name="parameters">The parameters.</param>
        /// <returns>
        /// TableLines
        /// </returns>
        internal static TableLine[] RowsToLines(TableRow[] rows, ColumnDescription[] columnDescriptions, IEnumerable<TableModel> tableModels, bool tac, TableParams parameters)
        {
            List<TableLine> tableLines = new List<TableLine>();

            // Null rows are skipped, so the result can be shorter than the input while
            // OriginalLineNumber still refers to the index in the input array.
            for (int i = 0; i < rows.Length; i++)
            {
                if (rows[i] != null)
                {
                    TableModel lineModel = null;
                    Annotation anno = ((Field)rows[i]).Annotations[TableWrapper.ModelIdAnnotationName];
                    if (anno != null)
                    {
                        // SingleOrDefault throws if two models share the annotated id; an id that
                        // matches no model leaves the line without a creator model.
                        lineModel = tableModels.Where(x => x.Id == anno.Value).SingleOrDefault();
                    }

                    // The column descriptions are refreshed from each row before translating it,
                    // and the updated set carries over to the following rows.
                    columnDescriptions = DataTranslator.UpdateColumnDescriptions(columnDescriptions, rows[i]);
                    var tableLine = DataTranslator.ToTableLine(rows[i], columnDescriptions, false, (lineModel == null) ? null : lineModel.Id, parameters);
                    if (tac)
                    {
                        // Only in auto-completion mode does a line remember its row index, which
                        // BuildTable later uses to reuse the confirmed row unchanged.
                        tableLine.OriginalLineNumber = i;
                    }

                    tableLines.Add(tableLine);
                }
            }

            return tableLines.ToArray();
        }

        /// <summary>
        /// Xml version of TableAutoCompletion.
        /// </summary>
        /// <param name="pool">The pool.</param>
        /// <param name="colDescriptions">The col descriptions.</param>
        /// <returns>Data Pool</returns>
        public static DataPool TableAutoCompletion(DataPool pool, ColumnDescription[] colDescriptions)
        {
            try
            {
                TableParams parameters = new TableParams();

                // A pool without documents, or whose first document has no table named
                // TrainingTable, is returned untouched.
                if ((pool.RootNode.Documents).Count == 0)
                {
                    return pool;
                }

                Table table = ((pool.RootNode.Documents[0].Fields)["TrainingTable"] as Table);

                // Modifies the given table
                if (table == null)
                {
                    return pool;
                }

                // The table is changed in place, so the returned pool is the same instance that
                // was passed in.
                TableAutoCompletion(table, colDescriptions, parameters);

                return pool;
            }
            catch (Exception ex)
            {
                trace.WriteError("Error in TableAlgorithm:TableAutoCompletion: " + ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// from StagingTool
        /// </summary>
        /// <param name="table">The table.</param>
        /// <param name="model">The model.</param>
        /// <param name="parameters">The parameters.</param>
        /// <returns>model</returns>
        public static string Learn(Table table, string model, TableParams parameters)
        {
            var columnDescriptions = GetColumnDescriptions(table, parameters);

            // build training lines
            List<TableLine> lines = new List<TableLine>();
            foreach (TableRow xmlLine in table.Rows)
            {
                // reduce line to valid part (page 1 and 2):
                TableRow row = MakeRowConsistent(xmlLine, columnDescriptions);
                if (row != null)
                {
                    // Rows rejected by MakeRowConsistent are left out of training, and lines get
                    // an empty creator model id.
                    lines.Add(DataTranslator.ToTableLine(row, columnDescriptions, false, string.Empty, parameters));
                }
            }

            // prepare lines for training
            var pair = PrepareLearn(new TableLine[0], lines.ToArray(), parameters);

            FulltextContainer fc = new FulltextContainerDatapool(table.ParentDocument, parameters);

            // start learning -> result is model
            return Learn(pair, fc, model, parameters);
        }

        /// <summary>
        /// Xml wrapper function for STT.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="sampleTable">The sample table.</param>
        /// <param name="model">The model string.</param>
        /// <param name="parameters">The parameters.</param>
        public static void Extract(Document document, Table sampleTable, string model, TableParams parameters)
        {
            var fc = new FulltextContainerDatapool(document, parameters);
            var columnDescriptions = GetColumnDescriptions(sampleTable, parameters);

            var lines = Extract(fc, model, columnDescriptions, parameters);
            // The result goes into a field named like the sample table; it is created only if the
            // document lacks one, otherwise its rows are replaced.
            Table resultTable = (Table)document.Fields[sampleTable.Name];
            if (resultTable == null)
            {
                resultTable = new Table(document.OwnerDataPool, sampleTable.Name);
                document.Fields.Add(resultTable);
            }

            BuildTable(document, resultTable, lines);
        }

        /// <summary>
        /// Xml version of TableAutoCompletion.
        /// </summary>
        /// <param name="table">The table.</param>
        public static void TableAutoCompletion(Table table)
        {
            // Uses the combined Traditional and TopDown flags with no column descriptions, so
            // columns are taken from the table itself.
            TableAutoCompletion(table, new TableParams() { Algorithm = TableParams.AlgorithmEnum.Traditional | TableParams.AlgorithmEnum.TopDown });
        }

        /// <summary>
        /// Xml version of TableAutoCompletion.
        /// </summary>
        /// <param name="table">The table.</param>
        /// <param name="parameters">The parameters.</param>
        public static void TableAutoCompletion(Table table, TableParams parameters)
        {
            TableAutoCompletion(table, new ColumnDescription[] { }, parameters);
        }

        /// <summary>
        /// Xml version of TableAutoCompletion.
        /// </summary>
        /// <param name="table">The table.</param>
        /// <param name="colDescriptions">The col descriptions.</param>
        /// <param name="parameters">The parameters.</param>
        public static void TableAutoCompletion(Table table, ColumnDescription[] colDescriptions, TableParams parameters)
        {
            if (parameters == null)
            {
                parameters = new TableParams();
            }

            // Auto-completion mode keeps original row indices, so rows confirmed by the user
            // survive the rebuild unchanged.
            var lines = TranslateToTableLines(table, colDescriptions, true, parameters);

            FulltextContainer fulltext = new FulltextContainerDatapool(table.ParentDocument, parameters);
            lines = TableAlgorithm.TableAutoCompletion(lines, fulltext, parameters, colDescriptions);
            BuildTable(table.ParentDocument, table, lines);
        }

        /// <summary>
        /// Post processes the lines.
        /// </summary>
        /// <param name="table">The table.</param>
        public static void TablePostprocess(Table table)
        {
            TableParams parameters = new TableParams();
            
            var columnDescriptions = GetColumnDescriptions(table, parameters);
            // Not in auto-completion mode, so every line is rebuilt as a new row after
            // post-processing.
            var lines = TranslateToTableLines(table, columnDescriptions, false, parameters);

            // get the fulltext of the Datapool
            FulltextContainer fulltext = new FulltextContainerDatapool(table.ParentDocument, parameters);

            // Modifies the given table
            lines = TableAlgorithm.TablePostprocess(lines, fulltext, parameters);
            BuildTable(table.ParentDocument, table, lines);
        }

        /// <summary>
        /// Translates pool xml fulltexts into annotated KtsFullTexts for advanced table algorithm.
        /// </summary>
        /// <param name="table">The table.</param>
        /// <param name="colDescriptions">Overrides the values of the xml.</param>
        /// <param name="tac">if set to <c>true</c> [TAC].</param>
        /// <param name="parameters">The parameters.</param>
        /// <returns>TableLines</returns>
        private static TableLine[] TranslateToTableLines(Table table, ColumnDescription[] colDescriptions, bool tac, TableParams parameters)
        {
            // An empty description array means no override, so the columns present in the table's
            // rows are used.
            if (colDescriptions.Length == 0)
            {
                colDescriptions = GetColumnDescriptions(table, parameters);
            }

            List<TableRow> rows = new List<TableRow>(table.Rows.Cast<TableRow>());

            TableRow[] arr = new TableRow[rows.Count];
            for (int i = 0; i < arr.Length; i++)
            {
                // Rows that cannot be made consistent stay as null entries so later rows keep
                // their original indices.
                arr[i] = MakeRowConsistent(rows[i], colDescriptions);
            }

            // htm columns could have been created by tac in the preceding run, load them here to enable correct translation
            return RowsToLines(arr, colDescriptions, TableAlgorithm.CurrentTACModels.ToList(), tac, parameters);
        }

        /// <summary>
        /// Prepares the pool for learning with the petty xml wrapper function.
        /// </summary>
        /// <param name="pool">The pool to prepare.</param>
        /// <param name="document">The corresponding document.</param>
        /// <param name="table">The corresponding table.</param>
        /// <returns>DataPool</returns>
        private static DataPool PreparePool(DataPool pool, out Document document, out Table table)
        {
            // The pool is cloned first so removing fields never changes the caller's pool;
            // document zero must exist or indexing throws.
            pool = (DataPool)pool.Clone();
            document = pool.RootNode.Documents[0];
            document.Confidence = 100;

            // remove everything but the first table (we make the assumption that this is the table we want to learn from)
            table = null;
            // Only the first table is kept and every other field, including later tables, is
            // removed; the index moves forward only past the kept table.
            for (int i = 0; i < document.Fields.Count;)
            {
                IField field = document.Fields[i];
                if (table == null && field is Table)
                {
                    table = (Table)field;
                    i++; // take care of the one table
                }
                else
                {
                    document.Fields.RemoveAt(i); // remove everything but the table
                }
            }

            return pool;
        }

        /// <summary>
        /// Gets the column descriptions of a table.
        /// </summary>
        /// <param name="table">The table.</param>
        /// <param name="parameters">The parameters.</param>
        /// <returns>The column descriptions withing the config</returns>
        private static ColumnDescription[] GetColumnDescriptions(Table table, TableParams parameters)
        {
            List<ColumnDescription> knownColumns = new List<ColumnDescription>();
            foreach (TableRow row in table.Rows)
            {
                foreach (IField column in row.Fields)
                {
                    // Each distinct column name found in any row becomes a generic description, in
                    // order of first appearance, with duplicates skipped by Equals.
                    ColumnDescription cd = new ColumnDescription(column.Name, TableItemType.Generic, parameters);
                    if (!knownColumns.Any(x => x.Equals(cd)))
                    {
                        knownColumns.Add(cd);
                    }
                }
            }

            return knownColumns.ToArray();
        }
    }
}
