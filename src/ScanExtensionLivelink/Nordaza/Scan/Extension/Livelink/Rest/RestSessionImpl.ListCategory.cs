/*
 * Builds a flat list of attribute descriptors for one category from its REST attribute-info
 * response. Only the first form is read: its option fields, schema properties and data are matched
 * by key, and the category_id entry is skipped. A descriptor is added for each titled entry, for
 * each sub-field of a nested group, and for each field of each row in a repeating group.
 */
using Alravia.REST;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;

namespace Nordaza.Scan.Extension.Livelink.Rest
{
    partial class RestSessionImpl : ILapiSession, IRMSession
    {
      public ILapiAttributeInfo[] ListCategory (long categoryId)
      {
        RestParameters restParameters = new RestParameters();
        restParameters.Add("category_id", Convert.ToString(categoryId));
        dynamic attributeInfo = m_nodes.GetAttributeInfo(restParameters);
        List<ILapiAttributeInfo> lapiAttributeInfoList = new List<ILapiAttributeInfo>();

        dynamic forms = attributeInfo.forms;
        dynamic formFields = forms[0].options.fields;
        dynamic schemaProperties = forms[0].schema.properties;
        dynamic dataKeys = forms[0].data.Keys;
        // Looked up once and passed to every descriptor, so all of them share the same version.
        int latestVersion = GetLatestVersion(categoryId);

        foreach (var key in dataKeys)
        {
          dynamic value = forms[0].data[key];

          if (key != "category_id")
          {
            dynamic field = formFields[key];
            dynamic property = schemaProperties[key];

            // An untitled entry gets no descriptor of its own, but its children are still handled
            // below.
            if (property.ContainsKey("title"))
            {
              if (field.ContainsKey("fields"))
              {
                if (property.ContainsKey("properties"))
                {
                  // Changes the schema entry in place, so the descriptor created below sees this
                  // group as a set.
                  property["type"] = "set";
                }
                else if (property.ContainsKey("items") && property["items"].ContainsKey("properties"))
                {
                  // A repeating group keeps its type on the item schema, so the set marker goes
                  // there instead.
                  property["items"]["type"] = "set";
                }
              }

              // A top-level entry has an empty parent label and row index 0.
              lapiAttributeInfoList.Add(new RestAttrInfoImpl(latestVersion, field, property, this, string.Empty, value, 0, key));
            }

            if (field.ContainsKey("fields"))
            {
              dynamic subFields = field["fields"];

              if (property.ContainsKey("properties"))
              {
                dynamic subProperties = property["properties"];
                dynamic subFieldKeys = field["fields"].Keys;

                foreach (var subKey in subFieldKeys)
                {
                  var subField = subFields[subKey];
                  var subProperty = subProperties[subKey];
                  var subValue = value[subKey];

                  // Each sub-field takes its parent's label and row 0, and reads its value from
                  // the parent's value by key.
                  lapiAttributeInfoList.Add(new RestAttrInfoImpl(latestVersion, subField, subProperty, this, field["label"], subValue, 0, subKey));
                }
              }
              else if (property.ContainsKey("items") && property["items"].ContainsKey("properties") && value is ArrayList)
              {
                // Row fields come from the "item" template, so every row uses the same keys.
                dynamic itemProperties = property["items"]["properties"];
                dynamic itemFieldKeys = subFields["item"]["fields"].Keys;
                dynamic itemFields = subFields["item"]["fields"];

                // Two rows with fields a and b give four descriptors: a0, b0, a1, b1.
                for (int index = 0; index < value.Count; index++)
                {
                  foreach (var itemKey in itemFieldKeys)
                  {
                    var itemProperty = itemProperties[itemKey];
                    var itemField = itemFields[itemKey];
                    var itemValue = value[index][itemKey];

                    lapiAttributeInfoList.Add(new RestAttrInfoImpl(latestVersion, itemField, itemProperty, this, field["label"], itemValue, index, itemKey));
                  }
                }
              }
            }
          }
        }

        return lapiAttributeInfoList.ToArray();
      }
    }
}
