/*
 * Turns property values held in DMS-style XML nodes into typed objects, on top of a base handler
 * that maps DMS property names to XML names and offers comparison helpers. ParsePropertyValueXml
 * picks one of four paths from the property name, the target type and the multi-value flag, and
 * leaves lookup and conversion to DmsXml and LocalizedStringUtil.
 */
using System;
using System.Collections;
using AlraVia.Customization.Model.DataDict;
using System.Xml;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Model.Property;
using AlraVia.Customization.Lib.Util;
using AlraVia.Customization.Model;
using AlraVia.adc.ido.util;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Reflection;

namespace AlraVia.Customization.Services.Adc {
	internal class ModelXmlHandler {
		/// <summary>
		/// Keyed by DMS property name, valued by XML name. The IDictionary overload of
		/// SetPropertyMapping swaps in the caller's own instance, so later changes on either side
		/// are shared.
		/// </summary>
		protected IDictionary mappedProperty = new Hashtable();

		protected static bool CompareStreams(MemoryStream ms1, MemoryStream ms2) {
			long posMemStr1 = ms1.Position;
			long posMemStr2 = ms2.Position;
            int ch1 = 0;
            int ch2 = 0;
            // Only the bytes after each current position count, so unequal remaining lengths fail
            // at once. If both are at the end, the first reads give -1 and -1, and the result is
            // true.
            if (ms1.Length - posMemStr1 != ms2.Length - posMemStr2) return false;
		    while(ch1 != -1 && ch2 != -1 && ch1==ch2)
            {
                ch1 = ms1.ReadByte();
                ch2 = ms2.ReadByte();
            }
            // Rewinding keeps the comparison from moving either stream.
            ms1.Position = posMemStr1;
            ms2.Position = posMemStr2;
            return (ch1 == ch2);
		}

		protected static bool CompareArrays(Array ms1, long pos1, Array ms2, long pos2) {
            if (ms1.Length - pos1 != ms2.Length - pos2) return false;
            // Both start as boxed 0 so the loop is entered. With nothing left to compare they stay
            // equal, and the result is true.
            object ch1 = 0;
            object ch2 = 0;
            while(pos1 < ms1.Length && pos2 < ms2.Length && object.Equals(ch1,ch2))
            {
                ch1 = ms1.GetValue(pos1++);
                ch2 = ms2.GetValue(pos2++);
            }
		    return object.Equals(ch1,ch2);
		}

		public void SetPropertyMapping(string dmsName, string xmlName) {
			this.mappedProperty[dmsName] = xmlName;
		}

        public void RemovePropertyMapping(string dmsName) {
			this.mappedProperty.Remove(dmsName);
		}

		public void SetPropertyMapping(IDictionary propertyMapping) {
			this.mappedProperty = propertyMapping;
		}
	}

	internal class ModelXmlParser : ModelXmlHandler {
		
		public static object ParsePropertyValueXml(string pName, DataType dt, bool isMultiValue, System.Type type, XmlNode xmlNode) {
			object obj = null;

			// For this name the value is the node's own element name, not its content.
			if (pName.Equals("ixos.dms:EntityTypeId")) {
				obj = xmlNode.Name;
			} else if (typeof(LocalizedString).IsAssignableFrom(type)) {
				if (isMultiValue) {
					XmlElement e = DmsXml.GetPropertyElement(xmlNode, pName);
					if (e != null) {
						ICollection c = DmsXml.GetPropertyElements(e, DmsXml.XmlTagValue);
						// With no value elements, the result stays null rather than an empty list.
						if (c != null && c.Count > 0) {
							ArrayList ls = new ArrayList();
							foreach (XmlElement le in c) {
								object lo = LocalizedStringUtil.parseDOM(le);
								ls.Add(lo);
							}
							obj = ls;
						}
					}
				} else {
					XmlElement e = DmsXml.GetPropertyElement(xmlNode, pName);
					if (e != null) {
						obj = LocalizedStringUtil.parseDOM(e);
					}
				}

			} else if (isMultiValue) {
				string[] sa = DmsXml.GetListValues(xmlNode, pName);
				// A missing or empty list also leaves the result null.
				if (sa != null && sa.Length > 0) {
					ArrayList list = new ArrayList();

					foreach (string s in sa) {
						object o = DmsXml.GetObjectFromString(s, type, dt);
						list.Add(o);
					}
					obj = list;
				}
			} else {
				string s = DmsXml.GetProperty(xmlNode, pName);
				obj = DmsXml.GetObjectFromString(s, type, dt);
			}
			return obj;
		}
	}
}
