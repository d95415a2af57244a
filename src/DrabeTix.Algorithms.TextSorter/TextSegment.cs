/*
 * Represents a run of recognised characters with its bounding zone, joined string and derived
 * metrics. These are an average confidence, a robust top and height for normal characters, and a
 * least-squares inclination. Despeckle repeatedly blanks characters that CharPosIsSpeckle judges
 * to be noise, then refreshes the zone, average confidence, metrics and string in that order.
 * Blanked entries stay in the list holding '\0', so indices stay stable and later scans skip them.
 * The constructors compute only the average confidence and string, so ComputeExtendedValues must
 * run before the speckle test, which depends on normTop and normHeight.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DrabeTix.Algorithms.MathBase;

namespace DrabeTix.Algorithms.TextSorter
{
    public class TextSegment
    {
        private Box zone;
        /// <summary>
        /// A list passed to a constructor is stored by reference, so despeckling changes the same
        /// CharPos objects any other holder of that list sees.
        /// </summary>
        private List<CharPos> chars;
        private int firstCharIndex;
        private double inclination;
        private int normTop;
        private int normHeight;
        private bool inclinationIsUncertain;
        private bool containsAsianSign;
        /// <summary>
        /// Kept in step with chars only through UpdateString; assigning Chars directly does not
        /// refresh it.
        /// </summary>
        private string str;
        /// <summary>
        /// Stays -1 until ComputeAverageOcr has run; the default constructor never runs it.
        /// </summary>
        private int averageOcr;

        public TextSegment()
        {
            InitDefaults();
            chars = new List<CharPos>();
            zone = new Box();
        }

        public TextSegment(Box zone, List<CharPos> chars)
        {
            InitDefaults();
            this.zone = zone;
            InitChars(chars);
        }

        public TextSegment(Box zone, List<CharPos> chars, int firstCharIndex)
        {
            InitDefaults();
            this.zone = zone;
            InitChars(chars);
            this.firstCharIndex = firstCharIndex;
        }

        public List<CharPos> Chars
        {
            get
            {
                return chars;
            }
            set
            {
                chars = value;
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

        public int FirstCharIndex
        {
            get
            {
                return firstCharIndex;
            }
            set
            {
                firstCharIndex = value;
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

        public bool InclinationIsUncertain
        {
            get
            {
                return inclinationIsUncertain;
            }
            set
            {
                inclinationIsUncertain = value;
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

        public string Str
        {
            get
            {
                return str;
            }
        }

        public int AverageOcr
        {
            get
            {
                return averageOcr;
            }
        }

        /// <summary>
        /// Returns true when at least one pass blanked something. Each pass handles the first
        /// matching case in this order. First comes a leading space, then a trailing space. Only
        /// when no Thai code is present does it then try an edge speckle next to a space, and
        /// finally, for normHeight above 15, every speckle inside the segment.
        /// </summary>
        public bool Despeckle()
        {
            bool despeckleOccured = false;

            while (true) // repeat as many times as needed
            {
                int numChars = GetNumValidChars();
                // This counts entries with geometry, not list length. Four such entries also
                // guarantee that indices 1 and lastIndex - 1 exist.
                if (numChars < 4) // need at least four chars...
                {
                    break;
                }
                int lastIndex = chars.Count - 1;

                // 1) check for leading/trailing speck
                bool found = false;
                // A blanked entry holds '\0', so a space cleared at position 0 no longer matches
                // here on the next pass.
                bool spaceBefore0 = chars[0].Ch == ' ';
                bool spaceBeforeLast = chars[lastIndex].Ch == ' ';
                bool spaceBefore1 = chars[1].Ch == ' ';
                bool spaceBeforeLastButOne = chars[lastIndex - 1].Ch == ' ';

                if (spaceBefore0)
                {
                    DespeckleChars(0);
                    found = true;
                }
                else if (spaceBeforeLast)
                {
                    DespeckleChars(lastIndex);
                    found = true;
                }
                else if (!ContainsThaiTokens())
                {
                    // 2) check for leading/trailing double-speck
                    if (spaceBefore1 && CharPosIsSpeckle(0, true))
                    {
                        // Clears the speckle at 0 together with the space at 1.
                        DespeckleChars(0, 2);
                        found = true;
                    }
                    else if (spaceBeforeLastButOne && CharPosIsSpeckle(lastIndex, true))
                    {
                        // Clears the space at lastIndex - 1 together with the speckle at
                        // lastIndex.
                        DespeckleChars(lastIndex - 1, 2);
                        found = true;
                    }

                    if ((!found) && (normHeight > 15))
                    {
                        for (int i = 0; i < chars.Count; i++)
                        {
                            // The interior check passes onMargin false, so DespeckleThreshold2
                            // applies instead of DespeckleThreshold1.
                            if (CharPosIsSpeckle(i, false))
                            {
                                // Is it a small noise without any valid character in smaller zone?
                                CharPos charPosBef = NextExistingChar(i, -1);
                                CharPos charPosAft = NextExistingChar(i, +1);

                                // The neighbours were looked up before this blanking.
                                // NextExistingChar skips '\0' entries, so they are the nearest
                                // remaining characters on each side.
                                DespeckleChars(i);
                                found = true;

                                if (charPosBef != null && charPosBef.Ch == ' ' &&
                                    charPosAft != null && charPosAft.Ch == ' ')
                                {
                                    // When both neighbours are spaces, the entry right after the
                                    // speckle is blanked as well. Because a following existing
                                    // character was found, i + 1 lies within the list.
                                    DespeckleChars(i + 1);
                                }
                            }
                        }
                    }
                }

                if (found)// despeckling happened
                {
                    // The zone and metrics are rebuilt from the remaining characters before the
                    // next pass tests speckles against normTop and normHeight again.
                    UpdateCoords();
                    ComputeAverageOcr();
                    ComputeExtendedValues();
                    UpdateString();
                    despeckleOccured = true;
                }
                else // nothing more to clean
                {
                    break;
                }
            }
            return despeckleOccured;
        }

        /// <summary>
        /// Entries without geometry are never speckles. The score averages four terms, each at
        /// least 0: how much taller than wide the box is (h/w - 1), and how much taller than
        /// normHeight it is. The other two are how far it sticks out above normTop or below normTop
        /// + normHeight relative to normHeight, and 1 - Conf/100. The last three terms are weighted
        /// by Constants factors.
        /// </summary>
        public bool CharPosIsSpeckle(int pos, bool onMargin)
        {
            CharPos legCharPos = Chars[pos];
            Box boxLeg = legCharPos.Zone;
            if (legCharPos.Zone.HasGeometry())
            {
                // 0) filter out the most obvious case: an over-sized character
                if ((boxLeg.Height < normHeight / 4.0) && (boxLeg.Width > (3 * normHeight)))
                    return true;

                // 1): height criterions
                double stretch = (double)boxLeg.Height / (double)boxLeg.Width - 1.0;
                if (stretch < 0)
                    stretch = 0;

                double heightRatio = (double)boxLeg.Height / (double)normHeight - 1.0;
                if (heightRatio < 0)
                    heightRatio = 0;
                heightRatio *= Constants.DespeckleHeightCriterionFactor;

                // Example: normTop 100, normHeight 20 and a box at Top 90 with Height 15 sit 10
                // above and -15 below. That makes outSideLine 10 and outsideRatio 0.5 before
                // weighting.
                int distAboveUpper = normTop - boxLeg.Top;
                int distBeloveLower = (boxLeg.Top + boxLeg.Height) - (normTop + normHeight);
                double outSideLine = (distAboveUpper > distBeloveLower ? (double)distAboveUpper : (double)distBeloveLower);
                if (outSideLine < 0)
                    outSideLine = 0;

                double outsideRatio = (double)outSideLine / (double)normHeight;
                outsideRatio *= Constants.DespecklePositionCriterionFactor;

                double probWrong = 1.0 - (legCharPos.Conf / 100.0);
                // Clamping stops a Conf outside 0 to 100 from pushing this term below 0 or above
                // its factor.
                MathFunctions.Limitate(ref probWrong, 0.0, 1.0);
                probWrong *= Constants.DespeckleOcrCriterionFactor;

                // and make an average of these criterions
                double criterion1 = (stretch + heightRatio + outsideRatio + probWrong) / 4.0;
                // The entry is a speckle only when the average is strictly above the chosen
                // threshold.
                double threshHeight = (onMargin ? Constants.DespeckleThreshold1 : Constants.DespeckleThreshold2);

                if (criterion1 > threshHeight)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Same least-squares slope as TextLine.ComputeInclination, but over this segment's
        /// characters, and only when the list holds at least
        /// Constants.MinCharsForInclinationDetermination entries. On failure it stores 0 and marks
        /// the value uncertain; a later success does not clear that flag.
        /// </summary>
        public void ComputeInclination()
        {
            bool ok = false;
            if (chars.Count >= Constants.MinCharsForInclinationDetermination)
            {
                double sumx = 0, sumy = 0, sumxx = 0, sumxy = 0;
                int count = 0;
                for (int i = 0; i < chars.Count; i++)
                {
                    Box boxChar = chars[i].Zone;
                    if (boxChar.HasGeometry() && StringHelper.IsNormChar(chars[i].Ch, containsAsianSign))
                    {
                        int xCenter = boxChar.Left + boxChar.Width / 2;
                        int yCenter = boxChar.Top + boxChar.Height / 2;
                        sumx += xCenter;
                        sumy += yCenter;
                        sumxx += xCenter * xCenter;
                        sumxy += xCenter * yCenter;
                        count++;
                    }
                }
                if (count > 1)
                {
                    double divisor = (sumxx - sumx * sumx / count);
                    if (divisor != 0)
                    {
                        inclination = (sumxy - sumx * sumy / count) / divisor;
                        ok = true;
                    }
                }
            }
            if (!ok)
            {
                inclinationIsUncertain = true;
                inclination = 0;
            }
        }

        /// <summary>
        /// The zone is reset to Left and Top -1 with size 0, then combined with every character
        /// zone in turn, including blanked entries.
        /// </summary>
        public void UpdateCoords()
        {
            zone.Top = zone.Left = -1;
            zone.Height = zone.Width = 0;
            foreach (CharPos charPos in chars)
            {
                zone.UpdateGeometry(charPos.Zone);
            }
        }

        /// <summary>
        /// Rounded mean of Conf over entries with geometry. Example: 80, 90 and 95 give 265 / 3 =
        /// 88.3, stored as 88. With no such entries the result is 0, not the -1 default.
        /// </summary>
        public void ComputeAverageOcr()
        {
            averageOcr = 0;
            double sum = 0.0;
            int count = 0;
            foreach (CharPos charPos in chars)
            {
                if (charPos.Zone.HasGeometry())
                {
                    sum += charPos.Conf;
                    count++;
                }
            }
            if (count > 0)
                averageOcr = MathFunctions.Round(sum / count);
        }

        /// <summary>
        /// An empty list copies the zone's Top and Height. Otherwise containsAsianSign is set
        /// first, since it changes which characters IsNormChar accepts. The robust top and height
        /// then come from normal characters only.
        /// </summary>
        public void ComputeExtendedValues()
        {
            if (chars.Count == 0)
            {
                normTop = zone.Top;
                normHeight = zone.Height;
                return;
            }

            containsAsianSign = false;
            foreach (CharPos charPos in chars)
            {
                if (StringHelper.IsAsianNormChar(charPos.Ch))
                {
                    containsAsianSign = true;
                    break;
                }
            }

            List<int> tops = new List<int>();
            List<int> bottoms = new List<int>();
            List<int> normTops = new List<int>();
            List<int> normHeights = new List<int>();

            foreach (CharPos charPos in chars)
            {
                Box box = charPos.Zone;
                if (box.HasGeometry())
                {
                    if (StringHelper.IsNormChar(charPos.Ch, containsAsianSign))
                    {
                        normTops.Add(box.Top);
                        normHeights.Add(box.Height);
                    }
                    tops.Add(box.Top);
                    // This list collects heights, which become normHeight in the fallback below.
                    bottoms.Add(box.Height);
                }
            }

            if (normTops.Count > 0)
            {
                normTop = MathFunctions.Round(MathFunctions.ComputeMedianAverage<int>(normTops, 0.2).Average);
                normHeight = MathFunctions.Round(MathFunctions.ComputeMedianAverage<int>(normHeights, 0.2).Average);
            }
            else
            {
                // With no normal character, the plain medians of the tops and heights of all
                // entries with geometry are used.
                normTop = MathFunctions.GetMedian<int>(tops);
                normHeight = MathFunctions.GetMedian<int>(bottoms);
            }
        }

        public void UpdateString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (CharPos charPos in chars)
            {
                if (charPos.Ch != '\0') // skip removed chars
                    sb.Append(charPos.Ch);
            }
            str = sb.ToString();
        }

        /// <summary>
        /// Turns the zone and every character zone by the same angle, in place.
        /// </summary>
        public void Rotate(double angle)
        {
            zone.Rotate(angle);
            foreach (CharPos charPos in chars)
                charPos.Zone.Rotate(angle);
        }

        /// <summary>
        /// Despeckle's four-character minimum uses this count rather than the list length, since
        /// blanked entries stay in the list.
        /// </summary>
        public int GetNumValidChars()
        {
            int count = 0;
            foreach (CharPos charPos in chars)
            {
                if (charPos.Zone.HasGeometry())
                    count++;
            }
            return count;
        }

        /// <summary>
        /// Counts 'i', 'l', 'I' and '1' among entries with geometry.
        /// </summary>
        public int GetNumSlimChars()
        {
            int count = 0;
            foreach (CharPos charPos in chars)
            {
                if (charPos.Zone.HasGeometry() && (charPos.Ch == 'i' || charPos.Ch == 'l' || charPos.Ch == 'I' || charPos.Ch == '1'))
                    count++;
            }
            return count;
        }

        /// <summary>
        /// Sorts longer segments first: 5 entries against 3 returns -1. Blanked entries still count
        /// toward the length.
        /// </summary>
        public static int CompareLength(TextSegment a, TextSegment b)
        {
            return -(a.Chars.Count.CompareTo(b.Chars.Count));
        }

        /// <summary>
        /// Equal Left and Top count as equal; anything else is ordered by horizontal difference,
        /// then by Top.
        /// </summary>
        public static int ComparePositions(TextSegment a, TextSegment b)
        {
            if (a.Zone.Left == b.Zone.Left && a.Zone.Top == b.Zone.Top)
                return 0;
            else if (a.Zone.GetHorizontalPosDiff(b.Zone) == 0)
                return a.Zone.Top.CompareTo(b.Zone.Top);
            else
                return ((a.Zone.GetHorizontalPosDiff(b.Zone) < 0)? -1 : 1);
        }

        private void InitDefaults()
        {
            firstCharIndex = 0;
            inclination = 0.0;
            normTop = 0;
            normHeight = 0;
            inclinationIsUncertain = false;
            containsAsianSign = false;
            str = "";
            // -1 marks that no average has been computed yet.
            averageOcr = -1;
        }

        /// <summary>
        /// Computes only averageOcr and str; normTop, normHeight and inclination keep their
        /// defaults until the compute methods are called.
        /// </summary>
        private void InitChars(List<CharPos> chars)
        {
            this.chars = chars;
            ComputeAverageOcr();
            UpdateString();
        }

        private void DespeckleChars(int startIndex)
        {
            DespeckleChars(startIndex, 1);
        }

        /// <summary>
        /// Entries are blanked in place rather than removed, so indices held by callers stay valid.
        /// startIndex + count must stay within the list.
        /// </summary>
        private void DespeckleChars(int startIndex, int count)
        {
            for (int i = 0; i < count; i++)
            {
                CharPos charPos = Chars[startIndex + i];
                charPos.Zone.Clear();
                charPos.Ch = '\0';
            }
        }

        private CharPos NextExistingChar(int pos, int dir)
        {
            return NextExistingChar(pos, dir, 0, chars.Count - 1);
        }

        /// <summary>
        /// Steps from pos in direction dir, skipping entries holding '\0', and returns null once it
        /// leaves minPos to maxPos. Example: pos 3 and dir -1, with '\0' at 2 and ' ' at 1, returns
        /// the space at 1.
        /// </summary>
        private CharPos NextExistingChar(int pos, int dir, int minPos, int maxPos)
        {
            pos += dir;
            while (pos >= minPos && pos <= maxPos)
            {
                CharPos charPosCan = chars[pos];
                if (charPosCan.Ch != '\0')
                    return charPosCan;
                pos += dir;
            }
            return null;
        }

        /// <summary>
        /// Any code in the Thai block counts here, including marks that IsThaiNormChar rejects.
        /// </summary>
        private bool ContainsThaiTokens()
        {
            foreach (CharPos charPos in Chars)
            {
                if (StringHelper.IsThaiCharacter(charPos.Ch)) // includes all possible tonemarks thai chars
                    return true;
            }
            return false;
        }
    }
}
