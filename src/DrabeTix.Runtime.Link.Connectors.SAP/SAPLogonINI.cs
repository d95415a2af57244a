/*
 * Keeps a sorted catalog of SAP server parameter sets and converts between connection strings and
 * RfcConfigParameters. The catalog merges entries read from the SAP logon configuration with
 * user-defined servers stored in application settings. A single shared instance is created on
 * first access to Instance, which calls Init to fill servers from the configuration file and then
 * from custom, so a custom entry replaces a file entry of the same name. AddCustomServer and
 * DeleteCustomServer change only custom and the persisted settings. convertConfigParams writes
 * values wrapped in sepchar, and convertConnectionString reads that form back as well as plain and
 * quoted values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.ComponentModel;
using SAP.Middleware.Connector;
using DrabeTix.Runtime.Link.Connectors.SAP.Properties;

namespace DrabeTix.Runtime.Link.Connectors.SAP
{
    public class SAPLogonINI
    {
        static SAPLogonINI sli = null;
        /// <summary>
        /// Delimiter that convertConfigParams places around each value and that
        /// convertConnectionString recognizes right after '=', so values may contain spaces and
        /// quotes.
        /// </summary>
        static string sepchar = '\x7F'.ToString();
        public static string description = "Description";
        /// <summary>
        /// User-defined servers, loaded from Settings.Default.CustomServer and written back without
        /// PASSWD entries.
        /// </summary>
        private Dictionary<string, RfcConfigParameters> custom;
        /// <summary>
        /// Merged view of file and custom servers, rebuilt by Init in sorted key order.
        /// </summary>
        private Dictionary<string, RfcConfigParameters> servers = new Dictionary<string, RfcConfigParameters>();
        private Tracer trace = new Tracer(typeof(SAPLogonINI));
        /// <summary>
        /// Created lazily in Init on the first load attempt.
        /// </summary>
        private SapLogonIniConfiguration slic = null;
        private bool configurationLoaded;
        private static readonly string[] knownKeys = new string[] { "CLIENT", "LANG", "PASSWD", "USER" };


        public SAPLogonINI()
        {
            // An empty settings string means no custom servers were saved yet, so an empty
            // dictionary is used instead of deserializing.
            string servers = Settings.Default.CustomServer;
            if (servers.Length > 0)
            {
                custom = servers.Deserialize<Dictionary<string, RfcConfigParameters>>();
            }
            else
                custom = new Dictionary<string, RfcConfigParameters>();
        }


        /// <summary>
        ///  Instance of SapLogonIni
        /// </summary>
        public static SAPLogonINI Instance
        {
            get
            {
                // The instance is built on first access, and Init runs once at that point; later
                // calls return the same object.
                if (sli == null)
                {
                    sli = new SAPLogonINI();
                    sli.Init();
                }
                return sli;
            }
        }

        /// <summary>
        /// read sap parameters and put it in dictionary where the key is the description of the sap-server
        /// if a new custom sap server parameter exist, the value of the custom sap-server will overwrite the value from sap config file
        /// </summary>
        public void Init()
        {
            // Once configurationLoaded is set, further calls leave servers unchanged.
            if (configurationLoaded)
            {
                return;
            }

            // Entries are collected here first so that servers is replaced only after both sources
            // have been read.
            Dictionary<string, RfcConfigParameters> tempServer = new Dictionary<string, RfcConfigParameters>();

            try
            {
                if (slic == null)
                {
                    slic = SapLogonIniConfiguration.Create();
                }

                string[] conf = slic.GetEntries();

                trace.WriteFinest("Start loading SAP server from saplogo.ini/SAPUILandscape.xml");
                foreach (string key in conf)
                {
                    RfcConfigParameters rcp = slic.GetParameters(key);
                    trace.WriteFinest($"Server: {key}");
                    // Assigning by index lets a later entry with the same key replace an earlier
                    // one instead of throwing.
                    tempServer[key] = rcp;
                }
            }
            catch (Exception ex)
            {
                // Logs the message of the exception and of every inner exception. The second try
                // block still runs, so custom servers load even when the configuration file cannot
                // be read.
                do
                {
                    trace.WriteError(ex.Message);
                    ex = ex.InnerException;
                }
                while (ex != null);

                configurationLoaded = true;
            }

            try
            {
                trace.WriteFinest("Loading SAP server from user config");
                foreach (KeyValuePair<string, RfcConfigParameters> kp in custom)
                {
                    trace.WriteFinest($"Server: {kp.Key}");
                    // Custom entries are applied after the file entries, so a custom server with
                    // the same key overrides the file's parameters.
                    tempServer[kp.Key] = kp.Value;
                }

                List<string> keys = tempServer.Keys.ToList<string>();
                // Sorting the keys before refilling servers gives ServerList its alphabetical
                // insertion order.
                keys.Sort();

                servers.Clear();

                foreach (string key in keys)
                {
                    servers[key] = tempServer[key];
                }

                trace.WriteFinest("End loading SAP server");
            }
            catch (Exception ex)
            {
                do
                {
                    trace.WriteError(ex.Message);
                    ex = ex.InnerException;
                }
                while (ex != null);

                configurationLoaded = true;
            }
        }

        public static string Description => description;

        /// <summary>
        /// save custom sap-server parameters
        /// </summary>
        /// <param name="servername">key for sap parameter</param>
        /// <param name="conf">custom sap parameter dictionary of a sap-server</param>
        public void AddCustomServer(string servername, RfcConfigParameters conf)
        {
            if (custom.ContainsKey(servername))
            {
                custom[servername] = conf;
            }
            else
            {
                custom.Add(servername, conf);
            }

            // Every stored custom entry loses PASSWD before serialization, so passwords are not
            // written to settings. The caller's conf object is stored by reference, so its PASSWD
            // is removed as well.
            foreach(RfcConfigParameters server in custom.Values)
            {
                if (server.ContainsKey("PASSWD"))
                {
                    server.Remove("PASSWD");
                }
            }

            // servers is not updated here; only custom and the saved settings change.
            Settings.Default.CustomServer = custom.Serialize<Dictionary<string, RfcConfigParameters>>();
            Settings.Default.Save();
        }

        /// <summary>
        /// delete custom SAP server parameters from custom server list
        /// </summary>
        /// <param name="servername">key for custom sapserver dictionary</param>
        /// <returns>returns false, when servername was not unambiguos</returns>
        public bool DeleteCustomServer(string servername)
        {

            bool ret = false;
            // An unknown name changes nothing and returns false, and settings are saved only when
            // an entry was removed.
            if (custom.ContainsKey(servername))
            {
                custom.Remove(servername);
                ret = true;
                Settings.Default.CustomServer = custom.Serialize<Dictionary<string, RfcConfigParameters>>();
                Settings.Default.Save();
            }

            return ret;
        }

        public Dictionary<string, RfcConfigParameters> ServerList => servers;

        public Dictionary<string, RfcConfigParameters> CustomServerList => custom;

        public RfcConfigParameters getRfcConfigParameters(string server)
        {
            // A null, empty or unknown name yields a new empty parameter set. A known name returns
            // the stored instance itself, so changes to it alter the catalog.
            RfcConfigParameters ret = new RfcConfigParameters();
            if (!String.IsNullOrEmpty(server) && servers.ContainsKey(server))
            {
                ret = servers[server];
            }
            return ret;
        }

        /// <summary>
        /// Keys that mergeConfig leaves to the connection string rather than taking from the server
        /// entry.
        /// </summary>
        private List<string> ignoreKey = new List<string> { "USER", "PASSWD", "CLIENT", "LANG" };
        public static RfcConfigParameters convertConnectionString(string ConnectionString)
        {
            RfcConfigParameters param = new RfcConfigParameters();
            if (ConnectionString != null)
            {
                // Doubled quotes collapse to single quotes before parsing. Example: "ASHOST=host
                // SYSNR=00" gives key ASHOST at '=' index 6 and value "host" up to the space at
                // 11. Parsing resumes at 12 and gives SYSNR with "00" running to the end.
                string s = ConnectionString.Replace("\"\"", "\"");
                int startpos = 0;
                int endpos = 1;
                int lastpos = 0;
                try
                {
                    while (endpos < s.Length)
                    {
                        endpos = s.IndexOf('=', startpos);
                        // A missing '=' ends parsing; an '=' at position 0 also stops it because
                        // there is no key.
                        if (endpos > 0)
                        {
                            string key = s.Substring(startpos, endpos - startpos);

                            if (s.Substring(endpos + 1, 1) == sepchar)
                            {
                                startpos = endpos + 2;
                                endpos = s.IndexOf(sepchar, startpos, StringComparison.Ordinal);
                                lastpos = 2;
                            }
                            else if (s.Substring(endpos + 1, 1) == "\"")
                            {
                                // A quoted value ends at the next quote followed by a space, or at
                                // a final closing quote; lastpos 2 skips both characters.
                                startpos = endpos + 2;
                                endpos = s.IndexOf("\" ", startpos);
                                lastpos = 2;
                                if (endpos < 0 && s.EndsWith("\""))
                                {
                                    endpos = s.Length - 1;
                                }
                                else if (endpos < 0)
                                {
                                    break;
                                }
                            }
                            else
                            {
                                // A plain value runs to the next space or to the end of the
                                // string; lastpos 1 skips the space.
                                startpos = endpos + 1;
                                endpos = s.IndexOf(' ', startpos);
                                lastpos = 1;
                                if (endpos < 0)
                                {
                                    endpos = s.Length;
                                }
                            }
                            if (startpos >= 0)
                            {
                                int len = endpos - startpos;
                                // Empty values are dropped, so their keys do not appear in the
                                // result.
                                if (len > 0)
                                {
                                    string value = s.Substring(startpos, len);
                                    param.Add(key, value);
                                }
                            }
                            startpos = endpos + lastpos;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            return param;
        }

        /// <summary>
        /// create a connectionsting with encrypted password
        /// </summary>
        /// <param name="ConnectionString">an sap connectionstring with unencrypted password</param>
        /// <returns></returns>
        public static string EncryptPWinConnectionString(string ConnectionString)
        {
            string result = "";
            if (!String.IsNullOrEmpty(ConnectionString))
            {
                RfcConfigParameters pc = convertConnectionString(ConnectionString);
                // An empty string is returned when the input is empty, has no password, or the
                // password already carries the encrypted prefix, so callers get "" rather than the
                // original string.
                if (pc.ContainsKey(RfcConfigParameters.Password) && !pc[RfcConfigParameters.Password].StartsWith("DrabeTix.Encrypted.001."))
                {
                    result = convertConfigParams(SAPConnectionStringHelper.EncryptPassword(pc));
                }
            }
            return result;
        }

        public static string convertConfigParams(RfcConfigParameters cparam)
        {
            string result = "";
            foreach (KeyValuePair<string, string> kp in cparam)
            {
                // Each pair becomes key=<sep>value<sep> followed by a space; Trim removes the
                // final space. convertConnectionString parses this form back through its sepchar
                // branch.
                result += kp.Key + "=" + sepchar + kp.Value + sepchar + " ";
            }
            return result.Trim();
        }
        /// <summary>
        /// add connectionstring parameter to  sap server parameter, but only when connectionstring-parameters are missing in server-parameter
        /// and returns the resulting sap-server parameters
        /// </summary>
        /// <param name="server">a unambigous server name</param>
        /// <param name="connectionstring">sap connectionstring</param>
        /// <returns>resulting sap server parameters</returns>
        public RfcConfigParameters mergeConfig(string server, string connectionstring)
        {
            RfcConfigParameters result = convertConnectionString(connectionstring);

            // With no server name, the parsed connection string is returned unchanged.
            if (server == string.Empty)
            {
                return result;
            }

            RfcConfigParameters sr = getRfcConfigParameters(server);

            // Server values override connection-string values for every key except those in
            // ignoreKey. Example: connection string "ASHOST=a USER=u" and server entry ASHOST=b,
            // USER=v give ASHOST=b and USER=u. result is a new object, so the stored server entry
            // is not modified.
            foreach (KeyValuePair<string, string> kp in sr)
            {
                if (ignoreKey.Contains(kp.Key))
                {
                    continue;
                }
                if (!result.ContainsKey(kp.Key))
                {
                    result.Add(kp.Key, kp.Value);
                }
                else
                {
                    result[kp.Key] = kp.Value;
                }
            }

            // When the server has no stored parameters, the merged set is registered under that
            // name in servers.
            if (sr.Count == 0)
            {
                servers.Add(server, result);
            }

            return result;
        }
    }
}
