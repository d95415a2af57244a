using System.Collections.Generic;
namespace BELRAVEL.Data.Xml.Configuration
{
	/// <summary>
	/// Describes a repository of stored configurations
	/// </summary>
	/// <seealso cref="BELRAVEL.Data.Xml.Configuration.ConfigurationRepository"/>
	public interface IConfigurationRepository
	{
		/// <summary>
		/// Returns the name of the application the configurations belong to
		/// </summary>
		string ApplicationName
		{
			// Assigning the name creates the application's save folder.
			get;
			set;
		}

		/// <summary>
		/// Returns a configuration by id
		/// </summary>
		/// <param name="id">id of configuration</param>
		/// <returns>a configuration</returns>
		IConfiguration GetConfiguration(string id);

		/// <summary>
		/// Gets the file name for the configuration
		/// </summary>
		/// <param name="id">id of configuration</param>
		string GetConfigurationFileName(string id);

		/// <summary>
		/// Get's the list of configurations
		/// </summary>
		List<IConfiguration> GetConfigurations();

		/// <summary>
		/// Assigns a configuration to an id
		/// </summary>
		/// <param name="id">id of configuration</param>
		/// <param name="config">configuration</param>
		void SetConfiguration(string id, IConfiguration config);

		/// <summary>
		/// Return the repository ids
		/// </summary>
		string GetReposId(IConfiguration configuration);
	}
}
