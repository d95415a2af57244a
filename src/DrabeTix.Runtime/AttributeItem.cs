using System;
using System.Reflection;

namespace DrabeTix.Runtime
{
	/// <summary>A type found on disk with one of its custom attributes, as the attribute scans return it.</summary>
	public class AttributeItem
	{
		public AttributeItem(Type type, CustomAttributeData customAttributeData, Type attributeType)
		{
			Type = type;
			CustomAttributeData = customAttributeData;
			AttributeType = attributeType;
		}

		public Type Type { get; set; }

		public CustomAttributeData CustomAttributeData { get; set; }

		public Type AttributeType { get; set; }
	}
}
