// Stand-in for the SAP .NET connector (SAP.Middleware.Connector), which no registry serves, and
// for the SAP system behind it. A destination's parameter ASHOST names a system file
// "<ASHOST>.xml" in the folder SAPNCO_SYSTEMS (else the current folder):
//   <system user="U" password="P" client="100">
//     <function name="F"> <parameter name="I"/> <result field="E" value="1"/>
//       <table name="T" when="I=X"> <row A="1" B="x"/> </table> </function>
//   </system>
// Logging on checks user, password and client against the file; a call of a function hands
// back the values and table rows that the file keeps for it (those with when="I=X" only where
// the caller set I to X), and keeps what the caller set.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace SAP.Middleware.Connector
{
    public class RfcConfigParameters : Dictionary<string, string>
    {
        public const string Name = "NAME";
        public const string User = "USER";
        public const string Password = "PASSWD";
        public const string Client = "CLIENT";
        public const string Language = "LANG";
        public const string AppServerHost = "ASHOST";
        public const string SystemNumber = "SYSNR";
        public const string SNCMode = "SNC_MODE";
        public const string SNCSSO = "SNC_SSO";

        public enum EventType { CHANGED, DELETED }
    }

    public class RfcConfigurationEventArgs : EventArgs
    {
        public RfcConfigurationEventArgs(RfcConfigParameters.EventType type, RfcConfigParameters parameters)
        {
            ChangeType = type;
            ChangedParameters = parameters;
        }
        public RfcConfigParameters.EventType ChangeType { get; private set; }
        public RfcConfigParameters ChangedParameters { get; private set; }
    }

    public interface IDestinationConfiguration
    {
        RfcConfigParameters GetParameters(string destinationName);
        bool ChangeEventsSupported();
        event RfcDestinationManager.ConfigurationChangeHandler ConfigurationChanged;
    }

    public static class RfcDestinationManager
    {
        public delegate void ConfigurationChangeHandler(string destinationName, RfcConfigurationEventArgs args);

        private static IDestinationConfiguration configuration;

        public static void RegisterDestinationConfiguration(IDestinationConfiguration config)
        {
            if (configuration != null)
                throw new RfcInvalidStateException("A destination configuration is already registered.");
            configuration = config;
        }

        public static void UnregisterDestinationConfiguration(IDestinationConfiguration config)
        {
            if (configuration == config)
                configuration = null;
        }

        /// <summary>
        /// Logs on to the system of the destination's parameters.
        /// </summary>
        public static RfcDestination GetDestination(string name)
        {
            RfcConfigParameters parameters = configuration == null ? null : configuration.GetParameters(name);
            if (parameters == null)
                throw new RfcInvalidParameterException("Destination " + name + " does not exist.");
            return new RfcDestination(name, parameters);
        }
    }

    public class RfcDestination
    {
        private readonly RfcConfigParameters parameters;
        private RfcRepository repository;

        internal RfcDestination(string name, RfcConfigParameters parameters)
        {
            Name = name;
            this.parameters = parameters;
        }

        public string Name { get; private set; }

        public string AppServerHost { get { return Get(RfcConfigParameters.AppServerHost); } }

        public string User { get { return Get(RfcConfigParameters.User); } }

        public string Client { get { return Get(RfcConfigParameters.Client); } }

        private string Get(string key)
        {
            string value;
            return parameters.TryGetValue(key, out value) ? value : null;
        }

        /// <summary>
        /// The repository of the system; taking it logs on.
        /// </summary>
        public RfcRepository Repository
        {
            get
            {
                if (repository == null)
                    repository = new RfcRepository(this, LogOn());
                return repository;
            }
        }

        public void Ping()
        {
            LogOn();
        }

        private XmlElement LogOn()
        {
            string folder = Environment.GetEnvironmentVariable("SAPNCO_SYSTEMS") ?? ".";
            string file = Path.Combine(folder, (AppServerHost ?? "") + ".xml");
            if (string.IsNullOrEmpty(AppServerHost) || !File.Exists(file))
                throw new RfcCommunicationException("Partner '" + AppServerHost + "' not reached.");
            XmlDocument system = new XmlDocument();
            system.Load(file);
            XmlElement root = system.DocumentElement;
            if (root.GetAttribute("user") != (User ?? "") || root.GetAttribute("password") != (Get(RfcConfigParameters.Password) ?? "") ||
                (root.HasAttribute("client") && root.GetAttribute("client") != (Client ?? "")))
                throw new RfcLogonException("Name or password is incorrect.");
            return root;
        }
    }

    public class RfcRepository
    {
        private readonly RfcDestination destination;
        private readonly XmlElement system;

        internal RfcRepository(RfcDestination destination, XmlElement system)
        {
            this.destination = destination;
            this.system = system;
        }

        public IRfcFunction CreateFunction(string name)
        {
            XmlElement definition = system.SelectSingleNode("function[@name='" + name + "']") as XmlElement;
            if (definition == null)
                throw new RfcInvalidParameterException("Function module " + name + " does not exist.");
            return new RfcFunction(name, definition);
        }

        public RfcFunctionMetadata GetFunctionMetadata(string name)
        {
            return CreateFunction(name).Metadata;
        }

        public RfcStructureMetadata GetStructureMetadata(string name)
        {
            return new RfcStructureMetadata(name);
        }
    }
}
