/*
 * Keeps a data type description inside an XML element held by the UniqueXmlElement base, storing
 * its name, modified stamp and version as attributes of that element. Renaming writes the name and
 * then calls onModified, which stores the current time as invariant-culture text that Modified
 * later parses back. CopyTo and CompareTo are virtual starting points: Composite calls them first
 * and then handles its own attribute and child list. Late-bound clients go through IReflect, which
 * hands each lookup and invocation to the runtime type, while IExpando refuses member changes.
 */
using System;
using System.Xml;
using System.Runtime.InteropServices.Expando;
using System.Globalization;
using System.Reflection;
using BELRAVEL.Exceptions;

namespace BELRAVEL.Data.Xml.Configuration.DataType
{
	using XmlElement = System.Xml.XmlElement;
	/// <summary>
	/// XML-backed data type description that mirrors Format in attributes, stamps and late-bound
	/// access.
	/// </summary>
	public class DataType  : UniqueXmlElement, IDataType, IExpando, IReflect
	{
		//
		// Public Static Variables
		//

		public static readonly string XmlElementName = "datatype";
		/// <summary>
		/// The name and modified attributes are written by this class; version is only ever read
		/// here.
		/// </summary>
		public static readonly string XmlAttributeName = "name";
		public static readonly string XmlAttributeModified = "modified";
		public static readonly string XmlAttributeVersion = "version";

		//
		// Constructors
		//

		internal DataType(XmlElement element) : base(element)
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
				// Clearing the element keeps a deep copy in the shared document.
				if( value == null && element != null )
				{
					// ImportNode with deep set to true returns a new node owned by the shared
					// document and not attached to any parent, so the attributes and children
					// survive the clearing.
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
				// A rename stamps the modified attribute.
				onModified();
			}
		}

		public DateTime Modified
		{
			get
			{
				string str = GetAttribute(XmlAttributeModified);

				// A missing stamp reads as the current time, which changes on every call.
				if( str == null || str == string.Empty ) str = DateTime.Now.ToString(CultureInfo.InvariantCulture);
				
				// Text that is not a date throws FormatException here; a stamp written by
				// onModified round-trips whatever the thread culture is.
				return DateTime.Parse(str,CultureInfo.InvariantCulture);
			}
		}

		public int Version
		{
			get
			{
				string str = GetAttribute(XmlAttributeVersion);

				// A missing version counts as 1; a non-numeric value throws.
				if( str == null || str == string.Empty ) return 1;

				// For example "3" gives 3; text like "abc" throws FormatException and a number
				// past the int range throws OverflowException.
				return Convert.ToInt32(str);
			}
		}

		//
		// Methods
		//

		public virtual void CopyTo(IDataType datatype)
		{
			if( datatype == null ) throw new ArgumentNullException("datatype");

			// Only the name is copied at this level; when the target is a DataType, its Name
			// setter also restamps it, so the copy's modified time is the moment of copying, not
			// the source's.
			datatype.Name = Name;
		}

		/// <summary>
		/// The base comparison only rejects null.
		/// </summary>
		public virtual bool CompareTo(IDataType datatype)
		{
			if( datatype == null ) throw new ArgumentNullException("datatype");

			// Composite returns false when this returns false, so true here just lets the subclass
			// decide.
			return true;
		}

		internal void SetElement(XmlElement element)
		{
			// Same rule as the Element setter; when both the argument and the current element are
			// null, the field stays null.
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
			// Invariant-culture stamp that matches the parse in Modified.
			SetAttribute(XmlAttributeModified,DateTime.Now.ToString(CultureInfo.InvariantCulture));
		}

		#region IExpando Members

		/// <summary>
		/// Run-time member addition is not supported; each call throws.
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
		/// Late-bound lookups answer from the actual runtime type.
		/// </summary>
		FieldInfo IReflect.GetField(string name, BindingFlags bindingAttr)
		{
			// GetType returns the runtime subclass, so through a DataType reference a lookup for
			// FirstOf still finds the Composite property.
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
			// The call runs on the supplied target, and the binding flags decide whether it is a
			// method call, property get or property set.
			return GetType().InvokeMember(name,invokeAttr,binder,target,args,modifiers,culture,namedParameters);
		}

		Type IReflect.UnderlyingSystemType
		{
			get 
			{ 
				// A runtime type's UnderlyingSystemType is that type itself.
				return GetType().UnderlyingSystemType;
			}
		}

		#endregion
	}
}
