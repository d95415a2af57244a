/*
 * Maps names to values for enum-like types by reading their fields through reflection. It keeps
 * one name table per type in a static Hashtable, so the reflection runs only once per type.
 * forText looks a name up in that table and builds it through getEnumValues on first use. The
 * getNameWithoutSpaces overloads turn a value's text back into a name with its spaces replaced.
 */
using System;
using System.Collections;
using System.Reflection;
using AlraVia.Cafe.Model;

namespace AlraVia.adc.ido.util {
	public class EnumUtil {
		public EnumUtil() {
		}

		/// <summary>
		/// Keyed by Type, each value being the name-to-value table that getEnumValues built for
		/// that type; entries are added once and never removed.
		/// </summary>
		private static Hashtable _enumClassValues = new Hashtable();

		public static Enum forText(Type enumType, string text) {
			Hashtable valuesForClass = getEnumValues(enumType);

			// A null text gives null, and so does a text with no entry, since the Hashtable
			// indexer returns null for a missing key.
			if (text!=null) {
				return (Enum) valuesForClass[text];
			}
			else {
				return null;
			}
		}

		public static Hashtable getEnumValues(Type enumType) {
			Hashtable valuesForClass = (Hashtable) _enumClassValues[enumType];

			if (valuesForClass == null) {
				valuesForClass = new Hashtable();

				try {
					// DeclaredOnly skips inherited fields, while static and instance fields of any
					// visibility are all read, each through GetValue(null).
					FieldInfo[] fields = enumType.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public| BindingFlags.NonPublic);

					for (int i=0; i<fields.Length; i++) {
						if (typeof(Enum).IsAssignableFrom(fields[i].FieldType)) {
							Enum value = (Enum) fields[i].GetValue(null);
							string fieldName = fields[i].Name;
							string valueName = fieldName;

							valuesForClass.Add(valueName, value);

							string nameWithoutSpaces = valueName.Replace(' ','_');
							if (!nameWithoutSpaces.Equals(valueName)) {
								valuesForClass.Add(nameWithoutSpaces, value);
							}
						}
						else if (enumType.IsAssignableFrom(fields[i].FieldType)) {
							object value = fields[i].GetValue(null);
							string fieldName = fields[i].Name;
							valuesForClass.Add(fieldName, value);

							string nameWithoutSpaces = fieldName.Replace(' ','_');
							if (!nameWithoutSpaces.Equals(fieldName)) {
								valuesForClass.Add(nameWithoutSpaces, value);
							}
						}
					}
				}
				catch (Exception x) {
					// Any failure while reading fields, including a duplicate name passed to Add,
					// is rethrown as SystemException. The type is then not cached, so the next
					// call tries again.
					throw new SystemException("Problems to get enum values for class " + enumType + ": " + x);
				}
	
				_enumClassValues.Add(enumType, valuesForClass);
			}

			return valuesForClass;
		}

		public static string getNameWithoutSpaces(Enum enumObj) {
			if (enumObj != null) {
				// A value whose text is "Open Item" gives "Open_Item"; the overload below lets the
				// caller choose the replacement.
				return enumObj.ToString().Replace(' ','_');
			}
			else {
				return null;
			}
		}
		public static string getNameWithoutSpaces(Enum enumObj, string space) {
			if (enumObj != null) {
				return enumObj.ToString().Replace(" ",space);
			}
			else {
				return null;
			}
		}
	}
}
