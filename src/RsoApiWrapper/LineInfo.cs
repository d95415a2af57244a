/*
 * Holds per-line bookkeeping for recognition results. AnalyzeLineTree fills a LineInfo by walking
 * a line's segments and words in order. It numbers characters consecutively across the whole line,
 * gives each word a WordInfo carrying its segment's thickness, and maps every character index to
 * that WordInfo. CharInfo pairs a character with a line index.
 */
using System.Collections.Generic;

using RecoStar.Result.Parser;

namespace RsoApiWrapper {
    class CharInfo {
        private CharacterParser m_CharObj;
        private int m_geoLineIdx;

        public CharInfo(CharacterParser charObj, int geoLineIdx) {
            m_CharObj = charObj;
            m_geoLineIdx = geoLineIdx;
        }

        public CharacterParser CharObject {
            get { return m_CharObj; }
            set { m_CharObj = value; }
        }

        public int GeoLineIdx {
            get { return m_geoLineIdx;}
            set { m_geoLineIdx = value; }
        }
    }

    class WordInfo {

        private int m_thickness;
        private WordParser m_wordObj;
        private int m_logWordId, m_geoWordId;
        private List<int> m_charIndizesGeoOrder;

        /// <summary>
        /// WordInfo is a wrapper class to WordParser object with 
        /// two ids: geoWordId and logWordId. Plus a vector of ints to save
        /// the correct GEO order of the characters.
        /// </summary>
        public WordInfo(WordParser actWord) {
            // Starts empty; AnalyzeLineTree appends one line-wide index per character of the word.
            m_charIndizesGeoOrder = new List<int>();
            m_thickness = 0;
            m_wordObj = (WordParser)actWord.Clone();
            m_logWordId = 0;
            m_geoWordId = 0;
        }

        public int Thickness {
            get { return m_thickness; }
            set { m_thickness = value; }
        }

        public WordParser WordObj {
            get { return m_wordObj;}
            set { m_wordObj = value;}
        }

        public int LogWordId {
            get { return m_logWordId; }
            set { m_logWordId = value; }
        }

        public int GeoWordId {
            get { return m_geoWordId; }
            set { m_geoWordId = value; }
        }

        /// <summary>
        /// Read-only reference that callers append to; indexes run consecutively, e.g. after a
        /// three-letter first word the second word holds 3, 4, 5.
        /// </summary>
        public List<int> CharIndizesGeoOrder {
            get { return m_charIndizesGeoOrder; }
        }
    }

    class LineInfo {

        ///<summary>
        /// This Dictionary is used to map character indexes to their word
        ///</summary>
        private Dictionary<int, WordInfo> m_charIdxWordInfoDict;

        private List<WordInfo> m_wordsInfosGeoOrder;

        public LineInfo(int capacity) {
            // Capacity is the line's character count, since each character index receives exactly
            // one entry.
            m_charIdxWordInfoDict = new Dictionary<int, WordInfo>(capacity);
            m_wordsInfosGeoOrder = new List<WordInfo>();
        }

        /// <summary>
        /// Entries are inserted with Add, so a repeated character index would throw an
        /// ArgumentException.
        /// </summary>
        public Dictionary<int, WordInfo> CharWordInfoDict {
            get { return m_charIdxWordInfoDict; }
            set { m_charIdxWordInfoDict = value; }
        }

        /// <summary>
        /// Returns false with a null wordInfo for an index that has no entry, such as one past the
        /// line's last character, instead of throwing as the indexer would.
        /// </summary>
        public bool GetWordInfo(int charIdxInLine, out WordInfo wordInfo) {
            if (m_charIdxWordInfoDict.ContainsKey(charIdxInLine)) {
                wordInfo = m_charIdxWordInfoDict[charIdxInLine];
                return true;
            }
            wordInfo = null;
            return false;
        }
        
        public virtual List<WordInfo> WordsInfosGeoOrder {
            get { return m_wordsInfosGeoOrder; }
        }
    }
}
