using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.DataDict
{
	/// <summary>
	/// Represents a property descriptor of an entity type whose property type is a relation type.
	/// </summary>
	public interface IRelationDescriptor : IPropertyDescriptor
	{
		IRelationType RelationType { get; }
	}
}
