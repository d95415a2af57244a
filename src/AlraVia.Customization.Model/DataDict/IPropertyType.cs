using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.DataDict
{
	/// <summary>
	/// Represents a property type of the data dictionary: a primitive type or a relation type.
	/// </summary>
	public interface IPropertyType : IType
	{
		bool IsMultivalue { get; set; }
	}
}
