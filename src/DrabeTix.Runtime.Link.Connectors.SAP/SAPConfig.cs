using System;
using System.Collections.Generic;
using SAP.Middleware.Connector;

namespace DrabeTix.Runtime.Link.Connectors.SAP
{
    /// <summary>
    /// The destinations of the SAP link, registered with the connector's destination manager: each
    /// destination key holds the parameters of a logon entry (SAPLogonINI) or of a connection
    /// string, with the credentials of this configuration.
    /// </summary>
    public class SAPConfig : IDestinationConfiguration
    {
        private readonly Dictionary<string, RfcConfigParameters> destinations = new Dictionary<string, RfcConfigParameters>();
        private string user = "", password = "", client = "", language = "";

        /// <summary>
        /// Raised when the user, password, client or language changes.
        /// </summary>
        public event EventHandler CredentialsChanged;

        public event RfcDestinationManager.ConfigurationChangeHandler ConfigurationChanged;

        /// <summary>
        /// Set when the parameters must be set again before the next destination is taken.
        /// </summary>
        public bool Changed { get; set; }

        public bool TicketHandling { get; set; }

        public string SSO2TicketUrl { get; set; }

        public string User { get { return user; } set { SetCredential(ref user, value); } }

        public string Password { get { return password; } set { SetCredential(ref password, value); } }

        public string Client { get { return client; } set { SetCredential(ref client, value); } }

        public string Language { get { return language; } set { SetCredential(ref language, value); } }

        private void SetCredential(ref string field, string value)
        {
            if (field == (value ?? ""))
                return;
            field = value ?? "";
            Changed = true;
            if (CredentialsChanged != null)
                CredentialsChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// The destination takes the logon entry of that system with this configuration's credentials.
        /// </summary>
        public void SetParameters(string destinationKey, string systemName)
        {
            RfcConfigParameters parameters = new RfcConfigParameters();
            foreach (KeyValuePair<string, string> entry in SAPLogonINI.Instance.getRfcConfigParameters(systemName))
                parameters[entry.Key] = entry.Value;
            parameters[RfcConfigParameters.Name] = destinationKey;
            if (user.Length > 0) parameters[RfcConfigParameters.User] = user;
            if (password.Length > 0) parameters[RfcConfigParameters.Password] = password;
            if (client.Length > 0) parameters[RfcConfigParameters.Client] = client;
            if (language.Length > 0) parameters[RfcConfigParameters.Language] = language;
            SetParameters(destinationKey, parameters);
        }

        /// <summary>
        /// The destination takes this configuration's credentials again.
        /// </summary>
        public void SetParameters(string destinationKey)
        {
            RfcConfigParameters parameters = GetParameters(destinationKey);
            if (parameters == null)
                return;
            if (user.Length > 0) parameters[RfcConfigParameters.User] = user;
            if (password.Length > 0) parameters[RfcConfigParameters.Password] = password;
            if (client.Length > 0) parameters[RfcConfigParameters.Client] = client;
            if (language.Length > 0) parameters[RfcConfigParameters.Language] = language;
            SetParameters(destinationKey, parameters);
        }

        /// <summary>
        /// Raised when the parameters of a destination are set, so that its users drop what they took from the old ones.
        /// </summary>
        public event EventHandler SapConfigurationChanged;

        public void SetParameters(string destinationKey, RfcConfigParameters parameters)
        {
            parameters[RfcConfigParameters.Name] = destinationKey;
            destinations[destinationKey] = parameters;
            if (SapConfigurationChanged != null)
                SapConfigurationChanged(this, EventArgs.Empty);
            if (ConfigurationChanged != null)
                ConfigurationChanged(destinationKey, new RfcConfigurationEventArgs(RfcConfigParameters.EventType.CHANGED, parameters));
        }

        /// <summary>
        /// The parameters of the destination; null for an unknown key.
        /// </summary>
        public RfcConfigParameters GetParameters(string destinationName)
        {
            RfcConfigParameters parameters;
            return destinationName != null && destinations.TryGetValue(destinationName, out parameters) ? parameters : null;
        }

        public bool ChangeEventsSupported()
        {
            return true;
        }
    }

    /// <summary>
    /// What the login control hands on: the logon parameters and where they come from.
    /// </summary>
    public class SAPLoginConfiguration
    {
        public RfcConfigParameters config;
        public LoginSource LoginSource;
        public string SystemName;
        public string destinationKey = Guid.NewGuid().ToString();
        public bool TicketHandling;
        public string TicketIssuerUrl;
    }

    /// <summary>
    /// Reads a connection string's parts for the trace.
    /// </summary>
    public static class SAPConnectionStringHelper
    {
        /// <summary>
        /// The parameters as KEY=value pairs, the password as stars.
        /// </summary>
        public static string HidePassword(RfcConfigParameters parameters)
        {
            List<string> parts = new List<string>();
            foreach (KeyValuePair<string, string> entry in parameters)
                parts.Add(entry.Key + "=" + (entry.Key == RfcConfigParameters.Password ? "*****" : entry.Value));
            return string.Join(" ", parts.ToArray());
        }

        private const string EncryptedPrefix = "DrabeTix.Encrypted.001.";
        private const string EncryptedSuffix = ".DrabeTix";

        /// <summary>
        /// The connection string with its password encrypted (DrabeTix.Encrypted.001.&lt;...&gt;.DrabeTix).
        /// </summary>
        public static string EncryptPassword(string connectionString)
        {
            return SAPLogonINI.convertConfigParams(EncryptPassword(SAPLogonINI.convertConnectionString(connectionString)));
        }

        public static RfcConfigParameters EncryptPassword(RfcConfigParameters parameters)
        {
            string password;
            if (parameters.TryGetValue(RfcConfigParameters.Password, out password) && !password.StartsWith(EncryptedPrefix))
                parameters[RfcConfigParameters.Password] = EncryptedPrefix + DrabeTix.Diagnostics.Tracing.Cryptography.Encrypt(password) + EncryptedSuffix;
            return parameters;
        }

        /// <summary>
        /// The connection string with its password in clear text.
        /// </summary>
        public static string DecryptPassword(string connectionString)
        {
            RfcConfigParameters parameters = SAPLogonINI.convertConnectionString(connectionString);
            string password;
            if (parameters.TryGetValue(RfcConfigParameters.Password, out password) && password.StartsWith(EncryptedPrefix) && password.EndsWith(EncryptedSuffix))
                parameters[RfcConfigParameters.Password] = DrabeTix.Diagnostics.Tracing.Cryptography.Decrypt(
                    password.Substring(EncryptedPrefix.Length, password.Length - EncryptedPrefix.Length - EncryptedSuffix.Length));
            return SAPLogonINI.convertConfigParams(parameters);
        }

        public static string RemovePassword(string connectionString)
        {
            RfcConfigParameters parameters = SAPLogonINI.convertConnectionString(connectionString);
            parameters.Remove(RfcConfigParameters.Password);
            return SAPLogonINI.convertConfigParams(parameters);
        }

        /// <summary>
        /// Logs on with the destination; throws when the system refuses.
        /// </summary>
        public static void CheckConnection(string destinationKey)
        {
            SAPLink30.Instance.Ping(destinationKey);
        }

        /// <summary>
        /// Drops the parameters without a value, which the connector refuses.
        /// </summary>
        public static RfcConfigParameters AdjustSAPDestinationConnectionString(RfcConfigParameters parameters)
        {
            if (parameters == null)
                return null;
            foreach (string key in new List<string>(parameters.Keys))
                if (string.IsNullOrEmpty(parameters[key]))
                    parameters.Remove(key);
            return parameters;
        }

        public static string GetUserName(RfcConfigParameters parameters)
        {
            return parameters != null && parameters.ContainsKey(RfcConfigParameters.User) ? parameters[RfcConfigParameters.User] : "";
        }
    }
}
