namespace DrabeTix.Runtime.Link.Connectors.SAP.Properties
{
    /// <summary>
    /// The user settings of the SAP link: the custom SAP servers that SAPLogonINI keeps
    /// (serialized by SerializationExtensions).
    /// </summary>
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CustomServer
        {
            get { return (string)this["CustomServer"]; }
            set { this["CustomServer"] = value; }
        }
    }
}
