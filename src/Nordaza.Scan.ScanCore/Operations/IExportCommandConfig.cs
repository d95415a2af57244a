/*
 * Holds export command settings: an IExportConfig output format, a target path and a remove-pages
 * flag. Paired methods read and write these settings through an IConfigNode.
 */
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.Export;

namespace Nordaza.Scan.ScanCore.Operations
{
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.Guid("F90A39F4-219F-4287-8C54-7AD02DCCC774")]
	public interface IExportCommandConfig
	{
		IExportConfig OutputFormat { get; set; }
		string ExportPath { get; set; }
		bool RemovePages { get; set; }
		void DeserializeConfiguration(IConfigNode configNode);
		void SerializeConfiguration(IConfigNode configNode);
	}
}
