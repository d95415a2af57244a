// Stand-in for the SAP .NET connector's reader of the SAP logon list (saplogon.ini). It reads the
// file that SAPLOGON_INI_FILE names (else saplogon.ini in the application data folder's SAP\Common):
// entry n is Item<n> of the sections [Description] (its name), [Server] (ASHOST) and [Database] (SYSNR).
using System;
using System.Collections.Generic;
using System.IO;

namespace SAP.Middleware.Connector
{
    public class SapLogonIniConfiguration
    {
        private readonly Dictionary<string, RfcConfigParameters> entries = new Dictionary<string, RfcConfigParameters>();
        private readonly List<string> names = new List<string>();

        public static SapLogonIniConfiguration Create()
        {
            string file = Environment.GetEnvironmentVariable("SAPLOGON_INI_FILE");
            if (string.IsNullOrEmpty(file))
                file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SAP", "Common", "saplogon.ini");
            if (!File.Exists(file))
                throw new FileNotFoundException("The SAP logon configuration was not found.", file);
            return new SapLogonIniConfiguration(File.ReadAllLines(file));
        }

        private SapLogonIniConfiguration(string[] lines)
        {
            Dictionary<string, Dictionary<string, string>> sections = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
            Dictionary<string, string> section = null;
            foreach (string raw in lines)
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                    sections[line.Substring(1, line.Length - 2)] = section = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                else if (section != null && line.Contains("="))
                    section[line.Substring(0, line.IndexOf('=')).Trim()] = line.Substring(line.IndexOf('=') + 1).Trim();
            }
            Dictionary<string, string> descriptions;
            if (!sections.TryGetValue("Description", out descriptions))
                return;
            foreach (KeyValuePair<string, string> item in descriptions)
            {
                RfcConfigParameters parameters = new RfcConfigParameters();
                parameters[RfcConfigParameters.Name] = item.Value;
                AddFrom(sections, "Server", item.Key, parameters, RfcConfigParameters.AppServerHost);
                AddFrom(sections, "Database", item.Key, parameters, RfcConfigParameters.SystemNumber);
                entries[item.Value] = parameters;
                names.Add(item.Value);
            }
        }

        private static void AddFrom(Dictionary<string, Dictionary<string, string>> sections, string name, string item, RfcConfigParameters parameters, string key)
        {
            Dictionary<string, string> section;
            string value;
            if (sections.TryGetValue(name, out section) && section.TryGetValue(item, out value) && value.Length > 0)
                parameters[key] = value;
        }

        public string[] GetEntries()
        {
            return names.ToArray();
        }

        public RfcConfigParameters GetParameters(string entry)
        {
            RfcConfigParameters parameters;
            return entries.TryGetValue(entry, out parameters) ? parameters : null;
        }
    }
}
