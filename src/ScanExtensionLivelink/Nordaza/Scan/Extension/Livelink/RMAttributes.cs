using System;
using System.Drawing.Imaging;
using System.Collections;


namespace Nordaza.Scan.Extension.Livelink
{
	/// <summary>
	/// Describes a records management attribute.
	/// </summary>
	public class RMAttributes
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public RMAttributes(dynamic attrInfo, dynamic attrDefination, dynamic data)
		{
			//Populate name
			m_Name = attrInfo["name"];			

			//Populate required
			m_required = attrInfo.ContainsKey("add_required") ? (bool)attrInfo["add_required"] : false;
	
			//Populate type
			int iType = attrDefination["type"];

			var valid_values = attrInfo.ContainsKey("valid_values") ? attrInfo["valid_values"] : null;
			// A present but empty list is treated the same as no list.
			if (valid_values != null && valid_values.Count == 0)
				valid_values = null;

			// Type codes not listed here leave m_Type at its default.
			switch (iType)
			{
				case (int)LLAttrDefType.Integer:
					m_Type = EAttributeType.Int;					
					break;

				case (int)LLAttrDefType.String:
					m_Type = EAttributeType.StrField;					
					break;

				case (int)LLAttrDefType.DateTime:
					m_Type = EAttributeType.Date;						
					break;

				case (int)LLAttrDefType.Bool:
					m_Type = EAttributeType.Bool;
					break;

				default:
					break;
			}

			// Any exception here ends the filling quietly. Values added before it stay in
			// popupValues and the rest are dropped.
			try
			{
				// Check for string-multi
				if(attrDefination.ContainsKey("multiline") && attrDefination["multiline"] && m_Type == EAttributeType.StrField)
					m_Type = EAttributeType.StrMulti;
				
				//Populate popup values
				int iValid = (valid_values != null ? valid_values.Count : 0);
				// Every field that gets this far has a list, which is empty when no values are
				// allowed.
				popupValues = new ArrayList();
				if (iValid > 0)
				{
					//Covert into popup type
					switch (m_Type)
					{
						case EAttributeType.StrField:
							m_Type = EAttributeType.StrPopup;
							break;
						case EAttributeType.Real:
							m_Type = EAttributeType.RealPopup;
							break;
						case EAttributeType.Date:
							m_Type = EAttributeType.DatePopup;
							break;
						case EAttributeType.Int:
							m_Type = EAttributeType.IntPopup;
							break;
						default:
							break;
					}
				}
				for (int iIndex = 0; iIndex < iValid; iIndex++)
				{
					//Fill in popup values depending upon type
					switch (m_Type)
					{
						case EAttributeType.DatePopup:
							DateTime val = DateTime.Parse(valid_values[iIndex].ToString());
							// A date whose hour is after 12 is listed as the next day, so 13:00 on
							// the 5th appears as the 6th. The list holds short date strings, not
							// DateTime values.
							if (val.Hour > 12) val = val.AddDays(1);
							popupValues.Add(val.ToShortDateString());
							break;
						case EAttributeType.IntPopup:
							if (valid_values[iIndex] != null)
							{
								popupValues.Add(((Int64)valid_values[iIndex]).ToString());
							}
							else
							{
								System.Diagnostics.Trace.WriteLine("RMAttributes.RMAttributes_NullReferenceError: aList[i] value is null.", "3.LOGSEV");	
							}
							break;
						case EAttributeType.StrPopup:
							if (valid_values[iIndex] != null)
							{
								popupValues.Add((string)valid_values[iIndex]);
							}
							else
							{
								System.Diagnostics.Trace.WriteLine("RMAttributes.RMAttributes_NullReferenceError: aList[i] value is null.", "3.LOGSEV");	
							}
							break;
						default:
							break;
					}

				}
			}
			catch (Exception)
			{
				//Do nothing
			}
		}

		/// <summary>
		/// Construcor for text of RM attributes
		/// </summary>
		public RMAttributes(string name, EAttributeType type, string val, ArrayList codes)
		{
			// The required flag stays false.
			m_Name = name;
			m_Type = type;
			m_popupValues = codes;
		}

		/// <summary>
		/// Name of the attribute
		/// </summary>
		public string Name
		{
			get
			{
				return m_Name;
			}
			set
			{
				m_Name = value;
			}
		}

		/// <summary>
		/// Type of the attribute
		/// </summary>
		public EAttributeType Type
		{
			get
			{
				return m_Type;
			}
			set
			{
				m_Type = value;
			}
		}

		/// <summary>
		/// Value of the attribute
		/// </summary>
		public string val
		{
			get
			{
				return m_val;
			}
			set
			{
				m_val = value;
			}
		}

		/// <summary>
		/// returns list of valid popup values.
		/// </summary>
		public ArrayList popupValues 
		{
			get
			{
				return m_popupValues;
			}
			set
			{
				m_popupValues = value;
			}
		}

		/// <summary>
		/// returns if attribute is mandatory or not.
		/// </summary>
		public bool required 
		{
			get
			{
				return m_required;
			}
			set
			{
				m_required = value;
			}
		}
		#region private methods and variables
		private string	m_Name;
		private EAttributeType m_Type;
		private string	m_val;
		private ArrayList	m_popupValues;
		private bool    m_required;
		#endregion
	}
}
