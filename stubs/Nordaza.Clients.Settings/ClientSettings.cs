// Stand-in for the client settings library (Nordaza.Clients.Settings) that the scan clients use;
// its source is not part of this suite. Members are those the clients call. The values live in
// the current user's registry under ClientSettings.KeyPath.
using System;
using System.Globalization;
using Microsoft.Win32;

namespace Nordaza.Clients.Settings
{
	internal static class ClientSettings
	{
		public const string KeyPath = @"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\Clients";

		public static object Read(string name)
		{
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KeyPath))
				return key == null ? null : key.GetValue(name);
		}

		public static void Write(string name, object value)
		{
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyPath))
				key.SetValue(name, value);
		}
	}

	/// <summary>
	/// The culture the client shows its texts in: the "Language" value (an LCID) when it is set,
	/// else the user's UI culture.
	/// </summary>
	public static class ClientCulture
	{
		public static CultureInfo CultureInfo
		{
			get
			{
				object lcid = ClientSettings.Read("Language");
				return lcid == null ? CultureInfo.CurrentUICulture : new CultureInfo(Convert.ToInt32(lcid));
			}
		}
	}

	/// <summary>
	/// The measurement unit the client shows: 0 follows the system, 1 millimetres, 2 inches.
	/// </summary>
	public interface IMeasurementSettings
	{
		int Measurement { get; set; }
	}

	public class MeasurementSettings : IMeasurementSettings
	{
		public int Measurement
		{
			get
			{
				object value = ClientSettings.Read("Measurement");
				return value == null ? 0 : Convert.ToInt32(value);
			}
			set { ClientSettings.Write("Measurement", value); }
		}
	}
}

namespace Nordaza.Clients.Settings
{
	/// <summary>
	/// Where the scan client reaches the document pipeline: a local one (host, directory) or a
	/// remote one (host, protocol, port). Each value is kept for the machine (HKLM) and as the
	/// user's preference (HKCU) under ServerConnectionSettings.KeyPath; a value not set reads null.
	/// </summary>
	public interface IServerConnectionSettings
	{
		string DPHOST_Machine { get; set; }
		string DPHOST_User { get; set; }
		string DPDIR_Machine { get; set; }
		string DPDIR_User { get; set; }
		string RemoteDPLESPort_Machine { get; set; }
		string RemoteDPLESPort_User { get; set; }
		string RemoteDPLESProtocol_Machine { get; set; }
		string RemoteDPLESProtocol_User { get; set; }
		string RemoteInterfaceMode_Machine { get; set; }
		string RemoteInterfaceMode_User { get; set; }
		/// <summary>"True" when the user's pipeline preferences apply, else "False".</summary>
		string DpUserOverride { get; set; }
		/// <summary>The mode in force: the user's when DpUserOverride is "True" and it is set, else the machine's.</summary>
		string RemoteInterfaceMode { get; }
	}

	public class ServerConnectionSettings : IServerConnectionSettings
	{
		public const string KeyPath = @"Software\NORDAZA\NORDAZA_ARCHIVE\6.0\Scan\DocumentPipeline";

		private static string Read(RegistryKey hive, string name)
		{
			using (RegistryKey key = hive.OpenSubKey(KeyPath))
				return key == null ? null : key.GetValue(name) as string;
		}

		private static void Write(RegistryKey hive, string name, string value)
		{
			using (RegistryKey key = hive.CreateSubKey(KeyPath))
				key.SetValue(name, value ?? string.Empty);
		}

		public string DPHOST_Machine { get { return Read(Registry.LocalMachine, "DPHOST"); } set { Write(Registry.LocalMachine, "DPHOST", value); } }
		public string DPHOST_User { get { return Read(Registry.CurrentUser, "DPHOST"); } set { Write(Registry.CurrentUser, "DPHOST", value); } }
		public string DPDIR_Machine { get { return Read(Registry.LocalMachine, "DPDIR"); } set { Write(Registry.LocalMachine, "DPDIR", value); } }
		public string DPDIR_User { get { return Read(Registry.CurrentUser, "DPDIR"); } set { Write(Registry.CurrentUser, "DPDIR", value); } }
		public string RemoteDPLESPort_Machine { get { return Read(Registry.LocalMachine, "RemoteDPLESPort"); } set { Write(Registry.LocalMachine, "RemoteDPLESPort", value); } }
		public string RemoteDPLESPort_User { get { return Read(Registry.CurrentUser, "RemoteDPLESPort"); } set { Write(Registry.CurrentUser, "RemoteDPLESPort", value); } }
		public string RemoteDPLESProtocol_Machine { get { return Read(Registry.LocalMachine, "RemoteDPLESProtocol"); } set { Write(Registry.LocalMachine, "RemoteDPLESProtocol", value); } }
		public string RemoteDPLESProtocol_User { get { return Read(Registry.CurrentUser, "RemoteDPLESProtocol"); } set { Write(Registry.CurrentUser, "RemoteDPLESProtocol", value); } }
		public string RemoteInterfaceMode_Machine { get { return Read(Registry.LocalMachine, "RemoteInterfaceMode"); } set { Write(Registry.LocalMachine, "RemoteInterfaceMode", value); } }
		public string RemoteInterfaceMode_User { get { return Read(Registry.CurrentUser, "RemoteInterfaceMode"); } set { Write(Registry.CurrentUser, "RemoteInterfaceMode", value); } }

		public string DpUserOverride
		{
			get { return Read(Registry.CurrentUser, "DpUserOverride") ?? "False"; }
			set { Write(Registry.CurrentUser, "DpUserOverride", value); }
		}

		public string RemoteInterfaceMode
		{
			get
			{
				string user = RemoteInterfaceMode_User;
				return DpUserOverride.ToUpper() == "TRUE" && user != null ? user : RemoteInterfaceMode_Machine;
			}
		}
	}
}
