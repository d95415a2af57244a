/*
 * Builds one attribute description from a dynamic dictionary of attribute metadata and a
 * dictionary of current values. The constructor first turns a numeric type code plus hints (valid
 * values, multiline, persona) into an EAttributeType. It then copies limits such as the required
 * flag, row counts and maximum length, and formats any valid values as popup strings. Next it
 * finds the attribute's key in the data dictionary, putting in the row number for set members, and
 * converts the stored value or values into display strings, resolving user ids through the
 * session. Each of these two phases logs its own failure and keeps whatever fields it had already
 * filled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace Nordaza.Scan.Extension.Livelink.Rest
{
    partial class RestAttrInfoImpl : ILapiAttributeInfo
    {
        private int					m_lRows				= 0;
        private bool				m_bTimeField		= false;
        private bool				m_bRequired			= false;
        /// <summary>
        /// Stays Unknown when the type code has no case below, or when the first try block throws
        /// before the switch runs.
        /// </summary>
        private EAttributeType		m_eType				= EAttributeType.Unknown;
        private string				m_sName				= "";
        private string				m_sDisplayName		= "";
        private string				m_sSetName			= "";
        private int					m_lRowIndex			= 0;
        private List<string>		m_PopupValues		= new List<string>();
        private List<string>		m_SetValues			= new List<string>();
        private int					m_lVersion			= 0;
        private int					m_lRowsDefault		= 1;
        private int					m_lRowsMax			= 1;
        private bool				m_bRowsLocked		= true;
        private int					m_lLength			= 0;
        private string				m_key				= string.Empty;

        public RestAttrInfoImpl(dynamic attrinfo, int ver, dynamic data, string setname, int rowIndex, ILapiSession session)
        {
            // With no key, the value lookup further down is skipped, so m_SetValues stays empty.
            m_key = (attrinfo.ContainsKey("key")) ? (string)attrinfo["key"] : string.Empty;
            // Read without a ContainsKey check and outside any try, so a failure here leaves the
            // constructor.
            m_sName = (string)attrinfo["name"];

            int attrType = -1;
            try
            {
				// A "type" of -1 hands the decision to the "attrType" entry. If either lookup
				// raises KeyNotFoundException, the code falls back to -1 and the attribute is
				// treated as a plain string.
				attrType = (attrinfo["type"] == -1) ? attrinfo["attrType"] : attrinfo["type"];
            }
            catch (KeyNotFoundException)
            {
                attrType = -1;
            }

			m_sSetName = setname;
			m_lVersion = ver;
			m_lRowIndex = rowIndex;

            try
            {
                // An absent multiline, persona or valid_values entry defaults here, so the type
                // keeps its base form.
                bool multiLine = (attrinfo.ContainsKey("multiline")) ? attrinfo["multiline"] : false;
                string persona = (attrinfo.ContainsKey("persona")) ? attrinfo["persona"] : string.Empty;
                dynamic validValues = (attrinfo.ContainsKey("valid_values")) ? attrinfo["valid_values"] : null;
                int valuesCount = 0;
                if (validValues != null)
                    valuesCount = validValues.Count;

                // The generic codes (-7, 2, -1, -4) are refined by the hints. For example, code -1
                // with multiline true and three valid values ends as StrPopup, because the popup
                // check runs after the multiline check.
                switch (attrType)
                {
                    case -18:
                        m_eType = EAttributeType.Set;
                        break;
                    case -7:	// date
                        m_eType = EAttributeType.Date;
                        if (valuesCount > 0)
                            m_eType = EAttributeType.DatePopup;
                        break;
                    case 13:	// date/popup
                        m_eType = EAttributeType.DatePopup;
                        break;
                    case 2:	// integer
                        m_eType = EAttributeType.Int;
                        m_eType = (valuesCount > 0) ? EAttributeType.IntPopup : EAttributeType.Int;
						// A "user" persona overrides IntPopup as well as Int.
						if (persona.Equals("user", StringComparison.CurrentCultureIgnoreCase)) m_eType = EAttributeType.User;
                        break;
                    case 12:	// integer/popup
                        m_eType = EAttributeType.IntPopup;
                        break;
                    case 5:	// boolean
                        m_eType = EAttributeType.Bool;
                        break;
                    case -1:	// string
                        m_eType = EAttributeType.StrField;
						if (multiLine) m_eType = EAttributeType.StrMulti;
						if (valuesCount > 0) m_eType = EAttributeType.StrPopup;
                        break;
                    case 11:	// multi-line string
                        m_eType = EAttributeType.StrMulti;
                        break;
                    case 10:	// string popup
                        m_eType = EAttributeType.StrPopup;
                        break;
                    case 10013:	// table key lookup
                        m_eType = EAttributeType.StrTableKeyLookup;
                        break;
                    case 14:	// user
                        m_eType = EAttributeType.User;
                        break;
                    case -4:	// real
                        m_eType = EAttributeType.Real;
                        if (valuesCount > 0)
                            m_eType = EAttributeType.RealPopup;
                        break;
                    case 20:	// Pupupmenu 
                        m_eType = EAttributeType.RealPopup;
                        break;
                    default:
                        m_eType = EAttributeType.Unknown;
                        break;
                }
                // Set to 3 whatever the metadata says.
                m_lRows = 3;
                m_bTimeField = (attrinfo.ContainsKey("include_time")) ? (bool)attrinfo["include_time"] : false;
                m_bRequired = (attrinfo.ContainsKey("required")) ? (bool)attrinfo["required"] : false;

                m_lRowsDefault = (attrinfo.ContainsKey("multi_value_length_default")) ? attrinfo["multi_value_length_default"] : 1;
                // An absent maximum gives -1, while an absent default gives 1 and an absent fixed
                // flag gives false, even though the field initializer is true.
                m_lRowsMax = (attrinfo.ContainsKey("multi_value_length_max")) ? attrinfo["multi_value_length_max"] : -1;
                m_bRowsLocked = (attrinfo.ContainsKey("multi_value_length_fixed")) ? attrinfo["multi_value_length_fixed"] : false;
                // Both an absent and a null max_length give -1.
                m_lLength = (attrinfo.ContainsKey("max_length") && attrinfo["max_length"] != null) ? attrinfo["max_length"] : -1;

                // Only DatePopup, IntPopup, RealPopup and StrPopup fill the list. Other types keep it empty
                // even when valid_values is present.
                m_PopupValues.Clear();
                for (int i = 0; i < valuesCount; i++)
                {
                    switch (m_eType)
                    {
                        case EAttributeType.DatePopup:
                            DateTime dt = DateTime.Parse(validValues[i].ToString());
                            // A parsed time after 12:00 moves the date forward one day, so a value
                            // at 18:00 shows the next day. Output uses the current culture's short
                            // time or short date, chosen by include_time.
                            if (dt.Hour > 12) dt = dt.AddDays(1);
                            if (m_bTimeField)
                                m_PopupValues.Add(dt.ToShortTimeString());
                            else
                                m_PopupValues.Add(dt.ToShortDateString());
                            break;
                        case EAttributeType.IntPopup:
                        case EAttributeType.RealPopup:
                            m_PopupValues.Add(Convert.ToString(validValues[i]));
                            break;
                        case EAttributeType.StrPopup:
                            m_PopupValues.Add(Convert.ToString(validValues[i]));
                            break;
                    };
                }

                Trace.WriteLine(String.Format("LLAttrInfoImpl constructor. AttrName : {0}, AttrSetName : {1}, Type : {2}, Version : {3}, MultiLine : {4}, persona : {5}, ValuesCount : {6}",
                    m_sName, m_sSetName, attrType, m_lVersion, multiLine.ToString(), persona, valuesCount.ToString()), "7.LOGSEV");
            }
            catch (Exception e)
            {
                Trace.WriteLine(String.Format("LLAttrInfoImpl construction failed. AttrName : {0}, AttrSetName : {1}, Client Error : {2}",
                    m_sName, m_sSetName, e.Message), "2.LOGSEV");
            }

			try
			{
				// Values are read only when the key is known and data.Keys is an Array that
				// Array.IndexOf can search.
				if (!string.IsNullOrEmpty(m_key) && data.Keys is Array)
				{
					if (!string.IsNullOrEmpty(setname))
					{
						// Set members share one key template with a 1-based row slot, so rowIndex
						// 0 turns "a_x_b" into "a_1_b".
						m_key = m_key.Replace("_x_", "_" + (rowIndex + 1).ToString() + "_");
					}

					if (Array.IndexOf(data.Keys, m_key) >= 0)
					{
						dynamic val = data[m_key];
						// An ArrayList holds a multi-valued attribute. Null entries are skipped,
						// and types without a case here, such as Set and Unknown, add nothing.
						if (val is ArrayList)
						{
							if (val.Count > 0)
							{
								for (int j = 0; j < val.Count; j++)
								{

									if (val[j] != null)
									{
										switch (m_eType)
										{
											case EAttributeType.Bool:
											case EAttributeType.Int:
											case EAttributeType.IntPopup:
											case EAttributeType.Real:
											case EAttributeType.RealPopup:

												m_SetValues.Add(Convert.ToString(val[j]));

												break;
											case EAttributeType.StrField:
											case EAttributeType.StrMulti:
											case EAttributeType.StrPopup:
											case EAttributeType.StrTableKeyLookup:

												// String types are added as they come, without
												// Convert.ToString.
												m_SetValues.Add(val[j]);

												break;
											case EAttributeType.Date:
											case EAttributeType.DatePopup:

												// Same day-shift and culture formatting as for the
												// popup values above.
												DateTime dt = DateTime.Parse(val[j].ToString());
												if (dt.Hour > 12) dt = dt.AddDays(1);
												if (m_bTimeField)
													m_SetValues.Add(dt.ToShortTimeString());
												else
													m_SetValues.Add(dt.ToShortDateString());

												break;
											case EAttributeType.User:

												// Each entry is converted to an int id and replaced
												// by the name the session returns for it.
												m_SetValues.Add(session.GetUserName(Convert.ToInt32(val[j])));

												break;
									};
									}
								}

							}
						}
						else if (val != null)
						{
							// A single value follows the same rules as a list entry, except that
							// every other type, Unknown and Set included, is stringified.
							if (m_eType == EAttributeType.Date || m_eType == EAttributeType.DatePopup)
							{
								DateTime dt = DateTime.Parse(val.ToString());
								if (dt.Hour > 12) dt = dt.AddDays(1);
								if (m_bTimeField)
									m_SetValues.Add(dt.ToShortTimeString());
								else
									m_SetValues.Add(dt.ToShortDateString());

							}
							else if (m_eType == EAttributeType.User)
							{
								m_SetValues.Add(session.GetUserName(Convert.ToInt32(val)));
							}
							else
							{
								m_SetValues.Add(Convert.ToString(val));
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				// On failure, m_SetValues keeps any entries added before the exception.
				Trace.WriteLine(String.Format("LLAttrInfoImpl construction failed. AttrName : {0}, AttrSetName : {1}, Client Error : {2}",
					m_sName, m_sSetName, e.Message), "2.LOGSEV");
			}
		}
    }
}
