/*
 * COM contracts for a dialog that turns provider input into a document. It prepares from a file
 * list, one file or a byte buffer, and returns a result listing per-file exceptions plus error and
 * cancel flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BELRAVEL.Data.Xml.Document;
using BELRAVEL.Data.Xml.Configuration;

namespace BELRAVEL {

    [ComVisible(true)]
    [Guid("089CFF4F-24E0-412f-AF69-2E712C31C5C0")]
    public interface IProviderUI {
	string Title { get; set; }
	string Culture { get; set; }

	bool Cancable { get; set; }
	bool ControlBox { get; set; }

	bool ShowProgress { get; set; }

	/// <summary>
	/// Document is passed by reference, so an implementation may hand back a different document
	/// object than the caller passed in.
	/// </summary>
	IProviderUIResult Prepare(BELRAVEL.Data.Provider.IProvider Provider, BELRAVEL.Data.Provider.IFileList Files, ref BELRAVEL.Data.Xml.Document.IDocument Document);
	IProviderUIResult PrepareFile(BELRAVEL.Data.Provider.IProvider Provider, string File, ref BELRAVEL.Data.Xml.Document.IDocument Document);
	IProviderUIResult PrepareData(BELRAVEL.Data.Provider.IProvider Provider, ref byte[] Data, ref BELRAVEL.Data.Xml.Document.IDocument Document, string SourceFileName);
    }

    [ComVisible(true)]
    [Guid("D3972334-5FAF-45b8-BBB9-5364A71A3079")]
    public interface IProviderUIException {
	string FileName { get; }
	string Message { get; }

	[ComVisible(false)]
	Exception Exception { get; }
	
    }

    [ComVisible(true)]
    [Guid("5DB5BA06-01A8-4e1c-9F87-E595CF96FE95")]
    public interface IProviderUIExceptions : System.Collections.IEnumerable {
	int Count { get; }

	IProviderUIException this[int Index] { get; set; }

	int IndexOf(IProviderUIException Exception);

	bool Contains(IProviderUIException Exception);

	/// <summary>
	/// Dispatch id -4 is the standard COM new-enumerator id, letting COM clients iterate the
	/// collection with For Each.
	/// </summary>
	[DispId(-4)]
	IEnumerator _NewEnum();
    }

    [ComVisible(true)]
    [Guid("900E34C1-E520-451b-8DD3-7AD4377EEBDF")]
    public interface IProviderUIResult {
	IProviderUIExceptions Exceptions { get; }
	bool HasError { get; }
	bool IsCanceled { get; }

    }
}
