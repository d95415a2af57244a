// Stand-in for Microsoft SQL Server: the server's databases, one SQLite file "<name>.mdf" each in the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SqlServer
{
	public class Databases
	{
		public static readonly string[] SystemDatabases = { "master", "tempdb", "model", "msdb" };
		public readonly string Folder;
		public readonly object Lock = new object();

		public Databases(string folder)
		{
			Folder = folder;
		}

		/// <summary>The user databases, by the names they were created with.</summary>
		public List<string> UserDatabases()
		{
			return Directory.GetFiles(Folder, "*.mdf").Select(Path.GetFileNameWithoutExtension)
				.Where(name => !SystemDatabases.Contains(name, StringComparer.OrdinalIgnoreCase))
				.OrderBy(name => name, StringComparer.OrdinalIgnoreCase).ToList();
		}

		public List<string> All()
		{
			var all = new List<string>(SystemDatabases);
			all.AddRange(UserDatabases());
			return all;
		}

		public bool Exists(string name) => CanonicalName(name) != null;

		public string CanonicalName(string name)
		{
			return All().FirstOrDefault(known => string.Equals(known, name, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>The database's id: system databases 1-4, user databases 5 on in the order of their names.</summary>
		public int Id(string name)
		{
			int index = All().FindIndex(known => string.Equals(known, name, StringComparison.OrdinalIgnoreCase));
			return index < 0 ? 0 : index + 1;
		}

		public string FileOf(string name) => Path.Combine(Folder, (CanonicalName(name) ?? name) + ".mdf");

		public void Create(string name)
		{
			File.WriteAllBytes(Path.Combine(Folder, name + ".mdf"), new byte[0]);
		}

		public void Drop(string name)
		{
			File.Delete(FileOf(name));
		}
	}
}
