using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System;
using AlraVia.Cafe.Config;
using AlraVia.Cafe.Util;

namespace AlraVia.Cafe.Options {


    /// <summary>
    /// Manages options so that they can be created and persisted easily.
    /// </summary>
    public class OptionManager {
        #region Member variables

        /// <summary>
        /// When false, configuration-sourced options are read only from the config file and are
        /// never written back to the user settings.
        /// </summary>
        bool configurationOptionsChangeable;

        OptionCollection options = new OptionCollection();

        /// <summary>
        /// Records which collections were already passed to AddOptions, so adding the same
        /// collection instance twice does nothing.
        /// </summary>
        Dictionary<OptionCollection, bool> processOptionCollections = new Dictionary<OptionCollection, bool>();

        #endregion

        #region Constructors

        /// <summary>
        /// Constructs a new instance of <see cref="OptionManager"/>.
        /// </summary>
        public OptionManager() {
        }

        #endregion

        #region Properties

        public bool ConfigurationOptionsChangeable {
            get {
                return configurationOptionsChangeable;
            }
            set {
                configurationOptionsChangeable = value;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Persists all valid options.
        /// </summary>
        /// <param name="userSettings"><see cref="UserSettings"/> object where the options should be written to.</param>
        public void Save(UserSettings userSettings) {
            // Only options that are persistent, have a non-null value and come from user settings
            // (or from configuration while such options are changeable) are written.
            foreach (IOption option in options) {
                if (option.Persistent) {
                    if (option.Value != null) {
                        if (option.Source == OptionSource.UserSettings ||
                            (option.Source == OptionSource.Configuration && ConfigurationOptionsChangeable)) {
                            // Values are stored under the "Options" section keyed by option id;
                            // StringCollection values are written comma-joined.
                            userSettings.SetEntry("Options", option.Id, ConvertOptionValueToString(option.Value));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds an option and tries to read its value.
        /// </summary>
        /// <param name="option"><see cref="IOption"/> object that represents the option which is to be added.</param>
        public void AddOption(IOption option) {
            // An option already in the collection is neither re-added nor read again, so its
            // current value is kept.
            if (!options.Contains(option)) {
                options.Add(option);

                if (option.Persistent) {
                    if (option.Source == OptionSource.UserSettings) {
                        GetOptionValueFromUserSettings(option);
                    }
                    else if (option.Source == OptionSource.Configuration) {
                        bool optionRead = false;
                        // A changeable configuration option prefers a value the user saved
                        // earlier, and falls back to the config file only when no such entry
                        // exists.
                        if (ConfigurationOptionsChangeable) {
                            optionRead = GetOptionValueFromUserSettings(option);
                        }
                        if (!optionRead) {
                            GetOptionValueFromConfiguration(option);
                        }
                    }

                    // Logging happens after the value has been read, so the message shows the
                    // loaded value rather than the default.
                    WriteLoggingIntro(option);
                }
            }
        }

        /// <summary>
        /// Restores an option.
        /// </summary>
        /// <param name="option"><see cref="IOption"/> object that represents the option which is to be restored.</param>
        /// <returns><c>True</c> if the option was restored, otherwise <c>False</c>.</returns>
        public bool RestoreOption(IOption option) {
            bool optionRestored = false;
            // Only changeable configuration options can be restored; for any other option this
            // returns false without touching it.
            if (option.Source == OptionSource.Configuration && ConfigurationOptionsChangeable) {
                object optionValue = option.Value;
                GetOptionValueFromConfiguration(option);
                // This compares references, so a freshly converted value counts as a change even
                // when it equals the old value; if the config file has no entry, the value stays
                // the same object and false is returned.
                optionRestored = (optionValue != option.Value);
            }

            return optionRestored;
        }

        /// <summary>
        /// Gets the value of an option from the user settings file.
        /// </summary>
        /// <param name="option"><see cref="IOption"/> object that represents the option.</param>
        /// <returns><c>True</c> if the option was read, otherwise <c>False</c>.</returns>
        bool GetOptionValueFromUserSettings(IOption option) {
            bool optionRead = true;
            // Each call opens and closes its own UserSettings instance, so nothing is held open
            // between reads.
            UserSettings userSettings = new UserSettings();
            string valueAsString = userSettings.GetEntry("Options", option.Id);
            // A missing entry leaves the option's current value unchanged and reports that nothing
            // was read.
            if (valueAsString != null) {
                option.Value = ConvertOptionValueToType(valueAsString, option.Type);
            }
            else {
                optionRead = false;
            }

            userSettings.Close();

            return optionRead;
        }

        /// <summary>
        /// Gets the value of an option from the application configuration file.
        /// </summary>
        /// <param name="option"><see cref="IOption"/> object that represents the option.</param>
        /// <returns><c>True</c> if the option was read, otherwise <c>False</c>.</returns>
        bool GetOptionValueFromConfiguration(IOption option) {
            bool optionRead = false;

            // break out id into 2 pieces
            string[] idParts = option.Id.Split('.');
            // Ids must have exactly two dot-separated parts, section and key; for example
            // "Viewer.Zoom" reads key "Zoom" from section "Viewer". Any other shape is never read
            // from the config file.
            if (idParts.Length == 2) {
                // try to get value
                IDictionary section = ConfigurationManager.GetSection(idParts[0]) as IDictionary;
                if (section != null) {
                    string valueAsString = section[idParts[1]] as string;
                    if (valueAsString != null) {
                        option.Value = ConvertOptionValueToType(valueAsString, option.Type);
                        optionRead = true;
                    }
                }
            }

            return optionRead;
        }

        /// <summary>
        /// Converts the value of an option from <see cref="String"/> to <see cref="Type"/>.
        /// </summary>
        /// <param name="valueAsString">String to convert.</param>
        /// <param name="type">Type to convert to.</param>
        /// <returns>Option value as object.</returns>
        object ConvertOptionValueToType(string valueAsString, Type type) {
            if (type == typeof(StringCollection)) {
                StringCollection valueAsStringCollection = new StringCollection();
                // Splitting on commas, tabs and line breaks, trimming each part, then skipping empty
                // parts and duplicates, turns "a, b,a" into the collection {a, b}; spaces inside an
                // item, as in a folder path, are kept.
                string[] valueAsStringArray = valueAsString.Split(new char[] { ',', '\n', '\t', '\r' });
                foreach (string part in valueAsStringArray) {
                    string value = part.Trim();
                    if (value != "" && !valueAsStringCollection.Contains(value)) {
                        valueAsStringCollection.Add(value);
                    }
                }
                return valueAsStringCollection;
            }
            else {
                // Convert.ChangeType throws if the text does not parse as the target type, and
                // that exception is not caught here.
                return Convert.ChangeType(valueAsString, type);
            }
        }

        /// <summary>
        /// Converts the value of an option from object to <see cref="String"/>.
        /// </summary>
        /// <param name="valueAsObject">Object to convert.</param>
        /// <returns>Option value as string.</returns>
        string ConvertOptionValueToString(object valueAsObject) {
            // Joined with commas and no spaces, so the result reads back through
            // ConvertOptionValueToType into the same collection.
            if (valueAsObject is StringCollection) {
                string valueAsString = String.Empty;
                bool first = true;
                foreach (string value in valueAsObject as StringCollection) {
                    if (!first) {
                        valueAsString += ',';
                    }
                    else {
                        first = false;
                    }
                    valueAsString += value;
                }
                return valueAsString;
            }
            else {
                // A null value, such as an option without default, gives an empty string.
                return (valueAsObject != null) ? valueAsObject.ToString() : String.Empty;
            }
        }

        /// <summary>
        /// Adds multiple options.
        /// </summary>
        /// <param name="options"><see cref="OptionCollection"/> object that contains the options which are to be added.</param>
        public void AddOptions(OptionCollection options) {
            if (options != null) {
                bool optionsProcessed = false;
                // This lookup is by reference, so a different collection holding the same options
                // is processed again, although AddOption still skips options already present.
                if (!processOptionCollections.TryGetValue(options, out optionsProcessed)) {
                    foreach (IOption option in options) {
                        AddOption(option);
                    }
                    processOptionCollections[options] = true;
                }
            }
        }

        /// <summary>
        /// Gets an option.
        /// </summary>
        /// <param name="id">Identifier of the option.</param>
        /// <returns><see cref="IOption"/> object that represents the option.</returns>
        public IOption GetOption(string id) {
            IOption foundOption = null;
            foreach (IOption option in options) {
                // Ids are matched by case-sensitive equality, and the first match wins; null is
                // returned when nothing matches.
                if (option.Id == id) {
                    foundOption = option;
                    break;
                }
            }
            return foundOption;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Writes an initial logging concerning an option.
        /// </summary>
        /// <param name="Option">Option to write the logging message for.</param>
        public void WriteLoggingIntro(IOption option) {
            CafeLog.WriteMessage(LogType.Info, "Option \"" + option.Id + "\": Name = \"" + option.Text + "\", Value = \"" + ConvertOptionValueToString(option.Value) + "\".");
        }

        #endregion
        
        /// <summary>
        /// Collection that contains all options.
        /// </summary>
        public OptionCollection Options {
            get {
                return options;
            }
        }

        /// <summary>
        /// Get all the message options settings.
        /// </summary>
        public NameValueCollection MessageOptionsSettings {
            get {
                // create usersettings
                UserSettings userSettings = new UserSettings();

                // get current section
                NameValueCollection section = userSettings.GetSection("Options");

                // create a collection specially for the messageoptions
                NameValueCollection messageOptionSection = new NameValueCollection();

                // only step thru if we had a section earlier
                if (section != null) {
                    // add all the messageoptions into the new collection
                    foreach (string key in section.Keys) {
                        // The prefix test is case-sensitive and culture-aware.
                        if (key.StartsWith("MessageOption")) {
                            // it's a messageoption, so add
                            messageOptionSection.Add(key, section[key]);
                        }
                    }
                }

                // close
                userSettings.Close();

                // return the new collection
                return messageOptionSection;
            }
        }


        /// <summary>
        /// Enable all message options.
        /// </summary>
        public void EnableAllMessageOptions() {
            // create usersettings
            UserSettings userSettings = new UserSettings();

            // get current section
            NameValueCollection section = userSettings.GetSection("Options");

            // enable all entries that start with MessageOption
            if (section != null) {
                // Only keys that already exist are reset to "1"; message options that were never
                // stored are not created.
                foreach (string key in section.Keys) {
                    if (key.StartsWith("MessageOption")) {
                        // it's a messageoption, so save 1
                        userSettings.SetEntry("Options", key, "1");
                    }
                }
            }

            // close
            userSettings.Close();
        }
    }
}
