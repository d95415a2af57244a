/*
 * Builds key-field descriptors for a workflow by creating a draft process for it over REST and
 * reading the JSON schema of that draft's first form. Each schema property with a title becomes
 * one entry, and the parents it lists are resolved to the titles of the properties they name. Any
 * exception is traced and ends the scan, returning the entries collected so far.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using Nordaza.Scan.Extension;
using Nordaza.Scan.Extension.Livelink;
using Nordaza.Scan.Extension.Livelink.Rest;


using Alravia.REST;

namespace Nordaza.Scan.Extension.Livelink.Rest
{
  partial class RestSessionImpl:ILapiSession, IRMSession
  {
    private List<AttrExtKeyFields> GetWFAttrExtKeyFieldsList(long wfMapId)
    {
      List<AttrExtKeyFields> WFDocTypeLists = new List<AttrExtKeyFields>();

      try
      {
        RestParameters qry = new RestParameters();
        qry.Add("workflow_id", wfMapId.ToString());
        // A draft process is created only to obtain a draft id whose form schema can be read.
        dynamic wfDraftProcessRes = m_draftProcesses.CreateDraftProcess(qry);
        int wfDraftId = wfDraftProcessRes.results.draftprocess_id;

        qry = new RestParameters();
        qry.Add("draftprocess_id", wfDraftId.ToString());
        dynamic wfFormRes = m_draftProcesses.GetDraftProcessInfo(qry);
        var wfFormResForms = wfFormRes.forms;
        // Only the first form's schema is used.
        var wfFormResSchema = wfFormResForms[0].schema;
        var wfFormResSchemaProperties = wfFormResSchema["properties"];

        foreach (var wfFormItem in wfFormResSchemaProperties)
        {
          if (wfFormItem.Value != null && wfFormItem.Value.ContainsKey("title"))
          {
            AttrExtKeyFields wfPropItem = new AttrExtKeyFields();

            wfPropItem.Name = wfFormItem.Value["title"];
            wfPropItem.Id = wfFormItem.Key;

            ArrayList items = null;

            // Parents come from the property itself, or else from its nested items object.
            if (wfFormItem.Value.ContainsKey("parents"))
            {
              items = wfFormItem.Value["parents"];
            }
            else if (wfFormItem.Value.ContainsKey("items") && wfFormItem.Value["items"].ContainsKey("parents"))
            {
              items = wfFormItem.Value["items"]["parents"];
            }

            if (items != null? items.Count > 0 : false)
            {
              if (wfFormItem.Key != null)
              {
                // The prefix is the key up to its last underscore. With key "WorkflowForm_1_2", a
                // parent "3" becomes "WorkflowForm_1_3", while a parent already containing
                // "WorkflowForm_1" is used unchanged.
                string cutStr = wfFormItem.Key.Substring(0, wfFormItem.Key.LastIndexOf('_'));

                foreach(var item in items)
                {
                  string itemStr = Convert.ToString(item);

                  bool exists = itemStr?.Contains(cutStr)==true; 
                  string keyName = exists ? itemStr : cutStr + "_" + itemStr;

                  // Parents that name no schema property are skipped.
                  if (wfFormResSchemaProperties.ContainsKey(keyName))
                  {
                    var keyItem = wfFormResSchemaProperties[keyName];
                    wfPropItem.KeyFields.Add(keyItem["title"]);
                  }
                }
              }
              else
              {
                Trace.WriteLine(
                  "RestSessionImpl.GetWFAttrExtKeyFieldsList_NullReferenceError: Invalid item.Key value."
                  , "3.LOGSEV"
                );
              }
            }

            // Properties without parents are still added, with empty KeyFields.
            WFDocTypeLists.Add(wfPropItem);
          }
        }
      }
      catch (Exception ex)
      {
        Trace.WriteLine(
          string.Format("Error in GetWFAttrExtKeyFieldsList: {0}", ex.Message)
          , "3.LOGSEV"
        );
      }

      return WFDocTypeLists;
    }
  }
}
