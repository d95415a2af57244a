/*
 * Builds a process-wide list of data source types. The list starts with one built-in entry per
 * value of the DataSourceType enum, then adds one instance of each type in the application's base
 * directory that carries DataSourceDescriptionAttribute. Instance creates the single manager
 * lazily with a double null check under a lock, and publishes it only after Init has filled the
 * list.
 */
using DrabeTix.Runtime;
using DrabeTix.Runtime.Attributes;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace DalmeVia.Common
{
    public class DataSourceTypeManager
    {
        /// <summary>
        /// A private constructor leaves Instance as the only way to obtain a manager.
        /// </summary>
        private DataSourceTypeManager() { }

        private static object sync = new object();
        /// <summary>
        /// Volatile, so the unlocked null check in Instance sees the reference only after it has
        /// been assigned.
        /// </summary>
        private static volatile DataSourceTypeManager instance = null;

        internal List<IDataSourceType> DataSourceTypes { get; set; } = new List<IDataSourceType>();

        public static DataSourceTypeManager Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (sync)
                    {
                        if (instance == null)
                        {
                            DataSourceTypeManager manager = new DataSourceTypeManager();
                            // Init runs inside the lock, and the instance is assigned only after
                            // its list is filled.
                            manager.Init();
                            instance = manager;
                        }
                    }
                }
                return instance;
            }
        }

        private void Init()
        {
            // Enum-based entries are added before any discovered types, so built-ins always come
            // first in the list.
            foreach (DataSourceType type in Enum.GetValues(typeof(DataSourceType)))
            {
                DataSourceTypeInternal dst = new DataSourceTypeInternal();
                dst.Type = type;
                DataSourceTypes.Add(dst);
            }

            String ApplicationDir = AppDomain.CurrentDomain.BaseDirectory;
            // If the base directory is missing, the list keeps only the built-in entries.
            if (!Directory.Exists(ApplicationDir))
            { return; }

            //Add all Datasource in the Application Dir.
            AttributesManager am = new AttributesManager();

            IEnumerable<AttributeItem> tyList = am.GetTypesFromLocation(ApplicationDir, typeof(DataSourceDescriptionAttribute), AttributesManager.GuidanceIgnoreListe);
            foreach (AttributeItem aitem in tyList)
            {
                IDataSourceType dsType = null;

                // The assembly is reloaded from the base directory by file name, wherever the
                // scanned type was first found.
                String assemblyName = Path.GetFileName(aitem.Type.Assembly.Location);
                assemblyName = Path.Combine(ApplicationDir, assemblyName);

                // Passing true for throwOnError makes a missing type throw, which aborts Init and
                // therefore the Instance getter.
                Type foundType = Assembly.LoadFrom(assemblyName).GetType(aitem.Type.FullName, true);
                BindingFlags flags = BindingFlags.CreateInstance | BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

                // With CreateInstance and null arguments this calls a parameterless constructor,
                // which may be non-public, and the cast throws if the result is not an
                // IDataSourceType.
                dsType = (IDataSourceType)foundType.InvokeMember("Demo", flags, null, null, null);
                this.DataSourceTypes.Add(dsType);

            }
        }
    }
}
