/*
 * Pairs an ICommand with a Windows Forms Form, both read-only.
 */
using Nordaza.Scan.DocumentModel;
using System.Windows.Forms;

namespace Nordaza.Scan.ScanCore.Operations
{
	public interface IInteractiveCommand
	{
		ICommand Commnad { get; }
		Form Form { get; }
	}
}
