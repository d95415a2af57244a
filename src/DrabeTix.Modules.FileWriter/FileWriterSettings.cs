using System;
using System.ComponentModel;
using System.IO;

namespace DrabeTix.Modules.FileWriter
{
	/// <summary>
	/// The settings of the file writer module: the common settings, one part per file type and the wiring of its inputs.
	/// </summary>
	[Serializable]
	public class FileWriterSettings
	{
		public SettingsCommon CommonSettings { get; set; } = new SettingsCommon();
		public SettingsFileTypeData DataSettings { get; set; } = new SettingsFileTypeData();
		public SettingsFileTypeText TextSettings { get; set; } = new SettingsFileTypeText();
		public SettingsFileTypeExtraction ExtractionSettings { get; set; } = new SettingsFileTypeExtraction();
		public SettingsFileTypeImage ImageSettings { get; set; } = new SettingsFileTypeImage();
		public SettingsFileTypePdf PdfSettings { get; set; } = new SettingsFileTypePdf();
		public SettingsFileTypeWiring WiringSettings { get; set; } = new SettingsFileTypeWiring();

		private string errorHeader = string.Empty;

		/// <summary>
		/// Sets the text that leads each fault the checks throw.
		/// </summary>
		public void SetErrorHeader(string header)
		{
			errorHeader = header;
		}

		/// <summary>
		/// Checks that an output path is given and each file type's own settings.
		/// </summary>
		/// <param name="exception">Throws on a fault instead of showing it.</param>
		public void DoChecks(bool exception)
		{
			try
			{
				DoPartChecks(exception);
			}
			catch (InvalidDataException ex) when (errorHeader.Length > 0)
			{
				throw new InvalidDataException(errorHeader + ex.Message, ex);
			}
		}

		private void DoPartChecks(bool exception)
		{
			if (string.IsNullOrEmpty(CommonSettings.OutputPath))
			{
				if (exception)
					throw new InvalidDataException("Common: Please enter an output path");
				System.Windows.Forms.MessageBox.Show("Common: Please enter an output path", "File writer");
			}
			foreach (SettingsFileType part in new SettingsFileType[] { DataSettings, TextSettings, ExtractionSettings, ImageSettings, PdfSettings })
				part.DoChecks(exception);
		}
	}

	/// <summary>
	/// What all parts of the file writer settings share: change notification.
	/// </summary>
	[Serializable]
	public class SettingsBase : INotifyPropertyChanged
	{
		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;

		[NonSerialized]
		private bool notify;

		/// <summary>
		/// Changes are told to PropertyChanged only from here on, once a designer has filled its controls.
		/// </summary>
		public void EnableNotify()
		{
			notify = true;
		}

		protected void RaiseNotify(string propertyName)
		{
			if (notify && PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
	}

	/// <summary>
	/// Where and how the writer puts its files.
	/// </summary>
	[Serializable]
	public class SettingsCommon : SettingsBase
	{
		public string OutputPath { get; set; } = string.Empty;
		public bool WriteSignalFile { get; set; }
		public string SignalFilename { get; set; } = string.Empty;
		public bool OverrideExistingFiles { get; set; }
		public bool OccEnvironment { get; set; }
		public bool ContinueOnException { get; set; }
		public int ExportRetryRepetitions { get; set; }
		public int ExportRetryDelaySeconds { get; set; } = 60;
	}

	/// <summary>
	/// One kind of file the writer makes: whether it is written and the names of its files.
	/// </summary>
	[Serializable]
	public class SettingsFileType : SettingsBase
	{
		protected bool enabled;
		protected string fileSpecification = string.Empty;
		protected string defaultExtension = string.Empty;

		public bool Enabled { get { return enabled; } set { enabled = value; RaiseNotify("Enabled"); } }
		public string FileSpecification { get { return fileSpecification; } set { fileSpecification = value; RaiseNotify("FileSpecification"); } }

		/// <summary>
		/// A file specification without an extension gets the file type's own.
		/// </summary>
		public string AddDefaultExtension(string fileName, string specification)
		{
			return Path.HasExtension(specification) ? fileName : fileName + defaultExtension;
		}

		/// <summary>
		/// Checks the settings of an enabled file type: it must name its files.
		/// </summary>
		public virtual void DoChecks(bool exception)
		{
			if (enabled && string.IsNullOrEmpty(fileSpecification))
				DisplayCheckError("Please enter a file name", GetType().Name.Replace("SettingsFileType", ""), true, exception);
		}

		/// <summary>
		/// Throws the fault when asked to, else shows it to the user of the designer.
		/// </summary>
		protected void DisplayCheckError(string message, string fileType, bool isError, bool exception)
		{
			string text = fileType + ": " + message;
			if (exception)
				throw new InvalidDataException(text);
			System.Windows.Forms.MessageBox.Show(text, "File writer", System.Windows.Forms.MessageBoxButtons.OK,
				isError ? System.Windows.Forms.MessageBoxIcon.Error : System.Windows.Forms.MessageBoxIcon.Warning);
		}
	}

	[Serializable]
	public class SettingsFileTypeData : SettingsFileType
	{
		public SettingsFileTypeData() { defaultExtension = ".xml"; }

		public DataFormat Format { get; set; }
		public bool ApplyXslTransformation { get; set; }
		public string XslTransformationFile { get; set; } = string.Empty;
		public bool IncludeImageReferences { get; set; }
		public bool IncludePdfReferences { get; set; }
	}

	[Serializable]
	public class SettingsFileTypeExtraction : SettingsFileType
	{
		public SettingsFileTypeExtraction() { defaultExtension = ".xml"; }

	}

	[Serializable]
	public class SettingsFileTypeImage : SettingsFileType
	{
		public SettingsFileTypeImage() { defaultExtension = ".tif"; }

		public ImageFileStorageMode StorageMode { get; set; } = ImageFileStorageMode.SingleTiff;
	}

	[Serializable]
	public class SettingsFileTypePdf : SettingsFileType
	{
		public SettingsFileTypePdf() { defaultExtension = ".pdf"; }

		public PdfFileStorageMode StorageMode { get; set; } = PdfFileStorageMode.File;
	}
}
