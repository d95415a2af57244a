using System;
using System.Collections;
using System.Diagnostics;
using System.Text;
using System.Xml;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Lib.Util;

namespace AlraVia.Customization.Model.Project.Xml.QualifierTypes
{

	public class LocalizedStringUtil
	{

		/// <summary>
		/// Builds a LocalizedString from an element. The defaultString attribute, when present, is
		/// seeded under the empty key, and then each Locale child is added under its locale key.
		/// Children with other names are ignored.
		/// </summary>
		public static AlraVia.Cafe.Model.LocalizedString parseDOM(XmlNode node)
		{
			String defaultString = null;
			AlraVia.Cafe.Model.LocalizedString ls;
			XmlNamedNodeMap attributes = node.Attributes;
			if (attributes != null && attributes.GetNamedItem("defaultString") != null)
            {
				defaultString = attributes.GetNamedItem("defaultString").Value;
				Hashtable ht = new Hashtable();
				ht[""] = defaultString;
				ls = new AlraVia.Cafe.Model.LocalizedString(ht);
			}else
            {
				ls = new AlraVia.Cafe.Model.LocalizedString();
			}
			XmlNodeList children = node.ChildNodes;
			if (children != null)
            {
				for (int pos = 0; pos < children.Count; pos++)
                {
					if ("Locale".Equals(children.Item(pos).Name) && children.Item(pos).ChildNodes != null)
					{
						XmlNodeList nodes = children.Item(pos).ChildNodes;
						// The text of a Locale element is the Values of all its child nodes joined
						// together, so split text and CDATA pieces become one string; child
						// elements have a null Value and add nothing.
						StringBuilder sb = new StringBuilder();
						int i;
						for (i = 0; i < nodes.Count; i++)
						{
							sb.Append(nodes.Item(i).Value);
						}
						String locale = createLocale(children.Item(pos));
						// A Locale without a language attribute yields no key and is dropped.
						if (locale != null)
                        {
							ls.SetString(locale, sb.ToString());
						}
					}
				}
			}

			return ls;
		}


		/// <summary>
		/// Reads the optional language, country and variant attributes of a Locale element and
		/// passes them to the string overload; a missing attribute stays null.
		/// </summary>
		private static String createLocale(XmlNode xmlNode)
		{
			XmlAttributeCollection attrs = xmlNode.Attributes;
			String language = null;
			if (attrs.GetNamedItem("language") != null)
            {
				language = attrs.GetNamedItem("language").Value;
			}
			String country = null;
			if (attrs.GetNamedItem("country") != null)
            {
				country = attrs.GetNamedItem("country").Value;
			}
			String variant = null;
			if (attrs.GetNamedItem("variant") != null)
            {
				variant = attrs.GetNamedItem("variant").Value;
			}

			return createLocale(language, country, variant);
		}

		/// <summary>
		/// Joins the parts with '-' as far as they are present from the left. ("de","AT",null)
		/// gives "de-AT". ("de",null,"x") gives "de", because variant is used only together with a
		/// country. A null language gives null whatever else is set.
		/// </summary>
		private static String createLocale(String language, String country, String variant)
		{
			String localeKey = null;
			try
            {
				if (language != null && country != null && variant != null)
				{

					localeKey = language + "-" + country + "-" + variant;
				} else if (language != null && country != null)
                {

					localeKey = language + "-" + country;
				}else if(language != null) {
					localeKey = language;
				}
			} catch (Exception ex)
            {
				Trace.WriteLine("Locale information language [" + (language == null ? "null" : language) + "], country [" + (country == null ? "null" : country) + "], variant [" + (variant == null ? "null" : variant) + "] causes an expception:" + ex.ToString());
			}
			return localeKey;
		}

		/// <summary>
		/// Always creates a new element named nodeName; see the four-argument overload.
		/// </summary>
		public static XmlElement toDOM(XmlDocument document, AlraVia.Cafe.Model.LocalizedString localizedString, String nodeName)
		{
			return toDOM(document, localizedString, nodeName, null);
		}

		/// <summary>
		/// Writes localizedString into stringNode, or into a new element named nodeName when
		/// stringNode is null, and returns that element; it returns null when there would be no
		/// content. An existing element keeps its other children and attributes, and document may
		/// then be null because it is taken from the element's owner.
		/// </summary>
		public static XmlElement toDOM(XmlDocument document, AlraVia.Cafe.Model.LocalizedString localizedString, String nodeName, XmlElement stringNode)
		{
			if (localizedString.Strings.Count == 0)
            {
				// empty <locale> not allowed
				return null;
			}
			IDictionary entries = localizedString.Strings;
			int newEntries = 0;
			if (entries == null || entries.Count <= 0)
            {
				return null;
			}
			if (stringNode == null)
            {
				stringNode = document.CreateElement(nodeName);
			}else
            {
				if (document == null)
					document = stringNode.OwnerDocument;

				// first de-alloc the existing Locale nodes - the ls is the master for locals!
				IList localeNodesToRemove = new ArrayList();
				// Nodes are collected first and removed after the loop, because removing children
				// while enumerating ChildNodes would disturb the enumeration.
				foreach (System.Xml.XmlNode child in stringNode.ChildNodes)
                {
					if ("Locale".Equals(child.Name))
					{
						// ... but only if we have a new locale for the existing <Locale ...>
						// ... otherwise secondary languages would be lost
						string locale = createLocale(child);
						// Locale children that have a usable key are replaced from the dictionary.
						// Any without a language are kept and counted, so the element is not
						// dropped as empty.
						if (locale != null)
                        {
							localeNodesToRemove.Add(child);
						}else
                        {
							newEntries++;
						}
					}
				}
				foreach (System.Xml.XmlNode localeNodeToRemove in localeNodesToRemove)
                {
					stringNode.RemoveChild(localeNodeToRemove);
				}
			}
			// if we have a dictionary now we use it to update the string values
			{
				IDictionaryEnumerator iter = entries.GetEnumerator();
				while (iter.MoveNext())
				{
                    String key = (String)iter.Key;
					String value = (String)iter.Value;

					// A null or empty key holds the default text and goes to the defaultString
					// attribute; an empty value is passed on as null.
					if (key == null || key.Equals(""))
					{
						if (value != null && value.Length == 0)
						{
							value = null;
						}
						XmlUtil.SetAttributeValue(stringNode, "defaultString", value);
					}else
                    {
						// Non-default entries whose value is null or empty produce no Locale
						// element.
						if (value != null && value.Length > 0)
						{
							// Keys may use '_' or '-': "de_AT" and "de-AT" both give language "de"
							// and country "AT". A third part becomes the variant, and empty parts,
							// as the middle one in "de--x", are not written as attributes.
							String[] keyParts = key.Split('_', '-');
							var locale = document.CreateElement("Locale");
							stringNode.AppendChild(locale);
							newEntries++;

							locale.SetAttribute("language", keyParts[0]);
							if (1 < keyParts.Length)
							{
								key = keyParts[1];
								if (key != null && !key.Equals(""))
								{
									locale.SetAttribute("country", key);
								}
							}
							if (2 < keyParts.Length)
							{
								key = keyParts[2];
								if (key != null && !key.Equals(""))
								{
									locale.SetAttribute("variant", key);
								}
							}
							locale.AppendChild(document.CreateTextNode(value));
						}
					}

				}

                // The default text counts as content only if the attribute is set after the loop,
                // so an element with only an empty default and no locales returns null.
                if (XmlUtil.GetAttributeValue(stringNode, "defaultString") != null)
                {
                    newEntries++;
                }
				if (newEntries == 0)
					return null;
				return stringNode;
			}
		}

		/// <summary>
		/// Writes every entry, empty values included. It appends to stringNode without removing
		/// existing Locale children. Any key whose first '_' or '-' part is empty is treated as the
		/// default text.
		/// </summary>
		private static XmlElement toDOMOld(XmlDocument document, AlraVia.Cafe.Model.LocalizedString localizedString, String nodeName, XmlElement stringNode)
		{

			if (localizedString.Strings.Count == 0)
            {
				if (localizedString.CultureInfos == null || localizedString.CultureInfos.Count == 0)
					return null;
			}

			if (stringNode == null)
            {
				stringNode = document.CreateElement(nodeName);
			}

			IDictionary entries = localizedString.Strings;
			foreach (DictionaryEntry kvp in entries)
			{
                string key = kvp.Key as string;
				string[] lut = key.Split('_', '-');
				String val = (String)kvp.Value;
				String lang = lut[0];
				if (lang == null || lang.Equals(""))
				{
					stringNode.SetAttribute("defaultString",val);
				}else
                {
					var locale = document.CreateElement("Locale");
					stringNode.AppendChild(locale);

					locale.SetAttribute("language", lang);
					lang = 1 < lut.Length ? lut[1] : "";
					if (lang != null && !lang.Equals(""))
					{
						locale.SetAttribute("country", lang);
					}
					lang = 2 < lut.Length ? lut[2] : "";
					if (lang != null && !lang.Equals(""))
					{
						locale.SetAttribute("variant", lang);
					}

					locale.AppendChild(document.CreateTextNode(val));
				}

			}

			return stringNode;
		}


		/// <summary>
		/// Two nulls are equal and a single null is not; otherwise the Strings tables are compared.
		/// </summary>
		public static bool Equals(AlraVia.Cafe.Model.LocalizedString ls1, AlraVia.Cafe.Model.LocalizedString ls2)
		{
			if (ls1 == null && ls2 == null)
            {
				return true;
			}
			if (ls1 != null && ls2 != null)
            {
				IDictionary strings1 = ls1.Strings;
				IDictionary strings2 = ls2.Strings;
				return Equals(strings1, strings2);
			}
			return false;
		}

		/// <summary>
		/// Equal when both are null, or when both have the same count and the value of each key in
		/// strings1 matches the value looked up under that key in strings2 by Object.Equals, so two
		/// null values also match.
		/// </summary>
		public static bool Equals(IDictionary strings1, IDictionary strings2)
		{
			if (strings1 == null && strings2 == null)
            {
				return true;
			}
			if (strings1 != null && strings2 != null)
            {
				if (strings1.Count != strings2.Count)
					return false;
				foreach (DictionaryEntry kvp in strings1)
				{
					String val1 = (String)kvp.Value;
					String val2 = (String)strings2[kvp.Key];
					if (!Object.Equals(val1, val2))
					{
						return false;
					}
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// True when ls2 offers a language that ls1 lacks in usable form. A null ls1 with a
		/// non-null ls2 counts as more; a null ls2 never does.
		/// </summary>
		public static bool HasMoreLanguages(AlraVia.Cafe.Model.LocalizedString ls1, AlraVia.Cafe.Model.LocalizedString ls2)
		{
			bool ret = false;
			if (ls1 == null && ls2 != null)
            {
				ret = true;
			}else
            {
				if (ls1 != null && ls2 != null)
                {
					IDictionary strings1 = ls1.Strings;
					IDictionary strings2 = ls2.Strings;
					ret = HasMoreLanguages(strings1, strings2);
				}
			}
			return ret;
		}

		/// <summary>
		/// Scans strings2 and stops at the first key that strings1 lacks or maps to null or "".
		/// Example: strings1 {"": "x", "de": ""} against strings2 {"de": "y"} gives true because
		/// the "de" value is empty. Extra keys in strings1 do not matter.
		/// </summary>
		public static bool HasMoreLanguages(IDictionary strings1, IDictionary strings2)
		{
			bool ret = false;
			if (strings1 == null && strings2 != null)
            {
				ret = true;
			}else
            {
				if (strings1 != null && strings2 != null)
                {
					foreach (DictionaryEntry kvp in strings2)
					{
						if (!strings1.Contains(kvp.Key))
						{
							ret = true;
							break;
						}
						String val1 = (String)strings1[kvp.Key];
						if ("" == val1 || null == val1)
						{
							ret = true;
							break;
						}
					}
				}
			}
			return ret;
		}

	} // End class

} // End namespace
