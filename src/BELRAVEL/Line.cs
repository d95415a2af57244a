using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices.Expando;
using BELRAVEL.COM;

namespace BELRAVEL
{
	using System.ComponentModel;

	///<summary>
	///<para>Represents a physical line.</para>
	///<para>
	///Example code:
	///</para>
	///<example>
	/// <code>
	///DocumentRootElement d = DocumentRootElement.FromFile("document.belravel");
	///Line l = (Line)d.Pages[0].Engine.Lines[0];
	///Console.WriteLine(l.Value);
	/// </code>
	///</example>
	///</summary>
	/// <seealso cref="ILine" />
	public class Line : IExpando, BELRAVEL.COM.ILine
	{
		#region IExpando Members
		/// <summary>
		/// Dynamic members are not supported; these throw so that the late-bound surface stays
		/// fixed to the declared type.
		/// </summary>
		FieldInfo IExpando.AddField(string name) { throw new Exceptions.NotImplementedException(); }
		MethodInfo IExpando.AddMethod(string name, System.Delegate method) { throw new Exceptions.NotImplementedException(); }
		PropertyInfo IExpando.AddProperty(string name) { throw new Exceptions.NotImplementedException(); }
		void IExpando.RemoveMember(MemberInfo m) { throw new Exceptions.NotImplementedException(); }
		#endregion
		
		#region IReflect Members
		/// <summary>
		/// Forwards reflection queries to the runtime type, so a subclass exposes its own extra
		/// public members too.
		/// </summary>
		FieldInfo System.Reflection.IReflect.GetField(string name, BindingFlags bindingAttr) { return GetType().GetField(name, bindingAttr); }
		FieldInfo[] System.Reflection.IReflect.GetFields(BindingFlags bindingAttr) { return GetType().GetFields(bindingAttr); }
		MemberInfo[] System.Reflection.IReflect.GetMember(string name, BindingFlags bindingAttr) { return GetType().GetMember(name, bindingAttr); }
		MemberInfo[] System.Reflection.IReflect.GetMembers(BindingFlags bindingAttr) { return GetType().GetMembers(bindingAttr); }
		MethodInfo System.Reflection.IReflect.GetMethod(string name, BindingFlags bindingAttr) { return GetType().GetMethod(name, bindingAttr); }
		MethodInfo System.Reflection.IReflect.GetMethod(string name, BindingFlags bindingAttr, System.Reflection.Binder binder, Type[] types, ParameterModifier[] modifiers) { return GetType().GetMethod(name, bindingAttr, binder, types, modifiers); }
		MethodInfo[] System.Reflection.IReflect.GetMethods(BindingFlags bindingAttr) { return GetType().GetMethods(bindingAttr); }
		PropertyInfo[] System.Reflection.IReflect.GetProperties(BindingFlags bindingAttr) { return GetType().GetProperties(bindingAttr); }
		PropertyInfo System.Reflection.IReflect.GetProperty(string name, BindingFlags bindingAttr, System.Reflection.Binder binder, Type returnType, Type[] types, ParameterModifier[] modifiers) { return GetType().GetProperty(name, bindingAttr, binder, returnType, types, modifiers); }
		PropertyInfo System.Reflection.IReflect.GetProperty(string name, BindingFlags bindingAttr) { return GetType().GetProperty(name, bindingAttr); }
		object System.Reflection.IReflect.InvokeMember(string name, BindingFlags invokeAttr, System.Reflection.Binder binder, object target, object[] args, ParameterModifier[] modifiers, System.Globalization.CultureInfo culture, string[] namedParameters) { return GetType().InvokeMember(name, invokeAttr, binder, target, args, modifiers, culture, namedParameters); }
		Type System.Reflection.IReflect.UnderlyingSystemType { get { return GetType().UnderlyingSystemType; } }
		#endregion

		#region Constructors
		/// <summary>
		/// Value, zone, complete zone, confidence and text line are not stored here but requested
		/// from the provider on every read.
		/// </summary>
		internal Line(ILineDataProvider provider)
		{
			this.provider = provider;
		} 
		#endregion

		#region Properties
		///<summary>
		///<para>Gets the <see cref="WordCollection"/> that represents all the words as automatically recognized in the page.</para>
		///</summary>
		///<value>A valid <see cref="WordCollection"/> instance.</value>
		/// <remarks>
		/// It is <see cref="Browsable"/> to false because the Design Environment does not support recursive structures.
		/// </remarks>
		[Browsable(false)]
		public WordCollection Words { get; } = new WordCollection();

		///<summary>
		///Gets value indicating the line as a System.String instance.
		///</summary>
		///<value>a valid System.String instance.</value>
		public string Value { get { return this.provider.GetValue(this); } }

		///<summary>
		///Gets a value indicating the Rectangle coordinates of the line relative to the page.
		///</summary>
		///<value>
		///a valid Rectangle object, which is used to discover the
		///location of the line in the page
		///</value>
		public System.Drawing.Rectangle Zone { get { return this.provider.GetZone(this); } }

		///<summary>
		///Gets a value indicating the minimal Rectangle coordinates of the line in the page.
		///</summary>
		///<value>The rectangle delimiting the characters with the highest and lowest character.</value>
		///<remarks>
		///Usually getting CompleteZone is faster than <see cref="Word.CompleteZone"/> because it doesn't have to reference onto words and characters and because it's precalculated in the BELRAVEL format.
		///</remarks>
		public System.Drawing.Rectangle CompleteZone { get { return this.provider.GetCompleteZone(this); } }

		///<summary>
		///Gets a value indicating the confidence value of the line.
		///</summary>
		///<value>a valid System.Int32.</value>
		public int Confidence { get { return this.provider.GetConfidence(this); } }
		#endregion

		#region Methods
		/// <summary>
		/// Delegates to the provider, so the result reflects whatever the provider holds at the
		/// time of the call.
		/// </summary>
		internal Data.Paragraphs.Text.Line GetTextLine()
		{
			return this.provider.GetTextLine(this);
		}

		/// <summary>
		/// Rectangle.Empty is treated as "no box yet" so it does not stretch a union toward the
		/// origin. Example: (10,10,5,5) with Empty gives (10,10,5,5), but a plain Union would give
		/// (0,0,15,15).
		/// </summary>
		internal static System.Drawing.Rectangle CombineBox(System.Drawing.Rectangle box1, System.Drawing.Rectangle box2)
		{
			// If the second one is empty, we return the first one
			if (box2.Equals(System.Drawing.Rectangle.Empty))
				return box1;

			// If the first one is empty, but the second one isn't,
			// we return the second one
			if (box1.Equals(System.Drawing.Rectangle.Empty))
				return box2;

			// Otherwise, we just have to call the Union method
			// for the Rectangle type
			return System.Drawing.Rectangle.Union(box1, box2);
		}
		#endregion

		#region ILine Members

		string ILine.Value { get { return Value; } }
		/// <summary>
		/// The COM rectangle is recreated from the provider zone on each access, so each read calls
		/// the provider again.
		/// </summary>
		Rectangle ILine.Zone { get { return new Rectangle(Zone); } }
		Rectangle ILine.CompleteZone { get { return new Rectangle(CompleteZone); } }
		int ILine.Confidence { get { return Confidence; } }
		/// <summary>
		/// Returns the same WordCollection instance as Words, so COM callers and .NET callers share
		/// one list.
		/// </summary>
		IWordCollection ILine.Words { get { return Words; } }
		#endregion

		private readonly ILineDataProvider provider;
	}
}
