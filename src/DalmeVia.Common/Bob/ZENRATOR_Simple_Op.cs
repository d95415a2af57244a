/*
 * Learns and applies a per-field model that finds a value on a page by its character pattern, its
 * horizontal position, optionally its vertical position, and optionally its individual characters.
 * Learn walks sample values into an XML tree of N nodes under a DT root: syntax mask, then
 * horizontal zone, then an optional vertical zone, then one node per character. It counts how
 * often each path is taken and stores the tree through SetCharModel. At read time InitResultList
 * resets the cached state and loads the stored tree text, Usage records the pages to read, and the
 * line and word filters test the word sequences that end at the latest word against the tree. A
 * match yields a CompactField trimmed to the pattern's core, scored from node counts;
 * PostProcResList reorders results by nearness to learned vertical positions when positions are
 * fixed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

using ProjectBaseIEE;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Data.Xml;

namespace Bob
{
	using ContSelfAdapt;


	// ================================================================================
	public class ZENRATOR_Simple_Op : IcFldListBase
	{
		// --------------------------------------------------------------------------------
		private bool FixedPos { get; set; }
		/// <summary>
		/// When false, horizontal positions are measured at the right edge (X + Width) instead of
		/// the left edge, both when learning and when matching.
		/// </summary>
		private bool LeftAligned { get; set; }
		/// <summary>
		/// Adds the per-character layer to the tree in Learn and makes the character walk decide
		/// each match at read time.
		/// </summary>
		private bool StringWithSyntax { get; set; }
		/// <summary>
		/// Set by Usage; the word filter ignores words on pages outside this list and dereferences
		/// it, so it must be set before the filters run.
		/// </summary>
		private int[] pagesToRead;

		private ITrace trace = TraceManager.GetTracer(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		// --------------------------------------------------------------------------------
		public ZENRATOR_Simple_Op(string fieldName, string instanceName, bool fixedPos, bool leftAligned, bool stringWithSyntax)
			: base(fieldName, instanceName)
		{
			// Both delegates lead to the same routine; the line callback only resets the word
			// buffer.
			filterContainer = new FilterContainer
			{
				LineFilter = this.MatNumListLineFilt,
				WordFilter = this.MatNumListFilt
			};
			FixedPos = fixedPos;
			LeftAligned = leftAligned;
			StringWithSyntax = stringWithSyntax;
			Init();
			ZenratorMNs = new ZenratorBaseFunctions();
		}

		/// <summary>
		/// Words of the current line in arrival order, emptied by each line-filter call and
		/// extended by each word-filter call.
		/// </summary>
		List<CompactField> LineWordList = new List<CompactField>();

		private ZenratorBaseFunctions ZenratorMNs;

		/// <summary>
		/// Per-pass state cleared by Init: ParEntry holds the stored tree text, DecisionTree is
		/// parsed from it on first use, VerPosList keeps learned vertical positions, and
		/// CheckSyntaxDir caches one regex per mask node, keyed by element identity so it is valid
		/// only for the current tree.
		/// </summary>
		FB_Param ParEntry;
		string DecisionTreeStr;
		XElement DecisionTree;
		int[] VerPosList;
		Dictionary<XElement, Regex> CheckSyntaxDir;

		string Mask;
		/// <summary>
		/// Mask characters to regex fragments: A any letter, L a basic-Latin letter, N a letter
		/// outside basic Latin, 1 a decimal digit, '.' punctuation, '+' a symbol, space one or more
		/// whitespace, '*' any character; a mask character missing here throws KeyNotFoundException
		/// when the pattern is built.
		/// </summary>
		static readonly Dictionary<char, string> ExpressionDict = new Dictionary<char, string>
		{
			{ 'A', @"\p{L}" },
			{ 'L', @"[\p{L}-[^\p{IsBasicLatin}]]" },
			{ 'N', @"[\p{L}-[\p{IsBasicLatin}]]" },
			{ '1', @"\p{Nd}" },
			{ '.', @"\p{P}" },
			{ '+', @"\p{S}" },
			{ ' ', @"\s+" },
			{ '*', @"." }
		};

		/// <summary>
		/// Group 2 is the core between the ◄ and ► markers, so replacing with $2 drops prefix,
		/// suffix and markers: "ab◄AA11►" gives "AA11".
		/// </summary>
		static Regex MaskReplaceCompleteMask = new Regex(@"([^◄]*[◄])?([^◄►]*)([►][^►]*)?", RegexOptions.Compiled);

		// --------------------------------------------------------------------------------
		public void Learn(CompactField[] recData, ZENRATOR_TempReaderExt tempReader, CompactField[] valData, string layout, DalmeVia.Common.BobFieldRuleTransform fieldNormalizer)
		{
			CompactField[] ConsideredValidationData;

			trace.WriteFine("ZENRATOR_Simple_Op starts analyzing field " + FieldName);

			// In a table every matching table cell is a sample; otherwise Single requires exactly
			// one field named InstanceName, used only when its state is Verified.
			if (TableName != "")
			{
				ConsideredValidationData = valData.Where(f => f is CompactTableField &&
					(f as CompactTableField).TableName == TableName && f.Name == FieldName).ToArray();
			}
			else
			{
				var Cf = valData.Where(f => f.Name == InstanceName).Single();
				if (Cf.State == DataState.Verified)
				{
					ConsideredValidationData = new CompactField[] { Cf };
				}
				else
				{
					ConsideredValidationData = new CompactField[] { };
				}
			}
			// Nothing is learned without samples or without a layout key to store the model under.
			if (ConsideredValidationData.Any() && layout != "")
			{
				// This local tree shadows the DecisionTree field used by the filters; it is loaded
				// from the model stored for the layout and saved back at the end.
				XElement DecisionTree = GetDecisionTree(layout);
				// Masks are capped before ageing, so the least used ones are dropped first.
				RemoveSideBranches_LimitRootCount(DecisionTree, 100, 50);
				if (FixedPos)
				{
					ThinOutTree_Reduce_f_Values(DecisionTree, 10, 2);
				}
				else
				{
					ThinOutTree_Reduce_f_Values(DecisionTree, 1000, 500);
				}

				// FreqMax starts at the stored maximum and rises along every path; new nodes start
				// just below it, so a newly seen feature weighs about as much as the most common
				// one.
				Int32 FreqMax = (Int32)DecisionTree.Attribute("fm");
				for (int i = 0; i < ConsideredValidationData.Length; i++)
				{
					if (!string.IsNullOrEmpty(ConsideredValidationData[i].RawValue))
					{
						var CompFrameWords = tempReader.GetIntersectingRawWords(ConsideredValidationData[i]);
						XElement N;

						string Word4MaskMaker = ConsideredValidationData[i].RawValue;

						string Word4Mask = IcFldListBase.GenerateMask(Word4MaskMaker);

						// When OCR words overlap the sample, the text that shares a word with the
						// value but lies outside it becomes prefix and suffix, and the value is
						// wrapped as prefix◄value►suffix so the mask records its surroundings.
						if (CompFrameWords.Any())
						{

							string LeftWord = CompFrameWords.OrderBy(f => f.Rect.X).First().RawValue;

							string LeftPrefix = "";
							string RightSuffix = "";
							// Example: left word "Nr.4711/A" and value "4711" give prefix "Nr."
							// and suffix "/A".
							if (LeftWord.Contains(Word4MaskMaker))
							{
								LeftPrefix = LeftWord.Substring(0, LeftWord.IndexOf(Word4MaskMaker));
								RightSuffix = LeftWord.Substring(LeftWord.LastIndexOf(Word4MaskMaker) + Word4MaskMaker.Length);
							}
							else
							{
								// When the value spans several words, the prefix comes from the
								// leftmost word's tail overlapping the value's start, and the
								// suffix from the same helper run on both strings reversed.
								if (!Word4MaskMaker.StartsWith(LeftWord))
								{
									LeftPrefix = IsolatePrefixOrSuffix(Word4MaskMaker, LeftWord);
								}


								string RightWord = CompFrameWords.OrderBy(f => f.Rect.X).Last().RawValue;

								if (!Word4MaskMaker.EndsWith(RightWord))
								{
									RightSuffix = IsolatePrefixOrSuffix(
										new string(Word4MaskMaker.Reverse().ToArray()),
										new string(RightWord.Reverse().ToArray()));
								}
							}


							Word4MaskMaker = LeftPrefix + "◄" +
								Word4MaskMaker +
								"►" + RightSuffix;
							Word4Mask = IcFldListBase.GenerateMask(Word4MaskMaker);
							// Writes the marked text back into the caller's sample, so Learn
							// changes the samples it is given.
							ConsideredValidationData[i].RawValue = Word4MaskMaker;
						}

						N = DecisionTree;

						// Path: mask matched exactly, horizontal zone within 50 units, vertical
						// zone within 50 when positions are fixed, then one node per core
						// character.
						N = FindOrInsertFeature(ContSelfAdapt.DecisionTree.FeatureType.SyntaxMask, Word4Mask, N, ref FreqMax);
						FreqMax = Math.Max((Int32)N.Attribute("f"), FreqMax);
						Int32 FeatureInt = ConsideredValidationData[i].Rect.X;
						if (!LeftAligned)
							FeatureInt += ConsideredValidationData[i].Rect.Width;

						N = ApproxFindOrInsertFeature(ContSelfAdapt.DecisionTree.FeatureType.ZoneHorizontal, FeatureInt, N, ref FreqMax, 50);
						if (FixedPos)
						{
							FeatureInt = ConsideredValidationData[i].Rect.Y;
							N = ApproxFindOrInsertFeature(ContSelfAdapt.DecisionTree.FeatureType.ZoneVertical, FeatureInt, N, ref FreqMax, 50);
						}
						if (StringWithSyntax)
						{
							// Strips prefix, suffix and markers, so only the core value's
							// characters enter the tree.
							string[] MyArr = Regex.Replace(Word4MaskMaker, @"^([^◄]*[◄])?([^◄►]*)([►][^►]*)?$", "$2").ToCharArray().Select(n => n.ToString()).ToArray();

							foreach (string s in MyArr)
							{
								FreqMax = Math.Max((Int32)N.Attribute("f"), FreqMax);

								N = FindOrInsertFeature(ContSelfAdapt.DecisionTree.FeatureType.CharOfString, s, N, ref FreqMax);
							}
						}
					}
				}
				// Stores the raised maximum so later learning and the filters normalize against
				// it.
				DecisionTree.Attribute("fm").SetValue(FreqMax);
				SetCharModel(DecisionTree.ToString(), layout);
				trace.WriteFinest("@end@ Analyze ");
			}
		}

		// --------------------------------------------------------------------------------
		public BobStringsResult Usage(ApplicationData applicationData, BobRuntimeDocument runtimeDoc, UsedPages usedPages, string fieldName)
		{
			pagesToRead = runtimeDoc.GetUsedPageNumbers(usedPages).ToArray();
			return base.Usage(applicationData, runtimeDoc, usedPages, fieldName);
		}

		/// <summary>
		/// Finds the largest l, below the word's length and at most Str's length, such that the
		/// word ends with Str's first l characters, and returns the word with those l cut off.
		/// Example: Str "123", word "AB12": l=2 fits, giving "AB". A one-character word or no
		/// overlap gives "".
		/// </summary>
		private static string IsolatePrefixOrSuffix(string Str, string LeftOrRightWord)
		{
			return Enumerable.Range(1, Math.Min(LeftOrRightWord.Length - 1, Str.Length)).Where(l =>
									LeftOrRightWord.EndsWith(Str.Substring(0, l))).Select(l =>
										LeftOrRightWord.Substring(0, LeftOrRightWord.Length - l)).OrderBy(s => s.Length).FirstOrDefault() ?? "";
		}

		// --------------------------------------------------------------------------------
		private void ThinOutTree_Reduce_f_Values(XElement DecisionTree, int FreqValueThresh, int FreqValueReduction)
		{
			// Runs only when some mask at the root exceeds the threshold; then nodes at any depth
			// with a count below the reduction are removed with their subtrees, and the rest are
			// lowered by it. Example with 10 and 2: counts 11, 1, 5 become 9, removed, 3. The fm
			// attribute is left unchanged.
			if (DecisionTree.Elements("N").Any(e => (int)e.Attribute("f") > FreqValueThresh))
			{
				IEnumerable<XElement> DTNodes = DecisionTree.Descendants("N");
				DTNodes.Where(e => (int)e.Attribute("f") < FreqValueReduction).Remove();
				// DTNodes is a lazy query, so this loop sees only the nodes left after the
				// removal.
				foreach (XElement e in DTNodes)
				{
					e.SetAttributeValue("f", (int)e.Attribute("f") - FreqValueReduction);
				}
			}
		}

		// --------------------------------------------------------------------------------
		private void RemoveSideBranches_LimitRootCount(XElement DecisionTree, int MaxMaskCount, int ReducedMaskCount)
		{
			IEnumerable<XElement> Root2ndStageDecisionNodes = DecisionTree.Elements("N");
			if (Root2ndStageDecisionNodes.Count() > MaxMaskCount)
			{

				// Takes the 50 lowest counts, then removes every mask with any of those values, so
				// ties can remove more than 50: if 120 masks all have count 1, all 120 go.
				var Last_n_UsedMasks = Root2ndStageDecisionNodes.Select(x => (int)x.Attribute("f")).OrderBy(x => x).Take(ReducedMaskCount).Distinct().ToArray();
				DecisionTree.Elements("N").Where(n => Last_n_UsedMasks.Contains((int)n.Attribute("f"))).Remove();
			}
		}

		// --------------------------------------------------------------------------------
		private XElement GetDecisionTree(string Ref)
		{
			// A missing or empty stored model starts a new root with maximum count 0.
			string Layout = GetCharModel(Ref);
			XElement XERoot;
			if (Layout == null || Layout == "")
			{
				XERoot = new XElement("DT", new XAttribute("fm", "0"), new XAttribute("Version", "2"));
			}
			else
			{
				XERoot = XElement.Parse(Layout);
			}

			return XERoot;
		}

		// --------------------------------------------------------------------------------
		private XElement ApproxFindOrInsertFeature(DecisionTree.FeatureType featureType, int FeatureInt,
			XElement Node, ref Int32 FreqMax, int MaxAbsDeviation)
		{
			// Matching compares only d1, not the node type; a child strictly within the tolerance
			// is reused, else one is added at FreqMax - 1, which the increment lifts to FreqMax.
			// Example: FreqMax 7, the new zone gets 6, then 7.
			if (!Node.Elements().Where(e => Math.Abs((Int32)e.Attribute("d1") - FeatureInt) < MaxAbsDeviation).Any())
			{
				Node.Add(CreateTreeNode((Int32)featureType, FeatureInt.ToString(), Math.Max(0, FreqMax - 1)));
			}
			// When several children lie within the tolerance, the first added is taken.
			Node = Node.Elements().Where(e => Math.Abs((Int32)e.Attribute("d1") - FeatureInt) < MaxAbsDeviation).First();
			int Frequency = IncNodeFreq(Node);
			FreqMax = Math.Max(FreqMax, Frequency);
			return Node;
		}

		// --------------------------------------------------------------------------------
		private XElement FindOrInsertFeature(DecisionTree.FeatureType featureType, string FeatureString, XElement Node, ref Int32 FreqMax)
		{

			// Exact text match on d1, regardless of node type.
			if (!Node.Elements().Where(e => e.Attribute("d1").Value == FeatureString).Any())
			{
				Node.Add(CreateTreeNode((Int32)featureType, FeatureString, Math.Max(0, FreqMax - 1)));
			}
			Node = Node.Elements().Where(e => e.Attribute("d1").Value == FeatureString).First();
			int Frequency = IncNodeFreq(Node);
			FreqMax = Math.Max(FreqMax, Frequency);
			return Node;
		}

		// --------------------------------------------------------------------------------
		private XElement CreateTreeNode(Int32 Type, string Value, int Freq)
		{
			XElement N = new XElement("N");
			N.Add(new XAttribute("t", Type.ToString()));
			N.Add(new XAttribute("f", Freq));
			N.Add(new XAttribute("d1", Value));
			return N;
		}

		// --------------------------------------------------------------------------------
		private static int IncNodeFreq(XElement x)
		{
			Int32 Freq = (Int32)x.Attribute("f");
			int Frequency = ++Freq;
			x.SetAttributeValue("f", Freq);
			return Frequency;
		}

		// --------------------------------------------------------------------------------
		public override void InitResultList(string relation)
		{

			base.InitResultList(relation);
			Init();
			// Runs after Init, so the filters rebuild the tree and the regex cache from the fresh
			// text; the instance reference is 0 for a table and -1 otherwise.
			ParEntry = ZenratorMNs.GetOptParamStr(relation, GetInstRef(TableName != "" ? 0 : -1));
		}

		// --------------------------------------------------------------------------------
		private void Init()
		{
			ParEntry = null;
			DecisionTreeStr = null;
			DecisionTree = null;
			VerPosList = null;
			CheckSyntaxDir = new Dictionary<XElement, Regex>();
			Mask = null;
		}

		// --------------------------------------------------------------------------------
		public FilterResult MatNumListLineFilt(XmlNode fulltextDetails, int pageNumber, out CompactField ocf)
		{
			return MatNumListLineAndWordFilt(fulltextDetails, pageNumber, out ocf, FilterContainer.FilterType.LineFilter);
		}

		// --------------------------------------------------------------------------------
		public FilterResult MatNumListFilt(XmlNode fulltextDetails, int pageNumber, out CompactField ocf)
		{
			return MatNumListLineAndWordFilt(fulltextDetails, pageNumber, out ocf, FilterContainer.FilterType.WordFilter);
		}

		// --------------------------------------------------------------------------------
		public override void PostProcResList()
		{
			if (FixedPos)
			{
				// Pairs each result with the distance from its Y to the nearest learned vertical
				// position; an empty VerPosList drops all results.
				var IndexedResultList = from c in resultList
										let ds = VerPosList.Select(y => Math.Abs(c.Rect.Y - y))
										where ds.Any()
										select new
										{
											F = c,
											D = ds.Min()
										};
				resultList = IndexedResultList.OrderBy(n => n.D).Select(m => m.F).ToList();
				// OrderByDescending is stable, so results with equal Freq keep the distance order
				// from the previous sort.
				resultList = resultList.OrderByDescending(l => l.Freq).ToList();
			}
		}

		// --------------------------------------------------------------------------------
		// Line- und WordFilter werden wegen Ähnlichkeit zusammengelegt, da Wiederverwertung von Code
		private FilterResult MatNumListLineAndWordFilt(XmlNode fulltextDetails, int pageNumber, out CompactField ocf, FilterContainer.FilterType FilterType)
		{

			var Result = new CompactField(fulltextDetails, pageNumber);
			ocf = Result;

			// Words on pages outside pagesToRead give no result.
			if (!pagesToRead.Contains(Result.Page))
				return FilterResult.NoData;

			// A line callback marks a new line: the buffer is emptied and nothing is produced.
			if (FilterType == FilterContainer.FilterType.LineFilter)
			{
				LineWordList.Clear();
				return FilterResult.NoData;
			}

			LineWordList.Add(Result);

			if (ParEntry != null)
			{
				// An empty stored tree string means nothing was learned, so no word matches.
				if ((DecisionTreeStr = ParEntry.ParamChar) != "")
				{
					if (DecisionTree == null) BuildDecisionTree();
					int FreqMax = (Int32)DecisionTree.Attribute("fm");
					// Each root child is a learned mask; masks with an empty d1 are skipped.
					foreach (XElement SyntaxElem in DecisionTree.Elements("N").Where(n => (string)n.Attribute("d1") != ""))
					{
						string SyntaxInstruction = (string)SyntaxElem.Attribute("d1");
						if (!CheckSyntaxDir.Keys.Contains(SyntaxElem))
						{

							string RegStr = "";
							Mask = MaskReplaceCompleteMask.Replace(SyntaxInstruction, "$2");

							// The regex shape follows the markers. No prefix but a suffix lets any
							// non-blank tail follow the core; a prefix without a suffix lets a
							// non-blank head precede it; no markers, or markers at both ends,
							// require the core alone. Both prefix and suffix give no regex, so
							// that mask never matches. Example: "◄11►x" becomes
							// ^(\p{Nd}\p{Nd})\S*$.
							if (SyntaxInstruction.Contains('◄') || SyntaxInstruction.Contains('►'))
							{
								if (SyntaxInstruction.StartsWith("◄") && !SyntaxInstruction.EndsWith("►"))
								{
									RegStr = @"^(" + Mask.Aggregate("", (Reg, c) => Reg + ExpressionDict[c]) + @")\S*$";
								}
							}
							if (SyntaxInstruction.Contains('◄') || SyntaxInstruction.Contains('►'))
							{
								if (!SyntaxInstruction.StartsWith("◄") && SyntaxInstruction.EndsWith("►"))
								{
									RegStr = @"^\S*(" + Mask.Aggregate("", (Reg, c) => Reg + ExpressionDict[c]) + @")$";
								}
							}
							if (!SyntaxInstruction.Contains('◄') && !SyntaxInstruction.Contains('►') ||
								((SyntaxInstruction.Contains('◄') || SyntaxInstruction.Contains('►')) &&
								(SyntaxInstruction.StartsWith("◄") && SyntaxInstruction.EndsWith("►"))))
							{
								RegStr = @"^(" + Mask.Aggregate("", (Reg, c) => Reg + ExpressionDict[c]) + @")$";
							}
							if (RegStr != "")
								CheckSyntaxDir[SyntaxElem] = new Regex(RegStr, RegexOptions.Compiled);
						}
						// Builds word sequences that end at the latest word and grow leftward: w3,
						// then "w2 w3", then "w1 w2 w3", testing each against the mask.
						string CurRgtResult = "";
						XmlNode[] CurCDArray = new XmlNode[0];
						Rectangle CurRect = Rectangle.Empty;

						foreach (CompactField cfT in LineWordList.ToArray().Reverse())
						{
							if (CurRgtResult == "")
							{
								CurRgtResult = cfT.RawValue;
								CurRect = cfT.Rect;
								CurCDArray = cfT.CharacterDetails;
							}
							else
							{
								CurRgtResult = cfT.RawValue + " " + CurRgtResult;
								CurRect = Rectangle.Union(cfT.Rect, CurRect);
								// One extra empty slot stands for the joining space, so detail
								// indices follow positions in the joined string when each word
								// supplies one detail per character; empty slots are filtered out
								// later.
								var NewCurCDArray = new XmlNode[cfT.CharacterDetails.Length + 1 + CurCDArray.Length];
								cfT.CharacterDetails.CopyTo(NewCurCDArray, 0);
								CurCDArray.CopyTo(NewCurCDArray, cfT.CharacterDetails.Length + 1);
								CurCDArray = NewCurCDArray;
							}

							if (CheckSyntaxDir.Keys.Contains(SyntaxElem) &&
								CheckSyntaxDir[SyntaxElem].IsMatch(CurRgtResult))
							{
								// Base score is the mask's count; confidence is that count as a
								// percentage of the tree maximum, for example f 30 with fm 60
								// gives 50.
								ocf.Freq = (Int32)SyntaxElem.Attribute("f");
								ocf.Confidence = (Int32)SyntaxElem.Attribute("f") * 100 / FreqMax;
								foreach (XElement XE in SyntaxElem.Elements("N"))
								{
									// Estimates the core's edge by spreading the rectangle evenly
									// over the characters. Example: "ab1234" with core "1234", X
									// 100, width 60, left-aligned: 100 + 2 * 60 / 6 = 120.
									var XEValue = CurRect.X;
									string AlnumSeq = CheckSyntaxDir[SyntaxElem].Replace(CurRgtResult, "$1");
									var Ary = CurRgtResult.Split(new string[] { AlnumSeq }, StringSplitOptions.None);
									if (!LeftAligned)
									{
										XEValue += CurRect.Width;
										if (AlnumSeq.Length < CurRgtResult.Length)
										{
											XEValue -= Ary.Last().Length * CurRect.Width / CurRgtResult.Length;
										}
									}
									else
									{
										if (AlnumSeq.Length < CurRgtResult.Length)
										{
											XEValue += (Ary[0].Length) * CurRect.Width / CurRgtResult.Length;
										}
									}

									// The reading tolerance is 100 units, wider than the 50 used
									// when learning.
									if (Math.Abs(XEValue - (Int32)XE.Attribute("d1")) < 100)
									{
										ocf.Freq += (Int32)XE.Attribute("f");
										FilterResult fr = FilterResult.None;
										if (FixedPos)
										{
											// Filled from the first horizontal node that matches
											// and kept for PostProcResList.
											VerPosList = VerPosList ?? XE.Elements("N").Select(n => (int)n.Attribute("d1")).ToArray();
											foreach (XElement YE in XE.Elements("N"))
											{
												if (Math.Abs(CurRect.Y - (Int32)YE.Attribute("d1")) < 50)
												{
													ocf.Freq += (Int32)YE.Attribute("f");
													fr = IterateOverCharactersInString(
														ref ocf, CheckSyntaxDir[SyntaxElem].ToString(),
														CurRgtResult, CurRect, CurCDArray, YE);
												}
											}
										}
										else
										{
											fr = IterateOverCharactersInString(
												ref ocf, CheckSyntaxDir[SyntaxElem].ToString(),
												CurRgtResult, CurRect, CurCDArray, XE);
										}
										// The first result other than None ends the search, with
										// ocf holding the trimmed field.
										if (fr != FilterResult.None)
											return fr;

									}

								} // Ende iteriere durch alle Attribute eines 1. Ebene Entscheidungsknotens
							} // Ende falls 1. Ebene Entscheidungsknoten den Syntaxfilter existiert für untersuchte Zeile

						} // Ende iteriere durch alle Folgen von Wortobjekten

					} // Ende iteriere durch alle Entscheidungsknoten

				} // Ende falls ein Entscheidungsbaum vorhanden ist

			} // Ende falls Parameter vorhanden

			// ocf is still the raw word, possibly carrying Freq and Confidence from a mask that
			// matched without a fitting zone.
			return FilterResult.NoData;
		}

		// --------------------------------------------------------------------------------
		private void BuildDecisionTree()
		{
			if (DecisionTreeStr == null || DecisionTreeStr == "")
			{
				DecisionTree = new XElement("DT", new XAttribute("fm", "0"), new XAttribute("Version", "2"));
			}
			else
			{
				DecisionTree = XElement.Parse(DecisionTreeStr);
			}
		}

		// --------------------------------------------------------------------------------
		private FilterResult IterateOverCharactersInString(ref CompactField ocf, string regularExp, string toBeSearched, Rectangle rect, XmlNode[] chars, XElement decisionNode)
		{
			// The pattern is anchored, so replacing with $1 leaves just the core; splitting on the
			// core gives the text before and after it.
			string s1 = Regex.Replace(toBeSearched, regularExp, "$1");
			var Ary = toBeSearched.Split(new string[] { s1 }, StringSplitOptions.None);
			// Width and offset are proportional to character counts, as in the position check.
			Int32 width = s1.Length * rect.Width / toBeSearched.Length;
			Int32 x = Ary[0] == "" ? rect.X : rect.X + (Ary[0].Length * rect.Width / toBeSearched.Length);
			CompactField Result1 = new CompactField("", s1, new Rectangle(x, rect.Y, width, rect.Height), ocf.Page);
			FilterResult Result = FilterResult.None;

			// Without the character layer every position match is accepted; otherwise the walk
			// decides and also sets Result1.Confidence.
			if (!StringWithSyntax || WalkDecisionTree_Method_C(Result1, decisionNode) == true)
			{
				// Selects the core's character details by its offset in the joined string,
				// dropping the empty slots.
				XmlNode[] relevantChars = chars.Skip(Ary[0].Length).Take(s1.Length).Where(c => c != null).ToArray();
				var Confidence = ocf.Confidence;
				if (StringWithSyntax)
				{
					// Averages the mask-based confidence with the character walk's.
					Confidence = (ocf.Confidence + Result1.Confidence) / 2;
				}
				ocf = Result1;
				ocf.Confidence = Confidence;
				ocf.OcrQuality = CompactField.ComputeOcrQuality(relevantChars);
				// Only a trimmed core gets a rectangle rebuilt from its own character geometry.
				if (s1.Length < toBeSearched.Length)
				{
					ocf.Rect = MorePreciseZoneDetermination(relevantChars);
				}
				Result = FilterResult.Freq;
			}
			return Result;
		}

		// --------------------------------------------------------------------------------
		private static Rectangle MorePreciseZoneDetermination(XmlNode[] relevantChars)
		{
			// Union of all non-empty character rectangles; Rectangle.Empty when no character has
			// geometry.
			var IndividualChar = Rectangle.Empty;
			foreach (var RelevCh in relevantChars)
			{
				var CharGeom = CompactField.GetGeometry(RelevCh);
				if (!CharGeom.IsEmpty)
				{
					if (IndividualChar.IsEmpty)
					{
						IndividualChar = CharGeom;
					}
					else
					{
						IndividualChar = Rectangle.Union(IndividualChar, CharGeom);
					}
				}
			}

			return IndividualChar;
		}

		// --------------------------------------------------------------------------------
		/// <summary>
		/// Go through individual characters in a field
		/// </summary>
		/// <param name="cf"></param>
		/// <param name="DecisionNode"></param>
		/// <returns></returns>
		private bool WalkDecisionTree_Method_C(CompactField cf, XElement DecisionNode)
		{
			// The threshold stays at Int32.MaxValue until the first character is found, so a miss
			// on the first character always fails.
			var FreqMax = Int32.MaxValue;
			var MinTrailScore = 3; // default assumption for min sum of freq for at least one character
			var MinTrailScore2 = Int32.MaxValue; // default assumption: all different characters occur in model just once

			var TrailScore = 0;
			Int32 FreqStore = 0;

			for (int i = 0; i < cf.RawValue.Length && DecisionNode != null; i++) // iterate through all characters of considered field
			{
				// This lookup needs both the type and the text to match, unlike insertion in
				// Learn.
				DecisionNode = FindFeature_B(ContSelfAdapt.DecisionTree.FeatureType.CharOfString, cf.RawValue[i].ToString(), DecisionNode, ref FreqStore);
				if (DecisionNode == null)
				{
					// Default scores in cases that upper calling function only needs the sufficient decision 
					// whether to search again with softer criterion

					return ComputeConfidence(cf, FreqMax, MinTrailScore2, TrailScore);
				}
				else
				{
					if (i == 0)
					{
						FreqMax = (Int32)DecisionNode.Attribute("f"); // first character is used to directly normalize frequency
						// The threshold is 6 times the first character's count, the score of three
						// leading characters each at that count.
						MinTrailScore2 = SumNatNum(MinTrailScore) * FreqMax;
					};
					// Later characters weigh more: character i adds (i + 1) times its node count.
					TrailScore += (i + 1) * FreqStore;
				}
			}
			return ComputeConfidence(cf, FreqMax, MinTrailScore2, TrailScore);
		}

		// --------------------------------------------------------------------------------
		private static bool ComputeConfidence(CompactField cf, int FreqMax, int MinTrailScore, int TrailScore)
		{
			// The divisor is the score of a string whose characters all have the first character's
			// count, which gives 100. Example: "12" with counts 4 and 4 scores 4 + 8 = 12 over 3 *
			// 4 = 12, so confidence is 100, yet 12 is below the threshold 24 and fails. An empty
			// value gives divisor 0 and confidence 0.
			int divisor = SumNatNum(cf.RawValue.Length) * FreqMax;
			cf.Confidence = divisor == 0 ? 0 : TrailScore * 100 / divisor;
			return TrailScore >= MinTrailScore;
		}

		// --------------------------------------------------------------------------------
		private static int SumNatNum(int n)
		{
			// Triangular number 1 + 2 + ... + n; 3 gives 6.
			return n * (n + 1) / 2;
		}

		// --------------------------------------------------------------------------------
		private XElement FindFeature_B(DecisionTree.FeatureType featureType, string FeatureString, XElement Node, ref Int32 Freq)
		{


			// Takes the first child with the given type and text and reports its count through
			// Freq; returns null when there is none.
			var children = Node.Elements().Where(e => (Int32)e.Attribute("t") == (int)featureType &&
			e.Attribute("d1").Value == FeatureString);

			if (!children.Any())
			{
				return null;
			}
			else
			{
				Freq = (Int32)children.First().Attribute("f");
				Node = children.First();
				return Node;
			}
		}
	}
	// ================================================================================
}
