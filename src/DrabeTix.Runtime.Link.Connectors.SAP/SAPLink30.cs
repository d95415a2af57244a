/*
 * Wraps the SAP .NET Connector so the rest of the program shares one object for reaching SAP
 * destinations. The constructor loads the logon INI data and registers a SAPConfig as the
 * connector's destination configuration. GetDestination and Ping push that config's parameters for
 * a key before asking RfcDestinationManager for the destination. IsSSO decides whether credentials
 * can be skipped, and ToADOTable copies an RFC table into an ADO.NET DataTable. The config's
 * Changed flag is shared state: GetDestination reapplies parameters only while it is set and
 * clears it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Windows.Forms;
using SAP.Middleware.Connector;
using DrabeTix.Runtime.Link;
using System.Net.NetworkInformation;
using System.Globalization;
using System.Net;
namespace DrabeTix.Runtime.Link.Connectors.SAP
{
    public class SAPLink30
    {
        private RfcDestination dest;
        private SAPConfig sco;
        private static SAPLink30 instance;
        private Tracer trace = new Tracer(typeof(SAPLink30));
        private bool trycatch = false;
        private ICustomLink clink;
        private SecurityProtocolType securityProtocolType = IXRARIX.Base.ArchiveSecurityProtocolType.GetDefault();

        /// <summary>
        /// The INI data is initialised before the SAPConfig is built and registered. Any exception
        /// from registration is discarded, so construction still completes if registration fails.
        /// </summary>
        private SAPLink30()
        {
            SAPLogonINI.Instance.Init();
            this.sco = new SAPConfig();
            try
            {
                RfcDestinationManager.RegisterDestinationConfiguration(this.sco);
            }
            catch (Exception) { }
        }

        public SecurityProtocolType SecurityProtocolType
        {
            get { return securityProtocolType; }
            set { securityProtocolType = value; }

        }

        public SAPConfig SapConfig
        {
            get { return this.sco; }
        }

        /// <summary>
        /// Built on first read and then reused, so every caller shares the same SAPConfig and
        /// destination state.
        /// </summary>
        public static SAPLink30 Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SAPLink30();
                }
                return instance;
            }
        }

        public ICustomLink CurrentCustomLink
        {
            get { return this.clink; }
            set { this.clink = value; }
        }

        /// <summary>
        /// An empty key skips the lookup and returns null. For a non-empty key, the first lookup's
        /// exceptions are swallowed, but a second lookup follows unconditionally. Any failure there
        /// reaches the caller, as does a destination whose Repository is null.
        /// </summary>
        public RfcDestination GetDestination(string destinationKey)
        {
            this.dest = null;

            if (destinationKey.Length > 0)
            {
                // Parameters are only reapplied when the config reports a change, which avoids
                // resetting an unchanged destination on every call.
                if (this.sco.Changed)
                {
                    this.sco.SetParameters(destinationKey);
                }

                try
                {
                    this.dest = RfcDestinationManager.GetDestination(destinationKey);
                }
                catch (Exception)
                {

                }
                this.dest = RfcDestinationManager.GetDestination(destinationKey);
                if (this.dest.Repository == null)
                {
                    throw new Exception(Properties.Resources.UnableToGetSAPConnectorDestinationFromConnectionString);
                }
            }

            // Cleared even when the key was empty, so a pending change is dropped without being
            // applied.
            this.sco.Changed = false;

            return this.dest;
        }

        public RfcConfigParameters GetConfigParms(string destinationKey)
        {
            return sco.GetParameters(destinationKey);
        }

        /// <summary>
        /// Builds a fresh list on each read from the keys of the INI server list, in that
        /// dictionary's enumeration order.
        /// </summary>
        public List<string> availableHosts
        {
            get
            {
                List<string> hostNames = new List<string>();
                foreach (KeyValuePair<string, RfcConfigParameters> currentServer in SAPLogonINI.Instance.ServerList)
                {
                    hostNames.Add(currentServer.Key);
                }
                return hostNames;
            }
        }

        public event EventHandler ApplicationChanged;

        /// <summary>
        /// Nothing is stored; setting it only raises ApplicationChanged, passing the boxed bool as
        /// the sender.
        /// </summary>
        public bool BobApplication
        {
            set
            {
                if (this.ApplicationChanged != null)
                {
                    this.ApplicationChanged(value, new EventArgs());
                }
            }
        }

        public bool TryCatch
        {
            get { return trycatch; }
            set { trycatch = value; }
        }

        public bool IsSSO(string destinationKey)
        {
            return this.IsSSO(this.GetConfigParms(destinationKey), true);
        }

        /// <summary>
        /// Ticket handling wins when requested and enabled. Otherwise SNC must be configured with a
        /// mode other than "0", and SNC SSO must be absent or "1". For example, SNCMode "1" with
        /// SNCSSO "0" yields false, while SNCMode "1" with no SNCSSO yields true.
        /// </summary>
        public bool IsSSO(RfcConfigParameters conf, bool ticket)
        {
            bool sso = false;

            if (ticket && this.SapConfig.TicketHandling)
            {
                sso = true;
            }
            else if (conf.ContainsKey(RfcConfigParameters.SNCMode) && conf[RfcConfigParameters.SNCMode] != "0")
            {
                if (!conf.ContainsKey(RfcConfigParameters.SNCSSO) || conf[RfcConfigParameters.SNCSSO] == "1")
                {
                    sso = true;
                }
            }

            return sso;
        }

        /// <summary>
        /// An ICMP ping to the destination's application server host. Any exception, such as an
        /// unknown destination or unresolvable host, yields false rather than propagating.
        /// </summary>
        public bool SystemPing(String destinationKey)
        {
            bool systemPingSuccess = false;
            try
            {
                Ping sender = new Ping();
                string host = RfcDestinationManager.GetDestination(destinationKey).AppServerHost;
                
                PingReply reply = sender.Send(host);
                if (reply.Status == System.Net.NetworkInformation.IPStatus.Success)
                {
                    systemPingSuccess = true;
                }
            }
            catch (Exception) { }
            return systemPingSuccess;
        }

        public void Ping(string destinationKey)
        {
            try
            {
                RfcConfigParameters conf = this.GetConfigParms(destinationKey);

                // User and password are only required when neither ticket handling nor SNC single
                // sign-on applies, so an SSO setup passes with both empty.
                if (!this.IsSSO(conf, true))
                {
                    if (!conf.ContainsKey(RfcConfigParameters.User) || conf[RfcConfigParameters.User].Length == 0)
                    {
                        throw new Exception(Properties.Resources.UserNameEmpty);
                    }

                    if (!conf.ContainsKey(RfcConfigParameters.Password) || conf[RfcConfigParameters.Password].Length == 0)
                    {
                        throw new Exception(Properties.Resources.PasswordEmpty);
                    }
                }

                // Pushes the checked parameters for this key before the lookup, so the ping uses
                // exactly what was validated.
                this.SapConfig.SetParameters(destinationKey, conf);
                RfcDestinationManager.GetDestination(destinationKey).Ping();
            }
            catch (RfcAbapRuntimeException ex)
            {
                this.trace.WriteError("RfcAbapRuntimeException:");
                this.trace.WriteError("AbapMessageClass: " + ex.AbapMessageClass);
                this.trace.WriteError("AbapMessageNumber: " + ex.AbapMessageNumber);
                if (ex.AbapMessageParameters != null)
                {
                    foreach (string parm in ex.AbapMessageParameters)
                    {
                        this.trace.WriteError("AbapMessageParameters: " + parm);
                    }
                }
                this.trace.WriteError("AbapMessageType: " + ex.AbapMessageType);
                if (ex.InnerException != null)
                {
                    this.trace.WriteError("InnerException: " + ex.InnerException);
                }
                this.trace.WriteError("Key" + ex.Key);
                this.trace.WriteError("Message" + ex.Message);
                this.trace.WriteError("PlainText" + ex.PlainText);
                this.trace.WriteError("Source" + ex.Source);
                this.trace.WriteError("StackTrace" + ex.StackTrace);
                this.trace.WriteError("TargetSite" + ex.TargetSite);
                throw;
            }
        }

        /// <summary>
        /// Every column is created from its field name only, so each column holds strings. A table
        /// with no rows gives a DataTable with the columns and no rows.
        /// </summary>
        public DataTable ToADOTable(IRfcTable table)
        {
            DataTable retVal = new DataTable();
            //Create Columns
            for (int i = 0; i < table.Metadata.LineType.FieldCount; i++)
            {
                RfcElementMetadata meta = table.GetElementMetadata(i);
                retVal.Columns.Add(meta.Name);
            }

            //Fill Rows
            foreach (IRfcStructure row in table)
            {
                DataRow newrow = retVal.NewRow();
                for (int i = 0; i < table.Metadata.LineType.FieldCount; i++)
                {
                    RfcElementMetadata meta = table.GetElementMetadata(i);
                    // BCD fields are read as decimals and formatted with the en-US culture, so the
                    // decimal separator is always a dot. For example, 1234.5 becomes "1234.5" even
                    // when the current culture uses a comma. All other fields use the connector's
                    // string conversion.
                    if (meta.DataType == RfcDataType.BCD)
                    {
                        decimal value = row.GetDecimal(meta.Name);
                        newrow[meta.Name] = value.ToString(new CultureInfo("en-US"));
                    }
                    else
                    {
                        newrow[meta.Name] = row.GetString(meta.Name);
                    }
                }
                retVal.Rows.Add(newrow);
            }
            return retVal;
        }
    }
}
