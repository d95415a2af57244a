/*
 * Exposes one page image's XML element as typed properties; each getter and setter reads or
 * rewrites a child element's text directly, so nothing is cached. Width and height are the third
 * and fourth numbers of the space-separated box text. The Tmm properties convert those numbers to
 * tenths of a millimetre through the matching resolution. Every getter except ThisXmlNode and
 * RecoImageBox assumes its child element exists; a missing one makes SelectSingleNode return null
 * and the InnerText access throw.
 */
using Microsoft.VisualBasic;
using System;
using System.Xml;

namespace DrabeTix.Extraction.Result {
	public class DImage {
		
		private XmlNode m_node;
		
		public XmlNode ThisXmlNode {
			get {
				return m_node;
			}
		}
		
		public string FileName {
			get {
				return m_node.SelectSingleNode("name").InnerText;
			}
			set {
				m_node.SelectSingleNode("name").InnerText = value;
			}
		}
		
		public int No {
			get {
				return Convert.ToInt32(m_node.SelectSingleNode("no").InnerText);
			}
			set {
				m_node.SelectSingleNode("no").InnerText = Convert.ToString(value);
			}
		}
		
		public int Width {
			get {
				return Convert.ToInt32(DRCommon.SubstringsSeparatedBy(m_node.SelectSingleNode("box").InnerText, " ")[3].ToString());
			}
			set {
				Collection positioncoll;
				positioncoll = DRCommon.SubstringsSeparatedBy(m_node.SelectSingleNode("box").InnerText, " ");
				// Remove followed by Add with Before=3 replaces the third entry in place: box "10
				// 20 300 400" with value 350 becomes "10 20 350 400 ", trailing space included.
				positioncoll.Remove(3);
				positioncoll.Add(value.ToString(), null, 3, null);
				m_node.SelectSingleNode("box").InnerText = positioncoll[1].ToString() + " " + positioncoll[2].ToString() + " " + positioncoll[3].ToString() + " " + positioncoll[4].ToString() + " ";
			}
		}
		
		public int Height {
			get {
				return Convert.ToInt32(DRCommon.SubstringsSeparatedBy(m_node.SelectSingleNode("box").InnerText, " ")[4].ToString());
			}
			set {
				Collection positioncoll;
				positioncoll = DRCommon.SubstringsSeparatedBy(m_node.SelectSingleNode("box").InnerText, " ");
				// Adding with After=3 puts the new value back at position 4 and leaves the first
				// three entries untouched.
				positioncoll.Remove(4);
				positioncoll.Add(value.ToString(), null, null, 3);
				m_node.SelectSingleNode("box").InnerText = positioncoll[1].ToString() + " " + positioncoll[2].ToString() + " " + positioncoll[3].ToString() + " " + positioncoll[4].ToString() + " ";
			}
		}
		
		public double XResolution {
			get {
				// Conversion.Val takes the leading number of the text and yields 0 when there is
				// none, so a blank resolution reads as 0 instead of throwing.
				return Conversion.Val(m_node.SelectSingleNode("resolution/x").InnerText);
			}
			set {
				m_node.SelectSingleNode("resolution/x").InnerText = value.ToString();
			}
		}
		
		public double YResolution {
			get {
				return Conversion.Val(m_node.SelectSingleNode("resolution/y").InnerText);
			}
			set {
				m_node.SelectSingleNode("resolution/y").InnerText = value.ToString();
			}
		}
		
		public int Orientation {
			get {
				Int32 Itmp = 0;
				String tmp = null;
				tmp = m_node.SelectSingleNode("textfloworientation").InnerText;
				if (tmp == "unknown") {
					Itmp = -1;
				} else {
					Itmp = Convert.ToInt32(tmp);
				}
				return Itmp;
			}
			set {
				// Only the four right angles are stored as numbers; anything else, -1 included, is
				// written as unknown, which the getter maps back to -1.
				switch (value) {
					case 0:
					case 90:
					case 180:
					case 270:
						m_node.SelectSingleNode("textfloworientation").InnerText = value.ToString();
						break;
					default:
						m_node.SelectSingleNode("textfloworientation").InnerText = "unknown";
						break;
				}
			}
		}
		
		public int WidthTmm {
			get {
				// Pixels divided by dots per inch give inches, and times 254 give tenths of a
				// millimetre: 2480 px at 300 dpi is 2099.7, rounded to 2100. A zero resolution
				// makes Convert.ToInt32 throw OverflowException.
				return Convert.ToInt32((double)Width / XResolution * 254);
			}
			set {
				int inch01Tmm = 0;
				// Inverse conversion: 2100 at 300 dpi gives 2480.3, stored as Width 2480.
				inch01Tmm = Convert.ToInt32(value / 254.0d * XResolution);
				Width = inch01Tmm;
			}
		}
		
		public int HeightTmm {
			get {
				return Convert.ToInt32((double)Height / YResolution * 254);
			}
			set {
				int inch01Tmm = 0;
				inch01Tmm = Convert.ToInt32(value / 254.0d * YResolution);
				Height = inch01Tmm;
			}
		}
		
		public string RecoImageBox {
			get {
				XmlNode tmpNode = null;
				string retVal = string.Empty;
				// This path is relative to m_node, so it reads this page's own transform; it
				// returns an empty string when that node is absent.
				tmpNode = m_node.SelectSingleNode("transform/reco_image_box");
				if (tmpNode != null) {
					retVal = tmpNode.InnerText;
				}
				return retVal;
			}
		}
		
		public DImage(XmlNode node) {
			m_node = node;
		}
	}
}
