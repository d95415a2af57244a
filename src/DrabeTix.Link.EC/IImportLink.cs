using DrabeTix.Data.Xml;

namespace DrabeTix.Link.EC
	{
	/// <summary>
	/// Interface for a root link for managing the DrabeTix.Import service in the DrabeTix Engineering Cockpit.
	/// </summary>
	public interface IImportLink :	IRootLink
		{
		string[]	GetProfileNames();

		IJobInfo StartNewJob(DataPool dataPool, string profileName);
		/// <summary>
		/// The callback gets transfer progress; a cancel through it surfaces as
		/// CancelRequestException.
		/// </summary>
		IJobInfo StartNewJob(DataPool dataPool, string profileName, ProgressHandler onProgressChanged);
		}
	}
