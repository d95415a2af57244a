/*
 * A directory provider for sample data that finds its schema itself. It scans the given folder for
 * .data files and, when a schema is first needed, takes the first .xsd file in a Schema folder
 * beside the input folder.
 */
using System;
using System.Linq;

using DrabeTix.Runtime.Base;
using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Schema;

using Microsoft.Practices.Unity;
using System.IO;

namespace Lorvidex.Data
{
    public class SampleDirectoryDataProvider : DirectoryDataProvider
    {
        private string schemaFile;

        /// <summary>
        /// The base receives a null schema path; the SchemaFile override below supplies the path
        /// instead.
        /// </summary>
        public SampleDirectoryDataProvider(IUnityContainer services, string initialPath)
            : base(services, initialPath, null, "*.data")
        {

        }

        protected override string SchemaFile
        {
            get
            {
                // The search is repeated on each access while no schema has been found, so a
                // schema file added later is picked up.
                if (String.IsNullOrEmpty(this.schemaFile))
                {
                  string schemaDir = Path.Combine(this.InitialPath, "../Schema");
                    if (Directory.Exists(schemaDir))
                    {
                        String[] files = Directory.GetFiles(schemaDir, "*.xsd");
                        // With several .xsd files, the first entry of the array from GetFiles is
                        // used. For example, input Samples/Batch takes its schema from
                        // Samples/Schema.
                        if (files.Length > 0)
                            this.schemaFile = files.First();
                    }
                }
                return this.schemaFile;
            }
        }

    }
}
