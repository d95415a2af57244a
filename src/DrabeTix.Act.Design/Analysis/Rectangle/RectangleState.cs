/*
 * Makes a leaf's State both its stored value and its identity. The tooltip shows the state, the
 * count and the share of the parent, while Equals, ordering, the operators and the hash all derive
 * from State.
 */
using System;
using System.Globalization;


using DrabeTix.Act.Engine;

namespace DrabeTix.Act.Design.Analysis.Rectangle
{
    public class RectangleState : RectangleLeafBase, IComparable
    {
        private State state;
        public RectangleState()
            : base()
        {
        }
        public override State State
        {
            get
            {
                return this.state;
            }
            set
            {
                this.state = value;
            }
        }
        public override string ToolTipText
        {
            get
            {
                // Computes the percent of the parent's documents, e.g. 5 of 20 gives "25.00 %";
                // Parent must be set first.
                float percent = (float)this.Count / (float)this.Parent.Count * 100;
                return String.Format(System.Globalization.CultureInfo.InvariantCulture,
                    "State: {0}{1}{2} {3}, {4} %", this.State.ToString(),
                    Environment.NewLine, this.Count,
                    (this.Count > 1 ? "documents" : "document"), percent.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
            }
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
            // Hashes on the first character of the state's text, so equal states always hash
            // alike, while different states that share a first letter collide.
            return this.State.ToString().ToCharArray()[0];
        }

        public static bool operator ==(RectangleState r1, RectangleState r2)
        {
            // Goes through Equals and CompareTo, so the left operand must be non-null.
            return r1.Equals(r2);
        }
        public static bool operator !=(RectangleState r1, RectangleState r2)
        {
            return !(r1 == r2);
        }
        public static bool operator <(RectangleState r1, RectangleState r2)
        {
            return r1.CompareTo(r2) < 0;
        }
        public static bool operator >(RectangleState r1, RectangleState r2)
        {
            return r1.CompareTo(r2) > 0;
        }

        #region IComparable Members

        public int CompareTo(object obj)
        {
            // obj must be a RectangleState; subclasses that differ only in result compare equal
            // here when their states match.
            RectangleState rs = (RectangleState)obj;
            return this.State.CompareTo(rs.State);
        }
        #endregion
    }
}
