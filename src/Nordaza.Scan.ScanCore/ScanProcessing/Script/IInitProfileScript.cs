/*
 * Defines a profile initialisation hook. Configure receives a parent window and an IConfigNode,
 * StartBlock returns a bool with an error message, and Execute takes the group, batch and folder
 * settings and returns a uint status. It has a Guid but no ComVisible attribute.
 */
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.ScanCore;
using System;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.ScanProcessing.Script
{
	[Guid("766175F9-C67F-4f0a-87D1-1039928C64E0")]
	public interface IInitProfileScript
	{
		void Configure(IntPtr parent, IConfigNode config);
		uint Execute(IConfigNode config, out string errorMessage, IGroupSettings aGroupSettings, IScanBatchSettings aBatchSettings, IScanFolderSettings aFolderSettings);
		bool StartBlock(IConfigNode config, out string errorMessage);
		void EndBlock();
	}
}
