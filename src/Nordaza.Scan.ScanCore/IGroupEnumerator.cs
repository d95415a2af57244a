/*
 * COM-visible contract that returns the group names to offer, given the group settings and the
 * persistent stock.
 */
using System;
using Nordaza.Scan.DocumentModel;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.ScanCore
{
	/// <summary>
	/// Enumerates the available groups
	/// </summary>
	[ComVisible(true)]
	[Guid("A2F08905-DC35-4bca-9633-84D911204998")]
	public interface IGroupEnumerator
	{
		string[] Enumerate(IGroupSettings settings, IPersistentStock stock);
	}
}
