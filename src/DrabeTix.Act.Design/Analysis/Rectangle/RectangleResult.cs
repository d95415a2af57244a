/*
 * Labels a collection node with a result string and a sample count, and makes that string its
 * identity. ToString, ordering, Equals, the operators and the hash all derive from Result.
 */
using System;

using DrabeTix.Act.Engine;

namespace DrabeTix.Act.Design.Analysis.Rectangle
{
    public class RectangleResult : RectangleCollectionBase, IComparable
    {
        private string result;
        private int sampleCount;
        public RectangleResult()
            : base()
        {
        }

        public int SampleCount
        {
            get
            {
                return this.sampleCount;
            }
            set
            {
                this.sampleCount = value;
            }
        }

        #region IRectangle Members

        public override string Result
        {
            get
            {
                return this.result;
            }
            set
            {
                this.result = value;
            }
        }

        #endregion
        public override string ToString()
        {
            return this.result;
        }
        public override bool Equals(object obj)
        {
            if (CompareTo(obj) == 0)
            {
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Equal Result strings share their first character, so equal nodes hash alike; Result
            // must be non-empty here, and e.g. "Invoice" hashes to 73, the code of 'I'.
            return this.Result.ToCharArray()[0];
        }

        public static bool operator ==(RectangleResult r1, RectangleResult r2)
        {
            // Goes through Equals and then CompareTo, so the left operand must be non-null and the
            // right one must be a RectangleResult.
            return r1.Equals(r2);
        }
        public static bool operator !=(RectangleResult r1, RectangleResult r2)
        {
            return !(r1 == r2);
        }
        public static bool operator <(RectangleResult r1, RectangleResult r2)
        {
            return r1.CompareTo(r2) < 0;
        }
        public static bool operator >(RectangleResult r1, RectangleResult r2)
        {
            return r1.CompareTo(r2) > 0;
        }

        #region IComparable Members

        public int CompareTo(object obj)
        {
            // Ordering uses String.CompareTo, which compares under the current culture rather than
            // ordinally.
            RectangleResult rr = (RectangleResult)obj;
            return this.Result.CompareTo(rr.Result);
        }
        #endregion
    }
}
