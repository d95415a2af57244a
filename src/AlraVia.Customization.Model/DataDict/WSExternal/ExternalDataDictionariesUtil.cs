/*
 * Builds, parses and rewrites the string identifiers of external data dictionary items. They take
 * the form /dictionary/entity with an optional §property suffix, and a schema-qualified entity
 * stores '$' between schema and table but shows ':' instead. Create methods assemble identifiers
 * from display parts, the Extract methods cut them apart at the first two '/' and the first '§',
 * and the Replace methods swap the dictionary segment or the entity prefix while raising a
 * caller-supplied modified flag. The Correct methods turn free text into identifier characters
 * before it is embedded, so the sanitized names carry no '/', '$' or '§'.
 */
using System;
using System.Text.RegularExpressions;

using AlraVia.Customization.Model.WS;

namespace AlraVia.Customization.Model.DataDict.WSExternal
{
	public class ExternalDataDictionariesUtil
	{
		// identifier/name management for external ones:
		// syntax: /<dataDictionaryName>/<externalEntityTypeName>[[§<externalPropertyTypeName>]]

		private static readonly string identifierFirstCharRegExpText = @"[a-zA-Z_]";
		/// <summary>
		/// Each regex is matched against a one-character string, so no anchors are needed: a
		/// successful match means that character itself is in the set.
		/// </summary>
		private static readonly Regex identifierFirstCharRegExp = new Regex(identifierFirstCharRegExpText, RegexOptions.Compiled);
		private static readonly string identifierNextCharRegExpText = @"[a-zA-Z0-9_]";
		private static readonly Regex identifierNextCharRegExp = new Regex(identifierNextCharRegExpText, RegexOptions.Compiled);

		/// <summary>
		/// '/' opens and closes the dictionary segment, '$' joins schema and table inside stored
		/// identifiers and is swapped with ':' for display, and '§' splits an entity identifier
		/// from its property name.
		/// </summary>
		private static readonly string DataDictionaryNameSeparator = "/";
		private static readonly string SchemaNameSeparator = "$";
		private static readonly string SchemaNameDisplaySeparator = ":";
		public static readonly string PropertyTypeNameSeparator = "§";

		public static bool IsExternalIdentifier(string identifier)
		{
			// Only identifiers that begin with '/' count as external; a null identifier throws.
			return identifier.StartsWith(DataDictionaryNameSeparator);
		}
		public static bool IsExternalPropertyTypeIdentifier(string identifier)
		{
			bool isPropertyTypeIdentifier = IsExternalIdentifier(identifier);
			if (isPropertyTypeIdentifier)
			{
				// Any '§' in an external identifier marks it as a property type, e.g.
				// '/Sales/dbo$Orders§Id' gives true while '/Sales/dbo$Orders' gives false.
				isPropertyTypeIdentifier = (-1 != identifier.IndexOf(PropertyTypeNameSeparator));
			}
			return isPropertyTypeIdentifier;
		}

		/// <param name="defaultToInternal">If true identifier is returned if it's an internal property type.</param>
		public static string ExtractExternalDataDictionaryDisplayName(string identifier, bool defaultToInternal)
		{
			string name = "";
			
			// With no '/' present, idx1 is -1 and the second search starts at index 0, which also
			// finds nothing, so both guards below fail together.
			int idx1 = identifier.IndexOf(DataDictionaryNameSeparator);
			int idx2 = identifier.IndexOf(DataDictionaryNameSeparator, idx1 + 1);

			if (-1 != idx1 && -1 != idx2)
			{
				// Takes the text between the first two slashes, e.g. '/Sales/dbo$Orders' yields
				// 'Sales'.
				name = identifier.Substring(idx1 + 1, idx2 - idx1 - 1);
			}
			else if (defaultToInternal)
			{
				// Identifiers without two slashes fall back to a fixed name looked up by resource
				// key; with defaultToInternal false the result stays empty.
				name = DorraTecWS.GetString("ExternalDataDictionariesUtil.InternalDataDictionaryName");
			}

			return name;
		}
		public static string ExtractExternalEntityTypeDisplayIdentifier(string identifier)
		{
			string name = identifier;

			int idx1 = identifier.IndexOf(DataDictionaryNameSeparator);
			int idx2 = identifier.IndexOf(DataDictionaryNameSeparator, idx1 + 1);

			if (-1 != idx1 && -1 != idx2)
			{
				// Everything after the second slash is kept, including any '§property' suffix, and
				// every '$' becomes ':', so '/Sales/dbo$Orders' gives 'dbo:Orders'.
				name = identifier.Substring(idx2 + 1);
				name = name.Replace(SchemaNameSeparator, SchemaNameDisplaySeparator);
			}

			return name;
		}

		public static string ExtractPropertyTypeDisplayIdentifier(string identifier)
		{
			string name = identifier;
			
			int idx1 = identifier.IndexOf(DataDictionaryNameSeparator);
			int idx2 = identifier.IndexOf(DataDictionaryNameSeparator, idx1 + 1);

			if (-1 != idx1 && -1 != idx2)
			{
				// The first '§' anywhere in the identifier is used, so '/Sales/dbo$Orders§Id'
				// yields 'Id'; without one, the entity part after the second slash is returned
				// with its '$' unchanged.
				int idx3 = identifier.IndexOf(PropertyTypeNameSeparator);
				if (-1 != idx3)
				{
					name = identifier.Substring(idx3 + 1);
				}
				else
				{
					name = identifier.Substring(idx2 + 1); // type
				} 
			}

			return name;
		
		}


		//this should only be used for the Audit display.  We do not want ':' characters
		public static string ExtractExternalEntityTypeAuditDisplayIdentifier(string identifier)
		{
			string name = identifier;

			int idx1 = identifier.IndexOf(DataDictionaryNameSeparator);
			int idx2 = identifier.IndexOf(DataDictionaryNameSeparator, idx1 + 1);

			if (-1 != idx1 && -1 != idx2)
			{
				// Here schema holds the dictionary segment, so '/Sales/dbo$Orders' becomes
				// 'dbo:Orders (Sales)'.
				string schema = identifier.Substring(idx1 + 1, idx2 - idx1 - 1);
                string table = identifier.Substring(idx2 + 1);
				table = table.Replace(SchemaNameSeparator, SchemaNameDisplaySeparator);

                name = table + " (" + schema + ")";
			}

			return name;
		}


		public static string CreateEntityTypeDisplayIdentifier(string schemaName, string tableName)
		{
			// Joins schema and table with ':' and then sanitizes, so the first ':' after the first
			// character survives and other non-identifier characters become '_': schema 'dbo' and
			// table 'Order Items' give 'dbo:Order_Items'.
			return CorrectEntityTypeDisplayIdentifier(schemaName + SchemaNameDisplaySeparator + tableName);
		}
		public static string CreateEntityTypeIdentifier(string dataDictionaryDisplayName, string entityTypeDisplayIdentifier)
		{
			// The dictionary name is not sanitized here, so callers must pass one without '/',
			// since the Extract methods split at the first two slashes; ('Sales', 'dbo:Orders')
			// gives '/Sales/dbo$Orders'.
			return DataDictionaryNameSeparator
				+ dataDictionaryDisplayName
				+ DataDictionaryNameSeparator
				+ entityTypeDisplayIdentifier.Replace(SchemaNameDisplaySeparator, SchemaNameSeparator); // use '$' already for identifier
		}
		public static string CreateEntityTypeIdentifier(string dataDictionaryDisplayName, string schemaName, string tableName)
		{
			return CreateEntityTypeIdentifier(dataDictionaryDisplayName, CreateEntityTypeDisplayIdentifier(schemaName, tableName));
		}
		public static string CreatePropertyTypeIdentifier(string entityTypeIdentifier, string propertyTypeName)
		{
			// With an empty entity identifier no '§' is added and the name comes back as is;
			// otherwise '/Sales/dbo$Orders' and 'Id' give '/Sales/dbo$Orders§Id'.
			if (entityTypeIdentifier == "") // primitive type
				return propertyTypeName;
			return entityTypeIdentifier + PropertyTypeNameSeparator + propertyTypeName; // [[§...]]
		}
		public static string CreatePropertyTypeIdentifier(string entityTypeIdentifier, string tableSchema, string tableName, string columnName)
		{
			// Only the column name is sanitized and appended, e.g. column '2nd Qty' becomes
			// '_nd_Qty'.
			return CreatePropertyTypeIdentifier(entityTypeIdentifier, CorrectPropertyTypeDisplayIdentifier(columnName));
		}

		public static string ReplaceExternalDataDictionaryDisplayName(string identifier, string externalDataDictionaryDisplayName, ref bool modified)
		{
			string newIdentifier = identifier;
			int idx1 = identifier.IndexOf(DataDictionaryNameSeparator);
			int idx2 = identifier.IndexOf(DataDictionaryNameSeparator, idx1 + 1);
			// Rewrites only the dictionary segment, e.g. '/Old/dbo$T§c' with 'New' gives
			// '/New/dbo$T§c'; modified is set only on a real change and never reset, so it can
			// accumulate over several calls.
			if (-1 != idx1 && -1 != idx2)
			{
				string name = identifier.Substring(idx1 + 1, idx2 - idx1 - 1);
				if (name != externalDataDictionaryDisplayName)
				{
					newIdentifier = (DataDictionaryNameSeparator
						+ externalDataDictionaryDisplayName
						+ DataDictionaryNameSeparator
						+ identifier.Substring(idx2 + 1));
					modified = true;
				}
			}
			return newIdentifier;
		}
		public static string ReplaceExternalEntityTypeIdentifier(string identifier, string externalEntityTypeIdentifierOld, string externalEntityTypeIdentifierNew, ref bool modified)
		{
			string newIdentifier = identifier;
			// Splits at the first '§', so only property-type identifiers are touched; an
			// identifier without '§' comes back unchanged even if it equals the old value.
			int idx1 = identifier.IndexOf(PropertyTypeNameSeparator);
			if (-1 != idx1)
			{
				string id = identifier.Substring(0, idx1);
				// Compares the whole prefix, so '/S/dbo$T' matches '/S/dbo$T§c' but not
				// '/S/dbo$Tx§c'.
				if (externalEntityTypeIdentifierOld == id)
				{
					newIdentifier = (externalEntityTypeIdentifierNew
						+ PropertyTypeNameSeparator
						+ identifier.Substring(idx1 + 1));
					modified = true;
				}
			}
			return newIdentifier;
		}

		/// <summary>
		/// Builds the result one character at a time: the first must be a letter or '_', later ones
		/// letters, digits or '_', and any other character becomes '_'. The length is kept, so
		/// 'Order-Id' gives 'Order_Id', and empty input gives an empty string.
		/// </summary>
		public static string CorrectPropertyTypeDisplayIdentifier(string displayIdentifier)
		{
			string name = "";
			bool firstChar = true;

			foreach(char c in displayIdentifier) 
			{
				if (firstChar)
				{
					if (!identifierFirstCharRegExp.Match(c.ToString()).Success)
						name += "_";
					else
						name += c;
					firstChar = false;
				}
				else
				{
					if (!identifierNextCharRegExp.Match(c.ToString()).Success)
						name += "_";
					else
						name += c;
				}
			}

			return name;
		}
		public static string CorrectEntityTypeDisplayIdentifier(string displayIdentifier)
		{
			string name = "";
			bool firstChar = true;
			// Stays true until a colon has been copied, so exactly one ':' after the first
			// character is kept as the schema/table divider and later colons become '_': 'a:b:c'
			// gives 'a:b_c'.
			bool fisrtColonCharFound = true;
			
			foreach(char c in displayIdentifier) 
			{
				if (firstChar)
				{
					if (!identifierFirstCharRegExp.Match(c.ToString()).Success)
						name += "_";
					else
						name += c;
					firstChar = false;
				}
				else
				{
					if (c == ':')
					{
						if (fisrtColonCharFound)
						{
							name += c;
							fisrtColonCharFound = false;
						}
						else
							name += "_";
					}
					else if (!identifierNextCharRegExp.Match(c.ToString()).Success)
					{
						name += "_";
					}
					else
					{
						name += c;
					}
				}
			}

			return name;
		}
	}
}
