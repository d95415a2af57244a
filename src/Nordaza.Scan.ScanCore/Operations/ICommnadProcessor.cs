/*
 * Offers two ways to hand over an IInteractiveCommand. Do yields an IDocumentSelection, and
 * DoWithControl yields an IManualOperationControl that exposes Terminate, Pause and Resume.
 */
using Nordaza.Scan.DocumentModel;
using Nordaza.Scan.ScanCore.Operations;
using System;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.ScanCore.Operations
{
	[ComVisible(true)]
	[Guid("2194f28b-465e-3b9b-97e2-ae621d8dd463")]
	public interface ICommnadProcessor
	{
		IDocumentSelection Do(IInteractiveCommand command);

		IManualOperationControl DoWithControl(IInteractiveCommand command);
	}
}
