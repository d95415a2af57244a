/*
 * Flattens a category's property schema, walked as dynamic key/value pairs, into a map from each
 * attribute's key to its title. An attribute that holds child properties contributes its
 * children's keys and titles instead of its own.
 */
using System.Collections.Generic;
using System.Dynamic;

namespace Nordaza.Scan.Extension.Livelink.Rest
{
    internal partial class RestSessionImpl : ILapiSession, IRMSession
    {
        private Dictionary<string, string> GetAllAttributeIDsAndFieldsNamesOfCategory(dynamic tklProperties)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();

            foreach (dynamic categoryAttributeInfo in tklProperties)
            {
                // The category_id entry and any entry without a title are skipped.
                if (categoryAttributeInfo.Key != "category_id" && categoryAttributeInfo.Value.ContainsKey("title"))
                {
                    dynamic properties = null;
                    // Children are read from properties, or otherwise from items.properties; if
                    // neither exists, properties stays null.
                    if (categoryAttributeInfo.Value.ContainsKey("properties"))
                    {
                        properties = categoryAttributeInfo.Value["properties"];
                    }
                    else if (categoryAttributeInfo.Value.ContainsKey("items"))
                    {
                        dynamic items = categoryAttributeInfo.Value["items"];
                        if (items.ContainsKey("properties"))
                        {
                            properties = items["properties"];
                        }
                    }
                    if (properties != null)
                    {
                        foreach (dynamic property in properties)
                        {
                            // Children lacking a title are silently dropped.
                            if (property.Value.ContainsKey("title"))
                            {
                                // Dictionary.Add throws on a duplicate key, so a key repeated
                                // across attributes aborts the whole call.
                                result.Add(property.Key, property.Value["title"]);
                            }
                        }
                    }
                    else
                    {
                        // A childless attribute maps to itself: an entry "2_1" with title
                        // "Invoice" yields "2_1" -> "Invoice".
                        result.Add(categoryAttributeInfo.Key, categoryAttributeInfo.Value["title"]);
                    }
                }
            }

            return result;
        }
    }
}
