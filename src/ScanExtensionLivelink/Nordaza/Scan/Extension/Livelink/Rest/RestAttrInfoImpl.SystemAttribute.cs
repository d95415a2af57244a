/*
 * Builds one attribute description from a dynamic dictionary of REST attribute metadata and a
 * dictionary of system attribute default values. The numeric type code is combined with the
 * multiline, persona and valid_values entries to choose an EAttributeType, and then flags and row
 * and length limits are copied. If a default exists under the attribute key, it is normalized for
 * that type and added to m_SetValues. For popup types, the valid values fill m_PopupValues. Any
 * exception is caught and traced, leaving the fields that were set before the failure.
 */
using System;
using System.Diagnostics;

namespace Nordaza.Scan.Extension.Livelink.Rest
{
    partial class RestAttrInfoImpl : ILapiAttributeInfo
    {
        public RestAttrInfoImpl(dynamic attrinfo, dynamic sysAttrDefaultValues)
        {
            try
            {
                // The key is optional, and an empty key skips the default value lookup further
                // down.
                m_key = (string)((attrinfo.ContainsKey("key"))  ? attrinfo["key"] : string.Empty);

                m_sName = (string)attrinfo["name"];

                m_sSetName = string.Empty;
                m_lVersion = 0;
                int type = (int)attrinfo["type"];
                bool multiline = false;
                if (attrinfo.ContainsKey("multiline"))
                {
                    multiline = attrinfo["multiline"];
                }
                string persona = (string) ((attrinfo.ContainsKey("persona")) ? attrinfo["persona"] : string.Empty);
                // When valid_values is absent, ValuesCount stays 0, which rules out every popup
                // type and leaves the popup loop empty.
                dynamic values = (attrinfo.ContainsKey("valid_values")) ? attrinfo["valid_values"] : null;
                int ValuesCount = 0;
                if (values != null)
                {
                    ValuesCount = values.Count;
                }

                string attrInitValue = null;
                // Keys is searched with Array.IndexOf, so it has to be an array. A stored null
                // leaves attrInitValue null, so no initial value is added.
                if (!String.IsNullOrEmpty(m_key) && sysAttrDefaultValues.Keys != null && Array.IndexOf(sysAttrDefaultValues.Keys, m_key) >= 0)
                {
                    attrInitValue = (sysAttrDefaultValues[m_key] != null) ? sysAttrDefaultValues[m_key].ToString() : attrInitValue;
                }
                

                switch (type)
                {
                    // A date attribute with any valid values becomes DatePopup.
                    case -7:
 
                        m_eType = EAttributeType.Date;

                        if (ValuesCount > 0)
                            m_eType = EAttributeType.DatePopup;
                        break;
                    case -1: // String or Multi_line String

                        // The order matters here: valid values are checked after multiline, so a
                        // multiline string that has choices ends up as StrPopup.
                        m_eType = EAttributeType.StrField;
                        if (multiline == true)
                            m_eType = EAttributeType.StrMulti;

                        if (ValuesCount > 0)
                            m_eType = EAttributeType.StrPopup;

                        break;
                    case 5:
                        m_eType = EAttributeType.Bool;
                        break;
                    case 2: // Integer, Integer Popup, User or Bool
                        // Type 2 is decided in three steps, each overriding the last: popup or
                        // plain int, then the persona "user", then the boolean check. Example:
                        // valid values "0" and "1" with a non-null default_value give Bool, even
                        // for a user persona.
                        m_eType = (ValuesCount > 0) ? EAttributeType.IntPopup : EAttributeType.Int;
                        if (persona.Equals("user", StringComparison.CurrentCultureIgnoreCase))
                            m_eType = EAttributeType.User;
                        // check for boolean
                        if (ValuesCount == 2 && attrinfo.ContainsKey("default_value") && attrinfo["default_value"] != null)
                        {
                            if (String.Equals(values[0].ToString(), "0", StringComparison.CurrentCultureIgnoreCase) && String.Equals(values[1].ToString(), "1", StringComparison.CurrentCultureIgnoreCase))
                            {
                                m_eType = EAttributeType.Bool;
                                ValuesCount = 0; // reset values because they are no values for this attribute
                            }
                        }
                        break;
                    // Unknown type codes never get an initial value or popup values.
                    default:
                        m_eType = EAttributeType.Unknown;
                        break;
                }



                // include_time is read whatever the type.
                m_bTimeField = attrinfo.ContainsKey("include_time") ? attrinfo["include_time"] : false;

                m_bRequired = attrinfo.ContainsKey("required") ? attrinfo["required"] : false;

                // If the entries are missing, the defaults are one row, no maximum (-1) and
                // unlocked rows.
                m_lRowsDefault = (attrinfo.ContainsKey("multi_value_length_default")) ? attrinfo["multi_value_length_default"] : 1;
                m_lRowsMax = (attrinfo.ContainsKey("multi_value_length_max")) ? attrinfo["multi_value_length_max"] : -1;
                m_bRowsLocked = (attrinfo.ContainsKey("multi_value_length_fixed")) ? attrinfo["multi_value_length_fixed"] : false;


                // Both a missing and a null max_length give -1.
                m_lLength = (attrinfo.ContainsKey("max_length") && attrinfo["max_length"] != null) ? attrinfo["max_length"] : -1;

                // set init value
                // --------------

                // possible values in LAPI : 0,1  or valid_values

                if (m_eType != EAttributeType.Unknown && attrInitValue != null)
                {
                    string sFormattedInitValue = attrInitValue;

                    if (m_eType == EAttributeType.Bool)
                    {
                        // The comparison ignores case. Only "1" becomes "true", and any other
                        // stored default, "0" included, becomes "false".
                        if (String.Compare(attrInitValue, "1", true) == 0)
                            sFormattedInitValue = "true";
                        else
                            sFormattedInitValue = "false";
                    }
                    else if (m_eType == EAttributeType.DatePopup || m_eType == EAttributeType.Date) {

                        // Date defaults go through ConvertDateTypeValue, the same way date popup
                        // entries do below.
                        sFormattedInitValue  = ConvertDateTypeValue(sFormattedInitValue);
                    }

                    m_SetValues.Add(sFormattedInitValue);
                }
               

                // set values for popups
                m_PopupValues.Clear();
                // Only DatePopup, IntPopup and StrPopup add entries. For example, a User attribute
                // that has valid values loops without adding anything.
                for (int i = 0; i < ValuesCount; i++)
                {
                    switch (m_eType) {
                        case EAttributeType.DatePopup:
                            m_PopupValues.Add(ConvertDateTypeValue(values[i].ToString()));
                            break;
                        case EAttributeType.IntPopup:
                        case EAttributeType.StrPopup:
                            m_PopupValues.Add(Convert.ToString(values[i]));
                            break;
                    }

                   

                }

                // A successful build is traced with the "7.LOGSEV" category.
                Trace.WriteLine(string.Format("RestAttrInfoImpl constructor. AttrName : {0}, AttrSetName : {1}, Type : {2}, Version : {3}, MultiLine : {4}, persona : {5}, ValuesCount : {6}", m_sName, m_sSetName, type, m_lVersion, multiline.ToString(), persona, ValuesCount.ToString()), "7.LOGSEV");

            }
            catch (Exception e)
            {
                // The failure is only traced, so the caller still receives an object with some
                // fields unset.
                Trace.WriteLine(string.Format("RestAttrInfoImpl construction failed. AttrName : {0}, AttrSetName : {1}, Client Error : {2}", m_sName, m_sSetName, e.Message), "2.LOGSEV");

            }
        }
    }
}
