using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security;
using AlraVia.Imaging.LLAPI;
using AlraVia.Imaging.LLAPI.Base;
using Alravia.REST;
using Xunit;

namespace Enterprise.Tests
{
	/// <summary>
	/// The content server stand-in on a free loopback port, for the clients of 201 and 209.
	/// </summary>
	static class ContentServerStandIn
	{
		public static ContentServer.ContentServer Start()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			var server = new ContentServer.ContentServer(port);
			server.Start();
			return server;
		}

		public static SecureString Secure(string text)
		{
			var secure = new SecureString();
			foreach (char c in text)
				secure.AppendChar(c);
			return secure;
		}
	}

	public class LowLevelApiTests
	{
		private static LLHttpSession Session(ContentServer.ContentServer server, string password)
		{
			return new LLHttpSession(server.Url, "127.0.0.1", server.Port, "Admin", ContentServerStandIn.Secure(password), string.Empty,
				"/livelink/livelink.exe", false, false, null);
		}

		[Fact]
		public void UsersAreCreatedReadAndListedThroughTheSession()
		{
			using (var server = ContentServerStandIn.Start())
			{
				var users = new LapiUsers(Session(server, "livelink"));

				long id = users.CreateUserExLong("jdoe", "pw", 0, null, 0, "DefaultGroup", new LLAssoc(), string.Empty);
				LLRecord info = users.GetUserInfo("jdoe");
				LLRecArray members = users.ListMembers(0, "DefaultGroup");

				Assert.Equal(id, ((LLInteger)info["ID"]).SafeLongValue);
				Assert.Equal("jdoe", (string)(LLString)info["Name"]);
				Assert.Equal(new[] { "Admin", "jdoe" }, members.Select(row => (string)(LLString)row["Name"]).ToArray());
			}
		}

		[Fact]
		public void AServerErrorBecomesAFunctionException()
		{
			using (var server = ContentServerStandIn.Start())
			{
				var users = new LapiUsers(Session(server, "wrong"));

				var error = Assert.Throws<LapiFunctionException>(() => users.GetUserInfo("Admin"));

				Assert.Equal(101, error.StatusLong);
				Assert.Equal("Invalid username/password specified.", error.Message);
			}
		}

		[Fact]
		public void SettingARowOfACategorySetKeepsTheRowsAfterIt()
		{
			var street = new LLAssoc { { "DISPLAYNAME", new LLString("Street") }, { "ID", new LLInteger(3) } };
			var address = new LLAssoc { { "DISPLAYNAME", new LLString("Address") }, { "ID", new LLInteger(2) }, { "CHILDREN", new LLList(new object[] { street }, false) } };
			Func<string, LLAssoc> row = s => new LLAssoc { { "3", new LLAssoc { { "ID", new LLInteger(3) }, { "VALUES", new LLList(new object[] { s }, false) } } } };
			var rows = new LLAssoc { { "ID", new LLInteger(2) }, { "VALUES", new LLList(new object[] { row("Main St"), row("High St"), row("Mill Rd") }, false) } };
			var catVersion = new LLAssoc
			{
				{ "DEFINITION", new LLAssoc { { "CHILDREN", new LLList(new object[] { address }, false) } } },
				{ "DATA", new LLAssoc { { "VALUES", new LLList(new object[] { new LLAssoc { { "2", rows } } }, false) } } },
			};

			LapiAttributes.AttrSetValues(catVersion, "Street", LapiAttributes.ATTR_DATAVALUES, new LLList(new object[] { "Address", 0 }, false), new LLList(new object[] { "Station Rd" }, false));

			LLList last = LapiAttributes.AttrGetValues(catVersion, "Street", LapiAttributes.ATTR_DATAVALUES, new LLList(new object[] { "Address", 2 }, false));
			Assert.Equal("Mill Rd", (string)(LLString)last[0]);
		}

		[Fact]
		public void ValuesRoundTripThroughTheWireForm()
		{
			var assoc = new LLAssoc
			{
				{ "Text", new LLString("it's") },
				{ "Number", new LLInteger(-42) },
				{ "Big", new LLLong(1L << 40) },
				{ "When", new LLDate(new DateTime(2020, 1, 5, 10, 3, 7, DateTimeKind.Utc)) },
				{ "Flag", new LLBoolean(true) },
				{ "Where", new LLPoint(new Point(3, -4)) },
				{ "List", new LLList(new object[] { "a", 1, null }, false) },
			};
			var writer = new StringWriter();
			assoc.Serialize(writer, SerializationParameters.RoundTrippingParameters);

			LLAssoc read;
			using (var reader = new PeekableBinaryReader(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(writer.ToString()))))
				read = (LLAssoc)LLValue.CreateLivelinkObject(reader, DeserializationParameters.RoundTrippingParameters);

			Assert.Equal("it's", (string)(LLString)read["Text"]);
			Assert.Equal(-42, (int)(LLInteger)read["Number"]);
			Assert.Equal(1L << 40, ((LLLong)read["Big"]).Value);
			Assert.Equal(new DateTime(2020, 1, 5, 10, 3, 7, DateTimeKind.Utc), ((LLDate)read["When"]).Value.ToUniversalTime());
			Assert.True((bool)(LLBoolean)read["Flag"]);
			Assert.Equal(-4, ((LLPoint)read["Where"]).Value.Y);
			Assert.Equal(new object[] { "a", 1, null }, ((System.Collections.IEnumerable)read["List"].ToObject()).Cast<object>().ToArray());
		}
	}

	public class RestClientTests
	{
		[Fact]
		public void AMemberIsReadWithTheTicketOfTheLogOn()
		{
			using (var server = ContentServerStandIn.Start())
			{
				var session = new RestSession(server.Url, "Admin", ContentServerStandIn.Secure("livelink"));

				dynamic member = new Members(session).GetMemberInfo(1001);

				Assert.Equal("DefaultGroup", (string)member.data.name);
				Assert.Equal(1, (int)member.data.type);
			}
		}

		[Fact]
		public void AFailedLogOnReportsTheServerError()
		{
			using (var server = ContentServerStandIn.Start())
			{
				var session = new RestSession(server.Url, "Admin", ContentServerStandIn.Secure("wrong"));

				var error = Assert.ThrowsAny<Exception>(() => new Members(session).GetMemberInfo(1000));

				Assert.Equal("Invalid username or password", error.Message);
			}
		}
	}
}
