/*
 * Runs a table-matching engine that finds purchase-order item rows inside a document or a piece of
 * text. Each call loads the items into a data reader, builds engine parameters (number-normalising
 * replace rules and one column per reader schema row), then runs the engine's table finder. The
 * result field is named after the priority, and that named field is what the caller gets back. The
 * reader stays open until the search finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DrabeTix.SnapMatch.Core;
using DrabeTix.SnapMatch.Engine;
using DrabeTix.Data.Xml;
namespace InvoiceCENTER.Data.IntelligentLineItemMatcher
{
    internal sealed class SnapMatchCaller
    {
        /// <summary>
        /// Searches an existing document. Any earlier result field of the same name is removed from
        /// the document before the search.
        /// </summary>
        internal static IField Call(POItem[] poItems, int priority, Document document, string[] columnsToMatch)
        {
            // The reader supplies both the column list, through its schema table, and the rows the
            // table finder is initialised with.
            using (var reader = new ArrayDataReader<POItem>(poItems))
            {
                Parameters parameters = new Parameters();
                parameters.CoreParameters = new CoreParameters();
                parameters.CoreParameters.ReplaceStrings.SetDefault();
                // Drops a thousands separator when three digits and another separator follow it,
                // so "1,234.50" becomes "1234.50".
                parameters.CoreParameters.ReplaceStrings.Insert(0, new ReplaceString(@"REGEX:(\d)[,\.](?=\d{3}[,\.])", @"$1"));
                // Removes a separator followed only by zeros, so "12.00" becomes "12".
                parameters.CoreParameters.ReplaceStrings.Insert(1, new ReplaceString(@"REGEX:(\d+)(?:[,\.]0+)(?=\D|\.|,|$)", @"$1"));
                // Trims trailing zeros after non-zero decimals. Continuing the first example,
                // "1234.50" becomes "1234.5".
                parameters.CoreParameters.ReplaceStrings.Insert(2, new ReplaceString(@"REGEX:(\d+[,\.][1-9]+)(?:0+)(?=\D|\.|,|$)", @"$1"));
                // Also inserted at index 2, so it sits ahead of the trailing-zero rule, which
                // moves to index 3.
                parameters.CoreParameters.ReplaceStrings.Insert(2, new ReplaceString(@"$", ""));
                // Prunes the default rules that turn "." into a space and "STREET" into "ST", and
                // changes the default "," to space rule into "," to ".". The decimal separators
                // the regex rules above rely on therefore survive.
                for (int i=0; i < parameters.CoreParameters.ReplaceStrings.Count; i++)
                {
                    if (parameters.CoreParameters.ReplaceStrings[i].Search == "." && parameters.CoreParameters.ReplaceStrings[i].Replace == " " ||
                        parameters.CoreParameters.ReplaceStrings[i].Search == "STREET" && parameters.CoreParameters.ReplaceStrings[i].Replace == "ST") {
                        parameters.CoreParameters.ReplaceStrings.RemoveAt(i);
                        i--;
                    }
                    if (parameters.CoreParameters.ReplaceStrings[i].Search == "," && parameters.CoreParameters.ReplaceStrings[i].Replace == " ") {
                        parameters.CoreParameters.ReplaceStrings[i] = new ReplaceString(",", ".");
                    }
                }
                parameters.CoreParameters.MinimumFeatureLength = 1;

                    string directory = @"C:\temp";
                foreach (System.Data.DataRow dataRow in reader.GetSchemaTable().Rows)
                {
                    System.String r0 = dataRow.ItemArray[0].ToString();
                    // A column is marked for matching only if its name is in columnsToMatch. The
                    // third argument is true only for priority 2.
                    parameters.CoreParameters.Columns.Add(new DrabeTix.SnapMatch.Core.Column(r0, columnsToMatch.Contains(r0), priority == 2));
                }
                // Priority 2 gives "InvoiceItemsSMField2", and any other priority gives
                // "InvoiceItemsSMField".
                string field = GetSnapMatchFieldName(priority);
                parameters.Initialize(field, directory);
                parameters.RuntimeParameters.ResultField = field;
                parameters.RuntimeParameters.AllOccurences = true;
                parameters.RuntimeParameters.UsedPages = 1000;
                // Removing the old field means the field returned below comes from this run.
                if (document.Fields[parameters.RuntimeParameters.ResultField] != null)
                    document.Fields.Remove(document.Fields[parameters.RuntimeParameters.ResultField]);
                Engine engine = Engine.CreateEngine(parameters);
                ITableFinder tableFinder = engine.GetTableFinderInterface();

                tableFinder.Init(reader);

                tableFinder.FindTable(document);
                return document.Fields[parameters.RuntimeParameters.ResultField];
            }
        }
        internal static string GetSnapMatchFieldName(int priority) {
            return "InvoiceItems" + "SMField" + (priority == 2 ? "2" : "");
        }
        /// <summary>
        /// Matches against raw text. The text is wrapped in a new document as a field named
        /// "input", and the engine is pointed at that field. Unlike the overload above, it keeps
        /// the default replace rules unpruned, sets no page limit and passes true as every column's
        /// third argument.
        /// </summary>
        internal static IField Call(POItem[] poItems, int priority, string content, string[] columnsToMatch)
        {
            Document document = new Document(new DrabeTix.Data.Xml.DataPool(), "Unknown");
            document.Fields.Add(new Field(document.OwnerDataPool, "input", content));
            using (var reader = new ArrayDataReader<POItem>(poItems))
            {
                Parameters parameters = new Parameters();
                parameters.CoreParameters = new CoreParameters();
                parameters.CoreParameters.ReplaceStrings.SetDefault();
                parameters.CoreParameters.ReplaceStrings.Insert(0, new ReplaceString(@"REGEX:(\d)[,\.](?=\d{3}[,\.])", @"$1"));
                parameters.CoreParameters.ReplaceStrings.Insert(1, new ReplaceString(@"REGEX:(\d+)(?:[,\.]0+)(?=\D|\.|,|$)", @"$1"));
                parameters.CoreParameters.ReplaceStrings.Insert(2, new ReplaceString(@"REGEX:(\d+[,\.][1-9]+)(?:0+)(?=\D|\.|,|$)", @"$1"));
                parameters.CoreParameters.ReplaceStrings.Insert(2, new ReplaceString(@"$", ""));
                parameters.CoreParameters.MinimumFeatureLength = 1;

                    string directory = @"C:\temp";
                foreach (System.Data.DataRow dataRow in reader.GetSchemaTable().Rows)
                {
                    System.String r0 = dataRow.ItemArray[0].ToString();
                    parameters.CoreParameters.Columns.Add(new DrabeTix.SnapMatch.Core.Column(r0, columnsToMatch.Contains(r0), true));
                }
                string field = GetSnapMatchFieldName(priority);
                parameters.Initialize(field, directory);
                parameters.RuntimeParameters.ResultField = field;
                parameters.RuntimeParameters.AllOccurences = true;
                parameters.RuntimeParameters.InputTextField = "input";
                parameters.RuntimeParameters.UseFullTextAsInput = false;
                Engine engine = Engine.CreateEngine(parameters);
                ITableFinder tableFinder = engine.GetTableFinderInterface();

                // The finder has to be initialised with the item rows before FindTable runs.
                tableFinder.Init(reader);
                
                tableFinder.FindTable(document);
                return document.Fields[parameters.RuntimeParameters.ResultField];
            }
        }
        
   
    }
}
