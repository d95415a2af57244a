/*
 * Lets a designer property grid expand an ACL into one text property per access control entry.
 * Each entry becomes a descriptor named by its user or group. Its value lists the names of the
 * AccessRights members that share a bit with the entry's rights. The descriptors ignore
 * assignments, and the converter reports that it cannot convert to other types, so the expanded
 * view is display-only.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Security.Permissions;

namespace AlraVia.Customization.Model.DataDict.Designer
{
    public class ACLConverter : ExpandableObjectConverter
    {
        private class ACEDescriptor : TypeConverter.SimplePropertyDescriptor
        {
            private IACL acl;
            private IACE ace;

            public ACEDescriptor(IACL acl, IACE ace) : base(typeof(IACL), ace.UserOrGroup, typeof(string), new Attribute[0])
            {
                this.acl = acl;
                this.ace = ace;
            }

            /// <summary>
            /// Names and values come from parallel arrays that the enum returns in the same value
            /// order, so index i pairs each name with its value. A member is listed when any of its
            /// bits overlap, so composite members appear beside their parts and a zero-valued
            /// member never does. Example: PropertyRead|Delete yields "PropertyRead; Delete", plus
            /// any composite member holding either bit.
            /// </summary>
            public override object GetValue(object component)
            {
                string accessRightValue = "";
                bool first = true;

                Array enumNames = Enum.GetNames(typeof(AccessRights));
                Array enumValues = Enum.GetValues(typeof(AccessRights));

                int i = 0;
                for (i = 0; i < enumNames.Length; i++)
                {
                    AccessRights enumValue = (AccessRights)enumValues.GetValue(i);
                    if ((ace.AccessRight & enumValue) != 0)
                    {
                        if (first)
                        {
                            first = false;
                        }
                        else
                        {
                            accessRightValue += "; ";
                        }
                        accessRightValue += (string)enumNames.GetValue(i);
                    }
                }
                return accessRightValue;
            }

            /// <summary>
            /// Edits made in the grid are discarded, and the entry keeps its rights.
            /// </summary>
            public override void SetValue(object component, object value)
            {
            }
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] filter)
        {
            // A value that is not an IACL leaves acl null, and the Aces loop throws
            // NullReferenceException.
            IACL acl = value as IACL;
            ArrayList properties = new ArrayList();
            foreach (IACE ace in acl.Aces)
            {
                PropertyDescriptor propInfo = new ACEDescriptor(acl, ace);
                properties.Add(propInfo);
            }
            PropertyDescriptor[] props = new PropertyDescriptor[properties.Count];
            {
                int i = 0;
                foreach (PropertyDescriptor pd in properties)
                {
                    props[i++] = pd;
                }
            }
            PropertyDescriptorCollection pdc = new PropertyDescriptorCollection(props);
            return pdc;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return false;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return base.CanConvertFrom(context, sourceType);
        }
    }
}
