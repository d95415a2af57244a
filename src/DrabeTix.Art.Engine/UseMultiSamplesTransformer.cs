/*
 * Merges the results of one document that was recognized against several samples into a single
 * document. CombineAlternatives clones the main result and keeps alternatives of other document
 * types as they are. For alternatives of the same type, it records their sample ids and
 * confidences under ART. It then rebuilds each field by grouping candidates from all same-type
 * results by value, zone and image source through CombineFieldAlternatives. For each table it
 * picks the candidate with the most rows averaging at least 75 confidence. The UseMultiSamples
 * settings decide whether merging happens and when too few agreeing samples mark a result
 * Questionable.
 */
using DrabeTix.Algorithms.MathBase;
using DrabeTix.Data.Xml;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DrabeTix.Art.Engine
{
    public class UseMultiSamplesTransformer
    {
        /// <summary>
        /// Settings object read by both public methods. It must be set before either runs, because
        /// neither method checks it.
        /// </summary>
        private UseMultiSamples useMultiSamples;

        #region Properties

        public UseMultiSamples UseMultiSamples
        {
            get { return useMultiSamples; }
            set { useMultiSamples = value; }
        }

        #endregion

        /// <summary>
        /// Returns null for a null input, and returns the input itself unchanged when only one
        /// sample is allowed or recognition failed. Otherwise it returns a new clone built from the
        /// input.
        /// </summary>
        public Document CombineAlternatives(Document doc)
        {
            if (doc == null)
                return null;
            
            if(this.useMultiSamples.MaxUsedSamplesCount == 1)
                return doc;
            else if (doc.State == DataState.Failed) //not recognizable
                return doc;


            // The clone starts with no fields and no alternatives. Both are refilled below from
            // doc, which keeps its originals to read from.
            var cleanedDoc = doc.Clone() as Document;
            cleanedDoc.Alternatives.Clear();
            cleanedDoc.Fields.Clear();

            //merge the SampleMetaData istead of the supplierId field
            //<ART>
            //    <SampleDocumentId Confidence="95" DocumentType="Baumarkt_1">4</SampleDocumentId>
            //    <SampleDocumentId Confidence="97" DocumentType="Baumarkt_2">5</SampleDocumentId>
            //</ART>
            DataNode artNode = cleanedDoc.SelectSingleNode("ART") as DataNode;
            // A document without ART gets one here, holding a SampleDocumentId taken from its
            // Sample attribute, so the lookup below finds a node in this case.
            if (artNode == null)
            {
                artNode = new DataNode(doc.OwnerDataPool, "ART");
                cleanedDoc.ChildNodes.Add(artNode);
                DataNode sampleDocumentIdNode = new DataNode(doc.OwnerDataPool, "SampleDocumentId");
                sampleDocumentIdNode.Text = cleanedDoc.GetAttribute("Sample");
                artNode.ChildNodes.Add(sampleDocumentIdNode);
            }

            // The first SampleDocumentId is stamped with the main result's confidence and document
            // type, like the entries added later for each same-type alternative.
            DataNode sampleDocumentIdNode2 = artNode.SelectSingleNode("SampleDocumentId") as DataNode;
            sampleDocumentIdNode2.SetAttribute("Confidence", cleanedDoc.Confidence.ToString());
            sampleDocumentIdNode2.SetAttribute("DocumentType", cleanedDoc.Name);

            #region Field-Listen initialisieren

            // Collects the sample ids and the union of field and table names over the main result
            // and every alternative with the same document name. Each name is listed once, in
            // order of first appearance.
            List<int> usedSamples = new List<int>();
            List<string> usedFields = new List<string>();
            List<string> usedTables = new List<string>();
            // The Sample attribute must hold an integer, or int.Parse throws.
            usedSamples.Add(int.Parse(doc.GetAttribute("Sample")));

            foreach (object field in doc.Fields)
            {
                if (field is Table)
                    usedTables.Add((field as IField).Name);
                else
                    usedFields.Add((field as IField).Name);
            }

            // Same-type alternatives are folded into this result, while other types are kept as
            // cloned alternatives of the merged document. Example: a type A result with
            // alternatives A, B and A contributes three sample ids and keeps only the B
            // alternative.
            foreach (Document alternate in doc.Alternatives)
            {
                if (alternate.Name == doc.Name)
                {
                    // Each same-type alternative must carry ART/SampleDocumentId with integer
                    // text, or the parse below throws.
                    DataNode sampleIdNode = alternate.SelectSingleNode("ART/SampleDocumentId") as DataNode;
                    int sample = int.Parse(sampleIdNode.Text);
                    usedSamples.Add(sample);
                    foreach (object field in alternate.Fields)
                    {
                        if (field is Table)
                        {
                            if (!usedTables.Contains((field as IField).Name))
                                usedTables.Add((field as IField).Name);
                        }
                        else
                        {
                            if (!usedFields.Contains((field as IField).Name))
                                usedFields.Add((field as IField).Name);
                        }
                    }

                    // A copy of the alternative's sample id node, stamped with that alternative's
                    // confidence and type, goes under the merged ART. ART therefore lists every
                    // contributing sample.
                    DataNode clone = sampleIdNode.Clone() as DataNode;
                    clone.SetAttribute("Confidence", alternate.Confidence.ToString());
                    clone.SetAttribute("DocumentType", alternate.Name);
                    artNode.ChildNodes.Add(clone);
                }
                else
                    cleanedDoc.Alternatives.Add(alternate.Clone() as Document);
            }

            #endregion

            #region Felder verrechnen

            // Every field name seen in any same-type result is rebuilt. The field returned by
            // CombineFieldAlternatives becomes the merged field and carries the losing value
            // groups as its alternatives.
            foreach (string fieldName in usedFields)
            {
                List<IField> fieldNodes = new List<IField>();

                // Candidate order is the document's own field and its alternatives, then each
                // same-type alternative document's.
                AddAlternatives(fieldName, doc, fieldNodes);
                foreach (Document alternative in doc.Alternatives)
                {
                    if (alternative.Name == doc.Name)
                        AddAlternatives(fieldName, alternative, fieldNodes);
                }

                Field field = CombineFieldAlternatives(fieldNodes, doc.OwnerDataPool);

                if (field != null)
                    cleanedDoc.Fields.Add(field);
            }

            #endregion

            #region Tabellen verrechnen

            // Each table name is resolved by picking one whole table, not by merging rows. The
            // main result's table, which may be missing, is the first candidate.
            foreach (string tableName in usedTables)
            {
                IField tableNode = doc.Fields[tableName];

                double tblConf;
                // The starting score is the number of rows whose average cell confidence is at
                // least 75, with the mean row average as tie-breaker.
                int maxRecordGT75 = this.EvaluateTable(tableNode as Table, out tblConf);

                // Each same-type alternative that holds this table challenges the current pick.
                // Example: a main table with 3 good rows averaging 80 loses to an alternative with
                // 5 good rows. Between two tables with 5 good rows, the one averaging 82 beats the
                // one averaging 78.
                foreach (Field alt in doc.Alternatives)
                {
                    IField alternative = alt.Fields[tableName];
                    if (alternative != null && alt.Name == doc.Name)
                    {
                        double conf;

                        int count = this.EvaluateTable(alternative as Table, out conf);

                        if (count > maxRecordGT75 || (count == maxRecordGT75 && conf > tblConf))
                        {
                            maxRecordGT75 = count;
                            tblConf = conf;
                            tableNode = alternative;
                        }
                    }
                }

                // If no candidate was picked, tableNode stays null and the table is left out.
                if (tableNode != null)
                {
                    Table tbl = tableNode.Clone() as Table;
                    // The sample id is read from the ART node of the winning table's parent node,
                    // then stamped on the table and on every cell.
                    string sampleId = tableNode.ParentNode.SelectSingleNode("ART/SampleDocumentId").Text;
                    this.AppendARTSampleId(tbl, sampleId);
                    foreach (TableRow row in tbl.Rows)
                    {
                        foreach (IField column in row.Fields)
                        {
                            this.AppendARTSampleId(column, sampleId);
                        }
                    }
                    // The stored confidence is the winner's mean row average, rounded by
                    // MathFunctions.Round.
                    tbl.Confidence = MathFunctions.Round(tblConf);
                    cleanedDoc.Fields.Add(tbl);
                }
            }
            #endregion

            // If too few samples contributed, counting the main result, the whole document becomes
            // Questionable unless it is already Rejected. Example: with a minimum of 3 and one
            // same-type alternative, usedSamples.Count is 2.
            if (usedSamples.Count < useMultiSamples.MinimalFieldResultCountForAcceptance && cleanedDoc.State != DataState.Rejected)
                cleanedDoc.State = DataState.Questionable;

            return cleanedDoc;
        }

        /// <summary>
        /// Groups candidate fields by a key of value, zone and first image source URL, then ranks
        /// the groups by size and then by ART and OCR confidence. It returns a clone of the best
        /// group's highest-confidence field, with the other groups attached as its alternatives.
        /// Every candidate needs ART/ArtConfidence and ART/OcrConfidence with integer text, plus an
        /// ART node to receive SampleId entries.
        /// </summary>
        public Field CombineFieldAlternatives(List<IField> fieldNodes, DataPool dataPool)
        {
            //fill collection with samples per alternate
            Dictionary<string, List<int>> sampleCollection = new Dictionary<string, List<int>>();
            int maxCount = 0;
            int counter = 0;
            int missedViewsCount = 0;

            for (int index = 0; index < fieldNodes.Count; index++)
            {
                // The key joins the value, the zone and, if present, the first ImageSource URL
                // with "~". Two candidates agree only when all parts match, e.g. value 12.50, zone
                // Z and URL u give 12.50~Z~u.
                string val = fieldNodes[index].Value;
                var zone = (fieldNodes[index] as Field).Zone;
                val += "~" + (fieldNodes[index] as Field).Zone.ToString();
                SourceCollection sources = (fieldNodes[index] as Field).Sources;
                if (sources != null)
                {
                    foreach (Source source in sources)
                    {
                        if (source is ImageSource)
                        {
                            val += "~" + (source as ImageSource).Url;
                            break;
                        }
                    }
                }

                if (val != String.Empty)
                {
                    if (!sampleCollection.ContainsKey(val))
                        sampleCollection.Add(val, new List<int>());

                    // Each key maps to the indexes of candidates sharing it, in fieldNodes order.
                    List<int> l = sampleCollection[val];
                    l.Add(index);
                    if (maxCount < l.Count) maxCount = l.Count;
                }
                else
                    missedViewsCount++;

                counter++;
            }

            List<FieldResultGroup> ul = new List<FieldResultGroup>();

            foreach (string key in sampleCollection.Keys)
            {
                //sort samples within a resultgroup
                if (sampleCollection[key].Count > 1)
                {
                    int[] confidenceArray = new int[sampleCollection[key].Count];
                    int[] indexArray = sampleCollection[key].ToArray();

                    for (int i = 0; i < indexArray.Length; i++)
                    {
                        confidenceArray[i] = (fieldNodes[indexArray[i]] as Field).Confidence;
                    }

                    Array.Sort(confidenceArray, indexArray, new IntReverseComparer());

                    sampleCollection[key].Clear();
                    sampleCollection[key].AddRange(indexArray);
                }

                FieldResultGroup frg = new FieldResultGroup();
                // A group's ranking confidences come only from its strongest member's ART data.
                frg.ArtConfidence = int.Parse((fieldNodes[sampleCollection[key][0]] as IDataNode)
                    .SelectSingleNode("ART/ArtConfidence").Text);
                frg.OcrConfidence = int.Parse((fieldNodes[sampleCollection[key][0]] as IDataNode)
                    .SelectSingleNode("ART/OcrConfidence").Text);
                frg.Result = key;
                frg.SampleCount = sampleCollection[key].Count;
                ul.Add(frg);
            }

            //sort results of samples by qantity of samples
            ul.Sort();
            DataState state = DataState.Okay;

            // Applies when AcceptAllFieldResultsEqual is set and there are several groups. The
            // field becomes Questionable if more than one distinct value remains among group
            // leaders that are not document-level fields, have confidence of at least 51, are
            // Okay, and carry a MatchType other than C or CL.
            if (ul.Count > 1 && useMultiSamples.AcceptAllFieldResultsEqual)
            {
                List<string> lexicalDifferenceValues = new List<string>();
                for (int i = 0; i < ul.Count; i++)
                {
                    Field candidate = fieldNodes[sampleCollection[ul[i].Result][0]] as Field;
                    IDataNode parent = candidate.ParentNode as IDataNode;
                    if (parent.Name == candidate.Name)
                        continue; //do not consider document fields, because they do not have MatchType
                    
                    if (candidate.Confidence < 51)
                        continue; //do not use weaker candidates
                    if (candidate.State != DataState.Okay)
                        continue;
                    
                    IDataNode matchTypeNode = candidate.SelectSingleNode("ART/MatchType");
                    if (matchTypeNode != null && matchTypeNode.Text != "C" && matchTypeNode.Text != "CL")
                    {
                        if (!lexicalDifferenceValues.Contains(candidate.Value))
                            lexicalDifferenceValues.Add(candidate.Value);
                    }
                }
                if (lexicalDifferenceValues.Count > 1)
                    state = DataState.Questionable;
            }

            // The winning group needs at least the configured number of agreeing samples. Example:
            // with a minimum of 2, a winner backed by one sample makes the field Questionable.
            if (ul[0].SampleCount < useMultiSamples.MinimalFieldResultCountForAcceptance)
                state = DataState.Questionable;

            Field combinedField = null;
            // The winner's highest-confidence member is cloned as the result. A state other than
            // Okay on it is kept. Its own alternatives are dropped, so only the lower-ranked
            // groups become alternatives.
            for (int c = 0; c < ul[0].SampleCount; c++)
            {
                Field sampleField = fieldNodes[sampleCollection[ul[0].Result][c]] as Field;
                if (combinedField == null)
                {
                    combinedField = sampleField.Clone() as Field;
                    if (combinedField.State == DataState.Okay)
                        combinedField.State = state;
                    combinedField.Alternatives.Clear();
                }

                // Each member of the winning group, including the clone's source, adds to the
                // clone's ART a SampleId node naming its parent document's sample.
                string sampleId = GetSampleIdToField(sampleField);
                DataNode sampleIdNode = new DataNode(dataPool, "SampleId", sampleId);
                
                //AddARTSampleId
                (combinedField.SelectSingleNode("ART") as DataNode).ChildNodes.Add(sampleIdNode);

            }

            // Each losing group is built the same way, in ranked order, and appended as an
            // alternative of the winner.
            for (int i = 1; i < ul.Count; i++)
            {
                Field ulField = null;
                for (int j = 0; j < ul[i].SampleCount; j++)
                {
                    Field sampleField = fieldNodes[sampleCollection[ul[i].Result][j]] as Field;
                    if (ulField == null)
                    {
                        ulField = sampleField.Clone() as Field;

                        if (ulField.State == DataState.Okay)
                            ulField.State = state;
                        ulField.Alternatives.Clear();
                    }

                    string sampleId = GetSampleIdToField(sampleField);
                    DataNode sampleIdNode = new DataNode(dataPool, "SampleId", sampleId);

                    //AddARTSampleId
                    (ulField.SelectSingleNode("ART") as DataNode).ChildNodes.Add(sampleIdNode);
                }

                combinedField.Alternatives.Add(ulField);
            }

            return combinedField;
        }

        #region Class IntReverseComparer to sort confidences in descending order

        /// <summary>
        /// Orders ints descending, so confidences sort highest first.
        /// </summary>
        public class IntReverseComparer : IComparer<int>
        {
            public int Compare(int x, int y)
            {
                return y.CompareTo(x);
            }
        }

        #endregion

        #region Klasse FieldResultGroup

        /// <summary>
        /// Summarizes one value group: its key, its member count, and the ART and OCR confidences
        /// of its strongest member.
        /// </summary>
        public class FieldResultGroup : IComparable<FieldResultGroup>
        {
            private string result;

            public string Result
            {
                get { return result; }
                set { result = value; }
            }
            private int artConfidence;

            public int ArtConfidence
            {
                get { return artConfidence; }
                set { artConfidence = value; }
            }
            private int ocrConfidence;

            public int OcrConfidence
            {
                get { return ocrConfidence; }
                set { ocrConfidence = value; }
            }
            private int sampleCount;

            public int SampleCount
            {
                get { return sampleCount; }
                set { sampleCount = value; }
            }


            /// <summary>
            /// Sorts by SampleCount descending, and on equal counts by ArtConfidence*100 +
            /// OcrConfidence descending, so ART confidence dominates. Example: art 90 with ocr 95
            /// gives 9095 and ranks above art 90 with ocr 80 at 9080.
            /// </summary>
            public int CompareTo(FieldResultGroup other)
            {
                if (this.sampleCount == other.sampleCount)
                {
                    int bcp1 = this.ocrConfidence + this.artConfidence * 100;
                    return (other.ocrConfidence + other.artConfidence * 100).CompareTo(bcp1);
                }

                return other.sampleCount.CompareTo(sampleCount);
            }
        }
        #endregion

        #region private Methoden

        /// <summary>
        /// Fetch Candidates
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="doc"></param>
        /// <param name="fieldNodes"></param>
        private void AddAlternatives(string fieldName, Document doc, List<IField> fieldNodes)
        {
            // Adds the document's field of this name, if there is one. It then adds that field's
            // alternatives that have no MatchType or a MatchType containing L, and skips the rest.
            IField fieldField = doc.Fields[fieldName];

            if (fieldField == null)
                return;

            fieldNodes.Add(fieldField);

            foreach (IField alt in fieldField.Alternatives)
            {
                IDataNode matchTypeNode = alt.SelectSingleNode("ART/MatchType");
                if (matchTypeNode == null || matchTypeNode.Text.Contains("L"))
                    fieldNodes.Add(alt);
            }
        }

        /// <summary>
        /// Returns how many rows average at least 75 confidence over their cells and outputs the
        /// mean of all row averages; a null table gives 0 and 0. Example: rows averaging 80 and 70
        /// give 1 and 75. The division is done in double, so a row without cells or a table without
        /// rows yields NaN instead of throwing.
        /// </summary>
        private int EvaluateTable(Table table, out double averageConfidence)
        {
            int result = 0;
            if (table != null)
            {
                double totalAvg = 0;
                foreach (TableRow row in table.Rows)
                {
                    double confTotal = 0.0;
                    foreach (IField field in row.Fields)
                        confTotal += field.Confidence;

                    double confAvg = confTotal / row.Fields.Count;
                    
                    if (confAvg >= 75.0)
                        result++;

                    totalAvg += confAvg;
                }
                averageConfidence = totalAvg / table.Rows.Count;
            }
            else
                averageConfidence = 0;
                
            return result;
        }

        /// <summary>
        /// Reads the sample id from ART/SampleDocumentId of the field's parent document.
        /// </summary>
        private static string GetSampleIdToField(IField oldField)
        {
            Document d = oldField.ParentDocument;
            return d.SelectSingleNode("ART/SampleDocumentId").Text;
        }

        /// <summary>
        /// Makes sure newField has an ART node. It adds a SampleId node with the given id only when
        /// the lookup for that id under ART finds none.
        /// </summary>
        private void AppendARTSampleId(IField newField, string sampleID)
        {
            DataNode artNode = newField.SelectSingleNode("ART") as DataNode;
            if (artNode == null)
            {
                artNode = new DataNode(newField.OwnerDataPool, "ART");
                newField.ChildNodes.Add(artNode);
            }

            DataNode sampleIdNode = artNode.SelectSingleNode("SampleId[" + sampleID + "]") as DataNode;
            if (sampleIdNode == null)
            {
                sampleIdNode = new DataNode(newField.OwnerDataPool, "SampleId", sampleID);
                artNode.ChildNodes.Add(sampleIdNode);
            }
        }
        #endregion
    }
}
