/*
 * Finds address blocks on a document's pages by combining two sources: results of the DSE
 * "AllAddresses" operator, if enabled, and an address engine run on each page's full-text XML.
 * InitDocument registers the DSE operators, and WorkDocument then runs three stages: collect DSE
 * addresses and fill their missing component zones, extract and convert the engine's full
 * addresses page by page, then merge overlapping results and sort them. The engine instance and a
 * per-page result cache are static, so every instance of the class shares them. AddressBlockParams
 * holds the switches, and Configure loads them from XML.
 */
using ContSelfAdapt;
using CaptureEngines.AddressRecognitionEngine;
using CaptureEngines.MLBase.IO;
using CaptureEngines.MLText;
using DrabeTix.Data.Xml;
using ProjectBaseIEE;
using DalmeVia.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Xml;


namespace Bob
{
    [Serializable]
    public class AddressBlockFunction : BobFunction
    {
        /// <summary>
        /// Created on the first WorkDocument call and reused by every instance afterwards. Its
        /// flags are reassigned on each call, so the settings of the latest call are the ones in
        /// effect.
        /// </summary>
        private static AddressEngineCS addressEngineCS = null;
        /// <summary>
        /// Engine results keyed only by page file name, built with 256 as its constructor argument.
        /// A file name seen before reuses its stored results, whatever the classification or
        /// recognition flags are now.
        /// </summary>
        private static CacheWithUsageStat<AddressResult[]> AddressResultsPerXmlPage = new CacheWithUsageStat<AddressResult[]>(256);
        /// <summary>
        /// Optional hook called with a phase name and true when a timed phase of WorkDocument
        /// starts, and with false when it ends.
        /// </summary>
        public static Action<string, bool> PerformanceCounterEvent = null;

        public AddressBlockFunction()
            : base()
        {
        }

        public AddressBlockFunction(string name, AddressBlockParams parameters)
            : base(name, parameters)
        {
        }

        public AddressBlockFunction(NormFieldManager nfm, DataSourceField dataSourceField, AutomationProperties ap, CommonProperties cp, PresentationProperties pp)
            : base(nfm, dataSourceField, ap, cp, pp)
        {
        }

        protected override void DefineTypes()
        {
            Parameters = typeof(AddressBlockParams);
            ResultType = typeof(BobAddressesResult);
        }

        public override void RegisterEngines(ApplicationData applicationData)
        {
            // The full-text engine supplies the page XML read by GetFullTextPageXmls. The DSE
            // engine evaluates the "AllAddresses" operator in WorkDocument.
            base.RegisterEngines(applicationData);
            applicationData.CreateFulltextEngine();
            applicationData.CreateDSEEngine();
            applicationData.CreateZENRATOREngine();
        }

        /// <summary>
        /// The null-conditional means nothing is loaded when the parameters are not
        /// AddressBlockParams.
        /// </summary>
        public override void Configure(XmlNode node)
        {
            (BobFunctionParams as AddressBlockParams)?.LoadFromXmlNode(node);
        }

        /// <summary>
        /// These four flags require BobFunctionParams to be AddressBlockParams. With any other type
        /// the "as" cast gives null and reading the flag throws.
        /// </summary>
        private bool IsEngineNameEnabled
        {
            get
            {
                return (BobFunctionParams as AddressBlockParams).EnableEngineName;
            }
        }

        private bool IsDSEAddressesEnabled
        {
            get
            {
                return (BobFunctionParams as AddressBlockParams).EnableDSEAddresses;
            }
        }

        private bool IsAddressClassificationEnabled
        {
            get
            {
                return (BobFunctionParams as AddressBlockParams).EnableAddressClassification;
            }
        }

        private bool UseSimpleAddressesDetection
        {
            get
            {
                return (BobFunctionParams as AddressBlockParams).SimpleAddressesDetection;
            }
        }

        /// <summary>
        /// Yields lazily, one tuple per used page, so the full-text engine is only asked for a page
        /// when the caller's loop reaches it.
        /// </summary>
        public IEnumerable<(int PageNo, string PageFileName, XmlDocument Document)> GetFullTextPageXmls(ApplicationData applicationData, UsedPages usedPages)
        {
            FulltextEngine fullTextEngine = applicationData.GetFulltextEngine();
            var pageNumbers = runtimeDocument.GetUsedPageNumbers(usedPages);
            foreach (int ipage in pageNumbers)
            {
                XmlDocument dseFulltext = fullTextEngine.WorkPage(ipage).DseFulltext;
                yield return (ipage, fullTextEngine.WorkPage(ipage).FileName, dseFulltext);
            }
        }

        public override void InitDocument(ApplicationData applicationData, BobRuntimeDocument doc, XmlNode xmlParameters)
        {
            var parameters = (AddressBlockParams)BobFunctionParams;

            // Operators are registered only when DSE addresses are enabled. This matches
            // WorkDocument, which calls the DSE engine only under the same flag.
            if (IsDSEAddressesEnabled)
            {
                BobApplication.AddDSEOperator("AllAddresses", parameters.UsedPages);
                BobApplication.AddDSEOperator("AllAddressesUS", parameters.UsedPages);
            }

            base.InitDocument(applicationData, doc, xmlParameters);
        }

        /// <summary>
        /// Finds where one component's text lies inside the engine's document lines, searching from
        /// token position lastPos. It returns defaultRect when there are no lines, the text is
        /// blank or nothing matches. A shared lastPos lets successive components be searched in
        /// reading order: a match that reports position 5 moves lastPos to 5, and the next
        /// component is searched from there.
        /// </summary>
        private Rectangle GetAddressComponentBounds(AddressResult ar, string strMixture, Rectangle defaultRect, ref int lastPos)
        {
            if (ar.DocumentLines == null || ar.DocumentLines.Length == 0 || string.IsNullOrWhiteSpace(strMixture))
            {
                return defaultRect;
            }
            if (lastPos < 0)
            {
                lastPos = 0;
            }
            var rcLastPos = ar.GetContainingRectangleOfTokensMixture(strMixture, lastPos);
            var rect = rcLastPos.Item1;
            if (rect.IsEmpty)
            {
                return defaultRect;
            }
            // Only a positive position moves the cursor, so a match reporting 0 keeps the progress
            // made by earlier components.
            if (0 < rcLastPos.Item2)
            {
                lastPos = rcLastPos.Item2;
            }
            // Coordinates are rounded to the nearest integer, for example X = 10.6 becomes 11.
            return new Rectangle((int)Math.Round(rect.X), (int)Math.Round(rect.Y), (int)Math.Round(rect.Width), (int)Math.Round(rect.Height));
        }

        /// <summary>
        /// Gives each non-blank DSE component that has no zone a rectangle. It searches the page
        /// lines that intersect the address zone and falls back to the whole address zone when
        /// there are no such lines or no match. Components that already have a zone, or have a
        /// blank value, are left untouched.
        /// </summary>
        private void EnsureDSEAddressZones(AddressDocument pDoc, BobAddressResult address)
        {
            var zoneLines = TextDocumentExtensions.GetLinesIntersectingWithZone(pDoc, address.Zone);
            foreach (string compName in BobAddressResult.AddressComponentNames)
            {
                var comp = address.GetComponent(compName);
                if (comp != null)
                {
                    if ((comp.Zone.IsEmpty) && (!string.IsNullOrWhiteSpace(comp.Value)))
                    {
                        if (zoneLines == null)
                        {
                            address.SetComponentZone(compName, address.Zone);
                        }
                        else
                        {
                            var compBounds = TextDocumentExtensions.GetContainingRectangleOfTokensMixture(zoneLines,
                                TextFeatures.SplitTextToAddressTokens(comp.Value), 0);
                            if (compBounds.Item1.IsEmpty)
                            {
                                address.SetComponentZone(compName, address.Zone);
                            }
                            else
                            {
                                // This cast truncates, for example 10.9 becomes 10, whereas
                                // GetAddressComponentBounds rounds.
                                address.SetComponentZone(compName, new Rectangle((int)compBounds.Item1.X,
                                    (int)compBounds.Item1.Y, (int)compBounds.Item1.Width, (int)compBounds.Item1.Height));
                            }
                        }
                    }
                }
            }
        }

        public override BobResult WorkDocument(ApplicationData applicationData, UsedPages usedPages, string[] cultures, string parentname)
        {
            // Grows through the stages: DSE results come first, then each page's engine results
            // are appended after them.
            BobAddressesResult AMP_Address_Collect = null;

            // PART 1. Collect addresses and map them to AddressResult objects

            Dictionary<BobAddressResult, AddressResult> DSEAddress_to_AddrEng = new
                Dictionary<BobAddressResult, AddressResult>();

            #region PART 1. Get addresses using DSE
            if (IsDSEAddressesEnabled)
            {
                PerformanceCounterEvent?.Invoke("Addresses.DSE", true);

                AMP_Address_Collect = applicationData.DSEEngine.WorkAddresses("AllAddresses", usedPages);
                foreach (BobAddressResult dseAddr in AMP_Address_Collect.Elements)
                {
                    if (IsEngineNameEnabled)
                    {
                        dseAddr.SetComponent("Engine", "DSE", dseAddr.PageNumber, dseAddr.Zone);
                    }
                }

                PerformanceCounterEvent?.Invoke("Addresses.DSE", false);
            }
            else
            {
                // An empty array rather than null lets the page loop and the merge run unchanged
                // when DSE is off.
                AMP_Address_Collect = new BobAddressesResult()
                {
                    Elements = new BobResult[0]
                };
            }
            #endregion
            #region PART 2. Get Addresses using AddrEnginePro

            PerformanceCounterEvent?.Invoke("Addresses.ARE.init", true);

            addressEngineCS = addressEngineCS ?? new AddressEngineCS(null, 4096);
            // Discards every engine log message.
            addressEngineCS.Logger = msg => { };
            addressEngineCS.ClassificationEnabled = IsAddressClassificationEnabled;
            // Simple detection turns recognition off. InitModels then runs on every WorkDocument
            // call with the flags just set.
            addressEngineCS.RecognitionEnabled = !UseSimpleAddressesDetection;
            addressEngineCS.InitModels();

            PerformanceCounterEvent?.Invoke("Addresses.ARE.init", false);
            PerformanceCounterEvent?.Invoke("Addresses.ARE.Recognize&Parse", true);

            foreach (var pageFullText in GetFullTextPageXmls(applicationData, usedPages))
            {
                // deserialize the document (from XML)
                int ipage = pageFullText.PageNo;
                _ = ((Field)runtimeDocument.PoolDoc).Sources[ipage];
                var addrDoc = new AddressDocument(pageFullText.Document);
                addrDoc.PageNumber = ipage;
                addrDoc.PagesCount = usedPages.NumLastPages;

                // Only DSE addresses can match this page number here, because this page's engine
                // results are appended only after this loop.
                foreach (BobAddressResult dseAddress in AMP_Address_Collect.Elements)
                {
                    if (dseAddress.PageNumber == ipage)
                    {
                        this.EnsureDSEAddressZones(addrDoc, dseAddress);
                    }
                }

                AddressResult[] results = null;
                // A cache hit skips Extract entirely. A miss runs the engine and stores its output
                // under the page file name.
                if (!AddressResultsPerXmlPage.TryGetValue(pageFullText.PageFileName, ref results))
                {
                    results = addressEngineCS.Extract(addrDoc);
                    AddressResultsPerXmlPage.Store(pageFullText.PageFileName, results);
                }
                var resAddresses = new List<BobResult>(results.Length);
                foreach (AddressResult ar in results)
                {
                    // Results that are not full addresses are dropped and never reach the merge.
                    if (ar.IsFullAddress)
                    {
                        #region Fill zone and components
                        Rectangle rect = ar.GetContainingRectangle();
                        var resAddress = new BobAddressResult()
                        {
                            PageNumber = ipage,
                            Zone = rect
                        };
                        if (IsEngineNameEnabled)
                        {
                            resAddress.SetComponent("Engine", "ARE", ipage);
                        }
                        if (IsAddressClassificationEnabled)
                        {
                            resAddress.SetComponent("Category", "Address", ipage);
                        }

                        // Cursor shared by the component lookups below. Components are searched in
                        // the order Name1, Country, Region or District, City, ZIPCode, Street,
                        // POBox, HouseNumber, and each search starts where the previous match left
                        // off.
                        int addressTextPos = 0;
                        if (!string.IsNullOrWhiteSpace(ar.FullName))
                        {
                            resAddress.SetComponent("Name1", ar.FullName, ipage, this.GetAddressComponentBounds(ar, ar.FullName, rect, ref addressTextPos));
                        }
                        if (!string.IsNullOrWhiteSpace(ar.Country))
                        {
                            resAddress.SetComponent("Country", ar.Country, ipage, this.GetAddressComponentBounds(ar, ar.Country, rect, ref addressTextPos));
                        }
                        if (!string.IsNullOrWhiteSpace(ar.Region))
                        {
                            resAddress.SetComponent("Region", ar.Region, ipage, this.GetAddressComponentBounds(ar, ar.Region, rect, ref addressTextPos));
                        }
                        else if (!string.IsNullOrWhiteSpace(ar.District))
                        {
                            resAddress.SetComponent("Region", ar.District, ipage, this.GetAddressComponentBounds(ar, ar.District, rect, ref addressTextPos));
                        }
                        if (!string.IsNullOrWhiteSpace(ar.CityOrVillage))
                        {
                            resAddress.SetComponent("City", ar.CityOrVillage, ipage, this.GetAddressComponentBounds(ar, ar.CityOrVillage, rect, ref addressTextPos));
                        }
                        if (!string.IsNullOrWhiteSpace(ar.ZipCode))
                        {
                            resAddress.SetComponent("ZIPCode", ar.ZipCode, ipage, this.GetAddressComponentBounds(ar, ar.ZipCode, rect, ref addressTextPos));
                        }
                        if (!string.IsNullOrWhiteSpace(ar.StreetAreaName))
                        {
                            resAddress.SetComponent("Street", ar.StreetAreaName, ipage, this.GetAddressComponentBounds(ar, ar.StreetAreaName, rect, ref addressTextPos));
                        }
                        if (!string.IsNullOrWhiteSpace(ar.POBox))
                        {
                            resAddress.SetComponent("POBox", ar.POBox, ipage, this.GetAddressComponentBounds(ar, ar.POBox, rect, ref addressTextPos));
                        }
                        if (!string.IsNullOrWhiteSpace(ar.Building))
                        {
                            resAddress.SetComponent("HouseNumber", ar.Building, ipage, this.GetAddressComponentBounds(ar, ar.Building, rect, ref addressTextPos));
                        }
                        // Replaces the default "Address" category set above with the engine's
                        // category whenever that category is defined.
                        if ((ar.AddressCategory != AddressCategories.UNDEFINED) && IsAddressClassificationEnabled)
                        {
                            resAddress.SetComponent("Category", ar.AddressCategory.ToString(), ipage, rect);
                        }
                        #endregion

                        resAddresses.Add(resAddress);
                        DSEAddress_to_AddrEng[resAddress] = ar;
                    }
                }

                // Puts the collected elements in front of this page's results. For example, DSE
                // [d1, d2] plus page-1 results [a1] become [d1, d2, a1].
                if (resAddresses.Count > 0)
                {
                    resAddresses.InsertRange(0, AMP_Address_Collect.Elements);
                    AMP_Address_Collect.Elements = resAddresses.ToArray();
                }
            }

            PerformanceCounterEvent?.Invoke("Addresses.ARE.Recognize&Parse", false);

            #endregion
            #region PART 3: Merge ARE and DSE results, join duplicates together

            PerformanceCounterEvent?.Invoke("Addresses.ARE&DSE.ResultsMerge", true);

            AMP_Address_Collect.Name = Name;

            var resFinalAddresses = new List<BobAddressResult>();
            // Each address is compared with the kept ones in order, and the first kept address
            // whose zone intersects its zone counts as a duplicate. The longer content wins. For
            // example, a kept DSE address of length 20 and an engine address of length 25 leads to
            // the engine address replacing it in the same slot. An engine address of length 15 is
            // dropped instead.
            foreach (BobAddressResult addr in AMP_Address_Collect.Elements)
            {
                bool bFound = false;
                addr.Name = Name;
                for (int i = 0; i < resFinalAddresses.Count(); i++)
                {
                    var existingAddress = resFinalAddresses[i];
                    if (existingAddress != null)
                    {
                        if (existingAddress.Zone.IntersectsWith(addr.Zone))
                        {
                            // Duplicate found:
                            bFound = true;

                            int lastStartPos = 0;
                            var rc = addr.Zone;

                            int lenA = existingAddress.AddressContentLength();
                            int lenB = addr.AddressContentLength();

                            // The kept address is longer, so the new one is discarded.
                            if (lenA > lenB)
                            {
                                break;
                            }
                            // We have to pay attention if lenA == lenB.
                            // Consider for example two duplicates: "10243 ..., Lock  3" and 
                            //   "10243" - after collection from XML ARE pages the first one may precede by index,
                            //   the second one - by organization name. Both have the same length => we can think that 
                            //   both previous fields are equal.
                            //   Thus, remembering that last exemplar may be improved with some ARE components, we don't break
                            //   cycle, but continue improve.
                            if ((lenA == lenB) &&
                                (!(addr.GetAddressComponent("Engine") == "ARE"))
                                )
                            {
                                break;
                            }
                            #region Try join the names if opportunistic

                            var name1A = existingAddress.GetAddressComponent("Name1");
                            var name1B = addr.GetAddressComponent("Name1");
                            // Carries over the kept address's Name1 when the new one has none, or
                            // when the kept one is longer.
                            if (
                                (!string.IsNullOrWhiteSpace(name1A)) &&
                                (
                                    (string.IsNullOrWhiteSpace(name1B)) ||
                                    (name1A.Length > name1B.Length)
                                    )
                                )
                            {
                                // The zone for the carried name defaults to the new address's
                                // zone. It is recomputed through GetAddressComponentBounds when
                                // either address came from the engine, with that address's zone as
                                // the fallback.
                                rc = addr.Zone;
                                if (DSEAddress_to_AddrEng.ContainsKey(addr))
                                {
                                    rc = this.GetAddressComponentBounds(DSEAddress_to_AddrEng[addr], "Name1", addr.Zone, ref lastStartPos);
                                }
                                else if (DSEAddress_to_AddrEng.ContainsKey(existingAddress))
                                {
                                    rc = this.GetAddressComponentBounds(DSEAddress_to_AddrEng[existingAddress], "Name1", existingAddress.Zone, ref lastStartPos);
                                }

                                addr.SetComponent("Name1", name1A, addr.PageNumber, rc);
                            }
                            #endregion
                            #region Copy the category if we have opportunistic

                            // The category is copied only when the new address has none, and the
                            // value copied may itself be empty.
                            if (IsAddressClassificationEnabled && (string.IsNullOrEmpty(addr.GetAddressComponent("Category"))))
                            {
                                addr.SetComponent("Category", existingAddress.GetAddressComponent("Category"), addr.PageNumber);
                            }
                            #endregion

                            // Replacing in place keeps the slot's position, and the break stops
                            // the scan at the first duplicate.
                            resFinalAddresses[i] = addr;
                            break;
                        }
                    }
                }
                if (!bFound)
                {
                    resFinalAddresses.Add(addr);
                }
            }

            // Final order is by page number, then by the top edge of the zone.
            AMP_Address_Collect.Elements = resFinalAddresses.OrderBy(r => r.PageNumber).ThenBy(r => r.Zone.Top).ToArray();

            var result = NormalizeResult(AMP_Address_Collect, applicationData.FieldNormalizer, parentname, out CultureInfo docCulture);

            PerformanceCounterEvent?.Invoke("Addresses.ARE&DSE.ResultsMerge", false);

            return result;

            #endregion
        }

        /// <summary>
        /// Learning is a no-op for this function.
        /// </summary>
        public override void Learn(BobResult recResult, ZENRATOR_TempReaderExt tempReader, BobResult valResult,
            string layout, BobFieldRuleTransform fieldNormalizer)
        {
        }

        public override BobResult ReadCloudResult(SerializationResult result)
        {
            return new BobAddressesResult((AddressesSerializationResult)result);
        }

        public override BobResult ConvertToBobResult(IField datapoolField)
        {
            return new BobAddressesResult(datapoolField);
        }

        public override void Dispose()
        {
            base.Dispose();
        }
    }

    [Serializable]
    public class AddressBlockParams : UserPlainFieldParams
    {
        /// <summary>
        /// Defaults to true, while the other switches default to false.
        /// </summary>
        public bool EnableDSEAddresses { get; set; } = true;

        public AddressBlockParams()
            : base()
        {
            Type functionType = typeof(AddressBlockFunction);
            Id = functionType.FullName;
            Name = "AddressBlock";
        }

        public bool EnableEngineName { get; set; }

        public bool SimpleAddressesDetection { get; set; }

        public bool EnableAddressClassification { get; set; }

        /// <summary>
        /// Each switch is read from the first child element whose name attribute matches, and a
        /// missing child leaves the current value. DSEAddresses stays on unless its text is
        /// "false", for example an empty text turns it on. The other switches turn on only for
        /// "true", in any letter case.
        /// </summary>
        public void LoadFromXmlNode(XmlNode node)
        {
            if (node != null)
            {
                var childNode = node.SelectSingleNode(@"*[@name='EnableEngineName']");
                if (childNode != null)
                {
                    this.EnableEngineName = (childNode.InnerText ?? "").ToLower() == "true";
                }

                childNode = node.SelectSingleNode(@"*[@name='DSEAddresses']");
                if (childNode != null)
                {
                    this.EnableDSEAddresses = (childNode.InnerText ?? "").ToLower() != "false";
                }

                childNode = node.SelectSingleNode(@"*[@name='AddressClassification']");
                if (childNode != null)
                {
                    this.EnableAddressClassification = (childNode.InnerText ?? "").ToLower() == "true";
                }


                childNode = node.SelectSingleNode(@"*[@name='SimpleAddressesDetection']");
                if (childNode != null)
                {
                    this.SimpleAddressesDetection = (childNode.InnerText ?? "").ToLower() == "true";
                }
            }
        }
    }
}
