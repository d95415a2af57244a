/*
 * Defines a COM-visible store of the batch, group and folder names chosen for a document. Each
 * name is set by an Add method and read back by its matching Get method.
 */
using System;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.ScanCore.ProcessingExtension
{
	[ComVisible(true)]
	[Guid("59d84250-44c4-43b5-83e9-9cb18847352b")]
	public interface IDocumentAttributes
	{
		void AddSelectedBatchName(string batchName);

		string GetSelectedBatchName();

		void AddSelectedGroupName(string groupName);

		string GetSelectedGroupName();

		void AddSelectedFolderName(string folderName);

		string GetSelectedFolderName();
	}
}
