/*
 * Defines a page processor that is passed to the factories' ProcessPages, Separate, Clasify and
 * Erase. Execute handles one page together with an IPageProcessorInfo and returns a bool, and
 * NewDocument takes no arguments.
 */
using Nordaza.Scan.DocumentModel;
using System;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.ScanCore.Operations
{
	[ComVisible(true)]
	[Guid("B75507F9-8093-46dd-8B19-3E8301F11A1B")]
	public interface IPageProcessor
	{
		bool Execute(IPage a_page, IPageProcessorInfo a_pageProcessorInfo);

		void NewDocument();
	}
}
