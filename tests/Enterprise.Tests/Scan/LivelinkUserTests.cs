using System;
using System.Collections;
using Microsoft.Win32;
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
		/// whose login name starts with the pattern, through the low-level API or the REST API.
		/// </summary>
		[Theory]
		[InlineData("false")]
		[InlineData("true")]
		public void UserSearchFindsTheContentServerUsersByLoginName(string rest)
		{
			string root = @"Software\Enterprise.Tests\" + Guid.NewGuid().ToString("N");
			const string settings = @"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\Scan\HKLM\ConfigurationSetting";
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(settings))
				key.SetValue("B:UseREST", rest);
			using (ContentServer.ContentServer server = ContentServerStandIn.Start())
			try
			{
				LivelinkExportTests.LogOnThroughTheExtension(server, root);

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
