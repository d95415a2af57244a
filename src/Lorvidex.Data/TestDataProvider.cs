/*
 * Hands out test image files from a folder as data contexts, either the whole folder at once or as
 * batches of its .tif files, depending on the strategy resolved from the container. Callers check
 * HasMoreData and call GetNextData until it returns null. The folder listing is read lazily and
 * then drained from a queue. All state is guarded by one lock object; the nested locks taken
 * through HasMoreData and Files are fine because C# locks are reentrant on the same thread.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Practices.Composite.Logging;
using Microsoft.Practices.Unity;
using System;

namespace Lorvidex.Data {

    public class TestDataProvider : IDataProvider {

        private string path;
        private readonly IUnityContainer services;
        private ILoggerFacade logger;
        private readonly ITestDataCreationStrategy testDataCreationStrategy;
        private Queue<string> files;
        private readonly object lockObject = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="TestDataProvider"/> class.
        /// </summary>
        public TestDataProvider(IUnityContainer services, string path) {

            this.services = services;
            this.path = path;

            // The logger and the strategy must both be registered before construction, and the
            // strategy is resolved without a name, so the default registration decides the mode.
            this.logger = this.services.Resolve<ILoggerFacade>();            
            this.testDataCreationStrategy = this.services.Resolve<ITestDataCreationStrategy>();

            this.logger.Log(string.Format(
                "{0} created with Path='{1}' and UseMultipleDataPools='{2}'.",
                GetType().FullName,
                path,
                UseMultipleDataPools),
                Category.Debug,
                Priority.None);
        }

        public bool HasMoreData {
            get {

                lock (lockObject) {

                    // In single-pool mode the path itself is the one remaining item, and it stays
                    // available until GetNextData clears it.
                    if (!UseMultipleDataPools) {
                        return !string.IsNullOrEmpty(path);
                    }

                    // A missing or empty-path folder makes Files null, which reads as no data
                    // rather than an error.
                    return Files != null && Files.Count > 0;
                }
            }
        }

        public IDataContext GetNextData() {

            lock (lockObject) {

                if (!HasMoreData) {
                    return null;
                }

                if (!UseMultipleDataPools) {
                    var p = path;
                    // Clearing the path makes later HasMoreData calls false, so the folder is
                    // handed out exactly once.
                    path = null;
                    return new TestDataContext(services, this, p);
                }

                // Batches hold at most 20 files: 45 files give batches of 20, 20 and 5, and the
                // next call returns null. The path stays set in this mode because emptiness is
                // judged by the queue.
                var count = Math.Min(20, Files.Count);
                var list = new List<string>();

                for (var i = 0; i < count; i++) {
                    list.Add(Files.Dequeue());
                }

                return new TestDataContext(services, this, path, list);
            }
        }
        
        public IDataContext SkipNextData(IDataContext idc) {
            return null;
        }

        private bool UseMultipleDataPools {
            get {
                return testDataCreationStrategy.UseMultipleDataPools;
            }
        }

        private bool Randomize {
            get {
                return testDataCreationStrategy.Randomize;
            }
        }

        private Queue<string> Files {

            get {

                lock (lockObject) {

                    // Allow the list of files to be retrieved if it has
                    // already been loaded earlier regardless if the folder
                    // does not exists.
                    if (files != null) {
                        return files;
                    }

                    if (string.IsNullOrEmpty(path) || !Directory.Exists(path)) {
                        return null;
                    }

                    // The listing is cached after the first successful read, so files added later
                    // are not picked up. If the folder is absent, nothing is cached and a later
                    // call tries again.
                    files = new Queue<string>();

                    foreach (var f in Directory.GetFiles(path, "*.tif")) {
                        files.Enqueue(f);
                    }

                    return files;
                }
            }
        }
    }
}
