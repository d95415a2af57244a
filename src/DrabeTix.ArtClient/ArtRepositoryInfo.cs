using System.ComponentModel;

namespace DrabeTix.ArtClient
{
	/// <summary>
	/// Lets a property grid expand the struct into its fields.
	/// </summary>
	[TypeConverter( typeof( ExpandableObjectConverter ) )]
	public struct ArtRepositoryInfo
	{
		private string machine;
		private string database;
		private string user;
		private string password;
		private string databaseName;

		/// <summary>
		/// An empty ArtRepositoryInfo.
		/// </summary>
		public static readonly ArtRepositoryInfo Empty = new ArtRepositoryInfo(null, null);

		/// <summary>
		/// The default constructor.
		/// </summary>
		/// <param name="machine">The machine hosting this repository.</param>
		/// <param name="databaseName">The name of the repository database.</param>
		public ArtRepositoryInfo( string machine, string databaseName ) : this ( machine, null, databaseName ) { }
		/// <summary>
		/// The default constructor.
		/// </summary>
		/// <param name="machine">The machine hosting this repository.</param>
		/// <param name="database">The name of the repository.</param>
		/// <param name="databaseName">The name of the repository database.</param>
		public ArtRepositoryInfo( string machine, string database, string databaseName ) : this ( machine, database, null, null, databaseName ) { }
		/// <summary>
		/// The default constructor.
		/// </summary>
		/// <param name="machine">The machine hosting this repository.</param>
		/// <param name="database">The name of the repository.</param>
		/// <param name="user">The name of the user to log in.</param>
		/// <param name="password">The password for the user to log in.</param>
		/// <param name="databaseName">The name of the repository database.</param>
		public ArtRepositoryInfo( string machine, string database, string user, string password, string databaseName )
		{
			// Keeps every value as given, including null and empty strings; validation happens
			// only when Session connects.
			this.machine = machine;
			this.database = database;
			this.user = user;
			this.password = password;
			this.databaseName = databaseName;
		}

		/// <summary>
		/// The machine hosting this repository.
		/// </summary>
		public string Machine
		{
			get
			{
				return machine;
			}
			set
			{
				machine = value;
			}
		}

		/// <summary>
		/// The name of the repository.
		/// </summary>
		public string Database
		{
			get
			{
				return database;
			}
			set
			{
				database = value;
			}
		}

		/// <summary>
		/// The name of the user to log in.
		/// </summary>
		public string User
		{
			get
			{
				return user;
			}
			set
			{
				user = value;
			}
		}

		/// <summary>
		/// The password for the user to log in.
		/// </summary>
		public string Password
		{
			get
			{
				return password;
			}
			set
			{
				password = value;
			}
		}

		/// <summary>
		/// The name of the repository database.
		/// </summary>
		public string DatabaseName
		{
			get
			{
				return databaseName;
			}
			set
			{
				databaseName = value;
			}
		}

		/// <summary>
		/// Returns a string representation of this ArtRepositoryInfo.
		/// </summary>
		/// <returns>A string representation of this ArtRepositoryInfo.</returns>
		public override string ToString()
		{
			// Shows nothing unless both Machine and Database are set; a null DatabaseName is still
			// written after "#".
			if ( Machine == null || Database == null )
			{
				return "";
			}

			// For example Database "Main", Machine "SRV" and DatabaseName "Test$Main" give "Main
			// (SRV)#Test$Main".
			return string.Format( "{0} ({1})#{2}", Database, Machine, DatabaseName );
		}
 	}
}
