using System;
using System.Collections.Generic;
using System.Drawing;

using RecoStar.Result.Parser;
using RecoStar;

namespace RsoApiWrapper {
    /// <summary>
    /// writes all needed data from RecoStar Result file to inner target format
    /// </summary>
    public partial class DasiWriter : RecostarResultParser {
        DasiWriterMode dasiWriterMode;
        unsafe void* bdStreamBegin;

        /// <summary>
        /// should I revert the document offsets or not?
        /// </summary>
        private bool checkForDirectionRTL(List<TextLineParser> lineList) {
            // One right-to-left line is enough to treat the whole list as right-to-left.
            foreach (TextLineParser line in lineList) {
                if (line.TextDirection == TextLineParser.ETextDirection.RightLeft) {
                    return true;
                }
            }
            return false;
        }

        private LineInfo AnalyzeLineTree(TextLineParser line) {
            WordInfo wordInfo;
            int charIdx = 0;
            int wordIdx = 0;
            // Sized for the line's character count, since every character gets one dictionary
            // entry.
            LineInfo returnLineInfo = new LineInfo(line.Characters.Count);
            // create dictionary: charidx -> wordinfo
            charIdx = 0;
            // Character indexes run across all segments of the line in geometric order, so the
            // first word of the second segment continues where the first segment stopped.
            foreach (TextLineSegmentParser lineSeg in line.TextLineSegments) {
                foreach (WordParser actWord in lineSeg.Words) {
                    wordInfo = new WordInfo(actWord);
                    wordInfo.Thickness = lineSeg.Thickness;
                    // Each word claims as many consecutive indexes as it has characters; e.g.
                    // words of 3 and 2 characters get 0-2 and 3-4.
                    for (int i = 0; i < actWord.Characters.Count; ++i) {
                        wordInfo.CharIndizesGeoOrder.Add(charIdx);
                        // Add throws on a duplicate index, which cannot happen while charIdx only
                        // increases.
                        returnLineInfo.CharWordInfoDict.Add(charIdx, wordInfo);
                        ++charIdx;
                    }
                    returnLineInfo.WordsInfosGeoOrder.Add(wordInfo);
                    ++wordIdx;
                }
            }
            return returnLineInfo;
        }

        private void SortLinesInLogicalOrder(List<TextLineParser> linesInLine) {
            // A single line needs no reordering.
            if (linesInLine.Count > 1) {
                foreach (TextLineParser line in linesInLine) {
                    if (line.TextDirection == TextLineParser.ETextDirection.RightLeft) {
                        // Reverses the whole list in place once if any line is right-to-left,
                        // turning geometric order into reading order; reversing again for a second
                        // such line would undo it.
                        linesInLine.Reverse();
                        break;
                    }
                }
            }
        }

         /// <summary>
        /// sums up the character confidences of the word
        /// </summary>
        /// <returns>returns calculated word confidence</returns>
        private uint CalcDasiWordConfidence(WordInfo actWordInfo) {
            // A plain sum, not an average, so longer words get higher values; uint wraps on
            // overflow.
            uint confidence = 0;
            foreach (CharacterParser cP in actWordInfo.WordObj.Characters) {
                confidence += cP.Confidence;
            }
            return confidence;
        }

        ///<summary>
        ///converts RStar-Word-Type to Dasi-Word-Type
        ///</summary>
        ///<returns>tWordType</returns>
        private int ConvertWordType2Dasi(WordParser.EWordType rStarWordType) {
            int wordType = (int)SegWordType.S_UNKNOWNWORD;

            // Matches on raw numeric values; values not listed fall through to S_UNKNOWNWORD.
            switch ((int)rStarWordType) {
                case -1:
                case 12:
                    wordType = (int)SegWordType.S_UNKNOWNWORD;
                    break;
                case 1:
                    wordType = (int)SegWordType.S_OTHERWORD;
                    break;
                case 2:
                    wordType = (int)SegWordType.S_TEXTWORD;
                    break;                
                case 3:
                case 4:
                    wordType = (int)SegWordType.S_NUMERICWORD;
                    break;                             
                case 9:
                    wordType = (int)SegWordType.S_DATEWORD;
                    break;
                case 10:
                case 20:
                case 21:
                    wordType = (int)SegWordType.S_TIMEWORD;
                    break;                               
                case 11:
                case 22:
                case 23:
                    wordType = (int)SegWordType.S_GRAPHICWORD;
                    break;
            }
            return wordType;
        }
        

        ///<summary>
        /// Fills the geometrie structure with the provided data. 
        /// The RsoGeoAtt member must be provided by the caller.
        /// The coordinate system position is '0,0' for the
        /// top left corner.
        ///</summary>
        unsafe private GEO_ATT* GeometryToGeoAtt(GEO_ATT *p, Geometry geom, ResultConversionParameters* @params) {
            // Only the bounding rectangle of the geometry is passed on, so any skew is lost.
            PixRectToGeoAtt(p, geom.ToRectangle(), @params);
            return p;
        }

        ///<summary>
        /// Fills the RecoStar line data workset with the provided data.
        ///</summary>
        unsafe private void FillLineDataGeo(RS_LINE_DATA *rsLineData, Geometry geom) {
            *(Point*)((byte*)rsLineData+8) = geom.Position;
            *(Point*)((byte*)rsLineData+16) = geom.Horizontal;
            *(Point*)((byte*)rsLineData+24) = geom.Vertical;
        }
    }
}
