using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Expando;
using BELRAVEL.COM;
using BELRAVEL.Exceptions;

namespace BELRAVEL
{
	///<summary>
	///<para>Represents a Field inside a Result, extracted using an Index.</para>
	///<para>
	///Example code and output (suppose result contains a valid <see cref="Result" /> instance):
	///</para>
	///<para>
	///Code for obtaining information with ``[For Each :
	///</para>
	///<example><code>
	///For Each Field As BELRAVEL.IndexFieldResult In Result.IndexFields
	///
	///  ' obtain information about the word
	///  Dim w As BELRAVEL.Word = Field.Value
	///  Console.Write ("Name: " + Field.Name)
	///  Console.Write ("Confidence: " + w.Confidence)
	///  Console.Write ("Zone: " + CStr(w.Zone.X) + ", " + CStr(w.Zone.Y))
	///  Console.Write ("Value: " + w.Value)
	///Next
	///
	///' alternative code for obtaining information with Item ([])
	///Dim i As Integer
	///For i = 0 To Result.IndexFields.Count - 1
	///  Dim w As BELRAVEL.Word = Result.IndexFields (i).Value
	///
	///  ' obtain information about the word
	///  Console.Write ("Name: " + Result.IndexFields (i).Name)
	///  Console.Write ("Confidence: " + w.Confidence)
	///  Console.Write ("Zone: " + CStr(w.Zone.X) + ", " + CStr(w.Zone.Y))
	///  Console.Write ("Value: " + w.Value)
	///Next
	///</code></example>
	///</summary>
	public class IndexFieldResult : IExpando, BELRAVEL.COM.IIndexFieldResult
	{
		#region IExpando Members
		/// <summary>
		/// Run-time member addition and removal are not supported on index field results.
		/// </summary>
		FieldInfo IExpando.AddField(string name) { throw new Exceptions.NotImplementedException(); }
		MethodInfo IExpando.AddMethod(string name, System.Delegate method) { throw new Exceptions.NotImplementedException(); }
		PropertyInfo IExpando.AddProperty(string name) { throw new Exceptions.NotImplementedException(); }
		void IExpando.RemoveMember(MemberInfo m) { throw new Exceptions.NotImplementedException(); } 
		#endregion
		
		#region IReflect Members
		/// <summary>
		/// Reflection is forwarded to the runtime type so late-bound callers can bind to Name,
		/// Value and Alternatives.
		/// </summary>
		FieldInfo System.Reflection.IReflect.GetField(string name, BindingFlags bindingAttr) { return GetType().GetField(name, bindingAttr); }
		FieldInfo[] System.Reflection.IReflect.GetFields(BindingFlags bindingAttr) { return GetType().GetFields(bindingAttr); }
		MemberInfo[] System.Reflection.IReflect.GetMember(string name, BindingFlags bindingAttr) { return GetType().GetMember(name, bindingAttr); }
		MemberInfo[] System.Reflection.IReflect.GetMembers(BindingFlags bindingAttr) { return GetType().GetMembers(bindingAttr); }
		MethodInfo System.Reflection.IReflect.GetMethod(string name, BindingFlags bindingAttr) { return GetType().GetMethod(name, bindingAttr); }
		MethodInfo System.Reflection.IReflect.GetMethod(string name, BindingFlags bindingAttr, Binder binder, Type[] types, ParameterModifier[] modifiers) { return GetType().GetMethod(name, bindingAttr, binder, types, modifiers); }
		MethodInfo[] System.Reflection.IReflect.GetMethods(BindingFlags bindingAttr) { return GetType().GetMethods(bindingAttr); }
		PropertyInfo[] System.Reflection.IReflect.GetProperties(BindingFlags bindingAttr) { return GetType().GetProperties(bindingAttr); }
		PropertyInfo System.Reflection.IReflect.GetProperty(string name, BindingFlags bindingAttr, Binder binder, Type returnType, Type[] types, ParameterModifier[] modifiers) { return GetType().GetProperty(name, bindingAttr, binder, returnType, types, modifiers); }
		PropertyInfo System.Reflection.IReflect.GetProperty(string name, BindingFlags bindingAttr) { return GetType().GetProperty(name, bindingAttr); }
		object System.Reflection.IReflect.InvokeMember(string name, BindingFlags invokeAttr, Binder binder, object target, object[] args, ParameterModifier[] modifiers, System.Globalization.CultureInfo culture, string[] namedParameters) { return GetType().InvokeMember(name, invokeAttr, binder, target, args, modifiers, culture, namedParameters); }
		Type System.Reflection.IReflect.UnderlyingSystemType { get { return GetType().UnderlyingSystemType; } }
		#endregion

		#region Constructors
		/// <summary>
		/// Creates a new field result with the given field name.
		/// </summary>
		/// <param name="name">the name of the field</param>
		public IndexFieldResult(string name)
		{
			// The name is stored as given; lookup by name in the collection compares it exactly
			// and case-sensitively.
			this.Name = name;
		} 
		#endregion

		#region Properties
		///<summary>
		///Gets the name of the field this object represents.
		///</summary>
		///<value>The name of the field this object represents as a valid System.String instance.</value>
		public string Name { get; }
		
		///<summary>
		///Gets the <see cref="Word" /> that represents the field being represented by this instance.
		///</summary>
		///<value>A valid instance of the class <see cref="Word" /> which corresponds to the value of the field represented by this <see cref="IndexFieldResult" />.</value>
		public Word Value { get; internal set; }

		/// <summary>
		/// Constains the alternative Words
		/// </summary>
		public WordCollection Alternatives { get; } = new WordCollection();
		#endregion

		#region IIndexFieldResult Members
		string IIndexFieldResult.Name { get { return Name; } }
		/// <summary>
		/// Value stays null until set internally, and COM callers then receive null as well.
		/// </summary>
		IWord IIndexFieldResult.Value { get { return Value; } }
		/// <summary>
		/// Alternatives starts empty and is the same instance every time it is read.
		/// </summary>
		IWordCollection IIndexFieldResult.Alternatives { get { return Alternatives; } }
		#endregion
	}
}
