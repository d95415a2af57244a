/*
 * Runs fulltext extraction one page at a time, on demand, and answers field queries against each
 * page's cached result XML. InitRuntime must run first to get and initialise the fulltext engine.
 * InitDocument then sizes the per-page result and state arrays from the document's source count.
 * WorkPage and WorkPageTable call RunPage the first time a page is asked for, so in this class a
 * page is processed at most once per document. WorkDocument and WorkAddresses loop over the
 * document's used pages and turn each matching index node and its alternatives into result
 * objects. Dispose drops the caches and disposes the runtime document.
 */
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Extraction.Result;
using ProjectBaseIEE;
using System.Collections.Generic;
using System.Xml;

namespace Bob
{
    public class DSEEngine
    {
        /// <summary>
        /// Per-page processing state. A newly allocated state array holds Undefined (0) for every
        /// page, and RunPage sets a page to Executed.
        /// </summary>
        protected enum DSEEngineState
        {
            Undefined = 0,
            WaitingForCall,
            Executed
        }

        /// <summary>
        /// Cached result XML per page, indexed by page number. An entry stays null when the page
        /// produced no fulltext document.
        /// </summary>
        protected XmlDocument[] pageResults;
        protected DSEEngineState[] pageState;
        protected BobRuntimeDocument runtimeDoc;
        /// <summary>
        /// Set by InitRuntime. ExpandWaf and RunPage dereference it, so they need InitRuntime to
        /// have run first.
        /// </summary>
        private FulltextEngine _fulltextEngine;

        public DSEEngine()
        {
        }

        public virtual void Prepare(BobContext bobContext)
        {
        }

        public virtual void InitRuntime(ApplicationData applicationData)
        {
            _fulltextEngine = applicationData.GetFulltextEngine();
            _fulltextEngine.InitApplication();
        }

        public virtual void InitDocument(BobRuntimeDocument doc)
        {
            // Both arrays get one more slot than there are sources, so page numbers 0 up to the
            // source count are valid indices. For example, 3 sources give slots 0 to 3. Calling
            // this again throws away all cached pages.
            pageResults = new XmlDocument[doc.PoolDoc.Sources.Count + 1];
            pageState = new DSEEngineState[doc.PoolDoc.Sources.Count + 1];
            runtimeDoc = doc;
        }

        public void ExpandWaf(string wafString)
        {
            _fulltextEngine.ExpandWaf(wafString);
        }

        /// <summary>
        /// Returns the first element under //drabetix/result/index whose name child has text equal
        /// to operatorHandle. It returns null when the page has no result document or nothing
        /// matches.
        /// </summary>
        public XmlNode WorkPage(string operatorHandle, int pageNo)
        {
            if (pageState[pageNo] != DSEEngineState.Executed)
            {
                RunPage(pageNo);
            }
            // A page whose fulltext yielded no document is still marked Executed, so it returns
            // null here on every call without being run again.
            if (pageResults[pageNo] == null) return null;
            return pageResults[pageNo].SelectSingleNode("//drabetix/result/index/*[name/text()=\'" + operatorHandle + "\']");
        }

        /// <summary>
        /// Results are ordered by page, and within a page the best reading comes before its
        /// alternatives. Empty values are dropped one by one, so a node with an empty value can
        /// still contribute its non-empty alternatives.
        /// </summary>
        public BobDSEStringResult[] WorkDocument(string fieldName, UsedPages usedPages)
        {
            List<BobDSEStringResult> resultList = new List<BobDSEStringResult>();
            foreach (int pageNo in runtimeDoc.GetUsedPageNumbers(usedPages))
            {
                XmlNode currNode = WorkPage(fieldName, pageNo);
                if (currNode != null)
                {
                    BobDSEStringResult bobResult = new BobDSEStringResult(currNode, pageNo);
                    if (!string.IsNullOrEmpty(bobResult.Value)) resultList.Add(bobResult);
                    foreach (XmlNode alternative in currNode.SelectNodes("alternatives/*"))
                    {
                        bobResult = new BobDSEStringResult(alternative, pageNo);
                        if (!string.IsNullOrEmpty(bobResult.Value)) resultList.Add(bobResult);
                    }
                }
            }

            return resultList.ToArray();
        }

        /// <summary>
        /// Each page is queried twice: once as fieldName with the "address" tag, and once as
        /// fieldName + "US" with the "usaddress" tag. For example, "Sender" also reads "SenderUS".
        /// The combined result is named fieldName, while the US elements keep the suffixed name.
        /// </summary>
        public BobAddressesResult WorkAddresses(string fieldName, UsedPages usedPages)
        {
            List<BobAddressResult> resultList = new List<BobAddressResult>();
            foreach (int pageNo in runtimeDoc.GetUsedPageNumbers(usedPages))
            {
                XmlNode currNode = WorkPage(fieldName, pageNo);
                if (currNode != null) resultList.AddRange(GetAddressesFromXml(currNode, "address", fieldName, pageNo));
                string fieldNameUs = fieldName+"US";
                XmlNode currNodeUs = WorkPage(fieldNameUs, pageNo);
                if (currNodeUs != null) resultList.AddRange(GetAddressesFromXml(currNodeUs, "usaddress", fieldNameUs, pageNo));
            }

            var result = new BobAddressesResult{Elements = resultList.ToArray()};
            result.Name = fieldName;
            return result;
        }

        /// <summary>
        /// Returns the main node first, followed by its alternatives whose element name equals
        /// addressTag.
        /// </summary>
        private List<BobAddressResult> GetAddressesFromXml(XmlNode node, string addressTag, string fieldName, int pageNo)
        {
            List<BobAddressResult> resultList = new List<BobAddressResult>();

            // add best interpretation first
            List<XmlNode> interpretationList = new List<XmlNode> { node };
            XmlNode alternativesNode = node.SelectSingleNode("alternatives");
            if (alternativesNode != null)
            {
                foreach (XmlNode alternative in alternativesNode.SelectNodes(addressTag))
                {
                    interpretationList.Add(alternative);
                }
            }

            foreach (XmlNode interpretation in interpretationList)
            {
                // The state is read from the main node, not from each interpretation. If the main
                // node says "empty", none of the entries are returned, alternatives included.
                if (node.SelectSingleNode("state").InnerText != "empty")
                {
                    BobAddressResult bobResult = new BobAddressResult(interpretation, pageNo) { Name = fieldName };
                    resultList.Add(bobResult);
                }
            }

            return resultList;
        }

        /// <summary>
        /// The guard repeats the callers' check so that a direct call or an override cannot run a
        /// page twice. The result is stored even when it is null, and the page is still marked
        /// Executed.
        /// </summary>
        protected virtual void RunPage(int pageNo)
        {
            if (pageState[pageNo] == DSEEngineState.Executed) 
                return;

            XmlDocument pageResult = _fulltextEngine.WorkPage(pageNo).DseFulltext;
            pageResults[pageNo] = pageResult;
            pageState[pageNo] = DSEEngineState.Executed;
        }

        public DFieldTable WorkPageTable(string operatorHandle, int pageNo)
        {
            if (pageState[pageNo] != DSEEngineState.Executed)
            {
                RunPage(pageNo);
            }
            if (pageResults[pageNo] == null) return null;
            
            return GetPageTableResult(operatorHandle, pageNo);
        }

        /// <summary>
        /// Reloads the page XML into a DResult through its OuterXml string, then casts the field
        /// found under operatorHandle to DFieldTable. The direct cast throws if that field is some
        /// other non-null type.
        /// </summary>
        protected DFieldTable GetPageTableResult(string operatorHandle, int pageNo)
        {
            DResult result = new DResult();
            result.LoadXml(pageResults[pageNo].OuterXml);
            return (DFieldTable)BobDSEServer.GetDField(result, operatorHandle);
        }

        /// <summary>
        /// Clears both caches and disposes the runtime document. After this, InitDocument must run
        /// again before any page query.
        /// </summary>
        public virtual void Dispose()
        {
            pageResults = null;
            pageState = null;
            if (runtimeDoc != null)
            {
                runtimeDoc.Dispose();
                runtimeDoc = null;
            }
        }
    }
}
