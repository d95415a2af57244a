using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.Export;
using System;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.ScanProcessing
{
	/// <summary>
	/// _The Interface to access the profile information.
	/// </summary>
	[ComVisible(true)]
	[Guid("DE24F768-194B-41fc-AEB7-52809FB2E766")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IProfileInfoOutput
	{
		/// <summary>
		/// We need the doc ID from caller, this one will be the link with the Image.
		/// One time call (not updateable).
		/// </summary>
		string DocId { get; }
		/// <summary>
		/// Gets or sets the error.
		/// </summary>
		Sc2SapRetCode Error { get; set; }
		/// <summary>
		/// Sets the note format.
		/// </summary>
		string NoteFormat { set; }
		/// <summary>
		/// Sets the note.
		/// </summary>
		string Note { set; }
		/// <summary>
		/// Sets the archive ID.
		/// </summary>
		string ArchiveID { set; }
		/// <summary>
		/// Sets the export configuration.
		/// </summary>
		Nordaza.Scan.Export.ExportConfig ExportConfig { set; }
	}
}
