using System;
using System.Xml;
using DrabeTix.SnapMatch.Engine;

namespace DrabeTix.Modules.SnapMatch
{
    /// <summary>
    /// The engine of the SnapMatch module: the lookup in the runtime's process, or in the module
    /// server's when the settings ask to run it as any CPU.
    /// </summary>
    public class SnapMatchTransformerEngine : IDisposable
    {
        private ISnapMatchModule module;

        public void Configure(Parameters settings, string schemaFileName)
        {
            Dispose();
            module = settings.RunAsAnyCPU ? (ISnapMatchModule)new SnapMatchModuleProxy() : new SnapMatchModule();
            module.Configure(settings, settings.BasePath, settings.ModuleName, schemaFileName);
        }

        public XmlDocument Transform(XmlDocument data)
        {
            return module.Transform(data);
        }

        public void Dispose()
        {
            if (module != null)
            {
                module.Dispose();
            }
            module = null;
        }
    }
}
