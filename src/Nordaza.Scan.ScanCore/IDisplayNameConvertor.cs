/*
 * COM-visible contract that turns a group name or a document index into a string for display.
 */
using System;
using System.Runtime.InteropServices;
using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.ScanCore
{
	[ComVisible(true)]
	[Guid("0a21e54d-1e65-3fd4-bc9b-b2aecae2491d")]
	public interface IDisplayNameConvertor
	{
		string GroupToDisplayStringCOM(string groupName);
		string IndexToDisplayStringCOM(IDocumentIndex index);
	}
}
