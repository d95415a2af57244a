/*
 * Declares an engine interface exposing settings, repository administration and data access
 * objects.
 */
namespace DrabeTix.Art.Repository
{
	public interface IEngineV3
	{
		Settings Settings { set; get; }
		IRepositoryAdministration GetRepositoryAdministration();
		IDataAccessV3_3 GetDataAccess();
	}
}
