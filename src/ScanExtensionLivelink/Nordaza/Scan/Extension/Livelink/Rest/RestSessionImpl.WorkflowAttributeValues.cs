using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanProcessing;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Nordaza.Scan.Extension.Livelink.Rest {
    partial class RestSessionImpl:ILapiSession, IRMSession {
        public Dictionary<string, object> getWorkflowAttributeValues(long nodeId, string workflowName, IIndexingValues indexingValues, IDocument document, ref long workflow_id) {
            Dictionary<string, object> attrs = new Dictionary<string, object>();
            dynamic wf = m_draftProcesses.LoadWorkFlowMap(Convert.ToInt32(nodeId));
            var defs = wf.results.definition;
            // The workflow id is set before any early return, so the caller gets it even when no
            // attribute values are filled.
            workflow_id = defs.workflow_id;
            // there might be some specific DR...
            var DRs = new Dictionary<string, string>();
            var DRs_valid_values_selected = new List<string>();
            var packages = defs.data_packages;
            // This stays null when no package has sub type 3; then no data requests are mapped.
            dynamic workflow_data = null;
            foreach(var package in packages) {
                // find the data package section of sub type 3, which holds the workflow data
                if(package.sub_type == 3) {
                    workflow_data = package.data;
                    break;
                }
            }
            if(workflow_data != null) {
                // map the data request names (aka DRs/EAs) to their keys
                var supp_data_defs = workflow_data.definitions;
                // Each key of the data section must also have an entry in the definitions.
                foreach(var key in workflow_data.data.Keys) {
                    var sdd = supp_data_defs[key];
                    string sddname = sdd["name"];
                    // If two definitions share a name, the later key replaces the earlier one.
                    DRs[sddname] = key;
                    // we check for selected Category / EAs via the "valid_values" array - if there is one selected,
                    // then it is non-empty, else it will be missing or contain null.
                    var sddtype = sdd["type"];
                    // Only definitions of type 2 are checked for a selected valid value.
                    if(Convert.ToInt32(sddtype) == 2) {
                        // these "valid_values" definitions may be missing or null,
                        // so check for existence via ContainsKey and check if non null if available...
                        var vvs = sdd.ContainsKey("valid_values") ? sdd["valid_values"] : null;
                        // the "valid_values" array will contain a value if a selection has been made,
                        // for drop-down lists or lookup DRs/EAs.
                        var vvcount = vvs != null ? vvs.Count : 0;
                        if(vvcount > 0) {
                            // Keys are collected here, not names, so the populate step can tell
                            // which fields carry a selection.
                            DRs_valid_values_selected.Add(key);
                        }
                    }
                }
            }
            // Fetch the attributes from the document...
            var systemAttributeMap = new SystemAttributeMap();
            var categoryAttributeMap = new CategoryAttributeMap();
            // When fetching fails, an empty dictionary is returned and the workflow id is still
            // set.
            if(!FetchAttributesFromDocument(indexingValues, document, EAttributeOrigin.Workflow, ref systemAttributeMap, ref categoryAttributeMap)) {
                return attrs;
            }
            if(categoryAttributeMap.Count > 0) {
                // Only the category set stored under the pair (1, 0) is read.
                var categorySet = categoryAttributeMap[new KeyValuePair<long, long>(1L, 0)];
                var attr = categorySet.GetEnumerator();
                while(attr.MoveNext()) {
                    // An attribute whose name matches no data request name is skipped, because the
                    // value is stored under that request's key.
                    string attrName;
                    if(!DRs.TryGetValue(attr.Current.Key, out attrName)) {
                        continue;
                    }
                    PopulateCatObject(attrName, ref attr, ref attrs, DRs_valid_values_selected);
                }
            }
            return attrs;
        }
    }
}
