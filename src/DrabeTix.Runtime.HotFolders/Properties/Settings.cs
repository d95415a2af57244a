namespace DrabeTix.Runtime.HotFolders.Properties {

    /// <summary>
    /// The settings of the hot folder engine (application scope, read from the host's configuration file).
    /// </summary>
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        /// <summary>Seconds between two polls of the connector instances and of their work folders.</summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public int ConnectorPollInterval {
            get {
                return ((int)(this["ConnectorPollInterval"]));
            }
        }

        /// <summary>Seconds between two runs of an "all minutes" schedule; 0 keeps the schedule's minutes.</summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int ScheduleInterval {
            get {
                return ((int)(this["ScheduleInterval"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1000")]
        public int DoneFolderMaxFiles {
            get {
                return ((int)(this["DoneFolderMaxFiles"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string StatisticServerUrl {
            get {
                return ((string)(this["StatisticServerUrl"]));
            }
        }

        /// <summary>The port of the configuration service (the configuration tool connects to 23062).</summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("23062")]
        public int BasePort {
            get {
                return ((int)(this["BasePort"]));
            }
        }
    }

    internal static class Resources {

        internal static string NoScheduleFound {
            get {
                return "The connector has no configuration or no schedule.";
            }
        }
    }
}
