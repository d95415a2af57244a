using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;
using System.Text;
using System.Reflection;
using DrabeTix.Diagnostics.Tracing;
using System.Globalization;
using FENVABEX;
using System.Drawing;

namespace FENVABEX
{
	/// <summary>
	/// Enumeration with the hierarchical order of Regular expressions recognizing different Charaterclasses
	/// </summary>
	public enum BlockType
	{
		DDD = 0,	// contains characters other than letters and digits
		ZZZ,	// with ('Z'ahlen)
		AAA,	// upper case characters only
		aaa,	// lower case characters only
		Abc,
		aBc,	// upper and lower case characters
		AAZ,	// upper case characters and digits
		aaZ,	// ohne Großbuchstaben und mit Zahlen -> z.B. 5aaa8
		aAZ,
		AZA,	// complex cases (numbers in between, e.g. 2cm19mm
		ooo,	// other letters only e.g. Chinese characters "貝る"
		ooZ,	// other letters and digits e.g. Chinese characters "い23頁"
	};


	/// <summary>
	/// Splits strings into a sequence of blocks (strings) with similar character classes and consolidates the single block sequences
	/// in such a way that regular expression can be built search in relevant letterings and use such an expression to recognize 
	/// and extract an relevant lettering in a textual environment
	/// </summary>
	public class Syntax
	{
		public List<Model> modelList;
		public List<CharCounter> preceedingCharCounters;
		public List<CharCounter> followingCharCounters;

		private ITrace trace = TraceManager.GetTracer(MethodBase.GetCurrentMethod().DeclaringType);

		//---------------------------------------------------------------
		// Constructor
		//---------------------------------------------------------------
		public Syntax()
		{
			modelList = new List<Model>();
			preceedingCharCounters = new List<CharCounter>();
			followingCharCounters = new List<CharCounter>();
		}

		public int NofInstances { get; set; }

		public string RegExp { get; set; }

		/// <summary>
		/// Splits the letteringStrings in to a sequence blocks (actCat single characterclass)
		/// and consolidates the single block sequences
		/// in such a way that regular expression can be built search in relevant letterings and use such an expression to recognize 
		/// and extract an relevant lettering in a textual environment
		/// </summary>
		/// <param name="learnString">lettering string of relelevant lettering</param>
		public void AddLearnString(string learnString, string surroundingText)
		{
			// Each learn string becomes one model of blocks; models with the same model string are
			// merged, so the model list holds one entry per block structure.
			Model c = SplitInBlocks(learnString);
			Add2modelList(c);
			// Boundary statistics are only collected when the learn string occurs in the
			// surrounding text; only its first occurrence is counted.
			evaluateBoundaries(learnString, surroundingText);
		}

		private void evaluateBoundaries(string learnString, string surroundingText)
		{
			if (string.IsNullOrEmpty(surroundingText))
			{
				return;
			}
			int s = surroundingText.IndexOf(learnString);
			if (s < 0)
			{
				return;
			}
			// A value at the very start of the text is counted as preceded by a space, so it
			// behaves like a value after a word break.
			if (s == 0)
			{
				incrCharCounter(this.preceedingCharCounters, ' ');
			}
			else
			{
				incrCharCounter(this.preceedingCharCounters, surroundingText[s - 1]);
			}

			int e = s + learnString.Length;
			// A value that ends the text is counted as followed by a space, for the same reason.
			if (e >= surroundingText.Length)
			{
				incrCharCounter(this.followingCharCounters, ' ');
				return;
			}

			incrCharCounter(this.followingCharCounters, surroundingText[e]);
		}

		private void incrCharCounter(List<CharCounter> charDict, char c)
		{
			// Cleanup runs before counting, so the new character is never dropped in the same
			// call.
			this.cleanUpCharCounter(charDict);

			foreach (CharCounter cc in charDict)
			{
				if (cc.c == c)
				{
					cc.cnt++;
					return;
				}
			}
			charDict.Add(new CharCounter(c, 1));
		}

		private void cleanUpCharCounter(List<CharCounter> charDict)
		{
			// Once 50 distinct characters are counted, the 16 rarest are dropped (50 -> 34), which
			// keeps the lists from growing without limit.
			if (charDict.Count < 50)
			{
				return;
			}
			IEnumerable<CharCounter> q = charDict.OrderBy(x => x.cnt).Take(16);
			int x1 = charDict.Count();
			foreach (CharCounter c in q)
			{
				charDict.Remove(c);
			}

			trace.WriteFine(string.Format("size before: {0}, after: {1}", x1, charDict.Count));
		}

		/// <summary>
		/// Builds blocks of similar blocktypes in the string, adds these blocks to a model and returns the model
		/// </summary>
		/// <param name="learnString"></param> letterings string that has be analyzed
		/// <returns></returns> the filled model
		private Model SplitInBlocks(string learnString)
		{
			Model model = new Model();
			model.Instances.Add(learnString);
			string restString = learnString;
			// Each pass removes at least one character, so the loop always ends; an empty learn
			// string gives a model with no blocks.
			while (restString != "")
			{
				Block block = nextBlock(ref restString);
				model.AddBlock(block);
			}

			this.detectAndChangeAAZmodel(model); // there is no 5AA-numbers in english i.e. that has to be changed into 5999

			return model;
		}

		private void detectAndChangeAAZmodel(Model model)
		{
			// The digit characters are assumed to be the block type values written into the model
			// string (1 = ZZZ, 2 = AAA, 6 = AAZ, 9 = AZA).
			if (!model.ModelString.Contains("6")) // there is no AA Block in this learnString
			{
				return;
			}
			// Alternating number/upper-case-like blocks separated by DDD blocks, e.g. "610" style
			// sequences, are all turned into AZA so mixed letter and digit parts share one type.
			if (Regex.IsMatch(model.ModelString, "([126]0)+[126]"))
			{
				StringBuilder modelStringBuilder = new StringBuilder(model.ModelString);
				for (int idx = 0; idx < model.ModelString.Length; idx++)
				{
					if (model.ModelString[idx] == '1' || model.ModelString[idx] == '2' || model.ModelString[idx] == '6')
					{
						modelStringBuilder[idx] = '9';
						model.Blocks[idx].Type = BlockType.AZA;
					}
				}
				model.ModelString = modelStringBuilder.ToString();
			}
		}


		/// <summary>
		/// Builds a blocks with similar character classes according to StopCriterion Method
		/// <returns>the rest string (received per reference</returns>
		/// </summary>
		/// <param name="restString">received per reference</param>
		/// <returns>built block</returns>
		private Block nextBlock(ref string restString)
		{
			Block block = new Block();
			int breakPos = restString.Length;
			int index = 0;
			// Must not be called with an empty string, because the first character is read
			// unconditionally.
			UnicodeCategory previousCat = CharUnicodeInfo.GetUnicodeCategory(restString[0]);

			UnicodeCategory actCat = 0;
			while (index != restString.Length)
			{
				actCat = CharUnicodeInfo.GetUnicodeCategory(restString[index]);
				if (!StopCriterion(previousCat, actCat))
				{
					index++;
					continue;
				}
				// A stop at the first character still yields a one character block, so a delimiter
				// becomes its own block and the loop makes progress.
				if (index == 0)
				{
					breakPos = 1;
					break;
				}
				else
				{
					breakPos = index;
					break;
				}
			}
			string block1 = restString.Substring(0, breakPos);
			block.Instances.Add(block1);
			block.Type = GetBlockType(block1);
			restString = restString.Substring(breakPos, restString.Length - breakPos);
			return block;
		}

		/// <summary>
		/// defines stop criterion for block building
		/// </summary>
		/// <param name="previousCat">character class of last processed character</param>
		/// <param name="actCat">character class of the actually processed character</param>
		/// <returns></returns>
		protected virtual bool StopCriterion(UnicodeCategory previousCat, UnicodeCategory actCat)
		{
			// In the base syntax a block ends only at a character that is not a digit or letter;
			// previousCat is ignored, so "AB12" stays one block.
			if ((actCat == UnicodeCategory.DecimalDigitNumber ||
					 actCat == UnicodeCategory.LowercaseLetter ||
					 actCat == UnicodeCategory.OtherLetter ||
					 actCat == UnicodeCategory.UppercaseLetter))
			{
				return false;
			}
			return true;
		}

		public static BlockType GetBlockType(string input)
		{
			int ddd = 0, aaa = 0, aaa_ = 0, ooo = 0, otherChars = 0;
			bool beginsWithSpecialChar = false;

			// Only an upper-case first character can give Abc, e.g. "Mai" is Abc while "mAi" is
			// aBc.
			if (CharUnicodeInfo.GetUnicodeCategory(input[0]) == UnicodeCategory.UppercaseLetter)
			{
				beginsWithSpecialChar = true;
			}
			for (int d = 0; d < input.Length; d++)
			{
				UnicodeCategory Category = CharUnicodeInfo.GetUnicodeCategory(input[d]);
				if (Category == UnicodeCategory.UppercaseLetter)
				{
					aaa++;
				}
				else if (Category == UnicodeCategory.LowercaseLetter)
				{
					aaa_++;
				}
				else if (Category == UnicodeCategory.OtherLetter)
				{
					ooo++;
				}
				else if (Category == UnicodeCategory.DecimalDigitNumber)
				{
					ddd++;
				}

				else
				{
					otherChars++;
				}
			}
			// Checks run in this order: any non-letter, non-digit character wins, so "12-3" is DDD
			// even though it holds digits.
			if (otherChars > 0)
			{
				return BlockType.DDD;
			}
			if (ddd > 0 && aaa == 0 && aaa_ == 0 && ooo == 0)
			{
				return BlockType.ZZZ;
			}

			if (ddd == 0 && aaa > 0 && aaa_ == 0)
			{
				return BlockType.AAA;
			}

			if (ddd == 0 && aaa == 0 && aaa_ > 0)
			{
				return BlockType.aaa;
			}

			if (ddd == 0 && aaa == 1 && beginsWithSpecialChar && aaa_ > 0)
			{
				return BlockType.Abc;
			}

			if (ddd == 0 && aaa > 0 && aaa_ > 0)
			{
				return BlockType.aBc;
			}
			if (ddd > 0 && aaa > 0 && aaa_ == 0)
			{
				return BlockType.AAZ;
			}
			if (ddd > 0 && aaa == 0 && aaa_ > 0)
			{
				return BlockType.aaZ;
			}

			// Other letters are only considered when no Latin letters are present; a mix of other
			// letters with upper or lower case falls through to the earlier checks or to aAZ.
			if (ddd == 0 && aaa == 0 && aaa_ == 0 && ooo > 0)
			{
				return BlockType.ooo;
			}

			if (ddd > 0 && aaa == 0 && aaa_ == 0 && ooo > 0)
			{
				return BlockType.ooZ;
			}

			// Anything not matched above, e.g. upper and lower case together with digits, is
			// treated as aAZ.
			return BlockType.aAZ;
		}

		/// <summary>
		/// Adds the model to the modellist and consolidates the modellist in such a way, that it can be used to recognize given letterings via regular expression
		/// </summary>
		/// <param name="model"></param> model that has to be added to the modellist
		private void Add2modelList(Model model)
		{
			foreach (Model list in modelList)
			{
				if (list.ModelString == model.ModelString)
				{
					// join actual model to the one that has been identified equal
					list.CombineModel(model);
					return;
				}
			}
			// the given model differs from all models in the list -> then add it to the list
			modelList.Add(model);
		}

		/// <summary>
		/// analyzes the learning stings in the model list with regard to identical block structure and 
		/// by invocing the analyze method per model structures the regular expression those structures
		/// </summary>
		/// <param name="justAListFraction">block instance limit, until single instances are take over in the regular expression</param> 
		/// <param name="relevantFraction">block instance limit, until single instances are take over in the regular expression</param> 
		public void Analyze(int justAListFraction, int relevantFraction, string namePrefix = "B")
		{
			// The total is recomputed from scratch, so it stays correct after reductions removed
			// instances.
			this.NofInstances = 0;
			foreach (Model model in modelList)
			{
				// divides #Instances single values to into different regular expressions
				model.Analyze(justAListFraction, relevantFraction, namePrefix);
				this.NofInstances += model.Instances.Count;
			}

			this.BuildRegExp();
		}

		protected virtual string BuildRegExp()
		{
			this.RegExp = "";
			foreach (Model model in modelList)
			{
				this.RegExp += model.RegExp;
			}

			return this.RegExp;
		}

		public string UsageTestString(string input, decimal useModelPercentage, ITrace trace)
		{
			// Largest models are tried first; an empty result means the input fits a used model,
			// otherwise the input itself is returned.
			foreach (Model model in from x in modelList orderby x.Instances.Count descending select x)
			{
				string regExp = "^" + model.RegExp + "$";
				Regex regEx = new Regex(regExp);
				if (regEx.IsMatch(input))
				{
					return "";
				}
				else
				{
					trace.WriteFinest("does not fit model " + regExp);
				}
				// Example: 200 instances and 5 percent gives a limit of 10, so models with fewer
				// than 10 instances are not tried.
				if (model.Instances.Count < (int)(this.NofInstances * useModelPercentage) / 100)
				{
					break;
				}
			}
			return input;
		}

		public void ReduceInstancesByNumber(int overallRemainingInstances, ITrace trace)
		{
			// NofInstances must be current from the last Analyze; with no instances or a larger
			// requested count nothing is reduced.
			if (this.NofInstances == 0 || this.NofInstances < overallRemainingInstances)
			{
				return;
			}
			float red = (float)overallRemainingInstances / (float)this.NofInstances;
			this.ReduceInstancesByFactor(red, trace);
		}

		public void ReduceInstancesBySize(int oldSize, int newSize, ITrace trace)
		{
			if (oldSize == 0 || oldSize < newSize)
			{
				return;
			}
			float red = (float)newSize / (float)oldSize;
			this.ReduceInstancesByFactor(red, trace);
		}

		private void ReduceInstancesByFactor(float reduceFac, ITrace trace)
		{
			List<Model> modelListTmp = new List<Model>();
			foreach (Model model in (from x in modelList orderby x.Instances.Count descending select x))
			{
				// Truncation toward zero means small models vanish first, e.g. factor 0.3 deletes
				// a model with 3 instances but keeps 3 of 10.
				int reducedInstanceCnt = (int)(reduceFac * model.Instances.Count);
				if (reducedInstanceCnt == 0)
				{
					trace.WriteInfo(string.Format("Deleting model {0} with {1} Instances", model.ModelString, model.Instances.Count));
					modelListTmp.Add(model);
				}
				else
				{
					trace.WriteInfo(string.Format("Reducing model {0} from {1} to {2} Instances", model.ModelString,
						model.Instances.Count, reducedInstanceCnt));
					foreach (Block blockTmp in model.Blocks)
					{
						// The oldest instances at the front are removed, and block instance lists
						// are cut by the same number so they stay aligned with the model
						// instances.
						blockTmp.Instances.RemoveRange(0, model.Instances.Count - reducedInstanceCnt);
					}
					model.Instances.RemoveRange(0, model.Instances.Count - reducedInstanceCnt);
				}
			}

			// Deletion happens after the loop because the list cannot be changed while it is being
			// enumerated.
			foreach (Model h2 in modelListTmp)
			{
				modelList.Remove(h2);
			}
		}

		private string getBoundaryChars(List<CharCounter> charDict)
		{
			bool containsSlash = false;
			string boundaryChars = "";
			foreach (CharCounter charCounter in charDict)
			{
				char x = charCounter.c;
				if (x != ' ' && x != '\n' && !boundaryChars.Contains(x))
				{
					// The hyphen is collected separately and appended last, so inside the
					// character class it cannot form a range.
					if (x == '-')
					{
						containsSlash = true;
						continue;
					}

					boundaryChars += x;
				}
			}

			if (containsSlash)
			{
				boundaryChars += "-";
			}

			return boundaryChars;
		}

		/// <summary>
		/// Searches the OCR-Page for the regular expressions of the Models (with respecting the frequency)
		/// within the given zone of the page
		/// </summary>
		public List<LUPLPhrase> UsageOcrPage(OcrPage ocrPage, decimal useModelPercentage, ITrace trace, Rectangle zone)
		{
			List<KeyValuePair<LUPLPhrase, string>> foundElements = new List<KeyValuePair<LUPLPhrase, string>>();

			foreach (Model model in (from x in modelList orderby x.Instances.Count descending select x))
			{
				if (model.Instances.Count < (int)(this.NofInstances * useModelPercentage) / 100)
				{
					break;
				}

				// Without learned boundaries a hit must be surrounded by a space or line break.
				string rePre = "(?<=( |\\n))(";
				string rePost = ")(?=( |\\n))";

				string preceedingBoundary = this.getBoundaryChars(this.preceedingCharCounters);
				if (!string.IsNullOrEmpty(preceedingBoundary))
				{
					rePre = "(?<=( |\\n|[" + SearchField.maskRegExSpecialChars(preceedingBoundary) + "]))(";
				}

				string followingBoundary = this.getBoundaryChars(this.followingCharCounters);
				if (!string.IsNullOrEmpty(followingBoundary))
				{
					rePost = ")(?=( |\\n|[" + SearchField.maskRegExSpecialChars(followingBoundary) + "]))";
				}

				string regExp = rePre + model.RegExp + rePost;

				try
				{
					RegExpSearch re = new RegExpSearch("SyntaxLearningRE", zone, regExp);

					trace.WriteFinest(string.Format("searching for {0} in {1}", regExp, ocrPage.Content));

					List<SearchResult> sResults = re.search(ocrPage);
					// Only the first result is checked for a value, so an empty list from search
					// would throw and be logged below.
					if (!string.IsNullOrEmpty(sResults[0].Value))
					{
						foreach (SearchResult sr in sResults)
						{
							this.decideAddition(foundElements, new KeyValuePair<LUPLPhrase, string>(new LUPLPhrase(sr), model.ModelString));
						}
					}
				}
				catch (Exception ex)
				{
					trace.WriteInfo(string.Format("error using model {0} at {1}", regExp, ocrPage.SourceName));
					trace.WriteInfo(ex.ToString());
				}
			}

			if (trace.IsFinestEnabled)
			{
				string model2 = "";
				foreach (KeyValuePair<LUPLPhrase, string> foundElem in foundElements)
				{
					if (model2 != foundElem.Value)
					{
						model2 = foundElem.Value;
						trace.WriteFinest(string.Format("hits for ModelString {0})", model2));
					}

					trace.WriteFinest(string.Format("value '{0}', box={1}, page={2}",
						foundElem.Key.content, foundElem.Key.zone.ToString(), ocrPage.SourceName));
				}
			}

			List<LUPLPhrase> retVal = new List<LUPLPhrase>();
			foreach (KeyValuePair<LUPLPhrase, string> element in foundElements)
			{
				if (string.IsNullOrEmpty(element.Key.content))
					continue;
				retVal.Add(element.Key);
			}
			return retVal;
		}

		/// <summary>
		/// decides if the given new element will replace the one with which it intersects or not be added to the list
		/// </summary>
		/// <param name="elements"></param> the set of found elements
		/// <param name="newElement"></param> the newly found element that could replace the one to which it intersects or it may not be added to the set
		private void decideAddition(List<KeyValuePair<LUPLPhrase, string>> elements, KeyValuePair<LUPLPhrase, string> newElement)
		{
			bool addToList = true;

			foreach (KeyValuePair<LUPLPhrase, string> element in elements)
			{
				if (element.Key.zone.IntersectsWith(newElement.Key.zone))
				{
					// Of two overlapping hits the larger box wins; equal size keeps the one found
					// first, which came from the more frequent model.
					if (element.Key.zone.Width * element.Key.zone.Height >= newElement.Key.zone.Width * newElement.Key.zone.Height)
					{
						addToList = false;
						break;
					}
					else
					{
						// The loop stops right after removing, so the list is not enumerated after
						// it changed; only the first overlapping element is compared.
						elements.Remove(element);
						break;
					}
				}
			}
			if (addToList)
			{
				elements.Add(newElement);
			}
		}

		public void UsageModelStatistics(List<KeyValuePair<LUPLPhrase, string>> foundElements, LUPLPhrase correctValue)
		{
			foreach (KeyValuePair<LUPLPhrase, string> actModel in foundElements)
			{
				Model actModelE = null;
				foreach (Model x in this.modelList)
				{
					if (x.ModelString == actModel.Value)
					{
						actModelE = x;
						break;
					}
				}

				if (actModelE == null)
				{
					continue;
				}

				// Each hit counts for its model as correct or wrong; hits whose model string is no
				// longer in the list are skipped.
				if (actModel.Key.content == correctValue.content)
				{
					actModelE.posCnt++;
				}
				else
				{
					actModelE.negCnt++;
				}
			}
		}

		public void Print(ITrace trace, decimal useModelPercentage, bool instances, bool RegExps)
		{
			foreach (Model model in (from x in this.modelList orderby x.Instances.Count descending select x))
			{
				// Ratio is reported as 0 when there are no correct hits, to avoid dividing by
				// zero.
				decimal ratio = model.posCnt > 0 ? (decimal)model.negCnt / (decimal)model.posCnt : 0;
				if (model.Instances.Count >= (int)(this.NofInstances * useModelPercentage) / 100)
				{
					trace.WriteFine(string.Format("  used modelString: {0,10}, #Instances: {1,6}, posCnt:{2,6}, negCnt:{3,6}, neg/pos:{4,6:0.0}",
					model.ModelString, model.Instances.Count, model.posCnt, model.negCnt, ratio));
				}
				else
				{
					trace.WriteFine(string.Format("unused modelString: {0,10}, #Instances: {1,6}, posCnt:{2,6}, negCnt:{3,6}, neg/pos:{4,6:0.0}",
					model.ModelString, model.Instances.Count, model.posCnt, model.negCnt, ratio));
				}
				if (instances)
				{
					for (int i = 0; i < model.Instances.Count; i++)
					{
						trace.WriteFiner(string.Format("Instance[{0}]: '{1}'", i, model.Instances[i]));
					}
					foreach (Block block in model.Blocks)
					{
						trace.WriteFinest(string.Format("BlockType: {0}, #Instances: {1}", block.Type, block.Instances.Count));
						for (int i = 0; i < block.Instances.Count; i++)
						{
							trace.WriteFinest(string.Format("BlockInstance[{0}]: '{1}'", i, block.Instances[i]));
						}
					}
				}
				if (RegExps)
				{
					trace.WriteFiner("RegExp:");
					trace.WriteFiner(model.RegExp);
					trace.WriteFiner("RegExp blocks:");
					foreach (Block block in model.Blocks)
					{
						trace.WriteFiner(block.RegExp);
					}
				}
				trace.WriteFiner("");
			}
		}
	}

	/// <summary>
	/// With this Syntax regular expressions can be built that recognize char seqyences without ingtermediate spaces. Those will only be used for a second
	/// detection attempt, when acually no lettering has been identified by the search field on a specific positoan in a page.
	/// </summary>
	public class SyntaxWoDelim : Syntax
	{

		/// <summary>
		/// the break criterion for the block building is the ligature of the actually processed character with the last one
		/// </summary>
		/// <param name="previousCat">the category of the last processed character</param>
		/// <param name="actCat">the category of the actually processed character</param>
		/// <returns></returns>
		protected override bool StopCriterion(UnicodeCategory previousCat, UnicodeCategory actCat)
		{
			// Here every change of Unicode category starts a new block, so "AB12" splits into "AB"
			// and "12".
			if (actCat != previousCat)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// a central regular expression is built of a model list
		/// </summary>
		/// <returns>the central regular expression</returns>
		protected override string BuildRegExp()
		{
			// The concatenated model expressions are wrapped in one group so they can be used as a
			// single unit.
			this.RegExp = "(";
			foreach (Model model in modelList)
			{
				this.RegExp += model.RegExp;
			}
			this.RegExp += ")";

			return this.RegExp;
		}
	}
}
