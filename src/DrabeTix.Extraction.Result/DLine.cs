/*
 * Presents one OCR text line by delegating every property to a DRBase built over the line's XML
 * element, so reads and writes go straight to that element's children. That DRBase wraps
 * characterdetails children as further DLine objects, so nested lines are built recursively during
 * construction.
 */
using System;
using System.Xml;

namespace DrabeTix.Extraction.Result {
	public class DLine {
		
		private DRBase m_DRBase;
		
		public int OcrQuality {
			get {
				// A missing ocrquality element reads as an empty string, which Convert.ToInt32
				// rejects with FormatException.
				return Convert.ToInt32(m_DRBase.GetSubnode("ocrquality"));
			}
			set {
				m_DRBase.SetSubnode("ocrquality", value.ToString());
			}
		}
		
		public string Value {
			get {
				return m_DRBase.GetValue();
			}
			set {
				m_DRBase.SetValue(value);
			}
		}
		
		public DResult.ExtractionState State {
			get {
				return m_DRBase.GetState();
			}
			
			set {
				m_DRBase.SetState(value);
			}
		}
		
		public DZone Zone {
			get {
				return m_DRBase.m_zone;
			}
		}
		
		public int Confidence {
			get {
				return m_DRBase.GetConfidence();
			}
			set {
				m_DRBase.SetConfidence(value);
			}
		}
		
		public XmlNode ThisXmlNode {
			get {
				return m_DRBase.m_node;
			}
		}
		
		internal DLine(System.Xml.XmlNode node, System.Xml.XmlNode ExtNode) {
			m_DRBase = new DRBase();
			m_DRBase.Init(node, ExtNode);
		}
	}
}
