/*
 * Builds the list of records-management attributes for a node from the classification metadata
 * that m_nodes returns. It walks the server's field order and keeps each field that is shown and
 * marked for adding. It drops fields that have an empty list of codes or one of six named fields,
 * wraps the rest in RMAttributes, and ends with a fixed Classification entry.
 */
using System;
using Nordaza.Clients.CommonLibrary;
using Alravia.REST;
using System.Collections;
using System.Diagnostics;

namespace Nordaza.Scan.Extension.Livelink.Rest
{
    internal partial class RestSessionImpl : ILapiSession,IRMSession
    {
        public System.Collections.ArrayList GetRMClassifications(long nodeId)
        {
            var list = new System.Collections.ArrayList();

            dynamic jresult = m_nodes.GetRMClassifications(nodeId);

            dynamic data = jresult.data;
            dynamic definitions = jresult.definitions;
            dynamic fieldsOrder = jresult.fields_order;
            dynamic fieldsToShow = jresult.fields_to_show;

            string fieldDescription = string.Empty;

            // Following fields_order keeps the server's field order in the result; names absent
            // from fields_to_show are dropped without a log entry.
            foreach (var fieldName in fieldsOrder)
            {
                if (Array.IndexOf(fieldsToShow.Keys, fieldName) >= 0)
                {
                    dynamic field = fieldsToShow[fieldName];
                    if (!field["add"])
                    {
                        continue;
                    }
                    dynamic definition = definitions[fieldName];
                    var validValues = field.ContainsKey("valid_values") ? field["valid_values"] : null;
                    int type = definition["type"];
                    fieldDescription = field["name"];
                    // Only an empty ArrayList of codes causes a skip; a missing valid_values
                    // (null) or a value of another type falls through, so fields without code
                    // lists are still imported.
                    if (validValues is System.Collections.ArrayList && validValues.Count == 0)
                    {
                        Trace.WriteLine("Skipping the importing of RM attribute " + fieldDescription + " as no codes defined for it.", "3.LOGSEV");
                    }
                    else if (fieldDescription != Nordaza.Clients.CommonLibrary.StringTable.GetString("Record Type") &&
                        fieldDescription != Nordaza.Clients.CommonLibrary.StringTable.GetString("RSI") &&
                        fieldDescription != Nordaza.Clients.CommonLibrary.StringTable.GetString("Other Addressee(s)") &&
                        fieldDescription != Nordaza.Clients.CommonLibrary.StringTable.GetString("Update Cycle Period") &&
                        fieldDescription != Nordaza.Clients.CommonLibrary.StringTable.GetString("Originating Organization") &&
                        fieldDescription != Nordaza.Clients.CommonLibrary.StringTable.GetString("Last Review Date"))
                    {
                        // Reached only when the display name matches none of the six localized
                        // names; each entry shares the same data object.
                        list.Add(new RMAttributes(field, definition, data));
                    }
                    else
                    {
                        Trace.WriteLine("skipping the importing of RM attribute" + fieldDescription, "6.LOGSEV");
                    }
                }
            }
            // Appended regardless of what the loop found, so the returned list always has at least
            // this one entry.
            list.Add(new RMAttributes("Classification", EAttributeType.Classification, "", (System.Collections.ArrayList)null));
            return list;
        }
    }
}
