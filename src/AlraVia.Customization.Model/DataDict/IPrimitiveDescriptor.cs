using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.DataDict
{
	/// <summary>
	/// Represents a Project meta data entity property descriptor definition.
	/// A property descriptor contains a primitive type, optionally a default value
	/// and an indication of whether it is mandatory.
	/// </summary>
	public interface IPrimitiveDescriptor : IPropertyDescriptor
	{
		/// <summary>
		/// Must fit the data type of the descriptor's primitive type.
		/// </summary>
		object DefaultValue { get; set; }

		bool IsMandatory { get; set; }

		/// <summary>
		/// Decides whether the value is held per entity or per version, and whether it can be
		/// frozen.
		/// </summary>
		VersioningBehaviour VersioningBehaviour { get; set; }

		/// <summary>
		/// Gets or sets the accessibility of the property descriptor.
		/// </summary>
		Accessibility Accessibility { get; set; }
	}
}
