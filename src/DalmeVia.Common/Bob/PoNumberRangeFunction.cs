/*
 * Finds PO number candidates on a document's used pages by matching configured number ranges
 * against the page fulltext. Ranges come from the XML parameters, or from built-in defaults when
 * no range list is given. InitDocument reads the ranges, then checks them, dropping invalid ones
 * and normalising the rest. WorkDocument turns each range into a coarse regular expression and
 * joins them into one pattern bounded by separator characters. It searches each used page and
 * keeps only the hits that POvalid places inside a range; kept values lose their leading zeros and
 * go through Distinct.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.USE;
using ProjectBaseIEE;
using DalmeVia.Common;

namespace Bob
{
    [Serializable]
    public class PoNumberRangeFunction : DSEListFunction
    {
        /// <summary>
        /// Fallback ranges, filled by Init (which the parameterised constructors call);
        /// POsetNumberRanges returns them when the XML has no range list.
        /// </summary>
        private PoNumberRange[] poNumberRangesDefault;
        /// <summary>
        /// Ranges in use: set by Configure and InitDocument, read by WorkDocument.
        /// </summary>
        private PoNumberRange[] m_poNumberRanges;

        public PoNumberRangeFunction()
        {
        }

        public PoNumberRangeFunction(string name, UserPlainListParams parameters) : base(name, parameters)
        {
            Init();
        }

	    public PoNumberRangeFunction(NormFieldManager nfm, DataSourceField dataSourceField, AutomationProperties ap, CommonProperties cp, PresentationProperties pp) 
			: base(nfm, dataSourceField, ap, cp, pp)
		{
            Init();
        }

	    protected override string MainDseOperatorName { get { return "POCandidates"; } }
        protected override void DefineUI()
        {
            PresentationProperties.ControlType = ControlType.ListView;
            DisplayName = "PoNumberRange";
        }
		public override void Configure(XmlNode xmlParameters)
        {
            // Configure stores the ranges as read, without the checks that InitDocument applies.
            m_poNumberRanges = POsetNumberRanges(xmlParameters);
		}
	    public override void InitDocument(ApplicationData applicationData, BobRuntimeDocument doc, XmlNode xmlParameters)
	    {
	        m_poNumberRanges = POsetNumberRanges(xmlParameters);
	        // The check runs before base.InitDocument and keeps only the ranges that pass, in
	        // normalised form.
	        m_poNumberRanges = POcheckNumberRanges(m_poNumberRanges);
            base.InitDocument(applicationData, doc, xmlParameters);
	    }

        private void Init()
        {
            poNumberRangesDefault = new[]
            {
                new PoNumberRange("4200000000", "4299999999"),
                new PoNumberRange("4500000000", "4599999999"),
                new PoNumberRange("4800000000", "4899999999"),
                new PoNumberRange("5100000000", "5199999999"),
                new PoNumberRange("5400000000", "5499999999"),
                new PoNumberRange("5500000000", "5599999999")
            };
        }

	    public override BobResult WorkDocument(ApplicationData applicationData, UsedPages usedPages, string[] cultures, string parentname)
		{
		    // Does not call the base WorkDocument: candidates come only from the regex search over
		    // the fulltext engine's pages.
		    var res = new BobStringsResult(Name, POfindCandidates(m_poNumberRanges, applicationData.GetFulltextEngine(),
            usedPages).ToArray());
		    res.Distinct();
		    return res;
        }

        private PoNumberRange[] POsetNumberRanges(XmlNode xmlParameters)
        {
            // The list named PONumberRanges is tried first and the one named range second; the
            // null-conditional lets a null node fall through to the defaults.
            XmlNode rangeNode = xmlParameters?.SelectSingleNode("list[@name='PONumberRanges']");
            if (rangeNode == null)
            {
                rangeNode = xmlParameters?.SelectSingleNode("list[@name='range']");
            }

            if (rangeNode != null)
            {
                XmlNodeList rangeList = rangeNode.SelectNodes("struct");
                PoNumberRange[] _poNumberRanges = new PoNumberRange[rangeList.Count];
                for (int rangeIdx = 0; rangeIdx < rangeList.Count; rangeIdx++)
                {
                    // A struct may use PO_FROM/PO_TO or FROM/TO; with neither, InnerText is read
                    // from a null node and throws NullReferenceException.
                    XmlNode startNode = rangeList[rangeIdx].SelectSingleNode("string[@name='PO_FROM']");
                    if (startNode == null)
                    {
                        startNode = rangeList[rangeIdx].SelectSingleNode("string[@name='FROM']");
                    }
                    XmlNode endNode = rangeList[rangeIdx].SelectSingleNode("string[@name='PO_TO']");
                    if (endNode == null)
                    {
                        endNode = rangeList[rangeIdx].SelectSingleNode("string[@name='TO']");
                    }
                    _poNumberRanges[rangeIdx] = new PoNumberRange(startNode.InnerText, endNode.InnerText);
                }
                // A range list with no structs yields an empty array rather than the defaults, so
                // no candidates are found.
                return _poNumberRanges;
            }
            return poNumberRangesDefault;
        }

        private PoNumberRange[] POcheckNumberRanges(PoNumberRange[] poNumberRanges)
        {
            List<PoNumberRange> checkedRanges = new List<PoNumberRange>();
            foreach(PoNumberRange poNumberRange in poNumberRanges)
			{
                string start = poNumberRange.Start;
                string end = poNumberRange.End;
                if (POcheckRange(ref start, ref end))
				{
                    checkedRanges.Add(new PoNumberRange(start, end));
				}
            }
            return checkedRanges.ToArray();
        }
        /// <summary>
        /// Returns false to drop a range; on true, startString and endString hold normalised
        /// values. Numeric pairs lose their leading zeros, and a start below 1000000 is raised to
        /// it, so 0000500000 to 0001500000 becomes 1000000 to 1500000; a range lying wholly below
        /// 1000000 is dropped. Other pairs must have equal length and a start not after the end.
        /// The end's leading zeros are cut, the same number of characters is cut from the start,
        /// and both must keep at least seven characters.
        /// </summary>
        private bool POcheckRange(ref string startString, ref string endString)
		{
			int minRelevantSigificantLength = 7; 
            long start;
            long end;
            if(long.TryParse(startString, out start) && long.TryParse(endString, out end))
			{
                if(start > end)
				{
                    trace.WriteWarning($"ignoring PoNumberRage from {startString} to {endString} because start > end");
                    return false;
                }
                else{
                    startString = start.ToString();
                    endString = end.ToString();
                }
                // 10^(7-1) = 1000000, the smallest number with seven significant digits.
                int start_min = Convert.ToInt32(Math.Pow(10, minRelevantSigificantLength-1));
				if(start < start_min)
                {
                    if(end < start_min)
                    {
                        trace.WriteWarning($"ignoring PoNumberRange ({startString}-{endString}) because range values lower than {start_min} not supported ");
                        return false;
                    }
                    trace.WriteWarning($"range values lower than {start_min} not supported, limiting start value from {startString} to {start_min}");
                    startString = start_min.ToString();
                }
            }
            else // check alphanumeric PO numbers
			{
				if (startString.Length != endString.Length)
				{
					trace.WriteWarning($"ignoring alphanumeric PoNumberRange ({startString}-{endString}) with length({startString}) != length({endString})");
					return false;
				}
				// string.Compare uses the current culture here, so the order of letters and digits
				// follows that culture.
				if(string.Compare(startString, endString) > 0){
                    trace.WriteWarning($"ignoring PoNumberRage from {startString} to {endString} because start > end");
                    return false;
                }
                // Example: 00AB12345 to 00AZ99999 loses two characters at each end's front,
                // becoming AB12345 to AZ99999, which passes the length test.
                string endPoNumber = endString.TrimStart(new char[] { '0' });
                int numberOfZeros = endString.Length - endPoNumber.Length;
				if (numberOfZeros > 0)
				{
					startString = startString.Remove(0, numberOfZeros);
					endString = endPoNumber;
				}
				if (startString.Length < minRelevantSigificantLength || endString.Length < minRelevantSigificantLength)
				{
					trace.WriteWarning(
						$"ignoring alphanumeric PO number range with relevant length < {minRelevantSigificantLength}");
					return false;
				}
			}

            return true;

        }

        /// <summary>
        /// Builds a pattern that covers the range only roughly; values outside the range can match
        /// and are rejected later by POvalid. With equal lengths, the common prefix is kept
        /// literally, the first differing position becomes a class from the start to the end
        /// character, and later positions become digit or letter classes; for example, 4200000000
        /// to 4299999999 gives 42 followed by eight [0-9]. With unequal lengths, the pattern is an
        /// optional first digit up to the end's first digit, optional middle digits, then exactly
        /// as many digits as the start has.
        /// </summary>
        private string POcreateRangeRegExp(string startString, string endString)
        {
            string regExpString = "";
            int index = 0;
            if (startString.Length == endString.Length)
            {
                while (index < endString.Length && startString[index] == endString[index])
                {
                    regExpString += startString[index++].ToString();
                }
                if (index < endString.Length)
                {
                    if (Char.IsDigit(startString[index]) && !Char.IsDigit(endString[index]))
                        regExpString += String.Format("[{0}-9A-{1}]", startString[index], endString[index]);
                    else
                        regExpString += String.Format("[{0}-{1}]", startString[index], endString[index]);
                    ++index;
                }
                while (index < endString.Length)
                {
                    if (Char.IsUpper(startString[index]))
                    {
                        if (Char.IsUpper(endString[index]))
                            regExpString += String.Format("[{0}-{1}]", startString[index], endString[index]);
                    }
                    else
                    {
                        if (Char.IsUpper(endString[index]))
                            regExpString += String.Format("[0-9A-{0}]", endString[index]);
                        else
                            regExpString += String.Format("[0-9]");
                    }
                    ++index;
                }
            }
            else
            {
                // Example: 1000000 to 12345678 gives [0-1]? then [0-9]{7}, leaving index at 8, and
                // later gains two optional zeros: 0{0,2}[0-1]?[0-9]{7}.
                regExpString += String.Format("[0-{0}]?", endString[0]);
                ++index;
                int lengthDiffernece = endString.Length - startString.Length;
                if (lengthDiffernece > 1)
                {
                    regExpString += "[0-9]{0," + (lengthDiffernece - 1).ToString() + "}";
                    index += lengthDiffernece - 1;
                }
                regExpString += "[0-9]{" + startString.Length.ToString() + "}";
                index += startString.Length;

            }
            // Both branches leave index at the end's length, so the optional zero prefix is 10
            // minus that length when positive, letting zero-padded ten-character numbers match.
            int numberOfZeros = Math.Max(10 - index, endString.Length - index);
            if (numberOfZeros > 0)
            {
                regExpString = "0{0," + numberOfZeros.ToString() + "}" + regExpString;
            }
            trace.WriteFinest("range regExp created: '" + regExpString.Replace("]", "_") + "'");
            return regExpString;
        }

        private List<BobStringResult> POfindCandidates(PoNumberRange[] poRanges, FulltextEngine fulltextEngine, UsedPages usedPages)
        {
            string wholeRangeRegExp = "";
            int ranges = 0;
            for (int poRange = 0; poRange < poRanges.Length; poRange++)
            {
                string startString = poRanges[poRange].Start;
                string endString = poRanges[poRange].End;
                trace.WriteFinest( string.Format("handling PoNumberRage from {0} to {1}", startString, endString ) );

                string currentRangeRegExp = POcreateRangeRegExp(startString, endString);
                if (!String.IsNullOrEmpty(currentRangeRegExp))
                {
                    wholeRangeRegExp += string.Format("{0}({1})", (ranges > 0 ? "|" : ""), currentRangeRegExp);
                    ++ranges;
                }
            }
            if (String.IsNullOrEmpty(wholeRangeRegExp))
            {
                return new List<BobStringResult>();
            }
            // A match must come after a space, slash, newline, colon or hyphen and before a space,
            // slash, newline or hyphen. A number at the very start or end of the text, or one
            // followed by a colon, therefore does not match.
            string regExpString = "((?<=[ /\n:-])(" + wholeRangeRegExp + ")(?=[ /\n-]))";
            trace.WriteFinest("complete regExp created: '" + regExpString.Replace("]", "_") + "'");
            
            Rectangle r = new Rectangle(0, 0, 10000, 10000);
            RegExpSearch poSearch = new RegExpSearch("poSearch", r, regExpString)
                { Occurrences = SearchField.OCC.All };
            List<BobStringResult> POcandidates = new List<BobStringResult>();
            foreach (int pageNumber in runtimeDocument.GetUsedPageNumbers(usedPages))
            {
                OcrPage page = new DrabeTixOcrPage(fulltextEngine.WorkPage(pageNumber).DseFulltext, Rectangle.Empty, true, true);
                SearchResult[] results = poSearch.search(page).ToArray();
                foreach (SearchResult sr in results)
                {
                    if (sr.Value == "")
                        continue;
                    BobStringResult res = SearchResult2bobResult(sr, pageNumber);
					// Each hit is checked against the range bounds before its leading zeros are
					// stripped; for example, 0012345678 in the range 1000000 to 12345678 is stored
					// as 12345678.
					if(POvalid(res.Value, poRanges))
					{
						res.Value = res.Value.TrimStart(new char[] { '0' });
						POcandidates.Add(res);
					}
                }
            }

            return POcandidates;
        }

        /// <summary>
        /// Returns true for the first range that holds the value. Numeric ranges parse the value
        /// with leading zeros cut, and require it to be at least 1000000 and within the bounds.
        /// Other ranges require at least seven characters, drop any characters beyond the end's
        /// length from the front, and compare the rest as strings between start and end.
        /// </summary>
        private bool POvalid(string POvalue, PoNumberRange[] poRanges)
        {
            for (int poRange = 0; poRange < poRanges.Length; poRange++)
			{
                long start;
                long end;
                if(long.TryParse(poRanges[poRange].Start, out start) && long.TryParse(poRanges[poRange].End, out end)){
                    long value;
					if (long.TryParse(POvalue.TrimStart(new char[] { '0' }), out value) && value >= 1000000 && value >= start && value <= end)
					{
						return true;
					}
                }
                else // alphanumeric range
				{
					if (POvalue.Length >= 7)
					{
                        string PO = POvalue;
						int zeroDiff = POvalue.Length - poRanges[poRange].End.Length;
						if (zeroDiff > 0)
						{
                            PO = POvalue.Substring(zeroDiff, POvalue.Length - zeroDiff);
						}
						if (string.Compare(PO, poRanges[poRange].End) <= 0 && string.Compare(PO, poRanges[poRange].Start) >= 0)
						{
							return true;
						}
					}
				}
            }
            trace.WriteFinest("POCandidate in none of the ranges: " + POvalue);
            return false;
        }

		private static BobStringResult SearchResult2bobResult(SearchResult sr, int pageNo)
		{
			// Each candidate is named POCandidates and created in the Deleted state, carrying the
			// match's page, zone, confidence and OCR quality.
			return new BobStringResult("POCandidates", sr.Value, pageNo, sr.Zone, sr.Confidence, sr.OcrQuality, BobResultState.Deleted);
		}

        /// <summary>
        /// Start and end are kept as strings, so alphanumeric and zero-padded bounds survive until
        /// POcheckRange normalises them.
        /// </summary>
        public class PoNumberRange
		{
			public PoNumberRange()
			{
			}

			public PoNumberRange(string start, string end)
			{
				Start = start;
				End = end;
			}
			public string Start { get; set; }

			public string End { get; set; }
		}
    }
}
