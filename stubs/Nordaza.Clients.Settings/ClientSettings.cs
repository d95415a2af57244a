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
