/*
 * Declares repository administration operations: create, schema creation, delete, existence check,
 * listing, size in MB, current and last known schema versions, export, two imports and default
 * schema name.
 */
using System;
using System.Collections.Specialized;
using System.Data.SqlClient;

namespace DrabeTix.Art.Repository
{
	public interface IRepositoryAdministration
	{
		void CreateRepository();
		void CreateRepositorySchema();
		void DeleteRepository();
		bool RepositoryExists();
		StringCollection GetRepositories();
		double GetSizeMB();
		Version GetSchemaVersion();
		Version GetLastKnownSchemaVersion();
		void ExportEntireRepository(string exportFileName);
		void ImportEntireRepository(string importFileName);
		void ImportEntireRepository35(string fullyQualifiedFileName);
		string GetDatabaseDefaultSchemaName();
	}
}
