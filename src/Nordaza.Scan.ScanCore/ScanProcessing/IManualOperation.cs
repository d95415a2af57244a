/*
 * Describes a pluggable manual operation by type, UID, name, description, icon bytes and keyboard
 * shortcut. IsEnabled checks it against a selection, and Configure takes a window handle and the
 * selection. Execute runs it with a callback and returns an IManualOperationControl.
 * IProcessingCore looks operations up by UID.
 */
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanCore.Operations;
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Nordaza.Scan.ScanProcessing
{
	[ComVisible(true)]
	[Guid("0B89C8EC-D8CB-4F8C-9012-E8C2F044354B")]
	public interface IManualOperation
	{
		EManualOperationType Type { get; }

		string UID { get; }

		string Name { get; }

		string Description { get; }

		byte[] Icon { get; }

		Shortcut Shortcut { get; }

		bool Configure(IntPtr HWND, IDocumentSelection documentSelection);

		bool IsEnabled(IDocumentSelection documentSelection);

		IManualOperationControl Execute(IntPtr HWND, IDocumentSelection documentSelection, IManualOperationCallback operationCallback);
	}
}
