// Stand-in for Nordaza.Scan.Sysinfo.Query (the native system information library of the scan
// clients): what the machine, its locale and the installed components are, read through .NET.
// The usage metering (concurrent users, usage reports) has no server here and reports nothing.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace Nordaza.Scan.Sysinfo
{
	public static class Query
	{
		/// <summary>The build of the running program.</summary>
		public static string BuildNumber
		{
			get { return EntryAssembly.GetName().Version.ToString(); }
		}

		private static Assembly EntryAssembly
		{
			get { return Assembly.GetEntryAssembly() ?? typeof(Query).Assembly; }
		}

		/// <summary>The name and version of each assembly beside the program ("name version; ...").</summary>
		public static string GetComponentRevisions(bool includeSystem)
		{
			StringBuilder text = new StringBuilder();
			string folder = Path.GetDirectoryName(EntryAssembly.Location);
			foreach (string file in Directory.GetFiles(folder, "*.dll"))
			{
				FileVersionInfo info = FileVersionInfo.GetVersionInfo(file);
				if (!includeSystem && Path.GetFileName(file).StartsWith("System.", StringComparison.OrdinalIgnoreCase))
					continue;
				text.AppendFormat("{0} {1}; ", Path.GetFileNameWithoutExtension(file), info.FileVersion);
			}
			return text.ToString().TrimEnd(' ', ';');
		}

		/// <summary>The culture, UI culture and time zone of this process.</summary>
		public static string GetLocaleInfo()
		{
			return string.Format("culture {0}, UI culture {1}, time zone {2}", CultureInfo.CurrentCulture.Name,
				CultureInfo.CurrentUICulture.Name, TimeZoneInfo.Local.Id);
		}

		/// <summary>The MD5 hash (hex) of the fully qualified host name, so logs name no host.</summary>
		public static string GetHostFQDN_MD5()
		{
			string fqdn = Dns.GetHostEntry(Dns.GetHostName()).HostName;
			using (MD5 md5 = MD5.Create())
			{
				byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(fqdn.ToLowerInvariant()));
				return BitConverter.ToString(hash).Replace("-", "");
			}
		}

		/// <summary>The processor count and the instruction sets the processor reports.</summary>
		public static string GetCpuCapabilities()
		{
			string flags = string.Empty;
			if (File.Exists("/proc/cpuinfo"))
			{
				foreach (string line in File.ReadAllLines("/proc/cpuinfo"))
				{
					if (line.StartsWith("flags"))
					{
						foreach (string flag in new[] { "sse2", "sse4_2", "avx", "avx2" })
							if ((" " + line + " ").Contains(" " + flag + " "))
								flags += " " + flag;
						break;
					}
				}
			}
			return Environment.ProcessorCount + " processors" + flags;
		}

		/// <summary>Usage metering of concurrent users: no metering server here, nothing is counted.</summary>
		public static bool ConcurrentUsersESC(bool report)
		{
			return false;
		}

		/// <summary>Usage metering of the application: no metering server here, nothing is reported.</summary>
		public static bool CheckAppMoP_ESC(bool report, ref int requestsLeft)
		{
			requestsLeft = 0;
			return false;
		}

		/// <summary>The product's name, version, comments and copyright from the program's attributes.</summary>
		public static void ArpInfoEnterpriseScan(ref string appName, ref string version, ref string comments, ref string copyright)
		{
			Assembly assembly = EntryAssembly;
			AssemblyProductAttribute product = (AssemblyProductAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyProductAttribute));
			AssemblyDescriptionAttribute description = (AssemblyDescriptionAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyDescriptionAttribute));
			AssemblyCopyrightAttribute copy = (AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyCopyrightAttribute));
			appName = product != null ? product.Product : assembly.GetName().Name;
			version = assembly.GetName().Version.ToString();
			comments = description != null ? description.Description : string.Empty;
			copyright = copy != null ? copy.Copyright : string.Empty;
		}
	}
}
