using System.ComponentModel;
using System.IO;
using DrabeTix.Data.Xml.Norm;

namespace DrabeTix.Modules.Recognition
{
	/// <summary>
	/// The settings of the recognition module as the sitemap stores them; the module's control binds
	/// its controls to them.
	/// </summary>
	public class RecognitionSettings : INotifyPropertyChanged
	{
		private string projectFile;
		private bool readFullPage = true;
		private bool useGivenDocumentType;
		private bool continueOnError;
		private int timeout = 180;
		private string internalFieldsPattern = string.Empty;
		private string testDataLocation = string.Empty;
		private int resetCycle;
		private int retries;
		private NormModule normModule;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>The engine's project (*.rsp), relative to the sitemap's folder when it starts with ".".</summary>
		public string ProjectFile { get { return projectFile; } set { projectFile = value; OnPropertyChanged("ProjectFile"); } }

		/// <summary>Writes the page's full text as its full text variant too.</summary>
		public bool ReadFullPage { get { return readFullPage; } set { readFullPage = value; OnPropertyChanged("ReadFullPage"); } }

		/// <summary>Keeps the document type that a document already has instead of the one the project finds.</summary>
		public bool UseGivenDocumentType { get { return useGivenDocumentType; } set { useGivenDocumentType = value; OnPropertyChanged("UseGivenDocumentType"); } }

		public bool ContinueOnError { get { return continueOnError; } set { continueOnError = value; OnPropertyChanged("ContinueOnError"); } }

		/// <summary>Seconds a page may take.</summary>
		public int Timeout { get { return timeout; } set { timeout = value; OnPropertyChanged("Timeout"); } }

		/// <summary>Fields whose names match this pattern are the project's own and not written to the document.</summary>
		public string InternalFieldsPattern { get { return internalFieldsPattern; } set { internalFieldsPattern = value; OnPropertyChanged("InternalFieldsPattern"); } }

		public string TestDataLocation { get { return testDataLocation; } set { testDataLocation = value; OnPropertyChanged("TestDataLocation"); } }

		public int ResetCycle { get { return resetCycle; } set { resetCycle = value; OnPropertyChanged("ResetCycle"); } }

		public int Retries { get { return retries; } set { retries = value; OnPropertyChanged("Retries"); } }

		/// <summary>The normalization run on the recognized documents; none for no normalization.</summary>
		public NormModule NormModule { get { return normModule; } set { normModule = value; OnPropertyChanged("NormModule"); } }

		/// <summary>
		/// The project file's full path: a path starting with "." is taken from the base folder
		/// (".\Reco\a.rsp" under "C:\Proj" is "C:\Proj\Reco\a.rsp"); empty when no project is set.
		/// </summary>
		public string GetProjectFileFullPath(string basePath)
		{
			if (string.IsNullOrEmpty(projectFile))
				return string.Empty;
			if (projectFile.StartsWith(".") && !string.IsNullOrEmpty(basePath))
				return Path.GetFullPath(basePath + projectFile.Substring(1));
			return projectFile;
		}

		private void OnPropertyChanged(string name)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(name));
		}
	}
}
