using System;
using System.Reflection;
using System.Runtime.InteropServices.Expando;
using System.Globalization;
using System.Xml;
using BELRAVEL.Exceptions;

namespace BELRAVEL.Data.Xml
{
	/// <summary>
	/// This class delegates it's IReflect and IDispatch implementation to an underlying System.Type instance.
	/// </summary>
	public class XmlElement : InternalXmlElement, IXmlElement, IExpando
	{ 
		/// <summary>
		/// Create a new instance of the <see cref="BELRAVEL.Data.Xml.XmlElement"/> class.
		/// </summary>
		/// <param name="element">The underlying <see cref="System.Xml.XmlElement"/> this element wraps.</param>
		public XmlElement(System.Xml.XmlElement element) : base(element)
		{ 
		}

		/// <summary>
		/// Gets the xml of this element.
		/// </summary>
		public string Xml
		{ 
			get
			{
				return Element.OuterXml;
			}
		}

		/// <summary>
		/// Gets or sets the value of this element.
		/// </summary>
		public string Value
		{
			get 
			{
				return Element.InnerText;
			}
			set 
			{
				// Replaces all child nodes with a single text node.
				Element.InnerText = value;
			}
		}

		/// <summary>
		/// Gets the name of this element.
		/// </summary>
		public string Name
		{
			get 
			{
				return Element.Name;
			}
		}

		/// <summary>
		/// Gets or sets the XML representing just the child nodes of this element.
		/// </summary>
		public string InnerXml
		{
			get 
			{
				return Element.InnerXml;
			}
			set 
			{
				// The value is parsed as XML, so malformed markup throws.
				Element.InnerXml = value;
			}
		}

		/// <summary>
		/// Removes this element from it's parent container.
		/// </summary>
		public void Remove()
		{
			// A root or detached element is left as it is.
			if(Element.ParentNode != null) { 
				Element.ParentNode.RemoveChild(Element);
			}
		}

		/// <summary>
		/// A static helper method for finding a sub element.
		/// </summary>
		/// <param name="inputNode">The element to find the subelement in.</param>
		/// <param name="xpath">The xpath to the sub element.</param>
		/// <param name="defaultValue">A default value if the sub element could not be found.</param>
		/// <returns>The sub element or, if it could not be found, the <see paramref="defaultValue"/>.</returns>
		public static string GetNodeValue(XmlNode inputNode,string xpath,string defaultValue) 
		{
			XmlNode valueNode = inputNode.SelectSingleNode(xpath);

			// An element node's Value is null. The xpath should select an attribute or text node;
			// if it selects an element, null is returned, not the default.
			if (valueNode != null)
				return valueNode.Value;

			return defaultValue;
		}

		/// <summary>
		/// A helper method for finding a sub element.
		/// </summary>
		/// <param name="xpath">The xpath to the sub element.</param>
		/// <param name="defaultValue">A default value if the sub element could not be found.</param>
		/// <returns>The sub element or, if it could not be found, the <see paramref="defaultValue"/>.</returns>
		public string GetNodeValue(string xpath,string defaultValue)
		{
			return GetNodeValue ( (XmlNode)Element, xpath, defaultValue ) ;
		}

		/// <summary>
		/// Gets the Attributes for this element.
		/// </summary>
		public IXmlAttributes Attributes
		{
			get 
			{
				// Each access returns a new wrapper over the same element.
				return new XmlAttributes(Element);
			}
		}

		/// <summary>
		/// Gets the sub elments for this element.
		/// </summary>
		public IXmlElements Elements
		{
			get 
			{
				// Each access returns a new wrapper over the same element.
				return new XmlElements(Element);
			}
		}

		/// <summary>
		/// Gets the actual <see cref="System.Xml.XmlElement"/> object represented by this interface.
		/// </summary>
		public System.Xml.XmlElement InnerElement
		{
			get 
			{
				return Element;
			}
		}

		/* IExpando & IReflect*/
		/// <summary>
		/// Not implemented.
		/// </summary>
		FieldInfo IExpando.AddField(string name)
		{
			throw new BELRAVEL.Exceptions.NotImplementedException();
		}

		/// <summary>
		/// Not implemented.
		/// </summary>
		MethodInfo IExpando.AddMethod(string name, Delegate method)
		{
			throw new BELRAVEL.Exceptions.NotImplementedException();
		}

		/// <summary>
		/// Not implemented.
		/// </summary>
		PropertyInfo IExpando.AddProperty(string name)
		{
			throw new BELRAVEL.Exceptions.NotImplementedException();
		}

		/// <summary>
		/// Not implemented
		/// </summary>
		void IExpando.RemoveMember(MemberInfo m)
		{
			throw new BELRAVEL.Exceptions.NotImplementedException();
		}

		/// <summary>
		/// Delegates the implementation to the underlying type.
		/// </summary>
		FieldInfo IReflect.GetField(string name, BindingFlags bindingAttr)
		{
			// Members resolve against the runtime type.
			return GetType().GetField(name, bindingAttr);
		}

		/// <summary>
		/// Delegates the implementation to the underlying type.
		/// </summary>
		FieldInfo[] IReflect.GetFields(BindingFlags bindingAttr)
		{
			return GetType().GetFields(bindingAttr);
		}

		/// <summary>
		/// Delegates the implementation to the underlying type.
		/// </summary>
		MemberInfo[] IReflect.GetMember(string name, BindingFlags bindingAttr)
		{
			return GetType().GetMember(name, bindingAttr);
		}

		/// <summary>
		/// Delegates the implementation to the underlying type.
		/// </summary>
		MemberInfo[] IReflect.GetMembers(BindingFlags bindingAttr)
		{
			return GetType().GetMembers(bindingAttr);
		}

		/// <summary>
		/// Delegates the implementation to the underlying type.
		/// </summary>
		MethodInfo IReflect.GetMethod(string name, BindingFlags bindingAttr)
		{
			return GetType().GetMethod(name, bindingAttr);
		}

		/// <summary>
		/// Delegates the implementation to the underlying type.
		/// </summary>
		MethodInfo IReflect.GetMethod(string name, BindingFlags bindingAttr, System.Reflection.Binder binder, System.Type[] types, System.Reflection.ParameterModifier[] modifiers)
		{
			return GetType().GetMethod(name, bindingAttr, binder, types, modifiers);
		}

		/// <summary>
		/// Delegates the implementation to the underlying type.
		/// </summary>
		MethodInfo[] IReflect.GetMethods(BindingFlags bindingAttr)
		{
			return GetType().GetMethods(bindingAttr);
		}

		/// <summary>
		/// Delegates the implementation to the underlying type.
		/// </summary>
		PropertyInfo[] IReflect.GetProperties(BindingFlags bindingAttr)
		{
			return GetType().GetProperties(bindingAttr);
		}

		/// <summary>
		/// Delegates the implementation to the underlying type.
		/// </summary>
		PropertyInfo IReflect.GetProperty(string name, BindingFlags bindingAttr, System.Reflection.Binder binder, System.Type returnType, System.Type[] types, System.Reflection.ParameterModifier[] modifiers)
		{
			return GetType().GetProperty(name, bindingAttr, binder, returnType, types, modifiers);
		}

		/// <summary>
		/// Delegates the implementation to the underlying type.
		/// </summary>
		PropertyInfo IReflect.GetProperty(string name, BindingFlags bindingAttr)
		{
			return GetType().GetProperty(name, bindingAttr);
		}

		/// <summary>
		/// Delegates the implementation to the underlying type.
		/// </summary>
		object IReflect.InvokeMember(string name, BindingFlags invokeAttr, System.Reflection.Binder binder, object target, object[] args, System.Reflection.ParameterModifier[] modifiers, CultureInfo culture, string[] namedParameters)
		{
			return GetType().InvokeMember(name, invokeAttr, binder, target, args, modifiers, culture, namedParameters);
		}

		/// <summary>
		/// Delegates the implementation to the underlying type.
		/// </summary>
		Type IReflect.UnderlyingSystemType
		{
			get { return GetType().UnderlyingSystemType; }
		}
	}
}
