/*
 * Holds one recognized character as a one-character string, together with its zone rectangle and
 * an OCR quality value, and classifies the characters that separate words.
 */
using System.Xml.Serialization;
using ZENRATOR.IntelligentNormalization;

namespace ZENRATOR.Table {
    /// <summary>
    /// Provides a container for zone and recognized value of a single character.
    /// </summary>
    public class Character {
        #region Constructors
        /// <summary>
        /// Creates a character data instance.
        /// </summary>
        /// <param name="value">a recognized character</param>
        /// <param name="ocrQuality">OCR quality for this character (-1 meaning there is none)</param>
        /// <param name="zone">zone of this character</param>
        public Character(char value, int ocrQuality, Rectangle zone) {
            OcrQuality = ocrQuality;
            Value = value.ToString();
            Zone = zone;
        }
        #endregion
        #region Static methods
        public static Character Construct(string value, Rectangle zone) {
            // Uses only the first character of value, so an empty string throws
            // IndexOutOfRangeException; quality is set to -1, meaning none.
            return new Character(value[0], -1, zone);
        }
        #endregion
        #region Properties
        public int OcrQuality { get; private set; }
        public string Value { get; private set; }
        public Rectangle Zone { get; private set; }
        #endregion
        #region Public static methods
        public static bool IsSeparatorSymbol(char c) {
            // Only space, tab and newline count, so a carriage return or other whitespace is
            // treated as part of a word; ColumnModel's counting and stripping helpers rely on
            // exactly this set.
            return c == ' ' || c == '\t' || c == '\n';
        }
        #endregion
        #region Public methods
        /// <summary>
        /// Returns the string representation of character value.
        /// </summary>
        public override string ToString() {
            return Value;
        }
        #endregion
    }
}
