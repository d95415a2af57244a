using System.Collections.Generic;

namespace RsoApi
{
	/// <summary>
	/// Buttons/CheckBoxes/.. to select the languages depending the options
	/// </summary>
	public interface ILanguageSelectionControl
	{
		#region Properties

		/// <summary>
		/// </summary>
		List<Language> SelectedLanguages
		{
			get;
			set;
		}

		/// <summary>
		/// </summary>
		List<Language> AllLanguages
		{
			// Write-only: the control receives the full list of languages but never returns it to
			// callers.
			set;
		}

		#endregion Properties

		#region Events

		/// <summary>
		/// </summary>
		event System.EventHandler<LanguagesEventArgs> SelectionChanged;

		#endregion Events
	}
}
