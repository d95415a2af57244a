namespace DrabeTix.Runtime.Design.Utils
{
	/// <summary>
	/// Written from its callers (the ART module's designer and repository editor): a database server
	/// named "computer\instance" split into its parts and joined again.
	/// </summary>
	public static class Database
	{
		public static string GetComputerName(string server)
		{
			return server.Split('\\')[0];
		}

		public static string GetInstanceName(string server)
		{
			string[] parts = server.Split('\\');
			return parts.Length > 1 ? parts[1] : string.Empty;
		}

		public static string CreateComputerName(string computerName, string instanceName)
		{
			return string.IsNullOrEmpty(instanceName) ? computerName : computerName + "\\" + instanceName;
		}
	}
}
