/*
 * Wraps one "page" element and hands out its image, text and info children as wrappers, creating
 * each child on first access. FileName reads and writes the src attribute under the info child's
 * provider/original path, expanding environment variables on read. The IReflect members forward to
 * the object's runtime type, so late-bound callers see the class's ordinary members. The four
 * IExpando members, which would add or remove members at run time, all throw
 * NotImplementedException.
 */
using BELRAVEL.Common;
using BELRAVEL.Common.Interfaces;
using BELRAVEL.Common.Interfaces.Exceptions;
using BELRAVEL.Data.Xml.Configuration;
using BELRAVEL.Data.Xml.Interfaces.Document;
using BELRAVEL.Data.Xml.Interfaces.Document.Declarations;
using System;
using System.Reflection;
using System.Runtime.InteropServices.Expando;
using System.Xml;

using ns = BELRAVEL.Data.Xml.Document;

namespace BELRAVEL.Data.Xml.Document
{
	using XmlElement = System.Xml.XmlElement;
    public class Page : UniqueXmlElement, IPage, IExpando, IReflect
    {
        public static readonly string XmlElementName = "page";

        /// <summary>
        /// Creates the page element through the base class's document member; the new element has
        /// no parent until it is placed in a container.
        /// </summary>
        public Page()
            : base(document.CreateElement(XmlElementName))
        {

        }

        public Page(XmlElement element)
            : base(element)
        {
        }

        /// <summary>
        /// Each read gets or creates the child named by Image.XmlElementName and wraps it in a new
        /// Image, so reading the property can add an empty child to the page; Text follows the same
        /// pattern.
        /// </summary>
        public Image Image
        {
            get
            {
                return new Image(this.GetOrCreateChild(ns.Image.XmlElementName));
            }
        }

        public Text Text
        {
            get
            {
                return new Text(this.GetOrCreateChild(ns.Text.XmlElementName));

            }
        }

        /// <summary>
        /// Child named by Document.XmlElementInfoName, created if missing and wrapped in a new
        /// BELRAVEL.Data.Xml.XmlElement on each read.
        /// </summary>
        public IXmlElement Info
        {
            get
            {
                XmlElement element = this.GetOrCreateChild(Document.XmlElementInfoName);
                return new BELRAVEL.Data.Xml.XmlElement(element);
            }
        }

        public string FileName
        {
            get
            {
                return Environment.ExpandEnvironmentVariables(this.Info.GetNodeValue("provider/original/attribute::src", string.Empty));
            }
            set
            {
                this.Info.Elements["provider"].Elements["original"].Attributes["src"].Value = value;
            }
        }

        #region IExpando Members

        /// <summary>
        /// Adding or removing members at run time is not supported; each of the four IExpando
        /// methods throws.
        /// </summary>
        FieldInfo IExpando.AddField(string name)
        {
            throw new BELRAVEL.Exceptions.NotImplementedException();
        }

        MethodInfo IExpando.AddMethod(string name, Delegate method)
        {
            throw new BELRAVEL.Exceptions.NotImplementedException();
        }

        PropertyInfo IExpando.AddProperty(string name)
        {
            throw new BELRAVEL.Exceptions.NotImplementedException();
        }

        void IExpando.RemoveMember(MemberInfo m)
        {
            throw new BELRAVEL.Exceptions.NotImplementedException();
        }

        #endregion

        #region IReflect Members

        /// <summary>
        /// Each IReflect member forwards to the same member of GetType(), so reflection through
        /// this interface sees exactly the members the given BindingFlags select on the concrete
        /// class.
        /// </summary>
        FieldInfo IReflect.GetField(string name, BindingFlags bindingAttr)
        {
            return this.GetType().GetField(name, bindingAttr);
        }

        FieldInfo[] IReflect.GetFields(BindingFlags bindingAttr)
        {
            return this.GetType().GetFields(bindingAttr);
        }

        MemberInfo[] IReflect.GetMember(string name, BindingFlags bindingAttr)
        {
            return this.GetType().GetMember(name, bindingAttr);
        }

        MemberInfo[] IReflect.GetMembers(BindingFlags bindingAttr)
        {
            return this.GetType().GetMembers(bindingAttr);
        }

        MethodInfo IReflect.GetMethod(string name, BindingFlags bindingAttr)
        {
            return this.GetType().GetMethod(name, bindingAttr);
        }

        MethodInfo IReflect.GetMethod(string name, BindingFlags bindingAttr, Binder binder, Type[] types, ParameterModifier[] modifiers)
        {
            return this.GetType().GetMethod(name, bindingAttr, binder, types, modifiers);
        }

        MethodInfo[] IReflect.GetMethods(BindingFlags bindingAttr)
        {
            return this.GetType().GetMethods(bindingAttr);
        }

        PropertyInfo[] IReflect.GetProperties(BindingFlags bindingAttr)
        {
            return this.GetType().GetProperties(bindingAttr);
        }

        PropertyInfo IReflect.GetProperty(string name, BindingFlags bindingAttr, Binder binder, Type returnType, Type[] types, ParameterModifier[] modifiers)
        {
            return this.GetType().GetProperty(name, bindingAttr, binder, returnType, types, modifiers);
        }

        PropertyInfo IReflect.GetProperty(string name, BindingFlags bindingAttr)
        {
            return this.GetType().GetProperty(name, bindingAttr);
        }

        /// <summary>
        /// The caller-supplied target is passed through unchanged, so the call runs against
        /// whatever object the caller names, not necessarily this page.
        /// </summary>
        object IReflect.InvokeMember(string name, BindingFlags invokeAttr, Binder binder, object target, object[] args, ParameterModifier[] modifiers, System.Globalization.CultureInfo culture, string[] namedParameters)
        {
            return this.GetType().InvokeMember(name, invokeAttr, binder, target, args, modifiers, culture, namedParameters);
        }

        /// <summary>
        /// Returns the concrete runtime type of this object.
        /// </summary>
        Type IReflect.UnderlyingSystemType
        {
            get
            {
                return this.GetType().UnderlyingSystemType;
            }
        }

        #endregion
    }
}
