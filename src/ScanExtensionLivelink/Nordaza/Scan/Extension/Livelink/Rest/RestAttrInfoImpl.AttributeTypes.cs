/*
 * Maps a REST attribute's property type and field type to one of the integer attribute codes
 * declared here. The property type picks the category, and for "string" and "integer" the field
 * type refines it. A "datetime" string field also sets m_bTimeField on the instance, so the call
 * can change object state. Any property type not listed yields -1.
 */
using System;

namespace Nordaza.Scan.Extension.Livelink.Rest
{
    partial class RestAttrInfoImpl : ILapiAttributeInfo
    {
        /// <summary>
        /// -1 is returned both for a string with an unrecognized field type and for an unrecognized
        /// property type.
        /// </summary>
        const int LAPI_ALL_ATTR_SPECIAL_TYPE_INVALID = -1;
        const int LAPI_ALL_ATTR_SPECIAL_TYPE_MULTILINE = 11;
        const int LAPI_ALL_ATTR_SPECIAL_TYPE_TAXONOMY = 10013;
        const int LAPI_ALL_ATTR_SPECIAL_TYPE_DATE = -7;
        const int LAPI_ALL_ATTR_TYPE_INTEGER = 2;
        const int LAPI_ALL_ATTR_TYPE_REAL = -4;
        const int LAPI_ALL_ATTR_TYPE_BOOLEAN = 5;
        const int LAPI_ALL_ATTR_TYPE_USER_GROUP = 14;
        const int LAPI_ALL_ATTR_TYPE_SET = -18;
        const int LAPI_ALL_ATTR_TYPE_ITEM_REF = 99999;

        /// <summary>
        /// propType must be non-null because Equals is called on it. fileType is only read when
        /// propType is "string" or "integer". Matches ignore case under the current culture.
        /// </summary>
        private int ConvertToRestAttrType(string fileType, string propType)
        {
            int iPLStag = -1; 
            {
                if (propType.Equals("string", StringComparison.CurrentCultureIgnoreCase))
                {
                    // For example, ("text", "string") matches no field type below and returns -1.
                    iPLStag = LAPI_ALL_ATTR_SPECIAL_TYPE_INVALID;
                    if (fileType.Equals("textarea", StringComparison.CurrentCultureIgnoreCase))
                        iPLStag = LAPI_ALL_ATTR_SPECIAL_TYPE_MULTILINE;
                    else if (fileType.Equals("tkl", StringComparison.CurrentCultureIgnoreCase))
                        iPLStag = LAPI_ALL_ATTR_SPECIAL_TYPE_TAXONOMY;
                    else if (fileType.Equals("date", StringComparison.CurrentCultureIgnoreCase))
                        iPLStag = LAPI_ALL_ATTR_SPECIAL_TYPE_DATE;
                    else if (fileType.Equals("datetime", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // The flag is set here and never cleared in this method. It is the only
                        // thing that separates "datetime" from "date", since both return -7.
                        m_bTimeField = true;
                        iPLStag = LAPI_ALL_ATTR_SPECIAL_TYPE_DATE;
                    }
                    return iPLStag;
                }
                else if (propType.Equals("integer", StringComparison.CurrentCultureIgnoreCase))
                {
                    iPLStag = LAPI_ALL_ATTR_TYPE_INTEGER;
                    // ("date", "integer") returns -7 instead of 2.
                    if (fileType.Equals("date", StringComparison.CurrentCultureIgnoreCase))
                        iPLStag = LAPI_ALL_ATTR_SPECIAL_TYPE_DATE;
                    return iPLStag;
                }
                else if (propType.Equals("date", StringComparison.CurrentCultureIgnoreCase))
                    iPLStag = LAPI_ALL_ATTR_SPECIAL_TYPE_DATE;
                else if (propType.Equals("number", StringComparison.CurrentCultureIgnoreCase))
                    return LAPI_ALL_ATTR_TYPE_REAL;
                else if (propType.Equals("otcs_user_picker", StringComparison.CurrentCultureIgnoreCase) ||
                        propType.Equals("otcs_member_picker", StringComparison.CurrentCultureIgnoreCase))
                {
                    return LAPI_ALL_ATTR_TYPE_USER_GROUP;
                }
                else if (propType.Equals("boolean", StringComparison.CurrentCultureIgnoreCase))
                    return LAPI_ALL_ATTR_TYPE_BOOLEAN;
                else if (propType.Equals("set", StringComparison.CurrentCultureIgnoreCase))
                    return LAPI_ALL_ATTR_TYPE_SET;
                else if (propType.Equals("item_reference_picker", StringComparison.CurrentCultureIgnoreCase))
                {
                    return LAPI_ALL_ATTR_TYPE_ITEM_REF;
                }
            }
            // Reached for unmatched property types, which still hold the initial -1, or with -7
            // from the "date" branch.
            return iPLStag;
        }
    }
}
