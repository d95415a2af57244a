/*
 * Holds the settings of one SAP link and mirrors several of them into the shared
 * SAPLink30.Instance, so setting TryCatch, BobApplication, TicketHandling, TicketIssuerUrl or
 * SecurityProtocolType changes process-wide state as well as this object. The connection string is
 * stored with its password encrypted, and ConnectionStringEnc converts between that stored form
 * and a decrypted, normalized form. Check and SystemCheck merge the system name and connection
 * string into RFC parameters, register them under DestinationKey, test the connection, and write
 * the merged parameters back as the stored string.
 */
using System;
using DrabeTix.Diagnostics;
using DrabeTix.Runtime.Link;
using System.Xml.Serialization;
using System.Windows.Forms;
using SAP.Middleware.Connector;
using DrabeTix.Runtime.Link.Connectors.SAP.Properties;

namespace DrabeTix.Runtime.Link.Connectors.SAP {
    [Serializable]
    public class SAPLinkConfiguration : ICustomLinkConfiguration {
        private LoginSource loginSource = LoginSource.ConnectionStringDirect;
        private string systemName;
        private string connectionString = "";

        /// <summary>
        /// Defaults to true only in this field; SAPLink30.Instance.TryCatch changes only when the
        /// setter runs.
        /// </summary>
        private bool trycatch = true;
        private bool bobapplication;
        private bool ticketHandling = false;
        private string uniqueDestinationKey = "";

        private string ticketIssuerUrl = "";

        public LoginSource LoginSource {
            get { return loginSource; }
            set { loginSource = value; }
        }

        /// <summary>
        /// Eigenschaft SecurityProtocolType
        /// Zu verwendendes Verschlüsselungsprotokoll.
        /// Erstmals möglich z.B. ab Release 7.0 laut SA100447035.
        /// Kann zum Beispiel auf den Wert
        /// System.Net.SecurityProtocolType.Tls12 gesetzt werden.
        /// </summary>
        public System.Net.SecurityProtocolType SecurityProtocolType {
            // There is no backing field, so every configuration object reads and writes the same
            // shared setting.
            get { return SAPLink30.Instance.SecurityProtocolType; }
            set { SAPLink30.Instance.SecurityProtocolType = value; }
        }

        public string SystemName
        {
            get { return systemName; }
            set { systemName = value; }
        }

        public string DestinationKey
        {
            get {
                // The first read while the key is empty assigns a random GUID, giving each
                // configuration its own destination name. A key set to null stays null, because
                // only the empty string triggers this.
                if (uniqueDestinationKey == "") {
                    uniqueDestinationKey = Guid.NewGuid().ToString();
                }
                return uniqueDestinationKey; 
            }
            set { uniqueDestinationKey = value; }
        }

        /// <summary>
        /// Excluded from XML serialization, so a deserialized object keeps the default true and
        /// does not push a stored value to SAPLink30.
        /// </summary>
        [XmlIgnore]
        public bool TryCatch {
            get { return trycatch; }
            set {
                trycatch = value;
                SAPLink30.Instance.TryCatch = value;
            }
        }

        public bool BobApplication
        {
            get { return bobapplication; }
            set {
                bobapplication = value;
                SAPLink30.Instance.BobApplication = value;
            }
        }

        public string TicketIssuerUrl
        {
            get { return ticketIssuerUrl; }
            set {
                ticketIssuerUrl = value;
                SAPLink30.Instance.SapConfig.SSO2TicketUrl = value;
            }
        }

        public bool TicketHandling
        {
            get { return ticketHandling; }
            set {
                ticketHandling = value;
                SAPLink30.Instance.SapConfig.TicketHandling = value;
            }
        }

        /// <summary>
        /// Eigenschaft ConnectionStringEnc, die den Value im Format 
        /// ASHOST=&lt;host&gt;;SYSNR=00;CLIENT=001;PASSWD=DrabeTix.Encrypted.001.&lt;...&gt;.DrabeTix
        /// zurueckliefert mit entschluesseltem Passwort.
        /// </summary>
        [XmlIgnore]
        public string ConnectionStringEnc {
            get {
                // Decrypts the stored password, parses the string into RfcConfigParameters and
                // formats it back, which yields the normalized parameter string with a plain
                // password.
                return SAPLogonINI.convertConfigParams(SAPLogonINI.convertConnectionString(
                    SAPConnectionStringHelper.DecryptPassword(ConnectionString)));
            }
            // Encrypts first and then goes through the ConnectionString setter, which keeps the
            // value unchanged because the password now carries the encrypted markers.
            set { ConnectionString = SAPConnectionStringHelper.EncryptPassword(value); }
        }
        /// <summary>
        /// Eigenschaft ConnectionString, die den Value im Format
        /// ASHOST=&lt;host&gt;;SYSNR=00;CLIENT=001;PASSWD=DrabeTix.Encrypted.001.&lt;...&gt;.DrabeTix
        /// zurueckliefert.
        /// Das Passwort darf dabei verschlüsselt sein, muss
        /// dann aber mit DrabeTix.Encrypted.001. am Anfang
        /// und .DrabeTix am Ende gekennzeichnet sein.
        /// </summary>
        public string ConnectionString {
            get { return connectionString; }
            set {
                // The password is encrypted only when it lacks both the "DrabeTix.Encrypted.001."
                // prefix and the ".DrabeTix" suffix, so an already encrypted value is stored as
                // given and never encrypted twice.
                RfcConfigParameters rfcConfig = SAPLogonINI.convertConnectionString(value);
                if (rfcConfig.ContainsKey("PASSWD")) {
                    if (!(rfcConfig["PASSWD"].StartsWith("DrabeTix.Encrypted.001.") 
                        && rfcConfig["PASSWD"].EndsWith(".DrabeTix"))) {
                        connectionString = SAPConnectionStringHelper.EncryptPassword(value);
                    } else {
                        connectionString = value;
                    }
                } else {
                    connectionString = value;
                }
            }
        }

        /// <summary>
        /// Fuer das Display im LinkAdmin
        /// </summary>
        public string Label {
            get { return this.SystemName; }
        }

        public Type CustomLinkType {
            get { return typeof (SAPLink); }
        }

        public Type ConfigurationControlType {
            get { return typeof (SAPLinkConfigurationControl); }
        }

        public void RegisterConfig() {
        }


        public void Check() {
            // Init runs before mergeConfig, which combines the system name with the decrypted
            // connection string into RFC parameters.
            SAPLogonINI.Instance.Init();
            RfcConfigParameters config = SAPLogonINI.Instance.mergeConfig(systemName, ConnectionStringEnc);
            // Assigns this object's flag to the shared configuration and tests the assigned value.
            // The ticket URL is copied only when the flag is true, while a false flag still clears
            // the shared flag.
            if (SAPLink30.Instance.SapConfig.TicketHandling = TicketHandling) {
                // Ticket Handling einschalten
                SAPLink30.Instance.SapConfig.SSO2TicketUrl = TicketIssuerUrl;
            }
            // The parameters must be registered under DestinationKey first, because
            // CheckConnection receives only the key. The first read of the key may create a new
            // GUID here.
            SAPLink30.Instance.SapConfig.SetParameters(this.DestinationKey, config);
            SAPConnectionStringHelper.CheckConnection(this.DestinationKey);
            // Writing the merged parameters back through ConnectionStringEnc re-encrypts the
            // password, so the stored settings match what was tested.
            ConnectionStringEnc = SAPLogonINI.convertConfigParams(config);
        }

        public bool SystemCheck() {
            SAPLogonINI.Instance.Init();
            RfcConfigParameters config = SAPLogonINI.Instance.mergeConfig(systemName, ConnectionStringEnc);
            if (SAPLink30.Instance.SapConfig.TicketHandling = TicketHandling) {
                // Ticket Handling einschalten
                SAPLink30.Instance.SapConfig.SSO2TicketUrl = TicketIssuerUrl;
            }
            SAPLink30.Instance.SapConfig.SetParameters(this.DestinationKey, config);
            // Follows the same steps as Check, but returns the SystemPing result instead of
            // calling CheckConnection.
            bool isAlive = SAPLink30.Instance.SystemPing(this.DestinationKey);
            ConnectionStringEnc = SAPLogonINI.convertConfigParams(config);
            return isAlive;
        }

        ICustomLinkConfiguration
            ICustomLinkConfiguration.Clone() {
            return this.Clone();
        }

	    public SAPLinkConfiguration Clone() {
	        // DestinationKey, TryCatch and BobApplication are not copied, so the clone creates its
	        // own GUID key on its first read. Setting the ticket properties here also writes them
	        // to the shared SAPLink30 configuration.
	        SAPLinkConfiguration config = new SAPLinkConfiguration {
	            LoginSource = this.loginSource,
	            SystemName = this.systemName,
	            ConnectionStringEnc = this.connectionString,
	            TicketHandling = this.ticketHandling,
	            TicketIssuerUrl = this.ticketIssuerUrl
	        };
	        return config;
        }

        public RfcConfigParameters RfcConfig()
        {
            // A null system name is passed to mergeConfig as an empty string.
            return SAPLogonINI.Instance.mergeConfig(systemName == null ? "" : systemName, this.ConnectionStringEnc); 
        }

        public void StripUserData() {
            // Assigns the field directly and bypasses the ConnectionString setter, so the
            // password-free string skips the encryption check.
            this.connectionString = SAPConnectionStringHelper.RemovePassword(this.ConnectionStringEnc);
        }

    }
}
