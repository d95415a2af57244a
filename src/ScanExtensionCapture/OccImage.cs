/*
 * Plain field container for one image entry, with no behavior of its own.
 */
using System;

namespace Nordaza.Scan.Extension.Capture
{
	internal class OccImage
	{
		public int m_PageNumber;
		public String m_Name;
		public String m_HREF;
		public String m_GUID;
		public String m_ImageType;
		public bool m_Written;
		public int m_Marker;
	}
}
