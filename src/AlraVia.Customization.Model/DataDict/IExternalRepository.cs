using System.Data.OleDb;
using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.DataDict
{
	/// <summary>
	/// Represents a Project external data dictionary.
	/// </summary>
	public interface IExternalRepository: IModelItem
	{
		/// <summary>
		/// Holds the generated connection text kept apart from ConnectString.
		/// </summary>
		string Generated { get; set; }

		string Provider { get; set; }

		/// <summary>
		/// Reflects whether DatabaseConnection is open; DatabaseConnect returns false on failure.
		/// </summary>
		bool IsDatabaseConnected { get; }
		string DatabaseType { get; set; }
		string ServerName { get; set; }

		string UserName { get; set; }

		/// <summary>
		/// Kept as plain text in the model together with UserName.
		/// </summary>
		string Password { get; set; }

		string DatabaseName { get; set; }

		string DataSource { get; set; }

		string Url { get; set; }

		string Driver { get; set; }

		/// <summary>
		/// The OLE DB connection string; the separate fields describe its parts.
		/// </summary>
		string ConnectString { get; set; }

		IModelItemCollection<IExternalConnectionParameter> ExternalConnectionParameters { get; }

		/// <summary>
		/// Gets or sets the database connection
		/// </summary>
		OleDbConnection DatabaseConnection { get; set; }

		/// <summary>
		/// Establishes a connection to a database
		/// </summary>
		bool DatabaseConnect();

		/// <summary>
		/// Closes a connection to a database
		/// </summary>
		void DatabaseDisconnect();
	}
}
