using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices.Expando;
using BELRAVEL.COM;
using BELRAVEL.Exceptions;

namespace BELRAVEL
{
	using System.ComponentModel;

	/// <summary>
	/// <para>
	/// Represents a word.
	/// </para>
	/// </summary>
	/// <remarks>
	/// As soon the recognizer engine has a characer based output, a Word will be a collection of <see cref="Character"/> instances that correspond with a part of the recognition result (a word).
	/// </remarks>
	public class Word : IExpando, BELRAVEL.COM.IWord
	{
		#region IExpando Members
		/// <summary>
		/// Adding or removing members at run time is refused; only the declared members are visible
		/// to late-bound callers.
		/// </summary>
		FieldInfo IExpando.AddField(string name) { throw new Exceptions.NotImplementedException(); }
		MethodInfo IExpando.AddMethod(string name, System.Delegate method) { throw new Exceptions.NotImplementedException(); }
		PropertyInfo IExpando.AddProperty(string name) { throw new Exceptions.NotImplementedException(); }
		void IExpando.RemoveMember(MemberInfo m) { throw new Exceptions.NotImplementedException(); } 
		#endregion
		
		#region IReflect Members
		/// <summary>
		/// Reflection is answered from the runtime type, so script clients can reach every public
		/// member by name.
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
		/// Zone and complete zone are taken as given; nothing checks that one lies within the other
		/// or that confidence is in range.
		/// </summary>
		internal Word(string value, System.Drawing.Rectangle zone, System.Drawing.Rectangle completezone, int confidence)
		{
			this.Value = value;
			this.zone = zone;
			this.CompleteZone = completezone;
			this.Confidence = confidence;
		} 
		#endregion

		#region Fields
		private System.Drawing.Rectangle zone;
		#endregion

		#region Properties
		///<summary>
		///Gets the value of the Word as a System.String.
		///</summary>
		///<value>a valid System.String``instance with the recognition result of this instance.</value>
		public string Value { get; }

		///<summary>
		///Gets the zone of the Word, relative to the page, of this word.
		///</summary>
		///<value>
		///an instance of the class ``Rectangle with the coordinates that
		///correspond to a delimitation rectangle of this word relative to the
		///page this was recognized from.
		///</value>
		public System.Drawing.Rectangle Zone { get { return this.zone; } }

		/// <summary>
		/// Gets the CompleteZone of the text.
		/// </summary>
		/// <value>the zone of the text</value>
		public System.Drawing.Rectangle CompleteZone { get; }

		/// <summary>
		/// Created empty with the word and never replaced, so Characters is never null, only empty
		/// when the recognizer gave no character output.
		/// </summary>
		private CharacterCollection characters = new CharacterCollection();

		/// <summary>
		/// <para>
		/// Represents the collection of all <see cref="Character" /> instances in this instance.
		/// </para>
		/// <para>
		/// If the recognizer hasn't given a character-based output for this word, ``characters will be empty and contain no items. If the recognizer has provided a character-based output for this word, ``characters will be a valid instance of the class <see cref="CharacterCollection" />.
		/// </para>
		/// </summary>
		/// <value>a valid instance of the class <see cref="CharacterCollection" /> that may be filled or not depending on the availability of character information for this instance.</value>
		/// <remarks>
		/// It is <see cref="Browsable"/> to false because the Design Environment does not support recursive structures.
		/// </remarks>
		[Browsable(false)]
		public CharacterCollection Characters { get { return this.characters; } }

		///<summary>
		///Gets a value indicating the confidence of the recognizer in the recognition done for this word.
		///</summary>
		///<value>
		///a <para>valid System.Int32</para>
		///<list type="bullet">
		///	<item>From 0 to 85 the results are considered meaningless.</item>
		///	<item>From 85 to 92 the character isn't condifent about the recognition.</item>
		///	<item>From 92 to 95 the recognition can be trusted, even if not 100% sure.</item>
		///	<item>Anything above 95 is completely safe.</item>
		///</list>
		///</value>
		public int Confidence { get; }
		#endregion

		#region IWord Members

		string IWord.Value { get { return Value; } }
		/// <summary>
		/// The COM zone is a fresh copy each time it is read; editing it does not change this word.
		/// </summary>
		Rectangle IWord.Zone { get { return new Rectangle(Zone); } }
		Rectangle IWord.CompleteZone { get { return new Rectangle(CompleteZone); } }
		int IWord.Confidence { get { return Confidence; } }
		/// <summary>
		/// Hands COM the same CharacterCollection instance that .NET callers see through
		/// Characters.
		/// </summary>
		ICharacterCollection IWord.Characters { get { return Characters; } }
		#endregion
	}
}
