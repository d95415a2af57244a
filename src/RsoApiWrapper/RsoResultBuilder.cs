using System;
using RecoStar;
using RecoStar.Result.Parser;

namespace RsoApiWrapper {
    /// <summary>
    /// this class is responsible to manage mapping from Recostar Result
    /// Format (RSO resultformat) to wrapper specific data container
    /// </summary>
    public class RsoResultBuilder : RecostarResultParser {

        /// <summary>
        /// revert writing of text direction (xxx yyy) from rr (xxx yyy RTL -> zzz vvv  LTR)
        /// </summary>
        public bool revertDocumentOffsets;

        /// <summary>
        /// initialize a few members.
        /// </summary>
        public void Init(bool revertDocumentOffsets) {
            // Defaults used until a document is loaded: 300 in both directions and a zero offset.
            resolY = 300;
            resolX = 300;
            offsetY = 0;
            offsetX = 0;
            this.revertDocumentOffsets = revertDocumentOffsets;
        }

        /// <summary>
        /// helper method to convert WordType
        /// </summary>
        protected static WordType ToWordType(WordParser.EWordType eWordType) {
            WordType wordType = WordType.UNKNOWN_WORD;
            // Maps by raw numeric value on both sides, so renumbering either enum silently changes
            // the mapping; unlisted values become UNKNOWN_WORD.
            switch ((int)eWordType) {
                case 10: wordType = (WordType)3; break;
                case 22: wordType = (WordType)1; break;
                case 23: wordType = (WordType)2; break;
                case 30: wordType = (WordType)5; break;
                case 31: wordType = (WordType)6; break;
                case 32: wordType = (WordType)8; break;
                case 33: wordType = (WordType)7; break;
                case 34: wordType = (WordType)4; break;
                default: wordType = WordType.UNKNOWN_WORD; break;
            }
            return wordType;
        }

        /// <summary>
        /// helper method to convert barCodeType
        /// </summary>
        protected static BarCodeType ToBarCodeType(BarCodeParser.EBarCodeType eBarCodeType) {
            Array eBarCodeTypeArray = Enum.GetValues(typeof(BarCodeParser.EBarCodeType));
            int len = eBarCodeTypeArray.GetLength(0);
            BarCodeType barCodeType = BarCodeType.UNKNOWN;
            // The result is the position of the value in the declared order of EBarCodeType, not
            // its numeric value, so both enums must list their types in the same order.
            for (int typeIdx = 0; typeIdx < len; ++typeIdx) {
                if ((BarCodeParser.EBarCodeType)eBarCodeTypeArray.GetValue(typeIdx)
                        == eBarCodeType) {
                    // A value not found in the enum leaves UNKNOWN.
                    barCodeType = (BarCodeType)typeIdx;
                    break;
                }
            }
            return barCodeType;
        }


    }


    /// <summary>
    /// Start index and count of a span; neither is checked against any bounds.
    /// </summary>
    public class Range {
        int m_startIdx, m_Count;

        public virtual int StartIdx
{
            get { return m_startIdx; }
            set { m_startIdx = value; }
        }

        public virtual int Count
{
            get { return m_Count; }
            set { m_Count = value; }
        }

        public Range(int idx, int count) {
            m_startIdx = idx;
            m_Count = count;
        }
    }
}
