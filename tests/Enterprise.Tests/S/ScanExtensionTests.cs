using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.Extension;
using Xunit;

namespace Enterprise.Tests
{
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
					Assert.Equal(new[] { "SAP Login", "Report SAP Incident" }, manager.ToolsMenuCommands.Select(c => c.Name));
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
