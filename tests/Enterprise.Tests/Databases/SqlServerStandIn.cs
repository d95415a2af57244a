using System;
using System.Diagnostics;
using System.IO;

namespace Enterprise.Tests
{
	/// <summary>
	/// The SQL Server stand-in (stubs/SqlServer) as its own process on a free loopback port (or the one given), its databases
	/// in a fresh folder; Dispose ends it. Connection strings use an SQL login, as runs here must.
	/// </summary>
	public sealed class SqlServerStandIn : IDisposable
	{
		private readonly Process process;

		/// <summary>The SQL login that connection strings and settings name (the stand-in takes any).</summary>
		public const string User = "sa";
		public const string Password = "StandIn-1";

		public int Port { get; }
		public string Folder { get; }

		private SqlServerStandIn(Process process, int port, string folder)
		{
			this.process = process;
			Port = port;
			Folder = folder;
		}

		public static SqlServerStandIn Start(int onPort = 0)
		{
			string folder = TestFiles.NewFolder();
			string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SqlServer.exe");
			var start = new ProcessStartInfo("mono", "\"" + exe + "\" " + onPort + " \"" + folder + "\"")
			{
				UseShellExecute = false,
				RedirectStandardOutput = true,
			};
			Process process = Process.Start(start);
			// first line: "SQL Server stand-in listening on 127.0.0.1,<port>, ..."
			string line = process.StandardOutput.ReadLine() ?? "";
			while (line.StartsWith("SQL Browser"))
				line = process.StandardOutput.ReadLine() ?? "";
			int at = line.IndexOf("127.0.0.1,", StringComparison.Ordinal);
			if (at < 0)
			{
				process.Kill();
				throw new InvalidOperationException("The SQL Server stand-in did not start: " + line);
			}
			string port = line.Substring(at + 10).Split(',')[0];
			// what the server prints later (errors of its own) is read away, so that it never waits on a full pipe
			new System.Threading.Thread(() => { while (process.StandardOutput.ReadLine() != null) { } }) { IsBackground = true }.Start();
			return new SqlServerStandIn(process, int.Parse(port), folder);
		}

		/// <summary>The server as a connection string's data source names it.</summary>
		public string DataSource => "127.0.0.1," + Port;

		public string ConnectionString(string database = "master")
		{
			return "Data Source=" + DataSource + ";Initial Catalog=" + database + ";User ID=" + User + ";Password=" + Password + ";Pooling=false";
		}

		public void Dispose()
		{
			try
			{
				if (!process.HasExited)
					process.Kill();
				process.WaitForExit(5000);
			}
			catch (InvalidOperationException)
			{
			}
			process.Dispose();
			try
			{
				Directory.Delete(Folder, true);
			}
			catch (IOException)
			{
			}
		}
	}
}
