using System.Collections.Generic;
using DrabeTix.Data.Xml;

// Written from its callers (the self-learner Learner, SampleOptimizer and TrainDocumentOptimizer): the
// data-pool work of learning. A learn document holds the fields marked "Learn" (the training client
// marks each filled field and table, 046's TrainSaveHandler); a document that carries no such marks
// (the runtime's "Learn" annotation on the document only) learns its valid fields. A fixed field is a
// value with no zone on the page: it is learned by value, not by place.
namespace DrabeTix.Art.Engine
{
    public static class LearnerHelper
    {
        private const string LearnAnnotation = "Learn";
        private const string LearnResultAnnotation = "LearnResult";

        public delegate int GetConfDelegate(Field field);

        public static bool IsValid(IField field)
        {
            return AlgorithmicHelper.IsValidField(field as Field, false);
        }

        public static bool IsFixed(IField field)
        {
            return field != null && !(field is Table) && field.Value.Length > 0 && (field.Zone.Width <= 0 || field.Zone.Height <= 0);
        }

        /// <summary>The train field brings a fixed value that the reference does not have.</summary>
        public static bool IsFixedFieldCorrection(Field refField, Field trainField)
        {
            return IsFixed(trainField) && (refField == null || refField.Value != trainField.Value);
        }

        /// <summary>A fixed field has no place on a page, so it keeps no sources that would tie it to one.</summary>
        public static void CorrectFixedFields(Document doc)
        {
            foreach (Field field in doc.Fields)
            {
                if (IsFixed(field))
                {
                    while (field.Sources.Count > 0)
                        field.Sources.Remove(field.Sources[0]);
                }
            }
        }

        public static bool IsSampleRow(TableRow row)
        {
            return ArtDataPoolHelper.IsSampleRow(row);
        }

        public static List<int> GetSampleRowIds(Table table)
        {
            List<int> result = new List<int>();
            for (int i = 0; i < table.Rows.Count; i++)
            {
                if (IsSampleRow((TableRow)table.Rows[i]))
                    result.Add(i);
            }
            return result;
        }

        public static List<int> GetLearnRowIds(Table table)
        {
            List<int> result = new List<int>();
            bool marked = HasLearnMarks(table.ParentDocument);
            for (int i = 0; i < table.Rows.Count; i++)
            {
                if (IsLearnRow((TableRow)table.Rows[i], marked))
                    result.Add(i);
            }
            return result;
        }

        public static void AddLearnAnnotations(TableRow row)
        {
            foreach (IField cell in row.Fields)
            {
                if (IsValid(cell) && cell.Annotations[LearnAnnotation] == null)
                    cell.Annotations.Add(new Annotation(row.OwnerDataPool, LearnAnnotation, "ART"));
            }
            if (row.Annotations[LearnAnnotation] == null)
                row.Annotations.Add(new Annotation(row.OwnerDataPool, LearnAnnotation, "ART"));
        }

        public static void RemoveLearnAnnotations(TableRow row)
        {
            foreach (IField cell in row.Fields)
                RemoveLearnAnnotation(cell);
            RemoveLearnAnnotation(row);
        }

        /// <summary>Reduces the document to what is learned: its learn fields, fixed fields and learn rows.</summary>
        public static void TransformToLearnDocument(Document doc)
        {
            bool marked = HasLearnMarks(doc);
            foreach (Field field in new List<Field>(Fields(doc)))
            {
                Table table = field as Table;
                if (table != null)
                {
                    for (int i = table.Rows.Count - 1; i >= 0; i--)
                    {
                        if (!IsLearnRow((TableRow)table.Rows[i], marked))
                            table.Rows.RemoveAt(i);
                    }
                    if (table.Rows.Count == 0)
                        doc.Fields.Remove(table);
                }
                else if (marked ? field.Annotations[LearnAnnotation] == null : !(IsValid(field) || IsFixed(field)))
                {
                    doc.Fields.Remove(field);
                }
            }
        }

        /// <summary>The subfields of the first node, then those of the second whose names the first lacks.</summary>
        public static List<Field> CollectSubFields(IField first, IField second)
        {
            List<Field> result = new List<Field>();
            List<string> names = new List<string>();
            foreach (IField node in new[] { first, second })
            {
                if (node == null)
                    continue;
                foreach (Field field in node.Fields)
                {
                    if (!names.Contains(field.Name))
                    {
                        names.Add(field.Name);
                        result.Add(field);
                    }
                }
            }
            return result;
        }

        public static List<Field> CollectFieldAndItsAlternatives(Field field)
        {
            List<Field> result = new List<Field>();
            result.Add(field);
            foreach (Field alternative in field.Alternatives)
                result.Add(alternative);
            return result;
        }

        /// <summary>Adds a copy of the field (or row) to the target's pool and to the target's fields (or rows).</summary>
        public static void AddImportedField(IField field, IField target)
        {
            IField imported = (IField)target.OwnerDataPool.ImportNode(field);
            Table table = target as Table;
            if (table != null && imported is TableRow)
                table.Rows.Add(imported);
            else
                target.Fields.Add(imported);
        }

        public static int GetOcrConfidence(Field field)
        {
            string text = ArtDataPoolHelper.GetArtSubNodeText(ArtDataPoolHelper.NodeNameOcrConfidence, field);
            return text.Length > 0 ? int.Parse(text) : field.Confidence;
        }

        public static int GetArtConfidence(Field field)
        {
            int? confidence = ArtDataPoolHelper.GetArtConfidence(field);
            return confidence ?? field.Confidence;
        }

        /// <summary>Average of the confidences of the valid fields and cells; 0 for no document or none.</summary>
        public static int GetAverageConfidence(Document doc, GetConfDelegate getConfidence)
        {
            if (doc == null)
                return 0;
            int sum = 0;
            int count = 0;
            foreach (Field field in ValidFieldsAndCells(doc))
            {
                sum += getConfidence(field);
                count++;
            }
            return count > 0 ? sum / count : 0;
        }

        public static ResultCharacteristic EvaluateResultDocument(Document doc)
        {
            ResultCharacteristic result = new ResultCharacteristic();
            if (doc == null)
                return result;
            double confidenceSum = 0;
            int confidenceCount = 0;
            double rowConfidenceSum = 0;
            foreach (Field field in doc.Fields)
            {
                Table table = field as Table;
                if (table == null)
                {
                    if (IsValid(field))
                    {
                        result.NumIndexFields++;
                        confidenceSum += GetArtConfidence(field);
                        confidenceCount++;
                    }
                    continue;
                }
                foreach (TableRow row in table.Rows)
                {
                    result.NumTableRows++;
                    rowConfidenceSum += GetArtConfidence(row);
                    foreach (IField cell in row.Fields)
                    {
                        if (IsValid(cell))
                        {
                            result.NumTableCells++;
                            confidenceSum += GetArtConfidence((Field)cell);
                            confidenceCount++;
                        }
                    }
                }
            }
            result.AverageConfidence = confidenceCount > 0 ? confidenceSum / confidenceCount : 0;
            result.AverageRowConfidence = result.NumTableRows > 0 ? rowConfidenceSum / result.NumTableRows : 0;
            return result;
        }

        /// <summary>The samples the extraction of the document used, as its ART nodes name them.</summary>
        public static DataNodeCollection GetSampleNodes(Document resultDoc)
        {
            return resultDoc.SelectNodes(ArtDataPoolHelper.NodeNameArt + "/" + ArtDataPoolHelper.NodeNameSampleDocumentId);
        }

        /// <summary>The distinct samples that the document and any of its fields were extracted with.</summary>
        public static List<int> GetResultSampleIds(Document resultDoc)
        {
            List<int> result = new List<int>();
            if (resultDoc == null)
                return result;
            foreach (DataNode node in resultDoc.SelectNodes(".//" + ArtDataPoolHelper.NodeNameArt + "/" + ArtDataPoolHelper.NodeNameSampleDocumentId))
            {
                int id;
                if (int.TryParse(node.Text, out id) && !result.Contains(id))
                    result.Add(id);
            }
            return result;
        }

        /// <summary>Sets the document's learn result ("Learned 17", "Dirty", ...), which the training client reads back.</summary>
        public static void AddLearnResultAnnotation(Document doc, string message, string artModuleName)
        {
            Annotation annotation = doc.Annotations[LearnResultAnnotation];
            if (annotation != null)
                annotation.Value = message;
            else
                doc.Annotations.Add(new Annotation(doc.OwnerDataPool, LearnResultAnnotation, message));
            DrabeTix.Diagnostics.Tracing.TraceManager.GetTracer("DrabeTix.Art.Engine").WriteFine(string.Format("{0}: {1}", artModuleName, message));
        }

        private static IEnumerable<Field> Fields(Document doc)
        {
            foreach (Field field in doc.Fields)
                yield return field;
        }

        private static IEnumerable<Field> ValidFieldsAndCells(Document doc)
        {
            foreach (Field field in doc.Fields)
            {
                Table table = field as Table;
                if (table == null)
                {
                    if (IsValid(field))
                        yield return field;
                    continue;
                }
                foreach (TableRow row in table.Rows)
                {
                    foreach (IField cell in row.Fields)
                    {
                        if (IsValid(cell))
                            yield return (Field)cell;
                    }
                }
            }
        }

        private static bool HasLearnMarks(Document doc)
        {
            return doc != null && doc.SelectNodes(".//*[@baseType][annotations/annotation[@key='" + LearnAnnotation + "']]").Count > 0;
        }

        private static bool IsLearnRow(TableRow row, bool marked)
        {
            if (!marked)
                return !IsSampleRow(row) && row.Fields.Count > 0;
            if (row.Annotations[LearnAnnotation] != null)
                return true;
            foreach (IField cell in row.Fields)
            {
                if (cell.Annotations[LearnAnnotation] != null)
                    return true;
            }
            return false;
        }

        private static void RemoveLearnAnnotation(IField field)
        {
            Annotation annotation = field.Annotations[LearnAnnotation];
            if (annotation != null)
                field.Annotations.Remove(annotation);
        }
    }
}
