/*
 * Parses an attribute field ID of the form "category:name" into a category ID, version, origin and
 * name, and declares the dictionary types that group attribute names with their indexing value
 * types by origin or by a pair of longs. Create is the only way shown to build an
 * _IndexingAttribute, and its properties then expose the parsed parts read-only.
 */
using System;
using System.Collections.Generic;
using Nordaza.Scan.ScanProcessing;
using Alravia.REST;

namespace Nordaza.Scan.Extension.Livelink.Rest
{
    internal partial class RestSessionImpl : ILapiSession, IRMSession
    {
        #region Helper classes

        private partial class _IndexingAttribute
        {
            #region constructors
            /// <summary>
            /// Returns null for a null or empty ID, or when no colon is found.
            /// </summary>
            public static _IndexingAttribute Create(string sFieldID)
            {
                if (String.IsNullOrEmpty(sFieldID)) return null;

                int iIndex = sFieldID.IndexOf(':');
                // With a leading colon, the text after the second colon is parsed again as the
                // real field ID. For example, ":Cat:12.3:Invoice" becomes "12.3:Invoice".
                if (iIndex == 0)
                {
                    // This is a category attribute and the name may contain colons, search again from the next char
                    int iCatNameIndex = sFieldID.IndexOf(':', iIndex + 1);
                    // If there is no second colon, or it is the last character, iIndex stays 0, so
                    // the category part is empty and the name is everything after the leading
                    // colon.
                    if (iCatNameIndex > -1 && iCatNameIndex < sFieldID.Length - 1)
                    {
                        sFieldID = sFieldID.Substring(iCatNameIndex + 1);
                        iIndex = sFieldID.IndexOf(':');
                    }
                }

                if (-1 == iIndex) return null;

                string sCatID = sFieldID.Substring(0, iIndex);
                int iVersionIndex = sCatID.IndexOf('.');

                long lCategoryID = -1;
                long lCategoryVersion = 0;
                EAttributeOrigin origin = EAttributeOrigin.Unknown;

                // Without a dot the version stays 0. "RM" keeps the ID at -1, so neither the
                // System nor the Workflow check below matches.
                if (-1 == iVersionIndex)
                {
                    // check wether it's a workflow or RM attribute
                    if (sCatID.Equals("RM"))
                    {
                        origin = EAttributeOrigin.RM;
                    }
                    else
                    {
                        // long.TryParse writes 0 on failure, so a non-numeric or empty category
                        // part ends up with ID 0 and System origin.
                        long.TryParse(sCatID, out lCategoryID);
                    }
                }
                else
                {
                    // For "12.3:Invoice", the category part is "12.3", so the ID is 12, the
                    // version is 3, the origin stays Unknown and the name is "Invoice".
                    long.TryParse(sCatID.Substring(0, iVersionIndex), out lCategoryID);
                    long.TryParse(sCatID.Substring(iVersionIndex + 1), out lCategoryVersion);
                }

                if (0 == lCategoryID)
                {
                    origin = EAttributeOrigin.System;
                }
                else if (1 == lCategoryID)
                {
                    origin = EAttributeOrigin.Workflow;
                }

                // The name is everything after the first colon of the remaining ID, so later
                // colons stay in the name.
                string sCatName = sFieldID.Substring(iIndex + 1);
                _IndexingAttribute result = new _IndexingAttribute();
                result.pCatID = lCategoryID;
                result.pCatVersion = lCategoryVersion;
                result.pOrigin = origin;
                result.pCatName = sCatName;
                return result;
            }
            #endregion

            #region properties

            public long CatID
            {
                get { return pCatID; }
            }

            public long CatVersion
            {
                get { return pCatVersion; }
            }

            public EAttributeOrigin CatOrigin
            {
                get { return pOrigin; }
            }

            public string CatName
            {
                get { return pCatName; }
            }

            #endregion
        }

        private class ValueTypeList : List<KeyValuePair<string, EIndexingValueType>>
        { }

        private class NameValuePair : Dictionary<string, ValueTypeList>
        { }

        private class SystemAttributeMap : Dictionary<EAttributeOrigin, NameValuePair>
        {
        }

        /// <summary>
        /// Keyed by a pair of longs instead of by origin, unlike SystemAttributeMap.
        /// </summary>
        private class CategoryAttributeMap : Dictionary<KeyValuePair<long, long>, NameValuePair>
        { }
        #endregion
    }
}
