/*
 * Parses colon-separated field names and gathers the names and values of related fields for a key
 * lookup. The name parsers share one scan: a name beginning with a colon has everything up to its
 * second colon dropped, then the category is the text before the next colon and the field name is
 * everything after it. GetAllFieldsOfSameCategory matches fields by that parsed category, while
 * GetKeyFieldValues matches by CategoryId and by the name from GetAttributeName, filling parallel
 * lists the caller passes in.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Nordaza.Scan.Indexing.FieldTypes;

namespace Nordaza.Scan.Indexing
{
    public class TableKeyLookup
    {
        //iterate through all fields defined in scan doc with field.CategoryID = field.CategoryID
        //build names and values
        public static bool GetAllFieldsOfSameCategory(Field field, List<Field> fieldList, int index, ref List<string> names, ref List<string> values)
        {

            // The lists are cleared first so they hold only this call's fields, with entry i of
            // names and values describing the same field.
            names.Clear();
            values.Clear();

            string category = GetCategoryFromFieldName(field.Name);

            // Only fields that come before field are collected: the loop stops at the first
            // element equal to field, so if field is not in the list every same-category field is
            // taken.
            foreach (Field f in fieldList)
            {
                if (f == field)
                    break;

                if (isSameCategory(f.Name, category) == true)
                {
                    names.Add(f.DisplayName);
                    // A field with no Value and a null value at index both add an empty string,
                    // keeping values the same length as names.
                    if (f.Value != null)
                    {
                        Object o = f.GetValue(index);
                        if (o == null)
                            values.Add(string.Empty);
                        else
                            values.Add(o.ToString());
                    }
                    else
                        values.Add(string.Empty);
                }
            }
            return true;
        }

        public static bool GetKeyFieldValues(Field field, List<Field> fieldList, List<string> keyFields, int index, ref List<string> names, ref List<string> values, ref List<string> setNames)
        {
            // this is done to handle the case where a set in LF indexing form has been selected
            // Format: USR"SET:0:TABLEKEY
            
            List<Field> lstFields = new List<Field>();

            // Unlike GetAllFieldsOfSameCategory, the lists are not cleared here, so results are
            // appended to whatever the caller passed in; a null or empty fieldList adds nothing.
            if(fieldList != null && fieldList.Any())
            {
                foreach(Field fld in fieldList)
                {
                    if(fld.CategoryId == field.CategoryId)
                    {
                        // A set field is replaced by its children: each entry of Children is a
                        // collection of fields added whole, so every child field of every row is
                        // matched on its own.
                        if(fld.FieldType is FieldTypeSet && fld.Children != null)
                        {
                            for(int i = 0; i< fld.Children.Count; ++i)
                            {
                                lstFields.AddRange(fld.Children[i]);
                            }
                        }
                        else
                        {
                            lstFields.Add(fld);
                        }
                    }
                }
            }

            // Results follow the order of lstFields, not of keyFields, and a key matching several
            // fields yields several entries.
            var s = from f in lstFields
                     where keyFields.Contains(GetAttributeName(f))
                     select f;

            if (s != null)
            {
                foreach (Field fso in s)
                {
                    names.Add(GetAttributeName(fso));
                    setNames.Add(fso.SetName);
                    if (fso.Value != null)
                    {
                        Object o = null;

                        // A single-valued field (CountMax 1) uses its first value whatever index
                        // is; otherwise index is used only when below Count, so index 3 on a field
                        // with 2 values gives an empty string.
                        if(fso.CountMax == 1)
                        {
                            o = fso.GetValue(0);
                        }
                        else if (index < fso.Count)
                        {
                            o = fso.GetValue(index);
                        }

                        values.Add(o == null ? string.Empty : o.ToString());

                        
                    }
                        
                    else
                        values.Add(string.Empty);
                }
            }

            return true;
        }

        /// <summary>
        /// extract attribute name from Scan field.
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        public static string GetAttributeName(Field field)
        {
            string fieldName = string.Empty;
            try
            {
                // Example: name "3:Grp:0:City" with SetName "Grp" and RowIndex 0 gives
                // "Grp:0:City" from GetFieldName; the prefix "Grp:0:" sits at position 0 and is
                // stripped, leaving "City". A prefix found anywhere else is left in place.
                fieldName = GetFieldName(field.Name);
                if (!String.IsNullOrWhiteSpace(field.SetName))
                {
                    //for FT group fileds the index sub-string is added in middle
                    string formatSuffix = field.SetName + ":" + field.RowIndex.ToString() + ":";
                    int iPos = fieldName.IndexOf(formatSuffix);
                    if (iPos == 0)
                    {
                        //remove -- USR"FT:0:Sample CheckBox:0:Field3
                        fieldName = fieldName.Substring(formatSuffix.Length);
                    }
                }
            }
            catch 
            {
                fieldName = field.DisplayName;
            }
            return fieldName;
        }

        private static bool isSameCategory(string fieldName, string category)
        {
            if ( GetCategoryFromFieldName(fieldName) == category)
                return true;
            return false;
        }

        /// <summary>
        /// Categories are compared as parsed text, so two names without a parsable category both
        /// give an empty string and count as the same category.
        /// </summary>
        public static bool AreSameCategory(Field field1, Field field2)
        {
            if ( GetCategoryFromFieldName(field1.Name) == GetCategoryFromFieldName(field2.Name))
                return true;
            return false;
        }

        public static string GetCategoryFromFieldName(string fieldName)
        {
            if (string.IsNullOrEmpty(fieldName))
                return string.Empty;

            // workflow:1.40301:Fie8
            string fields = fieldName;
            int catEndIndex = fields.IndexOf(":");

            // Example: ":x:1.40301:Fie8" has a colon at 0, so "1.40301:Fie8" is parsed and the
            // category is "1.40301"; "7.12:Name" gives "7.12". A name with no colon, or a leading
            // colon with no second one, gives an empty string.
            if (catEndIndex == 0)
            {
                catEndIndex = fields.IndexOf(":", catEndIndex + 1);

                if (catEndIndex > 0)
                {
                    fields = fields.Substring(catEndIndex + 1);
                    catEndIndex = fields.IndexOf(":");
                }
            }

            if (catEndIndex > 0)
                return fields.Substring(0, catEndIndex);

            return string.Empty;
        }

        public static long GetCategoryID(string fieldName)
        {
            string category = GetCategoryFromFieldName(fieldName);

            // The part before the first dot is parsed, so "1.40301" gives 1. Only the branch
            // without a dot turns a FormatException into 0, which is what an empty category
            // produces.
            int catIDEndIndex = category.IndexOf(".");

            if (catIDEndIndex > 0)
            {
                string mapID = category.Substring(0, catIDEndIndex);
                return Int64.Parse(mapID); 
            }else
            {
                try
                {
                    return Int64.Parse(category);
                }catch (FormatException)
                {
                    return 0;
                }
            }
        }

        //field name of Mapped Workflow field - workflow:1.40301:Fie8
        public static string GetWorkflowMapInfo(string fieldName)
        {
            if (string.IsNullOrEmpty(fieldName))
                return string.Empty;

            try
            {
                string fields = fieldName;
                int catEndIndex = fields.IndexOf(":");

                if (catEndIndex == 0)
                {
                    catEndIndex = fields.IndexOf(":", catEndIndex + 1);

                    if (catEndIndex > 0)
                    {
                        fields = fields.Substring(catEndIndex + 1);
                        catEndIndex = fields.IndexOf(":");
                    }
                }

                //find workflow identifier
                if (catEndIndex > 0)
                {
                    string fieldCategory = fields.Substring(0, catEndIndex);
                    catEndIndex = fieldCategory.IndexOf(".");
                    if (catEndIndex > 0)
                    {
                        string catID = fieldCategory.Substring(0, catEndIndex);
                        // The text after the dot is returned only when the number before it is 1,
                        // so ":x:1.40301:Fie8" gives "40301" and "7.12:Name" gives an empty
                        // string; any exception is swallowed and also ends in an empty string.
                        if (Int64.Parse(catID) == 1)
                            return fieldCategory.Substring(catEndIndex + 1);
                    }
                }
             }catch{ }

            return string.Empty;
        }

        public static string GetFieldName(string fullFieldName)
        {
            if (string.IsNullOrEmpty(fullFieldName))
                return string.Empty;

            //for FT
            string sub = fullFieldName;
            int subPos = sub.IndexOf(":");
            if (subPos == 0)
            {
                subPos = sub.IndexOf(":", subPos + 1);
                if (subPos > 0)
                {
                    sub = sub.Substring(subPos + 1);
                    subPos = sub.IndexOf(":");
                }
            }

            // Everything after the category's colon is kept, further colons included:
            // "Cat:Sub:Name" gives "Sub:Name", which GetAttributeName relies on to strip a set
            // prefix.
            if (subPos > 0)
                return sub.Substring(subPos + 1);

            return string.Empty;
        }
    }
}
