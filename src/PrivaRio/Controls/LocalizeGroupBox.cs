/*
 * Shows the current configuration language as the group box caption, read from the
 * "ConfigLanguageOption" option and formatted through the "LocalizeGroupBox.LocalizableTexts"
 * string. Initialize must be called before use: it stores the app state, subscribes to option
 * changes, reads the current language and sets the title. ResetValues removes that same
 * subscription. The title is recomputed whenever the language option changes and whenever the
 * visibility changes.
 */
using System;
using System.Windows.Forms;
using AlraVia.Cafe.Events;
using AlraVia.Cafe.Options;
using AlraVia.Cafe.Util;
using System.Globalization;
using AlraVia.Cafe.Model;

namespace AlraVia.Cafe.Controls
{
    public class LocalizeGroupBox : GroupBox
    {
        /// <summary>
        /// Kept so that ResetValues can remove the exact delegate that Initialize added.
        /// </summary>
        private AfterOptionChangeEventHandler appStateOptionChangeHandler;
        private string currentLangCode;
        private AppState appState;

        public LocalizeGroupBox()
            : base()
        {

        }
        public void Initialize(AppState appState)
        {
            this.appState = appState;
            if (appState != null)
            {
                appStateOptionChangeHandler = new AfterOptionChangeEventHandler(AppState_OptionChange);
                appState.AfterOptionChange += appStateOptionChangeHandler;
            }

            // If the option is missing or has no value, currentLangCode stays null and the title
            // is left unchanged.
            IOption langOption = IXCafe.OptionManager.GetOption("ConfigLanguageOption");
            if (langOption != null && langOption.Value != null)
                currentLangCode = langOption.Value as string;
            
            UpdateLocalizableGroupBoxTitle(currentLangCode);

            this.VisibleChanged += new EventHandler(LocalizeGroupBox_VisibleChanged);
        }

        public void ResetValues()
        {
            if (appState != null && appStateOptionChangeHandler != null)
                appState.AfterOptionChange -= appStateOptionChangeHandler;
        }

        /// <summary>
        /// Only changes to the language option with a non-null value update the title; all other
        /// options are ignored.
        /// </summary>
        private void AppState_OptionChange(object sender, AfterOptionChangeEventArgs e)
        {
            IOption option = e.Option;
            // if language options have changed, update the title
            if (option.Id == "ConfigLanguageOption" && option.Value != null)
            {
                currentLangCode = option.Value as string;
                UpdateLocalizableGroupBoxTitle(currentLangCode);
            }
        }

        private void UpdateLocalizableGroupBoxTitle(string languageCode)
        {
            string englishName = languageCode;

            // if no language is selected, do not update the group box
            if (englishName == null || englishName == "")
                return;

            // if locales are not Neutral, try to obtain the English name
            if (englishName != LocalizedString.DefaultLanguageString)
            {
                try
                {
                    // Codes stored with underscores, such as "en_US", become "en-US" for
                    // CultureInfo. An unknown code throws ArgumentException, which is logged, and
                    // the raw code is then shown instead.
                    CultureInfo cultureInfo = new CultureInfo(languageCode.Replace('_', '-'));
                    englishName = cultureInfo.EnglishName;
                }
                catch (ArgumentException exception)
                {
                    CafeLog.WriteMessage(LogType.Error, exception, 
                        "Error trying to get English locale name", false);
                }
            }

            // The neutral default language string skips the culture lookup and is passed to the
            // format string unchanged.
            this.Text = IXCafe.FormatString("LocalizeGroupBox.LocalizableTexts", englishName);
        }

        private void LocalizeGroupBox_VisibleChanged(object sender, EventArgs e)
        {
            // refreshes the English locale name in the text
            UpdateLocalizableGroupBoxTitle(currentLangCode);
        }
    }
}
