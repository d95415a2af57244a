/*
 * Hands out repository administration and data-access objects built from one mutable Settings
 * object held per engine. Before handing the settings on, ConvertSettings may rewrite them in
 * place: a missing database name is derived from the mode and the repository name, and the
 * repository name is then cleared.
 */
using System.Runtime.InteropServices;
using DrabeTix.Art.Repository.InterfaceImplementation;


namespace DrabeTix.Art.Repository {
	/// <summary>
	/// Engine-Class for Defaults, RepositoryAdministration and DataAccess
	/// </summary>
	[ComVisibleAttribute(false)]
	public class EngineV3 : IEngineV3 {
		private Settings settings = new Settings();


		#region IEngine Members
		/// <summary>
		/// Exemplarweise Standardeinstellungen
		/// </summary>
		public Settings Settings {
			get {
				return settings;
			}
			set {
				if (value == null)
					throw new System.ArgumentNullException("value");

				settings = value;
			}
		}


		/// <summary>
		/// Repository-Administrationsinterface holen
		/// </summary>
		/// <returns>Repository-Administrationsinterface</returns>
		public IRepositoryAdministration GetRepositoryAdministration() {
			RepositoryAdministration ret = ConvertSettings(settings);

			if (ret != null)
				return ret;

			return new RepositoryAdministration(settings);
		}


		/// <summary>
		/// Returns null and changes nothing if DatabaseName is already set or RepositoryName is
		/// null. Otherwise, for mode ART and repository Main, it sets DatabaseName to ART$Main and
		/// RepositoryName to empty, so a second call finds DatabaseName set and does nothing.
		/// </summary>
		private RepositoryAdministration ConvertSettings(Settings settings) {
			if (settings.DatabaseName != null)
				return null;
			if (settings.RepositoryName == null)
				return null;

			settings.DatabaseName = string.Format("{0}${1}", settings.RepositoryMode.ToString(), settings.RepositoryName);
			settings.RepositoryName = "";

			return new RepositoryAdministration(settings);
		}


		/// <summary>
		/// Dataaccess-Interface holen
		/// </summary>
		/// <returns>Dataaccess-Interface</returns>
		public IDataAccessV3_3 GetDataAccess() {
			// The result is ignored here; the call matters only because it rewrites the settings
			// before DataAccessV3 receives them.
			ConvertSettings(settings);

			return new DataAccessV3(settings);
		}


		/// <summary>
		/// Einstellungs-Container holen
		/// </summary>
		/// <returns>Einstellungscontainer</returns>
		public static Settings CreateSettings() {
			return new Settings();
		}
		#endregion
	}
}
