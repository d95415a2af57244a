// Stand-in for the address recognition engine's .NET wrapper (native engine, not served by any
// registry). The application data creates one per application and disposes of it. The address
// block function has it find the addresses of a page: here by plain rules instead of the engine's
// models. A block of lines standing close under each other is an address when one of its lines
// is a postcode and place ("80331 München", "Springfield, IL 62704"); the line above it is the
// street with the house number (or a PO box), the lines above that the name, a line below it the
// country. The stand-in does not classify addresses: their category stays UNDEFINED.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using CaptureEngines.MLText;

namespace CaptureEngines.AddressRecognitionEngine
{
    public class AddressEngineCS : IDisposable
    {
        private static readonly Regex ZipAndPlace = new Regex(@"^(?:[A-Z]{1,2}-)?(\d{4,5})\s+(\p{L}[\p{L} .'-]*)$");
        private static readonly Regex UsPlace = new Regex(@"^(\p{L}[\p{L} .'-]*),?\s+([A-Z]{2})\s+(\d{5}(?:-\d{4})?)$");
        private static readonly Regex POBox = new Regex(@"^(?:P\.?\s?O\.?\s?Box|Postfach)\s+(\d[\d ]*)$", RegexOptions.IgnoreCase);
        private static readonly Regex StreetAndNumber = new Regex(@"^(\D+?)\s+(\d+\s?[a-zA-Z]?(?:[-/]\d+)?)$");
        private static readonly Regex NumberAndStreet = new Regex(@"^(\d+[a-zA-Z]?)\s+(\D+)$");
        private static readonly Regex Country = new Regex(@"^\p{L}[\p{L} ]*$");

        public string ConfigPath { get; }
        public int CacheSize { get; }
        public Action<string> Logger { get; set; }
        public bool ClassificationEnabled { get; set; }
        /// <summary>Off, the blocks are found but not parsed into their parts.</summary>
        public bool RecognitionEnabled { get; set; } = true;

        public AddressEngineCS(string configPath, int cacheSize)
        {
            ConfigPath = configPath;
            CacheSize = cacheSize;
        }

        /// <summary>The rules need no models to load.</summary>
        public void InitModels()
        {
        }

        public AddressResult[] Extract(AddressDocument document)
        {
            var results = new List<AddressResult>();
            foreach (List<TextLine> block in Blocks(document.Lines))
            {
                int place = block.FindIndex(l => ZipAndPlace.IsMatch(l.Text) || UsPlace.IsMatch(l.Text));
                if (place < 1)
                {
                    continue;
                }
                bool country = place + 1 < block.Count && Country.IsMatch(block[place + 1].Text);
                var result = new AddressResult { DocumentLines = block.Take(place + (country ? 2 : 1)).ToArray() };
                if (RecognitionEnabled)
                {
                    Parse(result, block, place, country);
                }
                results.Add(result);
            }
            Logger?.Invoke($"page {document.PageNumber}: {results.Count} address(es)");
            return results.ToArray();
        }

        private static void Parse(AddressResult result, List<TextLine> block, int place, bool country)
        {
            Match match = ZipAndPlace.Match(block[place].Text);
            if (match.Success)
            {
                result.ZipCode = match.Groups[1].Value;
                result.CityOrVillage = match.Groups[2].Value;
            }
            else
            {
                match = UsPlace.Match(block[place].Text);
                result.CityOrVillage = match.Groups[1].Value;
                result.Region = match.Groups[2].Value;
                result.ZipCode = match.Groups[3].Value;
            }
            string street = block[place - 1].Text;
            if ((match = POBox.Match(street)).Success)
            {
                result.POBox = match.Groups[1].Value;
            }
            else if ((match = StreetAndNumber.Match(street)).Success)
            {
                result.StreetAreaName = match.Groups[1].Value;
                result.Building = match.Groups[2].Value;
            }
            else if ((match = NumberAndStreet.Match(street)).Success)
            {
                result.Building = match.Groups[1].Value;
                result.StreetAreaName = match.Groups[2].Value;
            }
            if (place >= 2)
            {
                result.FullName = string.Join(" ", block.Take(place - 1).Select(l => l.Text));
            }
            if (country)
            {
                result.Country = block[place + 1].Text;
            }
        }

        /// <summary>
        /// Lines that stand under each other with less than a line's height between them and start
        /// at about the same place; blocks side by side on a page stay apart.
        /// </summary>
        private static IEnumerable<List<TextLine>> Blocks(TextLine[] lines)
        {
            var blocks = new List<List<TextLine>>();
            foreach (TextLine line in lines)
            {
                List<TextLine> block = blocks.FirstOrDefault(b =>
                {
                    RectangleF last = b[b.Count - 1].Bounds;
                    return line.Bounds.Top - last.Bottom < last.Height && Math.Abs(line.Bounds.Left - last.Left) < last.Height;
                });
                if (block == null)
                {
                    blocks.Add(block = new List<TextLine>());
                }
                block.Add(line);
            }
            return blocks;
        }

        public void Dispose()
        {
        }
    }
}
