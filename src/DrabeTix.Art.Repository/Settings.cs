using System;

using DrabeTix.Art.Repository.Implementation;


namespace DrabeTix.Art.Repository {
	/// <summary>
	/// Settings for Repository-Connection
	/// </summary>
	public sealed class Settings : ISettings_2, ICloneable, IComparable {
		/// <summary>
		/// computerName, databaseName and repositoryName stay null until set.
		/// CheckConnectionSettings reports the first one missing.
		/// </summary>
		private string computerName;
		private string databaseName;
		private string repositoryName;
		private string loginUser;
		private string loginPassword;
		private string instanceName = "ART";
		private RepositoryMode repositoryMode = RepositoryMode.ART;


		/// <summary>
		/// Ctor: create a new Settingsobject
		/// </summary>
		public Settings() {
		}


		/// <summary>
		/// ctor.
		/// </summary>
		/// <param name="sourceSettings">source settings</param>
		public Settings(ISettings_2 sourceSettings) {
			if (sourceSettings == null)
				throw new ArgumentNullException("sourceSettings");

			// Every value is copied from the source settings; ISettings_2 has no instance or
			// repository name, so those two come from a source that is a Settings.
			this.computerName = sourceSettings.ComputerName;
			Settings source = sourceSettings as Settings;
			if (source != null) {
				this.instanceName = source.instanceName;
				this.repositoryName = source.repositoryName;
			}
			this.databaseName = sourceSettings.DatabaseName;
			this.loginUser = sourceSettings.LoginUser;
			this.loginPassword = sourceSettings.LoginPassword;
			this.repositoryMode = sourceSettings.RepositoryMode;
		}


		/// <summary>
		/// ctor.
		/// </summary>
		/// <param name="computerName">computername</param>
		/// <param name="instanceName">instance name</param>
		/// <param name="databaseName">databasename</param>
		/// <param name="repositoryName">repositoryname</param>
		/// <param name="loginUser">loginuser</param>
		/// <param name="loginPassword">loginpassword</param>
		public Settings(string computerName, string instanceName, string databaseName, string repositoryName, string loginUser, string loginPassword) {
			// Routing through the setters applies trimming and length checks, so bad input throws
			// here.
			ComputerName = computerName;
			InstanceName = instanceName;
			DatabaseName = databaseName;
			RepositoryName = repositoryName;
			LoginUser = loginUser;
			LoginPassword = loginPassword;
		}


		#region ICloneable Members
		/// <summary>
		/// duplicate an object
		/// </summary>
		/// <returns>duplikat</returns>
		public object Clone() {
			// Fields are assigned directly, so no validation runs and every value is copied as it
			// stands.
			return new Settings() { computerName = computerName, instanceName = instanceName, databaseName = databaseName, repositoryName = repositoryName, loginUser = loginUser, loginPassword = loginPassword, repositoryMode = repositoryMode };
		}
		#endregion

		#region IComparable Members
		/// <summary>
		/// compare an object with this
		/// </summary>
		/// <param name="obj">object</param>
		/// <returns>&lt;0, if this &lt; other, =0 if this == other and &gt;0 if this &gt; other.</returns>
		public int CompareTo(object obj) {
			if (obj == null)
				return 1;
			Settings other = obj as Settings;
			if (other == null)
				throw new ArgumentException("object is not a Settings");

			int ret = 0;
			// Comparison is ordinal by culture rules and case-sensitive, unlike ServerConnection,
			// which ignores case for names.
			if (ret == 0)
				ret = String.Compare(this.computerName, other.computerName);
			if (ret == 0)
				ret = String.Compare(this.instanceName, other.instanceName);
			if (ret == 0)
				ret = String.Compare(this.databaseName, other.databaseName);
			if (ret == 0)
				ret = String.Compare(this.repositoryName, other.repositoryName);
			if (ret == 0)
				ret = String.Compare(this.loginUser, other.loginUser);
			if (ret == 0)
				ret = String.Compare(this.loginPassword, other.loginPassword);
			if (ret == 0)
				ret = this.repositoryMode.CompareTo(other.repositoryMode);

			return ret;
		}
		#endregion

		#region ISettings_2 Members
		/// <summary>
		/// Computer-Name for remote connections
		/// </summary>
		public string ComputerName {
			get {
				return computerName;
			}
			set {
				// Null is allowed and clears the value. Non-null input is trimmed before its
				// length is checked.
				if (value != null) {
					value = value.Trim();
					// A name starting with "(LocalDB)" may exceed MaxComputerNameLength, but an
					// empty one is never allowed.
					if ((value.Length < 1) || ((value.Length > MaxComputerNameLength) && (!value.StartsWith("(LocalDB)"))))
						throw new ArgumentOutOfRangeException("value", "Length must be between 1 and " + MaxComputerNameLength.ToString());
				}
				computerName = value;
			}
		}


		/// <summary>
		/// getting MaxComputerNameLength
		/// </summary>
		public int MaxComputerNameLength {
			get {
				return Helper.MaxComputerNameLength;
			}
		}


		/// <summary>
		/// Instance-Name
		/// </summary>
		public string InstanceName {
			get {
				return instanceName;
			}
			set {
				if (value != null) {
					value = value.Trim();
					// An empty instance name is accepted after trimming, even though the message
					// says at least 1.
					if (value.Length > MaxInstanceNameLength)
						throw new ArgumentOutOfRangeException("value", "Length must be between 1 and " + MaxInstanceNameLength.ToString());
				}
				instanceName = value;
			}
		}


		/// <summary>
		/// RepositoryName
		/// </summary>
		public string RepositoryName {
			get {
				return repositoryName;
			}
			set {
				if (value != null) {
					value = value.Trim();
					// Empty is accepted; EngineV3 itself stores "" here after converting to a
					// database name.
					if (value.Length > MaxRepositoryNameLength)
						throw new ArgumentOutOfRangeException("value", "Length must be less than " + MaxRepositoryNameLength.ToString());
				}
				repositoryName = value;
			}
		}


		/// <summary>
		/// maximale Länge für Instanznamen
		/// </summary>
		public int MaxInstanceNameLength {
			get {
				return Helper.MaxInstanceNameLength;
			}
		}


		/// <summary>
		/// maximale Länge für Repository-Namen
		/// </summary>
		public int MaxRepositoryNameLength {
			get {
				return Helper.MaxRepositoryNameLength;
			}
		}


		/// <summary>
		/// check, if computername refers to localhost (local machine)
		/// </summary>
		public bool ComputerIsLocal {
			get {
				// Throws instead of treating an unset name as local.
				if (computerName == null)
					throw new InvalidOperationException("No ComputerName set");
				return Helper.ComputerIsLocal(computerName);
			}
		}


		/// <summary>
		/// Datenbankname
		/// </summary>
		public string DatabaseName {
			get {
				return databaseName;
			}
			set {
				if (value != null) {
					value = value.Trim();
					// The length is checked after trimming. The character check then applies its
					// own rules, and the first error text goes into the exception.
					if ((value.Length < 1) || (value.Length > MaxDatabaseNameLength))
						throw new ArgumentOutOfRangeException("value", "Length must be between 1 and " + MaxDatabaseNameLength.ToString());
					string error = SqlClientHelper.CheckDatabaseNameCharacters(value);
					if (error != null)
						throw new ArgumentOutOfRangeException("DatabaseName", error);
				}
				databaseName = value;
			}
		}


		/// <summary>
		/// maximale Länge für Datenbanknamen
		/// </summary>
		public int MaxDatabaseNameLength {
			get {
				return SqlClientHelper.MaxDatabaseNameLength;
			}
		}


		/// <summary>
		/// Loginuser
		/// </summary>
		public string LoginUser {
			get {
				return loginUser;
			}
			set {
				loginUser = value;
			}
		}


		/// <summary>
		/// Loginpassword
		/// </summary>
		public string LoginPassword {
			get {
				return loginPassword;
			}
			set {
				loginPassword = value;
			}
		}


		/// <summary>
		/// Repository-Betriebsmodus
		/// </summary>
		public RepositoryMode RepositoryMode {
			get {
				return repositoryMode;
			}
			set {
				repositoryMode = value;
			}
		}

		#endregion

		/// <summary>
		/// Check, whether all required credentials are available
		/// </summary>
		/// <exception cref="ArgumentNullException">On first NULL-Value</exception>
		public void CheckConnectionSettings() {
			if (computerName == null)
				throw new ArgumentNullException("computerName");
			// Only the exact empty string is caught here. The ComputerName setter already rejects
			// whitespace-only names.
			if (computerName == String.Empty)
				throw new ArgumentOutOfRangeException("computerName");
			// The checks run in this order, so the first missing value is the one reported.
			if (instanceName == null)
				throw new ArgumentNullException("instanceName");
			if (repositoryName == null)
				throw new ArgumentNullException("repositoryName");
			if (databaseName == null)
				throw new ArgumentNullException("databaseName");
		}
	}
}
