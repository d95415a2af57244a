namespace DrabeTix.Diagnostics.Tracing
{
	using System;
	using System.Text.RegularExpressions;

	/// <summary>
	/// Stores possible list specific options like: caseSensitive and matchWholeWord.
	/// </summary>
	public class FindFilter
	{
		bool	matchCase				= false;
		bool	matchWholeWord			= false;
		bool	regularExpression		= false;

		string	regexExpression			= string.Empty;
		string	expression				= string.Empty;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public FindFilter()
		{
		}

		public FindFilter(string expression, bool matchCase, bool matchWholeWord, bool regularExpression)
		{
			Expression				= expression;
			MatchCase				= matchCase;
			MatchWholeWord			= matchWholeWord;
			RegularExpression		= regularExpression;
		}

		/// <summary>
		/// Expression to match the current string values against.
		/// </summary>
		public string Expression
		{
			get { return expression; }
			set 
			{ 
				expression		= value;
				// Each setter rebuilds the pattern, so the cached pattern always matches the
				// current options.
				BuildRegexExpression();
			}
		}

		/// <summary>
		/// Specifies if the expression is case sensitive or not.
		/// </summary>
		public bool MatchCase
		{
			get { return matchCase; }
			set 
			{ 
				matchCase = value; 
				BuildRegexExpression(); 
			}
		}

		/// <summary>
		/// Specifies if the expression text should be found as a complete word.
		/// </summary>
		public bool MatchWholeWord
		{
			get { return matchWholeWord; }
			set 
			{ 
				matchWholeWord = value; 
				BuildRegexExpression(); 
			}
		}

		/// <summary>
		/// Specifies if the expression executed with the regular expression matcher.
		/// </summary>
		public bool RegularExpression
		{
			get { return regularExpression; }
			set 
			{ 
				regularExpression = value; 
				BuildRegexExpression(); 
			}
		}

		/// <summary>
		/// Checks if the specified message matches up against the current filter.
		/// </summary>
		/// <param name="message">TraceMessage to check the current filter against.</param>
		public bool IsVisible(TraceMessage message)
		{
			// Always visible if the filter is empty.
			if (Expression == string.Empty)
				return true;

			// An invalid user pattern throws from Regex.IsMatch; the catch shows the message
			// rather than hiding everything.
			try
			{
				// Match the message against the built expression.
				if (Regex.IsMatch(message.Message, regexExpression, MatchCase ? 0 : RegexOptions.IgnoreCase))
					return true;
			}
			catch
			{
				// Parsing failed show the message.
				return true;
			}

			// A pattern that parses but does not match hides the message.
			return false;
		}

		/// <summary>
		/// Internal method of converting the current filter to a regular expression in string format.
		/// </summary>
		private void BuildRegexExpression()
		{
			// The regular expression is identical if RegularExpression is set to true.
			regexExpression = Expression;

			// Can't convert a real regexp into a reglar expression.
			if (!RegularExpression)
			{
				// Convert simple text to regexp syntax.
				regexExpression = Regex.Escape(regexExpression).Replace(@"\ ", @"\s");

				// Plain text is escaped, so characters such as "." or "(" match literally;
				// spaces become \s, e.g. "a b" becomes "a\sb", and with whole-word
				// "\ba\sb\b".
				if (MatchWholeWord)
					regexExpression = @"\b" + regexExpression + @"\b";
			}
		}
	}
}
