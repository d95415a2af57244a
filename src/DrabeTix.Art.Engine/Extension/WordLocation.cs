/*
 * Indexes the words of an OCR text by value: a list kept sorted by WordValue in which each
 * distinct value appears once with all of its locations.
 */
using DrabeTix.Art.Kernel;
using System.Collections.Generic;

namespace DrabeTix.Art.Engine.Extension
{
    class WordLocation : System.IComparable<WordLocation>
    {

        public string WordValue { get; set; }
        public List<Location> Locations { get; set; }
        public override string ToString()
        {
            return string.Format("{0} locations {1}", WordValue, Locations.Count);
        }

        internal static List<WordLocation> LoadLocations(OcrText ocrText)
        {
            List<OcrWord> words = ocrText.GetAllWords();
                List<WordLocation> wordLocations = new List<WordLocation>();
                foreach (var word in words)
                {
                    var wl = new WordLocation { WordValue = word.WordValue, Locations = new List<Location> { word.Location } };

                    // BinarySearch with the default comparer uses CompareTo. A hit appends the
                    // location; a miss returns the bitwise complement of the insertion point,
                    // which keeps the list sorted. Words A, B, A give [A with 2 locations, B with
                    // 1].
                    int index = wordLocations.BinarySearch(wl);

                    if (index >= 0)
                    {
                        wordLocations[index].Locations.Add(wl.Locations[0]);
                    }
                    else
                    {
                        index = ~index;
                        wordLocations.Insert(index, wl);
                    }
                }
            return wordLocations;
        }

        public int CompareTo(WordLocation other)
        {
            return this.WordValue.CompareTo(other.WordValue);
        }
    }

}
