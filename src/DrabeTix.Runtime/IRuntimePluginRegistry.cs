using System.Collections;


namespace DrabeTix.Runtime
{
	/// <summary>
	/// 
	/// </summary>
	public interface IRuntimePluginRegistry
	{
		/// <summary>
		/// 
		/// </summary>
		/// <param name="plugin"></param>
		/// <param name="extension"></param>
		/// <returns></returns>
		ArrayList GetManifestsFor(string plugin, string extension);

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		ArrayList GetAllManifests();

		/// <summary>
		/// 
		/// </summary>
		/// <param name="plugin"></param>
		/// <returns></returns>
		IRuntimeManifest GetManifest(string plugin);
	}
}
