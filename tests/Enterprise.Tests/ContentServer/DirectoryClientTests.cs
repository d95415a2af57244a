using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting.Messaging;
using System.ServiceModel;
using System.Text;
using Dalmemex.Client.CSharp;
using Xunit;

namespace Enterprise.Tests
{
	public class DirectoryClientTests
	{
		private static DirectoryServer.DirectoryServer StartServer()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			var server = new DirectoryServer.DirectoryServer(port);
			server.Start();
			return server;
		}

		private static T WithBindings<T>(T client) where T : DalmemexClientBase
		{
			client.DalmemexWebSvcPortBindingV2 = new BasicHttpBinding();
			client.DalmemexUserGroupWebSvcPortBindingV2 = new BasicHttpBinding();
			client.AuthenticationPortBinding = new BasicHttpBinding();
			return client;
		}

		[Fact]
		public void AUserLogsOnAndGetsATicketForAResource()
		{
			using (var server = StartServer())
			{
				var client = WithBindings(new DalmemexRichClient(server.Url));

				Assert.True(client.LoginWithPassword("jdoe", "Secret!1"));
				string ticket = client.RequestTicketForResource("scan-resource");

				Assert.Equal("jdoe@Default", client.UserId);
				Assert.False(string.IsNullOrEmpty(ticket));
				Assert.DoesNotContain("\r\n", ticket);
			}
		}

		[Fact]
		public void AWrongPasswordIsRefused()
		{
			using (var server = StartServer())
			{
				var client = WithBindings(new DalmemexRichClient(server.Url));

				var error = Assert.Throws<DalmemexException>(() => client.LoginWithPassword("jdoe", "wrong"));

				Assert.Equal("Invalid user name or password", error.Message);
				Assert.Equal(1, error.ErrorCode);
			}
		}

		[Fact]
		public void AUserLogsOnWithAStatusToFill()
		{
			using (var server = StartServer())
			{
				var client = WithBindings(new DalmemexRichClient(server.Url));
				var status = new StatusReturned(Severity.INFO, Reason.NONE);

				Assert.True(client.LoginWithPassword("jdoe", "Secret!1", null, ref status));
				Assert.Equal(Reason.NONE, status.Reason);
			}
		}

		class AdminClientOn : DalmemexAdminClient
		{
			public AdminClientOn(IDalmemexUserGroup service) { _usergroupWebServiceCaller = service; }
		}

		[Fact]
		public void RemovingResourcesFromAnAccessRoleAsksTheServiceToRemoveThem()
		{
			// the user and group service as the client holds it: each call answers status 0 and is noted by name
			var service = new LivelinkExportTests.Answering(typeof(IDalmemexUserGroupV2), call => null);
			var client = new AdminClientOn((IDalmemexUserGroup)service.GetTransparentProxy());

			Assert.Equal(0, client.RemoveResourcesFromAccessRole("scanning", new List<string> { "archive-resource" }));
			Assert.Equal(new[] { "RemoveResourcesFromAccessRole" }, service.Calls);
		}

		[Fact]
		public void CreatingAUserAgainAfterAnExpiredTicketSendsThePasswordOnce()
		{
			using (var server = StartServer())
			{
				// the first CreateUser fails with an expired ticket; each call notes how many password attributes it got
				var passwords = new List<int>();
				var service = new LivelinkExportTests.Answering(typeof(IDalmemexUserGroupV2), call =>
				{
					if (call.MethodName != "CreateUser")
						return null;
					passwords.Add(((List<DalmemexAttribute>)call.Args[3]).FindAll(a => a.Id == DalmemexClientBase.USER_PASSWORD_NAME).Count);
					return passwords.Count == 1 ? new ReturnMessage(new DalmemexException("ticket expired", DalmemexAsGlobals.DALMEMEX_RCS_TTL_EXPIRED), call) : null;
				});
				var client = WithBindings(new AdminClientOn((IDalmemexUserGroup)service.GetTransparentProxy()));
				client.CreateAdminClient(server.Url, "admin", "Admin!1");
				var attributes = new List<DalmemexAttribute>();

				client.CreateUser("ou=Root,dc=example", "asmith", "Anne Smith", "Secret!2", attributes);

				Assert.Equal(new[] { 1, 1 }, passwords);
				Assert.Empty(attributes);
			}
		}

		[Fact]
		public void AnAuthenticatorIsSealedWithTheKeyLengthOfTheServer()
		{
			using (var server = StartServer())
			{
				var client = WithBindings(new DalmemexRichClient(server.Url));
				Assert.True(client.LoginWithPassword("jdoe", "Secret!1"));
				var key = new DalmemexSecretKey(new byte[client.KeyLength / 8]);

				byte[] encoded = new DalmemexAuthenticator("scan-resource", key).GetEncoded();

				byte[][] parts = DalmemexUtils.SplitByteArray(DalmemexSecurityProvider.Instance.Decrypt(encoded, key));
				Assert.Equal("scan-resource", Encoding.UTF8.GetString(parts[0]));
			}
		}
	}
}
