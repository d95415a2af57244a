using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace DrabeTix.SnapMatch.Core
{
    /// <summary>
    /// This class accomplishes replacing a search string with a replace string
    /// with a possibility to backtransform the replaced parts.
    /// </summary>
    public class TransformString : ITransformString
    {
        /// <summary>
        /// The original string as passed in the constructor
        /// </summary>
        private string origContent;

        /// <summary>
        /// The current transformed string
        /// </summary>
        private StringBuilder transformedContent;
        
        /// <summary>
        /// A list denoting the minimal positions each character of the
        /// transformed string has in the original string.
        /// </summary>
        private List<int> minimumPositions;

        /// <summary>
        /// A list denoting the maximum positions each character of the
        /// transformed string has in the original string.
        /// </summary>
        private List<int> maximumPositions;

        /// <summary>
        /// Construct with the original string.
        /// </summary>
        public TransformString(string value)
        {
            this.origContent = value;
            transformedContent = new StringBuilder(origContent, (int)(origContent.Length * 1.1));
            this.minimumPositions = new List<int>();
            this.maximumPositions = new List<int>();

            for (int i = 0; i < value.Length; i++)
            {
                this.minimumPositions.Add(i);
                this.maximumPositions.Add(i);
            }
            
            // Line ends are normalized first, so "\r\n" becomes one "\n" whose range covers both
            // original characters.
            Replace("\r\n", "\n");
        }

        /// <summary>
        /// Get the transformed string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return transformedContent.ToString();
        }
        
        /// <summary>
        /// Search searchFor and replace it with replaceWith.
        /// This function just delegates to <see cref="ReplaceAt"/> but
        /// remains complete because of the positions handled. 
        /// </summary>
        public void Replace(string searchFor, string replaceWith)
        {
            if (searchFor.StartsWith("REGEX:"))
            {
                ReplaceRegex(searchFor.Substring(6), replaceWith);
                return;
            }
            else if (searchFor.StartsWith("PREDEFINED:"))
            {
                // Predefined replacements only substitute single characters one for one, so the
                // position lists stay valid.
                TransformStringNoBackTransform.PerformPredefinedReplacements(searchFor, transformedContent);
                return;
            }

            if (searchFor.Length == replaceWith.Length)
            {
                // Equal lengths leave every index in place, so the fast StringBuilder replace
                // needs no position update.
                transformedContent.Replace(searchFor, replaceWith);
                return;
            }

            int pos = 0;
            int len = Math.Min(searchFor.Length, replaceWith.Length);
            int max = searchFor.Length;
            while (pos < this.transformedContent.Length)
            {
                bool found = true;
                for (int i = 0; i < max; i++)
                {
                    if ((pos + i >= this.transformedContent.Length) ||
                        (searchFor[i] != this.transformedContent[pos + i]))
                    {
                        found = false;
                        break;
                    }
                }
                if (found == true)
                {
                    // ReplaceAt moves pos by the length change, so pos += max lands just after the
                    // inserted text.
                    ReplaceAt(ref pos, max, replaceWith);
                    pos += max;
                    // An empty search string matches everywhere; stepping one more avoids an
                    // endless loop.
                    if (max == 0)
                    {
                        pos++;
                    }
                }
                else
                {
                    pos++;
                }
            }
        }


        /// <summary>
        /// Search regular expression pattern and replace it with replaceWith.
        /// This function is a complete reimplementation because of the positions handled
        /// and the length of the replace string non trivially calculated. 
        /// </summary>
        private void ReplaceRegex(string pattern, string replace)
        {
            // The "REGEX:" prefix has been stripped; replace may use group references such as $1
            // through Match.Result.
            Regex r = new Regex(pattern);

            int pos = 0;
            int lastpos = -1;
            while (pos <= this.transformedContent.Length)
            {
                Match m = r.Match(this.transformedContent.ToString(), pos);
                if (m.Success == false)
                {
                    break;
                }
                string replacement = m.Result(replace);

                pos = m.Index;
                // A match that starts inside text just written is skipped, so a replacement is
                // never replaced again.
                if (pos < lastpos)
                {
                    pos++;
                    continue;
                }
                lastpos = pos + replacement.Length;

                ReplaceAt(ref pos, m.Length, replacement);

                if (m.Length == 0)
                {
                    pos++;
                }
                pos += m.Length;

            }
        }


        /// <summary>
        /// <para>Within this function, the semantics of 
        /// <c>position</c> and
        /// <c>oldValueLength</c>
        /// are <b>not</b> the same as in the framework function
        /// <see href="http://msdn.microsoft.com/en-us/library/2eakhhb3.aspx">String.IndexOf</see>.
        /// The position here is the start of the substring to replace,
        /// the old length is the maximum number of characters to replace.
        /// If the new value length is less than this, it can be shorter.
        /// </para>
        /// 
        /// <para>This function is also able to handle common
        /// parts at the start or more precise at the end of
        /// an old value and a new value to reduce computation.
        /// </para>
        /// </summary>
        /// <param name="pos">The starting position where to replace the old value with the new.</param>
        /// <param name="oldValueLength">At how much position to stop replacing.</param>
        /// <param name="NewValue">The new value.</param>
        public void ReplaceAt(ref int pos, int oldValueLength, string NewValue)
        {
            // Equal lengths: characters are overwritten in place and the position lists do not
            // change.
            if (oldValueLength == NewValue.Length)
            {
                for (int i = 0; i < NewValue.Length; i++)
                {
                    this.transformedContent[pos + i] = NewValue[i];
                }
                return;
            }
            
            // determine common start and end
            int cnt = Math.Min(oldValueLength, NewValue.Length);
            int cur = pos;
            while (cnt > 1)
            {
                if (this.transformedContent[cur + oldValueLength - 1] != NewValue[NewValue.Length - 1])
                {
                    break;
                }
                --oldValueLength;
                NewValue = NewValue.Substring(0, NewValue.Length - 1);
                --cnt;
            }
            while (cnt > 1)
            {
                if (this.transformedContent[cur] != NewValue[0])
                {
                    break;
                }
                ++cur;
                --oldValueLength;
                NewValue = NewValue.Substring(1);
                --cnt;
            }
            // originalEndPos is the last overwritten character; its position range takes in the
            // removed or inserted span.
            int originalEndPos = -1;
            if (cnt > 0) {
                originalEndPos = cur + cnt - 1;
            }

            if (cnt > 0)
            {
                //  replace common parts by NewValue characters up
                //  to one character left
                for (int i = 0; i < cnt; i++)
                {
                    this.transformedContent[cur + i] = NewValue[i];
                }
                cur += cnt;
                oldValueLength -= cnt;
                NewValue = NewValue.Substring(cnt);
                cnt = 0;
            }

            if (oldValueLength > NewValue.Length)
            {
                if (originalEndPos >= 0) {
                    // When text shrinks, the last kept character takes the maximum original
                    // position of the last removed one. Example: "abc"→"x" lets x cover original
                    // 0..2.
                    this.maximumPositions[originalEndPos] = this.maximumPositions[originalEndPos + oldValueLength - NewValue.Length];
                }
                this.transformedContent.Remove(cur + NewValue.Length, oldValueLength - NewValue.Length);
                this.minimumPositions.RemoveRange(cur + NewValue.Length, oldValueLength - NewValue.Length);
                this.maximumPositions.RemoveRange(cur + NewValue.Length, oldValueLength - NewValue.Length);
            }
            if (oldValueLength < NewValue.Length)
            {
     
                //  because of an added letter, every following letter must have a different
                //  backtransformation position, glueing NewValue to the exsting content
                //  does avoid reevaluation of the backtransformation for an modified string position
                //  and a different evaluation for the following character positions.
                //  Added letters are spread over the whole newValue text, every another newValues letter
                //  is also taken for the origValue.
                transformedContent.Insert(cur + oldValueLength, NewValue.Substring(oldValueLength));



                //  as Pos + NewValue.Length may be > minimumPositions.Count,
                //  the current position is checked. Insert is used to maintain
                //  proper position.
                if (cur + oldValueLength < this.minimumPositions.Count)
                {
                    //  if oldValueLength was 0, the inserted characters take the range of the character they precede
                    int insertAt = (originalEndPos + oldValueLength >= 0) ? originalEndPos + oldValueLength : cur + oldValueLength;
                    int posmin = this.minimumPositions[insertAt];
                    int posmax = this.maximumPositions[insertAt];



                    // Each inserted character copies the range of the character it follows, so
                    // the new text maps back to the same original span.
                    for (int i = oldValueLength; i < NewValue.Length; i++)
                    {
                        this.minimumPositions.Insert(insertAt, posmin);
                        this.maximumPositions.Insert(insertAt, posmax);
                    }
                }
                else
                {
                    // Appending at the end: new characters point from the preceding character to
                    // the end of the original.
                    int posmin = cur + oldValueLength - 1 >= 0 ? this.minimumPositions[cur + oldValueLength - 1] : 0;
                    int posmax = this.origContent.Length - 1;
                    for (int i = oldValueLength; i < NewValue.Length; i++)
                    {
                        this.minimumPositions.Add(posmin);
                        this.maximumPositions.Add(posmax);
                    }
                }
            }
            // pos moves by the length change, so callers stay aligned with the text that follows.
            pos = pos + (NewValue.Length - oldValueLength);
        }

        /// <summary>
        /// This function backtransforms the start position and the length
        /// of a found feature text as occurred in the transformed record.
        /// So the feature text is again contained in the original string.
        /// </summary>
        /// <param name="featureStart">The starting position and the length of the found feature text</param>
        public void BackTransform(FeatureStart featureStart)
        {
            int start = featureStart.Start;
            int length = featureStart.Length;

            // A negative start is cut to 0 and the length shortened by the same amount.
            if (start < 0)
            {
                length += start;
                start = 0;
            }

            featureStart.Start = this.minimumPositions[start];
            // Caps the feature so that its last character stays inside the position lists.
            if (start + length - 1 >= this.minimumPositions.Count)
            {
                length = this.minimumPositions.Count - start;
            }
            featureStart.Length = (this.maximumPositions[start + length - 1] - featureStart.Start) + 1;
            if (featureStart.Start + featureStart.Length > origContent.Length)
            {
                featureStart.Length = origContent.Length - 1 - featureStart.Start;
            }
            // Value is always taken from the original, untransformed text.
            featureStart.Value = origContent.Substring(featureStart.Start, featureStart.Length);
        }
    }
}
