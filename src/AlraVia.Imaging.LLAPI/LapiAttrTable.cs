using System;
using AlraVia.Imaging.LLAPI.Base;

namespace AlraVia.Imaging.LLAPI
{
    /// <summary>
    /// Performs attribute table administration
    /// </summary>
    public class LapiAttrTable : LLSessionHolder
    {
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="session"></param>
        public LapiAttrTable(LLSession session) : base(session) { }

        /// <summary>Returns a list allowable attr values for the given index</summary>
        /// <remarks>This information is provided via magic Inscript code. The catVersion should be the one for which <paramref name="attrName"/> would apply.</remarks>
        /// <param name="catVersion">CATVERSION. One such assoc is returned from the <see cref="LapiAttributes.AttrInitCatVersion"/> method.</param>
        /// <param name="attrName">The name of the attrbibute</param>
        /// <param name="attrExistingNames">The list of existing names of attributes for the item for which the value is being set. This list is used for values populated via script. It is critical for scripts to verify that any new attributes are not needed for the value lookup. May be null</param>
        /// <param name="attrExistingValues">The list of existing values for all attributes. Only used if <paramref name="attrExistingNames"/> has been set. May be null.</param>
        /// <param name="index">Index</param>
        /// <returns>A list of allowed values</returns>
        public LLList AttrAllowableValues(LLAssoc catVersion, string attrName, LLList attrExistingNames,
            LLList attrExistingValues, int index)
        {
            // Sends every argument as a named pair, including null lists, so the server decides
            // how to treat missing existing names and values.
            LLResponseAssoc response = Session.Execute("AttrAllowableValues", LLDictionaryBase.CreateKeyValuePair("catVersion", catVersion),
                LLDictionaryBase.CreateKeyValuePair("attrName", attrName), LLDictionaryBase.CreateKeyValuePair("attrExistingNames", attrExistingNames), LLDictionaryBase.CreateKeyValuePair("attrExistingValues", attrExistingValues),
                LLDictionaryBase.CreateKeyValuePair("index", index));
            // The response key is upper case while the request names are mixed case; a missing key
            // or a non-list value fails at this cast.
            return (LLList)response["ATTRALLOWABLEVALUES"];
        }

        /// <summary>Returns a list allowable attr values for the given index</summary>
        /// <remarks>This information is provided via magic Inscript code. The catVersion should be the one for which <paramref name="attrName"/> would apply.</remarks>
        /// <param name="catVersion">CATVERSION. One such assoc is returned from the <see cref="LapiAttributes.AttrInitCatVersion"/> method.</param>
        /// <param name="attrName">The name of the attrbibute</param>
        /// <param name="attrExistingNames">The list of existing names of attributes for the item for which the value is being set. This list is used for values populated via script. It is critical for scripts to verify that any new attributes are not needed for the value lookup. May be null</param>
        /// <param name="attrExistingValues">The list of existing values for all attributes. Only used if <paramref name="attrExistingNames"/> has been set. May be null.</param>
        /// <param name="index">Index</param>
        /// <param name="setId">Set identifier</param>
        /// <param name="setRowIndex">Set row index</param>
        /// <returns>A list of allowed values</returns>
        public LLList AttrAllowableValues(LLAssoc catVersion, string attrName, LLList attrExistingNames,
            LLList attrExistingValues, int index, int setId, int setRowIndex)
        {
            // Same call as the five-argument overload plus setId and setRowIndex, for an attribute
            // that sits inside a set row.
            LLResponseAssoc response = Session.Execute("AttrAllowableValues", LLDictionaryBase.CreateKeyValuePair("catVersion", catVersion),
                LLDictionaryBase.CreateKeyValuePair("attrName", attrName), LLDictionaryBase.CreateKeyValuePair("attrExistingNames", attrExistingNames), LLDictionaryBase.CreateKeyValuePair("attrExistingValues", attrExistingValues),
                LLDictionaryBase.CreateKeyValuePair("index", index), LLDictionaryBase.CreateKeyValuePair("setId", setId), LLDictionaryBase.CreateKeyValuePair("setRowIndex", setRowIndex));
            return (LLList)response["ATTRALLOWABLEVALUES"];
        }
		/// <summary>
		/// Returns a list of allowable attr values for the passed in attribute definiton.
		/// </summary>
		/// <param name="attrDefinition">The definition of the attribute to get the allowable values for. Can be taken from the CatVersion.Definition.Children section or from AttrGetInfo()</param>
		/// <returns></returns>
		public LLList AttrAllowableValues(LLAssoc attrDefinition)
		{
			// Wraps the single definition as the only child of a minimal catVersion, shaped as
			// Definition.Children, so the server can resolve the attribute without a full category
			// version.
			LLList children = new LLList();
			children.Add(attrDefinition);

			LLAssoc definition = new LLAssoc();
			definition.Add("Children", children);

			LLAssoc catVersion = new LLAssoc();
			catVersion.Add("Definition", definition);

			// The display name is read from the definition itself, so it always matches the one
			// child supplied; a definition without DISPLAYNAME fails here before any call.
			string attrName = (string)(LLString)attrDefinition["DISPLAYNAME"];

			LLResponseAssoc response = Session.Execute("AttrAllowableValues", LLDictionaryBase.CreateKeyValuePair("catVersion", catVersion),
				LLDictionaryBase.CreateKeyValuePair("attrName", attrName));
			return (LLList)response["ATTRALLOWABLEVALUES"];
        }

        /// <summary>
        /// This is a copy of <see cref="AttrAllowableValues(LLAssoc, string, LLList, LLList, int)"/> except that it doesn't take
        /// <param name="attrExistingNames"></param> and <param name="attrExistingValues"></param> which
        /// should only be used for values populated via scripts.
        /// </summary>
        /// <param name="catVersion">CATVERSION. One such assoc is returned from the <see cref="M:LapiAttributes.AttrInitCatVersion(System.String)"/> method.</param>
        /// <param name="attrDisplayName">Attribute Display name</param>
        /// <returns></returns>
        public LLList AttrAllowableValues(LLAssoc catVersion, string attrDisplayName)
        {
            // No existing names or values are sent, so script-populated values are looked up
            // without the item's current attribute values.
            LLResponseAssoc response = Session.Execute("AttrAllowableValues", LLDictionaryBase.CreateKeyValuePair("catVersion", catVersion),
                LLDictionaryBase.CreateKeyValuePair("attrName", attrDisplayName));
            return (LLList)response["ATTRALLOWABLEVALUES"];
        }
    }
}
