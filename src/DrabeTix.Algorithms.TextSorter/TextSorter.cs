using System;
using System.Diagnostics;
using System.Collections.Generic;
using DrabeTix.Algorithms.MathBase;

namespace DrabeTix.Algorithms.TextSorter {
    public class TextSorter {
        private bool despecklingEnabled;
        private DocumentInformation docInfo;

        public TextSorter(DocumentInformation docInfo) {
            this.docInfo = docInfo;

            despecklingEnabled = true;
        }

        public bool DespecklingEnabled {
            get { return despecklingEnabled; }
            set { despecklingEnabled = value; }
        }

        /// <summary>
        /// Order matters: borders and inclination are needed for the page angle, boxes must be
        /// rotated before heights are measured, and the typical height is needed for stamp removal.
        /// </summary>
        public TextSegments Sort(TextSegments textSegments) {
            ComputeDocumentBorders();
            textSegments.ComputeInclination();
            ComputeAngleOfAllPages(textSegments);

            RotateAllBoxes(textSegments);
            textSegments.ComputeExtendedValues();
            docInfo.TypicalHeight = textSegments.ComputeTypicalHeight();

            if (despecklingEnabled) {
                textSegments.RemoveStampsAndBarcodes(docInfo.TypicalHeight);
                textSegments.Despeckle();
            }

            NormalizeBoxPositions(textSegments);
            TextSegments outputTextSegments = ArrangeInTextlines(textSegments);

            return outputTextSegments;
        }

        private void ComputeDocumentBorders() {
            docInfo.MaxRightBorder = docInfo.MaxBottomBorder = 0;
            foreach (PageInformation page in docInfo.Pages) {
                if (page.MaxRightPos > docInfo.MaxRightBorder)
                    docInfo.MaxRightBorder = page.MaxRightPos;
                if (page.MaxBottomPos > docInfo.MaxBottomBorder)
                    docInfo.MaxBottomBorder = page.MaxBottomPos;
            }
        }

        // Rotate and de-incline all text segments so that the baseline of the characters will be horizontal.
        private void RotateAllBoxes(TextSegments textSegments) {
            foreach (TextSegment textSegment in textSegments) {
                // Segments are rotated by the angle of their own page, taken by PageIndex.
                double pageAngle = docInfo.Pages[textSegment.Zone.PageIndex].Angle;
                // Angles up to 0.001 rad are treated as no skew and the segment is left unchanged.
                if (Math.Abs(pageAngle) > 0.001) {
                    textSegment.Rotate(-pageAngle);

                    // we also must rotate and de-incline the characters
                    double rotationAngle = Math.Atan(textSegment.Inclination);
                    // The page skew is removed from the segment's own slope as well, in angle
                    // space; for example a slope of 0.05 on a page at 0.02 rad becomes
                    // tan(atan(0.05) - 0.02), about 0.03.
                    rotationAngle -= pageAngle;
                    textSegment.Inclination = Math.Tan(rotationAngle);
                }
            }
        }

        // Compute the reclination angle of all pages
        private void ComputeAngleOfAllPages(TextSegments textSegments) {
            // sort all text segments according to the page they are located on
            TextSegments[] segsByPage = new TextSegments[docInfo.Pages.Count];
            for (int i = 0; i < docInfo.Pages.Count; i++)
                segsByPage[i] = new TextSegments();

            foreach (TextSegment segm in textSegments) {
                // Segments with an uncertain inclination are left out so they cannot sway the page
                // angle; a page left with no segments gets an angle of 0.
                if (!segm.InclinationIsUncertain)
                    segsByPage[segm.Zone.PageIndex].Add(segm);
            }

            // on every page determine the inclination
            for (int i = 0; i < docInfo.Pages.Count; i++) {
                docInfo.Pages[i].Angle = segsByPage[i].ComputeAngle();
            }
        }

        // Every page has its text block and the text block of every page starts at its left text border.
        // The horizontal shift is stored in the HorShift variable of PageInformation.
        // The left text border of an individual page is stored in the LeftTextBorder variable of PageInformation.
        // The overall width and height of the document (= maximum horizontal and vertical pos of any page) will be saved in docInfo
        private void NormalizeBoxPositions(TextSegments textSegments) {
            // At first we try to determine the left border of the text within a page.
            // This is only possible means for text segments with a certain "reliability".
            DetLeftTextBorders(textSegments);

            // Now all pages get a defined left border for the text.
            docInfo.MaxRightBorder = 0;
            docInfo.MaxBottomBorder = 0;
            foreach (PageInformation page in docInfo.Pages) {
                // Every page is shifted left by its own text border so that text blocks line up
                // across pages; there is no vertical shift.
                page.HorShift = page.LeftTextBorder;
                page.VerShift = 0;
                // The page extents are reduced by the same shift, so the document borders computed
                // below are in shifted coordinates.
                page.MaxRightPos -= page.HorShift;
                page.MaxBottomPos -= page.VerShift;

                if (page.MaxRightPos > docInfo.MaxRightBorder)
                    docInfo.MaxRightBorder = page.MaxRightPos;
                if (page.MaxBottomPos > docInfo.MaxBottomBorder)
                    docInfo.MaxBottomBorder = page.MaxBottomPos;
            }

            foreach (TextSegment textSegment in textSegments) {
                // Shift applies the page offsets set above, so it must run after the loop.
                textSegment.Zone = docInfo.Shift(textSegment.Zone);
            }
        }

        private TextSegments ArrangeInTextlines(TextSegments inputTextSegments) {
            TextSegments outputTextSegments = new TextSegments();

            int numPages = docInfo.Pages.Count;
            // With no pages or no segments an empty list is returned.
            if (numPages == 0 || inputTextSegments.Count == 0)
                return outputTextSegments;

            // At the beginning every word forms its own line.
            // The lines are arranged by page.
            TextLines[] linesByPage = new TextLines[numPages];
            foreach (TextSegment segm in inputTextSegments) {
                TextLine line = new TextLine(segm);
                int pageIndex = segm.Zone.PageIndex;
                if (linesByPage[pageIndex] == null)
                    linesByPage[pageIndex] = new TextLines();
                linesByPage[pageIndex].Add(line);
            }

            // Now we have to merge these lines and sort them further lines.
            for (int i = 0; i < numPages; i++) {
                TextLines textLines = linesByPage[i];
                if (textLines == null)
                    continue;

                // Each pass may create new merge chances, so passes repeat until a pass leaves the
                // line count unchanged.
                while (MergeTextLines(textLines)) {
                    // repeat until no more lines became merged
                }

                SortTextLines(textLines);

                // now we finally merge everything in strictly sorted textlines
                foreach (TextLine line in textLines) {
                    // Only single-segment lines are checked, so a dubious word that joined a
                    // longer line is kept.
                    if (despecklingEnabled && line.Segments.Count == 1) {
                        // a textline must not be dubious to get accepted
                        DubiousSegmentType type = DetermineDubiousType(line.Segments[0]);
                        if (type != DubiousSegmentType.None)
                            continue;
                    }

                    // Now finally sort the Textsegments in every line from left to right
                    line.Segments.Sort(TextSegment.ComparePositions);

                    foreach (TextSegment segm in line.Segments) {
                        outputTextSegments.Add(segm);
                    }
                }
            }

            return outputTextSegments;
        }

        private void DetLeftTextBorders(TextSegments textSegments) {
            // Only segments starting in the left third of the widest page are used to find a left
            // border.
            int segThreshold = docInfo.MaxRightBorder / 3;
            List<int> coords = new List<int>();
            List<int> order = new List<int>();

            int doc = 0;
            int startDoc = 0;
            for (int i = 0; i < textSegments.Count; i++) {
                TextSegment segment = textSegments[i];

                // Alle gefundenen Textsegmente auf der aktuellen Seite zusammensammeln
                if (segment.Chars.Count > 1 && segment.AverageOcr > 80 && segment.Zone.Left < segThreshold) {
                    doc = segment.Zone.PageIndex;

                    // Jetzt auswerten
                    if (doc > startDoc) {
                        docInfo.Pages[startDoc].LeftTextBorder = DetLeftTextBorderOfPage(order, coords, segThreshold);
                        coords.Clear();
                        order.Clear();
                    }

                    coords.Add(segment.Zone.Left);
                    order.Add(i);
                    startDoc = doc;
                }
            }

            if (coords.Count > 0)
                docInfo.Pages[doc].LeftTextBorder = DetLeftTextBorderOfPage(order, coords, segThreshold);

            // set pages without a left text border either to the value of its predecessor or its succesor
            for (doc = 0; doc < docInfo.Pages.Count; doc++) {
                // int.MinValue marks a page with no border found; it takes its neighbour's border,
                // or the average of both neighbours, e.g. 100 and 120 give 110.
                if (docInfo.Pages[doc].LeftTextBorder == int.MinValue) {
                    int leftTextBorder1 = int.MinValue;
                    if (doc > 0)
                        leftTextBorder1 = docInfo.Pages[doc - 1].LeftTextBorder;
                    int leftTextBorder2 = int.MinValue;
                    if (doc < docInfo.Pages.Count - 1)
                        leftTextBorder2 = docInfo.Pages[doc + 1].LeftTextBorder;

                    if (leftTextBorder1 == int.MinValue) {
                        if (leftTextBorder2 == int.MinValue)
                            docInfo.Pages[doc].LeftTextBorder = 0;
                        else
                            docInfo.Pages[doc].LeftTextBorder = leftTextBorder2;
                    } else {
                        if (leftTextBorder2 == int.MinValue)
                            docInfo.Pages[doc].LeftTextBorder = leftTextBorder1;
                        else
                            docInfo.Pages[doc].LeftTextBorder = (leftTextBorder1 + leftTextBorder2) / 2;
                    }
                }
            }

            // scan again in case one page could neither use the left nor the right neighbor document
            for (doc = 0; doc < docInfo.Pages.Count; doc++) {
                if (docInfo.Pages[doc].LeftTextBorder == int.MinValue)
                    docInfo.Pages[doc].LeftTextBorder = 0;
            }
        }

        /// <summary>
        /// Returns the mean of the topmost accumulation maximum with more than two members, or
        /// int.MinValue if no maximum has that many.
        /// </summary>
        private int DetLeftTextBorderOfPage(List<int> order, List<int> leftCoords, int maxLeft) {
            int minLeft = 0;
            AccumulationAnalysis accAnalysis = new AccumulationAnalysis();
            AccumulationAnalysisFlags flags = 0;
            int range = 30;
            AccumulationMaxima accMaxima = accAnalysis.Process(
                order, leftCoords, 3, minLeft, maxLeft, range, 1.0, flags);

            // now sort the maxima to the y values
            accMaxima.Sort(AccumulationMaximum.CompareY);

            int finalLeft = int.MinValue;

            // choose the first of them that has enough members and is on top
            for (int i = 0; i < accMaxima.Count; i++) {
                int numWordsForThisMax = accMaxima[i].Count;
                if (numWordsForThisMax > 2) {
                    finalLeft = MathFunctions.Round(accMaxima[i].Yav);
                    break;
                }
            }

            return finalLeft;
        }

        // one pass through textline
        private bool MergeTextLines(TextLines textLines) {
            int oldNumLines = textLines.Count;
            List<TextLineMergeCandidate> intentions = new List<TextLineMergeCandidate>();
            for (int i = 0; i < textLines.Count; i++) {
                TextLine textLine1 = textLines[i];
                Box box1 = textLine1.Zone;
                for (int j = i + 1; j < textLines.Count; j++) {
                    TextLine textLine2 = textLines[j];
                    Box box2 = textLine2.Zone;

                    // compare them only if they are on the same page
                    if (box1.PageIndex != box2.PageIndex)
                        continue;

                    // Determine the similarity of these Textzeilen
                    // Merging is accepted if they have a similarity of more than 62%
                    double probSameLine = GetSameLineProbability(textLine1, textLine2);
                    if (probSameLine <= Constants.LineProbThreshold)
                        continue;

                    // we found that textline1 and textline2 are likely to be in the same line
                    // But now we only merge them if there is no other textline between these lines!
                    // Iterate through all other TextLines
                    bool abort = false;
                    // A pair is rejected when a third line at nearly the same height lies
                    // horizontally between them, so words across a column gap are not joined.
                    for (int k = 0; k < textLines.Count; k++) {
                        // skip our two acting TextLines
                        if (k == i || k == j)
                            continue;

                        TextLine testLine = textLines[k];
                        Box testBox = testLine.Zone;

                        // Only consider TextLines 'testLine' of the same page
                        if (box1.PageIndex != testBox.PageIndex)
                            continue;

                        // Determine the vertical relation between TextLine1 and TextLine_k ...
                        double verticalRelation = box1.GetVerticalRelation(testBox, true);
                        if (Math.Abs(verticalRelation) > Constants.TextlineCompareParam2)
                            continue;

                        // ... between 'testLine' and 'textLine2' ...
                        double verticalRelation2 = box2.GetVerticalRelation(testBox, true);
                        if (Math.Abs(verticalRelation2) > Constants.TextlineCompareParam2)
                            continue;

                        // ... and the horizontal position of the TextLines
                        double offset1 = box1.GetHorizontalPosDiff2(testBox);
                        double offset2 = box2.GetHorizontalPosDiff2(testBox);
                        // Opposite signs mean the test box lies left of one line and right of the
                        // other, i.e. between them.
                        if ((offset1 < 0 && offset2 > 0) || (offset1 > 0 && offset2 < 0)) {
                            abort = true;
                            break;
                        }
                    }

                    // if no other TextLine is between then add the possibility of merging to the list
                    if (!abort) {
                        TextLineMergeCandidate textLineMergeCandidate = new TextLineMergeCandidate(textLine1, textLine2, probSameLine);
                        intentions.Add(textLineMergeCandidate);
                    }
                }
            }

            if (intentions.Count > 0) {
                // sort the possibilities ascending to there confidence (even if it is not necessary at the moment)
                intentions.Sort(TextLineMergeCandidate.Compare);

                // now really merge
                foreach (TextLineMergeCandidate intention in intentions) {
                    // Every candidate is merged, not only the best one per line, so one line may
                    // absorb several others in a single pass.
                    intention.Merge();
                }

                // finally remove all textlines that were absorbed from tl vector
                for (int i = 0; i < textLines.Count; i++) {
                    // Absorbed lines are removed only after all merges, so the candidate
                    // references stay valid while merging.
                    if (textLines[i].MergeValue == MergeType.WasAbsorbed) {
                        textLines.RemoveAt(i);
                        i--;
                    }
                }
            }

            return (oldNumLines != textLines.Count);
        }

        // The list of TextSegments are sorted according to the position of the reference points.
        // The comparision in always between two textlines.
        private void SortTextLines(List<TextLine> textLines) {
            // Each line gets a score of wins minus losses against every other line, which gives an
            // order even when pairwise comparisons are not transitive.
            for (int i = 0; i < textLines.Count; i++) {
                TextLine first = textLines[i];
                for (int j = i + 1; j < textLines.Count; j++) {
                    TextLine second = textLines[j];

                    if (first.PositionedBefore(second)) {
                        first.PositionIndex--;
                        second.PositionIndex++;
                    } else {
                        first.PositionIndex++;
                        second.PositionIndex--;
                    }
                }
            }

            // now sort the textlines according to their positionIndex variable
            textLines.Sort(TextLine.ComparePositionIndex);
        }

        private DubiousSegmentType DetermineDubiousType(TextSegment segm) {
            if (Math.Abs(segm.Inclination) > Constants.StampInclinationThreshold && segm.GetNumValidChars() > 5)
                return DubiousSegmentType.Stamp;

            double probSpeckle = GetSpeckleConf(segm);
            if (probSpeckle > Constants.SpeckleConfThreshold)
                return DubiousSegmentType.Speckle;

            return DubiousSegmentType.None;
        }

        private double GetSpeckleConf(TextSegment segm) {
            int validChars = segm.GetNumValidChars();

            // long segments cannot be speckles.
            if (validChars > 5)
                return 0;

            Box box = segm.Zone;
            // wir machen eine Fuzzy Bewertung zwischen 1 und 50 inklusive
            double fuzzyWidth = MathFunctions.FuzzyThresh(box.Width, FuzzyType.Small, 1, 50);
            double fuzzyHeight = MathFunctions.FuzzyThresh(box.Height, FuzzyType.Small, 1, 20);
            // Fuzzy-Bewertung zwischen 1 und 100
            double fuzzyOcr = 0;
            if (validChars == 1)
                fuzzyOcr = 1.0 - (double) segm.Chars[0].Conf / 100.0;

            double maxFuzzy = Math.Max(Math.Max(fuzzyWidth, fuzzyHeight), fuzzyOcr);
            // Distance from the right page edge as a fraction of the document width; 0.07 or more
            // counts as fully away from the border.
            double borderDist = (double) (docInfo.Pages[box.PageIndex].MaxRightPos - box.Left - box.Width) / (double) docInfo.MaxRightBorder;
            Box boxUnnorm = docInfo.UnnormalizeGeometry(box);
            // The left distance uses the unshifted box, so it is measured from the real page edge
            // rather than from the text border.
            double distOld = (double) boxUnnorm.Left / (double) docInfo.MaxRightBorder;
            double distOfBorders = Math.Min(distOld, borderDist);
            // Fuzzy-Bewertung zwischen 0 und 0.07
            double fuzzyDistOfBorders = MathFunctions.FuzzyThresh(distOfBorders,
                FuzzyType.Small, 0, Constants.SpeckleSingleSegmentThreshold);
            double form = Constants.SpeckleFormFactor;
            double borderDistFactor = Constants.SpeckleBorderFactor;
            // Weighted blend: a speck right at a border scores maxFuzzy itself; a speck well inside
            // scores maxFuzzy * 0.16 / 10.16, about 1.6% of it.
            double val = maxFuzzy * (form + borderDistFactor * fuzzyDistOfBorders) / (form + borderDistFactor);

            return val;
        }

        private double GetSameLineProbability(TextLine a, TextLine b) {
            int diffX;
            double diffAngle;
            double verticalProb;
            double numHeights;
            double maxWidth;

            if (a.NormHeight == 0 || b.NormHeight == 0)
                return 0;

            // Lines that overlap horizontally (a difference of 0) are never merged.
            diffX = Math.Abs(GetHorizontalPosDiff2(a.Zone, b.Zone));
            if (diffX == 0)
                return 0;

            diffAngle = Math.Abs(a.Inclination - b.Inclination);
            if (diffAngle > Constants.MaxTextlineInclinationDiff)
                return 0;

            verticalProb = GetSameVerticalPositionProb(a, b);
            // The vertical test is run in both directions because it is scaled by the height of
            // the first line, so it is not symmetric.
            if (verticalProb == 0)
                return 0;
            verticalProb *= GetSameVerticalPositionProb(b, a);
            if (verticalProb == 0)
                return 0;

            if (a.NormHeight < b.NormHeight)
                numHeights = (double) a.NormHeight / (double) b.NormHeight;
            else
                numHeights = (double) b.NormHeight / (double) a.NormHeight;
            // Squaring the height ratio penalises height differences: heights 20 and 25 give 0.8,
            // squared to 0.64.
            numHeights = Math.Pow(numHeights, Constants.TextlineExponent);

            // The fuzzy value falls as the horizontal gap grows, so nearer lines score higher.
            maxWidth = MathFunctions.FuzzyThresh(diffX, FuzzyType.Small, 0, docInfo.MaxRightBorder);
            maxWidth = Math.Pow(maxWidth, Constants.TextlineHorposExponent);

            // higher values are good, 1.0 is optimal
            return (verticalProb * numHeights * maxWidth);
        }

        /// <summary>
        /// Positive when a lies right of b, negative when a lies left of b, 0 when they overlap.
        /// </summary>
        private static int GetHorizontalPosDiff2(Box a, Box b) {
            int diffLeft = a.Left - b.Left - b.Width;
            if (diffLeft > 0)
                return diffLeft;

            int diffRight = b.Left - a.Left - a.Width;
            if (diffRight > 0)
                return -diffRight;

            return 0;
        }

        private static double GetSameVerticalPositionProb(TextLine a, TextLine b) {
            int numAs = a.NormHeight;
            double verticalDiff = a.Zone.GetVerticalCenter() - b.Zone.GetVerticalCenter();
            // For example, centres 10 apart with a height of 20 give a ratio of 0.5 and a
            // probability of 0.5; a gap of one height or more gives 0.
            double ratio = Math.Abs(verticalDiff) / (double) numAs;

            double maxProb = 1.0 - ratio;
            if (maxProb < 0)
                return 0;
            else
                return maxProb;
        }
    } // class TextSorter
} // namespace
