using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.DataDict
{
	/// <summary>
	/// Represents a Project type definition.Types can have a
	/// name and a display identifier.
	/// </summary>
	public interface IType : IEntity
	{
		/// <summary>
		/// The source text from which the type was defined; read-only.
		/// </summary>
		string SourceText { get; }

		string ShortDisplayName { get; set; }

		string LongDisplayName { get; set; }

		string Description { get; set; }

		/// <summary>
		/// Localized form of ShortDisplayName; the other Ex members follow the same pattern.
		/// </summary>
		LocalizedString ShortDisplayNameEx { get; set; }

		LocalizedString LongDisplayNameEx { get; set; }

		LocalizedString DescriptionEx { get; set; }
	}
}
