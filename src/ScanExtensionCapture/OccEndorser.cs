/*
 * Holds an endorser's text, returned unchanged as its value and written under its own XML element
 * name.
 */
using System;

namespace Nordaza.Scan.Extension.Capture
{
	internal class OccEndorser : OccObject
	{
#region Public Members

		public String m_Text;

#endregion

#region Public Methods

		public override String GetValue()
		{
			return m_Text;
		}

		public override String XmlName
		{
			get{ return "_SCAN_ENDORSER"; }
		}

#endregion

	}
}
