/*
 * Holds remoting constants and the base port read from the per-user registry.
 */
using Microsoft.Win32;


namespace Nordaza.Scan.Extension.SC2SAP
{
    public class Params
    {
        public const string Url = "SC2SAP.rem";
        public const string APPLICATION_MUTEX = "EnterpriseScanRunning";
        private const int _Port = 11989;
        public static int BasePort
        {
            get
            {
                // Any failure returns 11989: a missing key makes key null so the call throws, and
                // a value that is not an int fails the cast.
                try {
                RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan\\HKLM\\Extensions\\Nordaza.Scan.Extension.SC2SAP.Extension");
                return (int)key.GetValue("Port", _Port);
                }
                catch
                {
                    return _Port;
                }
            }
        }


    }
}
