using System;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;

namespace Nordaza.Clients.CommonLibrary
{
	/// <summary>
	/// Static helpers that build diagnostic text about the running Windows system; every public
	/// method catches its own failures and still returns a value.
	/// </summary>
	public class PlatformInfo
	{
		// this was changed to use DriveInfo, because the annoying local app data folder check would cause error
		// alert windows to show the win32 disk volume space details window. The call cannot be disabled.
		// DriveInfo bypasses this window, but doesn't seem to work everywhere, such as on SMB UNC shares.
		// NOTE: this stuff only works in .NET 4.0+ - WinXP is not supported so far ...
		public static string GetInfo()
		{
			string result = "";
			try
			{
				// Version comes from RtlGetVersion, so it is the real kernel version even when the
				// manifest makes Environment.OSVersion report an older one.
				result += GetOsVersionTrueNumber().ToString();

				// 32bit/64bit
				string arc = "";
				if (Environment.Is64BitOperatingSystem) arc = "64bit";
				else arc = "32bit";
				result = result + " (" + arc + ")";

				// cpu count (logical/threads)
				result = result + " @ " + Environment.ProcessorCount.ToString() + " logical";

				// disk space
				string dir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
				// The drive root of the local app data folder, e.g. "C:\\", is what gets reported
				// as the system disk.
				string root = Path.GetPathRoot(dir);
				DriveInfo di = new DriveInfo(Path.GetPathRoot(root));
				// Integer division by 1024 three times gives whole gigabytes, rounded down, so a
				// drive with 0.9 GB free shows 0.
				int free = (int)(di.AvailableFreeSpace / 1024 / 1024 / 1024);
				int size = (int)(di.TotalSize / 1024 / 1024 / 1024);
				result = result + " - " + root + " [" + free.ToString() + "/" + size.ToString() + "]";
			}
			catch (Exception)
			{
				// Whatever was appended before the failure stays in the result, and the question
				// marks only flag that the text is incomplete.
				result = result + " ??????";
				Trace.WriteLine("failed to collect platform specs", "3.LOGSEV");
			}
			return result;
		}

		/// <summary>
		/// Only NT versions 5.1 and above within major version 5 count here; 5.0 and every other
		/// major version return false.
		/// </summary>
		public static bool IsWinXP()
		{
			OperatingSystem osInfo = Environment.OSVersion;

			switch (osInfo.Platform)
			{
				case PlatformID.Win32NT:
					switch (osInfo.Version.Major)
					{
						case 5:
							switch (osInfo.Version.Minor)
							{
								case 0: return false; //Win2K
								case 1: return true; //WinXP
								case 2: return true; //Win2K3 WinXP x64
								default: return true;
							}
					}
					break;
			}
			return false;
		}

		// use native RtlGetVersion to get windows version number (i.e. Environment.OSVersion is not always needed version)
		[DllImport("ntdll.dll", SetLastError = true)]
		static extern int RtlGetVersion([In, Out] ref OSVERSIONINFOEX lpVersionInformation);
		// https://learn.microsoft.com/en-us/windows/win32/api/winnt/ns-winnt-rtl_osversioninfoexw
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		struct OSVERSIONINFOEX
		{
			/// <summary>
			/// Must be set to Marshal.SizeOf of this struct before the call, or RtlGetVersion
			/// rejects the buffer.
			/// </summary>
			public uint dwOSVersionInfoSize; // total size of struct
			public uint dwMajorVersion;
			public uint dwMinorVersion;
			public uint dwBuildNumber;
			public uint dwPlatformId;
			/// <summary>
			/// Fixed 128-character inline buffer so the managed layout matches the native
			/// RTL_OSVERSIONINFOEXW size.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
			public string szCSDVersion;
			public ushort wServicePackMajor;
			public ushort wServicePackMinor;
			public ushort wSuiteMask;
			public byte wProductType;
			public byte wReserved;
		}
		/// <summary>
		/// Starts from Environment.OSVersion as a fallback and replaces it only when RtlGetVersion
		/// returns STATUS_SUCCESS (0).
		/// </summary>
		public static System.Version GetOsVersionTrueNumber()
		{
			Version versionInfo = Environment.OSVersion.Version;
			try
			{
				OSVERSIONINFOEX osVersionInfo = new OSVERSIONINFOEX();
				osVersionInfo.dwOSVersionInfoSize = (uint)Marshal.SizeOf(osVersionInfo);
				int result = RtlGetVersion(ref osVersionInfo);
				if (result == 0)
				{
					// RtlGetVersion gives no revision, so the version has only three parts here
					// and Revision reads as -1.
					versionInfo = new Version((int)osVersionInfo.dwMajorVersion, (int)osVersionInfo.dwMinorVersion, (int)osVersionInfo.dwBuildNumber);
                    try
                    {
						using (RegistryKey windowsNT = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", false))
						{
							if (windowsNT != null)
							{
								string buildLabEx = (string)windowsNT.GetValue("BuildLabEx");
								if (!string.IsNullOrEmpty(buildLabEx))
								{
									// The second dot-separated field of BuildLabEx is used as the
									// revision, e.g. "22621.1.amd64fre..." gives revision 1.
									string[] buildLap = buildLabEx.Split(new char[] { '.' });
									if (buildLap.Length >= 2)
									{
										// A non-numeric field throws here and is caught below,
										// leaving the three-part version unchanged.
										int revisionSrc = int.Parse(buildLap[1]);
										// Only fills a missing revision; a revision already above
										// zero is never overwritten.
										if (versionInfo.Revision <= 0 && revisionSrc >= 0)
										{
											versionInfo = new Version(versionInfo.Major, versionInfo.Minor, versionInfo.Build, revisionSrc);
										}
									}
								}
							}
						}
					}
					catch (Exception ex)
					{
						Trace.WriteLine("error reading BuildLabEx", "2.LOGSEV");
						Trace.WriteLine(ex.ToString(), "2.LOGSEV");
					}
				}
				else
				{
					Trace.WriteLine("failed to get OS version from ntdll", "3.LOGSEV");
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("failed to get OS version: " + ex.ToString(), "3.LOGSEV");
			}
			return versionInfo;
		}

		// OS version string for windows 95 to windows 11
		public static string GetOsVersionDisplayString()
		{
			string windowsProductShort = "";
			string windowsProductDetails = "";
			Version windowsVersion = GetOsVersionTrueNumber();
			RegistryKey windowsNTKey = null;
			string arc = "";
			if (Environment.Is64BitOperatingSystem) arc = "64bit";
			else arc = "32bit";
			try
			{
				// https://stackoverflow.com/questions/2819934/detect-windows-7-hardware-virtualization-technology-via-c-sharp?rq=3
				// https://docs.microsoft.com/en-us/windows/win32/sysinfo/getting-the-system-version
				// https://docs.microsoft.com/en-us/windows/desktop/sysinfo/operating-system-version
				// https://stackoverflow.com/questions/14640341/how-do-i-identify-the-windows-version-7-vs-windows-vista-using-win32
				// use the registry to get the version details because GetVersionEx is hard-coded in exe manifest
				// NOTE: get details for x64 application targets on an x64 arch systems - running builds of x86 are wrong keys
				if (Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess)
					windowsNTKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
				else windowsNTKey = Registry.LocalMachine;
				// The subkey replaces the hive variable, so a null result leaves only the
				// version-number fallback.
				if (windowsNTKey != null) windowsNTKey = windowsNTKey.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
				if (windowsNTKey == null)
				{
					Trace.WriteLine("failed to open CurrentVersion", "2.LOGSEV");
					windowsProductShort = "Windows " + windowsVersion + " (" + arc + ")";
				}
				else
				{
					// get the registry detailed locale version string for each
					// ProductName,DisplayVersion: Microsoft Windows 11 Pro,21H2 (Pro/Home)
					try
					{
						string productName = (string)windowsNTKey.GetValue("ProductName");
						if (!string.IsNullOrEmpty(productName)) windowsProductShort = productName;
						else Trace.WriteLine("failed to read windows ProductName", "2.LOGSEV");
					}
					catch (Exception ex)
					{
						Trace.WriteLine("error reading windows ProductName", "2.LOGSEV");
						Trace.WriteLine(ex.ToString(), "2.LOGSEV");
					}
					// Registry ProductName wins; the numeric version is used only when it is
					// missing or unreadable.
					if (string.IsNullOrEmpty(windowsProductShort)) windowsProductShort = "Windows " + windowsVersion.ToString();
					// build up a details string per OS with version
					try
					{
						// Windows 10 and later show ReleaseId, then DisplayVersion in parentheses,
						// then the full build number.
						if (windowsVersion >= new Version(10, 0, 0))
						{
							try
							{
								string releaseId = (string)windowsNTKey.GetValue("ReleaseId");
								if (!string.IsNullOrEmpty(releaseId)) windowsProductDetails = releaseId;
								else Trace.WriteLine("failed to read windows ReleaseId", "7.LOGSEV");
							}
							catch (Exception ex)
							{
								Trace.WriteLine("error reading windows ReleaseId", "2.LOGSEV");
								Trace.WriteLine(ex.ToString(), "2.LOGSEV");
							}
							try
							{
								string releaseVs = (string)windowsNTKey.GetValue("DisplayVersion");
								if (!string.IsNullOrEmpty(releaseVs)) windowsProductDetails = windowsProductDetails + " (" + releaseVs + ")";
							}
							catch (Exception ex)
							{
								Trace.WriteLine("error reading windows DisplayVersion", "3.LOGSEV");
								Trace.WriteLine(ex.ToString(), "3.LOGSEV");
							}
							// Appended even when ReleaseId was missing, so the details can begin
							// with " (".
							windowsProductDetails = windowsProductDetails + " - " + windowsVersion.ToString();
						}
						else if (windowsVersion >= new Version(6, 2, 0))
						{
							windowsProductDetails = "Version " + windowsVersion.ToString();
						}
						else
						{
							// use service pack level from registry
							try
							{
								string csdVersion = (string)windowsNTKey.GetValue("CSDVersion");
								if (!string.IsNullOrEmpty(csdVersion)) windowsProductDetails = csdVersion + " - Version " + windowsVersion.ToString();
								else Trace.WriteLine("failed to read windows CSDVersion", "2.LOGSEV");
							}
							catch (Exception ex)
							{
								Trace.WriteLine("error reading windows CSDVersion", "2.LOGSEV");
								Trace.WriteLine(ex.ToString(), "2.LOGSEV");
							}
						}
					}
					catch (Exception ex)
					{
						Trace.WriteLine("failed to get OS version additional details: " + ex.ToString(), "3.LOGSEV");
						windowsProductDetails = windowsVersion.ToString();
					}
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("error opening windows CurrentVersion", "2.LOGSEV");
				Trace.WriteLine(ex.ToString(), "2.LOGSEV");
			}
			// The architecture suffix is added on every path, including after exceptions.
			windowsProductShort = windowsProductShort + " (" + arc + ")";
			if (string.IsNullOrEmpty(windowsProductDetails)) return windowsProductShort;
			else return windowsProductShort + " - " + windowsProductDetails;
		}
	}
}
