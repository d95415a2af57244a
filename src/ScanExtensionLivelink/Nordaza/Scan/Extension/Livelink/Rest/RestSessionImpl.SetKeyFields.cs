/*
 * Builds one key-field record for each member of an attribute set by resolving the member's parent
 * attribute IDs to field names. Each record carries the set's title and key plus the member's
 * title and key, and is appended to the caller's list. Parent IDs come from the member's own
 * "parents" entry or from the one under "items".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using Nordaza;
using Alravia.REST;
using System.Runtime.Serialization.Json;
using System.IO.Compression;

namespace Nordaza.Scan.Extension.Livelink.Rest
{
  #region GALDARA SPECIFIC CODE

  internal partial class RestSessionImpl : ILapiSession, IRMSession
  {
    private void GetKeyFieldsForSetAttributes(dynamic tklProperties, dynamic tklSetProperties, dynamic tklPropertyItem, long categoryID,
        Dictionary<string, string> attributeIDsAndFieldNames, ref List<AttrExtKeyFields> attrExtKeyFieldsList)
    {
      foreach (dynamic tklSetPropertyItem in tklSetProperties)
      {
        AttrExtKeyFields attrExtKeyFields = new AttrExtKeyFields
        {
          SetName = tklPropertyItem.Value["title"],
          SetKey = tklPropertyItem.Key,
          Name = tklSetPropertyItem.Value["title"],
          Id = tklSetPropertyItem.Key,
        };
        ArrayList parentsArray = null;

        // A direct "parents" entry takes precedence over the nested "items" one.
        if (tklSetPropertyItem.Value.ContainsKey("parents"))
        {
          parentsArray = tklSetPropertyItem.Value["parents"];
        }
        else if (tklSetPropertyItem.Value.ContainsKey("items") && tklSetPropertyItem.Value["items"].ContainsKey("parents"))
        {
          parentsArray = tklSetPropertyItem.Value["items"]["parents"];
        }

        if (parentsArray != null && (parentsArray.Count > 0))
        {
          foreach (object attributeId in parentsArray)
          {
            string fieldAttrIDKey = string.Empty, rowAttrIDKey = string.Empty;
            string fieldAttrID = Convert.ToString(attributeId);

            // This is a substring test, so an ID that already contains the category ID is used
            // unchanged for both lookup keys.
            if (fieldAttrID?.Contains(categoryID.ToString()) == true)
              rowAttrIDKey = fieldAttrIDKey = fieldAttrID;
            else
            {
              // For example, category 1234 and parent 5 give "1234_5". A member key "1234_2_7"
              // gives the row key "1234_2_5".
              fieldAttrIDKey = categoryID + "_" + attributeId;
              // When the key is null, rowAttrIDKey stays empty.
              if (tklSetPropertyItem.Key != null)
                rowAttrIDKey = tklSetPropertyItem.Key.Substring(0, tklSetPropertyItem.Key.LastIndexOf('_')) + "_" + attributeId;
              else
                Trace.WriteLine("RestSessionImpl.GetKeyFieldsForSetAttributes_NullReferenceError: Invalid setItem.Key value.", "3.LOGSEV");
            }

            // Add using fieldAttrIDKey
            if (attributeIDsAndFieldNames.ContainsKey(fieldAttrIDKey))
            {
              // The field key wins over the row key. At most one name is added per parent, and
              // parents that match neither key are skipped.
              attrExtKeyFields.KeyFields.Add(attributeIDsAndFieldNames[fieldAttrIDKey]);
            }
            // Add using rowAttrIDKey
            else if (attributeIDsAndFieldNames.ContainsKey(rowAttrIDKey))
            {
              attrExtKeyFields.KeyFields.Add(attributeIDsAndFieldNames[rowAttrIDKey]);
            }
          }
        }
        // Records are added even when no key fields matched.
        attrExtKeyFieldsList.Add(attrExtKeyFields);
      }
    }
  }

  #endregion
}
