using System;
using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.DataDict
{
	/// <summary>
	/// Represents a Project primitive type definition. Primitive types have a name, a data type
	/// and an indication of being able to be mulitvalued. They belong to a data dictionary.
	/// </summary>
	public interface IPrimitiveType : IPropertyType
	{
		/// <summary>
		/// Precision and Scale matter only for numeric data types.
		/// </summary>
		long Precision { get; set; }

        long Scale { get; set; }

		DataType DataType { get; set; }

		string Unit { get; set; }

		bool IsCaseInsensitiveSearchable { get; set; }

		bool IsMultivalue { get; set; }

		bool IsPrimaryKey { get; set; }

		/// <summary>
		/// The runtime type that corresponds to DataType.
		/// </summary>
		Type Type { get; }


	}
}
