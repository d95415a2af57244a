/*
 * Plain holder for two connector folder paths and a consumer class name.
 */
using DrabeTix.Diagnostics.Tracing;

namespace DrabeTix.Runtime.HotFolders
{
    public class EngineConfiguration
    {
        public string ConnectorConfigurationFolder;
        public string ConnectorWorkingFolder;
        public string CustomConsumerClass;
    }
}
