namespace DalmeVia.Common.Properties
{
    /// <summary>
    /// The field group colours the user chose (ProjectManager.SaveCurrentFieldGroupColors), and
    /// whether the default colours apply instead; the defaults are those of SetDefaultFieldGroupColor.
    /// </summary>
    internal sealed partial class Settings
    {
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool DefaultColor
        {
            get { return ((bool)(this["DefaultColor"])); }
            set { this["DefaultColor"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Maroon")]
        public global::System.Drawing.Color VendorColor
        {
            get { return ((global::System.Drawing.Color)(this["VendorColor"])); }
            set { this["VendorColor"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Coral")]
        public global::System.Drawing.Color RecipientColor
        {
            get { return ((global::System.Drawing.Color)(this["RecipientColor"])); }
            set { this["RecipientColor"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Gray")]
        public global::System.Drawing.Color AmountColor
        {
            get { return ((global::System.Drawing.Color)(this["AmountColor"])); }
            set { this["AmountColor"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Yellow")]
        public global::System.Drawing.Color TableColor
        {
            get { return ((global::System.Drawing.Color)(this["TableColor"])); }
            set { this["TableColor"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Navy")]
        public global::System.Drawing.Color StandardColor
        {
            get { return ((global::System.Drawing.Color)(this["StandardColor"])); }
            set { this["StandardColor"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("SteelBlue")]
        public global::System.Drawing.Color SelectedRowColor
        {
            get { return ((global::System.Drawing.Color)(this["SelectedRowColor"])); }
            set { this["SelectedRowColor"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Green")]
        public global::System.Drawing.Color FieldOkColor
        {
            get { return ((global::System.Drawing.Color)(this["FieldOkColor"])); }
            set { this["FieldOkColor"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Red")]
        public global::System.Drawing.Color FieldErrorColor
        {
            get { return ((global::System.Drawing.Color)(this["FieldErrorColor"])); }
            set { this["FieldErrorColor"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Maroon")]
        public global::System.Drawing.Color ShipToColor
        {
            get { return ((global::System.Drawing.Color)(this["ShipToColor"])); }
            set { this["ShipToColor"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Coral")]
        public global::System.Drawing.Color RemitToColor
        {
            get { return ((global::System.Drawing.Color)(this["RemitToColor"])); }
            set { this["RemitToColor"] = value; }
        }
    }
}
