using System.Collections.Generic;
using System.Xml;
using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.ETextExtensions;
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Art.Engine
{
    /// <summary>
    /// Class for optimizing train documents.
    /// </summary>
    public class TrainDocumentOptimizer
    {
        /// <summary>
        /// Tracer for TrainDocumentOptimizer.
        /// </summary>
        private ITrace trace = TraceManager.GetTracer("DrabeTix.Art.Engine");

        /// <summary>
        /// TransformerEngine.
        /// </summary>
        private TransformerEngine transformerEngine;

        /// <summary>
        /// TrainDocumentOptimizer constructor.
        /// </summary>
        /// <param name="transformerEngine">transformerEngine.</param>
        public TrainDocumentOptimizer(TransformerEngine transformerEngine)
        {
            this.transformerEngine = transformerEngine;
        }

        /// <summary>
        /// Merges the result document into the train document.
        /// </summary>
        /// <param name="learnDoc">resulting document containing learn rows.</param>
        /// <param name="resultDoc">result document.</param>
        /// <returns>train document including learn and result items.</returns>
        public static Document MergeToTrainDocument(Document learnDoc, Document resultDoc)
        {
            // The clone is modified and returned, and learnDoc itself is left unchanged.
            Document doc = (Document)learnDoc.Clone();

            for (int i = 0; i < resultDoc.Fields.Count; i++)
            {
                IField curField = resultDoc.Fields[i];
                Table resTable = curField as Table;
                if (resTable != null)
                {
                    Table learnTable = doc.Fields[resTable.Name] as Table;
                    // A table is created only if the result has rows. When both are missing,
                    // learnTable stays null, and the empty row loop never uses it.
                    if (learnTable == null && resTable.Rows.Count > 0)
                    {
                        // no learn table => add an empty table
                        doc.Fields.Add(new Table(doc.OwnerDataPool, resTable.Name));
                        learnTable = doc.Fields[resTable.Name] as Table;
                    }

                    // add sample rows from the result.
                    foreach (TableRow row in resTable.Rows)
                    {
                        if (row.Fields.Count > 0)
                        {
                            // Rows geometrically equal to a row already in the learn table are
                            // skipped, so merging the same result twice adds no duplicates.
                            if (LearnerHelper.IsSampleRow(row) && !ContainsRow(learnTable, row))
                            {
                                // add result rows.
                                LearnerHelper.AddImportedField(row, learnTable);
                            }
                        }
                    }
                }
                else
                {
                    // add confirmed or fixed value not existing in learn document.
                    if (LearnerHelper.IsValid(curField) || LearnerHelper.IsFixed(curField))
                    {
                        // The check is against the original learnDoc, not the growing clone. So if
                        // the result holds two fields with the same name, both are imported.
                        if (learnDoc.Fields[curField.Name] == null)
                        {
                            LearnerHelper.AddImportedField(curField, doc);
                        }
                    }
                }
            }

            return doc;
        }

        /// <summary>
        /// Checks whether a row already exists in a table.
        /// </summary>
        /// <param name="table">table.</param>
        /// <param name="row">row.</param>
        /// <returns>True, if the row exists. Otherwise, False.</returns>
        private static bool ContainsRow(Table table, TableRow row)
        {
            return GetEqualRowId(table, row) >= 0;
        }

        /// <summary>
        /// Determines the id of a geometrically equal row in a table.
        /// </summary>
        /// <param name="table">table.</param>
        /// <param name="row">row.</param>
        /// <returns>Id of geometrically equal row. -1, if no geometrically equal row exists.</returns>
        private static int GetEqualRowId(Table table, TableRow row)
        {
            int result = -1;
            // A null or empty table yields -1, so ContainsRow is false and the row gets added.
            if (table != null && table.Rows.Count > 0)
            {
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    if (AlgorithmicHelper.FieldsGeometricEqual(table.Rows[i], row))
                    {
                        result = i;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Evaluates if a train document contains obsolete template rows.
        /// </summary>
        /// <param name="inputDoc">input train document.</param>
        /// <returns>True, if template rows are optimized.
        /// Otherwise, False.</returns>
        public bool OptimizeTemplateRows(Document inputDoc)
        {
            bool documentModified = false;

            foreach (Field curField in inputDoc.Fields)
            {
                Table curTable = curField as Table;
                if (curTable != null)
                {
                    if (curTable.Rows.Count > 0)
                    {
                        List<int> learnRowIds = LearnerHelper.GetLearnRowIds(curTable);
                        // At least two learn rows are needed, since a row can only be made
                        // obsolete by another one.
                        if (learnRowIds.Count > 1)
                        {
                            List<int> equalRowIds = DetectObsoleteTemplateRows(learnRowIds, curTable);
                            if (equalRowIds.Count > 0)
                            {
                                // The flag is combined, so an earlier table's true result is kept
                                // even if a later table removes nothing.
                                documentModified |= RemoveObsoleteTemplateRows(equalRowIds, curTable, inputDoc);
                            }
                        }
                    }
                }
            }

            return documentModified;
        }

        /// <summary>
        /// Detects obsolete template rows.
        /// </summary>
        /// <param name="learnRowIds">learn row ids.</param>
        /// <param name="inputTable">table of learn rows.</param>
        /// <returns>List of row ids determined as obsolete.</returns>
        private List<int> DetectObsoleteTemplateRows(List<int> learnRowIds, Table inputTable)
        {
            List<int> equalRowIds = new List<int>();
            // Only pairs i < j are compared. An index already marked obsolete is skipped both as
            // reference and as candidate, so each row is recorded at most once.
            for (int i = 0; i < learnRowIds.Count - 1; i++)
            {
                if (!equalRowIds.Contains(learnRowIds[i]))
                {
                    // Rows are fetched by the row index stored in learnRowIds, and obsolete rows
                    // are recorded by that row index.
                    TableRow curRow = (TableRow)inputTable.Rows[learnRowIds[i]];

                    for (int j = i + 1; j < learnRowIds.Count; j++)
                    {
                        if (!equalRowIds.Contains(learnRowIds[j]))
                        {
                            TableRow compRow = (TableRow)inputTable.Rows[learnRowIds[j]];
                            SampleCompareValue compare = CompareCells(curRow, compRow);
                            // When the later row carries more valid cells, the reference row is
                            // dropped and the inner loop ends, because a dropped row is not used
                            // as a reference. Equal or weaker later rows are marked obsolete, and
                            // the reference stays.
                            if (compare == SampleCompareValue.CompIsBetter)
                            {
                                equalRowIds.Add(learnRowIds[i]);
                                break;
                            }
                            else if (compare == SampleCompareValue.Incomparable)
                            {
                                continue;
                            }
                            else
                            {
                                equalRowIds.Add(learnRowIds[j]);
                            }
                        }
                    }
                }
            }

            return equalRowIds;
        }

        /// <summary>
        /// Removes obsolete template rows.
        /// </summary>
        /// <param name="equalRowIds">ids of sample rows determined as obsolete.</param>
        /// <param name="inputTable">table of learn rows.</param>
        /// <param name="inputDoc">input train document.</param>
        /// <returns>True, if template rows have been removed. Otherwise, False.</returns>
        private bool RemoveObsoleteTemplateRows(List<int> equalRowIds, Table inputTable, Document inputDoc)
        {
            bool result = false;
            // The baseline is measured once before any removal. Each later trial runs on the
            // document with all earlier accepted removals still applied, so the result depends on
            // the order of equalRowIds.
            ResultCharacteristic resChar = LearnerHelper.EvaluateResultDocument(PerformTAC(inputDoc));
            for (int i = 0; i < equalRowIds.Count; i++)
            {
                int rowPos = equalRowIds[i];
                TableRow row = (TableRow)inputTable.Rows[rowPos];
                LearnerHelper.RemoveLearnAnnotations(row);
                ResultCharacteristic resNewChar = LearnerHelper.EvaluateResultDocument(PerformTAC(inputDoc));
                // Each removal is kept only if the trial table auto-completion still finds at
                // least as many cells and keeps average row confidence at no less than 90 percent
                // of the baseline. For example, a baseline of 0.80 allows 0.72 or more. Otherwise
                // the learn annotations are restored.
                if (resNewChar.NumTableCells >= resChar.NumTableCells && resNewChar.AverageRowConfidence >= resChar.AverageRowConfidence * 0.9)
                {
                    trace.WriteFine("  Row " + rowPos + " in table " + inputTable.Name + " is obsolete.");
                    result = true;
                }
                else
                {
                    LearnerHelper.AddLearnAnnotations(row);
                }
            }

            if (result)
            {
                // The document is rebuilt only if at least one row stayed removed. Rejected rows
                // were restored earlier, so a false result leaves the learn rows as they were.
                LearnerHelper.TransformToLearnDocument(inputDoc);
            }

            return result;
        }

        /// <summary>
        /// Compares the cells of two sample rows.
        /// </summary>
        /// <param name="row">reference row.</param>
        /// <param name="compRow">row to compare with.</param>
        /// <returns>Result of the comparison.</returns>
        private static SampleCompareValue CompareCells(TableRow row, TableRow compRow)
        {
            // The result is Equal only when every sub-field valid in both rows overlaps
            // horizontally. One shared cell at a different x position makes the rows Incomparable,
            // whatever the valid counts are.
            List<Field> subFields = LearnerHelper.CollectSubFields(row, compRow);
            bool refHasMore = false;
            bool compHasMore = false;

            foreach (Field subField in subFields)
            {
                Field refCell = (Field)row.Fields[subField.Name];
                Field compCell = (Field)compRow.Fields[subField.Name];
                if (!LearnerHelper.IsValid(refCell))
                {
                    if (LearnerHelper.IsValid(compCell))
                    {
                        compHasMore = true;
                    }
                }
                else if (!LearnerHelper.IsValid(compCell))
                {
                    if (LearnerHelper.IsValid(refCell))
                    {
                        refHasMore = true;
                    }
                }
                else if (!OnEqualHorizontalPosition(refCell, compCell))
                {
                    return SampleCompareValue.Incomparable;
                }
            }

            if (refHasMore)
            {
                if (compHasMore)
                {
                    return SampleCompareValue.Incomparable;
                }

                return SampleCompareValue.RefIsBetter;
            }

            if (compHasMore)
            {
                return SampleCompareValue.CompIsBetter;
            }

            return SampleCompareValue.Equal;
        }

        /// <summary>
        /// Checks whether two fields overlap horizontally by more than 80 percent of the narrower one.
        /// </summary>
        /// <param name="first">first field.</param>
        /// <param name="second">second field.</param>
        /// <returns>True, if the fields are on an equal horizontal position. Otherwise, False.</returns>
        private static bool OnEqualHorizontalPosition(IField first, IField second)
        {
            int firstLeft = first.Zone.X;
            int firstRight = first.Zone.X + first.Zone.Width;
            int secondLeft = second.Zone.X;
            int secondRight = second.Zone.X + second.Zone.Width;
            // The overlap must exceed 80 percent of the narrower width. For example, widths 100
            // and 50 that overlap by 41 pass, because 41 > 40. Zero-width fields never pass, since
            // the overlap would have to be greater than 0.
            return System.Math.Min(firstRight, secondRight) - System.Math.Max(firstLeft, secondLeft) > 0.8 * System.Math.Min(first.Zone.Width, second.Zone.Width);
        }

        /// <summary>
        /// Removes the inner pages of the train document on which
        /// no fields were filled.
        /// </summary>
        /// <param name="inputDocument">Input document.
        /// Is updated when pages are removed.</param>
        public void TryRemovePureTablePages(DocumentData inputDocument)
        {
            // With two or fewer pages there is no inner page to remove.
            if (inputDocument.Doc.Sources.Count > 2)
            {
                List<int> usedPages = DetermineUsedPages(inputDocument.Doc);
                int removedCount = 0;

                // Walks inner pages only, so the first and last page are always kept. After
                // DeletePage the later pages shift down one index, so i is stepped back to test
                // the page that moved into slot i. The loop bound is re-read each pass because the
                // page count shrinks.
                for (int i = 1; i < inputDocument.Doc.Sources.Count - 1; i++) // special case: table only on first or last page
                {
                    if (!usedPages.Contains(i + removedCount))
                    {
                        inputDocument.DeletePage(i);
                        removedCount++;
                        trace.WriteFine("  Removed pure table page " + i + ".");
                        i--;
                    }
                }
            }
        }

        /// <summary>
        /// Performs a trial extraction on a train document to see whether the fields
        /// are extractable.
        /// </summary>
        /// <param name="document">document to extract.</param>
        /// <returns>resulting document.</returns>
        public Document PerformTrialExtraction(DocumentData document)
        {
            Document resultDocument = null;
            try
            {
                resultDocument = this.transformerEngine.ExtractDocument(document);
            }
            catch (System.Exception ex)
            {
                // A failed extraction is logged and null is returned, so callers must handle null.
                trace.WriteError($"Exception during trial extraction! [{ex.Message}] [{ex.InnerException}]");
            }

            return resultDocument;
        }

        /// <summary>
        /// Learns one document.
        /// </summary>
        /// <param name="document">document to learn.</param>
        /// <returns>number of the learnt document in the repository,
        /// or -1 if it was not learnt.</returns>
        public int LearnOneDocument(DocumentData document)
        {
            int learnDocumentId = -1;

            try
            {
                // Training works on a new pool built from document.Doc, so page removal and
                // annotation changes apply to that copy. The status, though, is still read from
                // the caller's document.
                DataPool pool = ArtDataPoolHelper.CreatePool(document.Doc);
                Document doc = ((Field)pool.RootNode).Documents[0];

                // normalize
                DocumentData trainDocument = new DocumentData(doc, document.Compiled);
                this.TryRemovePureTablePages(trainDocument);

                // consistency check
                if (trainDocument.Compiled == null && !CheckConsistency(doc))
                {
                    return -1;
                }

                foreach (ImageSource imageSource in doc.Sources)
                {
                    if (imageSource != null)
                    {
                        try
                        {
                            // A failure on one image is logged and the loop continues, so the
                            // remaining images are still processed.
                            imageSource.RemoveEText();
                        }
                        catch (System.Exception ex)
                        {
                            trace.WriteError(ex);
                        }
                    }
                }

                foreach (Field curField in doc.Fields)
                {
                    if (curField is Table)
                    {
                        foreach (TableRow curRow in (curField as Table).Rows)
                        {
                            ArtDataPoolHelper.SetAsSampleRow(curRow);
                        }
                    }
                }

                ArtDataPoolHelper.CreateArtNode(doc);

                string artStatus = null;
                // Documents without an ArtStatus annotation are stored as unconfirmed. Only
                // "excluded" is kept as its own state besides "confirmed".
                if (document.Doc.Annotations["ArtStatus"] != null)
                {
                    artStatus = document.Doc.Annotations["ArtStatus"].Value;
                }

                if (artStatus != "confirmed")
                {
                    string state = artStatus == "excluded" ? "excluded" : "unconfirmed";
                    ArtDataPoolHelper.SetState(doc, state);
                }

                DocumentData resultDocument = new DocumentData(doc, trainDocument.Compiled);

                // learn
                learnDocumentId = this.transformerEngine.ArtEngine.TrainDocument(resultDocument);

                ArtDataPoolHelper.SetDocumentId(doc, learnDocumentId, true);
            }
            catch (System.Exception ex)
            {
                // Any failure is logged and -1 is returned, including one after TrainDocument has
                // already assigned an id.
                trace.WriteError($"Exception during training! [{ex.Message}] [{ex.InnerException}]");
            }

            return learnDocumentId;
        }

        /// <summary>
        /// Determines the numbers of pages used by the fields of a document.
        /// </summary>
        /// <param name="document">document to examine.</param>
        /// <returns>list of used page numbers.</returns>
        private static List<int> DetermineUsedPages(Document document)
        {
            List<int> usedPages = new List<int>();

            foreach (Field curField in document.Fields)
            {
                if (curField is Table)
                {
                    Table curTable = curField as Table;
                    foreach (TableRow row in curTable.Rows)
                    {
                        foreach (Field cell in row.Fields)
                        {
                            UpdateUsedPages(cell, usedPages);
                        }
                    }
                }
                else
                {
                    UpdateUsedPages(curField, usedPages);
                }
            }

            return usedPages;
        }

        /// <summary>
        /// Adds page where the field is located.
        /// </summary>
        /// <param name="field">field to process.</param>
        /// <param name="usedPages">list of used pages.</param>
        private static void UpdateUsedPages(Field field, List<int> usedPages)
        {
            // GetPageIndex counts pages from 0, as the removal loop and DeletePage do.
            int pageIndex = ArtDataPoolHelper.GetPageIndex(field);
            if (!usedPages.Contains(pageIndex))
            {
                usedPages.Add(pageIndex);
            }
        }

        private Document PerformTAC(Document document)
        {
            Document resultDocument = null;
            try
            {
                DataPool pool = ArtDataPoolHelper.CreatePool(document);
                DocumentData curDocument = new DocumentData(((Field)pool.RootNode).Documents[0]);
                // The learn rows are marked as samples in the copied pool only, so the document
                // being optimized keeps its own row types.
                MarkLearnTableRowsAsSample(curDocument.Doc);
                resultDocument = this.transformerEngine.ArtEngine.TableAutoComplete(curDocument);
            }
            catch (System.Exception ex)
            {
                trace.WriteError($"Exception during trial table auto completion! [{ex.Message}] [{ex.InnerException}]");
            }

            return resultDocument;
        }

        private static void MarkLearnTableRowsAsSample(Document document)
        {
            for (int i = 0; i < document.Fields.Count; i++)
            {
                IField curField = document.Fields[i];
                if (curField is Table)
                {
                    Table curTable = (Table)curField;
                    List<int> learnRowIds = LearnerHelper.GetLearnRowIds(curTable);
                    for (int j = 0; j < learnRowIds.Count; j++)
                    {
                        MarkLearnTableRowAsSample(curTable.Rows[learnRowIds[j]].InnerXmlNode);
                    }
                }
            }
        }

        private static void MarkLearnTableRowAsSample(XmlNode row)
        {
            // This reuses an existing ART and Type node, or creates the missing one, so calling it
            // again still leaves exactly one Type with the value Sample.
            XmlNode artNode = row.SelectSingleNode("ART");
            if (artNode == null)
            {
                artNode = row.OwnerDocument.CreateElement("ART");
                row.AppendChild(artNode);
                XmlNode typeNode = artNode.OwnerDocument.CreateElement("Type");
                typeNode.InnerText = "Sample";
                artNode.AppendChild(typeNode);
            }
            else
            {
                XmlNode typeNode = artNode.SelectSingleNode("Type");
                if (typeNode == null)
                {
                    typeNode = artNode.OwnerDocument.CreateElement("Type");
                    typeNode.InnerText = "Sample";
                    artNode.AppendChild(typeNode);
                }
                else
                {
                    typeNode.InnerText = "Sample";
                }
            }
        }

        private static bool CheckConsistency(Document doc)
        {
            string result = "";

            // check consistency of all normal fields
            for (int i = 0; i < doc.Fields.Count; ++i)
            {
                Field curField = (Field)doc.Fields[i];
                if (curField is Table)
                {
                    Table t = curField as Table;
                    foreach (TableRow curRow in t.Rows)
                    {
                        foreach (Field curRowField in curRow.Fields)
                        {
                            // if sources of row items are different from the sources of the
                            // ArtInputObject, then it has become a result!
                            result += CheckConsistency(curRowField, doc);
                        }
                    }
                }
                else
                {
                    result += CheckConsistency(curField, doc);
                }
            }

            // The message text is built but never returned. Only whether any field failed reaches
            // the caller.
            if (result != "")
            {
                // check if there exists enough fulltext for all pages of the document
                int fulltextCount = ArtDataPoolHelper.GetFulltextCount(doc);
                // Fields on pages at or beyond the fulltext count fail. It appears the fulltexts
                // cover the leading pages in order.
                if (fulltextCount < doc.Sources.Count) // not for all pages no fulltexts
                {
                    result = string.Format(
                        "Only {0} of {1} page(s) have fulltext(s).\nPlease select the fields on pages with fulltext.\nIf not possible, please adapt the application.\n\n{2}Document will not not be saved.",
                        fulltextCount,
                        doc.Sources.Count,
                        result);
                }
                else
                {
                    result = string.Format("{0}.\nDocument will not not be saved.\n", result);
                }
            }

            return result.Length == 0;
        }

        private static string CheckConsistency(Field field, Document doc)
        {
            string result = "";
            bool fulltextExists = false;

            // A field without sources always passes the check.
            if (field.Sources != null && field.Sources.Count > 0)
            {
                int fulltextCount = ArtDataPoolHelper.GetFulltextCount(doc);

                for (int j = 0; j < doc.Sources.Count; ++j)
                {
                    // Only the field's first source is used to find its page.
                    if (doc.Sources[j].Guid == field.Sources[0].Guid)
                    {
                        if (j >= fulltextCount)
                        {
                            result = string.Format(
                                "Image {0} of {1} does not carry fulltext for the field '{2}'.\n",
                                j + 1,
                                doc.Sources.Count,
                                field.Name);
                        }

                        fulltextExists = true;
                        break;
                    }
                }

                if (!fulltextExists)
                {
                    result = string.Format("There is no page image to field {0}.\n", field.Name);
                }
            }

            return result;
        }
    }
}
