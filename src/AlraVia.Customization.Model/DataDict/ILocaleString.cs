using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.DataDict
{
	/// <summary>
	/// Represents a Project locale string.
	/// </summary>
	public interface ILocaleString : IModelItem
	{
		/// <summary>
		/// Language code that the text belongs to.
		/// </summary>
		string Language { get; set; }
		string Text { get; set; }
	}

}
