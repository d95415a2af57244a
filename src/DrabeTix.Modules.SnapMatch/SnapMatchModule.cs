using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using DrabeTix.Data.Xml.Schema;
using DrabeTix.Module.Server;
using DrabeTix.SnapMatch.Engine;

namespace DrabeTix.Modules.SnapMatch
{
    // Not in the first commit: the module of ISnapMatchModule ("SnapMatchModule Interface for
    // Module Server") in the runtime's process and in the module server's, written from the
    // interface and the module's RunAsAnyCPU setting.

    /// <summary>
    /// The lookup of the SnapMatch module: the engine's transformer over the module's index.
    /// The settings come as the XML of the module's Parameters, so they pass to a server process.
    /// </summary>
    public class SnapMatchModule : ISnapMatchModule
    {
        private ITransformer transformer;

        public void Configure(object parameter, string basePath, string moduleName, string schemaFileName)
        {
            Parameters settings = parameter as Parameters;
            if (settings == null)
            {
                settings = (Parameters)new XmlSerializer(typeof(Parameters)).Deserialize(new StringReader((string)parameter));
            }
            settings.Initialize(moduleName, basePath);
            Dispose();
            transformer = Engine.CreateEngine(settings).GetTransformerInterface();
            if (!string.IsNullOrEmpty(schemaFileName))
            {
                transformer.SetDataSchema(new DataSchema(Path.Combine(basePath, schemaFileName)));
            }
            transformer.Load();
        }

        public string Transform(string xmlString)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(xmlString);
            return Transform(document).OuterXml;
        }

        public XmlDocument Transform(XmlDocument xmlDocument)
        {
            return transformer.Transform(xmlDocument);
        }

        public void Dispose()
        {
            if (transformer != null)
            {
                transformer.Dispose();
            }
            transformer = null;
        }
    }

    /// <summary>
    /// The SnapMatch module in the module server: calls run on the server's main thread.
    /// </summary>
    public class RemoteSnapMatchModule : RemoteSynchronizedModule<SnapMatchModule>, ISnapMatchModule
    {
        public void Configure(object parameter, string basePath, string moduleName, string schemaFileName)
        {
            if (synchronizer != null && synchronizer.InvokeRequired)
            {
                synchronizer.Invoke(new Action<object, string, string, string>(Configure), new object[] { parameter, basePath, moduleName, schemaFileName });
                return;
            }
            GetInnerModule().Configure(parameter, basePath, moduleName, schemaFileName);
        }

        public string Transform(string xmlString)
        {
            if (synchronizer != null && synchronizer.InvokeRequired)
            {
                return (string)synchronizer.Invoke(new Func<string, string>(Transform), new object[] { xmlString });
            }
            return GetInnerModule().Transform(xmlString);
        }

        public XmlDocument Transform(XmlDocument xmlDocument)
        {
            throw new NotSupportedException("The module server takes the document as text.");
        }
    }

    /// <summary>
    /// Starts the module server with the SnapMatch module and hands it the calls; the document
    /// and the settings pass as text.
    /// </summary>
    public class SnapMatchModuleProxy : Proxy<RemoteSnapMatchModule>, ISnapMatchModule
    {
        public void Configure(object parameter, string basePath, string moduleName, string schemaFileName)
        {
            StringWriter settings = new StringWriter();
            new XmlSerializer(typeof(Parameters)).Serialize(settings, parameter);
            GetServer().Configure(settings.ToString(), basePath, moduleName, schemaFileName);
        }

        public string Transform(string xmlString)
        {
            return GetServer().Transform(xmlString);
        }

        public XmlDocument Transform(XmlDocument xmlDocument)
        {
            XmlDocument result = new XmlDocument();
            result.LoadXml(Transform(xmlDocument.OuterXml));
            return result;
        }
    }
}
