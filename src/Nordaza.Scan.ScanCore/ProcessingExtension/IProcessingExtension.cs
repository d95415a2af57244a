/*
 * Defines a plug-in contract. Configure receives a parent window and an IConfigNode, and
 * StartBlock returns a bool with an error message. Execute takes the config, one page's attributes
 * and the document's attributes and returns a uint status. Through out parameters it also yields a
 * separation action, error text, the three marker flags and a stop-scanning flag.
 */
using Nordaza.Clients.ConfigManager;
using System;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.ScanCore.ProcessingExtension
{
	[ComVisible(true)]
	[Guid("77D9FF19-EE33-4395-8D33-35F35CBE6212")]
	public interface IProcessingExtension
	{
		void Configure(IntPtr parent, IConfigNode config);

		bool StartBlock(IConfigNode config, out string errorMessage);

		void EndBlock();

		uint Execute(IConfigNode config, IPageAttributes pageAttrs, IDocumentAttributes docAttrs, out ISeparationAction separationAction, out string errorMessage, out bool BookMark, out bool QualityMark, out bool MarkerforDelete, out bool StopScanning);
	}
	
}
