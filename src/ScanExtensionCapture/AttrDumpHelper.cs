/*
 * Looks up string values in a name-to-value dictionary after wrapping each requested name in an
 * optional prefix and suffix, and builds barcode objects from those values.
 */
using System;
using System.Collections.Generic;

namespace Nordaza.Scan.Extension.Capture
{
	internal class AttrDumpHelper
	{
#region Public Members

		public String m_Prefix;
		public String m_Suffix;

#endregion

#region Private Members

		private Dictionary<String, String> m_AttrDump;
		
#endregion

#region Public methods

		public AttrDumpHelper(Dictionary<String, String> attrDump)
		{
			m_AttrDump = attrDump;
		}

		/// <summary>
		/// Builds the full key first; e.g. prefix "PA_BARCODE__", suffix " (2)" and "NAME" give
		/// "PA_BARCODE__NAME (2)". Missing keys return null.
		/// </summary>
		public String GetString(String name)
		{
			if (m_Prefix != null)
				name = m_Prefix + name;
			if (m_Suffix != null)
				name += m_Suffix;

			if (!m_AttrDump.ContainsKey(name))
				return null;
			return m_AttrDump[name];
		}

		public int GetInt(String name)
		{
			// A missing key yields null, which Convert.ToInt32 turns into 0; non-numeric text
			// throws.
			return Convert.ToInt32(GetString(name));
		}

		public OccBarcode CreateBarcode(String name, int pageIndex)
		{
			OccBarcode barcode = new OccBarcode();

			InitBarcode(barcode, name, pageIndex);

			return barcode;
		}

		public OccBarcode2D CreateBarcode2D(String name, int pageIndex)
		{
			OccBarcode2D barcode = new OccBarcode2D();

			InitBarcode(barcode, name, pageIndex);

			return barcode;
		}

		/// <summary>
		/// Every lookup uses the current prefix and suffix, so all values come from the same
		/// numbered entry.
		/// </summary>
		private void InitBarcode(OccBarcode barcode, String name, int pageIndex)
		{
			barcode.m_Name = name;
			barcode.m_Text = GetString("TEXT");
			barcode.m_PageIndex = pageIndex;
			barcode.m_Left = GetInt("LOCATION__LEFT");
			barcode.m_Top = GetInt("LOCATION__TOP");
			barcode.m_Right = GetInt("LOCATION__RIGHT");
			barcode.m_Bottom = GetInt("LOCATION__BOTTOM");
		}
#endregion
	}
}
