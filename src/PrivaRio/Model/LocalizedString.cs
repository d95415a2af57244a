/*
 * Keeps one string per language key in a hashtable, where a key is a culture name with '-' turned
 * into '_', and maps between those keys and CultureInfo objects both ways. Equals, GetHashCode and
 * Clone all work over the key/value pairs, so two instances holding the same pairs compare equal
 * and hash alike. LocalizedStringConverter exposes each stored key as its own editable string
 * property bound back to the instance, and uses the empty key's string as the display text.
 */
using System;
using System.Collections;
using System.Globalization;
using System.ComponentModel;


namespace AlraVia.Cafe.Model
{
	/// <summary>
	/// Summary description for LocalizedString.
	/// </summary>
	[TypeConverter(typeof(LocalizedStringConverter))]
	public class LocalizedString : IModelObject, ICloneable
	{
		private Hashtable strings = new Hashtable();

		public LocalizedString()
		{
		}

		public LocalizedString(IDictionary strings)
		{
			// The dictionary is copied, so later changes to the argument do not reach this
			// instance; a null argument makes the Hashtable constructor throw.
			this.strings = new Hashtable(strings);
		}

        public object PersistenceObject
        {
			get;
			set;
		}


		public ICollection CultureInfos
		{
			get
			{
				// Keys that CultureInfo rejects come back as null from
				// GetCultureInfoFromLanguageName and are dropped, so the result can hold fewer
				// entries than the table.
				ArrayList cultureInfos = new ArrayList(strings.Count);
				foreach (object keyObj in strings.Keys)
				{
					string key = keyObj as string;
					CultureInfo cultureInfo = this.GetCultureInfoFromLanguageName(key);
					if (cultureInfo != null)
						cultureInfos.Add(cultureInfo);
				}

				return cultureInfos;
			}
		}

		public string GetString(string langName)
		{
			// A missing key gives string.Empty rather than null.
			object obj = strings[langName];
			if (obj != null)
				return obj as string;

			return string.Empty;
		}

		public string GetString(CultureInfo cultureInfo)
		{
			string langName = this.GetLanguageNameFromCultureInfo(cultureInfo);
			return this.GetString(langName);
		}

		public void SetString(string langName, string str)
		{
			// Adds the key when it is new, otherwise overwrites its value, so each language keeps
			// a single string.
			if (strings.Contains(langName))
				strings[langName] = str;
			else
				strings.Add(langName, str);
		}

		public void SetString(CultureInfo cultureInfo, string str)
		{
			string langName = this.GetLanguageNameFromCultureInfo(cultureInfo);
			this.SetString(langName, str);
		}

		public IDictionary Strings
		{
			get
			{
				// Returns the live table, so changes made through it change this instance; the
				// setter, by contrast, copies the given dictionary.
				return strings;
			}

			set
			{
				strings = new Hashtable(value);
			}
		}

		private string GetLanguageNameFromCultureInfo(CultureInfo cultureInfo)
		{
			// For example "de-DE" becomes "de_DE"; the invariant culture has an empty Name, so it
			// maps to the empty key.
			return cultureInfo.Name.Replace('-','_');
		}

		public static string DefaultLanguageString
		{
			get
			{
				return defaultLanguageString;
			}
		}

		public static string GetCurrentLanguageName()
		{
			// Only a set, non-empty language that differs from the default-language text is
			// returned; otherwise string.Empty, the same empty key the converter shows as the
			// display text.
			Options.IOption languageOption = IXCafe.OptionManager.GetOption("ConfigLanguageOption");
			if (languageOption != null && languageOption.Value != null)
			{
				string languageName = languageOption.Value as string;
				if (languageName != null && languageName != "" && languageName != LocalizedString.DefaultLanguageString)
				{
					return languageName;
				}
			}
			
			return string.Empty;
		}

		private CultureInfo GetCultureInfoFromLanguageName(string langName)
		{
			// Reverses the key mapping, so "de_DE" becomes "de-DE"; a name the CultureInfo
			// constructor rejects throws, which is caught so the method returns null.
			string langCode = langName.Replace('_', '-');

			CultureInfo cultureInfo = null;
			
			try
			{
				cultureInfo = new CultureInfo(langCode);
			}
			catch (Exception)
			{}

			return cultureInfo;
		}

		/// <summary>
		/// Determines whether the specified Object is equal to the current Object.
		/// </summary>
		/// <param name="obj">The Object to compare with the current Object.</param>
		/// <returns>true if the specified Object is equal to the current Object; otherwise, false.</returns>
		public override bool Equals(object obj)
		{
			if (obj == null || !(obj is LocalizedString))
				return false;

			IDictionary locStr1 = strings;
			IDictionary locStr2 = (obj as LocalizedString).Strings;

			// Equal counts plus a matching, non-null string for every key of this table mean both
			// tables hold exactly the same pairs.
			if (locStr1.Count != locStr2.Count)
				return false;

			foreach (string key in locStr1.Keys)
			{
				string str1 = (string)locStr1[key];
				string str2 = (string)locStr2[key];

				if (str2 == null || str1 != str2)
					return false;
			}

			return true;
		}

		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		/// <returns>A hash code for the current Object.</returns>
		public override int GetHashCode()
		{
			int result = 0;
			
			// XOR of each key+value hash does not depend on enumeration order, which matches
			// Equals ignoring order; for example a single pair ("", "Hi") hashes as "Hi".
			foreach (DictionaryEntry entry in strings)
			{
				string key = (entry.Key as string) + (entry.Value as string);
				result ^= key.GetHashCode();
			}
			
			return result;
		}

		#region ICloneable Members

		public object Clone()
		{
			// A fresh table keeps the clone from sharing this instance's table, so later SetString
			// calls on one do not affect the other.
			Hashtable cloned = new Hashtable(strings.Count);
			foreach (DictionaryEntry entry in strings)
			{
				cloned.Add(entry.Key as string, entry.Value as string);
			}

			return new LocalizedString(cloned);
		}

		#endregion

		/// <summary>
		/// Read once when the type is initialised and compared against the configured language in
		/// GetCurrentLanguageName.
		/// </summary>
		private static readonly string defaultLanguageString = IXCafe.GetString("LocalizedString.DefaultLanguageString");
	}

	/// <summary>
	/// Summary description for LocalizedStringConverter.
	/// </summary>
	public class LocalizedStringConverter : ExpandableObjectConverter
	{
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] filter)
		{
			LocalizedString locString = value as LocalizedString;

			ArrayList propDescriptorList = new ArrayList();
			// Each descriptor is bound to this instance and one key, so editing that property
			// writes back through SetString.
			foreach (DictionaryEntry entry in locString.Strings)
			{
				PropertyDescriptor propDescriptor = new LocalizedStringDescriptor(locString, entry.Key as string);
				propDescriptorList.Add(propDescriptor);
			}

			if (propDescriptorList.Count == 0)
			{
				// An empty table still gets one "Default" property on the empty key, so a first
				// value can be entered; setting it adds the "" key.
				PropertyDescriptor propDescriptor = new LocalizedStringDescriptor(locString, "");
				propDescriptorList.Add(propDescriptor);
			}

			PropertyDescriptor[] propDescriptors = new PropertyDescriptor[propDescriptorList.Count];
			int i = 0;
			foreach (PropertyDescriptor propDescriptor in propDescriptorList)
				propDescriptors[i++] = propDescriptor;

			PropertyDescriptorCollection propCollCafeOption = new PropertyDescriptorCollection(propDescriptors);
			return propCollCafeOption;
		}

		private class LocalizedStringDescriptor : TypeConverter.SimplePropertyDescriptor
		{
			private LocalizedString locString;
			private string langKey;

			public LocalizedStringDescriptor(LocalizedString locString, string langKey) : base(typeof(LocalizedString), LangKeyToDisplayString(langKey), typeof(string), new Attribute[] { })
			{
				this.locString = locString;
				this.langKey = langKey;
			}

			private static string LangKeyToDisplayString(string langKey)
			{
				if (langKey == null || langKey == "")
					return "Default";
				else
					return langKey;
			}

			public override object GetValue(object component)
			{
				return locString.GetString(this.langKey);
			}

			public override void SetValue(object component, object value)
			{
				locString.SetString(this.langKey, value as string);
			}
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(string) || base.CanConvertTo (context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				LocalizedString locString = value as LocalizedString;

				// The empty key's string is shown, or "(none)" when it is missing or empty.
				string displayStr = locString.GetString("");
				if (displayStr == null || displayStr == "")
					displayStr = "(none)";

				return displayStr;
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			// Returns false for string, so a value cannot be parsed from typed text; other source
			// types go to the base converter.
			return sourceType != typeof(string) && base.CanConvertFrom(context, sourceType);
		}
	}
}
