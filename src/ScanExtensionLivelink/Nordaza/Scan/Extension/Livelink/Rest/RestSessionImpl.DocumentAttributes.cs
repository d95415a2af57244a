/*
 * Turns the indexing values captured for a scanned document into attribute data for category and
 * system attributes, and finds or creates child nodes by name. FetchAttributesFromDocument reads
 * every value of every field and appends (text, type) pairs to two maps: a system map keyed by
 * EAttributeOrigin.System and a category map keyed by category ID and version, each grouped by
 * attribute name. The two PopulateCatObject overloads then take one entry of such a grouping from
 * a dictionary enumerator. They convert its values and write them into a shared parameters
 * dictionary that the caller builds up over several calls. The caller must position the enumerator
 * on an entry before each call, because both overloads read only j.Current.
 */
namespace Nordaza.Scan.Extension.Livelink.Rest
{
    using Nordaza.Scan.DocumentModel;
    using Nordaza.Scan.ScanProcessing;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;

    internal partial class RestSessionImpl : ILapiSession, IRMSession
    {
        /// <summary>
        /// Converts the current enumerator entry into strings only: user values become numeric ID
        /// text, booleans become "True" or "False", and dates become ISO-like text. A value with an
        /// empty key still adds an empty string, so positions line up with the source list. The
        /// enumerator is passed by ref so the caller's position in the dictionary is used and kept
        /// as it is.
        /// </summary>
        private void PopulateCatObject(string attribute_key, string setKey, ref Dictionary<string, ValueTypeList>.Enumerator j, ref Dictionary<string, object> parameters)
        {
            List<string> attrAsStrList = new List<string>();

            // j.Current.Value is the ValueTypeList for one attribute name; each item's Key holds
            // the value text and its Value holds the indexing type.
            for (int i = 0; i < j.Current.Value.Count; i++)
            {
                string attr = string.Empty;

                switch (j.Current.Value[i].Value)
                {
                    case EIndexingValueType.EIVTUser:
                        if (!string.IsNullOrEmpty(j.Current.Value[i].Key))
                        {
                            long userID = -1;
                            string userKey = j.Current.Value[i].Key;
                            // A key with "ID=" found after position 1 has the text after it parsed
                            // as the ID, so "X ID=42" gives index 2 and the substring "42". Any
                            // other key is treated as a login name and resolved through
                            // GetUserIDByLoginName.
                            int indexOf = userKey.IndexOf("ID=");
                            if (indexOf > 1)
                            {
                                string sUserId = userKey.Substring(indexOf + "ID=".Length);

                                bool ok = long.TryParse(sUserId, out userID);
                            }
                            else
                            {
                                userID = GetUserIDByLoginName(userKey);
                            }

                            // A failed long.TryParse sets userID to 0, which passes this test;
                            // only -1 leaves attr empty.
                            if (userID > -1)
                            {
                                attr = Convert.ToString(userID);
                            }
                        }
                        attrAsStrList.Add(attr);
                        break;
                    case EIndexingValueType.EIVTString:
                    case EIndexingValueType.EIVTInt:
                    case EIndexingValueType.EIVTDecimal:
                    case EIndexingValueType.EIVTStringTableKeyLookup:
                        if (!string.IsNullOrEmpty(j.Current.Value[i].Key))
                        {
                            attr = j.Current.Value[i].Key;
                        }
                        attrAsStrList.Add(attr);
                        break;
                    case EIndexingValueType.EIVTBool:
                        if (!string.IsNullOrEmpty(j.Current.Value[i].Key))
                        {
                            // Only a case-insensitive match of "True" yields "True"; any other
                            // non-empty text, including "1", yields "False".
                            if (string.Compare(j.Current.Value[i].Key, Boolean.TrueString, true) == 0)
                                attr = Boolean.TrueString;
                            else
                                attr = Boolean.FalseString;
                        }
                        attrAsStrList.Add(attr);
                        break;
                    case EIndexingValueType.EIVTDateTime:
                        if (!string.IsNullOrEmpty(j.Current.Value[i].Key))
                        {
                            // These starting values are not fallbacks, because TryParse writes 0
                            // on failure. A zero month or day then makes the DateTime constructor
                            // throw ArgumentOutOfRangeException.
                            int yr = 2000, mt = 1, dy = 1, hr = 1, min = 1, sec = 1;
                            // The key is expected as space-separated year, month, day, hour,
                            // minute and second tokens. Tokens past the sixth are ignored.
                            string[] vals = j.Current.Value[i].Key.Split(' ');
                            if (vals == null || (vals != null && vals.Length < 6))
                            {
                                //DateTime in index is not parsable
                                throw new Exception(string.Format("Unexpected DateTime attribute: {0}", j.Current.Value[i].Key));
                            }
                            Int32.TryParse(vals[0], out yr);
                            Int32.TryParse(vals[1], out mt);
                            Int32.TryParse(vals[2], out dy);
                            Int32.TryParse(vals[3], out hr);
                            Int32.TryParse(vals[4], out min);
                            Int32.TryParse(vals[5], out sec);

                            // SpecifyKind leaves the clock values unchanged and the format carries
                            // no offset, so month 3 and minute 5 come out zero-padded as 03 and
                            // 05. The quoted separators keep the current culture's date separators
                            // out of the text.
                            attr = DateTime.SpecifyKind(new DateTime(yr, mt, dy, hr, min, sec), DateTimeKind.Local).ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss");
                        }
                        attrAsStrList.Add(attr);
                        break;
                    case EIndexingValueType.EIVTDate:
                        if (!string.IsNullOrEmpty(j.Current.Value[i].Key))
                        {
                            int yr = 2000, mt = 1, dy = 1;
                            string[] vals = j.Current.Value[i].Key.Split(' ');
                            // Unlike the DateTime case, a Date needs exactly three tokens, so a
                            // value that includes a time part throws here.
                            if (vals == null || (vals != null && vals.Length != 3))
                            {
                                throw new Exception(string.Format("Unexpected Date attribute: {0}", j.Current.Value[i].Key));
                            }
                            Int32.TryParse(vals[0], out yr);
                            Int32.TryParse(vals[1], out mt);
                            Int32.TryParse(vals[2], out dy);
                            // The time is fixed at midnight, so the text always ends in T00:00:00.
                            var dt = new DateTime(yr, mt, dy, 0, 0, 0);
                            attr = dt.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss");
                        }
                        attrAsStrList.Add(attr);
                        break;
                    // Unsupported types add no entry, so the list can be shorter than the source
                    // list.
                    default:
                        break;
                }
            }

            // When nothing convertible was found, parameters is left untouched.
            if (attrAsStrList.Count < 1) { return; }

            object value = null;
            // One value is stored as a plain string, and several are stored as a string array in
            // source order.
            if (attrAsStrList.Count == 1)
            {
                value = attrAsStrList.First();
            }
            else
            {
                value = attrAsStrList.ToArray();
            }

            // Complex Set attribute
            if (!string.IsNullOrEmpty(setKey) && attribute_key.Contains("_x_"))
            {
                // Initialize on first run
                if (!parameters.Any(x => x.Key == setKey))
                {
                    // parameters[setKey] holds an array of row dictionaries. It starts empty so
                    // that the branch below creates the first row.
                    parameters.Add(setKey, new Dictionary<string, object>[] { });
                }

                // After append key-value pair to appear list, replace array in object
                KeyValuePair<string, object> set = parameters.FirstOrDefault(x => x.Key == setKey);
                // When setKey already maps to something other than a row array, the value is
                // silently not written.
                if (set.Value is Dictionary<string, object>[])
                {
                    Dictionary<string, object>[] array = set.Value as Dictionary<string, object>[];
                    List<Dictionary<string, object>> appearArray = array.ToList();

                    // For example, with keys a, b, a in turn: a gives [{a}], b joins the first row
                    // to give [{a,b}], and the second a gives [{a,b},{a}].
                    if (appearArray.Count == 0)
                    {
                        // Appear array is not initialized yet, create it...
                        appearArray.Add(new Dictionary<string, object>() { { attribute_key, value } });
                    }
                    else
                    {
                        // Get attribute table that isn't containing given ID
                        var others = appearArray.FirstOrDefault(x => x.Keys != null && !x.Keys.Contains(attribute_key));
                        // Add new attribute to existing set
                        if (others != null && others.Any())
                        {
                            // The value goes into the first row that does not yet contain this
                            // key. That row object is shared with the stored array, so it changes
                            // in place.
                            others.Add(attribute_key, value);
                        }
                        else
                        {
                            // Every existing row already has this key, so a new row is started for
                            // it.
                            appearArray.Add(new Dictionary<string, object>() { { attribute_key, value } });
                        }

                    }

                    // The array is rebuilt and stored again because arrays cannot grow; the rows
                    // added to the list exist only in this new array.
                    parameters[setKey] = appearArray.ToArray();

                }
            }
            else
            {
                // Dictionary.Add throws ArgumentException if attribute_key was already written.
                // The other overload overwrites instead.
                parameters.Add(attribute_key, value);
            }
        }

        /// <summary>
        /// Converts the current enumerator entry into typed values: user IDs as long, integers as
        /// double unless the attribute is listed in intPopupList, decimals as decimal and booleans
        /// as bool. Dates stay formatted strings, and empty keys add an empty string. The indexer
        /// write means a repeated attribute_key replaces the earlier value, and there is no set
        /// handling here.
        /// </summary>
        private void PopulateCatObject(string attribute_key, ref Dictionary<string, ValueTypeList>.Enumerator j, ref Dictionary<string, object> parameters, List<string> intPopupList)
        {
            List<object> attrAsObjList = new List<object>();

            for (int i = 0; i < j.Current.Value.Count; i++)
            {
                string attrAsStr = string.Empty;

                switch (j.Current.Value[i].Value)
                {
                    case EIndexingValueType.EIVTUser:
                        // Declared outside the empty-key check, so an empty key keeps -1 and falls
                        // through to an empty-string entry.
                        long userID = -1;
                        if (!string.IsNullOrEmpty(j.Current.Value[i].Key))
                        {
                            string userKey = j.Current.Value[i].Key;
                            int indexOf = userKey.IndexOf("ID=");
                            if (indexOf > 1)
                            {
                                string sUserId = userKey.Substring(indexOf + "ID=".Length);

                                // Same "ID=" rule as the string overload; a failed parse sets
                                // userID to 0, which is then added as a valid ID.
                                bool test = long.TryParse(sUserId, out userID);
                            }
                            else
                            {
                                userID = GetUserIDByLoginName(userKey);
                            }

                        }

                        if (userID > -1)
                        {
                            attrAsObjList.Add(userID);
                        }
                        else
                        {
                            attrAsObjList.Add(attrAsStr);
                        }
                        break;
                    case EIndexingValueType.EIVTString:
                    case EIndexingValueType.EIVTStringTableKeyLookup:
                        if (!string.IsNullOrEmpty(j.Current.Value[i].Key))
                        {
                            attrAsStr = j.Current.Value[i].Key;
                        }
                        attrAsObjList.Add(attrAsStr);
                        break;
                    case EIndexingValueType.EIVTInt:
                        if (!string.IsNullOrEmpty(j.Current.Value[i].Key))
                        {
                            attrAsStr = j.Current.Value[i].Key;

                            if (intPopupList.Contains(attribute_key))
                                attrAsObjList.Add(attrAsStr);
                            else
                                attrAsObjList.Add(Convert.ToDouble(attrAsStr));
                        }
                        else
                        {
                            attrAsObjList.Add(attrAsStr);
                        }
                        break;
                    case EIndexingValueType.EIVTDecimal:
                        if (!string.IsNullOrEmpty(j.Current.Value[i].Key))
                        {
                            decimal dcl = 0.0M;
                            // Convert.ToDecimal parses with the current culture and throws on
                            // non-numeric text.
                            dcl = System.Convert.ToDecimal(j.Current.Value[i].Key);
                            // Whole numbers get one decimal place through a format round trip: "5"
                            // becomes 5, then "5.0", then 5.0M with scale 1, while 2.5 stays
                            // unchanged. Decimal keeps that scale when the value is turned back
                            // into text.
                            if ((dcl % 1.0M) == 0.0M)
                            {
                                dcl = Convert.ToDecimal(dcl.ToString("0.0"));
                            }
                            attrAsObjList.Add(dcl);
                        }
                        else
                        {
                            attrAsObjList.Add(attrAsStr);
                        }
                        break;
                    case EIndexingValueType.EIVTBool:
                        if (!string.IsNullOrEmpty(j.Current.Value[i].Key))
                        {
                            bool dcl = false;
                            // Any non-empty text other than a case-insensitive "True" becomes
                            // false.
                            if (string.Compare(j.Current.Value[i].Key, Boolean.TrueString, true) == 0)
                                dcl = true;
                            attrAsObjList.Add(dcl);
                        }
                        else
                        {
                            attrAsObjList.Add(attrAsStr);
                        }
                        break;
                    case EIndexingValueType.EIVTDateTime:
                        if (!string.IsNullOrEmpty(j.Current.Value[i].Key))
                        {
                            // Same six-token parse as in the string overload; a zero month or day
                            // from a failed TryParse makes the constructor throw.
                            int yr = 2000, mt = 1, dy = 1, hr = 1, min = 1, sec = 1;
                            string[] vals = j.Current.Value[i].Key.Split(' ');
                            if (vals == null || (vals != null && vals.Length < 6))
                            {
                                //DateTime in index is not parsable
                                throw new Exception(string.Format("Unexpected DateTime attribute: {0}", j.Current.Value[i].Key));
                            }
                            Int32.TryParse(vals[0], out yr);
                            Int32.TryParse(vals[1], out mt);
                            Int32.TryParse(vals[2], out dy);
                            Int32.TryParse(vals[3], out hr);
                            Int32.TryParse(vals[4], out min);
                            Int32.TryParse(vals[5], out sec);

                            attrAsStr = DateTime.SpecifyKind(new DateTime(yr, mt, dy, hr, min, sec), DateTimeKind.Local).ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss");
                        }
                        attrAsObjList.Add(attrAsStr);
                        break;
                    case EIndexingValueType.EIVTDate:
                        if (!string.IsNullOrEmpty(j.Current.Value[i].Key))
                        {
                            int yr = 2000, mt = 1, dy = 1;
                            string[] vals = j.Current.Value[i].Key.Split(' ');
                            // Exactly three tokens are required; any other count throws before the
                            // DateTime is built.
                            if (vals == null || (vals != null && vals.Length != 3))
                            {
                                throw new Exception(string.Format("Unexpected Date attribute: {0}", j.Current.Value[i].Key));
                            }
                            Int32.TryParse(vals[0], out yr);
                            Int32.TryParse(vals[1], out mt);
                            Int32.TryParse(vals[2], out dy);
                            DateTime dt = new DateTime(yr, mt, dy, 0, 0, 0);
                            attrAsStr = dt.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss");
                        }
                        attrAsObjList.Add(attrAsStr);
                        break;
                    default:
                        break;
                }
            }

            if (attrAsObjList.Any())
            {
                // A single value is stored unwrapped and several as an object array, replacing any
                // earlier value under the same key.
                parameters[attribute_key] = attrAsObjList.Count() == 1 ? attrAsObjList.First() : attrAsObjList.ToArray();
            }
        }

        // Determines whether the specified indexing value type for the node data is supported or not
        private bool IsSupportedIndexingType(EIndexingValueType eValueType)
        {
            // This set matches the eight types that PopulateCatObject converts. Values of other
            // types are skipped in FetchAttributesFromDocument before they reach either map.
            return (eValueType == EIndexingValueType.EIVTString) ||
                    (eValueType == EIndexingValueType.EIVTBool) ||
                    (eValueType == EIndexingValueType.EIVTDate) ||
                    (eValueType == EIndexingValueType.EIVTDateTime) ||
                    (eValueType == EIndexingValueType.EIVTDecimal) ||
                    (eValueType == EIndexingValueType.EIVTInt) ||
                    (eValueType == EIndexingValueType.EIVTUser) ||
                    (eValueType == EIndexingValueType.EIVTStringTableKeyLookup);
        }

        /// <summary>
        /// Walks every field ID and every value index and appends each supported value as a (text,
        /// type) pair. The target is the system map when the attribute's origin is System, and the
        /// category map when its origin equals attrOrigin; a System attribute with attrOrigin
        /// System goes into both. It returns false for null inputs, no fields or an exception, and
        /// true otherwise, even when nothing was added.
        /// </summary>
        private bool FetchAttributesFromDocument(
            IIndexingValues indexingValues,
            IDocument document,
            EAttributeOrigin attrOrigin,
            ref SystemAttributeMap oSystemMap,
            ref CategoryAttributeMap oIndexingMap)
        {
            if ((indexingValues == null) || (document == null)) return false;

            // FieldIDs is an array, and GetLength(0) gives the length of its first dimension.
            Int64 attrCount = 0; // number of all Attributes belonging to an index field
            if (indexingValues.FieldIDs != null)
                attrCount = indexingValues.FieldIDs.GetLength(0);

            // If there are currently no attributes to be set => abort
            if (attrCount == 0) return false;

            Trace.WriteLine(string.Format("Indexing Attributes count: {0}", attrCount));

            for (Int64 i = 0; i < attrCount; i++)
            {
                String attrFieldName = indexingValues.FieldIDs[i];


                Int32 idx = 0;
                // GetCount is evaluated again on each pass and gives the number of values the
                // field holds.
                while (idx < indexingValues.GetCount(attrFieldName))
                {
                    // The parsed attribute depends only on the field name, so a null or RM result
                    // skips every value of that field one at a time.
                    _IndexingAttribute CurrAttribute = _IndexingAttribute.Create(attrFieldName);
                    if (CurrAttribute == null)
                    {
                        idx++;
                        continue;   // skip while()
                    }

                    // consider RM attributes already processed
                    if (CurrAttribute.CatOrigin == EAttributeOrigin.RM)
                    {
                        idx++;
                        continue;   // skip while()
                    }
                    // Determine Value id and value type
                    String strValueID;
                    EIndexingValueType eValueType;
                    // Returns the text and type of the idx-th value of this field for the given
                    // document.
                    indexingValues.GetValueFromDocument(attrFieldName, idx, document, out strValueID, out eValueType);
                    if (!IsSupportedIndexingType(eValueType))
                    {
                        idx++;
                        continue;   // skip while()
                    }

                    try
                    {
                        // All system values go under the single EAttributeOrigin.System key,
                        // grouped by attribute name and appended in index order. PopulateCatObject
                        // later sees them in that order.
                        if ((CurrAttribute.CatOrigin == EAttributeOrigin.System) && (oSystemMap != null))
                        {
                            if (oSystemMap.ContainsKey(EAttributeOrigin.System))
                            {
                                if (oSystemMap[EAttributeOrigin.System].ContainsKey(CurrAttribute.CatName))
                                    oSystemMap[EAttributeOrigin.System][CurrAttribute.CatName].Add(new KeyValuePair<String, EIndexingValueType>(strValueID, eValueType));
                                else
                                {
                                    ValueTypeList list = new ValueTypeList();
                                    list.Add(new KeyValuePair<String, EIndexingValueType>(strValueID, eValueType));
                                    oSystemMap[EAttributeOrigin.System].Add(CurrAttribute.CatName, list);
                                }
                            }
                            else
                            {
                                ValueTypeList list = new ValueTypeList();
                                list.Add(new KeyValuePair<String, EIndexingValueType>(strValueID, eValueType));
                                NameValuePair pair = new NameValuePair();
                                pair.Add(CurrAttribute.CatName, list);
                                oSystemMap.Add(EAttributeOrigin.System, pair);
                            }
                        }
                        // This is a separate check, not an else branch, so one value can be
                        // recorded in both maps.
                        if ((CurrAttribute.CatOrigin == attrOrigin) && (oIndexingMap != null))
                        {
                            // Categories are told apart by ID and version together, so the same ID
                            // with another version gets its own entry.
                            KeyValuePair<Int64, Int64> catPair = new KeyValuePair<Int64, Int64>(CurrAttribute.CatID, CurrAttribute.CatVersion);
                            if (oIndexingMap.ContainsKey(catPair))
                            {
                                if (oIndexingMap[catPair].ContainsKey(CurrAttribute.CatName))
                                    oIndexingMap[catPair][CurrAttribute.CatName].Add(new KeyValuePair<String, EIndexingValueType>(strValueID, eValueType));
                                else
                                {
                                    ValueTypeList list = new ValueTypeList();
                                    list.Add(new KeyValuePair<String, EIndexingValueType>(strValueID, eValueType));
                                    oIndexingMap[catPair].Add(CurrAttribute.CatName, list);
                                }
                            }
                            else
                            {
                                ValueTypeList list = new ValueTypeList();
                                list.Add(new KeyValuePair<String, EIndexingValueType>(strValueID, eValueType));
                                NameValuePair pair = new NameValuePair();
                                pair.Add(CurrAttribute.CatName, list);
                                oIndexingMap.Add(catPair, pair);
                            }
                        }
                    }
                    catch (System.Exception e1)
                    {
                        // The error is shown in a message box and the method stops. Entries added
                        // before the failure stay in both maps, because the maps are changed in
                        // place.
                        MessageBox.Show(e1.Message, Application.ProductName);
                        return false;
                    }
                    idx++;
                }
            }
            return true;
        }

        /// <summary>
        /// Lists the subnodes of nodeId through GetAllNodeSubnodes and looks for a child whose name
        /// matches, ignoring case under the current culture. objectInfo is first set to an info
        /// object with ID 0, so every return path leaves it assigned. It holds the child's ID only
        /// when true is returned.
        /// </summary>
        public bool CheckNodeExists(long nodeId, string name, out ILapiObjectInfo objectInfo)
        {
            objectInfo = new RestObjectInfoImpl(0);

            // Get Children of Scan-Import Folder
            ILapiObjectInfo[] children = GetAllNodeSubnodes(nodeId, name);
            if (children == null)
            {
                // Can't create List
                return false;
            }
            // check if Scan-Import Folder already exists
            else if (children.Length > 0)
            {
                // If several children match when case is ignored, the first one returned wins.
                var existingChild = children.FirstOrDefault(x => string.Equals(x.name, name, StringComparison.CurrentCultureIgnoreCase));
                if (existingChild != null)
                {
                    var childId = existingChild.nodeId;
                    objectInfo = new RestObjectInfoImpl(childId);
                    return true;
                }
                else
                {
                    return false;
                }

            }
            else
            {
                return false;
            }
        }

        public ILapiObjectInfo CreateObject(long volumeId, long nodeId, EObjectType subType, string name, out bool alreadyCreated)
        {
            // Shorthand for the full overload, passing false, null and an empty string for the
            // extra options.
            return CreateObject(volumeId, nodeId, subType, name, false, null, out alreadyCreated, string.Empty);
        }
    }
}
