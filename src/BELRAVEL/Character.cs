using System;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices.Expando;
using BELRAVEL.COM;
using BELRAVEL.Exceptions;

namespace BELRAVEL
{
	///<summary>
	///<para>
	///Represents a character.
	///</para>
	///<para>
	///Example code:
	///</para>
	///<example>
	///	<code>
	///		Character c = l.Words[0].Characters[0];
	///		Console.WriteLine(c.Value);
	///	</code>
	///</example>
	///</summary>
	public class Character : ICharacter, IExpando
	{
		#region IExpando Members
		/// <summary>
		/// Members cannot be added or removed at run time; IExpando is implemented only alongside
		/// IReflect for late-bound callers.
		/// </summary>
		FieldInfo IExpando.AddField(string name) { throw new Exceptions.NotImplementedException(); }
		MethodInfo IExpando.AddMethod(string name, System.Delegate method) { throw new Exceptions.NotImplementedException(); }
		PropertyInfo IExpando.AddProperty(string name) { throw new Exceptions.NotImplementedException(); }
		void IExpando.RemoveMember(MemberInfo m) { throw new Exceptions.NotImplementedException(); } 
		#endregion
		
		#region IReflect Members
		/// <summary>
		/// Each IReflect member forwards to GetType(), so late-bound clients see the real public
		/// members of the class and nothing more.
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
		object System.Reflection.IReflect.InvokeMember(string name, BindingFlags invokeAttr, Binder binder, object target, object[] args, ParameterModifier[] modifiers, CultureInfo culture, string[] namedParameters) { return GetType().InvokeMember(name, invokeAttr, binder, target, args, modifiers, culture, namedParameters); }
		Type System.Reflection.IReflect.UnderlyingSystemType { get { return GetType().UnderlyingSystemType; } }
		#endregion

		#region Constructors
		/// <summary>
		/// The confidence is stored without a range check; the documented bands run from 0 to above
		/// 95.
		/// </summary>
		internal Character(string value, System.Drawing.Rectangle zone, int conficence)
		{
			// Value may be empty or null when the recognizer was not confident enough to name the
			// character.
			this.Value = value;
			this.Confidence = conficence;
			this.zone = zone;
		} 
		#endregion

		#region Properties
	
		///<summary>
		///Gets a value indicating the value of the character.
		///</summary>
		///<value>
		///A valid System.String instance containing the text for the character;
		///sadly, sometimes the recognizer isn't condifent enough to actually recognize
		///a character, thus no value is given for the character.
		///</value>
		public string Value { get; }

		///<summary>
		///Gets the zone of the image where the character is located.
		///</summary>
		///<value>
		///An instance of the class System.Drawing.Rectangle containing
		///the coordinates (relative to the page) of where the character is located.
		///</value>
		public System.Drawing.Rectangle Zone
		{
			get { return zone; }
		}

		///<summary>
		///Gets the confidence of the recognizer in the accurancy of its choice.
		///</summary>
		///<value>
		///This value represents how likely the recognizer is to have made a mistake.
		///<list type="bullet">
		///	<item>From 0 to 85 the results are considered meaningless.</item>
		///	<item>From 85 to 92 the character isn't condifent about the recognition.</item>
		///	<item>From 92 to 95 the recognition can be trusted, even if not 100% sure.</item>
		///	<item>Anything above 95 is completely safe.</item>
		///</list>
		///</value>
		public int Confidence { get; }
		#endregion

		#region ICharacter Members

		string ICharacter.Value { get { return Value; } }
		/// <summary>
		/// The COM Rectangle is built new from the System.Drawing zone on each read, so changes to
		/// it do not reach this character.
		/// </summary>
		Rectangle ICharacter.Zone { get { return new Rectangle(Zone); } }
		int ICharacter.Confidence { get { return Confidence; } } 
		#endregion

		#region Private
		private System.Drawing.Rectangle zone;

		#endregion
	}
}
