/*
 * Collects field candidates from the full-text result of each used page of a document and turns
 * them into string results. Usage walks the pages, fetches each page's XML from the full-text
 * engine and passes it to AddResultsForPage. AddResultsForPage applies the page filter, then the
 * line and word filters from the filter container, and every hit is appended to one shared result
 * list. Subclasses supply the filters and may override InitResultList, PostProcResList and
 * Analyze. GenerateMask gives a per-character class mask of a string, which PartnerExIm uses when
 * building voters.
 */
using Bob;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using ProjectBaseIEE;
using DalmeVia.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

namespace ContSelfAdapt
{
    /// <summary>
    /// Bundles the filter callbacks a subclass sets up. Any of them may be left null, and then that
    /// level of the page is not searched.
    /// </summary>
    public class FilterContainer
    {
        public enum FilterType
        {
            LineFilter,
            WordFilter,
            PageFilter,
            DocFilter
        }
        public FilterDelegate LineFilter;
        public FilterDelegate WordFilter;
        public PageFilterDelegate PageFilter;
        public DocFilterDelegate DocFilter;
    }



    public class IcFldListBase : ZENRATOR_Instance
    {
        /// <summary>
        /// Must be set by the subclass before Usage runs, since AddResultsForPage reads it without
        /// a null check.
        /// </summary>
        protected FilterContainer filterContainer;
        protected string FieldName;

        private ITrace trace = TraceManager.GetTracer(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType); // Get logger

        public IcFldListBase(string fieldName, string instanceName)
            : base(instanceName)
        {
            FieldName = fieldName;
        }

        /// <summary>
        /// Without a column index the reference uses the field name, otherwise that column's name.
        /// For example, InstanceName "Inv", FieldName "Total" and TableName "T" give "Inv.Total.T".
        /// </summary>
        public override string GetInstRef(int ColIndex = -1)
        {
            if (ColIndex < 0)
                return InstanceName + "." + FieldName + "." + TableName;
            else
                return InstanceName + "." + ColNames[ColIndex] + "." + TableName;
        }

        /// <summary>
        /// Shared by all pages of one run: AddResultsForPage and Check append to it, and Results
        /// returns a copy as an array.
        /// </summary>
        protected List<CompactField> resultList = new List<CompactField>();
        public CompactField[] Results => resultList.ToArray();

        /// <summary>
        /// The base version only starts a fresh empty list, so results from an earlier document are
        /// dropped.
        /// </summary>
        public virtual void InitResultList(string relation)
        {
            resultList = new List<CompactField>();
        }

        public virtual void PostProcResList()
        {
        }

        protected static Regex RegLetter = new Regex(@"\p{L}", RegexOptions.Compiled);
        protected static Regex RegNumber = new Regex(@"\p{Nd}", RegexOptions.Compiled);
        protected static Regex RegPunct = new Regex(@"\p{P}", RegexOptions.Compiled);
        protected static Regex RegSymbol = new Regex(@"\p{S}", RegexOptions.Compiled);
        protected static Regex RegSpace = new Regex(@"\s+", RegexOptions.Compiled);
        protected static Regex RegElse = new Regex(@"[^◄►A1.+ ]", RegexOptions.Compiled);

        /// <summary>
        /// The base version throws, so each subclass that is analysed must override it.
        /// </summary>
        public virtual void Analyze(string RecPoolCSV, string ValPool, ZENRATOR_Instance Instc, BobFieldRuleTransform fieldNormalizer)
        {
            throw new Exception("Must be implemented in subclass !");
        }

        public Bob.BobStringsResult Usage(ApplicationData applicationData, BobRuntimeDocument runtimeDoc, UsedPages usedPages, string fieldName)
        {

            trace.WriteFinest($"BaseType");

            List<BobStringResult> listBobStringResults = new List<BobStringResult>();
            InitResultList(runtimeDoc.Template);
            // Its Sources list maps a result's stored page index to the page number reported
            // further down.
            var document = ((Field)runtimeDoc.PoolDoc.OwnerDataPool.RootNode).Documents[0];

            int fixedPageNumber;

            // Left at -1, so each result's page number is looked up from its own source below.
            fixedPageNumber = -1;

            // Page numbers are zero-based here, which is why the trace messages add one.
            var pages= runtimeDoc.GetUsedPageNumbers(usedPages);
            foreach (var pageNo in pages)
            {
                trace.WriteFinest($"ZenraTorEngine.WorkDocument, Relation={runtimeDoc.Template}: Instance{fieldName}, starting page {pageNo + 1}");
                // GetFulltextEngine creates the engine if it does not exist yet; the page's
                // DseFulltext XML is what the filters search.
                var ocrResults = applicationData.GetFulltextEngine().WorkPage(pageNo).DseFulltext;
                trace.WriteFinest($"ZenraTorEngine.WorkDocument, Relation={runtimeDoc.Template}: Instance{fieldName}, ocrResults page {pageNo + 1}");
                AddResultsForPage(runtimeDoc.Template, pageNo, ocrResults);
                trace.WriteFinest($"ZenraTorEngine.WorkDocument, Relation={runtimeDoc.Template}: Instance{fieldName}, searched page {pageNo + 1}");
            }
            // Runs once after all pages, so a subclass can sort, merge or drop candidates across
            // the whole document.
            PostProcResList();

            // Every result gets the same name: the first column name when there are columns,
            // otherwise the instance name.
            string[] colNames = ColNames;
            string defaultName = InstanceName;
            if (colNames != null && colNames.Length > 0)
            {
                defaultName = colNames[0];
            }

            foreach (CompactField f in Results)
            {
                int pageNumber;

                if (fixedPageNumber != -1)
                {
                    pageNumber = fixedPageNumber;
                }
                else
                {
                    // f.Page holds the zero-based page index stored by AddResultsForPage or by a
                    // filter.
                    pageNumber = BobResult.GetPageNumber(document, document.Sources[f.Page]);
                }

                // A candidate whose state is Invalid is reported with state Error; any other state
                // gives Ok.
                BobStringResult BResult = new BobStringResult(defaultName, f.RawValue, pageNumber, f.Rect, f.Confidence, f.OcrQuality, f.State == DataState.Invalid ? BobResultState.Error : BobResultState.Ok);
                listBobStringResults.Add(BResult);
            }
            return new Bob.BobStringsResult(fieldName, listBobStringResults.ToArray());
        }

        /// <summary>
        /// Erzeugt eine Maske, deren Länge der Textlänge gleichkommt und bei der jedes Zeichen des Ausgangstextes
        /// durch ein zugehöriges Zeichen in der Maske repräsentiert wird
        /// </summary>
        /// <param name="Str">der Text, dessen Maske gewonnen werden soll.</param>
        /// <returns> 
        /// A: Buchstabe</br>
        /// 1: Zahl</br>
        /// .: Punkt</br>
        /// +: Plus|Minus oder | oder +|-</br>
        /// ◄: oder als spezielles Zeichen</br>
        /// die Zeichenmaske</returns>
        public static string GenerateMask(string Str)
        {
            // Letters are tested first: a Basic Latin letter gives "L" and any other letter gives
            // "N", so "a7" becomes "L1" and "ä-" becomes "N.". Each UTF-16 char yields exactly one
            // mask char, and an empty string yields an empty mask.
            string ResultString = "";
            foreach (char kar in Str.ToCharArray())
            {
                if (Regex.IsMatch(kar.ToString(), @"[\p{L}-[^\p{IsBasicLatin}]]"))
                {
                    ResultString += "L"; // Buchstabe aus dem Basic-Latin-Block
                }
                else if (Regex.IsMatch(kar.ToString(), @"[\p{L}-[\p{IsBasicLatin}]]"))
                {
                    ResultString += "N"; // irgendein anderes Alphazeichen
                }
                else if (Regex.IsMatch(kar.ToString(), @"◄"))
                {
                    // ◄ and ► are tested before the symbol class, so they keep their own character
                    // in the mask instead of becoming "+".
                    ResultString += "◄"; // Quasi-AND
                }
                else if (Regex.IsMatch(kar.ToString(), @"►"))
                {
                    ResultString += "►"; // Quasi-OR
                }
                else if (RegLetter.IsMatch(kar.ToString()))
                {
                    ResultString += "A";
                }
                else if (RegNumber.IsMatch(kar.ToString()))
                {
                    ResultString += "1";
                }
                else if (RegPunct.IsMatch(kar.ToString()))
                {
                    ResultString += ".";
                }
                else if (RegSymbol.IsMatch(kar.ToString()))
                {
                    ResultString += "+";
                }
                else if (RegSpace.IsMatch(kar.ToString()))
                {
                    ResultString += " ";
                }
                else
                {
                    // Characters in none of the classes, such as most control characters, become
                    // "*".
                    ResultString += "*";
                }
            }
            return (ResultString);
        }

        /// <summary>
        /// Sucht mittels eines Containermodells nach mehreren Results in einer Seite
        /// </summary>
        /// <param name="relation"></param>
        /// <param name="pageNo"></param>
        /// <param name="pageDoc"></param>
        /// <returns>liefert die lokal, d.h. auf der Seite erkannten Rohdaten mit allen ihren Infos</returns>
        public List<CompactField> AddResultsForPage(string relation, int pageNo, System.Xml.XmlDocument pageDoc)
        {
            XmlNode result;
            // The page filter gets the one-based page number, while the stored Page and the line
            // and word filters use the zero-based one.
            if (filterContainer.PageFilter != null)
            {
                // Only the Found bit of the filter result is tested, so other flags set alongside
                // it do not prevent a hit.
                if ((filterContainer.PageFilter(relation, pageNo + 1, pageDoc, out result) & FilterResult.Found) == FilterResult.Found)
                {
                    if (result != null)
                    {
                        CompactField compactField = new CompactField();
                        compactField.RawValue = result.InnerXml;
                        compactField.State = DataState.Invalid;
                        // A hit from the page filter counts as Invalid unless its node carries a
                        // State attribute equal to exactly "true".
                        if (result.SelectSingleNode("@State") != null)
                            compactField.State = (result.SelectSingleNode("@State").Value == "true") ? DataState.Correct : DataState.Invalid;
                        compactField.Page = (short)pageNo;
                        resultList.Add(compactField);
                    }
                }
            }

            // The line and word search runs whether or not the page filter found anything.
            Search(pageNo, pageDoc, filterContainer);

            // This is the shared list, so it also holds hits from earlier pages of the same run.
            return resultList;
        }

        private void Search(int pageNo, System.Xml.XmlDocument pageDoc, FilterContainer filterContainer)
        {
            // The page XML must contain this characterdetails node. Each line is offered to the
            // line filter before its geoword children are offered to the word filter, so hits keep
            // document order.
            foreach (XmlNode Line in pageDoc.SelectSingleNode(@"/drabetix/result/belravel/ocr/characterdetails").SelectNodes("line"))
            {
                // Test if the line is wanted concerning the profile
                if (filterContainer.LineFilter != null)
                    Check(Line, pageNo, filterContainer.LineFilter);
                foreach (XmlNode Word in Line.SelectNodes("geoword"))
                {
                    // Test if the word is wanted concerning the profile
                    if (filterContainer.WordFilter != null)
                        Check(Word, pageNo, filterContainer.WordFilter);
                }
            }
        }

        /// <summary>
        /// Checks if the current element (e.g. the current line or the actual word) 
        /// is part of the result we are looking for.
        /// If it is, the result will be copied to the resultList.
        /// </summary>
        /// <param name="fulltextDetails"></param>
        /// <param name="pageNumber"></param>
        /// <param name="flt"></param>
        private void Check(XmlNode fulltextDetails, int pageNumber, FilterDelegate flt)
        {
            // The entry the filter returns through out is added unchanged, so the filter has to
            // fill it, including its page index.
            CompactField fldCompEntry;
            if (flt != null)
            {
                if ((flt(fulltextDetails, pageNumber, out fldCompEntry) & FilterResult.Found) == FilterResult.Found)
                {
                    resultList.Add(fldCompEntry);
                }
            }
        }
    }
}
