using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BELRAVEL.Exceptions;
using BELRAVEL.Data.Provider;
using BELRAVEL.Data.Xml.Document;
using BELRAVEL.Dialogs;
using BELRAVEL.GUI;

namespace BELRAVEL
{
	/// <summary>
	/// Exposes a ProviderUI for COM.
	/// </summary>
	/// <remarks>
	/// The implementation is done in LoadDocumentProgress.
	/// </remarks>
	[Guid("01957269-4A84-4ee2-A6B9-CCA0A7A1EC71")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("BELRAVEL.ProviderUI")]
    public class ProviderUI : IProviderUI
	{
		/// <summary>
		/// Gets or sets the Title for ProgressForm.
		/// </summary>
		/// <value>
		/// The Title for ProgressForm. Default <see cref="String.Empty"/>
		/// </value>
		public string Title { get; set; } = string.Empty;

		/// <summary>
		/// Gets or sets a value indicating whether the ProgressForm can be canceled.
		/// </summary>
		/// <value>
		/// true if the ProgressForm can be canceled; otherwise, false.
		/// Default true.
		/// </value>
		public bool Cancable { get; set; } = true;

		/// <summary>
		/// Gets or sets a value indicating whether the progress is shown.
		/// </summary>
		/// <value>
		/// true if the progress can be shown; otherwise, false.
		/// Default true.
		/// </value>
		public bool ShowProgress { get; set; } = true;

		/// <summary>
		/// Gets or sets the culture.
		/// </summary>
		/// <value>The culture.</value>
		public string Culture
		{
			get{ return culture; }
			set{ culture = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the progress form should have a ControlBox.
		/// </summary>
		/// <value><c>true</c> if the progress form should have a ControlBox; otherwise, <c>false</c>.</value>
		public bool ControlBox
		{
			get{ return controlBox; }
			set{ controlBox = value; }
		}

		/// <summary>
		/// The progress dialog used for loading.
		/// </summary>
		private LoadDocumentProgress loadDocumentProgress;

		private bool controlBox = true;
		private string culture = String.Empty;

		#region Public methods
		/// <summary>
		/// Prepares IProvider with all the files in IFileList.
		/// </summary>
		/// <param name="provider">An IProvider.</param>
		/// <param name="files">An IFileList.</param>
		/// <param name="document">An IDocument that all the providers will fill with data.</param>
		/// <returns>An IProviderUIResult</returns>
		public IProviderUIResult Prepare(IProvider provider, IFileList files, ref IDocument document)
		{
			if(provider == null)
				throw new ArgumentEmptyException("provider", "null");

			if(files == null)
				throw new ArgumentEmptyException("files", "null");

			if(document == null)
				throw new ArgumentEmptyException("document", "null");

			// The list is copied into a plain array so the dialog gets a fixed set of files. The
			// capacity hint comes from the Count reported by files.
			List<string> fileList = new List<string>(files.Count);
			foreach(string file in files)
			{
				fileList.Add(file);
			}

			return PrepareFiles(provider, fileList.ToArray(), ref document);
		}

		/// <summary>
		/// Prepares IProvider with a file.
		/// </summary>
		/// <param name="provider">An IProvider.</param>
		/// <param name="file">An path and file.</param>
		/// <param name="document">An IDocument that all the providers will fill with data.</param>
		/// <returns>An IProviderUIResult</returns>
		public IProviderUIResult PrepareFile(IProvider provider, string file, ref IDocument document)
		{
			// The file path itself is not checked here; a null or empty path goes on to the
			// dialog.
			if(provider == null)
				throw new ArgumentEmptyException("provider", "null");

			if(document == null)
				throw new ArgumentEmptyException("document", "null");

			return PrepareFiles(provider, new string[] {file}, ref document);
		}

		/// <summary>
		/// Prepares IProvider with extern data.
		/// </summary>
		/// <param name="provider">An IProvider.</param>
		/// <param name="data">An binary array with data.</param>
		/// <param name="document">An IDocument that all the providers will fill with data.</param>
		/// <param name="sourceFileName">Only used for notification. Name of the file from that data origins.</param>
		/// <returns>An IProviderUIResult</returns>
		public IProviderUIResult PrepareData(IProvider provider, ref byte[] data, ref IDocument document, string sourceFileName)
		{
			// The ref form exists for COM callers. The cast selects the by-value overload, and the
			// array is not replaced.
			return PrepareData(provider, (byte[])data, ref document, sourceFileName);
		}

		/// <summary>
		/// Prepares IProvider with extern data.
		/// </summary>
		/// <param name="provider">An IProvider.</param>
		/// <param name="data">An binary array with data.</param>
		/// <param name="document">An IDocument that all the providers will fill with data.</param>
		/// <param name="sourceFileName">Only used for notification. Name of the file from that data origins.</param>
		/// <returns>An IProviderUIResult</returns>
		public IProviderUIResult PrepareData(IProvider provider, byte[] data, ref IDocument document, string sourceFileName)
		{
			if(provider == null)
				throw new ArgumentEmptyException("provider", "null");

			// Empty data is rejected as well as null.
			if(data == null || data.Length == 0)
				throw new ArgumentEmptyException("data", "null");

			if(document == null)
				throw new ArgumentEmptyException("document", "null");

			// This dialog is replaced by the call below, which runs PrepareDialog again on the
			// same arguments.
			PrepareDialog(provider, ref document);

			ProviderDataList providerListName = new ProviderDataList();
			// sourceFileName is only a label for notifications and exception keys; it is not
			// opened.
			providerListName.Add(new ProviderData(sourceFileName, data));
			return PrepareData(provider, providerListName, ref document);
		}

		/// <summary>
		/// Prepares IProvider with extern data.
		/// </summary>
		/// <param name="provider">An IProvider.</param>
		/// <param name="providerData">An IProviderDataList with data.</param>
		/// <param name="document">An IDocument that all the providers will fill with data.</param>
		/// <returns>An IProviderUIResult</returns>
		public IProviderUIResult PrepareData(IProvider provider, IProviderDataList providerData, ref IDocument document)
		{
			if(provider == null)
				throw new ArgumentEmptyException("provider", "null");

			if(providerData == null)
				throw new ArgumentEmptyException("providerData", "null");

			if(document == null)
				throw new ArgumentEmptyException("document", "null");

			PrepareDialog(provider, ref document);

			loadDocumentProgress.ProviderDataList = providerData;
			// Modal. The result is built only after the dialog closes.
			loadDocumentProgress.ShowDialog(Win32Window.TopLevelWindow); 

			return CreateUIResult();
		}

		/// <summary>
		/// Prepares IProvider with a number of files.
		/// </summary>
		/// <param name="provider">An IProvider.</param>
		/// <param name="files">An array of files.</param>
		/// <param name="document">An IDocument that all the providers will fill with data.</param>
		/// <returns>An IProviderUIResult.</returns>
		private IProviderUIResult PrepareFiles(IProvider provider, string[] files, ref IDocument document)
		{
			PrepareDialog(provider, ref document);

			loadDocumentProgress.Files = files;

			loadDocumentProgress.ShowDialog(Win32Window.TopLevelWindow); 

			return CreateUIResult();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LoadDocumentProgress"/> class.
		/// </summary>
		private void PrepareDialog(IProvider provider, ref IDocument document)
		{
			// A new dialog is made for each call, so state such as Canceled and Exceptions does
			// not carry over from one call to the next.
			loadDocumentProgress = new LoadDocumentProgress(document)
			{
				Provider = provider
			};
			
			// An empty Title keeps the dialog's own caption.
			if(!String.IsNullOrEmpty(Title))
				loadDocumentProgress.Text = Title;

			loadDocumentProgress.Cancable = Cancable;
			loadDocumentProgress.ControlBox = controlBox;
			loadDocumentProgress.ShowProgress = ShowProgress;

			try
			{
				// An invalid culture name is ignored, and the dialog keeps its default culture.
				if(!String.IsNullOrEmpty(Culture))
				loadDocumentProgress.CultureInfo = new CultureInfo(Culture, false);
			}
			catch
			{
			}
		}

		private IProviderUIResult CreateUIResult() 
		{
			ProviderUIExceptions exceptions = new ProviderUIExceptions();
			
			foreach(KeyValuePair<string, Exception> pair in loadDocumentProgress.Exceptions)
			{
				exceptions.Add(new ProviderUIException(pair.Key, pair.Value));
			}

			// Any close other than OK counts as canceled, even if the Cancel button was never
			// pressed.
			bool isCanceled = (loadDocumentProgress.DialogResult != DialogResult.OK || loadDocumentProgress.Canceled);

			// HasError is true exactly when at least one exception was collected.
			return new ProviderUIResult(exceptions, exceptions.Count > 0, isCanceled);
		}
		#endregion
	}
}
