/*
 * Builds and caches the text of each page of one runtime document, either by decoding plain-text
 * input contents or by running DSE recognition on image sources. Page results sit in one array
 * indexed by page number, and a null slot means the page has no result yet. Calls run in this
 * order: the constructor stores the params, InitApplication gets the DSE server, and InitDocument
 * sizes the page array and keeps the document. WorkDocument or WorkPage then fill slots on demand,
 * and the getters only read them. Before each recognition a .waf file is written beside the image,
 * made from the text gathered by ExpandWaf plus the index fields in use on that page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using System.Globalization;
using System.Text;

using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Data.Xml;
using ProjectBaseIEE;
using DrabeTix.IdsKernel;
using DrabeTix.ApplicationEnvironment;

namespace Bob
{
    /// <summary>
    /// Passed to BobServerManager.GetDSEServer when the server is first created; as a struct it is
    /// copied into the engine at construction.
    /// </summary>
    public struct FulltextParams {
        public string EngineBaseDir { get; set; }
        public string StartIpj { get; set; }
        public BobOcrClassifierType Classifier{ get; set; }
        public bool Autorotate { get; set; }
    }

    public class FulltextEngine:IDisposable {
        private BobDSEServer bobDSEServer;

        /// <summary>
        /// One slot per page; a slot stays null until WorkPage fills it, and it stays null for any
        /// source that is not an ImageSource.
        /// </summary>
        private Page[] pageTexts;
        private BobRuntimeDocument runtimeDoc;
        private FulltextParams fp;
        /// <summary>
        /// Grows through ExpandWaf and is reset to an empty string only in the image branch of
        /// InitDocument, so in the plain-text branch it keeps its earlier value.
        /// </summary>
        private string ActWafString;

        /// <summary>
        /// Set by the caller; each key becomes an index-field name, and a null list means no
        /// IndexFields block is written at all.
        /// </summary>
        public Dictionary<string, UsedPages> DSEOperatorList;

        public FulltextEngine(FulltextParams fp) {
            this.fp = fp;
        }

        public void Prepare(BobContext bobContext)
        {
            // no extra preparation necessary for fulltext
        }

        public void InitApplication() {
            if (bobDSEServer == null) {
                // Created on the first call only; later calls keep the same server.
                bobDSEServer = BobServerManager.GetDSEServer(fp);
            }
        }

        public void InitDocument(BobRuntimeDocument doc, IXRARIX.Base.Content[] inputContents)
        {
            Encoding enc = new UTF8Encoding();
            // All on an empty array is true, so a non-null empty array gives a zero-length page
            // array and the document's sources are ignored.
            if (inputContents != null && inputContents.All(x => x.MimeType == "text/plain")) {
                pageTexts = new Page[inputContents.Length];

                for (int i = 0; i < pageTexts.Length; i++) {
                    using (MemoryStream fs = new MemoryStream(inputContents[i].BinaryData))
                    using (StreamReader reader = new StreamReader(fs, enc)) {
                        var pageText = reader.ReadToEnd();
                        pageTexts[i] = new Page(i);
                        pageTexts[i].SetPlainText(pageText);
                    }
                }
            } else {
                // In this branch every slot starts null and is filled later by WorkPage.
                pageTexts = new Page[doc.PoolDoc.Sources.Count];
                ActWafString = "";
            }

            // Kept in both branches; the engine owns it and disposes it in Dispose.
            runtimeDoc = doc;
        }

        public void ExpandWaf(string wafString) {
            // Appends instead of replacing, so several calls concatenate. Text added before an
            // image-branch InitDocument is lost to its reset.
            ActWafString += wafString;
        }

        /// <summary>
        /// Example: keys Amount and Date, both used on page 2, give
        /// "&lt;IndexFields&gt;Classes.Unknown.IndexFields.Amount
        /// Classes.Unknown.IndexFields.Date&lt;/IndexFields&gt;". If no key matches, the result is
        /// "&lt;IndexFields&gt;&lt;/IndexFields&gt;", which is still not empty.
        /// </summary>
        private string evaluateDSEOperators(Dictionary<string, UsedPages> DSEOperatorList, int pageNo) {
            if (DSEOperatorList == null) {
                return "";
            }

            string IndexFieldS = "<IndexFields>";
            foreach (var itemDSEOperator in DSEOperatorList.Keys) {
                if (runtimeDoc.PageIsUsed(DSEOperatorList[itemDSEOperator], pageNo))
                {
                    IndexFieldS += "Classes.Unknown.IndexFields." + itemDSEOperator + " ";
                }
             }

            // Drops the single space left after the last field name.
            IndexFieldS = IndexFieldS.TrimEnd(' ');
            IndexFieldS += "</IndexFields>";
            return IndexFieldS;
        }

        public Page[] WorkDocument(UsedPages usedPages)
        {
            // Only pages selected by usedPages are worked; the others keep their current slot.
            var neededPages = runtimeDoc.GetUsedPageNumbers(usedPages);
            foreach (var pageIndex in neededPages) {
                WorkPage(pageIndex);
            }

            // Returns the whole array, so unworked pages come back as null entries.
            return pageTexts;
        }

        /// <summary>
        /// The delimiter is appended after every page, including null ones and the last. Example:
        /// pages "A", null, "C" with "|" give "A||C|".
        /// </summary>
        public string GetPlainDocumentText(string pageDelimiter = null) {
            if (pageDelimiter == null) {
                pageDelimiter = "";
            }

            var result = new StringBuilder();
            for (int i = 0; i < pageTexts.Length; i++) {
                if (pageTexts[i] != null) {
                    result.Append(GetPlainPageText(i));
                }
                result.Append(pageDelimiter);
            }

            return result.ToString();
        }

        public string GetPlainPageText(int pageIndex) {
            // A page never worked is a null slot and gives an empty string.
            var result = pageTexts[pageIndex]?.PlainText;
            return result == null ? "" : result;
        }

        public Page GetPageResult(int pageNo) {
            // Out-of-range numbers give null instead of throwing, the same as an unworked page.
            if (pageNo < 0 || pageNo >= pageTexts.Length) {
                return null;
            }

            return pageTexts[pageNo];
        }

        /// <summary>
        /// Removes the classify child and empties the index node under drabetix/result in each
        /// document that DseFulltext returns. RemoveAll also clears the attributes of index.
        /// </summary>
        public XmlDocument[] GetAllFulltexts()
        {
            XmlDocument[] AllFulltexts = new XmlDocument[pageTexts.Length];
            for (int i = 0; i < pageTexts.Length; i++) {
                AllFulltexts[i] = this.GetPageResult(i)?.DseFulltext;
                if (AllFulltexts[i] != null) {
                    XmlNode result = AllFulltexts[i].SelectSingleNode("drabetix/result");
                    result.RemoveChild(result.SelectSingleNode("classify"));
                    result.SelectSingleNode("index").RemoveAll();
                }
            }

            return AllFulltexts;
        }

        #region pseudo-plugins in class RecognitionServer

        /// <summary>
        /// The returned element is created by xmlDoc but not attached; the caller must append it.
        /// Matrix values get eight decimals, so 1 becomes "1.00000000". Page number and resolution
        /// use the current culture, while size and offset use the invariant one.
        /// </summary>
        public static XmlElement WriteImageInfo(XmlDocument xmlDoc, TransformationData trData, int resX, int resY, int pageNumber)
        {
            XmlElement imageTag = xmlDoc.CreateElement("image");

            XmlElement curTag = xmlDoc.CreateElement("page_number");
            curTag.InnerText = pageNumber.ToString();
            imageTag.AppendChild(curTag);

            curTag = xmlDoc.CreateElement("dpi_x");
            curTag.InnerText = resX.ToString();
            imageTag.AppendChild(curTag);

            curTag = xmlDoc.CreateElement("dpi_y");
            curTag.InnerText = resY.ToString();
            imageTag.AppendChild(curTag);

            curTag = xmlDoc.CreateElement("size_x");
            curTag.InnerText = trData.Width.ToString(CultureInfo.InvariantCulture);
            imageTag.AppendChild(curTag);

            curTag = xmlDoc.CreateElement("size_y");
            curTag.InnerText = trData.Height.ToString(CultureInfo.InvariantCulture);
            imageTag.AppendChild(curTag);

            curTag = xmlDoc.CreateElement("offset_x");
            curTag.InnerText = trData.Dx.ToString(CultureInfo.InvariantCulture);
            imageTag.AppendChild(curTag);

            curTag = xmlDoc.CreateElement("offset_y");
            curTag.InnerText = trData.Dy.ToString(CultureInfo.InvariantCulture);
            imageTag.AppendChild(curTag);

            curTag = xmlDoc.CreateElement("matrix_r1_c1");
            curTag.InnerText = trData.M11.ToString("0.00000000", CultureInfo.InvariantCulture);
            imageTag.AppendChild(curTag);

            curTag = xmlDoc.CreateElement("matrix_r1_c2");
            curTag.InnerText = trData.M12.ToString("0.00000000", CultureInfo.InvariantCulture);
            imageTag.AppendChild(curTag);

            curTag = xmlDoc.CreateElement("matrix_r2_c1");
            curTag.InnerText = trData.M21.ToString("0.00000000", CultureInfo.InvariantCulture);
            imageTag.AppendChild(curTag);

            curTag = xmlDoc.CreateElement("matrix_r2_c2");
            curTag.InnerText = trData.M22.ToString("0.00000000", CultureInfo.InvariantCulture);
            imageTag.AppendChild(curTag);

            curTag = xmlDoc.CreateElement("orientation");
            curTag.InnerText = "0";
            imageTag.AppendChild(curTag);

            curTag = xmlDoc.CreateElement("textflow_orientation");
            curTag.InnerText = "0";
            imageTag.AppendChild(curTag);

            return imageTag;
        }

        #endregion

        /// <summary>
        /// A page that is already worked comes back from the cache. A non-image source returns null
        /// and leaves its slot empty, so it is checked again on every call.
        /// </summary>
        public Page WorkPage(int pageNo)
        {
            if (pageTexts[pageNo] != null)
                return pageTexts[pageNo];

            ImageSource tSource = runtimeDoc.PoolDoc.Sources[pageNo] as ImageSource;
            if (tSource == null) {
                return null;
            }

            // Example: an image at C:\scan\p1.tif gives the result path C:\scan\p1.xml.
            string imagefileName = Path.ChangeExtension(tSource.Url, ".xml");
            string imagePath = tSource.Url;
            // The .waf file is written before RecognizeLocal runs for this image.
            WafFileHandling(ActWafString, imagePath, pageNo);
            bobDSEServer.RecognizeLocal(imagePath, pageNo, imagefileName, runtimeDoc.DseCacheDir);

            // Registers the result file as a variant on the source's page instance; this happens
            // once per page because of the cache above.
            FullTextVariantInstance ti = new FullTextVariantInstance(runtimeDoc.PoolDoc.OwnerDataPool, imagefileName);

            tSource.PageInstance.Variants.Add(ti);

            // The slot is filled only after recognition returns, so if RecognizeLocal throws, the
            // page is tried again later.
            pageTexts[pageNo] = new Page(pageNo);
            pageTexts[pageNo].SetDseFulltext(imagefileName);

            return pageTexts[pageNo];
        }

        /// <summary>
        /// Returns early only when both the gathered text and the operator part are empty. Because
        /// a non-null DSEOperatorList always adds an IndexFields block, a file is then written for
        /// every page. No file is deleted, so a .waf from an earlier run can remain.
        /// </summary>
        private void WafFileHandling(string wafString, string imageFileName, int pageNo)
        {
            string extraWaf = wafString;
            extraWaf += evaluateDSEOperators(DSEOperatorList, pageNo);

            if (string.IsNullOrEmpty(extraWaf)) {
                return;
            }

            File.WriteAllText(Path.ChangeExtension(imageFileName, ".waf"),
                              "<CIA>" + extraWaf + "</CIA>");
        }

        #region IDisposable Members

        /// <summary>
        /// The DSE server reference is only dropped, not disposed, but the runtime document is
        /// disposed here.
        /// </summary>
        public void Dispose() {
            if (this.bobDSEServer != null) {
                this.bobDSEServer = null;
            }

            this.pageTexts = null;
            if (this.runtimeDoc != null) {
                this.runtimeDoc.Dispose();
                this.runtimeDoc = null;
            }

            ActWafString = null;
        }

        #endregion
    }
}
