/*
 * Pairs two lines with a merge probability. Compare sorts candidates by Prob, highest first. Merge
 * joins b into a only while neither line has merged yet.
 */
namespace DrabeTix.Algorithms.TextSorter
{
    public class TextLineMergeCandidate
    {
        private TextLine a;
        private TextLine b;
        private double prob; // 0.0 - 1.0

        /// <summary>
        /// Resets both lines to None, so building a candidate after merges clears their merged
        /// state.
        /// </summary>
        public TextLineMergeCandidate(TextLine a, TextLine b, double prob)
        {
            this.a = a;
            this.b = b;
            this.prob = prob;

            this.a.MergeValue = MergeType.None;
            this.b.MergeValue = MergeType.None;
        }

        public TextLine A
        {
            get {  return a; }
            set { a = value; }
        }

        public TextLine B
        {
            get { return b; }
            set { b = value; }
        }

        public double Prob
        {
            get { return prob; }
            set { prob = value; }
        }

        public void Merge()
        {
            if (a.MergeValue == MergeType.None && b.MergeValue == MergeType.None)
                a.Merge(b);
        }

        public static int Compare(TextLineMergeCandidate a, TextLineMergeCandidate b)
        {
            return b.Prob.CompareTo(a.Prob);
        }
    }
}
