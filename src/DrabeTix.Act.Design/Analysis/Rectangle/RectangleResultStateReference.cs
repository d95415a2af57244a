/*
 * Extends the result-state leaf with a reference string, which appears as a "Trained as" line in a
 * four-line tooltip. Leaves are ordered by state first and reference second.
 */
using System;

using DrabeTix.Act.Engine;

namespace DrabeTix.Act.Design.Analysis.Rectangle
{
    public class RectangleResultStateReference : RectangleResultState, IComparable
    {
        private string reference;
        public RectangleResultStateReference()
            : base()
        {
        }
        #region IRectangle Members
        public override string Reference
        {
            get
            {
                return this.reference;
            }
            set
            {
                this.reference = value;
            }
        }
        public override string ToolTipText
        {
            get
            {
                // Uses the same percent as the base tooltip, e.g. 3 of 12 documents gives "25.00
                // %". The literal result "not classified" is shown as "Not classified".
                float percent = (float)this.Count / (float)this.Parent.Count * 100;
                return String.Format(System.Globalization.CultureInfo.InvariantCulture,
                    "{0}{1}State: {2}{3}Trained as: {4}{5}{6} {7}, {8} %", (
                    this.Result == "not classified" ? "Not classified" :
                    String.Format(System.Globalization.CultureInfo.InvariantCulture, "Classified to: {0}", this.Result)
                    ),
                    Environment.NewLine, this.State, Environment.NewLine, this.Reference,
                    Environment.NewLine, this.Count,
                    (this.Count > 1 ? "documents" : "document"), percent.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
            }
        }
        #endregion

        #region IComparable Members

        public int CompareTo(object obj)
        {
            int ret = base.CompareTo(obj);
            if (ret != 0)
            {
                return ret;
            }
            RectangleResultStateReference rrsr = (RectangleResultStateReference)obj;
            return this.Reference.CompareTo(rrsr.Reference);
        }
        #endregion
    }
}
