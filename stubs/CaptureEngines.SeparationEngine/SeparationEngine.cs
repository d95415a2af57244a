// Stand-in for the recognition engines' document-separation engine (not served by any registry).
// A page is described by where its words stand: the page (its image box, or else the extent of its
// words) is cut into a grid of blocks, and a block counts when a word's centre lies in it. Training
// learns, for each block, how often it holds words on the first page of a document and on the pages
// that follow one (a byte each, 0 to 255); the model is the grid of first pages, then the grid of
// following pages, then the grid's block counts across and down. Separation starts a new document on
// a page whose blocks are nearer the first pages' grid than the following pages'; the first page
// always starts document 1. The result is a document number a page, one digit each ("1122").
using System;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace CaptureEngines.SeparationEngine
{
    public class SeparationTrainingController
    {
        public const int XBlocks = 4, YBlocks = 6;

        /// <param name="documentNumbers">The document number of each page.</param>
        public byte[] OptimizeTraining(XmlDocument[] pages, int[] documentNumbers)
        {
            if (pages.Length != documentNumbers.Length)
                throw new ArgumentException("One document number a page is needed: " + pages.Length + " pages, " + documentNumbers.Length + " numbers.");
            int blocks = XBlocks * YBlocks;
            double[] first = new double[blocks], following = new double[blocks];
            int firstCount = 0, followingCount = 0;
            for (int i = 0; i < pages.Length; i++)
            {
                bool[] grid = Separator.Grid(pages[i], XBlocks, YBlocks);
                bool starts = i == 0 || documentNumbers[i] != documentNumbers[i - 1];
                double[] sums = starts ? first : following;
                for (int b = 0; b < blocks; b++)
                    if (grid[b]) sums[b]++;
                if (starts) firstCount++; else followingCount++;
            }
            byte[] model = new byte[2 * blocks + 2];
            for (int b = 0; b < blocks; b++)
            {
                model[b] = Share(first[b], firstCount);
                model[blocks + b] = Share(following[b], followingCount);
            }
            model[2 * blocks] = XBlocks;
            model[2 * blocks + 1] = YBlocks;
            return model;
        }

        private static byte Share(double count, int pages)
        {
            return pages == 0 ? (byte)0 : (byte)Math.Round(255 * count / pages);
        }
    }

    public class Separator
    {
        private readonly int xBlocks, yBlocks;

        public Separator(int xBlockNumber, int yBlockNumber)
        {
            xBlocks = xBlockNumber;
            yBlocks = yBlockNumber;
        }

        /// <param name="binnedIndexedData">The grids of first and of following pages.</param>
        public string Separate(XmlDocument[] pages, byte[] binnedIndexedData)
        {
            int blocks = xBlocks * yBlocks, document = 0;
            var numbers = new System.Text.StringBuilder();
            for (int i = 0; i < pages.Length; i++)
            {
                bool[] grid = Grid(pages[i], xBlocks, yBlocks);
                double toFirst = 0, toFollowing = 0;
                for (int b = 0; b < blocks; b++)
                {
                    double ink = grid[b] ? 255 : 0;
                    toFirst += Math.Abs(ink - binnedIndexedData[b]);
                    toFollowing += Math.Abs(ink - binnedIndexedData[blocks + b]);
                }
                if (i == 0 || toFirst < toFollowing)
                    document++;
                numbers.Append(document % 10);
            }
            return numbers.ToString();
        }

        internal static bool[] Grid(XmlDocument page, int xBlocks, int yBlocks)
        {
            float[][] words = page.SelectNodes("//characterdetails/line/geoword/box").Cast<XmlNode>().Select(Box).ToArray();
            XmlNode imageBox = page.SelectSingleNode("//image/box");
            float[] extent = imageBox != null ? Box(imageBox)
                : new float[] { 0, 0, words.Select(w => w[0] + w[2]).DefaultIfEmpty(1).Max(), words.Select(w => w[1] + w[3]).DefaultIfEmpty(1).Max() };
            bool[] grid = new bool[xBlocks * yBlocks];
            foreach (float[] w in words)
            {
                int x = (int)((w[0] + w[2] / 2 - extent[0]) * xBlocks / Math.Max(extent[2], 1));
                int y = (int)((w[1] + w[3] / 2 - extent[1]) * yBlocks / Math.Max(extent[3], 1));
                if (x >= 0 && x < xBlocks && y >= 0 && y < yBlocks)
                    grid[y * xBlocks + x] = true;
            }
            return grid;
        }

        private static float[] Box(XmlNode box)
        {
            return box.InnerText.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
        }
    }
}
