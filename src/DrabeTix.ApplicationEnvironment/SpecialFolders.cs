/*
 * Resolves and caches three folder paths: common application data, temp and trace root. Each comes
 * from a registry value read with RegistryEx.GetValue6432 and falls back to a system location. All
 * three getters share one lock and cache their results in static fields, so the registry is read
 * again only while the stored value is empty. GetTraceRootPath calls GetCommonApplicationDataPath
 * inside the same lock, which works because .NET monitors are reentrant.
 */
using System;
using Microsoft.Win32;
using System.IO;

namespace DrabeTix.ApplicationEnvironment
{
	public class SpecialFolders
	{
		static object syncObj = new object();

		static string commonApplicationDataPath = string.Empty;
		const string regKeyCommonApplicationDataPath = "CommonApplicationDataPath";

		static string tempPath = string.Empty;
		const string regKeyTempPath = "TempPath";

		static string traceRootPath = string.Empty;

		static string companyName = "AlraVia";
		static readonly string regPathAlraVia = @"SOFTWARE\" + companyName;
		static readonly string regPathCommon = Path.Combine(regPathAlraVia, "Capture Common");


		public static string GetCommonApplicationDataPath()
		{
			lock (syncObj)
			{
				if (string.IsNullOrEmpty(commonApplicationDataPath))
				{
					// Registry errors are swallowed, so a missing or unreadable key falls back to
					// the system CommonApplicationData folder; an empty registry string also falls
					// back.
					try
					{
						object regValue = RegistryEx.GetValue6432(regPathCommon, regKeyCommonApplicationDataPath);
						if (regValue != null)
						{
							commonApplicationDataPath = regValue.ToString();
						}
					}
					catch
					{
					}

					if (string.IsNullOrEmpty(commonApplicationDataPath))
					{
						commonApplicationDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
					}
				}
				return commonApplicationDataPath;
			}
		}

		/// <summary>
		/// Fixed "AlraVia" folder under the resolved common data path.
		/// </summary>
		public static string GetCompanyCommonApplicationDataPath()
		{
			return Path.Combine(GetCommonApplicationDataPath(), "AlraVia");
		}

		public static string GetTempPath()
		{
			lock (syncObj)
			{
				if (string.IsNullOrEmpty(tempPath))
				{
					try
					{
						object regValue = RegistryEx.GetValue6432(regPathCommon, regKeyTempPath);
						if (regValue != null)
						{
							tempPath = regValue.ToString();
						}
					}
					catch
					{
					}

					// Same fallback pattern: an empty or unreadable TempPath value yields the
					// current user's temp path from Path.GetTempPath.
					if (string.IsNullOrEmpty(tempPath))
					{
						tempPath = System.IO.Path.GetTempPath();
					}
				}
				return tempPath;
			}
		}

		/// <summary>
		/// Order: the company key, then the Lorvidex key, then CommonApplicationData\AlraVia\Trace.
		/// </summary>
		public static string GetTraceRootPath()
		{
			lock (syncObj)
			{
				if (string.IsNullOrEmpty(traceRootPath))
				{
					if (string.IsNullOrEmpty(traceRootPath))
					{
						try
						{
							// The company key's TraceRootPath takes precedence; the second vendor
							// key is consulted only when the first yields nothing.
							object regValue = RegistryEx.GetValue6432(@"SOFTWARE\" + companyName, "TraceRootPath");
							if (regValue != null)
							{
								traceRootPath = regValue.ToString();
							}
						}
						catch
						{
						}
					}

					if (string.IsNullOrEmpty(traceRootPath))
					{
						try
						{
							object regValue = RegistryEx.GetValue6432(@"SOFTWARE\Lorvidex", "TraceRootPath");
							if (regValue != null)
							{
								traceRootPath = regValue.ToString();
							}
						}
						catch
						{
						}
					}

					if (string.IsNullOrEmpty(traceRootPath))
					{
						// The final fallback builds <common data>\<companyName>\Trace, where the
						// common data path may itself come from the registry.
						traceRootPath = Path.Combine(Path.Combine(GetCommonApplicationDataPath(), companyName), "Trace");
					}
				}
				return traceRootPath;
			}
		}
	}
}
