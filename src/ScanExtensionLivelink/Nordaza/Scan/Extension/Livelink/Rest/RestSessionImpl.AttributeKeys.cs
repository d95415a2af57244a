/*
 * Builds a flat list of attribute entries for one category by reading the attribute-info response
 * from m_nodes.GetAttributeInfo. Only the first form is read: its data keys give attribute ids,
 * its schema supplies titles, and its options show which attributes are sets. Top-level attributes
 * get an empty SetName, and members of a set carry the set's title as SetName.
 */
using System;
using System.Collections.Generic;
using Alravia.REST;

namespace Nordaza.Scan.Extension.Livelink.Rest
{
    partial class RestSessionImpl : ILapiSession, IRMSession
    {
        /// <summary>
        /// Set members appear right after their parent entry, so the result keeps schema order
        /// grouped by set.
        /// </summary>
        private List<AttributeData> GetAttributesKeys(Int64 nodeId, Int64 categoryId)
        {
            List<AttributeData> lapiAttributeInfos = new List<AttributeData>();

            RestParameters restParameters = new RestParameters();

            // The category id is sent as a string request parameter under the key category_id.
            restParameters.Add("category_id", Convert.ToString(categoryId));

            dynamic cols = m_nodes.GetAttributeInfo(restParameters);
            List<ILapiAttributeInfo> personInfo = new List<ILapiAttributeInfo>();
            dynamic definitions = cols.definitions;
            dynamic forms = cols.forms;
            // The keys of the first form's data object are the attribute ids; any further forms
            // are ignored.
            dynamic categories = forms[0].data.Keys;

            var schemaFields = forms[0].schema.properties;
            var optionsFields = forms[0].options.fields;

            foreach (var item in categories)
            {
                // The data object also holds the category id itself, which is not an attribute.
                if (item != "category_id")
                {
                    var field = optionsFields[item];
                    var schemaField = schemaFields[item];

                    // A key with no schema title is skipped entirely, including any nested set
                    // members.
                    if (schemaField.ContainsKey("title"))
                    {
                        string title = schemaField["title"];
                        lapiAttributeInfos.Add(new AttributeData()
                        {
                            Name = title,
                            Id = item,
                            SetName = string.Empty
                        });

                        // An options entry with its own fields marks a set; for example, set
                        // Address holding City yields (Address, empty) then (City, Address).
                        if (field.ContainsKey("fields"))
                        {
                            var setFields = field["fields"];

                            if (schemaField.ContainsKey("properties"))
                            {
                                var setProperties = schemaField["properties"];

                                foreach (var items in setFields.Keys)
                                {
                                    string setTitle = setProperties[items]["title"];
                                    lapiAttributeInfos.Add(new AttributeData()
                                    {
                                        Name = setTitle,
                                        Id = items,
                                        SetName = title
                                    });
                                }

                            } else
                            {
                                // A multi-row set keeps member schemas under items.properties and
                                // member options under item.fields, one level deeper than a plain
                                // set.
                                if (schemaField.ContainsKey("items") &&
                                    schemaField["items"].ContainsKey("properties"))
                                {
                                    var nestedProperties = schemaField["items"]["properties"];

                                    foreach (var nestedProperty in setFields["item"]["fields"].Keys)
                                    {
                                        string nestedTitle = nestedProperties[nestedProperty]["title"];

                                        lapiAttributeInfos.Add(new AttributeData()
                                        {
                                            Name = nestedTitle,
                                            Id = nestedProperty,
                                            SetName = title
                                        });

                                    }
                                }

                            }
                        }
                    }
                }
            }



            return lapiAttributeInfos;

        }
    }
}
