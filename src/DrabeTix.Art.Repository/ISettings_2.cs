/*
 * Declares COM-visible connection settings: computer and database names with their length limits,
 * locality, login credentials and repository mode. Clone and CompareTo are hidden from COM.
 */
using System;
using System.Runtime.InteropServices;

namespace DrabeTix.Art.Repository
{
	[Guid("FD6765FD-C53D-4e45-B949-282D7C756BF5")]
	[ComVisible(true)]
	public interface ISettings_2
	{
		string ComputerName { get; set; }
		int MaxComputerNameLength { get; }
		bool ComputerIsLocal { get; }
		
		string DatabaseName { get; set; }
		int MaxDatabaseNameLength { get; }
		
		string LoginUser { get; set; }
		string LoginPassword { get; set; }
		
		RepositoryMode RepositoryMode { get; set; }

		[ComVisible(false)]
		object Clone();
		[ComVisible(false)]
		int CompareTo(object obj);
	}
}
