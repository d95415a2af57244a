using System;
using System.Collections.Generic;
using System.Linq;
using RecoStar.Result.Parser;
using RecoStar;
using System.Drawing;

namespace RsoApi
{
    /// <summary>    
    /// Sorts lines.
    /// </summary>
    public static class RsoResLineSorter
    {
       
        /// <summary>
        /// Collects lines with the same y-value. Series of such lines are structured as List&lt;TextLineParser&gt;, these lists are sorted by x-value.
        /// </summary>
        /// <param name="lineList">list of textlines</param>
        /// <returns>List of sorted lines.</returns>
        public static List<List<TextLineParser>> CollectOverlappingLines(List<TextLineParser> lineList)
        {
            // The caller's list is sorted in place, so its order changes.
            lineList.Sort(CompareByYCenter);

            List<List<TextLineParser>> overlappingLinesMasterList = new List<List<TextLineParser>>();
            List<TextLineParser> currentList = new List<TextLineParser>();
            // leader holds the union rectangle of the current group, and each new line is compared
            // against it.
            Rectangle leader = default(Rectangle);
            for (int i = 0; i < lineList.Count; i++)
            {
                if (currentList.Count == 0)
                {
                    currentList.Add(lineList[i]);
                    leader = lineList[i].Geometry.ToRectangle();
                }
                // Following lines join the group while they overlap the leader by more than 40% of
                // the smaller height. i is advanced so the outer loop skips them. The first line
                // that fails the test closes the group and is then handled by the outer loop.
                for (int j = i + 1; j < lineList.Count; j++)
                {
                    Rectangle zone2 = lineList[j].Geometry.ToRectangle();
                    // 40 is a percentage, as returned by ZoneYOverlap.
                    if (ZoneYOverlap(zone2, leader) > 40.0d)
                    {
                        i++;
                        currentList.Add(lineList[j]);
                        leader = Add2Zone(leader, zone2);
                    }
                    else
                    {
                        overlappingLinesMasterList.Add(currentList);
                        currentList = new List<TextLineParser>();
                        leader = default(Rectangle);
                        break;
                    }
                }
            }

            // if there are remaining stuff in the list,
            // add them to the masterList
            if (currentList.Count != 0)
            {
                overlappingLinesMasterList.Add(currentList);
            }

            // Each group ends up ordered left to right by its X value.
            foreach (List<TextLineParser> subList in overlappingLinesMasterList)
            {
                subList.Sort(CompareByX);
            }

            return overlappingLinesMasterList;
        }

        /// <summary>
        /// Returns a list with all valid text lines.
        /// </summary>
        public static List<TextLineParser> GetAllValidRsoLines(System.Collections.ICollection textLines)
        {
            // Only eReal lines with orientation 0 are kept. Each one is added as a clone, not as
            // the original object.
            List<TextLineParser> textLinesFixed = new List<TextLineParser>(textLines.Count);

            int index = 0;
            foreach (TextLineParser textLine in textLines)
            {
                if (textLine.Info == TextLineParser.ELineInfo.eReal && textLine.Orientation == 0)
                {
                    textLinesFixed.Add((TextLineParser)textLine.Clone());
                    index++;
                }
            }

            return textLinesFixed;
        }



        /// <summary>
        /// Returns a zone containing both zones.
        /// </summary>
        private static Rectangle Add2Zone(Rectangle zone1, Rectangle zone2)
        {
            // Returns the bounding box of both rectangles. For example, (0,0,10,10) and
            // (5,5,10,10) give (0,0,15,15).
            int left1 = System.Math.Min(zone1.X, zone2.X);
            int right1 = System.Math.Max(zone1.X + zone1.Width, zone2.X + zone2.Width);

            int top1 = System.Math.Min(zone1.Y, zone2.Y);
            int bottom1 = System.Math.Max(zone1.Y + zone1.Height, zone2.Y + zone2.Height);

            return new Rectangle(left1, top1, right1 - left1, bottom1 - top1);
        }

        /// <summary>
        /// Find out the overlapping of 2 zones
        /// </summary>
        /// <param name="zone1"> 1st zone</param>
        /// <param name="zone2">2nd zone</param>
        /// <returns>vertical overlap in percent of the height of the smaller zone</returns>
        public static double ZoneYOverlap(Rectangle zone1, Rectangle zone2)
        {
            // X == -1 is treated as a missing zone, which counts as no overlap.
            if (zone1.X == -1 || zone2.X == -1)
            {
                return 0;
            }
            // one Zones division for easier access
            int left1 = zone1.X;
            int top1 = zone1.Y;
            int width1 = zone1.Width;
            int height1 = zone1.Height;

            // one Zones division for easier access
            int left2 = zone2.X;
            int top2 = zone2.Y;
            int width2 = zone2.Width;
            int height2 = zone2.Height;

            // After the swap, zone1 is the zone with the smaller top, so only its bottom needs
            // testing against zone2's top.
            if (top1 > top2) // make sure that zone1 is "above" zone2
            {
                swap(ref left1, ref left2);
                swap(ref top1, ref top2);
                swap(ref width1, ref width2);
                swap(ref height1, ref height2);
            }

            int bottom1 = top1 + height1;
            int bottom2 = top2 + height2;
            // check for intersection: no overlap
            if (top2 >= bottom1)
            {
                return 0;
            }

            // find out how much they overlap
            double overlapHeight;
            // Example: zone1 has top 0 and height 20, zone2 has top 10 and height 30. bottom1 is
            // 20 and bottom2 is 40, so the overlap is 10, which is 50% of the smaller height of
            // 20.
            if (bottom2 <= bottom1)
            {
                overlapHeight = bottom2 - top2;
            }
            else
            {
                overlapHeight = bottom1 - top2;
            }

            double overlapPercentage = 0;
            // overlap percentage based on height of the smaller zone
            if (height1 <= height2)
            {
                // A zero-height zone that passed the intersection test counts as fully overlapped,
                // which avoids dividing by zero.
                if (height1 == 0)
                {
                    overlapPercentage = 100.0;
                }
                else
                {
                    overlapPercentage = 100.0 * overlapHeight / height1;
                }
            }
            else
            {
                if (height2 == 0)
                {
                    overlapPercentage = 100.0;
                }
                else
                {
                    overlapPercentage = 100.0 * overlapHeight / height2;
                }
            }
            return overlapPercentage;
        }

        /// <summary>
        /// Swap two int x with y
        /// </summary>
        /// <param name="x1"></param>
        /// <param name="x2"></param>
        private static void swap(ref int x1, ref int x2)
        {
            int tempy = x1;
            x1 = x2;
            x2 = tempy;
        }

        /// <summary>
        /// Method to find out the euklidian distance of the centers between 2 rectangles
        /// </summary>
        /// <param name="rect1">first rectangle</param>
        /// <param name="rect2">second rectangle</param>
        /// <returns></returns>
        public static double RectCenterDist(Rectangle rect1, Rectangle rect2)
        {
            // The halving is integer division, so centres are truncated.
            int dy = (rect1.Y + rect1.Height / 2) - (rect2.Y + rect2.Height / 2);
            int dx = (rect1.X + rect1.Width / 2) - (rect2.X + rect2.Width / 2);

            return System.Math.Sqrt((double)(dy * dy + dx * dx)); // euclid
        }

        /// <summary>
        /// Compares two lines according their y-axis.
        /// </summary>
        /// <param name="line1"></param>
        /// <param name="line2"></param>
        /// <returns>smaller, if line1 is "above" line2; larger, is line2 is "above" line1; 0 if same height</returns>
        static int CompareByYCenter(TextLineParser line1, TextLineParser line2)
        {
            // Null lines sort before all others.
            if (line1 == null && line2 == null)
            {
                return 0;
            }
            if (line1 == null)
            {
                return -1;
            }
            if (line2 == null)
            {
                return 1;
            }
            Rectangle line1Rect = line1.Geometry.ToRectangle();
            Rectangle line2Rect = line2.Geometry.ToRectangle();
            return (line1Rect.Y + line1Rect.Height / 2).CompareTo(line2Rect.Y + line2Rect.Height / 2);
        }

        /// <summary>
        /// Compares two zones, according to their x-value
        /// </summary>
        /// <param name="line1">first line to compare</param>
        /// <param name="line2">second line to compare</param>
        /// <returns>smaller value if line 1 is "left" of line2; larger if line2 is "left" of line1; 0 of same x</returns>
        static int CompareByX(TextLineParser line1, TextLineParser line2)
        {
            // Null lines sort first. Otherwise lines are ordered by their left edge only.
            if (line1 == null && line2 == null)
            {
                return 0;
            }
            if (line1 == null)
            {
                return -1;
            }
            if (line2 == null)
            {
                return 1;
            }
            Rectangle line1Rect = line1.Geometry.ToRectangle();
            Rectangle line2Rect = line2.Geometry.ToRectangle();
            return line1Rect.X.CompareTo(line2Rect.X);
        }
    }
}
