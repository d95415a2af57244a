/*
 * Reduces an SQL statement to a short label by truncating it and keeping either the text of a
 * leading comment or the part before the first comparison operator. Spaces and line breaks are
 * then replaced with underscores.
 */
using System;
using System.Collections.Generic;

namespace DrabeTix.Dispatch.Instrumentation
{
    public static class InstrumentationFilter
    {
        public static string GetSelectInitials(string select)
        {
            // select must not be null; truncation to 60 characters happens before trimming, so
            // leading whitespace counts against the limit.
            int sqlMaxLength = 60;
            int idx = 0;
            // remove irrelvant text
            if (select.Length > sqlMaxLength)
                select = select.Remove(sqlMaxLength);
            select = select.Trim();

            // remove comment
            if (select.StartsWith("/*")) // comment style /* */
                select = GetSubstringTo(select.Substring(2), "*/");
            else if (select.StartsWith("--")) // comment style --
                select = GetSubstringTo(select.Substring(2), "\n");
            else // remove WHEre clause from sql
                // .. WHERE field < value ==> ..
                if (0 < (idx = select.IndexOfAny("<>=".ToCharArray())))
                    select = select.Substring(0, idx);

            select = select.Trim();
            // replace spaces an return codes
            select = select.Replace(' ', '_');
            select = select.Replace('\n', '_');
            select = select.Replace('\r', '_');
            return select;
        }

        private static string GetSubstringTo(string select, string to)
        {
            int idx = select.IndexOf(to);
            // Without the closing marker the whole remaining text is kept, e.g. a comment cut off
            // by the 60-character truncation.
            if (idx < 0) idx = select.Length;
            select = select.Substring(0, idx);
            return select.Trim();
        }
    }
}
