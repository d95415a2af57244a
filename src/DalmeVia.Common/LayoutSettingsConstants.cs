/*
 * Default layout colors as strings: hex form, except the button back color, which is a color name.
 * Derived types such as ControlLayoutSettings use them without qualification.
 */
namespace DalmeVia.Common
{
    public class LayoutSettingsConstants
    {
        public const string DEFAULT_FORECOLOR_SELECTED = "#FFFFFFFF";
        public const string DEFAULT_BACKCOLOR_SELECTED = "#FFFF8000";
        public const string DEFAULT_FORECOLOR_UNSELECTED = "#FF000000";
        public const string DEFAULT_BACKCOLOR_UNSELECTED = "#FFFFCF9F";
        /// <summary>
        /// Same value as DEFAULT_BACKCOLOR_UNSELECTED.
        /// </summary>
        public const string DEFAULT_BACKCOLOR_FORM = "#FFFFCF9F";
        public const string DEFAULT_FORECOLOR_OK = "#FF000000";
        public const string DEFAULT_BACKCOLOR_OK = "#FFE8FFE8";
        public const string DEFAULT_FORECOLOR_ERROR = "#FF000000";
        public const string DEFAULT_BACKCOLOR_ERROR = "#FFFFEAED";
        public const string DEFAULT_BACKCOLOR_BUTTON = "WhiteSmoke";
    }
}
