using System;
using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.DataDict
{
  /// <summary>
  /// Defines possible index types.
  /// </summary>
  public enum IndexType
  {
    /// <summary>
    /// Numbering starts at 1, so zero is not a valid index type.
    /// </summary>
    PrimaryKey = 1,
    Key,
    Index,
  };

	/// <summary>
	/// Represents Project index definitions. An index definition contains
	/// an index type and a collection of index property descriptors.
	/// </summary>
	public interface IIndexDefinition : IModelItem
	{
		IndexType IndexType { get; set; }

		IModelItemCollection<IIndexPropertyDescriptor> IndexPropertyDescriptors { get; }

		/// <summary>
		/// The flag is copied to the new index property descriptor.
		/// </summary>
		IIndexPropertyDescriptor CreateIndexPropertyDescriptor(IPrimitiveType primitiveType, bool isCaseInsensitiveSearchable);

        /// <summary>
        /// Gets a value indicating whether this instance is inherited.
        /// </summary>
        /// <value><c>true</c> if this instance is inherited; otherwise, <c>false</c>.</value>
        bool Inherited { get; }
	}
}
