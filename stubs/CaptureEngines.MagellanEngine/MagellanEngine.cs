// Stand-in for the recognition engines' text-analytics engine (not served by any registry): the
// sentiment, named-entity and summary analyses that the Bob functions call, on the plain text they
// hand in. Sentiment counts the words of a small opinion lexicon (English and German); the share of
// opinion words among all words tells subjective from objective text. Named entities are found by
// their written form: e-mail addresses, URLs, IP addresses, file names, Twitter handles, dates,
// currencies, organisation names ending in a legal form and person names after a title; the
// cartridges that need the engine's gazetteers (geopolitical and geophysical names, trademarks)
// find nothing here. A summary takes the sentences (or lines) whose words of more than three
// letters are on average the most frequent in the text, as many as asked (a number or a percentage of the sentences), in their order in the text; the
// knowledge base only names the engine's vocabulary and changes nothing here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace CaptureEngines.MagellanEngine
{
    public class MagellanEngine
    {
        private static readonly HashSet<string> Positive = new HashSet<string>(("good great excellent fine happy pleased satisfied glad love like best "
            + "perfect wonderful nice thank thanks helpful fast friendly recommend gut sehr zufrieden danke freundlich schnell toll hervorragend").Split(' '));
        private static readonly HashSet<string> Negative = new HashSet<string>(("bad poor terrible awful angry disappointed unhappy hate dislike worst "
            + "broken late slow complaint damaged wrong problem unacceptable schlecht kaputt verspätet beschwerde falsch enttäuscht ärgerlich mangelhaft").Split(' '));

        private static readonly Dictionary<string, Regex> Cartridges = new Dictionary<string, Regex>
        {
            { "Email", new Regex(@"[\w.+-]+@[\w-]+(\.[\w-]+)+") },
            { "URL", new Regex(@"\b(https?://|www\.)[^\s]+[^\s.,;]") },
            { "IP", new Regex(@"\b\d{1,3}(\.\d{1,3}){3}\b") },
            { "Filename", new Regex(@"\b[\w-]+\.(pdf|docx?|xlsx?|txt|csv|xml|tiff?|jpe?g|png|zip)\b", RegexOptions.IgnoreCase) },
            { "Twitter", new Regex(@"(?<![\w.@])@\w{1,15}\b(?!\.\w)") },
            { "DT", new Regex(@"\b(\d{4}-\d{2}-\d{2}|\d{1,2}[./]\d{1,2}[./]\d{2,4}|\d{1,2}\.? (January|February|March|April|May|June|July|August|September|October|November|December|Januar|Februar|März|Mai|Juni|Juli|Oktober|Dezember) \d{4})\b") },
            { "CU", new Regex(@"\b(EUR|USD|GBP|CHF|JPY|CNY|SEK|NOK|DKK|PLN|CZK|CAD|AUD|euros?|dollars?|pounds?)\b|[€$£¥]") },
            { "ON", new Regex(@"\b([A-Z][\w&-]*\s+){1,4}(GmbH|AG|KG|Inc\.|Ltd\.|Limited|LLC|Corp\.|Corporation|plc|S\.A\.)(?!\w)") },
            { "PN", new Regex(@"\b(?:Mr|Mrs|Ms|Dr|Prof|Herr|Frau)\.?\s+(?<name>[A-Z][a-zäöüß]+(\s+[A-Z][a-zäöüß]+)?)") },
        };

        public SentimentResultParser.SentimentResult PerformSentimentAnalysis(string text, string language)
        {
            string[] words = Words(text);
            int positive = words.Count(Positive.Contains), negative = words.Count(Negative.Contains);
            string type = positive > negative ? "positive" : negative > positive ? "negative" : "neutral";
            // one opinion word in twenty makes a text subjective
            bool subjective = words.Length > 0 && (positive + negative) * 20 >= words.Length;
            return new SentimentResultParser.SentimentResult
            {
                DocumentResult = new SentimentResultParser.SentimentValue
                {
                    TypeValue = type,
                    Subjectivity = subjective ? "subjective" : "objective"
                }
            };
        }

        public NERResultParser.NERResult PerformNER(string text, string[] cartridges, string language)
        {
            var terms = new List<Tuple<int, NERResultParser.ExtractedTerm>>();
            foreach (string cartridge in cartridges.Distinct())
            {
                Regex pattern;
                if (!Cartridges.TryGetValue(cartridge, out pattern))
                    continue;
                foreach (Match match in pattern.Matches(text ?? ""))
                {
                    Group name = match.Groups["name"];
                    terms.Add(Tuple.Create(match.Index, new NERResultParser.ExtractedTerm
                    {
                        CartridgeID = cartridge,
                        MainTerm = name.Success ? name.Value : match.Value.Trim()
                    }));
                }
            }
            return new NERResultParser.NERResult { ExtractedTerms = terms.OrderBy(t => t.Item1).Select(t => t.Item2).ToArray() };
        }

        public SummaryResultParser.SummaryResult PerformSummary(string text, string knowledgeBase, string numberOfSentences, string percentage, string language)
        {
            string[] sentences = Regex.Split((text ?? "").Trim(), @"(?<=[.!?])\s+|\n").Where(s => s.Length > 0).ToArray();
            var frequency = ContentWords(text).GroupBy(w => w).ToDictionary(g => g.Key, g => g.Count());
            int count, share;
            if (!int.TryParse(numberOfSentences, NumberStyles.Integer, CultureInfo.InvariantCulture, out count) || count <= 0)
                count = int.TryParse(percentage, NumberStyles.Integer, CultureInfo.InvariantCulture, out share) && share > 0
                    ? (int)Math.Ceiling(sentences.Length * share / 100.0) : 3;
            IEnumerable<int> chosen = sentences
                .Select((s, i) => new { i, words = ContentWords(s) })
                .OrderByDescending(s => s.words.Length == 0 ? 0 : s.words.Sum(w => frequency.TryGetValue(w, out int f) ? f : 0) / (double)s.words.Length)
                .Take(count).Select(s => s.i).OrderBy(i => i);
            return new SummaryResultParser.SummaryResult { Summary = string.Join(" ", chosen.Select(i => sentences[i])) };
        }

        /// <summary>The words of more than three letters, which carry a text's content.</summary>
        private static string[] ContentWords(string text)
        {
            return Words(text).Where(w => w.Length > 3).ToArray();
        }

        private static string[] Words(string text)
        {
            return Regex.Matches((text ?? "").ToLowerInvariant(), @"\w+").Cast<Match>().Select(m => m.Value).ToArray();
        }
    }

    public static class SentimentResultParser
    {
        public class SentimentValue
        {
            /// <summary>positive, negative or neutral.</summary>
            public string TypeValue { get; set; }
            /// <summary>subjective or objective.</summary>
            public string Subjectivity { get; set; }
        }

        public class SentimentResult
        {
            public SentimentValue DocumentResult { get; set; }
        }
    }

    public static class NERResultParser
    {
        public class ExtractedTerm
        {
            public string MainTerm { get; set; }
            public string CartridgeID { get; set; }
        }

        public class NERResult
        {
            public ExtractedTerm[] ExtractedTerms { get; set; }
        }
    }

    public static class SummaryResultParser
    {
        public class SummaryResult
        {
            public string Summary { get; set; }
        }
    }
}
