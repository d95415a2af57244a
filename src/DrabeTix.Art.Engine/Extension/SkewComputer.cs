/*
 * Estimates how far the OCR text is tilted and maps word and character zones through a
 * Transform2D. ComputeSkew walks the word list in order and groups neighbouring words that sit on
 * one line. For each group, InsertSkewEntry fits a straight line through the centres of the
 * characters that IsNormChar accepts. The median slope among the best-supported lines becomes the
 * angle. RotateTransforamtion folds a rotation by the negated angle into a transform in place, and
 * ApplyTransformations rewrites zones through it while keeping the previous ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DrabeTix.Art.Engine.Extension
{
    class SkewComputer
    {

        /// <summary>
        /// Fitted slope (change of y per unit x) of one line run, plus how many characters entered
        /// the fit; the default order is by slope, which the median pick relies on.
        /// </summary>
        class SkewEntry : IComparable<SkewEntry>
        {
            public double inclination { get; set; }
            public int UsedCharacterCount { get; set; }
            public List<OcrWord> ocrWords { get; set; }
            public int CompareTo(SkewEntry other)
            {
                return inclination.CompareTo(other.inclination);
            }
        }

        class SkewEntryUsedLengthComparer : Comparer<SkewEntry>
        {
            public override int Compare(SkewEntry x, SkewEntry y)
            {
                return y.UsedCharacterCount.CompareTo(x.UsedCharacterCount);
            }
        }
        internal static double ComputeSkew(List<OcrWord> words)
        {
            var skewEntries = new List<SkewEntry>();
            for (int i = 0; i < words.Count; i++)
            {                
                var ocrWords = new List<OcrWord>();

                ocrWords.Add(words[i]);
                int lineCount = 0;
                // A run grows while the next word's height differs by less than 5, its vertical
                // span overlaps the current word's, and it starts right of the current word's
                // right edge; a word further down or to the left ends the run.
                while ((i + lineCount + 1 < words.Count)
                    && ((Math.Abs(words[i + lineCount].Location.Zone.Height - words[i + lineCount + 1].Location.Zone.Height) < 5)
                        && (words[i + lineCount].Location.Zone.Bottom > words[i + lineCount + 1].Location.Zone.Top)
                        && (words[i + lineCount].Location.Zone.Top < words[i + lineCount + 1].Location.Zone.Bottom)
                        && (words[i + lineCount].Location.Zone.Right < words[i + lineCount + 1].Location.Zone.Left)))
                {
                    lineCount++;
                    ocrWords.Add(words[i + lineCount]);
                }
                InsertSkewEntry(ocrWords, skewEntries);
                // Together with the loop's own increment, this resumes at the first word not
                // absorbed into the run.
                i += lineCount;
            }
            skewEntries.Sort(new SkewEntryUsedLengthComparer());
            // Keeps half the entries with the most fitted characters, clamped to 10..20: 30
            // entries keep 15, 8 entries keep all 8, and 60 entries keep 20.
            int maxCount = skewEntries.Count/2;
            if (maxCount < 10)
            {
                maxCount = 10;
            }
            if (maxCount > 20)
            {
                maxCount = 20;
            }
            if (maxCount < skewEntries.Count)
            {
                skewEntries.RemoveRange(maxCount, skewEntries.Count - maxCount);
            }
            skewEntries.Sort();
            if (skewEntries.Count > 0)
            {
                // After sorting by slope, index Count/2 is the median (the upper one for an even
                // count); Math.Atan turns the slope into radians, so 0.1 gives about 0.0997.
                return Math.Atan(skewEntries[skewEntries.Count / 2].inclination);
            }
            return 0;
        }

        /// <summary>
        /// Computes transform·R(−angle), so by Multiply's formula the rotation acts on a point
        /// first; the six coefficients are copied back into the passed object, while its point sums
        /// stay untouched.
        /// </summary>
        internal static void RotateTransforamtion(Transform2D transform, double angle)
        {
            var rotationTransformation = Transform2D.RotationTransformation(-angle);
            var newTrans = transform.Multiply(rotationTransformation);
            transform.A00 = newTrans.A00;
            transform.A01 = newTrans.A01;
            transform.A10 = newTrans.A10;
            transform.A11 = newTrans.A11;
            transform.B0 = newTrans.B0;
            transform.B1 = newTrans.B1;
        }

        /// <summary>
        /// Each character zone is saved to OriginalZone and replaced by its transformed box; the
        /// word zone becomes the union of those boxes, or Rectangle.Empty without characters. A
        /// second call stores already transformed zones as OriginalZone.
        /// </summary>
        internal static void ApplyTransformations(List<OcrWord> words, Transform2D transform)
        {
            foreach (var word in words)
            {
                System.Drawing.Rectangle transformedZone = System.Drawing.Rectangle.Empty;
                foreach (var ocrChar in word.Chars)
                {
                    ocrChar.OriginalZone = ocrChar.Location.Zone;
                    ocrChar.Location.Zone = transform.Transform(ocrChar.OriginalZone);
                    if (transformedZone.IsEmpty)
                    {
                        transformedZone = ocrChar.Location.Zone;
                    }
                    else
                    {


                        transformedZone = System.Drawing.Rectangle.Union(transformedZone, ocrChar.Location.Zone);
                    }
                }

                word.OriginalZone = word.Location.Zone;
                word.Location.Zone = transformedZone;
            }

        }

        private static void InsertSkewEntry(List<OcrWord> ocrWords, List<SkewEntry> skewEntries)
        {
            var ocrChars = ocrWords.SelectMany(w => w.Chars, (w, c) => c).ToList();
            // No entry is added for runs with fewer than 3 characters, with at most one accepted
            // character, or whose accepted centres all share one x value (zero determinant).
            if (ocrChars.Count < 3)
                return;
            double sumX = 0, sumY = 0, sumXX = 0, sumXY = 0;
            int usedCharCount = 0;
            foreach (var ocrChar in ocrChars)
            {
                if (IsNormChar(ocrChar.WordValue[0], false))
                {
                    int xCoordinate = ocrChar.Location.Zone.Left + ocrChar.Location.Zone.Width / 2;
                    int yCoordinate = ocrChar.Location.Zone.Top + ocrChar.Location.Zone.Height / 2;
                    sumX += xCoordinate;
                    sumY += yCoordinate;
                    sumXX += xCoordinate * xCoordinate;
                    sumXY += xCoordinate * yCoordinate;
                    usedCharCount++;
                }
            }
            if (usedCharCount <= 1)
                return;
            double determinant = sumXX - sumX * sumX / usedCharCount;
            if (determinant == 0)
                return;
            // Least-squares slope (Σxy − ΣxΣy/n)/(Σx² − (Σx)²/n): centres (0,10), (10,11), (20,12)
            // give (350 − 330)/(500 − 300) = 0.1.
            double inclination = (sumXY - sumX * sumY / usedCharCount) / determinant;
            skewEntries.Add(new SkewEntry() { inclination = inclination, ocrWords = ocrWords, UsedCharacterCount = usedCharCount });
        }

        private static bool IsAsianNormChar(char ch)
        {
            long nr = ch;
            // CJK
            if ((nr >= 13365) && (nr <= 0x9FFF))
                return true;

            // Hangul
            if ((nr >= 0xAC00) && (nr <= 0xD7AF))
                return true;

            return false;
        }

        /// <summary>
        /// With asianText false, the Latin range admits only '@' to 'Z', digits, '%', '&amp;' and
        /// lowercase b, d, f, h, k, l, t; Cyrillic 0x0410–0x042F, Greek 0x0391–0x03A9 and three
        /// further Greek code points also pass, and the rest go to IsAsianNormChar.
        /// </summary>
        private static bool IsNormChar(char ch, bool asianText)
        {
            if (asianText)
                return IsAsianNormChar(ch);

            long nr = ch;
            // Latin
            if ((nr >= '%') && (nr <= 0xFF))
            {
                if ((nr >= '@') && (nr <= 'Z'))
                    return true;

                if (!((nr < 'a') || (nr > 't')))
                {
                    if (((((nr == 'b') || (nr == 'd')) || (nr == 'f')) || (nr == 'h')) || ((nr == 'k') || (nr == 'l')))
                        return true;
                    if (nr == 't')
                        return true;
                    return false;
                }

                if ((nr >= '0') && (nr <= '9'))
                    return true;

                if ((nr == '%') || (nr == '&'))
                    return true;

                return false;
            }

            //Cyrillic
            if ((nr >= 0x0410) && (nr <= 0x042F))
                return true;

            // Greek
            if ((nr >= 0x0391) && (nr <= 0x03BB))
            {
                if ((nr <= 0x03A9))
                    return true;
                if (((nr == 0x03B4) || (nr == 0x03B8)) || (nr == 0x03BB))
                    return true;
                return false;
            }
            return IsAsianNormChar(ch);
        }
    }
}
