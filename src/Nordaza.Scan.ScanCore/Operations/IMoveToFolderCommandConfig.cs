/*
 * Holds the folder name chosen for a move-to-folder command and reads or writes it through an
 * IConfigNode. The name matches the folderName string that MoveToFolder takes.
 */
using Nordaza.Clients.ConfigManager;
using System;

namespace Nordaza.Scan.ScanCore.Operations
{
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.Guid("4988E763-323D-4003-A127-3EBB839AEB5C")]
	public interface IMoveToFolderCommandConfig
	{
		string SelectedFolder { get; set; }
		void DeserializeConfiguration(IConfigNode configNode);
		void SerializeConfiguration(IConfigNode configNode);
	}
}
