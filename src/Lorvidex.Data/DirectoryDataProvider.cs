/*
 * Supplies the flow with one file data context per file found under a folder. The file list is
 * built lazily on the first read of Files, by a recursive search of InitialPath with the search
 * pattern. GetNextData then drains that list one path per call, and HasMoreData reports whether
 * any paths remain. Each context receives this provider and the schema path from SchemaFile, which
 * subclasses may override to locate the schema themselves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

using DrabeTix.Runtime.Base;
using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Schema;

using Microsoft.Practices.Composite.Logging;
using Microsoft.Practices.Unity;


namespace Lorvidex.Data
{
    /// <summary>
    /// Enumerates all datapools in the specified inputfolder 
    /// for processing by the flow
    /// </summary>
    public class DirectoryDataProvider : IDataProvider
    {
        #region Fields
        private readonly string searchPattern;
        /// <summary>
        /// Null until Files is first read; it is filled once and then only shrinks as GetNextData
        /// dequeues.
        /// </summary>
        private Queue<string> files;
        private readonly IUnityContainer services;
        private readonly string pathSchema;
        private Microsoft.Practices.Composite.Logging.ILoggerFacade logger;
        #endregion

        #region CTOR
        public DirectoryDataProvider(IUnityContainer services, string initialPath, string pathSchema, string searchPattern)
        {
            this.services = services;
            this.InitialPath = initialPath;
            this.searchPattern = searchPattern;
            this.pathSchema = pathSchema;

            // reference logger as support for provider
            this.logger = this.services.Resolve<ILoggerFacade>();
            this.logger.Log(string.Format("{0} created with InitialPath='{1}', pathSchema='{2}', searchPattern='{3}'", this.GetType().FullName, initialPath, pathSchema, searchPattern), Category.Debug, Priority.None);
        }
        #endregion

        #region IDataProvider Members

        public bool HasMoreData
        {
            get { return (this.Files.Count > 0); }
        }

        public virtual IDataContext GetNextData()
        {
            // Reading HasMoreData runs the directory scan on the first call, so the first
            // GetNextData may hit the file system.
            if (!this.HasMoreData)
                return null;

            // Each path is dequeued, so a file is handed out once. The schema path is read through
            // SchemaFile on every call so a subclass can supply it.
            return new FileDataContext(this.services, this, this.Files.Dequeue(), this.SchemaFile) as IDataContext;
        }

        public IDataContext SkipNextData(IDataContext idc)
        {
            return null;
        }
        #endregion

        #region HELPER

        protected virtual string SchemaFile
        {
            get
            {
                return pathSchema;
            }
        }


        /// <summary>
        /// All files found in the inputfolder that match the search pattern.
        /// </summary>
        protected Queue<string> Files
        {
            get
            {
                // The scan runs once. Later reads return the same queue even after it is empty, so
                // files added to the folder afterwards are not picked up.
                if (this.files == null)
                {
                    this.files = new Queue<string>();

                    // With a null or empty InitialPath no search runs and the queue stays empty,
                    // which ends the provider at once and logs the warning below.
                    if (!string.IsNullOrEmpty(InitialPath))
                    {
                        // AllDirectories includes subfolders. For example, pattern *.data over a
                        // folder holding a.data and sub/b.data queues both paths.
                        foreach (string f in Directory.GetFiles(InitialPath, this.searchPattern, SearchOption.AllDirectories))
                        {
                            this.files.Enqueue(f);
                        }
                    }

                    if (this.files.Count() == 0)
                        this.logger.Log(string.Format("{0}: no files found for pattern '{1}' in directory '{2}'", this.GetType().FullName, searchPattern, InitialPath), Microsoft.Practices.Composite.Logging.Category.Warn, Microsoft.Practices.Composite.Logging.Priority.Low);
                }

                return this.files;
            }
        }


        /// <summary>
        /// Path for datapools
        /// </summary>
        protected string InitialPath
        {
            get;
            private set;
        }

        #endregion
    }
}
