/*
 * A list of text segments with whole-page passes that TextSorter runs in order. It computes
 * inclinations, then page angles, then extended values and a median typical height, and then
 * removes stamps, barcodes and speckles. The removal loops step the index back after RemoveAt so
 * that no segment is skipped.
 */
using System;
using System.Collections.Generic;

using DrabeTix.Algorithms.MathBase;

namespace DrabeTix.Algorithms.TextSorter {
    public class TextSegments : List<TextSegment> {
        public TextSegments() :
            base() {
        }

        /// <summary>
        /// A segment with more than five valid chars is removed if it tilts beyond 0.2, or beyond
        /// 0.1 while its height is more than 5 off typical. For example, inclination 0.15 with
        /// height 30 against a typical 20 removes it.
        /// </summary>
        public void RemoveStampsAndBarcodes(int typicalHeight) {
            for (int i = 0; i < Count; i++) {
                TextSegment segm = this[i];
                int allChars = segm.Chars.Count;
                int validChars = segm.GetNumValidChars();
                bool removeIt = false;
                if (validChars > 5 && (Math.Abs(segm.Inclination) > 0.2 ||
                    (Math.Abs(segm.Inclination) > 0.1 && Math.Abs(segm.NormHeight - typicalHeight) > 5)))
                    removeIt = true;
                else if (segm.NormHeight > 2 * typicalHeight && validChars > 10) {
                    // A segment over twice the typical height with more than ten valid chars is
                    // removed when over 90% of its chars are slim.
                    int slimChars = segm.GetNumSlimChars();
                    if ((double) slimChars / (double) validChars > 0.90)
                        removeIt = true;
                }

                if (removeIt) {
                    this.RemoveAt(i);
                    i--;
                }
            }
        }

        // Segments that have been identified as "speckle" will be removed.
        // The others will have their "speckle" chars removed.
        public void Despeckle() {
            for (int i = 0; i < Count; i++) {
                TextSegment segm = this[i];
                bool removedSpeckle = segm.Despeckle();
                if (removedSpeckle) {
                    // Only segments left with no valid chars are dropped.
                    if (segm.GetNumValidChars() == 0) {
                        RemoveAt(i);
                        i--;
                    }
                }
            }
        }

        public void ComputeInclination() {
            foreach (TextSegment segm in this) {
                segm.ComputeInclination();
            }
        }

        public void ComputeExtendedValues() {
            foreach (TextSegment segm in this) {
                segm.ComputeExtendedValues();
            }
        }


        public int ComputeTypicalHeight() {
            List<int> heights = new List<int>();
            foreach (TextSegment segm in this) {
                // Only segments with more than four valid chars and height above 18 feed the
                // median.
                if (segm.GetNumValidChars() > 4 && segm.NormHeight > 18)
                    heights.Add(segm.NormHeight);
            }
            int median = MathFunctions.GetMedian(heights);
            return median;
        }


        // computes the angle of reclination for this page
        public double ComputeAngle() {
            double angleRad = 0;
            if (Count > 0) {
                // This sorts the list itself in place. Only the first Count/2 segments feed the
                // median slope, so a single segment contributes none.
                Sort(TextSegment.CompareLength);

                List<double> values = new List<double>();
                for (int i = 0; i < Count / 2; i++) {
                    values.Add(this[i].Inclination);
                }

                double inclination = MathFunctions.GetMedian(values);
                angleRad = Math.Atan(inclination);
            }
            return angleRad;
        }

    } // class TextSegments

} // namespace
