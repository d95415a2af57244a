/*
 * Adds a classification result string to a state leaf. Its tooltip has three lines built from the
 * result, the state, the document count and the leaf's share of its parent's count.
 */
using System;

using DrabeTix.Act.Engine;

namespace DrabeTix.Act.Design.Analysis.Rectangle
{
    public class RectangleResultState : RectangleState
    {
        private string result;
        public RectangleResultState()
            : base()
        {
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
        public override string ToolTipText
        {
            get
            {
                // Computes the share of the parent's documents as a percentage, e.g. Count 3 under
                // a parent Count 12 gives 25, shown as "25.00 %" in invariant format. A count of 1
                // or 0 reads "document", and higher counts read "documents".
                float percent = (float)this.Count / (float)this.Parent.Count * 100;
                return String.Format(System.Globalization.CultureInfo.InvariantCulture,
                    "{0}{1}State: {2}{3}{4} {5}, {6} %", (
                    this.Result == "not classified" ? "Not classified" :
                    String.Format(System.Globalization.CultureInfo.InvariantCulture, "Classified to: {0}", this.Result)
                    ),
                    Environment.NewLine, this.State, Environment.NewLine, this.Count,
                    (this.Count > 1 ? "documents" : "document"), percent.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
            }
        }
        #endregion
    }
}
