/*
 * Pairs each sample key word with every place the same word value occurs in the runtime OCR text
 * and exposes the offset between them. X, Y and PageIndex are computed from the stored locations
 * on each read, as runtime top-left minus sample top-left.
 */
using DrabeTix.Art.Kernel;
using DrabeTix.Diagnostics.Tracing;
using System;
using System.Collections.Generic;

namespace DrabeTix.Art.Engine.Extension
{
    class Translation
    {
        public KeyCandidate SampleKeyCandidate { get; set; }
        public WordLocation WordLocation { get; set; }
        public Location RuntimeWordLocation { get; set; }
        public int X
        {
            get
            {
                return RuntimeWordLocation.Zone.Left - SampleKeyCandidate.Word.Location.Zone.Left;
            }
        }
        public int Y
        {
            get
            {
                return RuntimeWordLocation.Zone.Top - SampleKeyCandidate.Word.Location.Zone.Top;
            }
        }

        public int PageIndex
        {
            get
            {
                return RuntimeWordLocation.PageIndex;
            }

        }

        public override string ToString()
        {
            return string.Format("{0} {1} : X {2} Y {3} Page {4}", SampleKeyCandidate, WordLocation, X, Y, PageIndex);
        }

        /// <summary>
        /// wordLocations must be sorted by WordLocation.CompareTo, as LoadLocations builds it, or
        /// BinarySearch can miss entries. A key word found at 3 runtime places yields 3
        /// translations; a word absent from the list yields none.
        /// </summary>
        internal static List<Translation> GetAllTranslations(List<KeyCandidate> keyCandidates, List<WordLocation> wordLocations)
        {
            var result = new List<Translation>();
            for (int i = 0; i < keyCandidates.Count; i++)
            {
                // try to find the word of the keyCandidate in the wordLocation list
                int index = wordLocations.BinarySearch(new WordLocation { WordValue = keyCandidates[i].Word.WordValue });
                if (index >= 0)
                {
                    foreach (var wordLocation in wordLocations[index].Locations)
                    {
                        result.Add(new Translation { SampleKeyCandidate = keyCandidates[i], WordLocation = wordLocations[index], RuntimeWordLocation = wordLocation });
                    }
                }
                // else the word doe not exist in the new document
            }
            return result;
        }
    }

}
