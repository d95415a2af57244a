using System;
using System.Collections.Generic;

namespace RsoApi
{
	/// <summary>
	/// The languages selected in a language selection control, handed on with its SelectionChanged event.
	/// </summary>
	public class LanguagesEventArgs : EventArgs
	{
		public LanguagesEventArgs(List<Language> languages)
		{
			Languages = languages;
		}

		public List<Language> Languages { get; private set; }
	}
}
