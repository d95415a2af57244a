/*
 * Builds an in-memory test data pool from the .tif images of a folder, or from a given image list,
 * with the schema read from Sample.xsd in that folder. The pool is created lazily on first access
 * to DataPool. Images are grouped five to a document of the schema's first document type. Once a
 * document is full, every field gets its first image source and a numbered value. The document cap
 * comes from the ITestDataCreationStrategy resolved at construction. CanSave reports false, and
 * SaveAs writes the pool to a path chosen through the file service.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Xml;

using DrabeTix.Runtime.Base;
using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Schema;

using Microsoft.Practices.Composite.Logging;
using Microsoft.Practices.Unity;

using Lorvidex.Services;

namespace Lorvidex.Data
{
    public partial class TestDataContext : IDataContext
    {
        #region Fields
        private DataPool pool;
        private DataSchema schema;
        private readonly string path;
        private readonly IUnityContainer services;
        private readonly ILoggerFacade logger;
        private readonly ITestDataCreationStrategy testDataCreationStrategy;

        /// <summary>
        /// When null, DataPool searches the folder for *.tif files instead.
        /// </summary>
        private readonly List<string> imageFiles;
        #endregion

        #region CTOR
        public TestDataContext(IUnityContainer services, IDataProvider provider, string path)
        {
            this.path = path;
            this.Provider = provider;
            this.services = services;
            // Resolved once here; MaxDocuments and Randomize read from it on each use.
            this.testDataCreationStrategy = this.services.Resolve<ITestDataCreationStrategy>();

            this.logger = this.services.Resolve<ILoggerFacade>();
            // Must follow resolving the strategy, since the log line reads Randomize and
            // MaxDocuments from it.
            this.logger.Log(string.Format("{0} created with Path='{1}', Randomize='{2}', MaxDocuments='{3}'", this.GetType().FullName, path, this.Randomize, this.MaxDocuments), Category.Debug, Priority.None);
        }

        /// <summary>
        /// Chains to the main constructor, then replaces the folder scan with an explicit image
        /// list.
        /// </summary>
        public TestDataContext(IUnityContainer services, IDataProvider provider, string path, List<String> imageFiles)
            : this(services, provider, path)
        {
            this.imageFiles = imageFiles;
        }
        #endregion

        #region IDataContext Members

        ApplicationType IDataContext.ApplicationType
        {
            get { return ApplicationType.FlowInterface; }
        }

        public XmlDocument GetExtractionResult(Source source)
        {
            if (source == null)
                return null;

            // Looks only beside the source's own URL. For example, a.tif yields a.xml in the same
            // folder; a load error gives null.
            string pathSource = Path.ChangeExtension(source.Url, ".xml");
            if (File.Exists(pathSource))
            {
                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(pathSource);
                    return xmlDoc;
                }
                catch (System.Exception)
                {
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
                if (this.schema == null)
                {
                    // The schema name is fixed: Sample.xsd directly in the context folder.
                    string pathSchema = Path.Combine(this.path, "Sample.xsd");

                    // If the file is missing, the error is logged and schema stays null, so the
                    // lookup and the log repeat on every access.
                    if (File.Exists(pathSchema))
                    {
                        this.schema = new DataSchema();
                        this.schema.Load(pathSchema);
                    }
                    else
                        this.logger.Log(string.Format("{0}: schema file not found at '{1}'", this.GetType().FullName, pathSchema), Category.Exception, Priority.High);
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
                    this.pool = new DataPool();

                    // Get the default first documentTypeDescriptor from the schema
                    var dtds = new SchemaService(this.services, this.DataSchema).DocumentTypes;

                    // An explicit image list takes precedence over the folder scan; the scan
                    // matches *.tif in the top folder only.
                    string[] tiffFiles = imageFiles == null ? Directory.GetFiles(this.path, "*.tif") : imageFiles.ToArray();

                    if (tiffFiles.Length == 0)
                        this.logger.Log(string.Format("{0}: no tif images found at '{1}'", this.GetType().FullName, this.path), Category.Warn, Priority.None);

                    // sourcesForCurDocument counts the slots left in the current document, and
                    // zero or less starts a new one. sourceCnt numbers field values across the
                    // whole pool.
                    int sourcesForCurDocument = 0;
                    Document curDocument = null;
                    int sourceCnt = 0;
                    for (int i = 0; i < tiffFiles.Length; i++)
                    {
                        // create new document
                        if (sourcesForCurDocument <= 0)
                        {
                            // Every new document uses the first document type returned by the
                            // schema service.
                            var dtd = dtds[0];
                            curDocument = new Document(pool, dtd.SchemaItem.Name);
                            // The document is prepared through the schema's CompleteData with the
                            // base type name and DataState.New before it is added to the pool
                            // root.
                            dtd.SchemaItem.Schema.CompleteData(curDocument, dtd.SchemaItem.GetBaseType().Name, DataState.New);
                            pool.RootNode.Documents.Add(curDocument);

                            // Use a constant number of source files per documnet
                            sourcesForCurDocument = 5;
                        }

                        // add new source-file into current document
                        ImageSource imgSrc;
                        // Each image becomes one source of the current document, in array order.
                        imgSrc = new ImageSource(pool, tiffFiles[i]);
                        curDocument.Sources.Add(imgSrc);

                        // Update counter
                        sourcesForCurDocument = sourcesForCurDocument - 1;

                        // we want to fill all fields with the same sources. 
                        // In real live this is not the case. But we need a strategy for quick testing.
                        if (sourcesForCurDocument <= 0)
                        {
                            // Runs only when a document reaches five sources. For example, 12
                            // images give documents of 5, 5 and 2 sources, and the last document
                            // gets no field sources or values.
                            foreach (Field field in curDocument.Fields)
                            {
                                int iSource = 0; // use first imageSource! 

                                // create the imagesource for each field
                                // Attention: imgSrc must be imported into the fields' containing datapool!
                                ImageSource fldSrc;
                                // The document's first source is passed through pool.ImportNode,
                                // and the resulting node is wrapped as a new ImageSource for this
                                // field.
                                fldSrc = new ImageSource(pool, pool.ImportNode(curDocument.Sources[iSource]).InnerXmlNode);

                                // add "Source" into current field, add a uniqueid into the value-string for better debugging
                                field.Sources.Add(fldSrc);
                                // Values follow counter_documentName_sourceIndex. For example, the
                                // third field filled overall, in document D, gets 3_D_0.
                                field.Value = string.Format("{0}_{1}_{2}", ++sourceCnt, curDocument.Name, iSource);
                            }
                            // Checked only when a document is completed, and the loop stops once
                            // the document count reaches MaxDocuments. For example, MaxDocuments 2
                            // with 20 images builds two documents from the first 10 images.
                            if (pool.RootNode.Documents.Count >= this.MaxDocuments)
                                break;
                        }
                    }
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
            get { return false; }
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
            // Reading DataPool builds the pool if needed, and the getter returns the instance it
            // created, so this reports true whenever it returns.
            get { return this.DataPool != null; }
        }


        public void SaveAs()
        {
            IFileService opservice = this.services.Resolve<IFileService>();
            IFileType save = this.services.Resolve<IFileType>("application/xml+datapool");
            // Nothing is saved when the service returns null.
            var pathDataTreePool = opservice.GetSave(save);
            if (pathDataTreePool != null)
                this.DataPool.Save(pathDataTreePool);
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
            // The cached pool and schema are kept, so the next access returns the same objects.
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
            return true;
        }
        #endregion

        #region Helper

        /// <summary>
        /// Read from the strategy on each access; in DataPool it caps the number of completed
        /// documents.
        /// </summary>
        private int MaxDocuments
        {
            get { return testDataCreationStrategy.MaxDocuments; }
        }

        private bool Randomize
        {
            get { return testDataCreationStrategy.Randomize; }
        }
        #endregion
    }
}
