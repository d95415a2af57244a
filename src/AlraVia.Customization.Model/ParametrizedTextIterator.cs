using System;
using System.Collections;

namespace AlraVia.Customization.Model
{
	/// <summary>
	/// ParametrizedTextIterator is a class to interpret texts that contain a brackets defined part.
	/// It provides as a result an enumeration of IteratorItems. Iterator items consist of:
	/// 1. The text with the string values which are located in quotes './"; therefore multilanguage brackets can be used as the main text can contain [ and (
	/// 2. The brackets ' (, [ < depending of the initialization
	/// 3. Errors in case that we have a bracket issue of open, closed prenthenses
	/// </summary>
	public class ParametrizedTextIterator : IEnumerable
	{
		/// <summary>
		/// IteratorItem represents an item of the enumeration
		/// </summary>
		public class IteratorItem
		{
			/// <summary>
			/// The constructor
			/// </summary>
			/// <param name="isParameter">True iff the item is a string parameter</param>
			/// <param name="isBracket">True iff the item is a bracket</param>
			/// <param name="isError">True iff the is an error in the item</param>
			/// <param name="text">Text string of the item</param>
			/// <param name="isFirstItem">True iff this is the first item of the current enumeration</param>
			public IteratorItem
				(
				 bool   isParameter,
				 bool   isBracket,
				 bool   isError,
				 string text,
				 bool   isFirstItem
				)
			{
				this.isParameter = isParameter;
				this.isBracket   = isBracket  ;
				this.isError     = isError    ;
				this.text        = text       ;
				this.isFirstItem = isFirstItem;
			}

			/// <summary>
			/// True iff the item is a string parameter
			/// </summary>
			public bool   isParameter;

			/// <summary>
			/// True iff the item is a bracket
			/// </summary>
			public bool   isBracket  ;

			/// <summary>
			/// True iff there is an error in the item
			/// </summary>
			public bool   isError    ;

			/// <summary>
			/// Text string of the item
			/// </summary>
			public string text       ;

			/// <summary>
			/// True iff this is the first item of the current enumeration
			/// </summary>
			public bool   isFirstItem;
		}

		/// <summary>
		/// The text to be interpreted
		/// </summary>
		protected string text;

		/// <summary>
		/// The valid opening brackets
		/// </summary>
		protected string openingBrackets;

		/// <summary>
		/// The valid closing brackets
		/// </summary>
		protected string closingBrackets;

		/// <summary>
		/// Index of the bracket type which is currently parsed
		/// </summary>
		protected int bracketType;

		/// <summary>
		/// The constructor
		/// </summary>
		/// <param name="text">Text to be parsed</param>
		/// <param name="openingBrackets">String of possible opening brackets</param>
		/// <param name="closingBrackets">String of possible closing brackets</param>
		public ParametrizedTextIterator(string text, string openingBrackets, string closingBrackets)
		{
			this.text = text;
			this.openingBrackets = openingBrackets;
			this.closingBrackets = closingBrackets;

			this.bracketType = 0;
		}

		/// <summary>
		/// Gets the IEnumerator for an IEnumerable
		/// </summary>
		/// <returns>The IEnumerator</returns>
		public virtual IEnumerator GetEnumerator()
		{
            // tempIndex marks the start of the text not yet returned; isFirstItem stays true only
            // until the first item is yielded.
            int tempIndex = 0;
            bool isFirstItem = true;

			while (true)
			{
				// Get the next opening bracket
				int openingBracketIndex = GetNextBracketIndex(this.text, true, tempIndex);
				// With no opening bracket left, the loop ends and any remaining text is returned
				// as one plain item after it.
				if (-1 == openingBracketIndex)
				{
					// there is no further opening bracket in this.text, iteration can be finished
					break;
				}

				// If we have string before the bracket, return the string
				int openingStringIndex = openingBracketIndex - tempIndex;
				// Zero length means the bracket directly follows the previous closing bracket or
				// the start, so no empty text item is yielded.
				if (0 < openingStringIndex)
				{
					yield return new IteratorItem(false, false, false, this.text.Substring(tempIndex, openingStringIndex), isFirstItem);
					isFirstItem = false;
				}

				// return the opening bracket
				yield return new IteratorItem(false, true, false, this.openingBrackets[this.bracketType].ToString(), isFirstItem);
				isFirstItem = false;

				// Iterate to the next closing bracket
				int closingBracketIndex = GetNextBracketIndex(this.text, false, openingBracketIndex + 1);
				// An odd quote count between the brackets means the closing bracket lies inside a
				// quoted string, so it is treated like a missing bracket.
				if (-1 != closingBracketIndex && QuoteCountIsEven(this.text, openingBracketIndex, closingBracketIndex))
				{
					// Return the found language parameter, and the found closing bracket
					yield return new IteratorItem(true, false, false, this.text.Substring(openingBracketIndex + 1, closingBracketIndex - openingBracketIndex - 1), isFirstItem);
					isFirstItem = false;
					yield return new IteratorItem(false, true, false, this.closingBrackets[this.bracketType].ToString(), isFirstItem);
					isFirstItem = false;
				}
				else
				{
					// Return an error message
					yield return new IteratorItem(false, false, true, this.text.Substring(openingBracketIndex + 1), isFirstItem);
					yield break;
				}

				// Update tempIndex
				tempIndex = closingBracketIndex + 1;
			}

			// return the rest of this.text if there is a rest
			if (tempIndex < this.text.Length)
			{
				yield return new IteratorItem(false, false, false, this.text.Substring(tempIndex), isFirstItem);
				isFirstItem = false;
			}
		}

		/// <summary>
		/// Returns the index of the earliest valid bracket in text which is located after startIndex
		/// </summary>
		/// <param name="text">Text to find a valid openening or closing bracket inside</param>
		/// <param name="openingBracket">true, iff the opening bracket is searched for</param>
		/// <param name="startIndex">index to start of the search</param>
		/// <returns></returns>
		protected int GetNextBracketIndex(string text, bool openingBracket, int startIndex)
		{
			// Opening searches restart at type -1 and are raised to 0 inside the loop; closing
			// searches keep the type of the last opening bracket.
			if (openingBracket)
				bracketType = -1;
			int result = -1;
			do
			{
				if (openingBracket)
					bracketType++;

				// The opening and closing strings must have matching lengths and order, since both
				// are indexed by the same bracketType.
				char bracketChar = (openingBracket) ? this.openingBrackets[this.bracketType] : this.closingBrackets[this.bracketType];
				result = this.GetNextBracketIndex(text, bracketChar, startIndex);
			}
			// Give the first opening bracket type which is found outside language parameters
			while (-1 == result &&
				openingBracket &&
				this.bracketType < this.openingBrackets.Length - 1);

			return result;
		}

		/// <summary>
		/// Returns the first index of bracketChart which is located after startIndex in text
		/// and starts a string value to be replaced (i.e. is bracket which is located outside any language parameter)
		/// If such an opening bracket or closing bracket can't be found, -1 will be returned.
		/// </summary>
		/// <param name="text">The text to search the opening bracket character in</param>
		/// <param name="bracketChar">The bracket character to be searched</param>
		/// <param name="startIndex">Start index of the search</param>
		/// <returns>First index of valid opening bracket bracketChar after startIndex, -1 if such an index cant be found</returns>
		private int GetNextBracketIndex(string text, char bracketChar, int startIndex)
		{
			int result = -1;

			// Get the index of the first opening bracket
			int openingBracketIndex = this.text.IndexOf(bracketChar, startIndex);
			while (-1 != openingBracketIndex)
			{
				// Quotes are counted from startIndex, so a bracket counts as outside quotes only
				// if an even number of '"' lies between startIndex and the bracket.
				if (QuoteCountIsEven(text, startIndex, openingBracketIndex))
				{
					// We have found an opening bracket of the searched type which is located outside a language parameter definition
					result = openingBracketIndex;
					// stop the while loop
					break;
				}

				// search for the next opening bracket
				openingBracketIndex = this.text.IndexOf(bracketChar, openingBracketIndex + 1);
			}

			return result;
		}

		/// <summary>
		/// Returns true iff the count of quote brackets in text between startIndex and endIndex is even
		/// </summary>
		/// <param name="text">Text to count quote brackets in</param>
		/// <param name="startIndex">Start index of the search</param>
		/// <param name="endIndex">End index of the search</param>
		/// <returns>True iff the count of quote brackets in text between startIndex and endIndex is even</returns>
		protected bool QuoteCountIsEven(string text, int startIndex, int endIndex)
		{
			int quoteCounter = 0;

			// A -1 on either side counts as zero quotes, which is even.
			if ( (-1 != startIndex) && (-1 != endIndex) )
			{
				// Get quote count between start index and end index
				for (int quoteIndex = this.text.IndexOf("\"", startIndex); -1 != quoteIndex && quoteIndex < endIndex; quoteIndex = this.text.IndexOf("\"", quoteIndex + 1))
				{
					quoteCounter++;
				}
			}

			// Integer division drops the remainder, so this is true only for even counts, e.g.
			// 3/2*2 = 2 != 3.
			return (2 * (quoteCounter / 2) == quoteCounter);
		}
	}
}
