/*
 * Implements a read-only IDataContext around a data pool and schema given at construction, which
 * reads extraction results from disk. Every save, close, save-as, cancel, reload and reject flag
 * reports false, and each matching operation throws NotSupportedException, as does Provider.
 */
using System;
using System.IO;
using System.Xml;

using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Schema;
using DrabeTix.Runtime.Base;

namespace Lorvidex.Data
{
    public class DataContext : IDataContext
    {
        private readonly DataSchema schema;

        public DataContext(DataPool pool, DataSchema schema)
        {
            this.DataPool = pool;
            this.schema = schema;
        }

        /// <summary>
        /// Not stored: read at each access from the current project of the shared project manager
        /// instance.
        /// </summary>
        ApplicationType IDataContext.ApplicationType
        {
            get
            {
                return DalmeVia.Common.ProjectManager.Instance.CurrentProject.Project.ApplicationStrategy.ApplicationType;
            }
        }
        public IDataProvider Provider
        {
            get
            {
                throw new NotSupportedException();
            }
        }
        /// <summary>
        /// Looks for an XML file beside the source, using its Url with the extension replaced; for
        /// example, scan.tif gives scan.xml. A null source, a missing file and any load failure all
        /// return null, so callers cannot tell these cases apart.
        /// </summary>
        public XmlDocument GetExtractionResult(Source source)
        {
            if (source == null)
            {
                return null;
            }

            string path = Path.ChangeExtension(source.Url, ".xml");

            if (File.Exists(path))
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    // With no resolver, loading does not fetch external resources such as DTDs or
                    // external entities.
                    doc.XmlResolver = null;
                    doc.Load(path);
                    return doc;
                }
                catch (Exception) { return null; }
            }
            else
            {
                return null;
            }
        }
        public DataPool DataPool { get; }
        public DataSchema DataSchema
        {
            get
            {
                return schema;
            }
        }
        /// <summary>
        /// Callers should test these flags first: each is false, and the operation that goes with
        /// it throws.
        /// </summary>
        public bool CanSave
        {
            get
            {
                return false;
            }
        }
        public bool Save()
        {
            throw new NotSupportedException();
        }
        public bool CanClose
        {
            get
            {
                return false;
            }
        }
        public void Close()
        {
            throw new NotSupportedException();
        }
        public bool CanSaveAs
        {
            get
            {
                return false;
            }
        }
        public void SaveAs()
        {
            throw new NotSupportedException();
        }
        public bool CanCancel
        {
            get
            {
                return false;
            }
        }
        public bool Cancel()
        {
            throw new NotSupportedException();
        }
        public bool CanReload
        {
            get
            {
                return false;
            }
        }
        public void Reload()
        {
            throw new NotSupportedException();
        }
        public bool CanReject
        {
            get
            {
                return false;
            }
        }
        public bool Reject(string message, int code)
        {
            throw new NotSupportedException();
        }
    }
}
