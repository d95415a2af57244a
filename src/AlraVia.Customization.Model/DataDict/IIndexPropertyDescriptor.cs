using AlraVia.Cafe.Model;
using AlraVia.Customization.Model.Project;

namespace AlraVia.Customization.Model.DataDict
{
	/// <summary>
	/// Defines SortOrder values.
	/// </summary>
	public enum IndexPropertyDescriptorSortOrder
	{
		/// <summary>
		/// Numbering starts at 1, so zero is not a valid sort order.
		/// </summary>
		Ascending = 1,
		Descending
	}

	/// <summary>
	/// Represents an index property. An index property contains a primitive type, an indication of whether
	/// the property is case insensitive searchable and a sort order.
	/// </summary>
	public interface IIndexPropertyDescriptor : IModelItem
	{
		/// <summary>
		/// Fixed when the descriptor is created by CreateIndexPropertyDescriptor.
		/// </summary>
		IPrimitiveType PrimitiveType { get; }

		bool IsCaseInsensitiveSearchable { get; set; }

		IndexPropertyDescriptorSortOrder SortOrder { get; set; }
	}
}
