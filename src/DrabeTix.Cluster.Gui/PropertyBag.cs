using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace DrabeTix.Cluster
{
	/// <summary>
	/// One property that a PropertyBag shows: its name, its type and the attributes the property
	/// grid reads (display name, description, category, editor, read-only).
	/// </summary>
	public class PropertySpec
	{
		private string name;
		private Type type;
		private Attribute[] attributes;

		public PropertySpec(string name, Type type, Attribute[] attributes)
		{
			this.name = name;
			this.type = type;
			this.attributes = attributes;
		}

		public string Name { get { return name; } }
		public Type Type { get { return type; } }
		public Attribute[] Attributes { get { return attributes; } }
	}

	public class PropertySpecCollection : List<PropertySpec>
	{
	}

	/// <summary>
	/// Carries the property being read or written and its value.
	/// </summary>
	public class PropertySpecEventArgs : EventArgs
	{
		private PropertySpec property;
		private object value;

		public PropertySpecEventArgs(PropertySpec property, object value)
		{
			this.property = property;
			this.value = value;
		}

		public PropertySpec Property { get { return property; } }
		public object Value { get { return value; } set { this.value = value; } }
	}

	/// <summary>
	/// An object for the property grid whose properties are the specs in Properties; their values
	/// are read and written through the GetValue and SetValue events.
	/// </summary>
	public class PropertyBag : ICustomTypeDescriptor
	{
		private PropertySpecCollection properties = new PropertySpecCollection();
		private object container;

		public event PropertySpecEventHandler GetValue;
		public event PropertySpecEventHandler SetValue;

		public PropertyBag()
		{
		}

		public PropertyBag(object container)
		{
			this.container = container;
		}

		/// <summary>
		/// The object whose settings the bag shows.
		/// </summary>
		public object Container
		{
			get { return container; }
			set { container = value; }
		}

		public PropertySpecCollection Properties
		{
			get { return properties; }
		}

		protected virtual void OnGetValue(PropertySpecEventArgs e)
		{
			if (GetValue != null)
				GetValue(this, e);
		}

		protected virtual void OnSetValue(PropertySpecEventArgs e)
		{
			if (SetValue != null)
				SetValue(this, e);
		}

		private class PropertySpecDescriptor : PropertyDescriptor
		{
			private PropertyBag bag;
			private PropertySpec spec;

			public PropertySpecDescriptor(PropertyBag bag, PropertySpec spec)
				: base(spec.Name, spec.Attributes)
			{
				this.bag = bag;
				this.spec = spec;
			}

			public override string DisplayName
			{
				get
				{
					DisplayNameAttribute displayName = (DisplayNameAttribute)Attributes[typeof(DisplayNameAttribute)];
					return displayName != null ? displayName.DisplayName : base.DisplayName;
				}
			}

			public override Type ComponentType { get { return bag.GetType(); } }
			public override bool IsReadOnly { get { return Attributes.Matches(ReadOnlyAttribute.Yes); } }
			public override Type PropertyType { get { return spec.Type; } }
			public override bool CanResetValue(object component) { return false; }
			public override void ResetValue(object component) { }
			public override bool ShouldSerializeValue(object component) { return false; }

			public override object GetValue(object component)
			{
				PropertySpecEventArgs e = new PropertySpecEventArgs(spec, null);
				bag.OnGetValue(e);
				return e.Value;
			}

			public override void SetValue(object component, object value)
			{
				bag.OnSetValue(new PropertySpecEventArgs(spec, value));
			}
		}

		#region ICustomTypeDescriptor
		AttributeCollection ICustomTypeDescriptor.GetAttributes() { return TypeDescriptor.GetAttributes(this, true); }
		string ICustomTypeDescriptor.GetClassName() { return TypeDescriptor.GetClassName(this, true); }
		string ICustomTypeDescriptor.GetComponentName() { return TypeDescriptor.GetComponentName(this, true); }
		TypeConverter ICustomTypeDescriptor.GetConverter() { return TypeDescriptor.GetConverter(this, true); }
		EventDescriptor ICustomTypeDescriptor.GetDefaultEvent() { return TypeDescriptor.GetDefaultEvent(this, true); }
		PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty() { return null; }
		object ICustomTypeDescriptor.GetEditor(Type editorBaseType) { return TypeDescriptor.GetEditor(this, editorBaseType, true); }
		EventDescriptorCollection ICustomTypeDescriptor.GetEvents() { return TypeDescriptor.GetEvents(this, true); }
		EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes) { return TypeDescriptor.GetEvents(this, attributes, true); }
		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties() { return ((ICustomTypeDescriptor)this).GetProperties(new Attribute[0]); }
		object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd) { return this; }

		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
		{
			List<PropertyDescriptor> descriptors = new List<PropertyDescriptor>();
			foreach (PropertySpec spec in properties)
				descriptors.Add(new PropertySpecDescriptor(this, spec));
			return new PropertyDescriptorCollection(descriptors.ToArray());
		}
		#endregion
	}
}
