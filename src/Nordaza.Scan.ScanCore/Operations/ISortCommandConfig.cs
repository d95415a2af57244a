/*
 * Holds sort command settings: a target index and whether to place the items before it.
 * ConfigureWithParent receives a parent handle, the document count and the first selected index,
 * and returns a Windows Forms DialogResult. The settings are saved and loaded through an
 * IConfigNode.
 */
using Nordaza.Clients.ConfigManager;
using System;
using System.Windows.Forms;



namespace Nordaza.Scan.ScanCore.Operations
{
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.Guid("103CE376-A3A6-49a0-B6B9-09C4E7B6DFEB")]
	public interface ISortCommandConfig
	{
		int TargetIndex { get; set; }
		bool PositionBefore { get; set; }
		DialogResult ConfigureWithParent(IntPtr parent, int documentCount, int firstSelected);
		void DeserializeConfiguration(IConfigNode configNode);
		void SerializeConfiguration(IConfigNode configNode);
	}
}
