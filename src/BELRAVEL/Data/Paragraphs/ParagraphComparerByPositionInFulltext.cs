/*
 * Orders paragraphs by where their words lie in the full text, so both paragraphs must carry a
 * Word.
 */
using System.Collections.Generic;

namespace BELRAVEL.Data.Paragraphs
{
	using Word = BELRAVEL.Data.Paragraphs.Text.Word;
	internal class ParagraphComparerByPositionInFulltext : IComparer<IParagraph>
    {
        public int Compare(IParagraph a, IParagraph b)
        {
            return a.Word.PositionInFulltext.CompareTo(b.Word.PositionInFulltext);
        }
    }
}
