// Stand-in for Microsoft SQL Server (not part of this suite): listens on 127.0.0.1 and speaks the TDS 7.4
// that the managed System.Data.SqlClient sends; each database is one SQLite file in the data folder.
// Where a connection string names an instance, the SQL Browser's UDP 1434 answer gives this port.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 1433;
			string folder = Path.GetFullPath(args.Length > 1 ? args[1] : "SqlServerData");
			Directory.CreateDirectory(folder);
			var databases = new Databases(folder);
			var listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			port = ((IPEndPoint)listener.LocalEndpoint).Port;
			StartBrowser(port);
			try
			{
				// "localhost" may be tried as ::1 first
				var listener6 = new TcpListener(IPAddress.IPv6Loopback, port);
				listener6.Start();
				new Thread(() => Accept(listener6, databases)) { IsBackground = true }.Start();
			}
			catch (SocketException)
			{
			}
			Console.WriteLine("SQL Server stand-in listening on 127.0.0.1," + port + ", databases in " + folder);
			Console.Out.Flush();
			Accept(listener, databases);
			return 0;
		}

		private static int spid = 51;

		private static void Accept(TcpListener listener, Databases databases)
		{
			while (true)
			{
				TcpClient client = listener.AcceptTcpClient();
				client.NoDelay = true;
				var session = new TdsSession(client, databases, Interlocked.Increment(ref spid));
				new Thread(session.Run) { IsBackground = true }.Start();
			}
		}

		/// <summary>Answers the SQL Browser's instance query (CLNT_UCAST_INST) with this server's TCP port, for any instance name.</summary>
		private static void StartBrowser(int port)
		{
			UdpClient udp;
			try
			{
				udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 1434));
			}
			catch (SocketException e)
			{
				Console.WriteLine("SQL Browser port 1434 not taken: " + e.Message);
				return;
			}
			new Thread(() =>
			{
				while (true)
				{
					var from = new IPEndPoint(IPAddress.Any, 0);
					byte[] request = udp.Receive(ref from);
					if (request.Length < 1 || (request[0] != 0x04 && request[0] != 0x03 && request[0] != 0x02))
						continue;
					string instance = request[0] == 0x04 ? Encoding.ASCII.GetString(request, 1, request.Length - 1).TrimEnd('\0') : "MSSQLSERVER";
					string text = "ServerName;" + Environment.MachineName + ";InstanceName;" + instance + ";IsClustered;No;Version;11.0.2100.60;tcp;" + port + ";;";
					byte[] body = Encoding.ASCII.GetBytes(text);
					byte[] answer = new byte[body.Length + 3];
					answer[0] = 0x05;
					answer[1] = (byte)body.Length;
					answer[2] = (byte)(body.Length >> 8);
					Buffer.BlockCopy(body, 0, answer, 3, body.Length);
					udp.Send(answer, answer.Length, from);
				}
			}) { IsBackground = true }.Start();
		}
	}
}
