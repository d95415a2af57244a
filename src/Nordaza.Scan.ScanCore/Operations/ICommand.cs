/*
 * A command whose Process call returns a document selection, plus a parameterless callback
 * delegate.
 */
using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.ScanCore.Operations
{
	public delegate void FinishedDelegate();

	public interface ICommand
	{
		IDocumentSelection Process();
	}
}
