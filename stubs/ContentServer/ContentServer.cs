// Stand-in for the content server (a document management server outside this suite) that the
// low-level API client (AlraVia.Imaging.LLAPI, 201) and the REST client (Alravia.REST, 209) call.
// It listens on 127.0.0.1 at the port it is given and keeps its users and groups in memory:
//  - low-level API: POST <any path>/livelink.exe, a form field "_fInArgs" holding the serialized
//    argument assoc; answers GetServerInfo, GetUserInfo, ListMembers, ListUserGroupEx and CreateUserEx, after
//    checking _UserName/_UserPassword (or a _Cookie it handed out), in the protocol's text form,
//    and the document calls of Documents.cs on the nodes it keeps in memory;
//  - REST: POST <any path>/api/v1/auth (username, password) gives a ticket; GET <any path>/api/v1/members/{id} with the
//    "otcsticket" header gives the member, GET <any path>/api/v2/members?where_type=&query= the users
//    (0) or groups (1) whose name starts with the query, on one page, POST <any path>/api/v1/validation/nodes
//    (body: parent_id, names) the children of those names, GET <any path>/api/v1/serverinfo the
//    character encoding (UTF-8); a missing or unknown ticket gives 401.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Script.Serialization;
using AlraVia.Imaging.LLAPI;
using AlraVia.Imaging.LLAPI.Base;

namespace ContentServer
{
	public class Member
	{
		public long Id;
		public string Name;
		public string Password;
		public bool IsGroup;
		public List<string> Members = new List<string>();
	}

	public partial class ContentServer : IDisposable
	{
		private readonly HttpListener m_listener = new HttpListener();
		private readonly Dictionary<string, string> m_tickets = new Dictionary<string, string>();
		private readonly object m_lock = new object();
		public readonly List<Member> Directory = new List<Member>();

		public ContentServer(int port)
		{
			Port = port;
			Directory.Add(new Member { Id = 1000, Name = "Admin", Password = "livelink" });
			Directory.Add(new Member { Id = 1001, Name = "DefaultGroup", IsGroup = true, Members = { "Admin" } });
			m_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		}

		public int Port { get; private set; }

		public string Url => "http://127.0.0.1:" + Port;

		public void Start()
		{
			m_listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		public void Dispose()
		{
			m_listener.Close();
		}

		private void Serve()
		{
			while (m_listener.IsListening)
			{
				HttpListenerContext context;
				try { context = m_listener.GetContext(); }
				catch (Exception) { return; }
				try
				{
					if (context.Request.Url.AbsolutePath.EndsWith("livelink.exe", StringComparison.OrdinalIgnoreCase))
						AnswerLapi(context);
					else
						AnswerRest(context);
				}
				catch (Exception e)
				{
					Reply(context, 500, "text/plain", e.Message);
				}
			}
		}

		private static void Reply(HttpListenerContext context, int status, string contentType, string text)
		{
			byte[] body = Encoding.UTF8.GetBytes(text);
			context.Response.StatusCode = status;
			context.Response.ContentType = contentType;
			context.Response.ContentLength64 = body.Length;
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}

		private Member Find(string name)
		{
			lock (m_lock)
				return Directory.FirstOrDefault(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase));
		}

		private Member LogOn(string name, string password)
		{
			Member user = Find(name);
			return user != null && !user.IsGroup && user.Password == password ? user : null;
		}

		#region Low-level API

		private void AnswerLapi(HttpListenerContext context)
		{
			byte[] raw;
			using (var buffer = new MemoryStream())
			{
				context.Request.InputStream.CopyTo(buffer);
				raw = buffer.ToArray();
			}
			string body = Encoding.UTF8.GetString(raw);
			int field = body.IndexOf("name=\"_fInArgs\"", StringComparison.Ordinal);
			int start = body.IndexOf("A<", field, StringComparison.Ordinal);
			LLAssoc args;
			using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(body.Substring(start))))
			using (var reader = new PeekableBinaryReader(stream, Encoding.UTF8))
				args = (LLAssoc)LLValue.CreateLivelinkObject(reader, DeserializationParameters.RoundTrippingParameters);

			LLResponseAssoc response = new LLResponseAssoc();
			int status = 101;
			string error = Call(args, response, raw, ref status);
			response.Add("_STATUS", new LLInteger(error == null ? 0 : status));
			response.Add("_STATUSMESSAGE", new LLString(error ?? string.Empty));
			response.Add("_APIERROR", new LLString(string.Empty));
			response.Add("_ERRMSG", new LLString(error ?? string.Empty));

			var writer = new StringWriter();
			response.Serialize(writer, SerializationParameters.RoundTrippingParameters);
			Reply(context, 200, "text/plain; charset=utf-8", writer.ToString());
		}

		private static string Text(LLAssoc args, string key)
		{
			return args.ContainsKey(key) ? (string)(LLString)args[key] : null;
		}

		private string Call(LLAssoc args, LLResponseAssoc response, byte[] request, ref int status)
		{
			Member user;
			string cookie = Text(args, "_Cookie");
			lock (m_lock)
				user = cookie != null && m_tickets.ContainsKey(cookie) ? Find(m_tickets[cookie]) : LogOn(Text(args, "_UserName"), Text(args, "_UserPassword"));
			if (user == null)
				return "Invalid username/password specified";

			string function = Text(args, "_ApiName");
			switch (function)
			{
				case "GetServerInfo":
					response.Add("SERVERINFO", new LLAssoc { { "CHARACTERENCODING", new LLInteger(1) }, { "SERVERVERSION", new LLString("16.2.0") } });
					return null;
				case "GetUserInfo":
				{
					Member member = Find(Text(args, "Name"));
					if (member == null || member.IsGroup)
						return "User '" + Text(args, "Name") + "' not found";
					response.Add("ATTRIBUTES", Record(member));
					return null;
				}
				case "ListMembers":
				{
					Member group = Find(Text(args, "Name"));
					if (group == null || !group.IsGroup)
						return "Group '" + Text(args, "Name") + "' not found";
					var table = new LLRecArray();
					table.AddColumn("ID");
					table.AddColumn("Name");
					table.AddColumn("Type");
					foreach (Member member in group.Members.Select(Find).Where(m => m != null))
					{
						IList<LLValue> row = table.AddRow();
						row[0] = new LLInteger(member.Id);
						row[1] = new LLString(member.Name);
						row[2] = new LLInteger(member.IsGroup ? 1 : 0);
					}
					response.Add("TABLE", table);
					return null;
				}
				case "ListUserGroupEx":
				{
					// the users whose name starts with the search value (the stand-in keeps names
					// only: a search on first or last name or mail address finds no one)
					var search = (LLAssoc)args["searchParameters"];
					bool byName = (int)(LLInteger)search["SearchColumn"] == LapiUsers.LL_NAME;
					string value = Text(search, "SearchValue") ?? string.Empty;
					var table = new LLRecArray();
					foreach (string column in new[] { "ID", "Name", "GroupID", "GroupName" })
						table.AddColumn(column);
					foreach (Member member in Directory.Where(m => byName && !m.IsGroup && m.Name.StartsWith(value, StringComparison.OrdinalIgnoreCase)))
					{
						Member group = Directory.FirstOrDefault(g => g.IsGroup && g.Members.Contains(member.Name));
						IList<LLValue> row = table.AddRow();
						row[0] = new LLInteger(member.Id);
						row[1] = new LLString(member.Name);
						row[2] = new LLInteger(group?.Id ?? -1);
						row[3] = new LLString(group?.Name ?? string.Empty);
					}
					response.Add("SEARCHOUT", table);
					return null;
				}
				case "CreateUserEx":
				{
					string name = Text(args, "Name");
					if (Find(name) != null)
						return "User '" + name + "' already exists";
					var member = new Member { Name = name, Password = Text(args, "Password") };
					lock (m_lock)
					{
						member.Id = Directory.Max(m => m.Id) + 1;
						Directory.Add(member);
						Member group = Find(Text(args, "GroupName"));
						if (group != null && group.IsGroup)
							group.Members.Add(name);
					}
					response.Add("ID", new LLInteger(member.Id));
					return null;
				}
				default:
					return CallDocuments(function, args, response, request, ref status);
			}
		}

		private static LLRecord Record(Member member)
		{
			return new LLRecord { { "ID", new LLInteger(member.Id) }, { "Name", new LLString(member.Name) }, { "Type", new LLInteger(member.IsGroup ? 1 : 0) } };
		}

		#endregion

		#region REST

		private void AnswerRest(HttpListenerContext context)
		{
			var serializer = new JavaScriptSerializer();
			// The client calls the REST API below the server's address, e.g. /livelink/livelink.exe/api/...
			string[] path = context.Request.Url.AbsolutePath.Trim('/').Split('/');
			path = path.Skip(Math.Max(0, Array.FindIndex(path, p => p.Equals("api", StringComparison.OrdinalIgnoreCase)))).ToArray();
			if (path.Length >= 3 && path[0] == "api" && path[2].Equals("auth", StringComparison.OrdinalIgnoreCase) && context.Request.HttpMethod == "POST")
			{
				string body;
				using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
					body = reader.ReadToEnd();
				var form = HttpUtility.ParseQueryString(body);
				Member user = LogOn(form["username"], form["password"]);
				if (user == null)
				{
					Reply(context, 401, "application/json", serializer.Serialize(new { error = "Invalid username or password" }));
					return;
				}
				string ticket = Guid.NewGuid().ToString("N");
				lock (m_lock)
					m_tickets[ticket] = user.Name;
				Reply(context, 200, "application/json", serializer.Serialize(new { ticket }));
				return;
			}

			string sent = context.Request.Headers["otcsticket"];
			bool known;
			lock (m_lock)
				known = sent != null && m_tickets.ContainsKey(sent);
			if (!known)
			{
				Reply(context, 401, "application/json", serializer.Serialize(new { error = "Cookie Authentication Failed" }));
				return;
			}

			if (path.Length == 3 && path[2].Equals("serverinfo", StringComparison.OrdinalIgnoreCase))
			{
				// The stand-in answers in UTF-8.
				Reply(context, 200, "application/json", serializer.Serialize(new { server = new { character_encoding = 1 } }));
				return;
			}
			long id;
			if (path.Length == 4 && path[2].Equals("members", StringComparison.OrdinalIgnoreCase) && long.TryParse(path[3], out id))
			{
				Member member;
				lock (m_lock)
					member = Directory.FirstOrDefault(m => m.Id == id);
				if (member == null)
				{
					Reply(context, 404, "application/json", serializer.Serialize(new { error = "Member " + id + " not found" }));
					return;
				}
				Reply(context, 200, "application/json", serializer.Serialize(new { data = new { id = member.Id, name = member.Name, type = member.IsGroup ? 1 : 0 } }));
				return;
			}
			if (path.Length == 3 && path[2].Equals("members", StringComparison.OrdinalIgnoreCase))
			{
				bool groups = context.Request.QueryString["where_type"] == "1";
				string query = context.Request.QueryString["query"] ?? string.Empty;
				List<object> results;
				lock (m_lock)
					results = Directory.Where(m => m.IsGroup == groups && m.Name.StartsWith(query, StringComparison.OrdinalIgnoreCase)).Select(m =>
					{
						Member group = Directory.FirstOrDefault(g => g.IsGroup && g.Members.Contains(m.Name));
						return (object)new { data = new { properties = new { id = m.Id, name = m.Name, type = m.IsGroup ? 1 : 0, group_id = group?.Id ?? -1, group_name = group?.Name } } };
					}).ToList();
				Reply(context, 200, "application/json", serializer.Serialize(new { results, collection = new { paging = new { page_total = 1 } } }));
				return;
			}
			if (path.Length == 4 && path[2].Equals("validation", StringComparison.OrdinalIgnoreCase) && path[3].Equals("nodes", StringComparison.OrdinalIgnoreCase))
			{
				string body;
				using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
					body = reader.ReadToEnd();
				var request = serializer.Deserialize<Dictionary<string, object>>(HttpUtility.ParseQueryString(body)["body"]);
				long parent = Convert.ToInt64(request["parent_id"]);
				var results = new List<object>();
				foreach (string name in (System.Collections.IEnumerable)request["names"])
				{
					Node node;
					lock (m_lock)
						node = Nodes.FirstOrDefault(n => n.ParentId == parent && string.Equals(n.Name, name, StringComparison.OrdinalIgnoreCase));
					results.Add(node == null ? (object)new { name, id = (long?)null } : new { name, id = node.Id, type = node.SubType, volume_id = node.VolumeId, selectable = true, favorite = false });
				}
				Reply(context, 200, "application/json", serializer.Serialize(new { results }));
				return;
			}
			Reply(context, 404, "application/json", serializer.Serialize(new { error = "No such resource" }));
		}

		#endregion
	}

	public static class Program
	{
		/// <summary>
		/// ContentServer.exe &lt;port&gt;: serves until Enter is pressed.
		/// </summary>
		public static int Main(string[] args)
		{
			int port;
			if (args.Length != 1 || !int.TryParse(args[0], out port))
			{
				Console.WriteLine("usage: ContentServer.exe <port>");
				return 1;
			}
			using (var server = new ContentServer(port))
			{
				server.Start();
				Console.WriteLine("content server stand-in at " + server.Url);
				Console.In.ReadLine();
			}
			return 0;
		}
	}
}
