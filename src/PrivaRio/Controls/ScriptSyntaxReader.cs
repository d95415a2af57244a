using System;
using System.Resources;
using System.Reflection;
using System.Collections;

namespace AlraVia.Cafe.Controls
{
	/// <summary>
	/// Loads keyword, function, comment and quote tokens for one language from the ScriptSyntax
	/// resources.
	/// </summary>
	public class ScriptSyntaxReader
	{
		/// <summary>
		/// Supported script languages.
		/// </summary>
		public enum Language
		{
			VBScript,
			JScript,
		}
	        
		#region Public and Protected

		/// <summary>
		/// Constrcutor of the Reader for Script Language.
		/// </summary>
		/// <param name="scriptLanguage">Determining Script Language.</param>
		public ScriptSyntaxReader(Language scriptLanguage)
		{
			this.scriptLanguage = scriptLanguage;

			// Fill keyword array
			FillArrays();
		}

		/// <summary>
		/// Query for a keyword.
		/// </summary>
		/// <param name="s">String you provide.</param>
		public bool IsKeyword(string s)
		{
			// Search in keywords Array
			int index = keywords.BinarySearch(s);

			// Bolean result by that index
			return index >= 0;
		}

		/// <summary>
		/// Query for a function.
		/// </summary>
		/// <param name="s">String you provide.</param>
		public bool IsFunction(string s)
		{
			// Search in functions Array
			int index = functions.BinarySearch(s);

			// Bolean result by that index
			return index >= 0;
		}

		/// <summary>
		/// Query for a Comments.
		/// </summary>
		/// <param name="s">String you provide.</param>
		public bool IsComment(string s)
		{
			// Search in Comment Array
			int index = comments.BinarySearch(s);

			// Bolean result by that index
			return index >= 0;
		}

		/// <summary>
		/// Query for Quotes.
		/// </summary>
		/// <param name="s">String you provide.</param>
		public bool IsQuote(string s)
		{
			// Quotes are not sorted, so a linear IndexOf is used instead of BinarySearch.
			int index = quotes.IndexOf(s);

			return 0<=index;
		}


		#endregion

		#region Private
		/// <summary>
		/// Used to build the resource keys, e.g. JScript gives "JScript.Keywords".
		/// </summary>
		Language scriptLanguage = Language.JScript;

		// Arrays of tokens
		ArrayList keywords  = new ArrayList();
		/// <summary>
		/// keywords, functions and comments must stay sorted for BinarySearch; an entry added
		/// without a new Sort breaks the lookups. Matching is case-sensitive.
		/// </summary>
		ArrayList functions = new ArrayList();
		ArrayList comments  = new ArrayList();
		ArrayList quotes    = new ArrayList();

		/// <summary>
		/// This method fetches the tokens out of the resource space.
		/// </summary>
		private void FillArrays ()
		{
			// Name of resource file
			string baseName = "AlraVia.Cafe.Controls.ScriptSyntax";

			// Get current assembly
			Assembly currentAssemly	= Assembly.GetExecutingAssembly();

			// Instanciate resource reader
			ResourceManager manager = new ResourceManager (baseName, currentAssemly);

			// Prefix contributes Script Language setting
			string prefix = scriptLanguage.ToString() + '.';

			// A missing resource returns null and leaves that list empty, so every lookup on it
			// returns false.
			string keywordSource = manager.GetString (prefix+"Keywords");

			if (keywordSource != null)
			{
				// Words are separated by single spaces; two spaces in a row add an empty entry.
				string[] arrayOfWords = keywordSource.Split(' ');

				// And copy
				for(int i=0; i<arrayOfWords.Length; i++)
					keywords.Add(arrayOfWords[i]);

				// Sorted for binary search
				keywords.Sort();
			}

			// Get another directive
			string functionSource = manager.GetString(prefix+"Functions");

			if (functionSource != null)
			{
				string[] arrayOfWords = functionSource.Split(' ');

				// And copy
				for(int i=0; i<arrayOfWords.Length; i++)
					functions.Add(arrayOfWords[i]);

				// Sorted for binary search
				functions.Sort();
			}

			// Comments
			string commentSource = manager.GetString(prefix+"Comments");

			if (commentSource != null)
			{
				string[] arrayOfWords = commentSource.Split(' ');

				// And copy
				for(int i=0; i<arrayOfWords.Length; i++)
					comments.Add(arrayOfWords[i]);

				// Sorted for binary search
				comments.Sort();
			}

			// Quotes are not sorted
			string quoteSource = manager.GetString(prefix+"Quotes");

			if (quoteSource != null)
			{
				string[] arrayOfWords = quoteSource.Split(' ');

				// And copy
				for(int i=0; i<arrayOfWords.Length; i++)
					quotes.Add(arrayOfWords[i]);
			}
		}

		#endregion
	}
}
