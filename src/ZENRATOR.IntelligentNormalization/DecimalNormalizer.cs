/*
 * Learns from OCR results, or from given candidates, which character the documents use as decimal
 * separator and which as thousands separator, then rewrites single number strings into digits with
 * '.' as the decimal point. Construction reads candidates from the XML line and word nodes, drops
 * runs of numbered items, and lets each single-group candidate be upgraded by its column
 * neighbours. It then turns the candidates' formats into vote counters, adds counts from country
 * detection on the full text, and stores the two delimiters. Work reads those delimiters for every
 * later call. ReplacementMapping keeps counted destination strings per source string in value
 * order, answers only when one destination dominates, prunes counts, and serializes with separator
 * characters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using DrabeTix.Diagnostics.Tracing;

namespace ZENRATOR.IntelligentNormalization
{
	/// <summary>
	/// Class normalizing decimals if they were not recognized by Wingman.
	/// It finds the prevalent decimal delimiter and thousand delimiter in a document to adjust the values.
	/// </summary>
	/// <example>
	/// if float is a patterns matched by Wingman and the prevalent decimal delimiter is x: "float" becomes transformed into "float_x"
	/// </example>
	/// <remarks>
	/// input strings are expected to consist of digits, comma, dot, space and single quot only. Leading and trailing input is trimmed.
	/// each greater or equal to 12 characters input string is rejected.
	/// 
	/// known limitation: The algorithm analyzes each <paramref name="decimalCandidates"/> passed in the constructor. The String Work(string str) breaks after the first <paramref name="decimalCandidates"/> and may return a string that was NOT passed to the constructor.
	/// </remarks>
	public class DecimalNormalizer
	{
		static readonly ITrace trace = TraceManager.GetTracer(typeof(DecimalNormalizer));
		/// <summary>
		/// Margin used by IsConvincing: with 4, a count of 10 beats a rival of 2 (10 &gt; 8) but
		/// not a rival of 3 (10 &gt; 12 fails).
		/// </summary>
		static readonly int securityFactor = 4;
		/// <summary>
		/// Limit used by IsContradictory. Each candidate adds 2 to each counter it votes for, so
		/// nine rival votes (18) are enough to exceed it.
		/// </summary>
		static readonly int maxContradicting = 16;
		/// <summary>
		/// Final filter in ComputeClassifier: a decided delimiter missing from its list is reset to
		/// (char)0. The four-argument constructors assign these lists before classifying, because
		/// that filter reads them.
		/// </summary>
		char[] AllowedDecimalDelimiters { get; set; } = new char[] { '.' , ',' };
		char[] AllowedThousandDelimiters { get; set; } = new char[] { '.', ',', '\'', ' ' };

		/// <summary>
		/// Works from the candidates alone; country detection receives an empty full text.
		/// </summary>
		public DecimalNormalizer(DecimalCandidate[] decimalCandidates)
		{
			ComputeClassifier(string.Empty, decimalCandidates);
		}

		public DecimalNormalizer(DecimalCandidate[] decimalCandidates, char[] allowedDecimalDelimiters, char[] allowedThousandDelimiters)
		{
			this.AllowedDecimalDelimiters = allowedDecimalDelimiters;
			this.AllowedThousandDelimiters = allowedThousandDelimiters;
			ComputeClassifier(string.Empty, decimalCandidates);
		}

		/// <summary>
		/// Collects candidates and the concatenated OCR text from the XML documents and classifies
		/// from both.
		/// </summary>
		public DecimalNormalizer(IEnumerable<XmlDocument> fulltexts)
		{
			List<DecimalCandidate> decimalCandidates;
			string fulltext;
			InitFromFulltexts(fulltexts, out decimalCandidates, out fulltext);
			ComputeClassifier(fulltext, decimalCandidates.ToArray());
		}

		public DecimalNormalizer(IEnumerable<XmlDocument> fulltexts, char[] allowedDecimalDelimiters, char[] allowedThousandDelimiters)
		{
			this.AllowedDecimalDelimiters = allowedDecimalDelimiters;
			this.AllowedThousandDelimiters = allowedThousandDelimiters;
			List<DecimalCandidate> decimalCandidates;
			string fulltext;
			InitFromFulltexts(fulltexts, out decimalCandidates, out fulltext);
			ComputeClassifier(fulltext, decimalCandidates.ToArray());
		}

		/// <summary>
		/// Each document counts as one page and its position becomes the candidates' page number.
		/// Reading stops early after a page with more than 100 non-plain word candidates, or once
		/// more than 10000 candidates are collected.
		/// </summary>
		static void InitFromFulltexts(IEnumerable<XmlDocument> fulltexts, out List<DecimalCandidate> decimalCandidates, out string fulltext){
			decimalCandidates = new List<DecimalCandidate>();
			var fulltextsb = new System.Text.StringBuilder();
			int page = 0;
			foreach (var doc in fulltexts) {
				// Each document must contain this node and its value child, since both results are
				// used without a null check.
				var ocr = doc.SelectSingleNode("//drabetix/result/belravel/ocr");
				fulltextsb.Append(ocr.SelectSingleNode("value").InnerText);
				var lines = ocr.SelectNodes("characterdetails/line");
				int numCandidateLines = 0;
				foreach (XmlNode line in lines) {
					// A whole line is tried first; its words are examined only when the line as a
					// whole is no candidate.
					DecimalCandidate candidate = DecimalCandidate.CreateIfDecimal(line, page);
					if (candidate != null) {
						decimalCandidates.Add(candidate);
					} else {
						foreach (XmlNode geoword in line.SelectNodes("geoword")) {
							candidate = DecimalCandidate.CreateIfDecimal(geoword, page);
							if (candidate != null) {
								decimalCandidates.Add(candidate);
								// Only word-level candidates with a separator are counted, and the
								// count restarts for every document.
								if(candidate.Format != DecimalFormat.x)
									numCandidateLines ++;
							}
						}
					}
				}
				// a document with that many decimal candidates is most likely US records. Contradictions are imminent!
				if (numCandidateLines > 100)
					break;
				// Both checks run after the page's candidates were added, so the page that crosses
				// a limit is still kept.
				if (decimalCandidates.Count > 10000)
					break;
				page ++;
			}
			fulltext = fulltextsb.ToString();
		}

		/// <summary>
		/// (char)0 means undecided; Work leaves strings unchanged while both delimiters are
		/// (char)0.
		/// </summary>
		public char DecimalDelimiter { get; private set; }
		public char ThousandDelimiter { get; private set; }

		/// <summary>
		/// catagorize a string representing a decimal number passed by wingman at normalization time.
		/// </summary>
		public static DecimalFormat Classify(string str)
		{
			// Strings longer than 16 characters are rejected before any stripping.
			if (string.IsNullOrEmpty(str) || str.Length > 16)
				return DecimalFormat.none;
			// Only one edge is stripped: a leading symbol, else a trailing one, else, on strings
			// over 4 characters, two trailing letters whose first is upper case.
			if (IsIgnoreSymbol(str[0]))
				str = str.Substring(1);
			else if (IsIgnoreSymbol(str[str.Length-1]))
				str = str.Substring(0, str.Length-1);
			else if (str.Length > 4 && char.IsUpper(str[str.Length-2]) && char.IsLetter(str[str.Length-1]))
				str = str.Substring(0, str.Length-2);
			if (str.Length == 0)
				return DecimalFormat.none;
			// Format names read left to right: x is digits, d a dot, c a comma, a an apostrophe, b
			// a blank. xxx marks a separator three digits before the next separator or the end,
			// and xx any other distance. iNonDigit holds the position of the last separator seen
			// while scanning right to left.
			DecimalFormat format = DecimalFormat.x;
			int iNonDigit = str.Length;
			for (int i = str.Length-1; i >= 0; i--) {
				// Once twelve trailing characters are all digits, any further character yields
				// none. So a 13-digit run, or a separator after 12 digits, is rejected.
				if (i < str.Length-12 && format == DecimalFormat.x)
					return DecimalFormat.none;
				if (!char.IsDigit(str[i])) {
					// A separator at either end makes the string no number.
					if (i == 0 || i == str.Length-1)
						return DecimalFormat.none;
					// Three digits to the right suggest a thousands group; this is only accepted
					// as the first separator found.
					if (i == str.Length-4) {
						if (format != DecimalFormat.x)
							return DecimalFormat.none;
						switch (str[i]) {
						case '.': 
							format = DecimalFormat.xdxxx; break;
						case ',': 
							format = DecimalFormat.xcxxx; break;
						case '\'':
							format = DecimalFormat.xaxxx; break;
						case ' ':
							format = DecimalFormat.xbxxx; break;
						default: 
							return DecimalFormat.none;
						}
						iNonDigit = i;
					} else if (format == DecimalFormat.x) {
						switch (str[i]) {
						case ',': 
							format = DecimalFormat.xcxx; break;
						case '.': 
							format = DecimalFormat.xdxx; break;
						default: 
							return DecimalFormat.none;
						}
						iNonDigit = i;
					} else if (format != DecimalFormat.x && i == iNonDigit-4) {
						iNonDigit = i;
						if (format == DecimalFormat.xdxx) {
							if (str[i] == '.')
								format = DecimalFormat.xdxxxdxx;
							else if (str[i] == ',')
								format = DecimalFormat.xcxxxdxx;
							else if (str[i] == '\'')
								format = DecimalFormat.xaxxxdxx;
							else if (str[i] == ' ')
								format = DecimalFormat.xbxxxdxx;
							else
								return DecimalFormat.none;
						} else if (format == DecimalFormat.xcxx) {
							if (str[i] == '.')
								format = DecimalFormat.xdxxxcxx;
							else if (str[i] == ',')
								format = DecimalFormat.xcxxxcxx;
							else if (str[i] == '\'')
								format = DecimalFormat.xaxxxcxx;
							else if (str[i] == ' ')
								format = DecimalFormat.xbxxxcxx;
							else
								return DecimalFormat.none;
						} else if (str[i] == '.') {
							if (format == DecimalFormat.xdxxx)
								format = DecimalFormat.xdxxxdxxx;
							else if (format == DecimalFormat.xcxxx) // not valid
								format = DecimalFormat.xdxxxcxx;
							else if (format == DecimalFormat.xdxxxcxx || format == DecimalFormat.xdxxxdxx || format == DecimalFormat.xdxxxdxxx)
								continue;
							else
								return DecimalFormat.none;
						} else if (str[i] == ',') {
							if (format == DecimalFormat.xcxxx)
								format = DecimalFormat.xcxxxcxxx;
							else if (format == DecimalFormat.xdxxx)
								format = DecimalFormat.xcxxxdxx;
							else if (format == DecimalFormat.xcxxxcxx || format == DecimalFormat.xcxxxdxx || format == DecimalFormat.xcxxxcxxx)
								continue;
							else
								return DecimalFormat.none;
						} else if (str[i] == '\'') {
							if (format == DecimalFormat.xcxxx)
								format = DecimalFormat.xaxxxcxx;
							else if (format == DecimalFormat.xdxxx)
								format = DecimalFormat.xaxxxdxx;
							else if (format != DecimalFormat.xaxxx && format != DecimalFormat.xaxxxcxx && format != DecimalFormat.xaxxxdxx) /* not valid*/
								return DecimalFormat.none;
							else
								continue;
						} else if (str[i] == ' ') {
							if (format == DecimalFormat.xcxxx)
								format = DecimalFormat.xbxxxcxx;
							else if (format == DecimalFormat.xdxxx)
								format = DecimalFormat.xbxxxdxx;
							else if (format != DecimalFormat.xbxxx && format != DecimalFormat.xbxxxcxx && format != DecimalFormat.xbxxxdxx) /* not valid*/
								return DecimalFormat.none;
						} else {
							return DecimalFormat.none;
						}
					} else {
						// A separator at any other distance from the previous one rejects the
						// string.
						return DecimalFormat.none;
					}
				} else if (i == iNonDigit-4 && char.IsDigit(str[i])) {
					if (format == DecimalFormat.xcxxx)
						return DecimalFormat.xcxx; // not valid
					if (format == DecimalFormat.xdxxx)
						return DecimalFormat.xdxx; // not valid
					if (format == DecimalFormat.xaxxx || format == DecimalFormat.xbxxx)
						return DecimalFormat.none; // not valid
				}
			}
			// Pure digits such as "123" return x.
			return format;
		}

		void ComputeClassifier(string fulltext, DecimalCandidate[] decimalCandidates)
		{
			trace.WriteFine("DecimalNormalizer ComputeClassifier begin");
			if (trace.IsFinestEnabled) {
				foreach (var candidate in decimalCandidates)
				{
					trace.WriteFinest("DecimalNormalizer candidate '" + candidate + "'");
				}
			}
			// Numbered-list runs are removed before the alignment analysis, so they cannot act as
			// neighbours there.
			decimalCandidates = RemoveBulletPoints(decimalCandidates);
			decimalCandidates = AnalyzeRightAlignment(decimalCandidates);

			// Each candidate adds 2 to every counter its format supports. A combined format like
			// xdxxxcxx votes both for ',' as decimal and '.' as thousands.
			int cxx = 0; // xxx.xxx,xx is valid format for 1000576,78
			int dxx = 0; // xxx,xxx.xx is valid format for 1000576.78
			int cccx = 0; // xxx,xxx,xmx is valid format for 1000576576,78
			int dddx = 0; // xxx.xxx.xmx is valid format for 1000576576.78
			int axxx = 0; // xxx'xxx is valid format for 1000576
			int bxxx = 0;
			int cxxx = 0; // xxx,xxx is valid format for 1000576
			int dxxx = 0;
			foreach (var decimalCandidate in decimalCandidates) {
				switch(decimalCandidate.Format)
				{
				// Single groups (cxxx, dxxx) do not vote here; they are only used in the fallback
				// below.
				case DecimalFormat.xcxx: cxx += 2; break;
				case DecimalFormat.xdxx: dxx += 2; break;
				case DecimalFormat.xaxxx: axxx += 2; break;
				case DecimalFormat.xbxxx: bxxx += 2; break;
				case DecimalFormat.xcxxx: cxxx += 2; break;
				case DecimalFormat.xdxxx: dxxx += 2; break;
				case DecimalFormat.xcxxxcxxx: cccx += 2; break;
				case DecimalFormat.xdxxxdxxx: dddx += 2; break;
				case DecimalFormat.xaxxxcxx: cxx += 2; axxx += 2; break;
				case DecimalFormat.xaxxxdxx: dxx += 2; axxx += 2; break;
				case DecimalFormat.xbxxxcxx: cxx += 2; bxxx += 2; break;
				case DecimalFormat.xbxxxdxx: dxx += 2; bxxx += 2; break;
				case DecimalFormat.xcxxxcxx: cxx += 2; cccx += 2; break;
				case DecimalFormat.xcxxxdxx: dxx += 2; cccx += 2; break;
				case DecimalFormat.xdxxxcxx: cxx += 2; dddx += 2; break;
				case DecimalFormat.xdxxxdxx: dxx += 2; dddx += 2; break;
				default: break;
				}
			}

			int countryDecimalCom, countryDecimalDot;
			Country.ConcludeDecimalDelimiterFromFulltext(fulltext, out countryDecimalCom, out countryDecimalDot);
			trace.WriteFine("DecimalNormalizer ConcludeDecimalDelimiterFromFulltext decides countryDecimalCom " + countryDecimalCom + ", countryDecimalDot " + countryDecimalDot);
			cxx += countryDecimalCom;
			// Country counts are added unweighted, next to the candidates' weight of 2.
			dxx += countryDecimalDot;

			// Example: cxx 10 and dxx 2 are not contradictory (2 ≤ 16), and 10 > 2*4, so ',' wins.
			// With cxx 3 and dxx 3 neither side is convincing, and (char)0 is kept.
			bool contradictoryDecimalDelimiter = IsContradictory(new int[] { cxx, dxx });
			if (!contradictoryDecimalDelimiter && IsConvincing(dxx, cxx))
				DecimalDelimiter = '.';
			else if (!contradictoryDecimalDelimiter && IsConvincing(cxx, dxx))
				DecimalDelimiter = ',';
			else
				DecimalDelimiter = (char)0; // Yes, this supresses this information from country detection

			// The same rule is applied to the four thousands counters; the winner must beat each
			// of the other three by the factor.
			bool contradictoryThousandDelimiter = IsContradictory(new int[] { dddx, cccx, axxx, bxxx });
			if (!contradictoryThousandDelimiter && IsConvincing(dddx, cccx, axxx, bxxx))
				ThousandDelimiter = '.';
			else if (!contradictoryThousandDelimiter && IsConvincing(cccx, dddx, axxx, bxxx))
				ThousandDelimiter = ',';
			else if (!contradictoryThousandDelimiter && IsConvincing(axxx, dddx, cccx, bxxx))
				ThousandDelimiter = '\'';
			else if (!contradictoryThousandDelimiter && IsConvincing(bxxx, cccx, dddx, axxx))
				ThousandDelimiter = ' ';
			else
				ThousandDelimiter = (char)0;

			// The fallback only pairs the thousands delimiter opposite a known ',' or '.' decimal
			// delimiter. It now also counts single groups.
			if (ThousandDelimiter == (char)0) {
				// Maybe the comma as decimal delimiter produced some boiled data in ThousandDelimiter
				// Let's identify this by factor (80%)
				dddx += dxxx;
				cccx += cxxx;
				if (DecimalDelimiter == ',' && IsConvincing(dddx, cccx, axxx, bxxx))
					ThousandDelimiter = '.';
				else if (DecimalDelimiter == '.' && IsConvincing(cccx, dddx, axxx, bxxx))
					ThousandDelimiter = ',';
			}

			// One character cannot serve both roles, so a clash discards both.
			if (ThousandDelimiter == DecimalDelimiter) {
				DecimalDelimiter = (char)0;
				ThousandDelimiter = (char)0;
			}

			// This check also discards a result from the fallback, which itself skips the
			// contradiction test.
			if (contradictoryDecimalDelimiter || contradictoryThousandDelimiter) {
				DecimalDelimiter = (char)0;
				ThousandDelimiter = (char)0;
			}

			// This solves ID697271, which also only works for decimal delimiter
			// ThousandDelimiter does not make sense in Denmark and Sweden
			// ThousandDelimiter could be '.' because there are usually more ' ' and '\'' in texts, those have higher factor
			if (DecimalDelimiter != (char)0 && !AllowedDecimalDelimiters.Contains(DecimalDelimiter)) {
				DecimalDelimiter = (char)0;
			}
			// As with the decimal delimiter, a thousands delimiter outside its allowed list is
			// dropped alone, leaving the other delimiter in place.
			if (ThousandDelimiter != (char)0 && !AllowedThousandDelimiters.Contains(ThousandDelimiter)) {
				ThousandDelimiter = (char)0;
			}

			// (char)0 is shown as '0' in the trace.
			trace.WriteFine(String.Format("DecimalNormalizer decides: DecimalDelimiter '{0}', ThousandDelimiter '{1}'", DecimalDelimiter, ThousandDelimiter).Replace((char)0, '0'));
		}

		/// <summary>
		/// Sorts the counters ascending and sums all but the largest, i.e. the rivals of the
		/// leader. For [0, 4, 5, 10] the sum is 9, which is not contradictory; fewer than two
		/// counters never are.
		/// </summary>
		static bool IsContradictory(int[] counters)
		{
			if (counters.Length >= 2) {
				var sortedCounters = counters.ToList();
				sortedCounters.Sort();
				int sum = 0;
				for (int i = 0; i < sortedCounters.Count-1; i++) {
					sum += sortedCounters[i];
				}
				if (sum > maxContradicting)
					return true;
			}
			return false;
		}

		/// <summary>
		/// With both counts 0, nothing is convincing, so no delimiter is chosen.
		/// </summary>
		static bool IsConvincing(int cntExpected, int cntUnexpected)
		{
			return cntExpected > cntUnexpected * securityFactor;
		}

		static bool IsConvincing(int cntExpected, int cntUnexpected1, int cntUnexpected2, int cntUnexpected3)
		{
			return IsConvincing(cntExpected, cntUnexpected1) && IsConvincing(cntExpected, cntUnexpected2) && IsConvincing(cntExpected, cntUnexpected3);
		}

		/// <summary>
		/// One such symbol at either end is set aside by Classify and WorkInternal.
		/// </summary>
		static bool IsIgnoreSymbol(char c)
		{
			return "%$€£₺¥₽₩원฿₫₹-".Contains(c);
		}
	
		/// <summary>
		/// A single comma or dot group is marked when at least two neighbours are plain digits or
		/// multi-group numbers of the same separator, and all neighbours share that separator or
		/// have none. Neighbours come from DecimalCandidateStore.
		/// </summary>
		static DecimalCandidate[] AnalyzeRightAlignment(DecimalCandidate[] decimalCandidates)
		{
			var dcs = new DecimalCandidateStore(decimalCandidates);
			foreach (var candidate in decimalCandidates)
			{
				switch (candidate.Format)
				{
				case DecimalFormat.xcxxx:
					var neighbours = dcs.GetNeighbours(candidate);
					if (neighbours.Count(x => x.Format == DecimalFormat.x || x.Format == DecimalFormat.xcxxxcxxx) >= 2
						&& neighbours.All(x => x.Format == DecimalFormat.x || x.Format == DecimalFormat.xcxxx || x.Format == DecimalFormat.xcxxxcxxx))
						candidate.ShouldUpgrade = true;
					break;
				case DecimalFormat.xdxxx:
					neighbours = dcs.GetNeighbours(candidate);
					if (neighbours.Count(x => x.Format == DecimalFormat.x || x.Format == DecimalFormat.xdxxxdxxx) >= 2
						&& neighbours.All(x => x.Format == DecimalFormat.x || x.Format == DecimalFormat.xdxxx || x.Format == DecimalFormat.xdxxxdxxx))
						candidate.ShouldUpgrade = true;
					break;
				default:
					break;
				}
			}
			// Marking every candidate before any Upgrade call keeps each neighbour test free of
			// upgrades made during the same pass.
			foreach(var candidate in decimalCandidates)
				candidate.Upgrade();
			return decimalCandidates;
		}

		/// <summary>
		/// Only xcxx and xdxx candidates are filtered, each group on its own. The result lists
		/// commas, then dots, then the rest, so the input order is not kept.
		/// </summary>
		public static DecimalCandidate[] RemoveBulletPoints(DecimalCandidate[] decimalCandidates)
		{
			var cxxCandidates = new List<DecimalCandidate>(decimalCandidates.Length);
			var dxxCandidates = new List<DecimalCandidate>(decimalCandidates.Length);
			var rest = new List<DecimalCandidate>(decimalCandidates.Length);
			foreach(var candidate in decimalCandidates) {
				switch(candidate.Format)
				{
				case DecimalFormat.xcxx: cxxCandidates.Add(candidate); break;
				case DecimalFormat.xdxx: dxxCandidates.Add(candidate); break;
				default:	rest.Add(candidate); break;
				}
			}
			cxxCandidates = RemoveBulletPoints(cxxCandidates);
			dxxCandidates = RemoveBulletPoints(dxxCandidates);
			return cxxCandidates.Concat(dxxCandidates).Concat(rest).ToArray();
		}

		static List<DecimalCandidate> RemoveBulletPoints(List<DecimalCandidate> decimalCandidates)
		{
			var unfiltered = new List<DecimalCandidate>(decimalCandidates.Count);
			int[] intValues = new int[decimalCandidates.Count];
			for (int i = 0; i < decimalCandidates.Count; i ++) {
				int intValue;
				// The value is read from its digits only, so "1.2" becomes 12. Values too large
				// for int get int.MinValue.
				if (int.TryParse(new string(decimalCandidates[i].Value.ToCharArray().Where(x => char.IsDigit(x)).ToArray()), out intValue)) {
					intValues[i] = intValue;
				}
				else {
					intValues[i] = int.MinValue;
				}
			}
			for (int i = 0; i < decimalCandidates.Count; i++) {
				// A candidate is kept only if neither its list predecessor nor its successor is a
				// neighbour. For "1.1", "1.2", "1.3" on one page and aligned, the values 11, 12
				// and 13 chain, and all three are dropped.
				if (i == 0 || !AreNeighbours (decimalCandidates [i - 1], intValues [i - 1], decimalCandidates [i], intValues [i])) {
					if (i == decimalCandidates.Count - 1 || !AreNeighbours (decimalCandidates [i], intValues [i], decimalCandidates [i + 1], intValues [i + 1])) {
						unfiltered.Add (decimalCandidates [i]);
					}
				}
			}
			return unfiltered;
		}

		/// <summary>
		/// Neighbours need consecutive values, the same page, and left edges or right edges within
		/// 5 units of each other.
		/// </summary>
		static bool AreNeighbours(DecimalCandidate a, int intA, DecimalCandidate b, int intB)
		{
			if (intA + 1 != intB)
				return false;
			if (a.Page != b.Page)
				return false;
			int dl = a.Zone.Left - b.Zone.Left;
			if (dl < 0)
				dl = - dl;
			int dr = a.Zone.Right - b.Zone.Right;
			if (dr < 0)
				dr = - dr;
			if (dl > 5 && dr > 5)
				return false;
			return true;
		}
	
		/// <summary>
		/// Work knowing the result of Normalization.
		/// Leading and trailing characters like '%' and '€' are kept as they are.
		/// </summary>
		public string Work(string str)
		{
			var output = WorkInternal(str);
			trace.WriteFine(String.Format("DecimalNormalizer changed '{0}' to '{1}'", str, output));
			return output;
		}
		string WorkInternal(string str) {
			// Without any decided delimiter the input is returned as it is.
			if (string.IsNullOrEmpty(str) || (DecimalDelimiter == (char)0 && ThousandDelimiter == (char)0))
				return str;
			char leadingSymbol = (char)0;
			char trailingSymbol = (char)0;
			// At most one symbol is set aside, the leading one taking precedence, and it is put
			// back after the rewrite.
			if (IsIgnoreSymbol(str[0])) {
				leadingSymbol = str[0];
				str = str.Substring(1);
			} else if (IsIgnoreSymbol(str[str.Length-1])) {
				trailingSymbol = str[str.Length-1];
				str = str.Substring(0, str.Length-1);
			}
			str = WorkInternal2(str, DecimalDelimiter, ThousandDelimiter);
			if (leadingSymbol != (char)0)
				return leadingSymbol + str;
			if (trailingSymbol != (char)0)
				return str + trailingSymbol;
			return str;
		}

		/// <summary>
		/// Scans right to left and pushes kept characters onto a stack, whose ToArray yields them
		/// left to right again. Both delimiter parameters are copies, so a delimiter adopted below
		/// affects only this string. Any unexpected shape returns the input unchanged.
		/// </summary>
		static string WorkInternal2(string str, char decimalDelimiter, char thousandDelimiter) {
			var sb = new Stack<char>();
			int decimalDelimiterPosition = -1;
			for (int i = str.Length-1; i >= 0; i--) {
				if (i > 0 && i < str.Length-1 && (str[i] == '.' || str[i] == ',' || str[i] == '\'' || str[i] == ' ')) {
					if (decimalDelimiterPosition == -1) {
						// A group separator three digits from the end means there is no decimal
						// part. Using the length as position lets later groups be checked every
						// four positions from the end.
						if (i == str.Length-4 && (str[i] == thousandDelimiter || str[i] ==  '\'' || str[i] == ' ')) // normalize xxx'xxx'xmx correct
							decimalDelimiterPosition = str.Length;
						else if (i == str.Length-4 && thousandDelimiter == (char)0 && decimalDelimiter != (char)0 && str[i] != decimalDelimiter) {// normalize xxx.xxx.xmx and xxx,xxx,xmx correct
							// With only a decimal delimiter known, a different separator at a
							// group position is taken as thousands delimiter for this string.
							thousandDelimiter = str[i];
							decimalDelimiterPosition = str.Length;
						} else if (str[i] == decimalDelimiter || (i != str.Length-4 && str[i] != '\'' || i != str.Length-4 && str[i] != ' ')) {
							// The decimal point is always written as '.', whatever character it
							// was.
							decimalDelimiterPosition = i;
							sb.Push('.');
						}
						else if (i == str.Length-4 && decimalDelimiter == (char)0 && thousandDelimiter != (char)0 && str[i] != thousandDelimiter) {// xxx,xmx
							// With only a thousands delimiter known, a different separator three
							// digits from the end is taken as decimal delimiter.
							decimalDelimiter = str[i];
							decimalDelimiterPosition = i;
							sb.Push('.');
						}
						else
							return str;
					} else {
						// Separators four positions apart that match the thousands delimiter, or
						// any when it is unknown, are dropped. Blanks elsewhere are kept, and
						// anything else rejects the rewrite.
						if ((decimalDelimiterPosition - i) % 4 == 0 && (str[i] == thousandDelimiter || thousandDelimiter == (char)0 || (str.Length - i) % 4 != 0))
							continue;
						else if (str[i] == ' ')
							sb.Push(str[i]);
						else
							return str;
					}
				} else if (char.IsDigit(str[i])) {
					sb.Push(str[i]);
				} else if (str[i] == ' ' && decimalDelimiterPosition >= 0)
					sb.Push(str[i]);
				else {
					return str; // do not throw exceptions
				}
			}
			str = new string(sb.ToArray());
			// A fraction of exactly three digits gets a trailing '0': with '.' as decimal and ','
			// as thousands, "12.345" becomes "12.3450", which Classify reads as xdxx rather than
			// xdxxx.
			if (str.Length > 4 && str[str.Length-4] == '.' && char.IsDigit(str[str.Length-3]) && char.IsDigit(str[str.Length-2]) && char.IsDigit(str[str.Length-1]))
				str = str + '0';
			return str;
		}
	}

	/// <summary>
	/// A destination string with its usage count, starting at 1 when created from a value alone.
	/// </summary>
	public class DestinationString {
		public DestinationString(string value) : this(value, 1) {}
		DestinationString(string value, int count) {
			this.Value = value;
			this.Count = count;
		}
		public string Value { get; private set; }
		public int Count { get; private set; }
		public void HalfCount() {
			// Integer halving turns a count of 1 into 0, which Cleanup then removes.
			Count /= 2; // ignore outdated
		}
		public void IncrementCount() {
			Count ++;
		}
		/// <summary>
		/// The form is value‡count, with exactly one '‡'. A value containing '‡' cannot be read
		/// back, and a non-numeric count makes int.Parse throw.
		/// </summary>
		public static DestinationString Deserialize(string modelStr) {
			var args = modelStr.Split ('‡');
			if (args.Length != 2)
				throw new ArgumentOutOfRangeException("Cannot deserialize DestinationString: " + modelStr);
			return new DestinationString(args[0], int.Parse(args[1]));
		}
		public string Serialize() {
			return this.Value + '‡' + this.Count;
		}
	}

	public class DestinationStringComparerByValue : IComparer<DestinationString> {
		/// <summary>
		/// Uses culture-sensitive string comparison. The destination list must stay sorted by this
		/// comparer for BinarySearch in LearnReplacement.
		/// </summary>
		public int Compare(DestinationString a, DestinationString b) {
			return a.Value.CompareTo(b.Value);
		}
	}

	public class DestinationStringComparerByUsage : IComparer<DestinationString> {
		public int Compare(DestinationString a, DestinationString b) {
			return b.Count.CompareTo(a.Count); // desc
		}
	}

	/// <summary>
	/// Holds the destinations of one source string, kept sorted by value whenever learning takes
	/// place.
	/// </summary>
	public class ReplacementMapping {
		List<DestinationString> destinations = new List<DestinationString> ();
		public ReplacementMapping(string src) {
			this.Src = src;
		}
		public ReplacementMapping(string src, string dest) : this(src) {
			LearnReplacement(dest);
		}
		ReplacementMapping(string src, DestinationString[] ds) : this(src) {
			this.destinations = new List<DestinationString> (ds);
		}
		public int NumDestinations { get { return this.destinations.Count; } }
		public int NumAllTrained { get { return this.destinations.Sum (x => x.Count); } }
		public string Src { get; private set; }
		/// <summary>
		/// Example: counts 5, 3 and 1 halve to 2, 1 and 0. The 0 is removed, and of the two left
		/// the upper half, rounded up ((2+1)/2 = 1 kept), survives. The final sort by value
		/// restores the order LearnReplacement relies on.
		/// </summary>
		public void Cleanup() {
			// remove trained occurrences with count lower 2, cut count in half
			int i = 0;
			while (i < this.destinations.Count) {
				this.destinations [i].HalfCount ();
				if (this.destinations [i].Count == 0)
					this.destinations.RemoveAt (i);
				else
					i++;
			}
			// cut half of the remaining in halves
			this.destinations.Sort (new DestinationStringComparerByUsage ()); // sorts by 'desc count'
			this.destinations.RemoveRange((this.destinations.Count+1)/2, this.destinations.Count/2);
			this.destinations.Sort (new DestinationStringComparerByValue ()); // sorts by 'asc value'
		}
		/// <summary>
		/// A new value is inserted at the complement of the BinarySearch result with count 1, which
		/// keeps the value order; a known value has its count raised.
		/// </summary>
		public void LearnReplacement(string dest) {
			var ds = new DestinationString (dest);
			var indexDestination = this.destinations.BinarySearch (ds, new DestinationStringComparerByValue ()); // sorts by 'asc value'
			if (indexDestination < 0) {
				this.destinations.Insert(~indexDestination, ds);
			}
			else {
				this.destinations [indexDestination].IncrementCount ();
			}
		}
		/// <summary>
		/// Answers only when the leader holds at least 80 percent of all counts. Counts 4 and 1
		/// give 20 ≥ 20, so the leader is returned; counts 3 and 1 give 15 &lt; 16, so null. An
		/// empty list makes Max throw.
		/// </summary>
		public string Normalize() {
			int mostFrequent = destinations.Max (x => x.Count);
			if (mostFrequent * 5 < NumAllTrained * 4)
				return null;
			return destinations.First (x => x.Count == mostFrequent).Value;
		}
		/// <summary>
		/// The form is src●dest‡n●dest‡n…, and at least one destination is required. Destinations
		/// keep the serialized order, so they must have been written sorted by value.
		/// </summary>
		public static ReplacementMapping Deserialize(string modelStr) {
			var args = modelStr.Split ('●');
			if (args.Length < 2)
				throw new ArgumentOutOfRangeException("Cannot deserialize StringToReplace: " + modelStr);
			DestinationString[] ds = new DestinationString[args.Length-1];
			for (int i = 0; i < args.Length-1; i++)
				ds [i] = DestinationString.Deserialize (args [i + 1]);
			return new ReplacementMapping (args[0], ds);
		}
		/// <summary>
		/// Destinations are written in list order, which is value order after learning or Cleanup.
		/// </summary>
		public string Serialize() {
			var sb = new System.Text.StringBuilder ();
			sb.Append (this.Src);
			foreach (var destinationString in destinations) {
				sb.Append ('●');
				sb.Append (destinationString.Serialize ());
			}
			return sb.ToString ();
		}
	}

	public class ReplacementMappingComparerBySource : IComparer<ReplacementMapping> {
		public int Compare(ReplacementMapping a, ReplacementMapping b) {
			return a.Src.CompareTo (b.Src);
		}
	}

	/// <summary>
	/// Orders mappings by total trained count, largest first.
	/// </summary>
	public class ReplacementMappingComparerByUsage : IComparer<ReplacementMapping> {
		public int Compare(ReplacementMapping a, ReplacementMapping b) {
			return b.NumAllTrained.CompareTo(a.NumAllTrained); // desc
		}
	}
}
