/*
 * Learns a value syntax as a sequence of character-class blocks and turns it into a .NET regular
 * expression with named groups. A Model gathers sample strings per Block through AddBlock and
 * CombineModel. Model.Analyze then names each block and has it analyze its samples: few distinct
 * values give an alternation of those values, and otherwise a length range is learned and a
 * character-class pattern built. checkType afterwards tests whether a block's matched text has the
 * class mix its type demands.
 */
using DrabeTix.Diagnostics.Tracing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace FENVABEX
{
    #region Model
    public class Block
    {
        public BlockType Type { get; set; }
        public string RegExp { get; set; }
        /// <summary>
        /// JustAList yields an alternation of literal values; any other value yields a
        /// character-class pattern.
        /// </summary>
        private RegExpType RegExpType;
        public List<string> Instances = new List<string>();
        private int minLength;
        private int maxLength;
        private Dictionary<string, int> occDict;
        public string Name { get; set; }
        private SyntaxWoDelim subBlocks;

        private static Regex checkDigit = new Regex(@"[\p{Nd}]");
        private static Regex checkUpper = new Regex(@"[\p{Lu}]");
        private static Regex checkLower = new Regex(@"[\p{Ll}]");

        /// <summary>
        /// The order matters: FewDifferentValues fills occDict, which BuildRegExp reads for lists,
        /// and the lengths must be set before a class pattern is built. DDD blocks always become
        /// lists.
        /// </summary>
        public void Analyze(int justAListFraction, int relevantFraction, string namePrefix)
        {
            RegExpType = RegExpType.Unknown;
            if (FewDifferentValues(justAListFraction))
                RegExpType = RegExpType.JustAList;
            if (Type == BlockType.DDD)
                RegExpType = RegExpType.JustAList;
            if (RegExpType != RegExpType.JustAList)
                DecideMinMaxLength(relevantFraction);
            if (Type == BlockType.AAZ || Type == BlockType.aAZ || Type == BlockType.aaZ || Type == BlockType.aBc)
                AnalyzeMixedBlock(namePrefix);
            BuildRegExp(namePrefix);
        }

        /// <summary>
        /// Counts each instance, with empty ones counted as " ". It reports a list when distinct
        /// values times fraction do not exceed the instance count. Example: 20 instances, 5
        /// distinct, fraction 4 gives 20 &lt;= 20, so true; 6 distinct gives 24, so false. No
        /// instances also gives true.
        /// </summary>
        private bool FewDifferentValues(int fraction)
        {
            occDict = new Dictionary<string, int>();

            foreach (string instance in Instances)
            {
                string trueInstance = instance;
                if (trueInstance == "")
                    trueInstance = " ";
                if (occDict.Keys.Contains(trueInstance))
                    occDict[trueInstance]++;
                else
                    occDict[trueInstance] = 1;
            }
            if ((occDict.Count * fraction) <= Instances.Count)
                return true;
            return false;
        }

        /// <summary>
        /// Keeps the shortest and longest lengths occurring more than Instances.Count /
        /// relevantFraction times, using integer division. Example: 10 instances, fraction 5,
        /// threshold 2; lengths 3:1, 4:5, 5:3, 6:1 give min 4 and max 5. Since 0 means unset, a
        /// qualifying length 0 yields to the next qualifying length. A fraction of 0 throws.
        /// </summary>
        private void DecideMinMaxLength(int relevantFraction)
        {
            int maxKnown = 0;
            foreach (string instance in Instances)
            {
                if (instance.Length > maxKnown)
                    maxKnown = instance.Length;
            }
            int[] occLen = new int[maxKnown + 1];
            foreach (string instance in Instances)
            {
                occLen[instance.Length]++;
            }
            int minRelevant = Instances.Count / relevantFraction;
            minLength = 0;
            maxLength = 0;
            for (int occInd = 0; occInd < occLen.Length; ++occInd)
            {
                if (occLen[occInd] > minRelevant)
                {
                    if (minLength == 0)
                        minLength = occInd;
                    maxLength = occInd;
                }
            }
        }

        /// <summary>
        /// Learns a nested delimiter-free syntax, re-analyzing after each added sample. If more
        /// than one model results, it is dropped, and BuildRegExp falls back to character classes.
        /// </summary>
        private void AnalyzeMixedBlock(string namePrefix)
        {
            if (Instances.Count > 1)
            {
                this.subBlocks = new SyntaxWoDelim();
                foreach (string instance in Instances)
                {
                    subBlocks.AddLearnString(instance, String.Empty);
                    subBlocks.Analyze(50, 50, namePrefix + "S");
                }
                if (subBlocks.modelList.Count() > 1)
                    subBlocks = null;
            }
        }
        /// <summary>
        /// The named group lets checkType find the block's text. Example with keys "AB" and ".":
        /// (?&lt;M0&gt;(AB| ?\. ?)).
        /// </summary>
        public string BuildRegExp(string name)
        {
            this.Name = name;
            RegExp = "";

            RegExp = "(?<" + name + ">";


            if (RegExpType == RegExpType.JustAList)
            {
                RegExp += "(";
                foreach (string item in occDict.Keys)
                {
                    string blank = "";
                    // A lone punctuation mark may carry an optional space on each side.
                    if (item.Length == 1 && char.IsPunctuation(item[0]))
                        blank = " ?";
                    RegExp += blank + Regex.Escape(item) + blank;
                    if (item != occDict.Keys.Last())
                        RegExp += "|";
                }
                RegExp += ")";
            }
            else if (subBlocks != null)
                RegExp += subBlocks.RegExp;
            else
            {
                List<string> charRanges = this.getCharRanges();
                if (charRanges.Count >= 2)
                {
                    RegExp += "(";
                    // Lengths run from longest down, so the alternation tries longer runs first.
                    // Each length is matched with the union of the block's classes.
                    for (int regInd = maxLength; regInd >= minLength; regInd--)
                    {
                        if (regInd < maxLength)
                            RegExp += "|";
                        if (Type != BlockType.AZA)
                        {
                            // Except for AZA, each length is a .NET conditional (?(test)A1|union).
                            // The test is a run of the first or second class alone, or, with three
                            // classes, of any two. Where the test matches, the literal A1 is
                            // required; otherwise the union class is matched. Example for AAZ at
                            // length 3: (?([\p{Lu}]{3}|[\p{Nd}]{3})A1|[\p{Lu}\p{Nd}]{3}).
                            RegExp += "(?(";
                            RegExp += "[" + charRanges[0] + "]{" + regInd.ToString() + "}";
                            RegExp += "|[" + charRanges[1] + "]{" + regInd.ToString() + "}";
                            if (charRanges.Count == 3)
                            {
                                RegExp += "|[" + charRanges[0] + charRanges[1] + "]{" + regInd.ToString() + "}";
                                RegExp += "|[" + charRanges[0] + charRanges[2] + "]{" + regInd.ToString() + "}";
                                RegExp += "|[" + charRanges[1] + charRanges[2] + "]{" + regInd.ToString() + "}";
                            }
                            RegExp += ")A1|";
                        }
                        RegExp += "[" + charRanges[0] + charRanges[1];
                        if (charRanges.Count == 3)
                            RegExp += charRanges[2];
                        RegExp += "]{" + regInd.ToString() + "}";
                        if (Type != BlockType.AZA)
                            RegExp += ")";
                    }
                    RegExp += ")";
                }
                else
                {
                    // For Abc, the class text closes and reopens a bracket, giving
                    // [\p{Lu}][\p{Ll}]{n,m}. That is one capital, then lowercase letters, so both
                    // bounds drop by one.
                    RegExp += "[";
                    RegExp += charRanges[0];
                    RegExp += "]{";
                    // there is still the first letter, that is identified as too long
                    if (Type == BlockType.Abc)
                        RegExp += this.getLengthRange(minLength - 1, maxLength - 1);
                    else
                        RegExp += this.getLengthRange(minLength, maxLength);
                    RegExp += "}";
                }
            }
            RegExp += ")";
            return RegExp;
        }

        /// <summary>
        /// Lu is uppercase, Ll lowercase, Nd decimal digit and Lo other letters. The leading ^ of
        /// DDD makes a negated class. Unknown types throw.
        /// </summary>
        private List<string> getCharRanges()
        {
            List<string> charRanges = new List<string>();
            switch (Type)
            {
                case BlockType.aaa:
                    charRanges.Add(@"\p{Ll}");
                    break;
                case BlockType.AAA:
                    charRanges.Add(@"\p{Lu}");
                    break;
                case BlockType.aaZ:
                    charRanges.Add(@"\p{Ll}");
                    charRanges.Add(@"\p{Nd}");
                    break;
                case BlockType.aAZ:
                    charRanges.Add(@"\p{Lu}");
                    charRanges.Add(@"\p{Ll}");
                    charRanges.Add(@"\p{Nd}");
                    break;
                case BlockType.AAZ:
                    charRanges.Add(@"\p{Lu}");
                    charRanges.Add(@"\p{Nd}");
                    break;
                case BlockType.AZA:
                    charRanges.Add(@"\p{Lu}");
                    charRanges.Add(@"\p{Nd}");
                    break;
                case BlockType.aBc:
                    charRanges.Add(@"\p{Lu}");
                    charRanges.Add(@"\p{Ll}");
                    break;
                case BlockType.Abc:
                    charRanges.Add(@"\p{Lu}][\p{Ll}");
                    break;
                case BlockType.DDD:
                    charRanges.Add(@"^\p{Lu}\p{Ll}\p{Nd}");
                    break;
                case BlockType.ZZZ:
                    charRanges.Add(@"\p{Nd}");
                    break;
                case BlockType.ooo:
                    charRanges.Add(@"\p{Lo}");
                    break;
                case BlockType.ooZ:
                    charRanges.Add(@"\p{Lo}");
                    charRanges.Add(@"\p{Nd}");
                    break;
                default:
                    throw new Exception("unknown BlockType " + Type.ToString());
            }
            return charRanges;

        }
        private string getLengthRange(int minLen, int maxLen)
        {
            return string.Format("{0},{1}", minLen, maxLen);
        }

        /// <summary>
        /// Requires the required class mix in the block's matched text. For example, AAZ needs a
        /// capital and a digit, so "AB12" passes and "ABCD" fails. Other types always pass.
        /// </summary>
        public bool checkType(Match checkMatch)
        {
            if (checkMatch.Groups[this.Name] == null)
            {
                return true;
            }
            string block = checkMatch.Groups[this.Name].Value;
            switch (this.Type)
            {
                case BlockType.aaZ:
                    if (checkLower.IsMatch(block) && checkDigit.IsMatch(block)) { }
                    else return false;
                    break;
                case BlockType.aAZ:
                    if (checkLower.IsMatch(block) && checkUpper.IsMatch(block) && checkDigit.IsMatch(block)) { }
                    else return false;
                    break;
                case BlockType.AAZ:
                    if (checkUpper.IsMatch(block) && checkDigit.IsMatch(block)) { }
                    else return false;
                    break;
                case BlockType.aBc:
                    if (checkUpper.IsMatch(block) && checkLower.IsMatch(block)) { }
                    else return false;
                    break;
                default:
                    return true;
            }
            return true;
        }

    }

    public class Model
    {
        public List<Block> Blocks = new List<Block>();
        public string ModelString { get; set; }
        public string RegExp { get; set; }
        public List<string> Instances = new List<string>();
        public int posCnt = 0;
        public int negCnt = 0;

        /// <summary>
        /// The symbol is the enum's numeric value, except ooo and ooZ, which give A and B.
        /// ModelString starts null, which string concatenation treats as empty.
        /// </summary>
        public void AddBlock(Block block)
        {
            string symbol;
            switch (block.Type)
            {
                default:
                    symbol = ((int)block.Type).ToString();
                    break;
                case BlockType.ooo:
                    symbol = "A";
                    break;
                case BlockType.ooZ:
                    symbol = "B";
                    break;
            }
            ModelString += symbol;
            Blocks.Add(block);
        }

        /// <summary>
        /// Merges samples position by position; if the other model has more blocks than this one,
        /// indexing throws.
        /// </summary>
        public void CombineModel(Model model)
        {
            this.Instances.AddRange(model.Instances);
            for (int c = 0; c < model.Blocks.Count; ++c)
            {
                this.Blocks[c].Instances.AddRange(model.Blocks[c].Instances);
            }
        }

        /// <summary>
        /// Block names are the prefix plus position, such as M0 and M1, and the block patterns are
        /// concatenated in one group.
        /// </summary>
        public void Analyze(int justAListFraction, int relevantFraction, string namePrefix = "M")
        {
            for (int c = 0; c < Blocks.Count; ++c)
            {
                Blocks[c].Analyze(justAListFraction, relevantFraction, namePrefix + c.ToString());
            }
            this.BuildRegExp();
        }

        private string BuildRegExp()
        {
            RegExp = "(";
            foreach (Block block in Blocks)
            {
                RegExp += block.RegExp;
            }
            RegExp += ")";
            return RegExp;
        }
    }

    /// <summary>
    /// A character paired with a count.
    /// </summary>
    public class CharCounter
    {
        public char c;
        public int cnt;

        public CharCounter()
        {
        }

        public CharCounter(char inC, int inCnt)
        {
            c = inC;
            cnt = inCnt;
        }
    }
    #endregion
}
