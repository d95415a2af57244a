/*
 * Builds test-data providers for the folder that the file service reports as open for the source
 * file type, and exposes the caption and availability used to offer that source. It works in a
 * child container, so the strategy chosen through StrategyName is registered there and not in the
 * shared parent, and each provider resolves that strategy from the child.
 */
using System.Windows;
using Lorvidex.Services;
using Microsoft.Practices.Composite.Logging;
using Microsoft.Practices.Unity;
using System.IO;

namespace Lorvidex.Data {
    public class TestDataProviderFactory : IDataProviderFactory {
        
        private readonly IFileService fileService;
        private readonly IUnityContainer services;
        private readonly IFileType sourceType;
        private string captionName;
            
        /// <summary>
        /// Initializes a new instance of the <see cref="TestDataProviderFactory"/> class.
        /// </summary>
        public TestDataProviderFactory(
            IUnityContainer services,
            [Dependency("TestData")] IFileService fileService,
            [Dependency("application/rda+source")] IFileType sourceType) {

            CaptionName = "Test Data";
            this.sourceType = sourceType;
            this.fileService = fileService;

            this.services = services.CreateChildContainer();
        }

        public string CaptionName {
            set {
                captionName = value;
            }
        }

        public string StrategyName {
            set {
                // The named strategy is looked up and registered again as the unnamed instance
                // that TestDataProvider resolves, so this must be set before GetProvider is
                // called.
                this.services.RegisterInstance(
                    services.Resolve<ITestDataCreationStrategy>(value));
            }
        }

        public bool IsAvailable {
            get {
                var path = fileService.GetOpen(sourceType);
                return !string.IsNullOrEmpty(path) && Directory.Exists(path);
            }
        }

        public string Caption {
            get {

                string suffix = string.Empty;

                if (fileService.IsInteractive) {
                    suffix = "...";
                }

                return captionName + suffix;
            }
        }

        public IDataProvider GetProvider(DependencyObject parent) {
            // The open path is fetched again here rather than reused from IsAvailable, so the
            // provider gets whatever the service reports now, which may be null or a missing
            // folder.
            var path = fileService.GetOpen(sourceType);
            return new TestDataProvider(services, path);
        }
    }
}
