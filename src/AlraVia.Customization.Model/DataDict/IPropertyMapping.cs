using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.DataDict
{
  /// <summary>
  /// Represents Project property mapping of a relation type.
  /// </summary>
  public interface IPropertyMapping : IModelItem
  {
    /// <summary>
    /// The relation type that owns this mapping.
    /// </summary>
    IRelationType RelationType { get; }

    /// <summary>
    /// Source and target properties are matched to join source and target entities.
    /// </summary>
    IPrimitiveType SourcePropertyType { get; set; }

    IPrimitiveType TargetPropertyType { get; set; }

    bool IsCaseInsensitiveSearchable { get; set;}
  }
}
