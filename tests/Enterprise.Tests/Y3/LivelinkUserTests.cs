using System;
using System.Collections;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.Extension;
using Nordaza.Scan.Extension.Livelink;
using Nordaza.Scan.Indexing;
using Nordaza.Scan.Indexing.Import.Livelink;
using Xunit;

namespace Enterprise.Tests
{
	[Collection("ScanExtensionManager")]
	public class LivelinkUserTests
	{
		/// <summary>
		/// A user field's search: the indexing takes the user system of ScanIndexingImportLivelink
		/// beside it, which asks the content server (logged on through the extension) for the users
		/// whose login name starts with the pattern.
		/// </summary>
		[Fact]
		public void UserSearchFindsTheContentServerUsersByLoginName()
		{
			CafeTestApplication.EnsureDisplay();
			string managerFolder = Path.GetDirectoryName(typeof(ExtensionManager).Assembly.Location);
			string plugIn = Path.Combine(managerFolder, "ScanExtensionLivelink.dll");
			if (!File.Exists(plugIn)) File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ScanExtensionLivelink.dll"), plugIn);
			string root = @"Software\Enterprise.Tests\" + Guid.NewGuid().ToString("N");
			const string settings = @"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\Scan\HKLM\ConfigurationSetting";
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(settings))
				key.SetValue("B:UseREST", "false");
			using (ContentServer.ContentServer server = ContentServerStandIn.Start())
			try
			{
				IConfigNode node = new RegistryConfigNode(RegistryRoot.HKLM, root);
				IConfigNode machine = node.GetSubNode("HKLM").GetSubNode(typeof(ChangeLogin).FullName);
				machine.SetString("Url", server.Url + "/livelink/livelink.exe");
				machine.SetString("Server", "127.0.0.1");
				machine.SetString("Port", server.Port.ToString());
				node.GetSubNode("HKCU_HKCU").GetSubNode(typeof(ChangeLogin).FullName).SetString("User", "Admin");
				typeof(SessionManager).GetField("m_SessionManager", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
				using (new ExtensionManager(node.GetSubNode("HKLM"), node.GetSubNode("HKCU_HKLM"), node.GetSubNode("HKCU_HKCU"), null))
				{
					SessionManager sessions = SessionManager.Instance;
					Config login = new Config(sessions.ConfigNodeHklmHklm, sessions.ConfigNodeHkcuHklm, sessions.ConfigNodeHkcuHkcu);
					login.Password = ContentServerStandIn.Secure("livelink");
					Assert.NotNull(sessions.Connect(login, null));
				}

				IIndexingUser system = new LivelinkUser();
				ArrayList users = new ArrayList();
				Assert.True(system.GetUsers(ESearchMode.Username, "ad", ref users));
				User admin = Assert.IsType<User>(Assert.Single(users));
				Assert.Equal(new object[] { "Admin", 1000L, "DefaultGroup" }, new object[] { admin.Username, (long)admin.UserId, admin.Groupname });
			}
			finally
			{
				Registry.LocalMachine.DeleteSubKeyTree(root, false);
				using (RegistryKey key = Registry.CurrentUser.CreateSubKey(settings))
					key.DeleteValue("B:UseREST", false);
			}
		}
	}
}
