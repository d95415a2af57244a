using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.DataDict
{
	/// <summary>
	/// Defines possible permission types.
	/// </summary>
	public enum PermissionType
	{
		/// <summary>
		/// Zero means the permission type has not been set.
		/// </summary>
		Unknown = 0,
		Right = 1,
		Policy = 2
	}

	/// <summary>
	/// Defines VersioningBehaviours for primitive descriptors.
	/// </summary>
	public enum VersioningBehaviour
	{
		/// <summary>
		/// Numbering starts at 1, so zero is not a valid behaviour.
		/// </summary>
		EntityProperty = 1,
		UnfreezableProperty = 2,
		FreezableProperty = 3
	}

	/// <summary>
	/// Represents an abstract Project meta data entity type property descriptor definition.
	/// A property descriptor contains a property type.
	/// </summary>
	public interface IPropertyDescriptor : IModelItem
	{
		/// <summary>
		/// A primitive or relation type.
		/// </summary>
		IPropertyType PropertyType {get;}

		/// <summary>
		/// Gets a value indicating whether this instance is inherited.
		/// </summary>
		/// <value><c>true</c> if this instance is inherited; otherwise, <c>false</c>.</value>
		bool Inherited{get;}
	}
}
