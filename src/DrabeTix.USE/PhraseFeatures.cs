/*
 * Counts the characters of a text into ten buckets (total, digits, letter ranges, others) so two
 * texts can be compared cheaply before an exact edit distance is computed. Features of
 * neighbouring words can be summed to describe a phrase made of several words.
 */
using System;
using System.Collections.Generic;

namespace DrabeTix.USE {
    public class PhraseFeatures : ICloneable{
        // 0=total 1=digits 2=A-D 3=E-H 4=I-L 5=M-P 6=Q-T 7=U-Z 8=other letters 9=other characters
        public static int featureLen = 10;
        public int[] values;

        public PhraseFeatures() {
            values = new int[featureLen];
        }

        public PhraseFeatures(string text) {
            values = new int[featureLen];
            string textUpper = text.ToUpper();
            // Only one leading space is stripped. Any other spaces count in the total and in the
            // other-characters bucket.
            if (textUpper.StartsWith(" "))
                textUpper = textUpper.Remove(0, 1);
            calcValues(textUpper);
        }

        private void calcValues(string text) {
            string testPhrase = text;
            for (int i = 0; i < testPhrase.Length; i++) {
                char buchstabe = testPhrase[i];
                values[0]++;
                if (Char.IsDigit(buchstabe)) {
                    values[1]++;
                    continue;
                }
                    
                if (Char.IsLetter(buchstabe)) {
                    // Letters are bucketed by character code after upper-casing, so letters coded
                    // above 'Z', such as umlauts, fall into bucket 8.
                    if (buchstabe <= 'D') {
                        values[2]++;
                    } else if (buchstabe <= 'H') {
                        values[3]++;
                    } else if (buchstabe <= 'L') {
                        values[4]++;
                    } else if (buchstabe <= 'P') {
                        values[5]++;
                    } else if (buchstabe <= 'T') {
                        values[6]++;
                    } else if (buchstabe <= 'Z') {
                        values[7]++;
                    } else {
                        values[8]++;
                    }
                    continue;
                }
                values[9]++;                
            }
        }

        public  void addValues(PhraseFeatures summand) {
            for (int i = 0; i < featureLen; i++) {
                values[i] += summand.values[i];
            }
            // The extra count on the total stands for the single space that joins two words, as
            // buildWordsString does.
            values[0]++;
        }

        /// <summary>
        /// Sums the absolute bucket differences and stops early once the limit is passed. One
        /// inserted, deleted or substituted character changes this sum by at most 2, hence the
        /// doubled limit. For example, 'ABC' and 'AB1' differ by 2: one letter fewer and one digit
        /// more.
        /// </summary>
        public  bool isSimiliar(PhraseFeatures compFeature, int doubledDist) {
            int dist;
            dist = Math.Abs(values[0] - compFeature.values[0]);
            for (int i = 1; i < PhraseFeatures.featureLen; i++) {
                if (dist > doubledDist)
                    return false;
                dist += Math.Abs(values[i] - compFeature.values[i]);
            }
            if (dist <= doubledDist)
                return true;

            return false;
        }

        public object Clone() {
            PhraseFeatures clone = new PhraseFeatures();
            for (int i = 0; i < PhraseFeatures.featureLen; i++) {
                clone.values[i] = values[i];
            }
            return clone;
        }

	
    }
}
