using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.DataDict
{
  /// <summary>
  /// Defines RelationshipTypeQuality values.
  /// </summary>
  public enum RelationQuality
  {
    /// <summary>
    /// One to one mapping.
    /// </summary>
    OneToOne = 1,
    /// <summary>
    /// One to many mapping.
    /// </summary>
    OneToMany,
    /// <summary>
    /// many to one mapping.
    /// </summary>
    ManyToOne,
    /// <summary>
    /// many to many mapping.
    /// </summary>
    ManyToMany
  };

	/// <summary>
	/// Represents a Project relation type definition. A relation type definition contains
	/// a name, a source entity type, a target entity type, and a collection of property mappings.
	/// The source entity type and the target entity type must belong to the same data dictionary
	/// as the relation type does.
	/// </summary>
	public interface IRelationType : IPropertyType
	{
		/// <summary>
		/// Must belong to the same data dictionary as this relation type.
		/// </summary>
		IEntityType SourceEntityType { get; set; }

		IEntityType TargetEntityType { get; set; }

		IModelItemCollection<IPropertyMapping> PropertyMappings { get; }

		IPropertyMapping CreatePropertyMapping();

		/// <summary>
		/// Tests whether the mapping is one of PropertyMappings.
		/// </summary>
		bool ContainsPropertyMapping(IPropertyMapping propertyMapping);

		/// <summary>
		/// True when each source entity relates to at most one target entity.
		/// </summary>
		bool IsUnivalent { get; set; }

		/// <summary>
		/// Display text for IsUnivalent.
		/// </summary>
		string DisplayIsUnivalent { get; }

	}
}
