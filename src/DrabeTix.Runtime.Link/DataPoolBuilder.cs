/*
 * Builds the in-memory DataPool for a document. LoadResourceAndWrapDataPool first wraps a content
 * stream as the pool's single resource and image source. FillDataPool then adds one document built
 * from result fields. Header fields go straight onto the document. Item fields are parsed from
 * names shaped like Table[row].Column into tables and rows, which are created on demand. Duplicate
 * names, malformed item names, and a non-table field that has the table's name all throw.
 */
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using System;
using System.IO;

namespace DrabeTix.Runtime.Link
{
    static class DataPoolBuilder
    {
        static Tracer trace = new Tracer(typeof(DataPoolBuilder));

        public static DataPool LoadResourceAndWrapDataPool(Stream stream, string resourceId, string mimeType)
        {
            trace.Enter(new object[] { stream, mimeType });
            DataPool dataPool = new DataPool();
            Resource resource = null;
            // A seekable stream is used directly. Other streams are first copied in 1024-byte
            // blocks into a MemoryStream, which is rewound to position 0 before the resource reads
            // it.
            if (stream.CanSeek)
            {
                resource = CreateNewResource(stream, mimeType, dataPool, resourceId);
            }
            else
            {
                resource = null;
                using (MemoryStream tempStream = new MemoryStream())
                {
                    trace.WriteFinest("Copy to memory stream running");
                    byte[] buffer = new byte[1024];
                    int count;
                    while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        tempStream.Write(buffer, 0, count);
                    }

                    tempStream.Position = 0;
                    trace.WriteFinest("Copy to memory stream done");

                    resource = CreateNewResource(tempStream, mimeType, dataPool, resourceId);
                }
            }

            // The resource is added both as a resource and through an ImageSource, so the pool
            // ends up with exactly one of each.
            dataPool.RootNode.Resources.Add(resource);
            dataPool.RootNode.Sources.Add(new ImageSource(dataPool, resource));

            return trace.Leave(dataPool, "OuterXmlSize=" + dataPool.InnerXmlNode.OuterXml.Length.ToString());
        }

        private static Resource CreateNewResource(Stream stream, string mimeType, DataPool dataPool, string resourceId)
        {
            // The length goes to the trace only; an unseekable stream logs a placeholder text
            // instead.
            string lenght = (stream.CanSeek) ? stream.Length.ToString() : "<unable to seek stream lenght>";
            trace.Enter(new object[] { "ResourceStreamLength=" + lenght, "resourceId=" + resourceId, "mimeType=" + mimeType });
            Resource resource = new Resource(dataPool, resourceId, stream, true, mimeType);

            return trace.Leave(resource, "OuterXmlSizeOfResource=" + resource.InnerXmlNode.OuterXml.Length.ToString());
        }

        public static void FillDataPool(DataPool dataPool, ICustomResultDocument resultDocument)
        {
            // A null document or a null field list leaves the pool unchanged and adds no document.
            if (resultDocument == null || resultDocument.ResultFields == null)
                return;

            // Each call adds a new document named Document1 to the root.
            Document document = new Document(dataPool, "Document1");
            dataPool.RootNode.Documents.Add(document);

            foreach (ResultField resultField in resultDocument.ResultFields)
            {
                // Only Header and Item fields are placed; fields of any other part, such as
                // Global, are skipped silently.
                switch (resultField.DocumentPart)
                {
                    case DocumentPart.Header:
                        AddHeaderField(dataPool, document, resultField);
                        break;
                    case DocumentPart.Item:
                        AddItemField(dataPool, document, resultField);
                        break;
                }
            }
        }


        private static void AddHeaderField(DataPool dataPool, Document document, ResultField resultField)
        {
            // Header names must be unique per document; the lookup covers tables too, so a header
            // field cannot share a name with an item table.
            if (GetFieldByName(document.Fields, resultField.FieldName) != null)
                throw new Exception(Properties.Resources.HeaderFieldIsAlreadyExistingInTheCurrentDocument + " " +
                   Properties.Resources.FieldName + " = " + resultField.FieldName + ".");

            document.Fields.Add(MakeField(dataPool, resultField));
        }

        private static void AddItemField(DataPool dataPool, Document document, ResultField resultField)
        {
            TableRow row = GetTableRow(dataPool, document, resultField);
            if (GetFieldByName(row.Fields, resultField.FieldName) != null)
                throw new Exception(Properties.Resources.ItemFieldIsAlreadyExistingInTheCurrentDocument + " " +
                   Properties.Resources.FieldName + " = " + resultField.FieldName + ".");

            // TrimItemColumnName overwrites the caller's ResultField.FieldName with only the
            // column part. After this call that object no longer carries its table and row prefix.
            row.Fields.Add(MakeField(dataPool, TrimItemColumnName(resultField)));
        }

        private static ResultField TrimItemColumnName(ResultField resultField)
        {
            string itemName = GetItemColumnName(resultField);
            if (itemName == null)
                throw new Exception(Properties.Resources.UnableToGetItemName + " " +
                    Properties.Resources.TheFieldNamePropertyDoesNotContainAValidTableIndexedItemName + " " +
                    Properties.Resources.Name + " = " + resultField.FieldName + ".");

            resultField.FieldName = itemName;
            return resultField;
        }

        private static TableRow GetTableRow(DataPool dataPool, Document document, ResultField resultField)
        {
            if (resultField == null)
                throw new Exception(Properties.Resources.UnableToGetRowByIndex + " " +
                    Properties.Resources.TheFieldNamePropertyIsNull);

            Table table = GetTable(dataPool, document, resultField);
            // With 'InvoiceItems[2].Amount' the index is 2. A missing, empty or non-numeric index
            // gives -1, which is rejected just below.
            int index = GetRowIndex(resultField);
            if (index < 0)
                throw new Exception(Properties.Resources.UnableToGetRowByIndex + " " +
                    Properties.Resources.TheFieldNamePropertyDoesNotContainAValidIndexValue + " " +
                    Properties.Resources.Name + " = " + resultField.FieldName + ".");

            if (table.Rows.Count > index)
                return (TableRow)table.Rows[index];

            // Missing rows are padded with empty TableRows. For index 3 on a table with 1 row,
            // this adds rows 1 and 2, then row 3 below, which is the one returned.
            while (table.Rows.Count < index)
            {
                table.Rows.Add(new TableRow(dataPool));
            }

            TableRow row = new TableRow(dataPool);
            table.Rows.Add(row);

            return row;
        }

        private static Table GetTable(DataPool dataPool, Document document, ResultField resultField)
        {
            string tableName = GetTableName(resultField);
            if (tableName == null)
                throw new Exception(Properties.Resources.UnableToGetTable + " " +
                    Properties.Resources.TheFieldNamePropertyDoesNotContainAValidIndexedTableName + " " +
                    Properties.Resources.Name + " = " + resultField.FieldName + ".");

            // Tables live in the document's field list next to the header fields and are looked up
            // by name there.
            Table table = GetTableByName(document.Fields, tableName);
            if (table != null)
                return table;

            table = new Table(dataPool, tableName);
            document.Fields.Add(table);
            return table;
        }




        static Field GetFieldByName(FieldCollection fieldCollection, string fieldName)
        {
            foreach (DataNode field in fieldCollection)
            {
                // The match is exact and case-sensitive, and the first match wins.
                if (field.Name == fieldName)
                    return (Field)field;
            }

            return null;
        }

        static Table GetTableByName(FieldCollection fieldCollection, string tableName)
        {
            Field field = GetFieldByName(fieldCollection, tableName);
            if (field == null)
                return null;

            // A plain field that already uses the table's name is an error, not something to
            // replace.
            if (!(field is Table))
                throw new Exception(Properties.Resources.UnableToGetTableByName + " " +
                    Properties.Resources.ThereIsAnElementWithTisNameButItIsNotATable + " " +
                    Properties.Resources.Name + " = " + tableName + ". " +
                    Properties.Resources.Field + " = " + field.GetType().FullName + ".");

            return (Table)field;
        }

        static Field MakeField(DataPool dataPool, ResultField resultField)
        {
            Field field = new Field(dataPool, resultField.FieldName);
            field.Value = resultField.FieldValue;
            field.State = resultField.FieldState;
            // The zone's page number does not fit in the rectangle, so it is stored as a
            // Zone.PageNumber annotation in text form.
            field.Zone = resultField.FieldZone.Rectangle;
            field.Annotations.Add(new Annotation(dataPool, "Zone.PageNumber", resultField.FieldZone.PageNr.ToString()));
            return field;
        }

        static string GetTableName(ResultField resultField)
        {
            if (resultField == null || resultField.FieldName == null)
                return null;

            string fieldName = resultField.FieldName;
            // The last '[' marks the table name. In 'InvoiceItems[2].Amount' it sits at index 12,
            // which gives 'InvoiceItems'. A name that starts with '[' gives null.
            int rowOpeningBracketPosition = fieldName.LastIndexOf('[');
            if (rowOpeningBracketPosition <= 0 || rowOpeningBracketPosition >= fieldName.Length)
                return null;

            return fieldName.Substring(0, rowOpeningBracketPosition);
        }

        static int GetRowIndex(ResultField resultField)
        {
            if (resultField == null || resultField.FieldName == null)
                return -1;

            string fieldName = resultField.FieldName;
            // This uses the first '['. The table name and the column name use the last one, so
            // both agree only on names with a single '['.
            int rowOpeningBracketPosition = fieldName.IndexOf('[');
            if (rowOpeningBracketPosition < 0 || rowOpeningBracketPosition >= fieldName.Length)
                return -1;

            int rowClosingBracketPosition = fieldName.IndexOf(']', rowOpeningBracketPosition);
            // The brackets must enclose at least one character. An empty pair such as '[]' gives
            // -1.
            if (rowClosingBracketPosition <= rowOpeningBracketPosition + 1 || rowClosingBracketPosition >= fieldName.Length)
                return -1;

            string rowStrPart = fieldName.Substring(rowOpeningBracketPosition + 1, rowClosingBracketPosition - rowOpeningBracketPosition - 1);

            try
            {
                // int.Parse accepts signs, so '[-1]' parses and GetTableRow then rejects it. Any
                // parse failure also maps to -1.
                return int.Parse(rowStrPart);
            }
            catch
            {
                return -1;
            }
        }

        static string GetItemColumnName(ResultField resultField)
        {
            if (resultField == null || resultField.FieldName == null)
                return null;

            string fieldName = resultField.FieldName;
            int rowOpeningBracketPosition = fieldName.LastIndexOf('[');
            if (rowOpeningBracketPosition <= 0 || rowOpeningBracketPosition >= fieldName.Length)
                return null;

            int dotPosition = fieldName.IndexOf('.', rowOpeningBracketPosition);
            // The dot must come after the bracket with text between them and at least one
            // character after it. 'InvoiceItems[2].Amount' has its dot at 15 and gives 'Amount'.
            if (dotPosition <= rowOpeningBracketPosition + 1 || dotPosition >= fieldName.Length - 1)
                return null;

            return fieldName.Substring(dotPosition + 1);
        }
    }
}
