/*
 * Describes one metadata attribute as plain strings. It can be built in two ways: from a name, a
 * numeric type code, an info association and a value list, or from a single definition record.
 * Each constructor first maps its type input to EAttributeType. That type then decides how entries
 * are turned into text for the popup choices and for the current or default values. Missing keys
 * fall back to fixed defaults, and conversion failures are written to the trace and swallowed
 * rather than passed to the caller, so the lists may be only partly filled. After construction the
 * state is only read, through the properties.
 */
using AlraVia.Imaging.LLAPI;
using AlraVia.Imaging.LLAPI.Base;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Nordaza.Scan.Extension.Livelink.LAPI
{
    internal class LLAttrInfoImpl : ILapiAttributeInfo
    {
        #region Fields
        /// <summary>
        /// Field initializers matter only where a constructor does not assign. The record
        /// constructor leaves rows, row limits, lock flag, length, set name and version at these
        /// values. The other constructor replaces a missing key with -1 or false.
        /// </summary>
        private int m_lRows = 0;
        private bool m_bTimeField = false;
        private bool m_bRequired = false;
        private EAttributeType m_eType = EAttributeType.Unknown;
        private string m_sName = "";
        private string m_sSetName = "";
        private int m_lRowIndex = 0;
        private List<string> m_PopupValues = new List<string>();
        private List<string> m_SetValues = new List<string>();
        private int m_lVersion = 0;
        private int m_lRowsDefault = 1;
        private int m_lRowsMax = 1;
        private bool m_bRowsLocked = true;
        private int m_lLength = 0;

        private string m_key = string.Empty;
        #endregion
        #region Constructors
        /// <summary>
        /// Chains to the seven-argument constructor first and only then stores the row index, so
        /// the other overload keeps row index 0.
        /// </summary>
        public LLAttrInfoImpl(LapiUsers usrs, string crName, string crSetName, int rowIndex, long type, int version, LLAssoc info, LLList values)
            : this(usrs, crName, crSetName, type, version, info, values)
        {
            m_lRowIndex = rowIndex;
        }

        public LLAttrInfoImpl(LapiUsers usrs, string crName, string crSetName, long type, int version, LLAssoc info, LLList values)
        {
            Trace.WriteLine(string.Format("LLAttrInfoImpl constructor. AttrName : {0}, AttrSetName : {1}, Type : {2}, Version : {3}, Info : {4}, Values : {5}", crName, crSetName, type, version, info, values), LOGSEV.INFO);

            m_sName = crName;
            m_sSetName = crSetName;
            m_lVersion = version;

            LLValue item = null;
            // Numeric type codes map one-to-one onto EAttributeType, and any unlisted code gives
            // Unknown. Neither loop below converts Unknown or Set, so those types leave both lists
            // empty.
            switch (type)
            {
                case 5:
                    m_eType = EAttributeType.Bool;
                    break;
                case -7:
                    m_eType = EAttributeType.Date;
                    break;
                case 13:
                    m_eType = EAttributeType.DatePopup;
                    break;
                case 2:
                    m_eType = EAttributeType.Int;
                    break;
                case 12:
                    m_eType = EAttributeType.IntPopup;
                    break;
                case -4:
                    m_eType = EAttributeType.Real;
                    break;
                case 20:
                    m_eType = EAttributeType.RealPopup;
                    break;
                case -18:
                    m_eType = EAttributeType.Set;
                    break;
                case -1:
                    m_eType = EAttributeType.StrField;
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
                case 10013:
                    m_eType = EAttributeType.StrTableKeyLookup;
                    break;
                default:
                    m_eType = EAttributeType.Unknown;
                    break;
            }

            // The info reads and the value conversion sit in separate try blocks, so a failure
            // here still lets the current values be loaded below.
            try
            {
                // Each key is used only when present and non-null; otherwise numbers fall back to
                // -1 and flags to false. A failed cast stops the block, leaving the later fields
                // at their initializer values.
                m_lRows = info.TryGetValue("ROWS", out item) && item != null ? (LLInteger)item : -1;
                m_bTimeField = info.TryGetValue("TIMEFIELD", out item) && item != null ? (LLBoolean)item : false;
                m_bRequired = info.TryGetValue("REQUIRED", out item) && item != null ? (LLBoolean)item : false;
                m_lRowsDefault = info.TryGetValue("NUMROWS", out item) && item != null ? (LLInteger)item : -1;
                m_lRowsMax = info.TryGetValue("MAXROWS", out item) && item != null ? (LLInteger)item : -1;
                m_bRowsLocked = info.TryGetValue("FIXEDROWS", out item) && item != null ? (LLBoolean)item : false;
                m_lLength = info.TryGetValue("LENGTH", out item) && item != null ? (LLInteger)item : -1;

                // A missing VALIDVALUES gives a count of zero, so the loop is skipped and the
                // popup list stays empty. Only the four popup types convert entries; for any other
                // type the valid values are ignored.
                LLList valList = info.TryGetValue("VALIDVALUES", out item) && item != null ? (LLList)item : null;
                int nValCount = 0;
                if (valList != null)
                    nValCount = valList.Count;
                m_PopupValues.Clear();
                for (int n = 0; n < nValCount; n++)
                {
                    switch (m_eType)
                    {
                        case EAttributeType.DatePopup:
                            DateTime k = (LLDate)valList[n];
                            // A time past noon moves the date one day forward before formatting:
                            // 13:00 on the 4th shows as the 5th, while 12:30 keeps its date
                            // because Hour 12 is not above 12.
                            if (k.Hour > 12)
                                k = k.AddDays(1);
                            // With the time-field flag only the time is kept, otherwise only the
                            // date. Both use the current culture's short patterns.
                            if (m_bTimeField)
                                m_PopupValues.Add(k.ToShortTimeString());
                            else
                                m_PopupValues.Add(k.ToShortDateString());
                            break;
                        case EAttributeType.IntPopup:
                            m_PopupValues.Add(((LLInteger)valList[n]).ToString());
                            break;
                        case EAttributeType.RealPopup:
                            m_PopupValues.Add(((LLDouble)valList[n]).ToString());
                            break;
                        case EAttributeType.StrPopup:
                            m_PopupValues.Add((LLString)valList[n]);
                            break;
                    }
                }
            }
            catch (LapiFunctionException e)
            {
                Trace.WriteLine(string.Format("LLAttrInfoImpl construction failed. AttrName : {0}, AttrSetName : {1}, Server Error : {2}", crName, crSetName, e.Message), LOGSEV.WARN);
            }
            catch (Exception e2)
            {
                Trace.WriteLine(string.Format("LLAttrInfoImpl construction failed. AttrName : {0}, AttrSetName : {1}, Client Error : {2}", crName, crSetName, e2.Message), LOGSEV.WARN);
            }

            try
            {
                // Null entries are skipped, so the set list can be shorter than the value list. A
                // failing cast or lookup ends the loop, and the values converted so far are kept.
                if (values.Count > 0)
                {
                    for (int n = 0; n < values.Count; n++)
                    {
                        if (values[n] == null)
                            continue;

                        LLRecord usr;
                        string un;
                        switch (m_eType)
                        {
                            case EAttributeType.Bool:
                                // Booleans are stored as lower-case "true" or "false", the same
                                // text the record constructor produces for a default.
                                m_SetValues.Add(((LLBoolean)values[n]).Value ? "true" : "false");
                                break;
                            case EAttributeType.Int:
                            case EAttributeType.IntPopup:
                                m_SetValues.Add(((LLInteger)values[n]).ToString());
                                break;
                            case EAttributeType.Real:
                            case EAttributeType.RealPopup:
                                m_SetValues.Add(((LLDouble)values[n]).ToString());
                                break;
                            case EAttributeType.StrField:
                            case EAttributeType.StrMulti:
                            case EAttributeType.StrPopup:
                            case EAttributeType.StrTableKeyLookup:
                                m_SetValues.Add((LLString)values[n]);
                                break;
                            case EAttributeType.Date:
                            case EAttributeType.DatePopup:
                                // Uses the same noon rule and the same time-or-date choice as the
                                // popup dates above.
                                DateTime k = (LLDate)values[n];
                                if (k.Hour > 12)
                                    k = k.AddDays(1);
                                if (m_bTimeField)
                                    m_SetValues.Add(k.ToShortTimeString());
                                else
                                    m_SetValues.Add(k.ToShortDateString());
                                break;
                            case EAttributeType.User:
                                // A user value holds an id that is resolved through the users
                                // object. The record's "Name" is stored, or an empty string if it
                                // is absent.
                                usr = usrs.GetUserOrGroupByID(((LLInteger)values[n]).SafeLongValue);
                                un = usr.TryGetValue("Name", out item) && item != null ? (LLString)item : "";
                                m_SetValues.Add(un);
                                break;
                        }
                    }
                }
            }
            catch (LapiFunctionException e)
            {
                Trace.WriteLine(string.Format("LLAttrInfoImpl construction failed. AttrName : {0}, AttrSetName : {1}, Server Error : {2}", crName, crSetName, e.Message), LOGSEV.WARN);
            }
            catch (Exception e2)
            {
                Trace.WriteLine(string.Format("LLAttrInfoImpl construction failed. AttrName : {0}, AttrSetName : {1}, Client Error : {2}", crName, crSetName, e2.Message), LOGSEV.WARN);
            }
        }

        //----------------------------------------------------------------------
        public LLAttrInfoImpl(LLRecord aRec)
        {
            Trace.WriteLine(string.Format("LLAttrInfoImpl constructor. Record : {0}", aRec), LOGSEV.INFO);

            // Builds from a single definition record: the type comes from ATTRTYPE refined by
            // DISPTYPE, the value list holds at most the default value, and popup choices are
            // parsed from a text list. Set name, version and row settings are not read here.
            string dispType = "";
            try
            {
                LLValue item;
                m_sName = aRec.TryGetValue("DISPNAME", out item) && item != null ? (LLString)item : "";
                // Required is true only when REQUIRED is the integer 1; a missing key gives -1 and
                // so false.
                m_bRequired = (aRec.TryGetValue("REQUIRED", out item) && item != null ? (LLInteger)item : -1) == 1 ? true : false;
                // A missing ATTRTYPE is treated as an integer attribute, so with no DISPTYPE
                // either, the result is Int.
                int attrType = aRec.TryGetValue("ATTRTYPE", out item) && item != null ? (LLInteger)item : (int)EAttributeExtendedType.EAET_INTEGER;
                dispType = aRec.TryGetValue("DISPTYPE", out item) && item != null ? (LLString)item : "";
                // DISPTYPE is compared case-insensitively. "Popup" selects the popup variant, an
                // integer "Checkbox" becomes Bool, and a string "MultiLine" becomes StrMulti. Any
                // other ATTRTYPE gives Unknown.
                switch (attrType)
                {
                    case (int)EAttributeExtendedType.EAET_INTEGER:
                        if (string.Compare(dispType, "Checkbox", true) == 0)
                            m_eType = EAttributeType.Bool;
                        else if (string.Compare(dispType, "Popup", true) == 0)
                            m_eType = EAttributeType.IntPopup;
                        else
                            m_eType = EAttributeType.Int;
                        break;
                    case (int)EAttributeExtendedType.EAET_DATE:
                        if (string.Compare(dispType, "Popup", true) == 0)
                            m_eType = EAttributeType.DatePopup;
                        else
                            m_eType = EAttributeType.Date;
                        break;
                    case (int)EAttributeExtendedType.EAET_STRING:
                    case (int)EAttributeExtendedType.EAET_TEXT:
                        if (string.Compare(dispType, "Popup", true) == 0)
                            m_eType = EAttributeType.StrPopup;
                        else if (string.Compare(dispType, "MultiLine", true) == 0)
                            m_eType = EAttributeType.StrMulti;
                        else
                            m_eType = EAttributeType.StrField;
                        break;
                    default:
                        m_eType = EAttributeType.Unknown;
                        break;
                }

                LLValue values = aRec.TryGetValue("DEFVALUE", out item) && item != null ? item : null;
                // The default is read as a string whatever the type. For Bool only "1" becomes
                // "true" and any other text "false". Unknown types store no default.
                if ((m_eType != EAttributeType.Unknown) && values != null)
                {
                    string value = (string)(LLString)values;
                    if (m_eType == EAttributeType.Bool)
                    {
                        if (string.Compare(value, "1", true) == 0)
                            value = "true";
                        else
                            value = "false";
                    }
                    m_SetValues.Add(value);
                }

                // Popup choices are read whenever DISPTYPE is Popup, regardless of the attribute
                // type chosen above.
                if (string.Compare(dispType, "Popup", true) == 0)
                {
                    aRec.TryGetValue("VALIDVALS", out item);
                    string valids = (string)(LLString)item;
                    // The list is split on commas and each piece is trimmed of braces and single
                    // quotes, so "{'A','B'}" gives "A" and "B". Spaces are not among the trimmed
                    // characters.
                    var vals = valids.Split(',');
                    foreach (var val in vals)
                    {
                        char[] cs = new char[] { '{', '\'', '}' };
                        string v = val.Trim(cs);

                        if (attrType != (int)EAttributeExtendedType.EAET_DATE)
                        {
                            m_PopupValues.Add(v);
                        }
                        else
                        {
                            int hour = 0;
                            int day = 0;
                            int year = 0;

                            string[] dvals = null;
                            // Empty date pieces are skipped. A piece that does not split into
                            // exactly three parts returns from the constructor, so later choices
                            // are not added.
                            if (string.IsNullOrEmpty(v)) continue;
                            dvals = v.Split('/');
                            if ((dvals == null) || (dvals != null && dvals.Length != 3))
                                return;
                            // The first part is stored in hour and passed as the month, so
                            // "3/14/2020" becomes 14 March 2020 and is added as a short date. If
                            // any part is zero or not a number, the entry is dropped. An
                            // impossible date such as 2/30/2020 throws, which the catch below
                            // logs, and the list ends there.
                            int.TryParse(dvals[0], out hour);
                            int.TryParse(dvals[1], out day);
                            int.TryParse(dvals[2], out year);
                            if (hour != 0 && day != 0 && year != 0)
                            {
                                DateTime sevalue = new DateTime(year, hour, day, 0, 0, 0);
                                m_PopupValues.Add(sevalue.ToShortDateString());
                            }
                        }
                    }
                }
            }
            catch (LapiFunctionException exApi)
            {
                Trace.WriteLine(string.Format("LLAttrInfoImpl construction failed. AttrName : {0}, AttrDispType : {1}, Server Error : {2}", m_sName, dispType, exApi.Message), LOGSEV.WARN);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(string.Format("LLAttrInfoImpl construction failed. AttrName : {0}, AttrDispName : {1}, Client Error : {2}", m_sName, dispType, ex.Message), LOGSEV.WARN);
            }
        }
        #endregion
        #region Properties
        public int rows
        {
            get
            {
                return m_lRows;
            }
        }
        public bool timeField
        {
            get
            {
                return m_bTimeField;
            }
        }
        public bool required
        {
            get
            {
                return m_bRequired;
            }
        }
        public EAttributeType type
        {
            get
            {
                return m_eType;
            }
        }
        public string name
        {
            get
            {
                return m_sName;
            }
        }
        public string setName
        {
            get
            {
                return m_sSetName;
            }
        }
        public int rowIndex
        {
            get
            {
                return m_lRowIndex;
            }
        }
        /// <summary>
        /// Both list properties return a new array on each call, so callers cannot change the
        /// stored lists.
        /// </summary>
        public string[] popupValues
        {
            get
            {
                return m_PopupValues.ToArray();
            }
        }
        public string[] setValues
        {
            get
            {
                return m_SetValues.ToArray();
            }
        }
        public int version
        {
            get
            {
                return m_lVersion;
            }
        }
        public int rowsDefault
        {
            get
            {
                return m_lRowsDefault;
            }
        }
        public int rowsMax
        {
            get
            {
                return m_lRowsMax;
            }
        }
        public bool rowsLocked
        {
            get
            {
                return m_bRowsLocked;
            }
        }
        public int length
        {
            get
            {
                return m_lLength;
            }
        }
        #endregion

        #region Obsolete properties
        public string displayName
        {
            get
            {
                return string.Empty;
            }
        }

        public string key
        {
            get
            {
                return m_key;
            }
        }
        #endregion

    }
}
