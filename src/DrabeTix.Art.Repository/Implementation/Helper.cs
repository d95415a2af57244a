/*
 * Static helpers check computer names, build database names from a repository mode, build SQL
 * Server connection strings, and test whether paths and computer names are network or local. Every
 * member is static, so no state is shared between calls. Connection strings come from two public
 * builders that both go through one private method. The database-name builder decides the database
 * name; the server-level builder always omits it.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Net;

namespace DrabeTix.Art.Repository.Implementation
{
	internal sealed class Helper
	{
		/// <summary>
		/// The private constructor stops instances from being created.
		/// </summary>
		private Helper()
		{
		}

		#region Constants

		public static int MaxComputerNameLength {get {return 64;}}
		public static int MaxInstanceNameLength {get {return 128;}}
		public static int MaxRepositoryNameLength {get {return 256;}}

		#endregion

		/// <summary>
		/// Returns null when the name is valid, otherwise an error phrase; the checks run on the
		/// trimmed name, so "   " gives "must not be empty". A null name throws instead.
		/// </summary>
		public static string CheckComputerName(string name)
		{
			if (name == null) {
				throw new ArgumentNullException("ComputerName");
			}

			name = name.Trim();
			if (name.Length == 0) {
				return "must not be empty";
			}

			if (name.Length > MaxComputerNameLength) {
				return "must not exceed " + MaxComputerNameLength.ToString() + " characters";
			}

			return null;
		}


		public static string GetDatabasePrefix(RepositoryMode repositoryMode)
		{
			return repositoryMode.ToString() + "$";
		}


		/// <summary>
		/// Uses the same prefix as GetDatabasePrefix followed by the repository name; for a
		/// repository named "Main", the result is the mode name plus "$Main".
		/// </summary>
		public static string GetDatabaseName(RepositoryMode repositoryMode, string repositoryName)
		{
			return repositoryMode.ToString() + "$" + repositoryName;
		}


		/// <summary>
		/// Rejects a null or empty database name, so the result always names a catalog; the server
		/// variant passes null, which leaves Initial Catalog unset.
		/// </summary>
		public static string BuildDatabaseConnectionString(string computerName, string serverInstance, string loginUser, string loginPassword, string databaseName)
		{
			if (databaseName == null) {
				throw new ArgumentNullException("databaseName");
			}

			if (databaseName.Length == 0) {
				throw new ArgumentOutOfRangeException("databaseName", "Must not be empty");
			}

			return BuildConnectionString(computerName, serverInstance, loginUser, loginPassword, databaseName);
		}


		public static string BuildServerConnectionString(string computerName, string instanceName, string loginUser, string loginPassword)
		{
			return BuildConnectionString(computerName, instanceName, loginUser, loginPassword, null);
		}


		private static string BuildConnectionString(string computerName, string instanceName, string loginUser, string loginPassword, string databaseName)
		{
			if (computerName == null) {
				throw new ArgumentNullException("ComputerName");
			}

			string connStr = "";
			// The LocalDB branch ignores the instance, user and password and always uses
			// integrated security; a null database name formats as an empty Initial Catalog.
			if (computerName.StartsWith("(LocalDB)")) {
				// Special hack for testing DB (LocalDB)\v11.0
				connStr = string.Format("Data Source={0};Initial Catalog={1};Integrated Security=True;Connect Timeout=30", computerName, databaseName);
			} else {
				SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
				if (string.IsNullOrEmpty(instanceName)) {
					builder.DataSource = computerName;
				} else {
					// Computer "SRV" with instance "INST" gives the data source "SRV\INST".
					builder.DataSource = string.Format("{0}\\{1}", computerName, instanceName);
				}
				// A login user switches to SQL authentication, and the password is set only when
				// it is non-empty; with no user, Windows integrated security is used.
				if (!string.IsNullOrEmpty(loginUser)) {
					builder.IntegratedSecurity = false;
					builder.UserID = loginUser;
					if (!string.IsNullOrEmpty(loginPassword)) {
						builder.Password = loginPassword;
					}
				} else {
					builder.IntegratedSecurity = true;
				}
				if (!string.IsNullOrEmpty(databaseName)) {
					builder.InitialCatalog = databaseName;
				}
				connStr = builder.ConnectionString;
			}

			return connStr;
		}


		/// <summary>
		/// Strings that Uri cannot parse, such as relative paths, return false instead of throwing.
		/// </summary>
		public static bool PathIsUnc(string path)
		{
			if (path == null) {
				throw new ArgumentNullException("Path");
			}

			try {
				Uri pathUri = new Uri(path);
				return pathUri.IsUnc;
			} catch (UriFormatException) {}

			return false;
		}


		public static bool PathPointsToNetworkDrive(string path)
		{
			if (path == null) {
				throw new ArgumentNullException("Path");
			}

			// Only "X", "X:" or paths that start with "X:\" or "X:/" reach DriveInfo; for example,
			// "c:\data" becomes "C:\DATA" and then "C:\".
			path = path.Trim();
			if (path.Length == 0) {
				return false;
			}

			path = path.ToUpper();
			if (path[0] < 'A' || path[0] > 'Z') {
				return false;
			}

			if (path.Length == 2) {
				// "D:" is cut down to "D", a drive letter that DriveInfo accepts.
				if (path[1] == ':') {
					path = path.Substring(0, 1);
				} else {
					return false;
				}
			}

			if (path.Length > 3) {
				path = path.Substring(0, 3);
				if (path[1] != ':') {
					return false;
				}
				if (path[2] != '/' && path[2] != '\\') {
					return false;
				}
			}

			DriveInfo driveInfo = new DriveInfo(path);
			return driveInfo.DriveType == DriveType.Network;
		}


		/// <summary>
		/// Checks run in order: ".", "(local)", "(localhost)", this machine's name, then IP
		/// literals. Any other host name returns false, and an empty name throws.
		/// </summary>
		public static bool ComputerIsLocal(string computerName)
		{
			if (computerName == null) {
				throw new ArgumentNullException("computerName");
			}

			computerName = computerName.Trim();
			if (computerName.Length == 0) {
				throw new ArgumentOutOfRangeException("computerName", "Must not be empty");
			}

			if (computerName == ".") {
				return true;
			}

			if (String.Compare(computerName, "(local)", true) == 0) {
				return true;
			}

			if (String.Compare(computerName, "(localhost)", true) == 0) {
				return true;
			}

			if (String.Compare(computerName, System.Environment.MachineName, true) == 0) {
				return true;
			}

			IPAddress ip;
			if (IPAddress.TryParse(computerName, out ip)) {
				if (IPAddress.IsLoopback(ip)) {
					return true;
				}

				// Dns.GetHostAddresses("") returns the addresses of the local host, so a literal
				// IP that matches any of them counts as local.
				foreach (IPAddress localIP in System.Net.Dns.GetHostAddresses("")) {
					if (ip.Equals(localIP)) {
						return true;
					}
				}
			}

			return false;
		}
	}
}
