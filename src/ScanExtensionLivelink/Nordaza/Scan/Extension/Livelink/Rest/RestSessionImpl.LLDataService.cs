/*
 * Reads the attribute schema of one category through the REST nodes service and turns it into a
 * flat list of AttrExtKeyFields, one per titled attribute, each holding the field names of the
 * attributes listed as its parents. Parent IDs are resolved through a lookup from attribute IDs to
 * field names, built from the same schema properties. Attributes that carry nested properties,
 * directly or under items, are passed with the shared list by reference to
 * GetKeyFieldsForSetAttributes. Any exception is traced and the entries gathered so far are
 * returned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Web.Script.Serialization;
using Alravia.REST;
using Dalmemex.Client.CSharp;

#pragma warning disable 1591

// ReSharper disable once CheckNamespace
namespace Nordaza.Scan.Extension.Livelink.Rest
{
    internal partial class RestSessionImpl : ILapiSession, IRMSession
    {
        private List<AttrExtKeyFields> GetAttrExtKeyFieldsList(long categoryID)
        {
            const string listingName = "forms", schemaName = "schema", propertyName = "properties",
                titleName = "title", itemsName = "items", parentsName = "parents";

            var attrExtKeyFieldsObjList = new List<AttrExtKeyFields>();

            try
            {
                var restParameters = new RestParameters();
                restParameters.Add("category_id", Convert.ToString(categoryID));

                // The category ID is the only parameter sent, as a decimal string.
                var attrJsonAnswerStr = m_nodes.GetAttributeInfo(restParameters);

                // Only the schema properties of the first form in the answer are used.
                dynamic properties = (attrJsonAnswerStr as dynamic)[listingName][0][schemaName][propertyName];

                // This lookup is built once from all properties, so a parent can be resolved even
                // if it appears later in the loop.
                Dictionary<string, string> dictFields = GetAllAttributeIDsAndFieldsNamesOfCategory(properties);

                foreach (var obj in properties)
                {
                    // The category_id entry itself and properties without a title produce no
                    // entry.
                    if ((obj as dynamic).Key != "category_id" &&
                        (obj as dynamic).Value.ContainsKey(titleName))
                    {
                        var attrExtKeyFields = new AttrExtKeyFields()
                        {
                            Name = (obj as dynamic).Value[titleName],
                            Id = (obj as dynamic).Key
                        };

                        ArrayList arrListKeyFields = null;

                        // Parents are taken from the property itself first, and from its items
                        // only when the property has no parents key.
                        if ((obj as dynamic).Value.ContainsKey(parentsName))
                        {
                            arrListKeyFields = (obj as dynamic).Value[parentsName];
                        }
                        else if ((obj as dynamic).Value.ContainsKey(itemsName))
                        {
                            var items = (obj as dynamic).Value[itemsName];
                            if (items.ContainsKey(parentsName))
                            {
                                arrListKeyFields = items[parentsName];
                            }
                        }

                        if ((arrListKeyFields != null) && (arrListKeyFields.Count > 0))
                        {
                            foreach (var keyFieldID in arrListKeyFields)
                            {
                                var keyFieldIDStr = Convert.ToString(keyFieldID);

                                // An ID that already contains the category ID is kept as it is;
                                // otherwise it is prefixed, so parent 5 in category 123 becomes
                                // 123_5.
                                var keyIdFullName = keyFieldIDStr?.Contains(categoryID.ToString()) == true
                                    ? keyFieldIDStr
                                    : categoryID + "_" + keyFieldID;

                                // Parent IDs with no known field name are skipped.
                                if (dictFields.ContainsKey(keyIdFullName))
                                    attrExtKeyFields.KeyFields.Add(dictFields[keyIdFullName]);
                            }
                        }

                        // The entry is added before its nested properties are handed on.
                        attrExtKeyFieldsObjList.Add(attrExtKeyFields);

                        if ((obj as dynamic).Value.ContainsKey(propertyName))
                        {
                            GetKeyFieldsForSetAttributes(properties, (obj as dynamic).Value[propertyName], obj,
                                categoryID, dictFields, ref attrExtKeyFieldsObjList);
                        }
                        else if ((obj as dynamic).Value.ContainsKey(itemsName))
                        {
                            var items = (obj as dynamic).Value[itemsName];
                            if (items.ContainsKey(propertyName))
                            {
                                GetKeyFieldsForSetAttributes(properties, items[propertyName], obj,
                                    categoryID, dictFields, ref attrExtKeyFieldsObjList);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is not rethrown, so callers get the partial or empty list instead.
                Trace.WriteLine(string.Format("Error in GetAttrExtKeyFieldsList: {0}", ex.Message), "3.LOGSEV");
            }

            return attrExtKeyFieldsObjList;
        }
    }
}
