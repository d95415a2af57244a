/*
 * Holds a barcode's name and text; GetValue joins them as "name:text", and the 2D subclass differs
 * only in its XML element name.
 */
using System;

namespace Nordaza.Scan.Extension.Capture
{
	internal class OccBarcode : OccObject
	{
		#region Public Members

		public String m_Name;
		public String m_Text;

#endregion

#region Public Methods

		public override String GetValue()
		{
			return String.Format("{0}:{1}", m_Name, m_Text);
		}

		public override String XmlName
		{
			get{ return "_SCAN_BARCODE"; }
		}

#endregion
	}

	internal class OccBarcode2D : OccBarcode
	{
		public override String XmlName
		{
			get{ return "_SCAN_BARCODE2D"; }
		}
	}
}
