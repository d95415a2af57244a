/*
 * Static helpers for the profile layer convert between stored profile values (tri-states,
 * visibility enums and format strings) and loose object values, in which a shared UNDEFINED marker
 * means "not set" and null means "set to nothing". Some overloads use reflection to move a
 * tri-state into or out of a named boolean property or field of a formatter. The rest handle
 * field-name strings: adding and removing the "Query|" parameter prefix and splitting dotted
 * property paths. Lookups at the end pick items out of model collections and an entity type's
 * descriptors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Lib.Profile;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.DataDict.WSExternal;

namespace AlraVia.Customization.Model.Project.WS
{
    public class ProfileHelper
    {
        /// <summary>
        /// YES maps to boxed true and NO to boxed false; every other value, including
        /// TRI_STATE_NONE, maps to the UNDEFINED marker.
        /// </summary>
        public static object MapTriStateToObject(TriState triState)
        {
            switch (triState)
            {
                case TriState.TRI_STATE_YES:
                    return true;
                case TriState.TRI_STATE_NO:
                    return false;
                default:
                    return Lib.Constants.Profile.Value.UNDEFINED;
            }
        }

        public static TriState MapObjectToTriState(object obj)
        {
            // true.Equals matches only a boxed bool true, so null, UNDEFINED or any non-bool
            // object falls through to TRI_STATE_NONE.
            if (true.Equals(obj))
            {
                return TriState.TRI_STATE_YES;
            }
            else if (false.Equals(obj))
            {
                return TriState.TRI_STATE_NO;
            }
            return TriState.TRI_STATE_NONE;
        }

        /// <summary>
        /// Same mapping as the tri-state version: VISIBLE gives true, HIDDEN gives false, and
        /// anything else gives UNDEFINED.
        /// </summary>
        public static object MapVisibilityToObject(Visibility visibility)
        {
            switch (visibility)
            {
                case Visibility.VISIBLE:
                    return true;
                case Visibility.HIDDEN:
                    return false;
                default:
                    return Lib.Constants.Profile.Value.UNDEFINED;
            }
        }

        public static Visibility MapObjectToVisibility(object obj)
        {
            if (true.Equals(obj))
            {
                return Visibility.VISIBLE;
            }
            else if (false.Equals(obj))
            {
                return Visibility.HIDDEN;
            }
            return Visibility.VISIBILITY_NONE;
        }

        /// <summary>
        /// Turns a missing value (null) into the UNDEFINED marker; MapCustObjectToObject reverses
        /// this.
        /// </summary>
        public static object MapObjectToCustObject(object obj)
        {
            if (null == obj)
            {
                return Lib.Constants.Profile.Value.UNDEFINED;
            }
            return obj;
        }

        public static object MapCustObjectToObject(object obj)
        {
            if (Lib.Constants.Profile.Value.UNDEFINED == obj)
            {
                return null;
            }
            return obj;
        }

        /// <summary>
        /// UNDEFINED reads as false; any other value is unboxed as bool, so null or a non-bool
        /// value throws instead of returning.
        /// </summary>
        public static bool MapCustObjectToBool(object obj)
        {
            if (Lib.Constants.Profile.Value.UNDEFINED == obj)
            {
                return false;
            }
            return (bool)obj;
        }

        /// <summary>
        /// Three cases: a null format means "not set" (UNDEFINED), an empty string means "no
        /// formatter" (null), and any other string is passed as the only argument to
        /// formatterType's constructor.
        /// </summary>
        public static object MapFormatToObject(string format, Type formatterType)
        {
            if (null == format)
            {
                return Lib.Constants.Profile.Value.UNDEFINED;
            }
            else if (format == string.Empty)
            {
                return null;
            }
            else
            {
                return Activator.CreateInstance(formatterType, format);
            }
        }

        /// <summary>
        /// Inverse of MapFormatToObject, so "" round-trips as null and back to "", and UNDEFINED
        /// comes back as null; any other object must be an AbstractFormatter or the cast throws.
        /// </summary>
        public static string MapObjectToFormat(object formatter)
        {
            if (Lib.Constants.Profile.Value.UNDEFINED == formatter)
            {
                return null;
            }
            else if (null == formatter)
            {
                return string.Empty;
            }
            else
            {
                return ((Lib.Profile.AbstractFormatter)formatter).Format;
            }
        }

        /// <summary>
        /// Writes a tri-state into the boolean member named propertyName on a NumberFormatter,
        /// reusing the given formatter so that several flags can build up on one instance. NONE
        /// returns UNDEFINED and leaves the formatter untouched.
        /// </summary>
        public static object MapTriStateToObject(TriState triState, object formatter, Type formatterType, string propertyName)
        {
            if (TriState.TRI_STATE_NONE == triState)
            {
                return Lib.Constants.Profile.Value.UNDEFINED;
            }
            NumberFormatter numFmt = null;
            if (null != formatter)
            {
                numFmt = formatter as NumberFormatter;
            }
            else
            {
                // With no formatter yet, one is built through a constructor that takes two bools,
                // both false.
                numFmt = Activator.CreateInstance(formatterType, false, false) as NumberFormatter;
            }
            
            object value = (TriState.TRI_STATE_YES == triState) ? true : false;
            // A public property is tried first and a public field second; if neither exists, the
            // formatter is returned unchanged.
            PropertyInfo prop = formatterType.GetProperty(propertyName);
            if (null != prop)
            {
                prop.SetValue(numFmt, value, null);
            }
            else
            {
                FieldInfo field = formatterType.GetField(propertyName);
                if(null != field)
                {
                    field.SetValue(numFmt, value);
                }
            }

            return numFmt;
        }

        /// <summary>
        /// Reads the named boolean property or field back as YES or NO; UNDEFINED, null or a
        /// missing member give TRI_STATE_NONE.
        /// </summary>
        public static TriState MapObjectToTriState(object formatter, Type formatterType, string propertyName)
        {
            if(Lib.Constants.Profile.Value.UNDEFINED == formatter)
            {
                return TriState.TRI_STATE_NONE;
            }
            else if(null == formatter)
            {
                return TriState.TRI_STATE_NONE;
            }
            TriState value = TriState.TRI_STATE_NONE;
            PropertyInfo prop = formatterType.GetProperty(propertyName);
            if (null != prop)
            {
                value = (bool)prop.GetValue(formatter, null) ? TriState.TRI_STATE_YES : TriState.TRI_STATE_NO;
            }
            else
            {
                FieldInfo field = formatterType.GetField(propertyName);
                if (null != field)
                {
                    value = (bool)field.GetValue(formatter) ? TriState.TRI_STATE_YES : TriState.TRI_STATE_NO;
                }
            }
            
            return value;
        }

        /// <summary>
        /// With a type given, null passes through and any other object must have exactly that
        /// runtime type (subclasses return null). With no type, only the UNDEFINED marker is turned
        /// into null.
        /// </summary>
        public static object CheckType(object obj, Type type)
        {
            if(null != type)
            {
                if(null != obj)
                {
                    if(obj.GetType() != type)
                    {
                        return null;
                    }
                }
                return obj;
            }
            if(Lib.Constants.Profile.Value.UNDEFINED == obj)
            {
                return null;
            }

            return obj;
        }
        /// <summary>
        /// For example, ("Amount", true) gives "Query|Amount", and StripFieldName turns that back
        /// into "Amount".
        /// </summary>
        public static string PrefixFieldName(string fieldName, bool isParameterField)
        {
            if(isParameterField)
            {
                return QueryPrefix + fieldName;
            }
            return fieldName;
        }
        /// <summary>
        /// Names without the prefix are returned as they are; a null name throws on StartsWith.
        /// </summary>
        public static string StripFieldName(string fieldName)
        {
            if(fieldName.StartsWith(QueryPrefix))
            {
                return fieldName.Substring(QueryPrefix.Length);
            }
            return fieldName;
        }

        private static readonly string QueryPrefix = "Query|";

        public static bool IsParameterField(string fieldName)
        {
            if (fieldName.StartsWith(QueryPrefix))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True for a non-parameter name whose path splits into two or more segments, e.g.
        /// "Customer.Name".
        /// </summary>
        public static bool IsFlattenedPropertyField(string fieldName)
        {
            if (IsParameterField(fieldName))
            {
               return false;
            }
            IList propertyPath = SplitPropertyPath(fieldName);
            if (propertyPath.Count > 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the segments in order; a path with no separating dot yields a one-element list
        /// holding the whole path.
        /// </summary>
        public static IList SplitPropertyPath(string path)
        {
            IList list = new ArrayList();
            SplitPropertyPath(list, path);
            return list;
        }
        /// <summary>
        /// Each call splits off one head segment and recurses on the rest, so "a.b.c" adds "a",
        /// then "b", then "c".
        /// </summary>
        private static void SplitPropertyPath(IList list, string path)
        {
            int index = 0;
            int dotIndex = 0;
            // For external identifiers that contain a "." with a "$" before it, the split happens
            // at the first "."; otherwise the search for a dot starts at the first ":".
            if (ExternalDataDictionariesUtil.IsExternalIdentifier(path))
            {
                dotIndex = path.IndexOf(".");
                int dollarIndex = path.IndexOf("$");
                if (-1 != dotIndex)
                {
                    if (-1 != dollarIndex && dollarIndex < dotIndex)
                    {
                        index = dotIndex;
                    }
                    else
                    {
                        index = path.IndexOf(":");
                    }
                }
            }
            else
            {
                // Dots before the first colon are not treated as separators: "ns.a:Item.Name"
                // splits into "ns.a:Item" and "Name".
                index = path.IndexOf(":");
            }
            // An index of -1 (no colon) means the dot search starts at position 0.
            dotIndex = path.IndexOf(".", (-1 == index) ? 0 : index);
            if (-1 == dotIndex)
            {
                list.Add(path);
                return;
            }
            String head = path.Substring(0, dotIndex);
            String tail = path.Substring(dotIndex + 1);
            list.Add(head);
            SplitPropertyPath(list, tail);
        }

        /// <summary>
        /// Returns the first IUIProfilePropertyType in the collection whose PropertyType is the
        /// same reference as propType, or null if none matches.
        /// </summary>
        public static IUIProfilePropertyType GetPropertyOfPropertyType(IModelItemCollection col, IPropertyType propType)
        {
            IUIProfilePropertyType uiprop = null;
            foreach (IModelItem item in col)
            {
                if (item is IUIProfilePropertyType)
                {
                    if (((IUIProfilePropertyType)item).PropertyType == propType)
                    {
                        uiprop = (IUIProfilePropertyType)item;
                        break;
                    }
                }
            }
            return uiprop;
        }

        public static IField GetFieldOfTypeAndPropertyType(IModelItemCollection col, FieldType type, string propertyTypeName)
        {
            IField field = null;
            foreach (IModelItem item in col)
            {
                if (item is IField)
                {
                    IField tmp = (IField)item;
                    // The null check on PropertyType comes before reading Identifier, so fields
                    // without a property type are skipped instead of throwing.
                    if (tmp.FieldType == type && null != tmp.PropertyType && tmp.PropertyType.Identifier == propertyTypeName)
                    {
                        field = tmp;
                        break;
                    }
                }
            }
            return field;
        }

        /// <summary>
        /// Looks in primitive descriptors first, then in relation descriptors, and finally in the
        /// cross-data-dictionary relations of the project entity type with the same identifier; the
        /// first hit wins, and null means none of them knows the field.
        /// </summary>
        public static IPropertyDescriptor GetPropertyDescriptor(string fieldIdentifier, IEntityType entityType, IProject project)
        {
            IPropertyDescriptor propDescr = null;
            propDescr = entityType.PrimitiveDescriptors.GetItemByIdentifier(fieldIdentifier) as IPropertyDescriptor;
            if (null == propDescr)
            {
                propDescr = entityType.RelationDescriptors.GetItemByIdentifier(fieldIdentifier) as IPropertyDescriptor;
            }
            if (null == propDescr)
            {
                IProjectEntityType projEntityType = project.ProjectEntityTypes.GetItemByIdentifier(entityType.Identifier) as IProjectEntityType;
                if (null != projEntityType)
                {
                    propDescr = projEntityType.CrossDataDictionaryRelationDescriptors.GetItemByIdentifier(fieldIdentifier) as IPropertyDescriptor;
                }
            }
            return propDescr;
        }
    }
}
