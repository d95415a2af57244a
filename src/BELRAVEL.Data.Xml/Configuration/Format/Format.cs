/*
 * Wraps an XML element as a named format, reading its name, modified time and version from
 * attributes. Setting the name stamps the modified attribute through onModified, and subclasses
 * extend CopyTo and CompareTo after the checks here. The IReflect members forward to reflection
 * over the object's runtime type, so late-bound callers see the members of the actual subclass.
 * The IExpando members that add or remove members all throw.
 */
using System;
using System.Xml;
using System.Runtime.InteropServices.Expando;
using BELRAVEL.Exceptions;
using System.Reflection;
using System.Globalization;

namespace BELRAVEL.Data.Xml.Configuration.Format
{
	using XmlElement = System.Xml.XmlElement;
	public class Format : UniqueXmlElement, IFormat, IExpando, IReflect
	{
		public static readonly string XmlElementName = "format";
		public static readonly string XmlAttributeName = "name";
		public static readonly string XmlAttributeModified = "modified";
		public static readonly string XmlAttributeVersion = "version";

		//
		// Constructors
		//

		internal Format(XmlElement element) : base(element)
		{}

		//
		// Properties
		//

		public XmlElement Element
		{
			get
			{
				return element;
			}
			set
			{
				// Setting null while an element is held keeps a deep copy imported into the
				// InternalXmlElement document instead of dropping the data.
				if( value == null && element != null )
				{
					value = (XmlElement) InternalXmlElement.document.ImportNode(element,true);
				}

				element = value;
			}
		}

		public string Name
		{
			get
			{
				return GetAttribute(XmlAttributeName);
			}

			set
			{
				SetAttribute(XmlAttributeName,value);
				// Every rename refreshes the modified attribute.
				onModified();
			}
		}

		public DateTime Modified
		{
			get
			{
				string str = GetAttribute(XmlAttributeModified);

				// A missing stamp reads as the current time. The stamp is written and parsed in
				// the invariant culture, so it round-trips across locales.
				if( str == null || str == string.Empty ) str = DateTime.Now.ToString(CultureInfo.InvariantCulture);
				
				return DateTime.Parse(str,CultureInfo.InvariantCulture);
			}
		}

		public int Version
		{
			get
			{
				string str = GetAttribute(XmlAttributeVersion);

				// A missing version means 1. A value such as 3 gives 3, and non-numeric text makes
				// Convert.ToInt32 throw FormatException.
				if( str == null || str == string.Empty ) return 1;

				return Convert.ToInt32(str);
			}
		}

		//
		// Methods
		//

		public virtual void CopyTo(IFormat format)
		{
			if( format == null ) throw new ArgumentNullException("format");

			// Only the name is copied here; subclasses copy their own content after calling this.
			format.Name = Name;
		}

		public virtual bool CompareTo(IFormat format)
		{
			if( format == null ) throw new ArgumentNullException("format");

			// Beyond the null check, every pair matches at this level, leaving the real comparison
			// to overrides.
			return true;
		}

		internal void SetElement(XmlElement element)
		{
			// Same rule as the Element setter: a null request on a held element keeps an imported
			// deep copy.
			if( element == null && this.element != null )
			{
				element = (XmlElement) InternalXmlElement.document.ImportNode(this.element,true);
			}

			this.element = element;
		}

		//
		// Protected Methods
		//

		protected void onModified()
		{
			// Writes the current local time in invariant format, which Modified parses back.
			SetAttribute(XmlAttributeModified,DateTime.Now.ToString(CultureInfo.InvariantCulture));
		}

		#region IExpando Members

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

		FieldInfo IReflect.GetField(string name, BindingFlags bindingAttr)
		{
			return GetType().GetField(name,bindingAttr);
		}

		FieldInfo[] IReflect.GetFields(BindingFlags bindingAttr)
		{
			return GetType().GetFields(bindingAttr);
		}

		MemberInfo[] IReflect.GetMember(string name, BindingFlags bindingAttr)
		{
			return GetType().GetMember(name,bindingAttr);
		}

		MemberInfo[] IReflect.GetMembers(BindingFlags bindingAttr)
		{
			return GetType().GetMembers(bindingAttr);
		}

		MethodInfo IReflect.GetMethod(string name, BindingFlags bindingAttr)
		{
			return GetType().GetMethod(name,bindingAttr);	
		}

		MethodInfo IReflect.GetMethod(string name, BindingFlags bindingAttr,Binder binder, Type[] types, ParameterModifier[] modifiers)
		{
			return GetType().GetMethod(name,bindingAttr,binder,types,modifiers);
		}

		MethodInfo[] IReflect.GetMethods(BindingFlags bindingAttr)
		{
			return GetType().GetMethods(bindingAttr);	
		}

		PropertyInfo[] IReflect.GetProperties(BindingFlags bindingAttr)
		{
			return GetType().GetProperties(bindingAttr);
		}

		PropertyInfo IReflect.GetProperty(string name, BindingFlags bindingAttr, Binder binder, Type returnType, Type[] types, ParameterModifier[] modifiers)
		{
			return GetType().GetProperty(name,bindingAttr,binder,returnType,types,modifiers);
		}

		PropertyInfo IReflect.GetProperty(string name, BindingFlags bindingAttr)
		{
			return GetType().GetProperty(name,bindingAttr);
		}

		object IReflect.InvokeMember(string name, BindingFlags invokeAttr, Binder binder, object target, object[] args, ParameterModifier[] modifiers, CultureInfo culture, string[] namedParameters)
		{
			return GetType().InvokeMember(name,invokeAttr,binder,target,args,modifiers,culture,namedParameters);
		}

		Type IReflect.UnderlyingSystemType
		{
			get 
			{ 
				return GetType().UnderlyingSystemType;
			}
		}

		#endregion
	}
}
