/*
 * Combines FileWriterSettings with the IDataSourceSettings interface and adds no members of its
 * own.
 */
using System;

namespace DalmeVia.Common
{
    [Serializable]
    public class SapDataSourceSettings :
        DrabeTix.Modules.FileWriter.FileWriterSettings,
        IDataSourceSettings
    {
        public SapDataSourceSettings()
        {
        }
    }
}
