/*
 * Builds a DirectoryDataProvider from two paths that the file service returns for a source type
 * and a data-schema type, both injected by their registered names. Caption appends an ellipsis
 * when the file service is interactive. GetProvider returns null unless both paths come back
 * non-empty.
 */
using System.Windows;

using Lorvidex.Services;

using Microsoft.Practices.Unity;

namespace Lorvidex.Data
{
    public class DirectoryDataProviderFactory : IDataProviderFactory
    {
        #region Fields
        private readonly IFileService fileService;
        private readonly IFileType sourceType;
        private readonly IUnityContainer services;
        private readonly IFileType schemaType;
        #endregion

        #region CTOR
        public DirectoryDataProviderFactory(IUnityContainer services, IFileService fileService, [Dependency("application/rda+source")]IFileType sourceType, [Dependency("application/xml+dataschema")]IFileType schemaType)
        {
            this.services = services;
            this.fileService = fileService;
            this.sourceType = sourceType;
            this.schemaType = schemaType;
        }
        #endregion

        #region IDataProviderFactory Members

        public bool IsAvailable
        {
            get { return (true); }
        }

        public string Caption
        {
            get
            {
                // The ellipsis is added only for an interactive file service, so the result is
                // either the OpenDirectory text alone or that text followed by '...'.
                string trailing = string.Empty;
                if (this.fileService.IsInteractive)
                    trailing = "...";
                return Lorvidex.Data.Properties.Resources.OpenDirectory + trailing;
            }
        }

        public IDataProvider GetProvider(DependencyObject parent)
        {
            // The result is read by position: index 0 is taken as the pool folder and index 1 as
            // the schema file, in the order of the types passed here.
            string[] s = this.fileService.GetOpen(new IFileType[] { sourceType, schemaType });
            // A null array from the service yields no provider.
            if (s == null) return null;
            string pathPool = s[0];
            string pathSchema = s[1];

            // dont return without validated input
            if (string.IsNullOrEmpty(pathPool) || string.IsNullOrEmpty(pathSchema))
                return null;

            // Only files matching *.data under the chosen folder and its subfolders become data
            // pools, all sharing the one schema path.
            return new DirectoryDataProvider(this.services, pathPool, pathSchema, "*.data");
        }


        #endregion
    }
}
