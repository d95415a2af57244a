using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Text;

namespace DrabeTix.SnapMatch.Core
{
    /// <summary>
    /// Same replacement rules as TransformString but without position tracking; BackTransform
    /// always throws.
    /// </summary>
    public class TransformStringNoBackTransform : ITransformString
    {
		private StringBuilder transformedContent;

		public TransformStringNoBackTransform(string value)
		{
            this.transformedContent = new StringBuilder(value, (int)(value.Length * 1.1));

            this.Replace("\r\n", "\n");
		}

		public override string ToString()
        {
            return this.transformedContent.ToString();
        }

		public void Replace(string searchFor, string replaceWith)
		{
			if( searchFor.StartsWith("REGEX:") )
			{
				this.ReplaceRegex(searchFor.Substring(6), replaceWith);
				return;
			}
			else if( searchFor.StartsWith("PREDEFINED:") )
			{
				PerformPredefinedReplacements(searchFor, this.transformedContent);
				return;
			}

			if( searchFor.Length == replaceWith.Length )
			{
				// StringBuilder.Replace returns the same instance, so the assignment changes
				// nothing.
				transformedContent = transformedContent.Replace(searchFor, replaceWith);
				return;
			}

			int pos = 0;
			int len = Math.Min(searchFor.Length, replaceWith.Length);
			int max = searchFor.Length;
			while( pos < this.transformedContent.Length )
			{
				bool found = true;
				for( int i = 0; i < max; i++ )
				{
					if( (pos + i >= this.transformedContent.Length) ||
						(searchFor[i] != this.transformedContent[pos + i]) )
					{
						found = false;
						break;
					}
				}
				if( found == true )
				{
					ReplaceAt(ref pos, max, replaceWith);
					pos += replaceWith.Length;
					if( max == 0 )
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
		/// This function replaces specific characters in the input
		/// string without regards to line or sentence structure.
		/// </summary>
		/// <param name="searchFor">The search pattern.</param>
		/// <param name="transformedContent">The string with the characters replaced.</param>
		public static void PerformPredefinedReplacements(string searchFor, StringBuilder transformedContent)
		{
			// Prefixes other than JAPAN or THAI leave the text unchanged.
			if( searchFor.StartsWith("PREDEFINED:JAPAN") )
			{
				ReplaceJapan(transformedContent);
				return;
			}
			else if( searchFor.StartsWith("PREDEFINED:THAI") )
			{
				ReplaceThai(transformedContent);
				return;
			}
		}


		/// <summary>
		/// This function replaces specific characters in the input
		/// string without regards to line or sentence structure.
		/// </summary>
		/// <param name="transformedContent">The string with the characters replaced.</param>
		public static void ReplaceJapan(StringBuilder transformedContent)
        {
            for( int i = 0; i < transformedContent.Length; i++ )
            {
                char c = transformedContent[i];
                if (c == '\u4E00') {//    SIGN FOR NEW ENTRY (then just after this sign, there is also a space/(ASCII:32), also it must have been preceded by a space/ASCII:32 when given to here)
                    transformedContent[i] = '-';
                    continue;
                } else if (c >= '\uFF01' && c < '\uFF5F') {
                    // Maps the full-width forms U+FF01..U+FF5E onto ASCII U+0021..U+007E one to
                    // one, keeping the length.
                    transformedContent[i] = (char)(c - '\uFF01' + 0x21);
                    continue;
                }
            }
        }

		/// <summary>
		/// This function replaces specific characters in the input
		/// string without regards to line or sentence structure.
		/// </summary>
		/// <param name="transformedContent">The string with the characters replaced.</param>
		public static void ReplaceThai(StringBuilder transformedContent)
        {
            for (int i = 0; i < transformedContent.Length; i++)
            {
                // Folds several Thai characters into one, one for one, so the length never
                // changes.
                switch (transformedContent[i])
                {
					case '\u0E36': transformedContent[i] = '\u0E35'; break;
					case '\u0E37': transformedContent[i] = '\u0E35'; break;
					case '\u0E49': transformedContent[i] = '\u0E31'; break;
						//	Sawngaew seems to be a problem here
					case '\u0E04': case '\u0E15': transformedContent[i] = '\u0E14'; break;
						//	Sara Aw -> Sara A seems to be a problem here
					case '\u0E27': transformedContent[i] = '\u0E32'; break;
				}
			}
		}

		private void ReplaceRegex(string pattern, string replace)
		{
			Regex r = new Regex(pattern);

			int pos = 0;
			int lastpos = -1;
			while( pos <= this.transformedContent.Length )
			{
				Match m = r.Match(this.transformedContent.ToString(), pos);
				if( m.Success == false )
				{
					break;
				}
				string replacement = m.Result(replace);

				pos = m.Index;
				if( pos < lastpos )
				{
					pos++;
					continue;
				}
				lastpos = pos + replacement.Length;

				ReplaceAt(ref pos, m.Length, replacement);

				if( m.Length == 0 ) 
				{
					pos++;
				}
				pos += replacement.Length;
			}
		}

		public void ReplaceAt(ref int pos, int oldValueLength, string NewValue)
		{
			// Overwrites the overlap, then removes or inserts the rest; pos itself is not moved
			// here.
			int cnt = Math.Min(oldValueLength, NewValue.Length);
			for (int i = 0; i < cnt; i++)
			{
				this.transformedContent[pos + i] = NewValue[i];
			}

			if (oldValueLength > NewValue.Length)
			{
				this.transformedContent.Remove(pos + cnt, oldValueLength - NewValue.Length);
			}
			if (oldValueLength < NewValue.Length)
			{
				transformedContent.Insert(pos + cnt, NewValue.Substring(cnt));
			}
		}

        public void BackTransform(FeatureStart featureStart)
        {
            throw new NotSupportedException("Back transformation is not supported by this transformation.");
        }



    }
}
