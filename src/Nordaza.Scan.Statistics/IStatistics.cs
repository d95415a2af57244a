/*
 * COM-visible statistics contract whose callers set the write-only AutoSave and report archived
 * page counts and kilobyte totals.
 */
using System;
using System.Runtime.InteropServices;
using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.Statistics
{
	[ComVisible(true)]
	[GuidAttribute("ac630252-a9d9-4c26-8229-52f5047ac26b")]
	public interface IStatistics
	{
		int AutoSave
		{
			set;
		}
		void PageArchived(int pages);
		void ArchivedKBytes(Int64 kBytes);
	}
}
