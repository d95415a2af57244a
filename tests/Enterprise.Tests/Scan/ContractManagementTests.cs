using System;
using ContractManagement;
using Microsoft.Win32;
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.Extension.Livelink;
using Xunit;

namespace Enterprise.Tests
{
	[Collection("ScanExtensionManager")]
	public class ContractManagementTests
	{
		/// <summary>
		/// The barcode lookup opens its own session with the login settings and asks the content
		/// server for the document that the barcode is linked to, and the folders that hold it.
		/// </summary>
		[Fact]
		public void BarcodeGivesItsLinkedDocument()
		{
			string root = @"Software\Enterprise.Tests\" + Guid.NewGuid().ToString("N");
			const string settings = @"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\Scan\HKLM\ConfigurationSetting";
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(settings))
				key.SetValue("B:UseREST", "false");
			using (ContentServer.ContentServer server = ContentServerStandIn.Start())
			try
			{
				SessionManager.UpdateRESTImplementationFlag();
				IConfigNode node = new RegistryConfigNode(RegistryRoot.HKLM, root);
				IConfigNode machine = node.GetSubNode("HKLM");
				machine.SetString("Url", server.Url + "/livelink/livelink.exe");
				machine.SetString("Server", "127.0.0.1");
				machine.SetString("Port", server.Port.ToString());
				node.GetSubNode("HKCU").SetString("User", "Admin");
				Config login = new Config(machine, node.GetSubNode("HKCU_HKLM"), node.GetSubNode("HKCU"));
				login.Password = ContentServerStandIn.Secure("livelink");
				server.Nodes.Add(new ContentServer.Node { Id = 2001, VolumeId = -2000, ParentId = 2000, Name = "Contracts", SubType = 0 });
				server.Nodes.Add(new ContentServer.Node { Id = 2002, VolumeId = -2000, ParentId = 2001, Name = "Lease 17", SubType = 144 });
				server.Barcodes[4711] = 2002;

				BARCODE barcode = new BARCODE(new LLConnectInfo(login));
				long nodeID, volID;
				string docName, targetPath;
				Assert.Equal(0, barcode.GetDataForBarcode(4711, out nodeID, out volID, out docName, out targetPath));
				Assert.Equal(new object[] { 2002L, -2000L, "Lease 17", "Enterprise Workspace\\Contracts" }, new object[] { nodeID, volID, docName, targetPath });
				Assert.Equal(-1, barcode.GetDataForBarcode(4712, out nodeID, out volID, out docName, out targetPath));
			}
			finally
			{
				SessionManager.UseRESTImplementation = true;
				Registry.LocalMachine.DeleteSubKeyTree(root, false);
				using (RegistryKey key = Registry.CurrentUser.CreateSubKey(settings))
					key.DeleteValue("B:UseREST", false);
			}
		}
	}
}
