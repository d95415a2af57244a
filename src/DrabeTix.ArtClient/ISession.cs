using DrabeTix.Art.Repository;
using DrabeTix.Data.Xml.Schema;
using DrabeTix.Modules.Art;
using DrabeTix.Runtime.Sitemap;

// Written from its callers (the views, the repository and the documents of the ART client): the
// interface of the client session (Session) and of the objects that carry one.
namespace DrabeTix.ArtClient
{
	/// <summary>
	/// A session of the ART client: the repository it is connected to and the sitemap it works for.
	/// </summary>
	public interface ISession
	{
		Sitemap Sitemap { get; }
		IDataAccessV3_2 DataAccess { get; }
		Settings Settings { get; }
		ArtTransformerSettings ArtTransformerSettings { get; }
		DataSchema Schema { get; set; }
		ArtRepository Repository { get; }
		bool Connected { get; }
	}

	/// <summary>
	/// An object that works in a session, such as the candidate source and the sample views.
	/// </summary>
	public interface ISupportSession
	{
		ISession Session { get; set; }
	}
}
