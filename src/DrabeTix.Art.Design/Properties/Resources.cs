using System.Drawing;
using System.Resources;

// Written from its callers (the command handlers, the candidate action and the image editors): the
// strings of the ART training client, read from Resources.resx beside this file. The editors'
// icons were not in the first commit: the resources hold none, and the editors get no icon.
namespace DrabeTix.Art.Design.Properties
{
	internal static class Resources
	{
		private static ResourceManager resourceManager;

		internal static ResourceManager ResourceManager
		{
			get
			{
				if (resourceManager == null)
					resourceManager = new ResourceManager("DrabeTix.Art.Design.Properties.Resources", typeof(Resources).Assembly);
				return resourceManager;
			}
		}

		internal static string Title { get { return ResourceManager.GetString("Title"); } }
		internal static string CandidateXOfY { get { return ResourceManager.GetString("CandidateXOfY"); } }
		internal static string ErrorReadingCandidates { get { return ResourceManager.GetString("ErrorReadingCandidates"); } }
		internal static string FinishCandidatesQuestion { get { return ResourceManager.GetString("FinishCandidatesQuestion"); } }
		internal static string NoDataFilesFound { get { return ResourceManager.GetString("NoDataFilesFound"); } }
		internal static string Reading { get { return ResourceManager.GetString("Reading"); } }
		internal static string ReadingCandidate { get { return ResourceManager.GetString("ReadingCandidate"); } }
		internal static string ReadingCandidates { get { return ResourceManager.GetString("ReadingCandidates"); } }
		internal static string SelectCandidatesCaption { get { return ResourceManager.GetString("SelectCandidatesCaption"); } }
		internal static string SelectCandidatesFromHDFileFilter { get { return ResourceManager.GetString("SelectCandidatesFromHDFileFilter"); } }
		internal static string SelectCandidatesFromTrainFolderCaption { get { return ResourceManager.GetString("SelectCandidatesFromTrainFolderCaption"); } }
		internal static Icon document { get { return (Icon)ResourceManager.GetObject("document"); } }
		internal static Icon document_artresult { get { return (Icon)ResourceManager.GetObject("document_artresult"); } }
		internal static Icon document_train { get { return (Icon)ResourceManager.GetObject("document_train"); } }
	}
}
