using System;
using DrabeTix.Data.Xml;

namespace DrabeTix.Modules.FileWriter
{
	/// <summary>
	/// A class for storing the settings for the file type wiring.
	/// </summary>
	[Serializable]
	public class SettingsFileTypeWiring : SettingsFileType
	{
		#region Properties

		/// <summary>
		/// Specifies the first image input.
		/// </summary>
		[Wiring(WiringDirection.In, "Image")]
		public string InputImage
		{
			set
			{
				// A notification is raised only when the value really changes, so assigning the
				// same value again raises nothing.
				if (inputImage != value)
				{
					inputImage = value;
					RaiseNotify("InputImage");
				}
			}
			get
			{
				return inputImage;
			}
		}

		/// <summary>
		/// Specifies the first text input.
		/// </summary>
		[Wiring(WiringDirection.In, "Text")]
		public string InputText
		{
			set
			{
				if (inputText != value)
				{
					inputText = value;
					RaiseNotify("InputText");
				}
			}
			get
			{
				return inputText;
			}
		}

		/// <summary>
		/// Specifies the first PDF input.
		/// </summary>
		[Wiring(WiringDirection.In, "PDF")]
		public string InputPdf
		{
			set
			{
				if (inputPdf != value)
				{
					inputPdf = value;
					RaiseNotify("InputPdf");
				}
			}
			get
			{
				return inputPdf;
			}
		}

		#endregion

		/// <summary>
		/// Initializing member variables.
		/// </summary>
		string inputImage = string.Empty;
		/// <summary>
		/// Inputs start as empty strings, so the getters return null only if a caller has set null.
		/// </summary>
		string inputText = string.Empty;
		string inputPdf = string.Empty;
	}
}
