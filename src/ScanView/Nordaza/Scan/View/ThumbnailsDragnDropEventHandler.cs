/*
 * Handler signature pairing Windows Forms drag data with a target document and an integer index.
 */
using System;
using System.Windows.Forms;
using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.View
{
	public delegate void ThumbnailsDragnDropEventHandler(object sender, DragEventArgs d, IDocument targetDoc, int Index);
}
