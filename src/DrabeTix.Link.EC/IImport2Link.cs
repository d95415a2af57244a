using DrabeTix.Data.Xml;

namespace DrabeTix.Link.EC
	{
	/// <summary>
	/// Interface for a root link for creating DrabeTix.Import2 jobs in the DrabeTix Engineering Cockpit.
	/// </summary>
	public interface IImport2Link	: IImportLink, IRootLink
		{
		/// <summary>
		/// Adds parentJobId to the IImportLink overloads; the second also takes a progress
		/// callback.
		/// </summary>
		IJobInfo  StartNewJob(DataPool dataPool, string profileName, int parentJobId);
		IJobInfo  StartNewJob(DataPool dataPool, string profileName, int parentJobId, ProgressHandler onProgressChanged);
		}
	}
