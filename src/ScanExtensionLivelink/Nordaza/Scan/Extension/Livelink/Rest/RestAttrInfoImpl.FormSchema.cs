/*
 * Builds one attribute description from a REST form field definition, its JSON-schema property and
 * any current values, all read as dynamic dictionaries. The constructor first fixes the key and
 * display name, then reads row limits, the required flag, the maximum length and the type codes
 * from the schema. It maps the type code to an EAttributeType and fills the popup list from the
 * schema's enum. Finally it converts the supplied values into display strings or objects in
 * m_SetValues. The two stages sit in separate try blocks, so a failure in schema parsing is traced
 * and the value stage still runs with whatever type was set.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Collections;
using Nordaza.Scan.Export;
using Nordaza.Scan.Indexing;
using Nordaza.Scan.Extension;


namespace Nordaza.Scan.Extension.Livelink.Rest
{
    internal partial class RestAttrInfoImpl : ILapiAttributeInfo
    {
        /// <summary>
        /// Create an attribute from metadata coming from V1 of Content Server.
        /// </summary>
        public RestAttrInfoImpl(int versionId, dynamic fieldInfo, dynamic schemaProp, ILapiSession session, string setname, dynamic values, int rowIndex = 0, string attrKey = null)
        {
            // A supplied attrKey takes priority over the key in fieldInfo; it may carry an "_x_"
            // row placeholder.
            if (! string.IsNullOrEmpty(attrKey))
            {
                m_key = attrKey;
                // The placeholder is only filled for attributes inside a set, using a one-based
                // row number: "a_x_b" with rowIndex 0 becomes "a_1_b".
                if ( !string.IsNullOrEmpty(setname) )
                {
                    m_key = m_key.Replace("_x_", "_" + (rowIndex + 1).ToString() + "_");
                }
            }
            else
            {
                // Without attrKey or a "key" entry the key stays empty rather than null.
                m_key = fieldInfo.ContainsKey("key") ? fieldInfo["key"] : string.Empty;
            }
            // Both display name and name come from the schema title, so they are always equal
            // here.
            m_sDisplayName = schemaProp["title"];
            m_sName = schemaProp["title"];
            m_lRowsDefault = 1;
            m_lRowsMax = -1;
            m_lRowIndex = rowIndex;

            string typeName = string.Empty;
            string schemaTypeName = string.Empty;

            // A field's own "type" wins; otherwise the type is taken from the nested fields.item
            // entry, which multi-value fields carry.
            if (fieldInfo.ContainsKey("type"))
            {
                typeName = fieldInfo["type"];
            }
            else if (fieldInfo.ContainsKey("fields"))
            {
                dynamic item = fieldInfo["fields"]["item"];
                typeName = item["type"];
            }
                        
            try
            {
                // The fixed-length flag from the schema is the starting lock state; minItems below
                // can only turn it on, never off.
                m_bRowsLocked = (schemaProp.ContainsKey("multi_value_length_fixed")) ? schemaProp["multi_value_length_fixed"] : false;
                if (schemaProp.ContainsKey("items"))
                {
                    dynamic items = schemaProp["items"];

                    // -1 marks "no maximum" and is the value the multi_value_length_max fallback
                    // further down looks for.
                    m_lRowsMax = (items.ContainsKey("maxItems")) ? items["maxItems"] : -1;

                    m_lRowsDefault = 1;
                    // An explicit defaultItems takes precedence over minItems as the default row
                    // count.
                    if (items.ContainsKey("defaultItems"))
                    {
                        m_lRowsDefault = items["defaultItems"];
                    }
                    else if ( items.ContainsKey("minItems") )
                    {
                        m_lRowsDefault = items["minItems"];
                        // Rows lock when the minimum equals the maximum and exceeds one. For
                        // example, minItems 3 and maxItems 3 lock the rows, while minItems 1 and
                        // maxItems 1 do not.
                        m_bRowsLocked = (m_lRowsDefault > 1 && m_lRowsDefault == m_lRowsMax) || m_bRowsLocked;
                    }

                    // For multi-value properties, the element type under items is the schema type
                    // passed to the conversion.
                    schemaTypeName = items["type"];
                }
                else
                {
                    // There is one case where we create ProcessingPath metadata and set this piece of data
                    // manually.
                    if (schemaProp.ContainsKey("type"))
                    {
                        schemaTypeName = schemaProp["type"];
                    }
                }

                // The field type and the schema type together select a numeric code, which the
                // switch below turns into an EAttributeType.
                int type = ConvertToRestAttrType(typeName, schemaTypeName);
                m_sSetName = setname;

                m_lVersion = versionId;
                dynamic schemaPropEnum = schemaProp.ContainsKey("enum") ? schemaProp["enum"] : null;
                // Enum values come from the property itself, or else from its items for
                // multi-value properties; with neither, nEnumCount stays 0.
                dynamic schemaPropEnumOrItemsEnum = (schemaPropEnum != null) ? schemaPropEnum : ((schemaProp.ContainsKey("items") && schemaProp["items"].ContainsKey("enum")) ? schemaProp["items"]["enum"] : null);

                int nEnumCount = 0;
                if (schemaPropEnumOrItemsEnum != null)
                {
                    nEnumCount = schemaPropEnumOrItemsEnum.Count;
                }

                // Option labels are only used to display StrPopup entries, matched to enum entries
                // by position.
                dynamic optionLabels = fieldInfo.ContainsKey("optionLabels") ? fieldInfo["optionLabels"] : null;
                int nLabelCount = 0;
                if (optionLabels != null)
                {
                    nLabelCount = optionLabels.Count;
                }

                // Date, Int, String and Real codes switch to their popup variant when the schema
                // lists enum values. The other codes map to one fixed type each.
                switch (type)
                {
                    case 5:
                        m_eType = EAttributeType.Bool;
                        break;
                    case -7:
                        m_eType = EAttributeType.Date;
                        if (nEnumCount > 0) m_eType = EAttributeType.DatePopup;
                        break;
                    case 13:
                        m_eType = EAttributeType.DatePopup;
                        break;
                    case 2:
                        m_eType = EAttributeType.Int;
                        if (nEnumCount > 0 )   m_eType =  EAttributeType.IntPopup;
                        break;
                    case 12:
                        m_eType = EAttributeType.IntPopup;
                        break;
                    case -18:   //LLDataValue.LLAVAL_SET 8.2.1 21 = SET
                        m_eType = EAttributeType.Set;
                        break;
                    case -1:
                        m_eType = EAttributeType.StrField;
                        if (nEnumCount > 0) m_eType = EAttributeType.StrPopup;
                        break;
                    case 11:
                        m_eType = EAttributeType.StrMulti;
                        break;
                    case 10:
                        m_eType = EAttributeType.StrPopup;
                        break;
                    case 14:
                        m_eType = EAttributeType.User;
                        break;
                    case -4:
                        m_eType = EAttributeType.Real;
                        if (nEnumCount > 0 ) m_eType = EAttributeType.RealPopup;
                        break;
                    case 20:
                        m_eType = EAttributeType.RealPopup;
                        break;
                    case 10013:
                        m_eType = EAttributeType.StrTableKeyLookup;
                        break;
                    default:
                        m_eType = EAttributeType.Unknown;
                        break;
                }
                // The row count is set to 3 regardless of the schema.
                m_lRows = 3;
                m_bRequired = (schemaProp.ContainsKey("required")) ? schemaProp["required"] : false;

                // The schema's multi_value_length_default applies only while the default is still
                // 1. So even an explicit defaultItems of 1 can be replaced, for example by a
                // multi_value_length_default of 4.
                m_lRowsDefault = (m_lRowsDefault == 1) ? ((schemaProp.ContainsKey("multi_value_length_default")) ? schemaProp["multi_value_length_default"] : 1) : m_lRowsDefault;
                // Likewise, multi_value_length_max only fills a maximum still at -1 after the
                // items check.
                m_lRowsMax = (m_lRowsMax == -1) ? ((schemaProp.ContainsKey("multi_value_length_max")) ? schemaProp["multi_value_length_max"] : -1) : m_lRowsMax;
                // m_lLength takes max_length when that key exists with a non-null value; otherwise
                // it is -1.
                m_lLength = (((schemaProp.ContainsKey("max_length") ? schemaProp["max_length"] : null) != null) && (schemaProp.ContainsKey("max_length") ? schemaProp["max_length"] : null) != null) ? schemaProp["max_length"] : -1;
                // The popup list is cleared before filling, so it reflects only this schema's enum
                // entries.
                m_PopupValues.Clear();

                // Only popup-capable types and User add entries; Bool, Set and the rest leave the
                // list empty even with enum values present.
                for (int nItemCount = 0; nItemCount < nEnumCount; nItemCount++)
                {
                    switch (m_eType)
                    {
                        case EAttributeType.DatePopup:
                            DateTime actualDate = DateTime.Parse(schemaPropEnumOrItemsEnum[nItemCount].ToString());
                            // A parsed value whose hour is 13 or later is moved forward one day
                            // before formatting. The same rule is applied to set values below.
                            if (actualDate.Hour > 12) actualDate = actualDate.AddDays(1);
                            if (m_bTimeField) m_PopupValues.Add(actualDate.ToShortTimeString()); else m_PopupValues.Add(actualDate.ToShortDateString());
                            break;

                        case EAttributeType.IntPopup:
                        case EAttributeType.RealPopup:
                            m_PopupValues.Add(Convert.ToString(schemaPropEnumOrItemsEnum[nItemCount]));
                            break;

                        case EAttributeType.StrPopup:
                            // Labels shorter than the enum list fall back to the raw enum value
                            // for the remaining entries.
                            if (optionLabels != null && nItemCount < nLabelCount)
                            {
                                m_PopupValues.Add(Convert.ToString(optionLabels[nItemCount]));
                            }
                            else
                            {
                                m_PopupValues.Add(Convert.ToString(schemaPropEnumOrItemsEnum[nItemCount]));
                            }

                            break;

                        case EAttributeType.User:
                            // Null user entries are skipped, so the popup list can be shorter than
                            // nEnumCount.
                            if (schemaPropEnumOrItemsEnum[nItemCount] != null)
                            {
                                m_PopupValues.Add(session.GetUserName(schemaPropEnumOrItemsEnum[nItemCount]));
                            }

                            break;
                    }
                }
                // A successful parse is traced at the "7.LOGSEV" category with the resolved type
                // code.
                Trace.WriteLine(string.Format("RestAttrInfoImpl constructor. AttrName : {0}, AttrSetName : {1}, Type : {2}, Version : {3}, ValuesCount : {4}", m_sName, m_sSetName, type, m_lVersion, nEnumCount.ToString()), "7.LOGSEV");
            }
            catch (Exception error)
            {
                Trace.WriteLine(string.Format("RestAttrInfoImpl construction failed. AttrName : {0}, AttrSetName : {1}, Client Error : {2}", m_sName, m_sSetName, error.Message), "2.LOGSEV");
            }
            try
            {
                // An ArrayList holds one entry per value of a multi-value attribute; anything else
                // is treated as a single value.
                if (values is ArrayList)
                {
                    if (values.Count > 0)
                    {
                        for (int index = 0; index < values.Count; index++)
                        {
                            // Null entries are skipped, so m_SetValues can hold fewer items than
                            // values.
                            if (values[index] == null) continue;

                            switch (m_eType)
                            {
                                case EAttributeType.Bool:
                                    // Bool and string-type values are stored as the original
                                    // objects, while numeric values are stored as strings.
                                    m_SetValues.Add(values[index]);
                                    break;
                                case EAttributeType.Int:
                                case EAttributeType.IntPopup:
                                    m_SetValues.Add(values[index].ToString());
                                    break;
                                case EAttributeType.Real:
                                case EAttributeType.RealPopup:
                                    m_SetValues.Add(values[index].ToString());
                                    break;

                                case EAttributeType.StrField:
                                case EAttributeType.StrMulti:
                                case EAttributeType.StrPopup:
                                case EAttributeType.StrTableKeyLookup:
                                    m_SetValues.Add(values[index]);
                                    break;

                                // Date values go through the same parse and next-day rule as popup
                                // dates. A value that does not parse throws, is caught below, and
                                // drops the rest of the list.
                                case EAttributeType.Date:
                                case EAttributeType.DatePopup:
									DateTime currentDate = DateTime.Parse(values[index].ToString());
                                    if (currentDate.Hour > 12) currentDate = currentDate.AddDays(1);
                                    if (m_bTimeField) m_SetValues.Add(currentDate.ToShortTimeString()); else m_SetValues.Add(currentDate.ToShortDateString());
                                    break;

                                case EAttributeType.User:
                                    // User values are ids converted to int and stored as the name
                                    // returned by the session.
                                    m_SetValues.Add(session.GetUserName(Convert.ToInt32(values[index])));
                                    break;
                            }
                        }
                    }
                }
                else
                {
                    // A single value of Set, Unknown or any type not named is stored through
                    // Convert.ToString, including Bool, unlike the list branch.
                    if (values != null)
                    {
                        switch (m_eType)
                        {
                            case EAttributeType.Date:
                            case EAttributeType.DatePopup:
								DateTime actualDate = DateTime.Parse(values.ToString());
                                if (actualDate.Hour > 12) actualDate = actualDate.AddDays(1);
                                if (m_bTimeField) m_SetValues.Add(actualDate.ToShortTimeString()); else m_SetValues.Add(actualDate.ToShortDateString());
                                break;

                            case EAttributeType.User:
                                m_SetValues.Add(session.GetUserName(Convert.ToInt32(values)));
                                break;

                            default:
                                m_SetValues.Add(Convert.ToString(values));
                                break;
                        }
                    }
                }
            }
            catch (Exception error)
            {
                // Value conversion failures use the same message and category as schema failures,
                // so the trace alone does not tell the two stages apart.
                Trace.WriteLine(string.Format("RestAttrInfoImpl construction failed. AttrName : {0}, AttrSetName : {1}, Client Error : {2}", m_sName, m_sSetName, error.Message), "2.LOGSEV");
            }
        }
    }
}
