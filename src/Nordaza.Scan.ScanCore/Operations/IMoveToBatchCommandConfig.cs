/*
 * Holds the batch name chosen for a move-to-batch command and reads or writes it through an
 * IConfigNode. The name matches the batchName string that MoveToBatch takes.
 */
using Nordaza.Clients.ConfigManager;
using System;

namespace Nordaza.Scan.ScanCore.Operations
{
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.Guid("0082C47F-FC4C-4da3-8093-4AE842B02246")]
	public interface IMoveToBatchCommandConfig
	{
		string SelectedBatch { get; set; }
		void DeserializeConfiguration(IConfigNode configNode);
		void SerializeConfiguration(IConfigNode configNode);
	}
}
