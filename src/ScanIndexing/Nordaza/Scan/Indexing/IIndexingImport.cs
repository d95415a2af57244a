using System.Collections;

/// <summary>
/// An import plug-in (ScanIndexingImport*.dll) that adds fields to the indexing configuration; the
/// configuration control lists it under MenuEntry.
/// </summary>
public interface IIndexingImport
{
	string MenuEntry { get; }
	bool Import(ArrayList configuredFields, ref ArrayList fields, ArrayList references, ref Hashtable fieldCounts);
}

/// <summary>How a user or group search matches its pattern.</summary>
public enum ESearchMode
{
	Firstname,
	Lastname,
	Username,
	Email,
	Group,
}

/// <summary>
/// A user system (ScanIndexingImport*.dll) that a user field picks its users and groups from.
/// </summary>
public interface IIndexingUser
{
	string UserSystem { get; }
	bool GetUsers(ESearchMode mode, string searchPattern, ref ArrayList users);
	bool GetGroups(ESearchMode mode, string searchPattern, ref ArrayList groups);
}

namespace Nordaza.Scan.Indexing
{
	/// <summary>A group of a user system.</summary>
	public class Group
	{
		public string GroupName { get; set; }
		public int GroupId { get; set; }

		public override string ToString()
		{
			return GroupName;
		}
	}
}
