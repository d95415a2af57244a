using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.DataDict
{
	/// <summary>
	/// Represents a named connection parameter of an external repository.
	/// </summary>
	public interface IExternalConnectionParameter : IModelItem
	{
		/// <summary>
		/// Name and value pair passed on to the connection of an external repository.
		/// </summary>
		string Name { get; set; }

		string Value { get; set; }
	}
}
