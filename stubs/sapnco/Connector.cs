// Stand-in for the SAP .NET connector (SAP.Middleware.Connector), which no registry serves, and
// for the SAP system behind it. A destination's parameter ASHOST names a system file
// "<ASHOST>.xml" in the folder SAPNCO_SYSTEMS (else the current folder):
//   <system user="U" password="P" client="100">
//     <function name="F"> <parameter name="I"/> <result field="E" value="1"/>
//       <table name="T" when="I=X"> <row A="1" B="x"/> </table> </function>
//   </system>
// Logging on checks user, password and client against the file; a call of a function hands
// back the values and table rows that the file keeps for it (those with when="I=X" only where
// the caller set I to X); fields="A,B" names a table's columns and type="S" its line type, a
// <structure name="S" fields="A,B"/> of the system. Each call is kept in the file as
// a <call> element of its function: the values and table rows that the caller set.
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
        public const string MessageServerHost = "MSHOST";
        public const string MessageServerService = "MSSERV";
        public const string SystemID = "SYSID";
        public const string LogonGroup = "GROUP";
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

        /// <summary>
        /// A destination of its own parameters, without the registered configuration.
        /// </summary>
        public static RfcDestination GetDestination(RfcConfigParameters parameters)
        {
            string name;
            return new RfcDestination(parameters.TryGetValue(RfcConfigParameters.Name, out name) ? name : "", parameters);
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
                    repository = new RfcRepository(this, LogOn(), SystemFile);
                return repository;
            }
        }

        public void Ping()
        {
            LogOn();
        }

        private string SystemFile
        {
            get { return Path.Combine(Environment.GetEnvironmentVariable("SAPNCO_SYSTEMS") ?? ".", (AppServerHost ?? "") + ".xml"); }
        }

        private XmlElement LogOn()
        {
            string file = SystemFile;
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
        private readonly string file;

        internal RfcRepository(RfcDestination destination, XmlElement system, string file)
        {
            this.destination = destination;
            this.system = system;
            this.file = file;
        }

        internal XmlElement Function(string name)
        {
            foreach (XmlNode node in system.ChildNodes)
                if (node is XmlElement && node.Name == "function" && ((XmlElement)node).GetAttribute("name") == name)
                    return (XmlElement)node;
            throw new RfcInvalidParameterException("Function module " + name + " does not exist.");
        }

        internal void Save()
        {
            system.OwnerDocument.Save(file);
        }

        public IRfcFunction CreateFunction(string name)
        {
            return new RfcFunction(name, Function(name));
        }

        public RfcFunctionMetadata GetFunctionMetadata(string name)
        {
            return CreateFunction(name).Metadata;
        }

        /// <summary>
        /// The structure that the system declares as &lt;structure name="S" fields="A,B"/&gt;.
        /// </summary>
        public RfcStructureMetadata GetStructureMetadata(string name)
        {
            foreach (XmlNode node in system.ChildNodes)
                if (node is XmlElement && node.Name == "structure" && ((XmlElement)node).GetAttribute("name") == name)
                {
                    RfcStructureMetadata metadata = new RfcStructureMetadata(name);
                    foreach (string field in ((XmlElement)node).GetAttribute("fields").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                        metadata.Add(field.Trim());
                    return metadata;
                }
            throw new RfcInvalidParameterException("Structure " + name + " does not exist.");
        }
    }
}
