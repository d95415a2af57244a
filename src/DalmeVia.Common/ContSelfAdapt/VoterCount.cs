/*
 * Keeps right and wrong counts for one engine and orders engines by their share of right answers,
 * with fixed tie-breaks between engine ids. NormIfNeccessary shrinks large counts while keeping
 * their ratio roughly the same.
 */
using DrabeTix.Diagnostics.Tracing;
using System;
using System.Reflection;

namespace ContSelfAdapt
{
    public class VoterCount : IComparable
    {
        public string engineId;
        public int ltAll { get; set; }
        public int ltOk { get; set; }
        public int ltWrong { get; set; }
        public int ltDelivered { get { return ltOk + ltWrong; } }

        public int ltDifference { get { return ltOk - ltWrong; } }

        /// <summary>
        /// Integer percent of right answers among delivered ones, or 0 when nothing was delivered;
        /// 3 right and 1 wrong give 75.
        /// </summary>
        public int ltOkPercentage { get { if (ltWrong + ltOk != 0) return ltOk * 100 / (ltWrong + ltOk); else return 0; } }
        private ITrace trace = TraceManager.GetTracer(MethodBase.GetCurrentMethod().DeclaringType); // Get logger

        public VoterCount()
        {
            ltAll = 0;
            ltOk = 0;
            ltWrong = 0;
        }
        /// <summary>
        /// compObj must be a VoterCount, since it is cast without a check.
        /// </summary>
        public int CompareTo(object compObj)
        {
            VoterCount comp = (VoterCount)compObj;
            // On equal percentages ltOk decides, shifted by one so that with equal ltOk the ids
            // "1" and "2" rank above "3" and "4", and "1" ranks above "2". For example, two counts
            // of 5 compare as 5 against 4 and return 1.
            if (this.ltOkPercentage == comp.ltOkPercentage)
            {
                if (engineId == "1" || engineId == "2")
                {
                    if (comp.engineId == "3" || comp.engineId == "4")
                    {
                        return this.ltOk.CompareTo(comp.ltOk - 1);
                    }
                }
                else if (engineId == "3" || engineId == "4")
                {
                    if (comp.engineId == "1" || comp.engineId == "2")
                    {
                        return this.ltOk.CompareTo(comp.ltOk + 1);
                    }
                }

                if (engineId == "1" && comp.engineId == "2")
                {
                    return this.ltOk.CompareTo(comp.ltOk + 1);
                }
                else if (engineId == "2" && comp.engineId == "1")
                {
                    return this.ltOk.CompareTo(comp.ltOk - 1);
                }

                return this.ltOk.CompareTo(comp.ltOk);
            }
            else
            {
                return this.ltOkPercentage.CompareTo(comp.ltOkPercentage);
            }
        }
        public void NormIfNeccessary()
        {
            // From 100 delivered upwards, both counts are scaled to about 50 in total: 150 right
            // and 50 wrong become 37 and 12, which keeps the 75 percent. ltAll is not changed.
            if (ltDelivered >= 100)
            {
                int LtD = ltDelivered;
                int LtO = ltOk;
                int LtW = ltWrong;
                ltOk = ltOk * 100 / (LtD * 2);
                ltWrong = ltWrong * 100 / (LtD * 2);
                trace.WriteFinest($"normalizing counters from {LtO}/{LtW} to {ltOk}/{ltWrong}");
            }

        }

    }

}
