/*
 * Provides the KID candidate list for a document, taken from the pool by Init under the name
 * "KIDlist", together with a filter that decides which candidate fields qualify by page and by
 * text shape.
 */
using System;
using System.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Data.Xml;
using System.Text.RegularExpressions;

namespace InvoiceCENTER.Data
{
    public class IcKIDlist : IcFldListBase
    {
        static readonly ITrace trace = TraceManager.GetTracer(typeof(IcKIDlist));
        static Regex reg1 = new Regex(@"^(.*\<)?([0-9]{5,30}\-?)(\+[0-9<]*)?$", RegexOptions.Compiled);
        static Regex reg2 = new Regex(@"^[0-9]{6,30}$", RegexOptions.Compiled);
        static Regex reg3 = new Regex(@"^[0-9]{5,30}$", RegexOptions.Compiled);
        static Regex reg4 = new Regex(@"^[0-9]*\-?$", RegexOptions.Compiled);
        private string name = "KIDlist";

        private bool KIDlistFilt(CompactField cf, out CompactField ocf)
        {
            bool res;
            ocf = cf;
            res = false;
            // Only the start and end of the document are considered: pages below 2, or above
            // TotalPage - 3, so with TotalPage 10 pages 8 to 10 also pass.
            if (cf.Page < 2 || (cf.Page > cf.TotalPage - 3))
            {
                // Accepted if the text contains "KID" in any case. It is also accepted if it is a
                // run of 5 to 30 digits with an optional trailing hyphen, which may be preceded by
                // text ending in '<' and followed by '+' with digits or '<'. reg4 further accepts
                // any all-digit value, including an empty one, with an optional trailing hyphen.
                if (ocf.Value.ToUpper().Contains("KID"))
                {
                    res = true;
                }
                else if (reg1.IsMatch(cf.Value))
                {
                    res = true;
                }
                else if (reg2.IsMatch(cf.Value))
                {
                    res = true;
                }
                else if (reg3.IsMatch(cf.Value))
                {
                    res = true;
                }
                else if (reg4.IsMatch(cf.Value))
                {
                    res = true;
                }
            }
            return res;
        }
        public IcKIDlist(DataPool pool)
        {
            Init(pool, name);
        }
        public IcKIDlist(XmlDocument config)
        {
            IcList myCandidates = new IcList(name, true);
            myCandidates.setFilter(KIDlistFilt);
        }
    }
}
