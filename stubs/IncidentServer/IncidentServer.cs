// Stand-in for the SAP incident server (outside this suite) that the incident report dialog of
// Nordaza.Clients.Measures (207's ReportIncident) posts to at Protocol://IncidentServer:PortNumber/.
// It listens on 127.0.0.1 at the port it is given and keeps each incident it receives (the form
// fields "text", "logFileName" and "logFile") in a folder of its own, <folder>/Incident<n>: the text
// as incident.txt and the log file under its name; it answers with the folder's name.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

namespace IncidentServer
{
	public class IncidentServer : IDisposable
	{
		private readonly HttpListener m_listener = new HttpListener();
		private readonly string m_folder;

		public IncidentServer(int port, string folder)
		{
			Port = port;
			m_folder = Path.GetFullPath(folder);
			m_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		}

		public int Port { get; private set; }

		/// <summary>Usage: IncidentServer.exe [port (8080)] [folder (./Incidents)]</summary>
		public static void Main(string[] args)
		{
			using (IncidentServer server = new IncidentServer(args.Length > 0 ? int.Parse(args[0]) : 8080, args.Length > 1 ? args[1] : "Incidents"))
			{
				server.Start();
				Console.WriteLine("Incident server on http://127.0.0.1:{0}/, incidents in {1}; Enter ends it.", server.Port, server.m_folder);
				Console.ReadLine();
			}
		}

		public void Start()
		{
			Directory.CreateDirectory(m_folder);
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
				int status = 200;
				string answer;
				try
				{
					answer = Keep(context.Request);
				}
				catch (Exception e)
				{
					status = 500;
					answer = e.Message;
				}
				byte[] body = Encoding.UTF8.GetBytes(answer);
				context.Response.StatusCode = status;
				context.Response.ContentType = "text/plain; charset=utf-8";
				context.Response.ContentLength64 = body.Length;
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
		}

		/// <summary>Writes the posted incident into a new folder and returns its name.</summary>
		private string Keep(HttpListenerRequest request)
		{
			if (request.HttpMethod != "POST") throw new InvalidOperationException("An incident is posted.");
			NameValueCollection incident;
			using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
				incident = HttpUtility.ParseQueryString(reader.ReadToEnd(), Encoding.UTF8);
			lock (this)
			{
				string name = "Incident" + (Directory.GetDirectories(m_folder).Length + 1);
				string folder = Directory.CreateDirectory(Path.Combine(m_folder, name)).FullName;
				File.WriteAllText(Path.Combine(folder, "incident.txt"), incident["text"] ?? string.Empty);
				if (incident["logFileName"] != null)
					File.WriteAllText(Path.Combine(folder, Path.GetFileName(incident["logFileName"])), incident["logFile"] ?? string.Empty);
				return name;
			}
		}
	}
}
