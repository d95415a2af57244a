/*
 * Holds the group name chosen for a move-to-group command and reads or writes it through an
 * IConfigNode. The name matches the groupName string that both factories' MoveToGroup take.
 */
using Nordaza.Clients.ConfigManager;
using System;

namespace Nordaza.Scan.ScanCore.Operations
{
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.Guid("5D5A30F4-D6FD-4D49-B20B-0CFF5D455714")]
	public interface IMoveToGroupCommandConfig
	{
		string SelectedGroup { get; set; }
		void DeserializeConfiguration(IConfigNode configNode);
		void SerializeConfiguration(IConfigNode configNode);
	}
}
