namespace ContSelfAdapt
{
    using DrabeTix.Data.Xml;
    using DrabeTix.Diagnostics.Tracing;
    using Repository;
    using System;
    using System.Collections.Generic;
    using System.Data.Linq;
    using System.Data.SqlClient;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Xml;
    using System.Xml.Linq;

    /// <summary>
    /// This is the central CS:AF logic.
    /// </summary>
    public partial class FB_FrameWork
    {
        public const string JobClassPrefix = "JobClass";
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(FB_FrameWork));
        private const int MaxOverallTrisUpperLevel = 1000000;
        private const int MaxOverallTrisLowerLevel = 900000;
        private const int HitThresh = 20;
        public const int MaxYForTris = 1500;
        private const int MaxTrisPerRelation = 300;
        public const string CSAdebugTimeFormat = "yyMMdd_HH.mm.ss_ff";
        /// <summary>
        /// One batch deletes up to ten templates from all three tables inside a single transaction,
        /// so keys, counters and parameters are removed together.
        /// </summary>
        private const string com10 = "BEGIN TRANSACTION\r\ndelete from [FB_RelTri] where [Relation] in (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9)\r\ndelete from [FB_UsageCounter] where [Instance] in (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9)\r\ndelete from [FB_Param] where [Key1] in (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9)\r\nCOMMIT TRANSACTION";

        /// <summary>
        /// Gets or sets Fb_DB_Conn.
        /// </summary>
        public static System.Data.Common.DbConnection Fb_DB_Conn { get; set; }

        private static void HandleCSAlogAnalyse(FB_TempPool logInfo, string sessionId, string valData)
        {
            if (logInfo != null)
            {
                var t = XElement.Parse(logInfo.PoolChar);
                var d = new DirectoryInfo(t.Element("RootDir").Value);
                if (!d.Exists)
                {
                    d.Create();
                }

                // The session folder is searched anywhere below RootDir by a name ending in the
                // session id. If none exists, the validation data is not written.
                var s = d.GetDirectories("*" + sessionId, SearchOption.AllDirectories);
                if (s.Count() > 0)
                {
                    File.WriteAllText(Path.Combine(s.First().FullName, DateTime.Now.ToString(CSAdebugTimeFormat) + "_ValData.txt"), valData);
                }
            }
        }

        /// <summary>
        /// Delegate for building the templating.
        /// </summary>
        /// <param name="profileID">
        /// The profile ID.
        /// </param>
        /// <param name="requestID">
        /// The request ID.
        /// </param>
        /// <param name="repo">
        /// The repository
        /// </param>
        /// <param name="numPages">
        /// Number of pages in current document.
        /// </param>
        /// <param name="asian">
        /// If contained document asian.
        /// </param>
        /// <param name="feedback">
        /// Do feedback
        /// </param>
        /// <returns>
        /// The generated templating regarding to settings
        /// </returns>
        public delegate string DlgGetTemplate(string profileID, string requestID, IRepo repo, int numPages, bool asian, bool feedback);

        /// <summary>
        /// Delegate for <see cref="GetOrCreateLayout"/>.
        /// </summary>
        /// <param name="page">
        /// The page to build templating for.
        /// </param>
        /// <returns>
        /// The templating regarding to settings.
        /// </returns>
        public delegate CompactField[] DlgGetTemplatingInput(int page);

        /// <summary>
        /// Create a string identifier for special fingerprinting schemes.
        /// </summary>
        /// <param name="profileID">
        /// The profile ID.
        /// </param>
        /// <param name="requestID">
        /// The request ID.
        /// </param>
        /// <param name="dlg">
        /// The dlg for building templating.
        /// </param>
        /// <param name="repo">
        /// The repository.
        /// </param>
        /// <param name="numPages">
        /// The num pages.
        /// </param>
        /// <param name="asian">
        /// If input file is asian or not.
        /// </param>
        /// <param name="canCreate">
        /// Create template when not found yet.
        /// </param>
        /// <returns>
        /// A string representing the layout or templating.
        /// </returns>
        public static string GetOrCreateLayout(string profileID, string requestID, DlgGetTemplatingInput dlg, IRepo repo, int numPages, bool asian, bool canCreate)
        {
            // Perform first step for creation or basic identification
            CompactField[] tmpInput = dlg(0);
            string rel = GetOrCreateLayout(profileID, requestID, repo, tmpInput, asian, canCreate);

            // In case of the need to resume in order to identify page 1, perform 
            if (rel == null && numPages > 1)
            {
                tmpInput = dlg(1);
                rel = GetOrCreateLayout(profileID, requestID, repo, tmpInput.ToArray(), asian, canCreate);
            }

            // Callers always receive a non-null string; an empty one means no layout.
            if (rel == null)
            {
                rel = string.Empty;
            }

            return rel;
        }

        /// <summary>
        /// Gets the or create layout.
        /// </summary>
        /// <param name="profileID">The profile ID.</param>
        /// <param name="requestID">The request ID.</param>
        /// <param name="repo">The repo.</param>
        /// <param name="fields">The fields.</param>
        /// <param name="asian">if set to <c>true</c> [asian].</param>
        /// <param name="canCreate">if set to <c>true</c> [can create].</param>
        private static string GetOrCreateLayout(string profileID, string requestID, IRepo repo, CompactField[] fields, bool asian, bool canCreate)
        {
            trace.WriteFinest("@start@ GetOrCreateLayoutRefSql Fields.Count " + fields.Length + " Slot " + profileID);
            string rel;
            List<long> actTri;
            int usedAlgorithm;

            rel = GetLayout(profileID, requestID, fields, repo, asian, out actTri, out usedAlgorithm);

            // An empty string means no layout matched, so a new one is created. A null result
            // means too little input, and nothing is created then.
            if (canCreate && rel == string.Empty)
            {
                // Layout class 2 is used for Asian input; for other input the class is 3 if the
                // low-word-count scheme was used and 0 otherwise. This matches the class that
                // GetLayout searched with.
                ushort z = (ushort)(asian ? 2 : 0);

                rel = Guid.NewGuid().ToString();
                if (z == 0 && usedAlgorithm == 3)
                {
                    repo.SetLayoutID(rel, profileID, requestID, 3, actTri.Select(a => Convert.ToUInt64(a)).ToArray());
                }
                else
                {
                    repo.SetLayoutID(rel, profileID, requestID, z, actTri.Select(a => Convert.ToUInt64(a)).ToArray());
                }
            }

            trace.WriteFinest("@end@ GetOrCreateLayoutRefSql Fields.Count " + rel);
            return rel;
        }

        /// <summary>
        /// Create templating input from document text.
        /// </summary>
        /// <param name="fulltext">
        /// The fulltext to use.
        /// </param>
        /// <param name="page">
        /// The page to build templating for.
        /// </param>
        /// <returns>
        /// The templating regarding to settings.
        /// </returns>
        public static CompactField[] BuildTemplatingInput(string fulltext, int page)
        {
            // Only the "\n\r" order is replaced, and a single replacement pass leaves runs of
            // three or more spaces, so empty words can still occur.
            fulltext = fulltext.Replace("\n\r", " ");
            fulltext = fulltext.Replace("  ", " ");
            var split = fulltext.Split(' ');
            var ret = new List<CompactField>();
            foreach (var str in split)
            {
                var cFld = new CompactField(null, str, Rectangle.Empty, (short)page);
                ret.Add(cFld);
            }

            return ret.ToArray();
        }

        /// <summary>
        /// The build templating input.
        /// </summary>
        public static CompactField[] BuildTemplatingInput(XmlDocument fulltext, int page)
        {
            var wordNodes = fulltext.SelectNodes("/drabetix/result/belravel/ocr/characterdetails/line/geoword");
            var ret = new List<CompactField>();
            foreach (XmlNode item in wordNodes)
            {
                CompactField cfld = CreateCfldFromLineOrWord(page, item);
                // Words starting at MaxYForTris or below that on the page are dropped, so only the
                // upper page region drives layout matching.
                if (cfld.Rect.Y < MaxYForTris)
                {
                    ret.Add(cfld);
                }
            }

            return ret.ToArray();
        }

        /// <summary>
        /// Extracts file name of the given source. Regarding to the .NET convention for input files when they're splitted
        /// </summary>
        /// <param name="src">
        /// The source to use.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string GetFileName(Source src)
        {
            // Removes a trailing "_" followed by five digits, plus everything after it, from split
            // file names, then strips spaces. For example, "Inv 1_00003a" becomes "Inv1".
            return Regex.Replace(Path.GetFileNameWithoutExtension(src.Url), @"^(.*)_\d{5}.*", @"$1").Replace(" ", string.Empty);
        }

        /// <summary>
        /// The prepare update models for templating.
        /// </summary>
        /// <param name="logTp">
        /// The ZENRATOR-Historize data.
        /// </param>
        /// <param name="profileID">
        /// The profile ID.
        /// </param>
        /// <param name="sessionID">
        /// The session ID.
        /// </param>
        /// <param name="requestID">
        /// The request ID.
        /// </param>
        /// <param name="relation">
        /// The relation.
        /// </param>
        /// <param name="dlg">
        /// The dlg for building templating.
        /// </param>
        /// <param name="asian">
        /// If is asian or not.
        /// </param>
        /// <param name="extData">
        /// The .Net ExportDataCSV data.
        /// </param>
        /// <param name="valData">
        /// The raw data from ZENRATOR_Validate.
        /// </param>
        /// <param name="repo">
        /// The repository.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        public static string PrepareUpdateModels(FB_TempPool logTp, string profileID, string sessionID, string requestID, string relation, DlgGetTemplate dlg, bool asian, ZENRATOR_ExportData_CSV extData, string valData, IRepo repo)
        {
            HandleCSAlogAnalyse(logTp, sessionID, valData);
            relation = HandleRelationSql(profileID, requestID, extData, relation, asian, dlg, repo);
            return relation;
        }

        /// <summary>
        /// Learning keeps the layout that extraction found. Where extraction found none, the
        /// layout is looked up again from the validated document's words, and created when missing.
        /// </summary>
        private static string HandleRelationSql(string profileID, string requestID, ZENRATOR_ExportData_CSV extData, string relation, bool asian, DlgGetTemplate dlg, IRepo repo)
        {
            if (string.IsNullOrEmpty(relation))
            {
                int numPages = new ZENRATOR_ExportData_CSV_Reader(extData.ExportDataCSV).GetRawWords(1, 1, int.MaxValue).Count > 0 ? 2 : 1;
                relation = dlg(profileID, requestID, repo, numPages, asian, true);
            }

            return relation;
        }

        /// <summary>
        /// The create cfld from line or word.
        /// </summary>
        /// <param name="Page">
        /// Page from which fld is retrieved for
        /// </param>
        /// <param name="nd">
        /// The nd for word.
        /// </param>
        /// <returns>
        /// The <see cref="CompactField"/>.
        /// </returns>
        public static CompactField CreateCfldFromLineOrWord(int Page, XmlNode nd)
        {
            string s = nd.SelectSingleNode("value/text()").Value;
            // A missing box text yields a zero rectangle. Box values must fit in a short, or
            // short.Parse throws.
            string[] boxVal = nd.SelectSingleNode("box/text()")?.Value != null ? nd.SelectSingleNode("box/text()").Value.Split(' ') : new string[] { "0", "0", "0", "0" };
            short box1 = short.Parse(boxVal[0]);
            short box2 = short.Parse(boxVal[1]);
            short box3 = short.Parse(boxVal[2]);
            short box4 = short.Parse(boxVal[3]);

            CompactField cfld = new CompactField(null, s, new Rectangle(box1, box2, box3, box4), (short)Page);

            return cfld;
        }

        /// <summary>
        /// The Get trigrams as numbers. This is the algorithm to find special layout template formats. It's not the only
        /// one cause there are multiple layout tails available as e.g. letters with Email-Addresses, Websites and so on.
        /// </summary>
        /// <param name="fields">
        /// Fields as templating input.
        /// </param>
        /// <param name="actTri">
        /// The act tri counter.
        /// </param>
        /// <param name="asian">
        /// Is given input asian or not.
        /// </param>
        private static void GetTrigramsExclNumbers(CompactField[] fields, List<long> actTri, bool asian)
        {
            if (!asian)
            {
                var trigrams = new List<string>();
                var types = new List<int>();
                foreach (var ord in fields)
                {
                    var normalized = Regex.Replace(ord.RawValue, "[0-9]", "9");
                    normalized = Regex.Replace(normalized, @"[\p{P}]", "");
                    normalized = Regex.Replace(normalized, @"[\p{S}]", "");

                    if (normalized.Length >= 3)
                    {
                        // A word code is seven digits: three for the first three characters, three
                        // for the last three, then the length modulo 8. A normalized word of
                        // length 10 ends in digit 2, so words of length 2, 10 and 18 share that
                        // digit.
                        trigrams.Add(GetNumStr(normalized.Substring(0, 3)) + GetNumStr(normalized.Substring(normalized.Length - 3, 3)) + (normalized.Length % 8).ToString("0"));
                        if (Regex.Replace(normalized, "[0-9]", "").Length > 1)
                        {
                            types.Add(1);
                        }
                        else
                        {
                            types.Add(0);
                        }
                    }
                }

                // The loop starts at 1, so the first collected word never starts a trigram. A
                // window is used only when at least two of its three words contain two or more
                // non-digit characters.
                for (int x = 1; x < trigrams.Count - 2; x++)
                {
                    if ((types[x] + types[x + 1] + types[x + 2]) > 1)
                    {
                        // Packs three 21-bit trigram codes into one key: the first at bit 41, the
                        // second at bit 21, the third in the low 21 bits. Each code is seven 3-bit
                        // digits, so it fits in 21 bits; an example code "1234560" becomes
                        // 0b001_010_011_100_101_110_000.
                        long ret = ((GetLongPresentation(trigrams[x]) << 41) | (GetLongPresentation(trigrams[x + 1]) << 21) | GetLongPresentation(trigrams[x + 2]));
                        if (!actTri.Contains(ret))
                        {
                            actTri.Add(ret);
                        }

                        // Stops once the list reaches MaxTrisPerRelation (300) keys, which bounds
                        // both the repository query and the stored template size.
                        if (actTri.Count >= MaxTrisPerRelation)
                        {
                            break;
                        }
                    }
                }
            }
            else
            {
                Dictionary<string, long> nums = new Dictionary<string, long>
                    {
                        {  "1", 0x0001 },
                        {  "A", 0x0002 },
                        {  "L", 0x0003 },
                        {  "+", 0x0004 },
                        {  " ", 0x0000 }
                    };

                Dictionary<string, long> nums2 = new Dictionary<string, long>
                    {
                        {  "1", 0x0100 },
                        {  "A", 0x0200 },
                        {  "L", 0x0300 },
                        {  "+", 0x0400 },
                        {  " ", 0x0000 }
                    };

                foreach (var ord in fields.OrderBy(f => f.Rect.Y).ThenBy(f => f.Rect.X))
                {
                    // The average character width is the box width divided by the character count.
                    // An empty RawValue gives a width of 0.
                    int Cho = ord.RawValue.Length > 0 ? ord.Rect.Width / ord.RawValue.Length : 0;
                    string norm = " " + ord.RawValue + " ";

                    // Basic Latin letters become "L" and all other letters become "A". The padding
                    // spaces added above let transitions at the word edges form pairs too.
                    norm = Regex.Replace(norm, @"[\p{L}-[^\p{IsBasicLatin}]]", "L");
                    norm = Regex.Replace(norm, @"[\p{L}-[\p{IsBasicLatin}]]", "A");
                    norm = Regex.Replace(norm, @"[\p{Nd}]", "1");
                    norm = Regex.Replace(norm, @"[\p{P}]", " ");
                    norm = Regex.Replace(norm, @"[\p{S}]", "+");
                    norm = Regex.Replace(norm, "[^LA1 +]", " ");
                    for (int a = 0; a < norm.Length - 1; a++)
                    {
                        long curr = 0x0000;
                        // The top byte holds the row band (Y/100) and the next byte holds the
                        // column band of this character position. Cho is the estimated character
                        // width. For example, Y 250 and X 300 with a = 2 and Cho 20 give bands 2
                        // and 3.
                        curr |= ((ord.Rect.Y / 100L) << 56) | ((((long)ord.Rect.X + (long)(a * Cho)) / 100L) << 48);
                        long[] others = new long[2];
                        if (norm.Substring(a, 1) != norm.Substring(a + 1, 1))
                        {
                            // Only transitions between different classes are stored: the first
                            // class goes in bits 8 to 10 through nums2, the second in bits 0 to 2
                            // through nums. The final regex leaves only characters present in both
                            // tables.
                            others[0] = nums2[norm.Substring(a, 1)];
                            others[1] = nums[norm.Substring(a + 1, 1)];
                            long l = others[0] | others[1];
                            curr |= l;
                            if (!actTri.Contains(curr))
                            {
                                actTri.Add(curr);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The Get trigrams as numbers. This is the algorithm to find special layout template formats. It's not the only
        /// one cause there are multiple layout tails available as e.g. letters with Email-Addresses, Websites and so on.
        /// </summary>
        /// <param name="fields">
        /// Fields as templating input.
        /// </param>
        /// <param name="actTri">
        /// The act tri counter.
        /// </param>
        /// <param name="asian">
        /// Is given input asian or not.
        /// </param>
        private static void GetTrigramsExclNumbersLowWordCount(CompactField[] fields, List<long> actTri, bool asian)
        {
            if (!asian)
            {
                var trigrams = new List<string>();
                var types = new List<int>();
                foreach (var ord in fields)
                {
                    string norm = string.Empty;
                    var normalized = Regex.Replace(ord.RawValue, "[0-9]", "9");
                    normalized = Regex.Replace(normalized, @"[\p{P}]", "");
                    normalized = Regex.Replace(normalized, @"[\p{S}]", "");

                    if (normalized.Length >= 3)
                    {
                        norm = GetNumStr(normalized.Substring(0, 3)) + GetNumStr(normalized.Substring(normalized.Length - 3, 3)) + (normalized.Length % 8).ToString("0");
                        trigrams.Add(norm);
                        if (Regex.Replace(normalized, "[0-9]", "").Length > 1)
                        {
                            types.Add(1);
                        }
                        else
                        {
                            types.Add(0);
                        }

                        // Bit 62 is set so single-word keys here never collide with the pure
                        // trigram keys, which are masked to the low 62 bits below. The word code
                        // is shifted by 21, X/128 goes to bit 5 and Y/128 to the low bits. As an
                        // example, X 640 gives 5 << 5 = 160, and Y 256 adds 2.
                        long curr = (0x4000000000000000 | GetLongPresentation(norm) << 21 | ((ord.Rect.X / 128) << 5 | ord.Rect.Y / 128));
                        if (!actTri.Contains(curr))
                        {
                            actTri.Add(curr);
                        }
                    }
                }

                for (int x = 1; x < trigrams.Count - 2; x++)
                {
                    if ((types[x] + types[x + 1] + types[x + 2]) > 1)
                    {
                        long ret = ((GetLongPresentation(trigrams[x]) << 41) | (GetLongPresentation(trigrams[x + 1]) << 21) | GetLongPresentation(trigrams[x + 2]));
                        if (!actTri.Contains(ret))
                        {
                            // The mask clears the top two bits so that a trigram key can never
                            // carry the bit-62 flag of a single-word key. The Contains check above
                            // tests the unmasked value, so a masked duplicate can still be added.
                            actTri.Add(ret & 0x3FFFFFFFFFFFFFFF);
                        }

                        if (actTri.Count >= MaxTrisPerRelation)
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The Get long presentation of the given string.
        /// </summary>
        /// <param name="p">
        /// The given string.
        /// </param>
        /// <returns>
        /// The numeric long value.
        /// </returns>
        private static long GetLongPresentation(string p)
        {
            long ret = 0;
            for (int i = 0; i < p.Length; i++)
            {
                ret <<= 3;
                // Every character must be a decimal digit, or long.Parse throws; the inputs come
                // from GetNumStr and the length digit, which are always 0 to 7, so each fits in 3
                // bits.
                long d = long.Parse(p[i].ToString());
                ret |= d;
            }

            return ret;
        }

        /// <summary>
        /// Gets numeric sum each char in the given string.
        /// </summary>
        /// <param name="p">The given string.</param>
        /// <returns>The sum string of the given string.</returns>
        private static string GetNumStr(string p)
        {
            string ret = "";
            foreach (var i in p.ToCharArray())
            {
                // Each character maps to the last UTF-8 byte of its encoding modulo 8, giving one
                // digit from 0 to 7 that GetLongPresentation can pack into exactly 3 bits.
                int d = System.Text.Encoding.GetEncoding("utf-8").GetBytes(i.ToString()).Last() % 8;
                ret += d.ToString("0");
            }

            return ret;
        }

        /// <summary>
        /// Gets the layout from given fields.
        /// </summary>
        /// <param name="profileID">ProfileID to use for table-name.</param>
        /// <param name="requestID">The requestID.</param>
        /// <param name="fields">The extracted fields. It's up to 300 groups with each 3 consecutive word-based trigrams.</param>
        /// <param name="repo">The repository.</param>
        /// <param name="asian">If contained document is asian.</param>
        /// <param name="actTri">The act tri.</param>
        /// <param name="usedAlgorithm">The used algorithm.</param>
        private static string GetLayout(string profileID, string requestID, CompactField[] fields, IRepo repo, bool asian, out List<long> actTri, out int usedAlgorithm)
        {
            trace.WriteFinest("@start@ DetermineRelationSql Fields.Count " + fields.Length);
            trace.WriteFinest("DetermineRelationSql GetRelTriVersionToUse " + (asian ? "(asian)" : string.Empty));
            actTri = new List<long>();
            if (!asian)
            {
                string rel = string.Empty;
                ushort rfcIdx = 0;
                usedAlgorithm = 0;
                ILayoutCandidateListElement[] RelDist = null;

                GetTrigramsExclNumbers(fields, actTri, asian);
                // Too few trigram keys (20 or fewer) means too little text, so the low-word-count
                // scheme is tried instead, and it is recorded as algorithm 3. If that also yields
                // 20 or fewer keys, null is returned, which tells the caller that this page cannot
                // be identified.
                if (actTri.Count <= HitThresh)
                {
                    actTri.Clear();
                    GetTrigramsExclNumbersLowWordCount(fields, actTri, asian);
                    if (actTri.Count <= HitThresh)
                    {
                        return null;
                    }
                    else
                    {
                        RelDist = GetLayoutIdsSorted(actTri, repo, profileID, requestID, 3);
                        usedAlgorithm = 3;
                    }
                }
                else
                {
                    RelDist = GetLayoutIdsSorted(actTri, repo, profileID, requestID, rfcIdx);
                }

                if (RelDist != null)
                {
                    if (RelDist.Count() >= 1)
                    {
                        // A best candidate with more than HitThresh shared keys is accepted
                        // outright. Otherwise a weaker candidate is taken only if over 25% of both
                        // its own keys and the current keys match, preferring the highest share of
                        // its own keys.
                        if (RelDist[0].FoundTriCount > HitThresh)
                        {
                            rel = RelDist[0].LayoutID.ToString();
                        }
                        else
                        {
                            int actTriCount = actTri.Count();
                            var x = (from r in RelDist
                                     where r.FoundTriCount < 75
                                     select new { TableTriFit = (int)(r.FoundTriCount * 100 / r.TotTriCount), ActTriFit = (int)(r.FoundTriCount * 100 / actTriCount), Rel = r.LayoutID }).Where(n => n.TableTriFit > 25 && n.ActTriFit > 25).OrderByDescending(n => n.TableTriFit);

                            if (x.Count() > 0)
                            {
                                rel = x.Select(m => m.Rel).First();
                            }

                            trace.WriteFine("DetermineRelationSql Special, RelDist.count = " + RelDist.Count() + ", x.Count = " + x.Count());
                        }
                    }

                    trace.WriteFinest("DetermineRelationSql RelDist.Count() " + RelDist.Count());
                    trace.WriteFinest("@end@ DetermineRelationSql " + rel);
                    return rel;
                }

                trace.WriteFinest("DetermineRelationSql is null");
            }
            else
            {
                ushort rfcIdx = 2;
                usedAlgorithm = 2;

                GetTrigramsExclNumbers(fields, actTri, asian);
                if (actTri.Count <= HitThresh)
                {
                    return null;
                }

                var x = GetLayoutIdsSorted(actTri, repo, profileID, requestID, rfcIdx).Select(n => new { R = n.LayoutID, I = (int)(n.FoundTriCount * 100 / n.TotTriCount) }).Where(n => n.I > 55).OrderByDescending(z => z.I).Take(2);

                if (x.Count() > 0)
                {
                    // For Asian input the best candidate must match over 55% of its keys and lead
                    // the runner-up by more than 5 points, so ambiguous results create or return
                    // nothing.
                    if (x.Count() == 1 || (x.ToArray()[0].I - x.ToArray()[1].I) > 5)
                    {
                        return x.Select(d => d.R).First().ToString();
                    }
                }

                return string.Empty;
            }

            usedAlgorithm = 0;

            return string.Empty;
        }

        /// <summary>
        /// The get layout ids sorted.
        /// </summary>
        /// <param name="ActTri">The trirams list.</param>
        /// <param name="repo">The repository reference.</param>
        /// <param name="AppName">The profile ID from app/instance.</param>
        /// <param name="requestID">The request ID. Epc or similar.</param>
        /// <param name="LayoutClass">The layout class.</param>
        /// <returns>The layout candidate list elements.</returns>
        private static ILayoutCandidateListElement[] GetLayoutIdsSorted(List<long> ActTri, IRepo repo, string AppName, string requestID, ushort LayoutClass)
        {
            return repo.SearchLayoutIds(AppName, requestID, LayoutClass, ActTri.Select(a => Convert.ToUInt64(a)).ToArray()).OrderByDescending(e => (e).FoundTriCount).ThenBy(e => e.TotTriCount).ToArray();
        }

        private static void CleanUpRelationsSql(FeedbackDBDataContext fbContext, string profileID)
        {
            var counters = fbContext.FB_UsageCounters;

            // Parameters with Conf 3 are removed and committed before any template is pruned.
            fbContext.FB_Params.DeleteAllOnSubmit(fbContext.FB_Params.Where(p => p.Conf == 3));
            fbContext.SubmitChanges();

            // Templates for this profile are grouped with their usage counter (0 when there is
            // none) and their key count. The least used ones go first, with smaller ones first
            // among ties, up to 5000 in total.
            var rels = from r in fbContext.FB_RelTris.Where(r => r.AppName == profileID) group r by r.Relation into g select new
                                                                                                                            {
                                                                                                                                R = g.Key,
                                                                                                                                U = counters.Select(u => u.Instance).Contains(g.Key.ToString()) ? counters.Where(u => u.Instance == g.Key.ToString()).First().CounterValue : 0,
                                                                                                                                C = g.Count(),
                                                                                                                            };

            var reldel =
                rels.OrderBy(x => x.U).ThenBy(x => x.C).Select(x => new { R = x.R }).Take(5000).ToArray();

            int trisCount = fbContext.FB_RelTris.Count();
            trace.WriteFine("CleanUpRelations RelTriCount=" + trisCount);

            var cn = fbContext.Connection as SqlConnection;

            for (int i = 0; i < reldel.Count(); i += 10)
            {
                string cmd = com10;
                using (var command = new SqlCommand(cmd, cn))
                {
                    for (int j = 0; j < 10; j++)
                    {
                        // Each batch fills exactly ten parameters; slots past the end are set to
                        // NULL, and since IN never matches NULL, the short final batch deletes
                        // only real ids.
                        command.Parameters.AddWithValue("@p" + j, i + j < reldel.Length ? (object)reldel[i + j].R.ToString() : DBNull.Value);
                    }

                    command.ExecuteNonQuery();
                }

                trisCount = fbContext.FB_RelTris.Count();
                // The logged number counts batches times ten, so the last batch may report more
                // templates than were deleted.
                trace.WriteFine($"CleanUpRelations deleted {i + 10} Templates, RelTriCount = {trisCount},");

                // Pruning stops once the total key count drops to MaxOverallTrisLowerLevel. The
                // count is over all profiles, while only this profile's templates are deleted.
                if (trisCount <= FB_FrameWork.MaxOverallTrisLowerLevel)
                {
                    break;
                }
            }
        }
    }
}
