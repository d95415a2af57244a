/*
 * Creates a single-file provider from a data pool path and a data schema path obtained together
 * from the file service. The two file types are injected by their registered names. GetProvider
 * returns null when the service returns null or either path is empty, so callers must handle a
 * missing provider.
 */
using System;
using System.Windows;


using Lorvidex.Services;

using Microsoft.Practices.Composite.Logging;
using Microsoft.Practices.Unity;


namespace Lorvidex.Data
{
    /// <summary>
    /// Support interactive on demand creation of a data provider for each connection
    /// </summary>
    public class FileDataProviderFactory : IDataProviderFactory
    {
        #region Fields
        private readonly IFileService fileService;
        private readonly IFileType dataSchemaType;
        private readonly IFileType dataPoolType;
        private readonly IUnityContainer services;
        #endregion

        #region CTOR
        public FileDataProviderFactory(IUnityContainer services, IFileService fileService, [Dependency("application/xml+datapool")]IFileType dataPoolType, [Dependency("application/xml+dataschema")]IFileType dataSchemaType)
        {
            this.services = services;
            this.fileService = fileService;
            this.dataSchemaType = dataSchemaType;
            this.dataPoolType = dataPoolType;
        }
        #endregion

        #region IDataProviderFactory Members

        public bool IsAvailable
        {
            get { return true; }
        }

        public string Caption
        {
            get
            {
                string trailing = string.Empty;
                // The caption gets '...' only when the file service is interactive, for example
                // the LoadFiles resource text followed by '...'.
                if (this.fileService.IsInteractive)
                    trailing = "...";
                return Lorvidex.Data.Properties.Resources.LoadFiles + trailing;
            }
        }

        public IDataProvider GetProvider(DependencyObject parent)
        {
            // Index 0 is read as the pool path and index 1 as the schema path, the same order as
            // the types in this array.
            string[] s = this.fileService.GetOpen(new IFileType[] { this.dataPoolType, this.dataSchemaType });

            if (s == null) return null;

            string pathPool = s[0];
            string pathSchema = s[1];

            // dont return without validated input
            if (String.IsNullOrEmpty(pathPool) || String.IsNullOrEmpty(pathSchema))
                return null;

            // The provider yields one context for this pair, then reports no more data.
            return new FileDataProvider(this.services, pathPool, pathSchema);
        }


        #endregion
    }
}
