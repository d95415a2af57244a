/*
 * Replaces each character that has a registered mapping with its replacement string, while runs of
 * unmapped characters are copied unchanged into a builder.
 */
using System;
using System.Text;
using System.Collections.Generic;

namespace DrabeTix.Runtime.Design
{
	internal class CharacterConverter
	{
		private Dictionary<char, string> criticals = new Dictionary<char, string>();

        #region public methods
		public CharacterConverter()
		{		
		}

		public void AddItems(char oldValue, string newValue)
		{
			// Adding a character that is already mapped throws, so each character keeps exactly
			// one replacement.
			criticals.Add(oldValue, newValue);
		}

		public void Clear()
		{
			criticals.Clear();
		}

		public string Convert(string text)
		{
			StringBuilder converted = new StringBuilder();
			int startIndex = 0;

			for (int index = 0 ; index < text.Length ; index++)
			{
				char currChar = text[index];

				if (criticals.ContainsKey(currChar))
				{
					converted.Append(text.Substring(startIndex, index - startIndex));
					converted.Append(criticals[currChar]);
					startIndex = index + 1;
				}
			}

			// Copies the tail after the last match; with 'x' mapped to "yy", the input "axb" gives
			// "ayyb".
			converted.Append(text.Substring(startIndex));

			return converted.ToString();		
		}
		#endregion
    }
}
