using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.Extension;
using Xunit;

namespace Enterprise.Tests
{
	// the extensions beside the manager share process-wide session managers
	[Collection("ScanExtensionManager")]
	public class ScanExtensionTests
	{
		[Fact]
		public void ManagerLoadsTheSapExtensionAndItsToolsCommands()
		{
			// the manager looks next to its own assembly, which the test runner may have copied
			string managerFolder = Path.GetDirectoryName(typeof(ExtensionManager).Assembly.Location);
			string plugIn = Path.Combine(managerFolder, "ScanExtensionSAP.dll");
			if (!File.Exists(plugIn)) File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ScanExtensionSAP.dll"), plugIn);
			string root = @"Software\Enterprise.Tests\" + Guid.NewGuid().ToString("N");
			IConfigNode node = new RegistryConfigNode(RegistryRoot.HKLM, root);
			try
			{
				using (ExtensionManager manager = new ExtensionManager(node, node.GetSubNode("HKCU_HKLM"), node.GetSubNode("HKCU_HKCU"), null))
				{
					// other extensions beside the manager (Livelink) add their own groups, with a
					// separator (no name) between two groups only
					string[] names = manager.ToolsMenuCommands.Select(c => c.Name).ToArray();
					int sap = Array.IndexOf(names, "SAP Login");
					Assert.Equal(new[] { "SAP Login", "Report SAP Incident" }, names.Skip(sap).Take(2));
					Assert.True(sap == 0 || names[sap - 1] == null);
					Assert.True(sap + 2 == names.Length || names[sap + 2] == null);
					Assert.NotNull(names.First());
					Assert.NotNull(names.Last());
					Assert.Empty(manager.MainMenuCommands);
					Assert.NotNull(Nordaza.Scan.Extension.SAPExtension.SessionManager.Instance.Config);
				}
			}
			finally
			{
				Registry.LocalMachine.DeleteSubKeyTree(root, false);
			}
		}
	}
}
