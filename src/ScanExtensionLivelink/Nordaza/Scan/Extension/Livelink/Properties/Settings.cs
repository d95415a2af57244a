namespace Nordaza.Scan.Extension.Livelink.Properties {

    /// <summary>
    /// The application settings of the extension: the address of the records management service
    /// that its client starts with (the session sets the configured one afterwards).
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost/les-services-recordsmanagement/RecordsManagement.svc")]
        public string ScanExtensionLivelink_LLRM_RecordsManagement {
            get {
                return ((string)(this["ScanExtensionLivelink_LLRM_RecordsManagement"]));
            }
        }
    }
}
