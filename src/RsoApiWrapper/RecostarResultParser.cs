using RecoStar.Result.Parser;

namespace RsoApiWrapper {
    public class RecostarResultParser {

        /// <summary>
        /// resolution in document (needed for internal coordinate calculation)
        /// </summary>
        protected int resolX, resolY;

        /// <summary>
        /// offset in document (needed for internal coordinate calculation)
        /// </summary>
        protected int offsetX, offsetY;

        /// <summary>
        /// load all needed information from the tag work item
        /// </summary>
        public DocumentParser LoadDocument(RecoStar.PTagWorkItem tagWorkItem) {
            DocumentParser doc = DocumentParser.LoadFromTagWorkItem(tagWorkItem);
            resolX = doc.Resolution.X;
            resolY = doc.Resolution.Y;

            // Only the first corner is used as the document offset; with no corners the offset
            // keeps its previous value.
            foreach (Corner c in doc.Corners) {
                offsetX = c.Position.X;
                offsetY = c.Position.Y;
                break;
            }
            return doc;
        }

        /// <summary>
        /// used to convert to internal unicode representation like in RSO.
        /// calculates '?' if character is rejected.
        /// </summary>
        public static char GetCharacterCode(CharacterParser actChar) {
            // A rejected character always yields '?' whatever its unicode value.
            if (actChar.IsReject)
                return '?';
            return actChar.UnicodeChar;
        }
    }

}
