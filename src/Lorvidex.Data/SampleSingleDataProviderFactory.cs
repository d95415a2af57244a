/*
 * Offers a sample provider over the folder that the file service registered as SampleSingleData
 * resolves for the source type. It differs from the batch factory only in that service and in its
 * caption. The provider built from the path scans for .data files and takes its schema from a
 * Schema folder beside the input folder.
 */
using System.Windows;

using Lorvidex.Services;

using Microsoft.Practices.Unity;


namespace Lorvidex.Data
{
    /// <summary>
    /// Support interactive on demand creation of a data provider for each connection
    /// </summary>
    public class SampleSingleDataProviderFactory : IDataProviderFactory
    {
        private readonly IFileService fileService;
        private readonly IFileType sourceType;
        private readonly IUnityContainer services;

        public SampleSingleDataProviderFactory(IUnityContainer services, [Dependency("SampleSingleData")]IFileService fileService, [Dependency("application/rda+source")]IFileType sourceType)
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
                // Available only when the service returns a path and that path is an existing
                // directory.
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
                return Lorvidex.Data.Properties.Resources.SampleSingleData + trailing;
            }
        }

        public IDataProvider GetProvider(DependencyObject parent)
        {
            // The path is queried again here and passed as is; a null or empty path yields a
            // provider with no data.
            string path = this.fileService.GetOpen(this.sourceType);
            // return an IDataProvider instance that will be used to reference each connection the flow will be started with.
            return new SampleDirectoryDataProvider(this.services, path);
        }


        #endregion
    }
}
