/*
 * Offers a sample provider over the folder that the file service registered as SampleBatchData
 * resolves for the source type. IsAvailable and GetProvider each query the service afresh. The
 * resulting provider scans that folder for .data files and looks for its schema in a Schema folder
 * beside it.
 */
using System.Windows;

using Lorvidex.Data;
using Lorvidex.Services;

using Microsoft.Practices.Unity;

namespace Lorvidex.Data
{
    public class SampleBatchDataProviderFactory : IDataProviderFactory
    {
        private readonly IFileService fileService;
        private readonly IFileType sourceType;
        private readonly IUnityContainer services;


        public SampleBatchDataProviderFactory(IUnityContainer services, [Dependency("SampleBatchData")]IFileService fileService, [Dependency("application/rda+source")]IFileType sourceType)
        {
            this.services = services;
            this.sourceType = sourceType;
            this.fileService = fileService;
        }

        #region IDataProviderFactory Members

        public bool IsAvailable
        {
            get
            {
                string path = this.fileService.GetOpen(this.sourceType);
                // Available only when a path comes back and it names an existing directory.
                return !string.IsNullOrEmpty(path) && System.IO.Directory.Exists(path);
            }
        }

        public string Caption
        {
            get
            {
                string trailing = string.Empty;
                if (this.fileService.IsInteractive)
                    trailing = "...";
                return Lorvidex.Data.Properties.Resources.SampleBatchData + trailing;
            }
        }

        public IDataProvider GetProvider(DependencyObject parent)
        {
            // A null or empty path still yields a provider, which then reports no data.
            string path = this.fileService.GetOpen(this.sourceType);
            // return an IDataProvider instance that will be used to reference each connection the flow will be started with.
            return new SampleDirectoryDataProvider(this.services, path);
        }


        #endregion
    }
}
