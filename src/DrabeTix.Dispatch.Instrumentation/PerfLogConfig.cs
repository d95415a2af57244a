using DrabeTix.Dispatch.Base;

namespace DrabeTix.Dispatch.Instrumentation
{
    /// <summary>
    /// Config file
    /// </summary>
    public class PerfLogConfig : XmlSerializableBase<PerfLogConfig>
    {
        /// <summary>
        /// Read and write use the shared XML serialization base.
        /// </summary>
        public static PerfLogConfig ReadFromXml(string filename)
        {
            return XmlSerializableBase<PerfLogConfig>.Deserialize(filename);
        }

        internal void WriteToXml(string filename)
        {
            Serialize(filename);
        }

        /// <summary>
        /// Set to true if you want to get stopwatch statistics
        /// </summary>
        public bool PerfLogEnabled = false;
    }
}
