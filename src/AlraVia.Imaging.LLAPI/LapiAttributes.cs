using System;
using System.Collections.Generic;
using System.Globalization;
using AlraVia.Imaging.LLAPI.Base;

namespace AlraVia.Imaging.LLAPI
{
	/// <summary>
	/// LAPI attribute functions.
	/// </summary>
	public class LapiAttributes : LLSessionHolder
	{
		/// <summary>
		/// Attribute value is located in the volume's DataTemplate
		/// </summary>
		public const int ATTR_DATAVALUES = 0;

		/// <summary>
		/// Attribute value is located in the volume's DefaultTemplate
		/// </summary>
		public const int ATTR_DEFAULTVALUES = 1;

		/// <summary>
		/// Data type of the attribute is boolean.
		/// </summary>
		public const int ATTR_TYPE_BOOL = 5;

		/// <summary>
		/// Data type of the attribute is date.
		/// </summary>
		public const int ATTR_TYPE_DATE = -7;

		/// <summary>
		/// Popup variant of the date type.
		/// </summary>
		public const int ATTR_TYPE_DATEPOPUP = 13;


		/// <summary>
		/// Data type of the attribute is an integer.
		/// </summary>
		public const int ATTR_TYPE_INT = 2;

		/// <summary>
		/// Popup variant of the integer type.
		/// </summary>
		public const int ATTR_TYPE_INTPOPUP = 12;


		/// <summary>
		/// Data type of the attribute is a set.
		/// </summary>
		public const int ATTR_TYPE_SET = -18;

		/// <summary>
		/// Data type of the attribute is a string.
		/// </summary>
		public const int ATTR_TYPE_STRFIELD = -1;



		/// <summary>
		/// Data type of the attribute is a multiline string
		/// </summary>
		public const int ATTR_TYPE_STRMULTI = 11;

		/// <summary>
		/// Popup variant of the string field type.
		/// </summary>
		public const int ATTR_TYPE_STRPOPUP = 10;


		/// <summary>
		/// Data type of the attribute is a user.
		/// </summary>
		public const int ATTR_TYPE_USER = 14;

		/// <summary>
		/// Data type of the attribute is real numbers
		/// </summary>
		public const int ATTR_TYPE_REAL = -4;

		/// <summary>
		/// Popup variant of the real type.
		/// </summary>
		public const int ATTR_TYPE_REALPOPUP = 20;

		/// <summary>
		/// Data type of the attribute is ADN Id
		/// </summary>
		public const int ATTR_TYPE_ADNID = 10131;

		/// <summary>
		/// Data type of the attribute is ADN Text lookup
		/// </summary>
		public const int ATTR_TYPE_ADNTEXTLOOKUP = 10130;

		/// <summary>
		/// Data type of the attribute is ADN Integer lookup
		/// </summary>
		public const int ATTR_TYPE_ADNINTEGERLOOKUP = 10135;

		/// <summary>
		/// Data type of the attribute is Table key lookup
		/// </summary>
		public const int ATTR_TYPE_TABLEKEYLOOKUP = 10013;

		/// <summary>
		/// Data type of the attribute is Calendar (work on Axis calendar - only from v10.3.1)
		/// </summary>
		public const int ATTR_TYPE_CALENDAR = 10058;


		/// <summary>
		/// Class Ctor
		/// </summary>
		/// <param name="session">User session</param>
		public LapiAttributes(LLSession session) : base(session) { }

		/// <summary>Initializes a cat version</summary>
		/// <param name="catName">Catalog name</param>
		/// <returns>The catalog version</returns>
		public LLAssoc AttrInitCatVersion(string catName)
		{
			// Passes an empty catVersion for the server to fill from the named category.
			LLResponseAssoc response = Session.Execute("AttrInitCatVersion", LLDictionaryBase.CreateKeyValuePair("catName", catName),
				LLDictionaryBase.CreateKeyValuePair("catVersion", new LLAssoc()));
			return (LLAssoc)response["CATVERSION"];
		}

		/// <summary>
		/// Inserts the attribute into the catVersion's definition path based on the
		/// attribute path that is provided.
		/// </summary>
		/// <remarks>
		/// If attrPath is null then the attribute is added to the end of the definition stream.
		/// The LLAssoc passed into this method contains a reference to a definition structure.
		/// </remarks>
		/// <param name="attrName">Name of attribute</param>
		/// <param name="attrInfo">Attribute definition</param>
		/// <param name="attrPath">Attribute path</param>
		/// <param name="catVersion">Catalog version</param>
		/// <returns>A new catalog version (unchanged if an exception is not generated).</returns>
		public LLAssoc AttrSet(string attrName, LLAssoc attrInfo, LLList attrPath, LLAssoc catVersion)
		{
			// The server returns an updated version; callers must use the returned assoc rather
			// than assume catVersion was changed in place.
			LLResponseAssoc response = Session.Execute("AttrSet", LLDictionaryBase.CreateKeyValuePair("attrName", attrName),
				LLDictionaryBase.CreateKeyValuePair("attrInfo", attrInfo), LLDictionaryBase.CreateKeyValuePair("attrPath", attrPath),
				LLDictionaryBase.CreateKeyValuePair("catVersion", catVersion));
			return (LLAssoc)response["CATVERSION"];
		}

		/// <summary>Deletes an attribute from the attribute definition.</summary>
		/// <remarks>
		/// If attrPath is null then the attribute is deleted from the end of the definition stream.
		/// The LLAssoc passed into this method contains a reference to a definition structure.
		/// </remarks>
		/// <param name="attrName">Attribute name</param>
		/// <param name="attrPath">Attribute path</param>
		/// <param name="catVersion">Catalog version</param>
		/// <returns>A new catalog version (unchanged if an exception is not generated).</returns>
		public LLAssoc AttrDelete(string attrName, LLList attrPath, LLAssoc catVersion)
		{
			// As with AttrSet, the result is a new catVersion to use in place of the old one.
			LLResponseAssoc response = Session.Execute("AttrDelete", LLDictionaryBase.CreateKeyValuePair("attrName", attrName),
				LLDictionaryBase.CreateKeyValuePair("attrPath", attrPath), LLDictionaryBase.CreateKeyValuePair("catVersion", catVersion));
			return (LLAssoc)response["CATVERSION"];
		}

		/// <summary>
		/// Sets the value for the given attribute.
		/// <remarks>This method does not call KNode or KData.  It strictly manipulates a cat version assoc.</remarks>
		/// </summary>
		/// <param name="catVersion">An assoc which contains CATVERSION information.  Normally, this is passed in by KNode in the case where catVersion=EMPTY is passed in to a KScript MethodCall.</param>
		/// <param name="attrName">The name of the attribute</param>
		/// <param name="attrValuesType">Either ATTR_DATAVALUE, ATTR_DEFAULTVALUE, or other value constant indicating the requested values are associated with item values or default values.</param>
		/// <param name="attrValuesPath">The path of the attribute.  If there is no path, specify an empty LLList.</param>
		/// <param name="attrValues">The list of values to set for the attribute.</param>
		/// <exception cref="ArgumentOutOfRangeException">Thrown when attrValuesPath and the subsequent number of set values in the attrValuesPath does not equal 2.</exception>
		/// <returns>Attribute information for the attribute name provided.</returns>
		public static LLAssoc AttrSetValues(LLAssoc catVersion, string attrName, int attrValuesType, LLList attrValuesPath, LLList attrValues)
		{
			// Edits the catVersion locally with no server call; a missing attribute gives null
			// here and the ID read fails.
			LLAssoc attrInfo = AttrGetInfo(catVersion, attrName, attrValuesPath);
			// Values are keyed by the attribute ID as an invariant-culture string, for example ID
			// 7 is found under "7".
			int attrId = (int)(LLInteger)attrInfo["ID"];
			// ATTR_DATAVALUES selects the item data; any other type value selects the definition's
			// default value template.
			LLAssoc valuesTemplate = attrValuesType == ATTR_DATAVALUES ? (LLAssoc)catVersion["DATA"] : (LLAssoc)((LLAssoc)catVersion["DEFINITION"])["VALUETEMPLATE"];
			LLList values = (LLList)valuesTemplate["VALUES"];
			// Only the first entry of the top level values list is edited.
			LLAssoc staticValue = (LLAssoc)values[0];
			if (!LLValue.IsNullOrNotSet(attrValuesPath))
			{
				// A path is exactly [set display name, row index], for example ["Address", 1].
				if (attrValuesPath.Count != 2)
					throw new ArgumentOutOfRangeException("attrValuesPath");

				string pathAttrName = (string)(LLString)attrValuesPath[0];
				int pathAttrIndex = (int)(LLInteger)attrValuesPath[1];
				LLAssoc setInfo = AttrGetInfo(catVersion, pathAttrName, null);
				int setId = (int)(LLInteger)setInfo["ID"];
				// The set's rows are stored under the set ID inside the top level value.
				LLAssoc setsInValue = (LLAssoc)staticValue[setId.ToString(CultureInfo.InvariantCulture)];
				values = (LLList)setsInValue["VALUES"];
				// An existing row: only its value is replaced; the other rows stay as they are.
				if (pathAttrIndex < values.Count)
				{
					staticValue = (LLAssoc)values[pathAttrIndex];
					LLAssoc staticValueInSetAttr = (LLAssoc)staticValue[attrId.ToString(CultureInfo.InvariantCulture)];
					staticValueInSetAttr["VALUES"] = attrValues;
				}
				else
				{
					// Any index past the end appends exactly one row, shaped from row 0; index 9
					// on 2 rows gives 3 rows, not 10.
					LLAssoc staticValueCopy = (LLAssoc)values[0];
					LLAssoc newSetValues = new LLAssoc(staticValueCopy.Count);
					foreach (LLValue setKey in staticValueCopy.Keys)
					{
						LLValue thisValue;
						if (staticValueCopy.TryGetValue(setKey, out thisValue))
						{
							LLAssoc thisAssoc = (LLAssoc)thisValue;
							LLAssoc newAssoc = new LLAssoc();
							newAssoc.Add("ID", (LLInteger)thisAssoc["ID"]);
							LLList emptyValues = new LLList();
							// Every other attribute in the new row starts with a single null
							// value.
							emptyValues.Add(null);
							newAssoc.Add("VALUES", emptyValues);
							newSetValues.Add(setKey, newAssoc);
						}
					}

					// Only the target attribute in the new row gets the supplied values.
					LLAssoc newSetValueAttr = (LLAssoc)newSetValues[attrId.ToString(CultureInfo.InvariantCulture)];
					newSetValueAttr["VALUES"] = attrValues;
					values.Add(newSetValues);
				}
			}
			else
			{
				LLAssoc staticValueInAttr = (LLAssoc)staticValue[attrId.ToString(CultureInfo.InvariantCulture)];
				staticValueInAttr["VALUES"] = attrValues;
			}

			// Returns the same catVersion that was edited in place.
			return catVersion;
		}

		/// <summary>
		/// Gets a list of attribute names available for the given attribute path
		/// </summary>
		/// <param name="catVersion">An assoc which contains CATVERSION information.  Normally, this is passed in by KNode in the case where catVersion=EMPTY is passed in to a KScript MethodCall.</param>
		/// <param name="attrPath">The path of the attribute.  If there is no path, specify an empty LLList.</param>
		/// <returns>List of attribute names for the given attribute path.</returns>
		public static LLList AttrListNames(LLAssoc catVersion, LLList attrPath)
		{
			LLList names = new LLList();
			LLAssoc definition = (LLAssoc)catVersion["DEFINITION"];
			LLList children = (LLList)definition["CHILDREN"];
			// Only the first path element is used, to pick the set whose children are listed; an
			// unknown set name yields null and the loop fails.
			if ((attrPath != null) && (attrPath.Count > 0))
			{
				string parentName = (string)(LLString)attrPath[0];
				children = FindParentSet(children, parentName);
			}

			foreach (LLAssoc child in children)
				names.Add(child["DISPLAYNAME"]);

			return names;
		}

		/// <summary>
		/// Retrieves the attribute information for the requested attribute name.
		/// </summary>
		/// <param name="catVersion">An assoc which contains CATVERSION information.  Normally, this is passed in by KNode in the case where catVersion=EMPTY is passed in to a KScript MethodCall.</param>
		/// <param name="attrName">The name of the attribute</param>
		/// <param name="attrPath">The path of the attribute.  If there is no path, specify an empty LLList.</param>
		/// <returns>Attribute information for the attribute name provided.</returns>
		public static LLAssoc AttrGetInfo(LLAssoc catVersion, string attrName, LLList attrPath)
		{
			LLAssoc definition = (LLAssoc)catVersion["DEFINITION"];
			LLList children = (LLList)definition["CHILDREN"];
			// Only the set name is used from the path; the row index does not matter when finding
			// a definition.
			if ((attrPath != null) && (attrPath.Count > 0))
			{
				string parentName = (string)(LLString)attrPath[0];
				children = FindParentSet(children, parentName);
			}

			// The first child whose display name matches exactly, case sensitive, wins; null is
			// returned if none match.
			foreach (LLAssoc child in children)
				if ((string)(LLString)child["DISPLAYNAME"] == attrName)
					return child;

			return null;
		}

		/// <summary>
		/// Gets a list of values stored for this attribute.  You could use this method, for example, to get the values of the display attributes for a workspace or to get the current value of a category.
		/// </summary>
		/// <param name="catVersion">An assoc which contains CATVERSION information.  Normally, this is passed in by KNode in the case where catVersion=EMPTY is passed in to a KScript MethodCall.</param>
		/// <param name="attrName">The name of the attribute</param>
		/// <param name="attrValuesType">Either ATTR_DATAVALUE, ATTR_DEFAULTVALUE, or other value constant indicating the requested values are associated with item values or default values.</param>
		/// <param name="attrValuesPath">The path of the attribute.  If there is no path, specify an empty LLList.</param>
		/// <returns>List of values stored for the given attribute in the given values type.</returns>
		public static LLList AttrGetValues(LLAssoc catVersion, string attrName, int attrValuesType, LLList attrValuesPath)
		{
			// Returns the stored list itself, so changes to it alter the catVersion.
			LLAssoc values = GetValueAssoc(catVersion, attrName, attrValuesType, attrValuesPath);
			return (LLList)values["VALUES"];
		}


		/// <summary>
		/// Returns the attribute definition of the set that matches the parentName
		/// </summary>
		/// <param name="children">A list of children</param>
		/// <param name="parentName">The parent name to match</param>
		/// <returns>The attribute definition of the set that matches the parentName</returns>
		private static LLList FindParentSet(LLList children, string parentName)
		{
			// Searches only the top level children, so sets nested inside sets are not found.
			foreach (LLAssoc child in children)
				if ((string)(LLString)child["DISPLAYNAME"] == parentName)
					return (LLList)child["CHILDREN"];

			return null;
		}

		/// <summary>
		/// Returns an assoc containing information regarding the value of the given attribute.
		/// </summary>
		/// <param name="catVersion">An assoc which contains CATVERSION information.  Normally, this is passed in by KNode in the case where catVersion=EMPTY is passed in to a KScript MethodCall.</param>
		/// <param name="attrName">The name of the attribute</param>
		/// <param name="attrValuesType">Either ATTR_DATAVALUE, ATTR_DEFAULTVALUE, or other value constant indicating the requested values are associated with item values or default values.</param>
		/// <param name="attrValuesPath">The path of the attribute.  If there is no path, specify an empty LLList.</param>
		/// <exception cref="ArgumentOutOfRangeException">Thrown when attrValuesPath and the subsequent number of set values in the attrValuesPath does not equal 2.</exception>
		/// <returns>The associated object containing the values of the given attribute name and attribute path.</returns>
		private static LLAssoc GetValueAssoc(LLAssoc catVersion, string attrName, int attrValuesType, LLList attrValuesPath)
		{
			LLAssoc attrInfo = AttrGetInfo(catVersion, attrName, attrValuesPath);
			int attrId = (int)(LLInteger)attrInfo["ID"];
			// Same template choice as AttrSetValues: data values or the definition's default
			// values.
			LLAssoc valuesTemplate = attrValuesType == ATTR_DATAVALUES ? (LLAssoc)catVersion["DATA"] : (LLAssoc)((LLAssoc)catVersion["DEFINITION"])["VALUETEMPLATE"];
			LLList values = (LLList)valuesTemplate["VALUES"];
			LLAssoc staticValue = (LLAssoc)values[0];
			if (!LLValue.IsNullOrNotSet(attrValuesPath))
			{
				// The path must be [set name, row index], as in AttrSetValues.
				if (attrValuesPath.Count != 2)
					throw new ArgumentOutOfRangeException("attrValuesPath");

				string pathAttrName = (string)(LLString)attrValuesPath[0];
				int pathAttrIndex = (int)(LLInteger)attrValuesPath[1];
				LLAssoc pathAttrInfo = AttrGetInfo(catVersion, pathAttrName, null);
				int pathAttrId = (int)(LLInteger)pathAttrInfo["ID"];
				LLAssoc setsInValue = (LLAssoc)staticValue[pathAttrId.ToString(CultureInfo.InvariantCulture)];
				values = (LLList)setsInValue["VALUES"];
				// Unlike AttrSetValues, an index past the last row is not handled and the list
				// access throws.
				staticValue = (LLAssoc)values[pathAttrIndex];
			}

			// Null when the row holds no entry for this attribute ID, which then fails in
			// AttrGetValues.
			return (LLAssoc)staticValue[attrId.ToString(CultureInfo.InvariantCulture)];
		}
	}
}
