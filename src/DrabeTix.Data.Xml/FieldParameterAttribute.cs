using System;

namespace DrabeTix
{
	/// <summary>
	/// Describes a field class of the data model for the schema designers: its schema type name,
	/// whether it holds child fields, whether it is offered to the user and under which parent
	/// type it may stand.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public class FieldParameterAttribute : Attribute
	{
		public string XmlName { get; set; }

		public bool IsComplexType { get; set; }

		public bool Hidden { get; set; }

		public string ParentType { get; set; }
	}
}
