namespace Lorvidex.Data {

    /// <summary>
    /// Settings that choose how test document packages are built from the test data folder.
    /// </summary>
    public interface ITestDataCreationStrategy {

        /// <summary>
        /// Gets a value indicating whether the test document packages should be
        /// randomized.
        /// </summary>
        bool Randomize { get; }

        /// <summary>
        /// Gets the maximum number of documents that can be created. A zero or
        /// negative value indicate that all documents can be created.
        /// </summary>
        int MaxDocuments { get; }

        /// <summary>
        /// Gets a value indicating whether multiple document pools should be
        /// used when creating test document packages.
        /// </summary>
        bool UseMultipleDataPools { get; }
    }
}
