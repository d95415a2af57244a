// Stand-in for the knowledge service's strong-indicator extractor (not served by any registry): the
// setup names indicators, each a regular expression, optionally for one doctype; an indicator is
// looked for only when its doctype is among the given doctypes (or it names none), and each match in
// the document's plain text is given with the doctype's confidence (100 without a doctype).
using System.Linq;
using System.Text.RegularExpressions;

namespace IntelligentFiling.KnowledgeService
{
    public class Indicator
    {
        public string Name;
        public string Doctype;
        public string Pattern;
    }

    public class ExtractorSetup
    {
        public Indicator[] Indicators;
    }

    public class StrongIndicator
    {
        public string Name;
        public string Doctype;
        public string Value;
        public int Confidence;
    }

    public class StrongIndicatorExtractor
    {
        private ExtractorSetup setup = new ExtractorSetup();

        public void Configure(ExtractorSetup setup)
        {
            this.setup = setup;
        }

        public StrongIndicator[] Extract(string text, DoctypeInfo[] doctypes)
        {
            return (setup.Indicators ?? new Indicator[0])
                .Select(i => new { i, doctype = (doctypes ?? new DoctypeInfo[0]).FirstOrDefault(d => d.Doctype == i.Doctype) })
                .Where(x => string.IsNullOrEmpty(x.i.Doctype) || x.doctype != null)
                .SelectMany(x => Regex.Matches(text ?? "", x.i.Pattern).Cast<Match>().Select(m => new StrongIndicator
                {
                    Name = x.i.Name,
                    Doctype = x.i.Doctype,
                    Value = m.Value,
                    Confidence = x.doctype != null ? x.doctype.Confidence : 100
                }))
                .ToArray();
        }
    }
}
