using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanCore.Operations;
using System;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.ScanProcessing
{
	/// <summary>
	/// _The Interface to access the profile information.
	/// </summary>
	[ComVisible(true)]
	[Guid("55BE7BAC-B38C-4E50-AA31-FFA93EF1DDB0")]
	public interface IProfileInfo
	{
		/// <summary>
		///Gets the unique ID of the profile.
		/// </summary>
		/// <returns>unique ID of the profile</returns>
		string UID { get; }

		/// <summary>
		/// Gets the name of the profile.
		/// </summary>
		/// <returns>name of the profile</returns>
		string Name { get; }

		/// <summary>
		/// Gets or sets the name of the input subprofile.
		/// </summary>
		/// <returns>name of the input subprofile</returns>
		string InputID { get; set; }

		/// <summary>
		/// Gets or sets the processing unique identifier.
		/// </summary>
		/// <returns>the processing unique identifier</returns>
		string ProcessingID { get; set; }

		/// <summary>
		/// Gets or sets the export unique identifier.
		/// </summary>
		/// <returns>the export unique identifier</returns>
		string ExportID { get; set; }

		/// <summary>
		/// Gets the sub profile unique ID.
		/// </summary>
		/// <param name="eType">Type of the e.</param>
		string GetSubProfileUID(ESubProfileType eType);

		/// <summary>
		/// Sets the sub profile unique ID.
		/// </summary>
		/// <param name="eType">Type of the e.</param>
		/// <param name="UID">The uid.</param>
		void SetSubProfileUID(ESubProfileType eType, string UID);

		/// <summary>
		/// Gets or sets a value indicating whether the last scanned pages can be again processed.
		/// </summary>
		/// <returns>true: process last scanned pages again; false: process last scanned pages not again</returns>
		bool Rescan { get; set; }

		/// <summary>
		/// Executes the input.
		/// </summary>
		/// <param name="persistentStock">The persistent stock.</param>
		/// <param name="HWND">The HWND.</param>
		/// <param name="operationCallback">The operation callback.</param>
		void ExecuteInput(IPersistentStock persistentStock, IntPtr HWND, IManualOperationCallback operationCallback, ThreadPrio threadPrio);

		/// <summary>
		/// Executes the release.
		/// </summary>
		/// <param name="documentSelection">The document selection.</param>
		/// <param name="indexingValues">The indexing values.</param>
		/// <param name="HWND">The HWND.</param>
		/// <param name="operationCallback">The operation callback.</param>
		void ExecuteRelease(IDocumentSelection documentSelection, IIndexingValues indexingValues, IntPtr HWND, IManualOperationCallback operationCallback);

		/// <summary>
		/// Configures the scanner.
		/// </summary>
		/// <param name="HWND">The HWND.</param>
		ConfigureScannerAction ConfigureScanner(IntPtr HWND);

		/// <summary>
		/// Gets the indexing configuration.
		/// </summary>
		/// <returns>the indexing configuration</returns>
		IConfigNode IndexingConfiguration { get; }

		/// <summary>
		/// Gets the name of the scanner.
		/// </summary>
		/// <returns>the name of the scanner</returns>
		string ScannerName { get; }

		/// <summary>
		/// Gets the name of the exporter.
		/// </summary>
		/// <returns>the name of the exporter</returns>
		string ExporterName { get; }

		/// <summary>
		/// Emulate a  ... press of the input-button and will start scanning new docs and add them to existing docs
		/// </summary>
		/// <param name="persistentStock">The persistent stock.</param>
		/// <param name="HWND">The HWND.</param>
		/// <param name="operationCallback">The operation callback.</param>
		void ExecuteInputInsert(IPersistentStock persistentStock, IDocument selectedDoc, IntPtr HWND, IManualOperationCallback operationCallback, int Index);

		/// <summary>
		/// Executes the with file selection.
		/// </summary>
		/// <param name="HWND">The HWND.</param>
		/// <param name="operationCallback">The operation callback.</param>
		void ExecuteSelectedInput(IDocumentSelection documentSelection, IntPtr HWND, IManualOperationCallback operationCallback);

		/// <summary>
		/// Executes the drag n drop input.
		/// </summary>
		void ExecuteDragnDropInput(IPersistentStock persistentStock, IDocument documentSelection, IntPtr HWND, IManualOperationCallback operationCallback, ThreadPrio threadPrio, int Index);

		/// <summary>
		/// Restores the input subprofile.
		/// </summary>
		void RestoreInputSubProfile();
	}
}
