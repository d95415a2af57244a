using DrabeTix.Diagnostics.Tracing;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace FENVABEX
{
    /// <summary>
    /// A cell of the keyword histogram: a normalised keyword and its position relative to a value
    /// (xInd in words, yInd in value heights). Two indices are the same cell when all three agree.
    /// </summary>
    public class HistoIndex
    {
        public int xInd;
        public decimal yInd;
        public string content;

        public HistoIndex(int xInd, decimal yInd, string content)
        {
            this.xInd = xInd;
            this.yInd = yInd;
            this.content = content ?? "";
        }

        public override bool Equals(object obj)
        {
            HistoIndex other = obj as HistoIndex;
            return other != null && other.xInd == xInd && other.yInd == yInd && other.content == content;
        }

        public override int GetHashCode()
        {
            return content.GetHashCode() ^ (xInd * 397) ^ yInd.GetHashCode();
        }
    }

    /// <summary>
    /// The counts of a cell: how often the keyword stood there beside the correct value (posCnt)
    /// and beside a wrong candidate (negCnt), and the share of correct ones in percent.
    /// </summary>
    public class HistoValue
    {
        public decimal posCnt;
        public decimal negCnt;

        public int perc
        {
            get
            {
                decimal sum = posCnt + negCnt;
                return sum > 0 ? (int)(posCnt * 100 / sum) : 50;
            }
        }

        public decimal Total
        {
            get { return posCnt + negCnt; }
        }
    }

    /// <summary>
    /// The keyword histogram that LUPL and LSPL learn: for each keyword near a value and its
    /// position, how often it pointed at the correct value and how often at a wrong candidate.
    /// Positions are kept within phraseHistoW words left and right and phraseHistoH value heights
    /// above and below. A cell is frequent once its count reaches thresholdFac times the number of
    /// analysed pages; a frequent cell whose share of correct cases lies above 50 is a positive
    /// hint, below 50 a negative one.
    /// </summary>
    public class Histo2Dim
    {
        public Dictionary<HistoIndex, HistoValue> hist = new Dictionary<HistoIndex, HistoValue>();
        public bool TemplateSpecific { get; set; }
        public int NofAnalyzedPages { get; set; }

        private readonly decimal confidenceUpdateValue;
        private readonly decimal thresholdFac;
        private readonly int numberPhraseConfidenceLevels;
        private readonly int phraseHistoW;
        private readonly int phraseHistoH;

        public Histo2Dim(decimal confidenceUpdateValue, decimal thresholdFac, int numberPhraseConfidenceLevels, int phraseHistoW, int phraseHistoH)
        {
            this.confidenceUpdateValue = confidenceUpdateValue;
            this.thresholdFac = thresholdFac;
            this.numberPhraseConfidenceLevels = numberPhraseConfidenceLevels;
            this.phraseHistoW = phraseHistoW;
            this.phraseHistoH = phraseHistoH;
        }

        /// <summary>
        /// The cell of a keyword at a position; the position is kept as given, indexUsed tells
        /// whether it lies in the histogram.
        /// </summary>
        public HistoIndex getHistoIndex(string content, int xInd, decimal yInd, ITrace trace)
        {
            return new HistoIndex(xInd, yInd, content);
        }

        public bool indexUsed(HistoIndex index)
        {
            return !string.IsNullOrEmpty(index.content)
                && Math.Abs(index.xInd) <= phraseHistoW / 2
                && Math.Abs(index.yInd) <= phraseHistoH / 2;
        }

        public bool isFrequent(HistoIndex index)
        {
            HistoValue value;
            return hist.TryGetValue(index, out value) && value.Total > 0
                && value.Total >= thresholdFac * Math.Max(1, NofAnalyzedPages);
        }

        public bool isPosHint(HistoIndex index)
        {
            return isFrequent(index) && hist[index].perc > 50;
        }

        public bool isNegHint(HistoIndex index)
        {
            return isFrequent(index) && hist[index].perc < 50;
        }

        public bool isHint(HistoIndex index)
        {
            return isPosHint(index) || isNegHint(index);
        }

        public void AddPhraseEntry(HistoIndex index, ITrace trace)
        {
            getValue(index).posCnt += confidenceUpdateValue;
            trace.WriteFinest(string.Format("positive entry '{0}' at {1},{2}", index.content, index.xInd, index.yInd));
        }

        public void AddExclEntry(HistoIndex index, ITrace trace)
        {
            getValue(index).negCnt += confidenceUpdateValue;
            trace.WriteFinest(string.Format("negative entry '{0}' at {1},{2}", index.content, index.xInd, index.yInd));
        }

        public decimal getHistoPosCount(HistoIndex index)
        {
            HistoValue value;
            return hist.TryGetValue(index, out value) ? value.posCnt : 0;
        }

        public decimal getHistoNegCount(HistoIndex index)
        {
            HistoValue value;
            return hist.TryGetValue(index, out value) ? value.negCnt : 0;
        }

        private HistoValue getValue(HistoIndex index)
        {
            HistoValue value;
            if (!hist.TryGetValue(index, out value))
            {
                value = new HistoValue();
                hist.Add(index, value);
            }
            return value;
        }

        /// <summary>
        /// Serialises the histogram; while the text is longer than maxSize, the rarest half of the
        /// cells is dropped.
        /// </summary>
        public string limitSize(int maxSize, string fieldName, bool templateSpecific, ITrace trace)
        {
            TemplateSpecific = templateSpecific;
            string xml = ToXmlString();
            while (xml.Length > maxSize && hist.Count > 0)
            {
                int drop = Math.Max(1, hist.Count / 2);
                trace.WriteInfo(string.Format("histogram of field {0} has {1} characters, dropping {2} of {3} entries", fieldName, xml.Length, drop, hist.Count));
                foreach (HistoIndex index in hist.OrderBy(e => e.Value.Total).Take(drop).Select(e => e.Key).ToList())
                {
                    hist.Remove(index);
                }
                xml = ToXmlString();
            }
            return xml;
        }

        public string ToXmlString()
        {
            XElement root = new XElement("Histo2Dim",
                new XAttribute("confidenceUpdateValue", confidenceUpdateValue.ToString(CultureInfo.InvariantCulture)),
                new XAttribute("thresholdFac", thresholdFac.ToString(CultureInfo.InvariantCulture)),
                new XAttribute("levels", numberPhraseConfidenceLevels),
                new XAttribute("w", phraseHistoW),
                new XAttribute("h", phraseHistoH),
                new XAttribute("templateSpecific", TemplateSpecific),
                new XAttribute("pages", NofAnalyzedPages));
            foreach (KeyValuePair<HistoIndex, HistoValue> entry in hist)
            {
                root.Add(new XElement("e",
                    new XAttribute("c", entry.Key.content),
                    new XAttribute("x", entry.Key.xInd),
                    new XAttribute("y", entry.Key.yInd.ToString(CultureInfo.InvariantCulture)),
                    new XAttribute("p", entry.Value.posCnt.ToString(CultureInfo.InvariantCulture)),
                    new XAttribute("n", entry.Value.negCnt.ToString(CultureInfo.InvariantCulture))));
            }
            return root.ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>
        /// The histogram stored by limitSize; null when nothing is stored.
        /// </summary>
        public static Histo2Dim FromXmlString(string xml)
        {
            if (string.IsNullOrEmpty(xml))
            {
                return null;
            }
            XElement root = XElement.Parse(xml);
            Func<string, decimal> dec = name => decimal.Parse((string)root.Attribute(name), CultureInfo.InvariantCulture);
            Histo2Dim histo = new Histo2Dim(dec("confidenceUpdateValue"), dec("thresholdFac"), (int)root.Attribute("levels"), (int)root.Attribute("w"), (int)root.Attribute("h"))
            {
                TemplateSpecific = (bool)root.Attribute("templateSpecific"),
                NofAnalyzedPages = (int)root.Attribute("pages"),
            };
            foreach (XElement e in root.Elements("e"))
            {
                HistoIndex index = new HistoIndex((int)e.Attribute("x"), decimal.Parse((string)e.Attribute("y"), CultureInfo.InvariantCulture), (string)e.Attribute("c"));
                histo.hist[index] = new HistoValue
                {
                    posCnt = decimal.Parse((string)e.Attribute("p"), CultureInfo.InvariantCulture),
                    negCnt = decimal.Parse((string)e.Attribute("n"), CultureInfo.InvariantCulture),
                };
            }
            return histo;
        }
    }
}
