// Stand-in for the directory server (a sign-in and user management server outside this suite)
// whose SOAP web services the directory services client (Dalmemex.Client.CSharp, 210) calls. It
// listens on 127.0.0.1 at the port it is given, keeps its users, groups and tickets in memory and
// answers the calls the client's log-on and user and group jobs make:
//  - <root>/dalmemex-v2/services/authentication: helloAuthentication, getConfig,
//    authenticateWithPassword, requestTicketForResourceWithClientData;
//  - <root>/ot-authws/services/Authentication: Authenticate (the ticket for the user and group service);
//  - <root>/dalmemex-v2/services/usergroup: helloUserGroup, getUser, getGroup, listAllUsers,
//    listAllGroups, listGroupMemberUsers, getGroupMemberUsers (these need a ticket in the
//    OTAuthentication header).
// A failed call answers status 1 with the reason in diplayString (a SOAP fault for Authenticate).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace DirectoryServer
{
	public class Account
	{
		public string Id;
		public string Name;
		public string Password;
		public string Description;
		public bool IsGroup;
		public string Partition = "Default";
		public List<string> Members = new List<string>();
	}

	public class DirectoryServer : IDisposable
	{
		private const string V2 = "http://v2.services.dalmemex.alravia.com/";
		private const string Api = "urn:api.ecm.alravia.com";
		private const string AuthWs = "urn:authws.services.ecm.alravia.com";
		private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
		private readonly HttpListener m_listener = new HttpListener();
		private readonly Dictionary<string, string> m_tickets = new Dictionary<string, string>();
		private readonly object m_lock = new object();
		public readonly List<Account> Accounts = new List<Account>();

		public DirectoryServer(int port)
		{
			Port = port;
			Accounts.Add(new Account { Id = "admin@Default", Name = "admin", Password = "Admin!1", Description = "Administrator" });
			Accounts.Add(new Account { Id = "jdoe@Default", Name = "jdoe", Password = "Secret!1", Description = "John Doe" });
			Accounts.Add(new Account { Id = "scanners@Default", Name = "scanners", IsGroup = true, Description = "Scan operators", Members = { "jdoe@Default" } });
			m_listener.Prefixes.Add(Url + "/");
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
				string reply;
				int status = 200;
				try
				{
					if (context.Request.HttpMethod != "POST")
						reply = string.Empty;
					else
					{
						XDocument request;
						using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
							request = XDocument.Parse(reader.ReadToEnd());
						reply = Answer(request, ref status);
					}
				}
				catch (Exception e)
				{
					status = 500;
					reply = Fault(e.Message);
				}
				byte[] body = Encoding.UTF8.GetBytes(reply);
				context.Response.StatusCode = status;
				context.Response.ContentType = "text/xml; charset=utf-8";
				context.Response.ContentLength64 = body.Length;
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
		}

		private static string Value(XElement call, string name)
		{
			XElement e = call.Elements().FirstOrDefault(x => x.Name.LocalName == name);
			return e == null ? null : e.Value;
		}

		private Account Find(string nameOrId)
		{
			lock (m_lock)
				return Accounts.FirstOrDefault(a => string.Equals(a.Id, nameOrId, StringComparison.OrdinalIgnoreCase) || string.Equals(a.Name, nameOrId, StringComparison.OrdinalIgnoreCase));
		}

		private string Issue(Account account)
		{
			string ticket = Guid.NewGuid().ToString("N");
			lock (m_lock)
				m_tickets[ticket] = account.Id;
			return ticket;
		}

		private Account Holder(string ticket)
		{
			lock (m_lock)
				return ticket != null && m_tickets.ContainsKey(ticket) ? Find(m_tickets[ticket]) : null;
		}

		private string Answer(XDocument request, ref int status)
		{
			XElement call = request.Root.Element(Soap + "Body").Elements().First();
			XElement token = request.Descendants().FirstOrDefault(e => e.Name.LocalName == "AuthenticationToken");
			// Mono's WCF client writes the header with the data contract serializer (field names).
			if (token == null)
				token = request.Descendants().FirstOrDefault(e => e.Name.LocalName == "authenticationTokenField");
			m_headerToken = token == null ? null : token.Value;
			string op = call.Name.LocalName;
			switch (op)
			{
				case "helloAuthentication":
				case "helloUserGroup":
					return Envelope(op, new XElement("return", "Hello " + Value(call, "name")));
				case "getConfig":
					return Envelope(op, new XElement("return", new XElement("status", 0),
						Attribute("dalmemex.as.encryption.algorithm", "AES"), Attribute("dalmemex.as.encryption.keylength", "256"),
						Attribute("dalmemex.clock.variance", "300"), Attribute("dalmemex.server.time", DateTime.UtcNow.Ticks.ToString()),
						Attribute("dalmemex.as.tokenlogin.enabled", "false")));
				case "authenticateWithPassword":
				{
					Account user = Find(Value(call, "userName"));
					if (user == null || user.IsGroup || user.Password != Value(call, "password"))
						return Envelope(op, Failure("Invalid user name or password"));
					return Envelope(op, new XElement("return", new XElement("status", 0), new XElement("ticket", Issue(user)), new XElement("userId", user.Id)));
				}
				case "requestTicketForResourceWithClientData":
				{
					Account user = Holder(Value(call, "ticket"));
					if (user == null)
						return Envelope(op, Failure("The ticket is not valid"));
					string resourceTicket = Issue(user) + "\r\nuser=" + user.Id + ";resource=" + Value(call, "targetResourceId");
					return Envelope(op, new XElement("return", new XElement("status", 0), new XElement("ticket", resourceTicket), new XElement("userId", user.Id)));
				}
				case "Authenticate":
				{
					Account user = Find(Value(call, "userName"));
					if (user == null || user.IsGroup || user.Password != Value(call, "userPassword"))
					{
						status = 500;
						return Fault("Invalid user name or password");
					}
					XNamespace ns = AuthWs;
					return Envelope(new XElement(ns + "AuthenticateResponse", new XElement(ns + "AuthenticateResult", Issue(user))));
				}
			}

			// The user and group calls: the caller's ticket travels in the OTAuthentication header.
			if (Holder(token == null ? null : token.Value) == null)
				return Envelope(op, Failure("Authentication required"));
			List<Account> users, groups;
			lock (m_lock)
			{
				users = Accounts.Where(a => !a.IsGroup).ToList();
				groups = Accounts.Where(a => a.IsGroup).ToList();
			}
			string filter = Value(call, "filter");
			Func<Account, bool> matches = a => string.IsNullOrEmpty(filter) || filter == "*" || a.Name.IndexOf(filter.Trim('*'), StringComparison.OrdinalIgnoreCase) >= 0;
			switch (op)
			{
				case "getUser":
					return Listed(op, users.Where(a => a.Id == Value(call, "userID")), "listUsersResults", "users");
				case "getGroup":
					return Listed(op, groups.Where(a => a.Id == Value(call, "groupID")), "listGroupsResults", "groups");
				case "listAllUsers":
					return Listed(op, users.Where(matches), "listUsersResults", "users");
				case "listAllGroups":
					return Listed(op, groups.Where(matches), "listGroupsResults", "groups");
				case "listGroupMemberUsers":
				case "getGroupMemberUsers":
				{
					Account group = groups.FirstOrDefault(a => a.Id == Value(call, "groupID"));
					if (group == null)
						return Envelope(op, Failure("No such group"));
					return Listed(op, users.Where(u => group.Members.Contains(u.Id) && matches(u)), "listUsersResults", "users");
				}
				default:
					return Envelope(op, Failure("Operation " + op + " is not supported"));
			}
		}

		private static XElement Attribute(string id, string value)
		{
			return new XElement("configAttributes", new XElement("AttrId", id), new XElement("AttrValues", value));
		}

		private static XElement Failure(string message)
		{
			return new XElement("return", new XElement("diplayString", message), new XElement("status", 1));
		}

		private string Listed(string op, IEnumerable<Account> accounts, string result, string item)
		{
			XNamespace xsi = "http://www.w3.org/2001/XMLSchema-instance";
			return Envelope(op, new XElement("return", new XElement("status", 0), new XElement(result,
				accounts.Select(a => new XElement(item,
					new XElement("description", a.Description), new XElement("id", a.Id), new XElement("location", "cn=" + a.Name + ",ou=" + a.Partition),
					new XElement("name", a.Name), new XElement("objectClass", a.IsGroup ? "oTGroup" : "oTPerson"),
					new XElement("values", new XElement("name", "oTMemberOf"),
						Accounts.Where(g => g.Members.Contains(a.Id)).Select(g => new XElement("values", new XAttribute(xsi + "type", "xsd:string"),
							new XAttribute(XNamespace.Xmlns + "xsd", "http://www.w3.org/2001/XMLSchema"), g.Id))),
					new XElement("userPartitionID", a.Partition))))));
		}

		/// <summary>
		/// The ticket of the call being answered; it goes back in the OTAuthentication header.
		/// </summary>
		[ThreadStatic]
		private static string m_headerToken;

		private static string Envelope(string op, XElement result)
		{
			XNamespace ns = V2;
			return Envelope(new XElement(ns + (op + "Response"), result));
		}

		private static string Envelope(XElement body)
		{
			XNamespace api = Api;
			var envelope = new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Soap.NamespaceName),
				new XElement(Soap + "Header", new XElement(api + "OTAuthentication", new XElement(api + "AuthenticationToken", m_headerToken))),
				new XElement(Soap + "Body", body));
			// Line breaks in values (the resource ticket has one) are sent as character references,
			// so the reader gets them unchanged.
			var text = new StringWriter();
			using (var writer = System.Xml.XmlWriter.Create(text, new System.Xml.XmlWriterSettings { NewLineHandling = System.Xml.NewLineHandling.Entitize, OmitXmlDeclaration = true }))
				envelope.WriteTo(writer);
			return text.ToString();
		}

		private static string Fault(string message)
		{
			return new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Soap.NamespaceName),
				new XElement(Soap + "Body", new XElement(Soap + "Fault", new XElement("faultcode", "s:Server"), new XElement("faultstring", message)))).ToString(SaveOptions.DisableFormatting);
		}
	}

	public static class Program
	{
		/// <summary>
		/// DirectoryServer.exe &lt;port&gt;: serves until Enter is pressed.
		/// </summary>
		public static int Main(string[] args)
		{
			int port;
			if (args.Length != 1 || !int.TryParse(args[0], out port))
			{
				Console.WriteLine("usage: DirectoryServer.exe <port>");
				return 1;
			}
			using (var server = new DirectoryServer(port))
			{
				server.Start();
				Console.WriteLine("directory server stand-in at " + server.Url);
				Console.In.ReadLine();
			}
			return 0;
		}
	}
}
