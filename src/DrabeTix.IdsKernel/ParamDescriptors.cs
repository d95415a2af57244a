/*
 * Adapts kernel parameters (IParam) to System.ComponentModel property descriptors, so a property
 * grid or other TypeDescriptor consumer can show and edit them. ParamDescriptor treats each value
 * as text, reading Display and writing by parsing a string. The typed subclasses report bool, int,
 * double or Rectangle and read the typed Value, but still write through the inherited string
 * parse.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace DrabeTix.IdsKernel
{
	[PermissionSet(SecurityAction.Assert, Name="FullTrust")]
	partial class ParamDescriptor : PropertyDescriptor
	{
		/// <summary>
		/// The wrapped parameter. Every member reads through it, so it must be set before any of
		/// them is used.
		/// </summary>
		protected IParam m_innerParam;

		public override AttributeCollection Attributes
		{
			get
			{
				Attribute[] attribs = new Attribute[1];
				// Each parameter is grouped under its parent node's name as the category.
				attribs[0] = new CategoryAttribute(m_innerParam.Parent.Name);
				return new AttributeCollection(attribs);
			}
		}
		public override Type ComponentType { get { return m_innerParam.Parent.GetType(); } }
		public override bool IsReadOnly { [return: MarshalAs(UnmanagedType.U1)]get { return m_innerParam.Readonly; } }
		public override Type PropertyType { get { return typeof(string); } }
		public override string DisplayName { get { return m_innerParam.Name; } }
		public override string Description { get { return ""; } }
		public override System.ComponentModel.TypeConverter Converter { get { return base.Converter; } }
		/// <summary>
		/// Reset and serialization are off: CanResetValue and ShouldSerializeValue return false,
		/// and ResetValue does nothing.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]public override bool CanResetValue(object component) { return false; }
		public override void ResetValue(object component) { }
		public override object GetValue(object component) { return m_innerParam.Display; }
		/// <summary>
		/// Converts any value with ToString and hands it to parse with true as the second argument.
		/// For example, editing a BoolParamDescriptor passes "True". A null value throws at
		/// ToString.
		/// </summary>
		public override void SetValue(object component, object value) { m_innerParam.parse(value.ToString(), true); }
		[return: MarshalAs(UnmanagedType.U1)]public override bool ShouldSerializeValue(object component) { return false; }
	}
	
	[PermissionSet(SecurityAction.Assert, Name="FullTrust")]
	class BoolParamDescriptor : ParamDescriptor
	{
		public BoolParamDescriptor(IParam pParam, Attribute[] attributes) : base(pParam, attributes)
		{
		}

		public override Type PropertyType { get { return typeof(bool); } }
		/// <summary>
		/// Only reading is typed. Writing uses the base string path.
		/// </summary>
		public override object GetValue(object component) { return (m_innerParam as IBool).Value; }
	}

	[PermissionSet(SecurityAction.Assert, Name="FullTrust")]
	class IntParamDescriptor : ParamDescriptor
	{
		public IntParamDescriptor(IParam pParam, Attribute[] attributes) : base(pParam, attributes)
		{
		}

		public override Type PropertyType { get { return typeof(int); } }
		public override object GetValue(object component) { return (m_innerParam as IInt).Value; }
	}

	[PermissionSet(SecurityAction.Assert, Name="FullTrust")]
	class FloatParamDescriptor : ParamDescriptor
	{
		public FloatParamDescriptor(IParam pParam, Attribute[] attributes) : base(pParam, attributes)
		{
		}

		public override Type PropertyType { get { return typeof(double); } }
		public override object GetValue(object component) { return (m_innerParam as IFloat).Value; }
	}

	[PermissionSet(SecurityAction.Assert, Name="FullTrust")]
	class BoxParamDescriptor : ParamDescriptor
	{
		public BoxParamDescriptor(IParam pParam, Attribute[] attributes) : base(pParam, attributes)
		{
		}

		public override Type PropertyType { get { return typeof(System.Drawing.Rectangle); } }
		public override object GetValue(object component) { return (m_innerParam as IBox).Value; }
	}
}
