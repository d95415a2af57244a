using System;
using System.IO;
using System.Xml;
using DrabeTix.Data.Xml.Schema;
using DrabeTix.SnapMatch.Engine;

namespace DrabeTix.Modules.SnapMatch
{
    /// <summary>
    /// The lookup of the SnapMatch module: the engine's transformer over the module's index,
    /// configured with the module's settings and the sitemap's data schema.
    /// </summary>
    public class SnapMatchTransformerEngine : IDisposable
    {
        private ITransformer transformer;

        /// <summary>
        /// Loads the module's latest index; the schema file is taken relative to the settings'
        /// base path.
        /// </summary>
        public void Configure(Parameters settings, string schemaFileName)
        {
            Dispose();
            transformer = Engine.CreateEngine(settings).GetTransformerInterface();
            if (!string.IsNullOrEmpty(schemaFileName))
            {
                transformer.SetDataSchema(new DataSchema(Path.Combine(settings.BasePath, schemaFileName)));
            }
            transformer.Load();
        }

        public XmlDocument Transform(XmlDocument data)
        {
            return transformer.Transform(data);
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
}
