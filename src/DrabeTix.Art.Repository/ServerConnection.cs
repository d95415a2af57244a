using System;

namespace DrabeTix.Art.Repository {
	/// <summary>
	/// Server-Connection mit Benutzer, Passwort und Zieldatenbank
	/// </summary>
	public class ServerConnection : IComparable<ServerConnection> {
		/// <summary>
		/// databaseName starts as null and stays null until set. The parameterless constructor
		/// leaves it unset.
		/// </summary>
		private string computerName;
		private string databaseName;
		private string instanceName;
		private string loginUser;
		private string loginPassword;
		private RepositoryMode repositoryMode = RepositoryMode.ART;


		/// <summary>
		/// ctor
		/// </summary>
		public ServerConnection() {
			// The parameterless constructor targets instance "ART" on the local machine and leaves
			// credentials null.
			this.computerName = "(local)";
			this.instanceName = "ART";
		}


		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="computerName">Name des zu benutzenden Computers</param>
		/// <param name="instanceName">Instanzname auf Computer</param>
		/// <param name="loginUser">Login-User</param>
		/// <param name="loginPassword">Login-Passwort</param>
		/// <param name="repositoryMode">Repository-Betriebsmodus</param>
		/// <param name="databaseName">Datenbankname</param>
		public ServerConnection(string computerName, string instanceName, string loginUser, string loginPassword, RepositoryMode repositoryMode, string databaseName) {
			if (computerName == null)
				throw new ArgumentNullException("computerName");
			// A name made only of whitespace is rejected here, because the setter below checks
			// only the trimmed length.
			if (computerName.Trim().Length == 0)
				throw new ArgumentOutOfRangeException("computerName", "computerName must not be empty");
			if (instanceName == null)
				throw new ArgumentNullException("instanceName");

			ComputerName = computerName.Trim();
			// Trimming is allowed to produce an empty instance name. ToString then omits the
			// backslash part.
			InstanceName = instanceName.Trim();
			this.loginUser = loginUser;
			this.loginPassword = loginPassword;
			this.repositoryMode = repositoryMode;
			// This bypasses the DatabaseName setter, so null or empty is accepted here but
			// rejected when set later.
			this.databaseName = databaseName;
		}


		/// <summary>
		/// Name des zu benutzenden Computers
		/// </summary>
		public string ComputerName {
			get {
				return computerName;
			}
			set {
				if (value == null)
					throw new ArgumentNullException("value");
				if (value.Length == 0)
					throw new ArgumentOutOfRangeException("value", "ComputerName must not be empty");

				computerName = value;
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
				if (value == null)
					throw new ArgumentNullException("value");
				if (value.Length == 0)
					throw new ArgumentOutOfRangeException("value", "DatabaseName must not be empty");

				databaseName = value;
			}
		}


		/// <summary>
		/// Instanzname auf Computer
		/// </summary>
		public string InstanceName {
			get {
				return instanceName;
			}
			set {
				if (value == null)
					throw new ArgumentNullException("value");
				instanceName = value;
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


		/// <summary>
		/// Textdarstellung
		/// </summary>
		/// <returns>Textdarstellung</returns>
		public override string ToString() {
			// Example: "srv", "ART", "db1" gives "srv\ART#db1". An empty instance gives "srv#db1".
			return computerName + (String.IsNullOrEmpty(instanceName) ? "" : @"\" + instanceName) + "#" + databaseName;
		}


		#region IComparable<ServerConnection> Members
		/// <summary>
		/// Vergleichen
		/// </summary>
		/// <param name="other">Vergleichspartner</param>
		/// <returns>&lt;0, if this &lt; other, =0 if this == other and &gt;0 if this &gt; other.</returns>
		public int CompareTo(ServerConnection other) {
			if (other == null)
				return 1;

			int ret = 0;
			if (ret == 0)
				ret = String.Compare(databaseName, other.databaseName);

			if (ret == 0)
				ret = String.Compare(computerName, other.computerName, true);

			if (ret == 0)
				ret = String.Compare(instanceName, other.instanceName, true);

			if (ret == 0)
				ret = String.Compare(loginUser, other.loginUser);

			// The password takes part in ordering, so two connections that differ only in password
			// are not equal.
			if (ret == 0)
				ret = String.Compare(loginPassword, other.loginPassword);

			if (ret == 0)
				ret = repositoryMode.CompareTo(other.repositoryMode);

			return ret;
		}
		#endregion
	}
}
