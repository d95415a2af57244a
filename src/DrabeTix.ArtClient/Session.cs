using System;
using DrabeTix.Art.Repository;
using DrabeTix.Modules.Art;
using DrabeTix.Art.Engine;
using DrabeTix.Runtime.Sitemap;
using DrabeTix.Data.Xml.Design;
using DrabeTix.ArtClient.Properties;
using DrabeTix.Data.Xml.Schema;

namespace DrabeTix.ArtClient
{
	/// <summary>
	/// Represents an IARTSession.
	/// </summary>
	public class Session : ISession, IDisposable
	{
		public Session( ArtTransformerSettings artTransformerSettings, Sitemap sitemap )
		{
			this.artTransformerSettings = artTransformerSettings;

			dbEngine = new EngineV3();
			settings = dbEngine.Settings;
			this.sitemap = sitemap;
		}

		/// <summary>
		/// The local ARt sitemap.
		/// </summary>
		public Sitemap Sitemap
		{
			get
			{
				return sitemap;
			}
		}
		/// <summary>
		/// Used to access the database.
		/// </summary>
		public IDataAccessV3_2 DataAccess
		{
			get
			{
				return dataAccess;
			}
		}
		/// <summary>
		/// The settings for the ARt repository.
		/// </summary>
		public Settings Settings
		{
			get
			{
				return settings;
			}
		}
		/// <summary>
		/// Returns the setting used by the ArtTransformerEngine.
		/// </summary>
		public ArtTransformerSettings ArtTransformerSettings
		{
			get
			{
				return artTransformerSettings;
			}
		}
		public DataSchema Schema
		{
			get
			{
				return schema;
			}
			set
			{
				schema = value;
			}
		}
		/// <summary>
		/// Returns the repository info of the session.
		/// </summary>
		public ArtRepositoryInfo RepositoryInfo
		{
			get
			{
				return repositoryInfo;
			}
			// Assigning this property connects at once; a failing connection throws from the
			// setter after the new value has already been stored.
			set
			{
				repositoryInfo = value;

				// Connect the database and build the session.
				ConnectDatabase();
			}
		}
		/// <summary>
		/// Returns the ARtRepository used by this Session.
		/// </summary>
		public ArtRepository Repository
		{
			get
			{
				// Created on first use and shared by everything using this session until Dispose.
				if ( repository == null )
				{
					repository = new ArtRepository( this );
				}
				return repository;
			}
		}
		/// <summary>
		/// Returns true if the session is open else ArtAccessor uses the onDemandAPI.
		/// </summary>
		public bool Connected
		{
			get
			{
				return connectedToDatabase;
			}
		}

		/// <summary>
		/// Returns a string representation of this instance.
		/// Useful for debugging.
		/// </summary>
		/// <returns>A string representation of this instance for debugging.</returns>
		public override string ToString()
		{
			if ( RepositoryInfo.Equals( ArtRepositoryInfo.Empty ) )
			{
				return string.Format( "{0}=<empty>", typeof( ArtRepositoryInfo ).Name );
			}
			else
			{
				return string.Format( "{0}={1}", typeof( ArtRepositoryInfo ).Name, RepositoryInfo );
			}
		}

		private EngineV3 dbEngine = null;
		/// <summary>
		/// Fetched from the engine on every access, so it always reflects the engine's current
		/// settings.
		/// </summary>
		private IDataAccessV3_2 dataAccess
		{
			get
			{
				return dbEngine.GetDataAccess();
			}
		}

		private Settings settings = null;
		private ArtTransformerSettings artTransformerSettings = null;
		private DataSchema schema = null;

		private bool connectedToDatabase = false;

		private ArtRepository repository = null;

		private ArtRepositoryInfo repositoryInfo = ArtRepositoryInfo.Empty;

		#region Data Members
		private Sitemap sitemap;
		#endregion

		private void ConnectDatabase()
		{
			connectedToDatabase = false;

			// Validate values.
			if ( repositoryInfo.Database == null || repositoryInfo.Machine == null || repositoryInfo.DatabaseName == null )
			{
				// Any null field means "not configured", so the method returns quietly and
				// Connected stays false; the empty-string checks below only apply when all three
				// are non-null.
				return;
			}

			if ( String.IsNullOrEmpty( repositoryInfo.Machine ) && String.IsNullOrEmpty( repositoryInfo.Database ) )
			{
				throw new Exception( Resources.ComputerNameAndRepositoryNameNotSet );
			}
			else if ( String.IsNullOrEmpty( repositoryInfo.Machine ) )
			{
				throw new Exception( Resources.ComputerNameNotSet );
			}
			else if ( repositoryInfo.Database == null )
			{
				throw new Exception( Resources.RepositoryNameNotSet );
			}
			else if ( String.IsNullOrEmpty( repositoryInfo.DatabaseName ) )
			{
				throw new Exception( "Connection to ART failed: DatabaseName is not set.." );				
			}
			// ENDE Werte-Validierung.
			
			// Artrepository Settings.
			dbEngine.Settings.ComputerName = InvertedIndexHelper.GetComputerName( repositoryInfo.Machine );
			dbEngine.Settings.InstanceName = InvertedIndexHelper.GetInstanceName( repositoryInfo.Machine );
			dbEngine.Settings.RepositoryName = repositoryInfo.Database;
			dbEngine.Settings.LoginUser = repositoryInfo.User;
			dbEngine.Settings.LoginPassword = repositoryInfo.Password;
			dbEngine.Settings.DatabaseName = repositoryInfo.DatabaseName;

			// Logon to onDemand-Base on the machine.
			try
			{
				// The settings must be written to the engine before this test, because the data
				// access reads them.
				if ( !dataAccess.TestConnection() )
				{
					throw new Exception( Resources.ConnectionTestFailed );
				}
			}
			catch ( Exception ex )
			{
				// Wraps both a false test result and any thrown error, keeping the cause as the
				// inner exception; Connected stays false.
				throw new Exception( String.Format( "Connection to ART repository '{0}' on server {1}#{2} failed..", repositoryInfo.Database, repositoryInfo.Machine, repositoryInfo.DatabaseName ), ex );
			}

			// Reset to false at the start of every connection attempt; set only on success.
			connectedToDatabase = true;
		}

		#region IDisposable Members

		public void Dispose()
		{
			if ( dbEngine is IDisposable )
				((IDisposable)dbEngine).Dispose();
			dbEngine = null;

			// The repository is released after the engine; both fields are nulled, so the session
			// cannot be used afterwards.
			if ( repository != null )
			{
				repository.Dispose();
			}
			repository = null;
		}
		#endregion
	}
}
