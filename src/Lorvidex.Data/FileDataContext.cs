/*
 * Wraps one data pool file and one schema file as a data context. The pool and the schema load
 * lazily on first access and are cached, and Cancel and Reject drop both caches so the next access
 * reloads them from disk. When the pool loads, its own path is stored in a home-path annotation on
 * the pool. GetExtractionResult later reads that annotation to look for an .xml result next to the
 * pool file, and falls back to one beside the source's URL. Save writes back to the original pool
 * path, while SaveAs asks the file service for a new one.
 */
using System;
using System.IO;
using System.Windows;

using DrabeTix.Runtime.Base;
using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Schema;

using Microsoft.Practices.Unity;

using Lorvidex.Services;


using XmlDocument = System.Xml.XmlDocument;


namespace Lorvidex.Data
{
    public class FileDataContext : IDataContext
    {
        /// <summary>
        /// Cached loaded pool; null means it has not been loaded yet or was discarded by Cancel or
        /// Reject.
        /// </summary>
        private DataPool pool;
        private DataSchema schema;
        private readonly string pathSchema;
        private readonly string pathPool;
        private readonly IUnityContainer services;


        public FileDataContext(IUnityContainer services, IDataProvider provider, string pathPool, string pathSchema)
        {
            this.services = services;
            this.pathPool = pathPool;
            this.pathSchema = pathSchema;
            this.Provider = provider;
        }

        ApplicationType IDataContext.ApplicationType
        {
            get { return ApplicationType.FlowInterface; }
        }

        public XmlDocument GetExtractionResult(Source source)
        {
            if (source == null)
                return null;

            String pathExtractionResult = String.Empty;

            // check if the intermediate pool contains it, if the intermediate pool was saved explicitly.
            String intermediatePathPool = FlowDataProvider.GetHomePathAnnotation(source.OwnerDataPool).Value;
            // First candidate: the source's file name with an .xml extension, placed in the folder
            // of the pool path recorded on the source's owner pool. For example, a pool at
            // C:\in\p.data and a source at C:\img\a.tif give C:\in\a.xml. If that file is missing,
            // the fallback is the source URL with .xml, here C:\img\a.xml.
            if (!String.IsNullOrEmpty(intermediatePathPool))
                pathExtractionResult = Path.Combine(Path.GetDirectoryName(intermediatePathPool), Path.ChangeExtension(Path.GetFileName(source.Url), ".xml"));

            // if not, try the result lies right within the directory the original datapool resided
            if (String.IsNullOrEmpty(pathExtractionResult) || !File.Exists(pathExtractionResult))
                pathExtractionResult = Path.ChangeExtension(source.Url, ".xml");

            
            // The surviving candidate is loaded only if it exists; otherwise the result is null.
            if (File.Exists(pathExtractionResult))
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    // A null XmlResolver stops the load from resolving external DTDs or entities
                    // referenced by the file.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(pathExtractionResult);
                    return xmlDoc;
                }
                catch (System.Exception)
                {
                    // Any load or parse error is reported as no result instead of being thrown.
                    return null;
                }
            }

            return null;
            
        }

        /// <summary>
        /// context has its own data schema
        /// </summary>
        public DataSchema DataSchema
        {
            get
            {
                // Loaded once and reused until Cancel or Reject clears the cache.
                if (this.schema == null)
                {
                    this.schema = new DataSchema();
                    this.schema.Load(this.pathSchema);
                }
                return this.schema;
            }
        }

        /// <summary>
        /// context has its own datapool
        /// </summary>
        public DataPool DataPool
        {
            get
            {
                if (this.pool == null)
                {
                    // The pool is built in a local and cached only after loading and annotating,
                    // so if Load throws, pool stays null and the next access retries.
                    DataPool loaded = new DataPool();
                    loaded.Load(this.pathPool);

                    // store pathPool as reference for later pools eventually produced in the flow
                    FlowDataProvider.GetHomePathAnnotation(loaded).Value = this.pathPool;
                    this.pool = loaded;
                }
                return this.pool;
            }
        }

        public IDataProvider Provider
        {
            get;
            private set;
        }

        public bool CanSave
        {
            get { return true; }
        }

        public bool Save()
        {
            // Going through the DataPool property means a pool that was never loaded, or was
            // discarded, is first reloaded from disk and then written back to the same path.
            this.DataPool.Save(this.pathPool);
            return true;
        }

        public bool CanClose
        {
            get { return true; }
        }

        public void Close()
        {
            return;
        }

        public bool CanSaveAs
        {
            get { return true; }
        }

        public void SaveAs()
        {
            IFileService opservice = this.services.Resolve<IFileService>();
            IFileType save = this.services.Resolve<IFileType>("application/xml+datapool");
            // Nothing is saved when the service returns null for the path.
            string pathPool = opservice.GetSave(save);
            if (pathPool != null)
                this.DataPool.Save(pathPool);
            return;
        }

        public bool CanCancel
        {
            get
            {
                return true;
            }
        }


        public bool Cancel()
        {
            // Clearing both caches discards any in-memory changes; the next access to DataPool or
            // DataSchema reloads from the files.
            this.pool = null;
            this.schema = null;
            return true;
        }

        public bool CanReload
        {
            get { return false; }
        }

        public void Reload()
        {
            return;
        }

        public bool CanReject
        {
            get
            {
                return true;
            }
        }


        public bool Reject(string message, int code)
        {
            // Same effect as Cancel: both cached objects are dropped.
            this.pool = null;
            this.schema = null;
            return true;
        }

    }
}
