using System.Collections;
using AlraVia.Base;
using AlraVia.Base.Exceptions;

namespace AlraVia.Customization.Model.Project.WS
{
	/// <summary>
	/// Special iterator to be used with qualifier conditions.
	/// </summary>
	internal class QualifierConditionIterator : AlraVia.Customization.Model.ParametrizedTextIterator
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="text">The qualifier condition text</param>
		/// <param name="openingBrackets">The opening bracket</param>
		/// <param name="closingBrackets">The closing bracket</param>
		public QualifierConditionIterator( string text, string openingBrackets, string closingBrackets )
            : base(text, openingBrackets, closingBrackets)
		{
		}

		/// <summary>
		/// Returns the enumerator used in the foreach iteration of the ParametrizedText class.
		/// </summary>
		/// <returns>The enumerator object to be used in a foreach iteration of the ParametrizedText</returns>
		public override IEnumerator GetEnumerator()
		{
			// The text is split into plain text, bracket, parameter and closing-bracket items;
			// isFirstItem stays true until the first item other than a bracket operator has been
			// yielded.
			int index = 0;
			bool isFirstItem = true;

			while(true)
			{
				int startIndex = GetNextBracketIndex( text, true, index );

				if( -1 == startIndex )
				{
					break;
				}
				else
				{
					int displayTextLength = startIndex - index;
					if ( 0 < displayTextLength )
					{
						yield return new IteratorItem( false, false, false, text.Substring( index, displayTextLength ), isFirstItem );
						isFirstItem = false;
					}
				}

                // A '<' used as a comparison operator is passed through as plain text, and
                // scanning resumes at the next character.
                if (IsBracketOperator(bracketType, startIndex))
                {
                    // A bracket operator does not clear isFirstItem.
                    yield return new IteratorItem(false, false, false, openingBrackets[bracketType].ToString(), isFirstItem);
                    index = startIndex + 1;
                }
                else
                {
                    yield return new IteratorItem(false, true, false, openingBrackets[bracketType].ToString(), isFirstItem);
                    isFirstItem = false;

                    int endIndex = GetNextBracketIndex(text, false, startIndex + 1);

                    // A closing bracket only ends the parameter when the quote count between the
                    // brackets is even, so a bracket character inside a quoted literal does not
                    // cut the parameter short.
                    if ((-1 != endIndex) && (QuoteCountIsEven(text, startIndex, endIndex)))
                    {
                        yield return new IteratorItem(true, false, false, text.Substring(startIndex + 1, endIndex - startIndex - 1), isFirstItem);
                        yield return new IteratorItem(false, true, false, closingBrackets[bracketType].ToString(), isFirstItem);
                    }
                    else
                    {
                        // When there is no matching close, the rest of the text is yielded as one
                        // unterminated item and iteration ends, so no trailing text item follows.
                        yield return new IteratorItem(false, false, true, text.Substring(startIndex + 1), isFirstItem);
                        yield break;
                    }

                    index = endIndex + 1;
                }
			}

			// This emits any text left after the last parameter.
			if(index < text.Length)
			{
				yield return new IteratorItem( false, false, false, text.Substring( index ), isFirstItem );
				isFirstItem = false;
			}
		}

#region private members
        private bool IsBracketOperator(int bracketType, int index)
        {
            bool isBracketOperator = false;
            string bracket = openingBrackets[bracketType].ToString();
            // The index + 1 bound check means a '<' as the very last character is treated as a
            // parameter opener.
            if (bracket == "<" && index + 1 < text.Length)
            {
                string nextChar = text.Substring(index + 1, 1);
                //Checks if the opening bracket followed by a white space, another opening bracket or an '=' sign,
                if (nextChar == " " || nextChar == "<" || nextChar == "=")
                {
                    isBracketOperator = true;
                }
            }
            return isBracketOperator;
        }
#endregion
	}
}
