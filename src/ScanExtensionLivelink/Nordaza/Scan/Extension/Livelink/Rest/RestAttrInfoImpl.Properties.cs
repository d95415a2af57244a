/*
 * Exposes the attribute's stored settings as read-only properties and turns date values into short
 * date or time text, chosen by the time-field flag.
 */
using System;
using System.Linq;

namespace Nordaza.Scan.Extension.Livelink.Rest
{
    partial class RestAttrInfoImpl : ILapiAttributeInfo
    {
        public int rows => m_lRows;

        public bool timeField => m_bTimeField;


        public bool required => m_bRequired;

        public EAttributeType type => m_eType;


        public string name => m_sName;


        public string displayName => m_sDisplayName;

        public string setName => m_sSetName;

        public Int32 rowIndex => m_lRowIndex;

        /// <summary>
        /// Each read builds a new array, so changing it leaves the stored values untouched.
        /// </summary>
        public string[] popupValues => m_PopupValues.ToArray();

        public string[] setValues => m_SetValues.ToArray();

        public int version => m_lVersion;

        public int rowsDefault => m_lRowsDefault;


        public int rowsMax => m_lRowsMax;


        public bool rowsLocked => m_bRowsLocked;


        public int length => m_lLength;

        public string key => m_key;

        private String ConvertDateTypeValue(String value)
        {
            // Throws on null or unparsable text; a value at hour 13 or later moves to the next
            // day, while hour 12 does not.
            DateTime dt = DateTime.Parse(value);

            //adjust the day if its PM
            if (dt.Hour > 12)
                dt = dt.AddDays(1);

            if (m_bTimeField)
                return dt.ToShortTimeString();
            else
                return dt.ToShortDateString();
        }
    }
}
