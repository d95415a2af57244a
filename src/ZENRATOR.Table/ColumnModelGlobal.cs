/*
 * Holds a per-column regular expression together with the example strings it was learned from, a
 * type description, an ordering hint and a numeric size. For Decimal, Amount and UnitAmount
 * columns the pattern is fixed; for other types it is learned from the examples. AddExamples grows
 * the example set, halves it once it reaches the configured limit, and recompiles the pattern.
 * EstimateSpecifity scores how rarely the pattern matches sample cells, which the specificity
 * comparer sorts on. Serialize and Deserialize write and read the model as separator-joined text.
 */
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace ZENRATOR.Table
{
    public class ColumnModelGlobal
    {
        /// <summary>
        /// The given pattern is compiled as it is; it is not recomputed from the examples here.
        /// </summary>
        public ColumnModelGlobal(ColumnDescription desc, string regex, string[] examples, int preferredOrder, int numericalSize)
        {
            Description = desc;
            ExternallyPreferredOrder = preferredOrder;
            Examples = examples;
            NumericalSize = numericalSize;
            CompileRegexp(regex);
        }

        public ColumnModelGlobal(ColumnDescription desc, string[] examples, int preferredOrder) : this(desc, ComputeRegex(desc, examples), examples, preferredOrder, 0) {}

        static readonly string[] defaultsNumeric = new string[] { "1",  "11",  "111", "1111",  "11111", "111111",
                                                                  "1.11", "11.11", "111.11", "1111.11", "11111.11", "111111.11",
                                                                  "1,11", "11,11", "111,11", "1111,11", "11111,11", "111111,11",
                                                                  "1.111,11", "11.111,11", "111.111,11", "1,111.11", "11,111.11", "111,111.11" };

        public ColumnModelGlobal(ColumnDescription desc) : this(desc, new string [0], 0){}

        /// <summary>
        /// Sets only the description and the pattern: Examples is left unassigned, and
        /// ExternallyPreferredOrder and NumericalSize stay zero.
        /// </summary>
        public ColumnModelGlobal(ColumnDescription desc, string regularExpression)
        {
            Description = desc;
            CompileRegexp(regularExpression);
        }

        public ColumnDescription Description { get; private set; }
        public string[] Examples { get; private set; }

        public int ExternallyPreferredOrder { get; private set; }

        public int NumericalSize { get; set; }

        public Regex RegularExpression { get; private set; }
        public double Specifity { get; private set; }

        /// <summary>
        /// The regex is recomputed from colDesc's type, not from Description, so a Decimal or
        /// Amount type yields its fixed pattern whatever the examples are. Example: with a limit of
        /// 10, holding 6 examples and adding 4 gives 10, which halves to 5 before the pattern is
        /// rebuilt.
        /// </summary>
        public void AddExamples(ColumnDescription colDesc, string[] examples, TableParams parameters)
        {
            Examples = Examples.Concat(examples).ToArray();
            if (Examples.Length >= parameters.CrossLayoutMaxExamplesPerColumn)
            {
                RemoveHalfOfExamples();
            }
            string regex = ComputeRegex(colDesc, Examples);
            this.CompileRegexp(regex);
        }

        private void CompileRegexp(string regularExpression)
        {
            if (regularExpression != null)
            {
                // The 10 millisecond match timeout makes IsMatch throw RegexMatchTimeoutException
                // instead of running on; a null pattern leaves RegularExpression unchanged.
                RegularExpression = new Regex(regularExpression, RegexOptions.Compiled | RegexOptions.CultureInvariant, new System.TimeSpan(0, 0, 0, 0, 10));
            }
        }

        /// <summary>
        /// Generates a regex for the column type, or one matching the given examples
        /// </summary>
        private static string ComputeRegex(ColumnDescription desc, string[] examples)
        {
            switch (desc.Type)
            {
                case TableItemType.Decimal:
                    return @"^[-(]?[\p{Nd}.,' ]{0,20}\p{Nd}[-)]?$";
                case TableItemType.Amount:
                case TableItemType.UnitAmount:
                    return @"^(\p{Sc}|[A-Z]{3})? ?[-(]?[\p{Nd}.,' ]{0,20}\p{Nd}[-)]? ?(\p{Sc}|[A-Z]{3})?$";
                default:
                    // With no examples to learn from, an empty pattern is returned.
                    if (!examples.Any())
                    {
                        return string.Empty;
                    }
                    else
                    {
                        // Every example is fed to the learner before Analyze, and the learner's
                        // RegExp becomes the pattern.
                        RegexpLearner RL = new RegexpLearner();
                        foreach (string word in examples)
                        {
                            RL.AddExample(word);
                        }
                        RL.Analyze();
                        return RL.RegExp;
                    }
            }
        }

        public void EstimateSpecifity(GraphicalCell[] someRandomCells)
        {
            int matched = 0;
            foreach (GraphicalCell cell in someRandomCells)
            {
                if (Matches(cell))
                {
                    matched++;
                }
            }

            // Specifity is the share of cells the pattern rejects: 3 matches among 10 cells give 1
            // - 0.3 = 0.7, while an empty array gives 0/0 and so NaN.
            Specifity = 1.0 - (double)matched / (double)someRandomCells.Length;
        }

        public bool Matches(GraphicalCell cell)
        {
            return Matches(cell.Value);
        }

        public bool Matches(string str)
        {
            return RegularExpression.IsMatch(str);
        }

        /// <summary>
        /// Keeps every second example, starting at index 0: 7 examples give size 3 and keep indices
        /// 0, 2 and 4.
        /// </summary>
        private void RemoveHalfOfExamples()
        {
            string[] allExamples = Examples.ToArray();
            var size = allExamples.Length/2;
            Examples = new string[size];

            var sourceIndex = 0;
            for (var targetIndex = 0; targetIndex < size; targetIndex++)
            {
                Examples[targetIndex] = allExamples[sourceIndex];
                sourceIndex = sourceIndex + 2;
            }
        }

        public override string ToString()
        {
            return RegularExpression.ToString();
        }

        /// <summary>
        /// Expects the name, regex and numerical size as the first three SeparatorMedium-separated
        /// fields, and takes any further fields as examples. Fewer than three fields throw
        /// ArgumentOutOfRangeException, and the description is rebuilt from its name alone.
        /// </summary>
        public static ColumnModelGlobal Deserialize(string str, int preferredOrder)
        {
            string[] fields = str.Split(Constants.SeparatorMedium);
            if (fields.Length < 3)
            {
                throw new System.ArgumentOutOfRangeException("Cannot deserialize column");
            }

            ColumnDescription desc = new ColumnDescription(fields[0]);
            string regex = fields[1];
            int size = int.Parse(fields[2], CultureInfo.InvariantCulture);
            string[] examples = fields.Skip(3).ToArray();
            return new ColumnModelGlobal(desc, regex, examples, preferredOrder, size);
        }

        /// <summary>
        /// Writes the layout that Deserialize reads back: name, pattern, NumericalSize, then each
        /// example, all joined by SeparatorMedium.
        /// </summary>
        public void Serialize(StringBuilder sb)
        {
            sb.Append(Description.Name);
            sb.Append(Constants.SeparatorMedium);
            sb.Append(RegularExpression.ToString());
            sb.Append(Constants.SeparatorMedium);
            sb.Append(NumericalSize.ToString());
            foreach (var example in Examples)
            {
                sb.Append(Constants.SeparatorMedium);
                sb.Append(example);
            }
        }
    }
}
