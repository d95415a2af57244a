/*
 * Represents one text line built from TextSegment objects, with line-level metrics derived from
 * its characters. A line starts from one segment and absorbs other lines through Merge. After each
 * merge it recomputes a least-squares slope (ComputeInclination) and a robust top and height
 * (ComputeExtendedValues) from the characters IsNormChar accepts. PositionedBefore and
 * ComparePositionIndex order lines by PositionIndex first, then by whether their middle bands
 * overlap vertically. MergeValue records which side of a merge a line was on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DrabeTix.Algorithms.MathBase;

namespace DrabeTix.Algorithms.TextSorter
{
    public class TextLine
    {
        /// <summary>
        /// Segments keep the order they were added in; GetText joins their strings in that order
        /// without separators.
        /// </summary>
        private List<TextSegment> segments;
        /// <summary>
        /// Kept sorted ascending by Merge. The first entry is the segment's normalised height, and
        /// later entries are raw zone heights.
        /// </summary>
        private List<int> heights;
        private Box zone;
        private int normTop;
        private int normHeight;
        private double inclination;
        private MergeType mergeValue;
        private int positionIndex;
        private bool containsAsianSign;

        /// <summary>
        /// Leaves segments, heights and zone null, so they must be assigned before GetText, Merge
        /// or the compute methods are used.
        /// </summary>
        public TextLine()
        {
            positionIndex = 0;
            containsAsianSign = false;
        }

        public TextLine(TextSegment segm)
        {
            Box smZone = segm.Zone;
            // A segment whose NormTop or NormHeight is 0 or negative falls back to its zone values
            // for the initial line box.
            int top = (segm.NormTop > 0 ? segm.NormTop : smZone.Top);
            int height = (segm.NormHeight > 0 ? segm.NormHeight : smZone.Height);

            zone = new Box(smZone.Left, top, smZone.Width, height, smZone.PageIndex);
            heights = new List<int>();
            heights.Add(height);
            segments = new List<TextSegment>();
            segments.Add(segm);
            // These zeros are replaced by ComputeExtendedValues at the end of the constructor.
            normTop = 0;
            normHeight = 0;
            inclination = segm.Inclination;
            mergeValue = MergeType.None;
            positionIndex = 0;
            containsAsianSign = segm.ContainsAsianSign;
            ComputeExtendedValues();
        }

        public List<TextSegment> Segments
        {
            get
            {
                return segments;
            }
            set
            {
                segments = value;
            }
        }

        public List<int> Heights
        {
            get
            {
                return heights;
            }
            set
            {
                heights = value;
            }
        }

        public Box Zone
        {
            get
            {
                return zone;
            }
            set
            {
                zone = value;
            }
        }

        public int NormTop
        {
            get
            {
                return normTop;
            }
            set
            {
                normTop = value;
            }
        }

        public int NormHeight
        {
            get
            {
                return normHeight;
            }
            set
            {
                normHeight = value;
            }
        }

        public double Inclination
        {
            get
            {
                return inclination;
            }
            set
            {
                inclination = value;
            }
        }

        public MergeType MergeValue
        {
            get
            {
                return mergeValue;
            }
            set
            {
                mergeValue = value;
            }
        }

        public int PositionIndex
        {
            get
            {
                return positionIndex;
            }
            set
            {
                positionIndex = value;
            }
        }

        public bool ContainsAsianSign
        {
            get
            {
                return containsAsianSign;
            }
            set
            {
                containsAsianSign = value;
            }
        }

        public string GetText()
        {
            StringBuilder sb = new StringBuilder();
            foreach (TextSegment segm in segments)
            {
                sb.Append(segm.Str);
            }
            return sb.ToString();
        }

        public void Merge(TextLine other)
        {
            zone.UpdateGeometry(other.Zone);

            // The other line's segments are added here but not removed from it, so both lines
            // refer to the same segment objects.
            foreach (TextSegment segm in other.Segments)
            {
                segments.Add(segm);

                int i = 0;
                while (true) // find the position for this segment
                {
                    // Insertion step: the new height goes before the first strictly larger entry,
                    // so equal heights land after existing ones. Example: [10, 12, 15] with 12
                    // stops at i = 2 and gives [10, 12, 12, 15]. A height above every entry
                    // reaches i == Count and is appended.
                    if (i == heights.Count || segm.Zone.Height < heights[i])
                    {
                        heights.Insert(i, segm.Zone.Height);
                        break;
                    }
                    i++;
                }
            }

            // ComputeInclination reads containsAsianSign before ComputeExtendedValues refreshes
            // it, so it still sees the flag from before this merge.
            ComputeInclination();
            ComputeExtendedValues();

            // TextLineMergeCandidate.Merge checks these flags, so neither line takes part in
            // another candidate merge until they are reset to None.
            mergeValue = MergeType.HasAbsorbed;
            other.mergeValue = MergeType.WasAbsorbed;
        }

        /// <summary>
        /// Fits y = a + b * x by least squares over the centres of characters that have geometry
        /// and pass IsNormChar, and stores the slope b. Example: centres (0,0), (10,1) and (20,2)
        /// give sx 30, sy 3, sxx 500 and sxy 50. The divisor is 500 - 900/3 = 200, the numerator is
        /// 50 - 90/3 = 20, and the slope is 0.1. Fewer than two points, or every centre at the same
        /// x (divisor 0), leave the slope at 0.
        /// </summary>
        public void ComputeInclination()
        {
            inclination = 0;
            if (segments.Count < 0) // zero line-elements in zone
                 return;

            double sx = 0, sy = 0, sxx = 0, sxy = 0;
            int count = 0;
            foreach (TextSegment segm in segments)
            {
                foreach (CharPos charPos in segm.Chars)
                {
                    Box boxChar = charPos.Zone;
                    if (boxChar.HasGeometry() && charPos.IsNormChar(containsAsianSign))
                    {
                        int xCenter = boxChar.Left + boxChar.Width / 2;
                        int yCenter = boxChar.Top  + boxChar.Height / 2;

                        sx += xCenter;
                        sy += yCenter;
                        sxx += xCenter * xCenter;
                        sxy += xCenter * yCenter;
                        count++;
                    }
                }
            }
            if (count > 1)
            {
                double divisor = (sxx - sx * sx / count);
                if (divisor != 0)
                    inclination = (sxy - sx * sy / count) / divisor;
            }
        }

        /// <summary>
        /// containsAsianSign is rebuilt from the segments first because it decides which characters
        /// count as normal.
        /// </summary>
        public void ComputeExtendedValues() // normTop, normHeight
        {
            List<double> tops = new List<double>();
            List<double> bottoms = new List<double>();
            // This local list hides the heights field, which stays unchanged here.
            List<double> heights = new List<double>();

            containsAsianSign = false;
            foreach (TextSegment segm in segments)
            {
                if (segm.ContainsAsianSign)
                {
                    containsAsianSign = true;
                    break;
                }
            }

            foreach (TextSegment segm in segments)
            {
                foreach(CharPos charPos in segm.Chars)
                {
                    if (charPos.Zone.HasGeometry())
                    {
                        if (charPos.IsNormChar(containsAsianSign))
                        {
                            tops.Add(charPos.Zone.Top);
                            bottoms.Add(charPos.Zone.Bottom);
                            heights.Add(charPos.Zone.Height);
                        }
                    }
                }
            }
            if (tops.Count > 0)
            {
                // Adding 0.5 and casting rounds a positive average to the nearest integer: 101.6
                // becomes 102 and 101.4 becomes 101.
                normTop = (short)(MathFunctions.ComputeMedianAverage<double>(tops, 0.2).Average + 0.5);
                normHeight = (short)(MathFunctions.ComputeMedianAverage<double>(heights, 0.2).Average + 0.5);
            }
            else if (segments.Count > 0)
            {
                // Without any normal character, the first segment's own norm values are taken,
                // even if they are 0.
                normTop = segments[0].NormTop;
                normHeight = segments[0].NormHeight;
            }
            else
            {
                normTop = 0;
                normHeight = 0;
            }
        }

        /// <summary>
        /// Each line gets a band from NormTop + 0.48 * NormHeight/2 to NormTop + 1.52 *
        /// NormHeight/2, roughly the middle half of its height. Example: NormTop 100 and NormHeight
        /// 20 give 104.8 to 115.2, and NormTop 110 with the same height gives 114.8 to 125.2. These
        /// bands overlap, so the horizontal difference decides. Without overlap, the line whose
        /// band starts lower in value would come first.
        /// </summary>
        public bool PositionedBefore(TextLine compLine)
        {
            double fMin = 0.48;
            double fMax = 1.52;

            // Compute median norm height
            double normMedHeight = NormHeight / 2.0;
            double scoreMedHeight = compLine.NormHeight / 2.0;

            // Compute extended vertical range of both lines
            double normTopLL = NormTop + fMin * normMedHeight;
            double normTopLH = NormTop + fMax * normMedHeight;

            double otherTopLL = compLine.NormTop + fMin * scoreMedHeight;
            double otherTopLH = compLine.NormTop + fMax * scoreMedHeight;

            // Intersection of extended vertical range -> compare sx!
            if (normTopLL <= otherTopLH && otherTopLL <= normTopLH)
            {
                // Lines sharing a row are ordered by Box.GetHorizontalPosDiff: a negative value
                // puts this line first, and zero returns false.
                int posDiff = Zone.GetHorizontalPosDiff(compLine.Zone);
                return posDiff < 0;
            }
            else
                return normTopLL < otherTopLL;
        }

        /// <summary>
        /// Comparison for List.Sort. PositionIndex decides first, and identical Left and Top give
        /// 0. Everything else is settled by PositionedBefore, which never reports equality.
        /// </summary>
        public static int ComparePositionIndex(TextLine a, TextLine b)
        {
            if (a.PositionIndex < b.PositionIndex)
                return -1;
            else if (a.PositionIndex > b.PositionIndex)
                return 1;
            else if (a.Zone.Left == b.Zone.Left && a.Zone.Top == b.Zone.Top)
                return 0;
            else
                return a.PositionedBefore(b)? -1 : 1;
        }
    }
}
