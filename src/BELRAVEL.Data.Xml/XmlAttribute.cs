/*
 * Wraps a System.Xml attribute so that Value, Name and Remove act directly on the wrapped node,
 * and exposes itself for late binding through IExpando. Reflection queries and member invocation
 * are answered from this wrapper's own runtime type, not from the wrapped node. Adding or removing
 * members at run time throws.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices.Expando;
using System.Globalization;
using System.Collections.Generic;
using System.Xml;
using BELRAVEL.Exceptions;

namespace BELRAVEL.Data.Xml
{
	/// <summary>
	/// Summary description for XmlAttribute.
	/// </summary>
	public class XmlAttribute : IXmlAttribute, IExpando
	{
		/// <summary>
		/// Create a new instance of <see cref="BELRAVEL.Data.Xml.XmlAttribute"/> class.
		/// </summary>
		/// <param name="attribute">An actual <see cref="System.Xml.XmlAttribute"/> to represent.</param>
		public XmlAttribute(System.Xml.XmlAttribute attribute)
		{
			// The attribute is stored as given. Every member dereferences it, so a null argument
			// surfaces as a NullReferenceException on first use.
			InnerAttribute = attribute;
		}

		/// <summary>
		/// Gets or sets the value of this attribute.
		/// </summary>
		public string Value
		{
			get {
				return InnerAttribute.Value;
			}

			// Writes go to the live node, so the owning document sees the change at once.
			set {
				InnerAttribute.Value = value;
			}
		}

		/// <summary>
		/// Gets the name of this attribute.
		/// </summary>
		public string Name
		{
			get {
				// This is the qualified name, including any namespace prefix.
				return InnerAttribute.Name;
			}
		}

		/// <summary>
		/// Removes this attribute from it's owner element.
		/// </summary>
		public void Remove()
		{
			// A detached attribute has no owner element, so removing it again does nothing. After
			// removal the wrapper still holds the node.
			if(InnerAttribute.OwnerElement != null) { 
				InnerAttribute.OwnerElement.Attributes.Remove(InnerAttribute);
			}
		}

		/// <summary>
		/// Gets the <see cref="System.Xml.XmlAttribute"/> this element represents.
		/// </summary>
		public System.Xml.XmlAttribute InnerAttribute { get; }

		/* IExpando & IReflect*/
		FieldInfo IExpando.AddField(string name)
		{
			// Each IExpando member throws, so the member set is fixed.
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

		FieldInfo IReflect.GetField(string name, BindingFlags bindingAttr)
		{
			// GetType() returns the runtime type, so a subclass's members are exposed as well.
			return GetType().GetField(name, bindingAttr);
		}

		FieldInfo[] IReflect.GetFields(BindingFlags bindingAttr)
		{
			return GetType().GetFields(bindingAttr);
		}

		MemberInfo[] IReflect.GetMember(string name, BindingFlags bindingAttr)
		{
			return GetType().GetMember(name, bindingAttr);
		}

		MemberInfo[] IReflect.GetMembers(BindingFlags bindingAttr)
		{
			return GetType().GetMembers(bindingAttr);
		}

		MethodInfo IReflect.GetMethod(string name, BindingFlags bindingAttr)
		{
			return GetType().GetMethod(name, bindingAttr);
		}

		MethodInfo IReflect.GetMethod(string name, BindingFlags bindingAttr, System.Reflection.Binder binder, System.Type[] types, System.Reflection.ParameterModifier[] modifiers)
		{
			return GetType().GetMethod(name, bindingAttr, binder, types, modifiers);
		}

		MethodInfo[] IReflect.GetMethods(BindingFlags bindingAttr)
		{
			return GetType().GetMethods(bindingAttr);
		}

		PropertyInfo[] IReflect.GetProperties(BindingFlags bindingAttr)
		{
			return GetType().GetProperties(bindingAttr);
		}

		PropertyInfo IReflect.GetProperty(string name, BindingFlags bindingAttr, System.Reflection.Binder binder, System.Type returnType, System.Type[] types, System.Reflection.ParameterModifier[] modifiers)
		{
			return GetType().GetProperty(name, bindingAttr, binder, returnType, types, modifiers);
		}

		PropertyInfo IReflect.GetProperty(string name, BindingFlags bindingAttr)
		{
			return GetType().GetProperty(name, bindingAttr);
		}

		object IReflect.InvokeMember(string name, BindingFlags invokeAttr, System.Reflection.Binder binder, object target, object[] args, System.Reflection.ParameterModifier[] modifiers, CultureInfo culture, string[] namedParameters)
		{
			// The caller's target is passed through unchanged, so the call runs against whatever
			// object the caller supplies.
			return GetType().InvokeMember(name, invokeAttr, binder, target, args, modifiers, culture, namedParameters);
		}

		Type IReflect.UnderlyingSystemType
		{
			get { return GetType().UnderlyingSystemType; }
		}
	}
}
