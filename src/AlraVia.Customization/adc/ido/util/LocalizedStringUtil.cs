using System;
using System.Collections;
using System.Diagnostics;
using System.Xml;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Lib.Util;
using System.Text;

namespace AlraVia.adc.ido.util {
	public class LocalizedStringUtil {
		public LocalizedStringUtil() {
		}

		/// <summary>
		/// Given a localizedStringNode in a DOM, answer an LocalizedString object.
		/// </summary>
		/// <param name="node"></param>
		/// <returns></returns>
		public static LocalizedString parseDOM(XmlNode node) {
		
			string defaultString = null;
			LocalizedString localizedString = null;
			
			XmlNamedNodeMap attributes = node.Attributes;
	
			if (attributes != null && attributes.GetNamedItem("defaultString") != null) {
				defaultString = attributes.GetNamedItem("defaultString").Value;
				Hashtable table = new Hashtable();
				table[""] = defaultString;
				localizedString = new LocalizedString(table);
			}
			else {
				localizedString = new LocalizedString();
			}
	
			XmlNodeList childNodeList = node.ChildNodes;
			if (childNodeList != null) {
				for (int i=0; i<childNodeList.Count; i++) {
					// Only elements named Locale are read; their child node values are joined into
					// one string, and a Locale whose attributes give no language is dropped.
					if ("Locale".Equals(childNodeList.Item(i).Name) && childNodeList.Item(i).ChildNodes != null) {
						XmlNodeList valueNodeList = childNodeList.Item(i).ChildNodes;
						StringBuilder buffer = new StringBuilder();
						for (int j=0; j<valueNodeList.Count; j++) {
							buffer.Append(valueNodeList.Item(j).Value);
						}
						string localeString = createLocale(childNodeList.Item(i));
						if (localeString != null) {
							localizedString.SetString(localeString, buffer.ToString());
						}
					}
				}
			}	

			return localizedString;
		}
		

		private static string createLocale(XmlNode xmlNode) {
			XmlAttributeCollection attributes = xmlNode.Attributes;
			
			string language = null;
			string country = null;
			string variant = null;
	
			if (attributes.GetNamedItem("language") != null) {
				language = attributes.GetNamedItem("language").Value;
			}
			if (attributes.GetNamedItem("country") != null) {
				country = attributes.GetNamedItem("country").Value;
			}
			if (attributes.GetNamedItem("variant") != null) {
				variant = attributes.GetNamedItem("variant").Value;
			}
	
			return createLocale(language, country, variant);
		}
	
		/// <summary>
		/// Joins the parts with hyphens, so language de with country CH gives "de-CH". A country or
		/// variant counts only when every part before it is present, so language de with only a
		/// variant gives "de", and a missing language gives null.
		/// </summary>
		private static string createLocale(string language, string country, string variant) {
			string locale = null;
			try {
				if (language != null && country != null && variant != null) {
					locale = language + "-" + country + "-" + variant;
				}
				else if (language != null && country != null) {
					locale = language + "-" + country;
				}
				else if (language != null) {
					locale = language;
				}
			}
			catch (Exception x) {
				Trace.WriteLine("Locale information language [" + (language == null ? "null" : language) + "], country [" + (country == null ? "null" : country) + "], variant [" + (variant == null ? "null" : variant) + "] causes an expception:" + x);
			}
	
			return locale;
		}

		public static XmlElement toDOM(XmlDocument document, LocalizedString localizedString, string nodeName) {
			return toDOM(document, localizedString, nodeName, null);
		}
		
		public static XmlElement toDOM(XmlDocument document, LocalizedString localizedString, string nodeName, XmlElement stringNode) {
			if (localizedString.Strings.Count == 0) {
				return null;
			}
			IDictionary stringTable = localizedString.Strings;
			int createdNodes = 0;
			if (stringTable == null || stringTable.Count <= 0) {
				return null;
			}
	
			if (stringNode == null) {
				stringNode = document.CreateElement(nodeName);
			}
			else {
				// When an existing element is reused, the document may be null and is then taken
				// from that element's owner.
				if (document == null) {
					document = stringNode.OwnerDocument;
				}
				// Locale children that resolve to a locale are collected first and removed after
				// the loop, so ChildNodes is not changed while it is being enumerated. Locale
				// children without a language are kept and counted as content.
				IList removeChildren = new ArrayList();
				foreach (XmlNode element in stringNode.ChildNodes) {
					if ("Locale".Equals(element.Name)) {
						string locale = createLocale(element);
						if (locale != null) {
							removeChildren.Add(element);
						}
						else {
							createdNodes++;
						}
					}
				}
				foreach (XmlNode remove in removeChildren) {
					stringNode.RemoveChild(remove);
				}
			}
	
			IDictionaryEnumerator iter = (IDictionaryEnumerator) stringTable.GetEnumerator();
			while (iter.MoveNext()) {
				string culture = (string) iter.Key;
				string value = (string) iter.Value;
				// A null or empty key holds the default text, which is written as the
				// defaultString attribute; an empty default is passed on as null.
				if (culture == null || culture.Equals("")) {
					if (value != null && value.Length == 0) {
						value = null;
					}
					XmlUtil.SetAttributeValue(stringNode, "defaultString", value);
				}
				else if (value != null && value.Length > 0) {
					// The key is split on underscores or hyphens, so "de_CH" and "de-CH" both give
					// language de and country CH; empty parts add no attribute.
					string[] localeArray = culture.Split('_', '-');
					XmlElement valueNode = document.CreateElement("Locale");
					stringNode.AppendChild(valueNode);
					createdNodes++;
					valueNode.SetAttribute("language", localeArray[0]);
					if (1 < localeArray.Length) {
						culture = localeArray[1];
						if (culture != null && !culture.Equals("")) {
							valueNode.SetAttribute("country", culture);
						}
					}
					if (2 < localeArray.Length) {
						culture = localeArray[2];
						if (culture != null && !culture.Equals("")) {
							valueNode.SetAttribute("variant", culture);
						}
					}
					valueNode.AppendChild(document.CreateTextNode(value));
				}
			}
			// A default attribute counts as content too. The element is returned only if it ends
			// up with at least one Locale child or a default text; otherwise the result is null.
			if (XmlUtil.GetAttributeValue(stringNode, "defaultString") != null) {
				createdNodes++;
			}
			if (createdNodes == 0) {
				return null;
			}
			return stringNode;
		}

		/// <summary>
		/// Writes every entry without skipping empty texts or clearing existing children, and a key
		/// whose first segment is empty becomes the defaultString attribute. An element is still
		/// returned when the table is empty but CultureInfos is not.
		/// </summary>
		private static XmlElement toDOMOld(XmlDocument document, LocalizedString localizedString, string nodeName, XmlElement stringNode) {
			if (localizedString.Strings.Count == 0)	{
				if (localizedString.CultureInfos == null || localizedString.CultureInfos.Count == 0)	{
					return null;
				}
			}

			if (stringNode == null) {
				stringNode = document.CreateElement(nodeName);
			}
			
			IDictionary stringTable = localizedString.Strings;
			foreach (DictionaryEntry entry in stringTable) {
				string cultureKey = entry.Key as string;
				string[] localeArray = cultureKey.Split('_', '-');
				string value = (string)entry.Value;
				string cultureString = localeArray[0];
				if (cultureString == null || cultureString.Equals("")) {
					stringNode.SetAttribute("defaultString", value);
				}
				else {
					XmlElement valueNode = document.CreateElement("Locale");
					stringNode.AppendChild(valueNode);
					valueNode.SetAttribute("language", cultureString);
					cultureString = 1 < localeArray.Length ? localeArray[1] : "";
					if (cultureString != null && !cultureString.Equals("")) {
						valueNode.SetAttribute("country", cultureString);
					}
					cultureString = 2 <  localeArray.Length ? localeArray[2] : "";
					if (cultureString != null && !cultureString.Equals("")) {
						valueNode.SetAttribute("variant", cultureString);
					}
					valueNode.AppendChild(document.CreateTextNode(value));
				}
			}

			return stringNode;
		}


		#region Miscellaneous methods

 		public static bool Equals(LocalizedString ls1, LocalizedString ls2) {
			if (ls1 == null && ls2 == null)	{
				return true;
			}
			if (ls1 != null && ls2 != null)	{
				IDictionary strings1 = ls1.Strings;
				IDictionary strings2 = ls2.Strings;
				return Equals(strings1, strings2);
			}
			return false;
		}

		/// <summary>
		/// Two tables are equal when both are null, or when their counts match and every key of the
		/// first maps to an equal text in the second. A key missing from the second reads as null,
		/// so it matches only a null text in the first.
		/// </summary>
		public static bool Equals(IDictionary strings1, IDictionary strings2) {
			if (strings1 == null && strings2 == null) {
				return true;
			}
			if (strings1 != null && strings2 != null) {
				if (strings1.Count != strings2.Count) {
					return false;
				}
				foreach (DictionaryEntry entry in strings1) {
					string s1 = (string)entry.Value;
					string s2 = (string)strings2[entry.Key];
					
					if (!Object.Equals(s1, s2)){
						return false;
					}
				}    
				
				return true;
			}
			return false;
		}
		
		public static bool HasMoreLanguages(LocalizedString ls1, LocalizedString ls2) {
			bool result = false;
			
			if (ls1 == null && ls2 != null) {
				result = true;
			}
			else if (ls1 != null && ls2 != null) {
				IDictionary strings1 = ls1.Strings;
				IDictionary strings2 = ls2.Strings;
				result = HasMoreLanguages(strings1, strings2);
			} 
			
			return result;
		}

		/// <summary>
		/// True when the second table has a key that the first lacks, or whose text in the first is
		/// null or empty. For example, a first table {de: "Hallo"} and a second {de: "x", fr: "y"}
		/// give true, because fr is missing from the first. A null first with a non-null second
		/// gives true, and a null second always gives false.
		/// </summary>
		public static bool HasMoreLanguages(IDictionary strings1, IDictionary strings2) {
			bool result = false;
			
			if (strings1 == null && strings2 != null) {
				result = true;
			}
			else if (strings1 != null && strings2 != null) {
				foreach (DictionaryEntry entry in strings2) {
					if (!strings1.Contains(entry.Key)) {
						result = true;
						break;
					}
					else {
						string text = (string) strings1[entry.Key];

						if (text == "" || text == null)	{
							result = true;
							break;
						}
					}
				}
			}
			return result;
		}

		#endregion
	}
}
