using System;
using System.Linq;
using DrabeTix.Art.Kernel.Xml;

namespace DrabeTix.Art.Kernel
{
    /// <summary>
    /// Entry point; each getter hands out one of the engine's feature interfaces, each of which is
    /// disposable.
    /// </summary>
    public interface IEngine : IDisposable
    {
        /// <summary>
        /// Returns the parameter interface object.
        /// </summary>
        /// <returns>Parameters of the flexible parameter concept</returns>
        IParameters GetParametersInterface();

        /// <summary>
        /// Returns the tracing interface object.
        /// </summary>
        /// <returns>Object to activate or deactivate tracing from the unmanaged code</returns>
        ITracing GetTracingInterface();

		/// <summary>
		/// Returns the configuration interface object.
		/// </summary>
		/// <returns>Control of the global parameters</returns>
        IConfiguration GetConfigurationInterface();

        /// <summary>
        /// Returns the base methods interface object.
        /// </summary>
        /// <returns>Interface object fo the document compiler</returns>
        IBaseMethods GetBaseMethodsInterface();

        /// <summary>
        /// Returns the convert compiled document interface object.
        /// </summary>
        /// <returns>Interface object to work with compiled document</returns>
        IConvertCompiledDocument GetConvertCompiledDocumentInterface();

		/// <summary>
		/// Returns the inverted index interface object.
		/// </summary>
		/// <returns>Functionallity for filing extraction leafs</returns>
        IInvertedIndex GetInvertedIndexInterface();

		/// <summary>
		/// Returns the Extraction interface object.
		/// </summary>
		/// <returns>Object to extract documents</returns>
        IExtraction GetExtractionInterface();

		/// <summary>
		/// Returns the table completion interface object.
		/// </summary>
		/// <returns>Object for completing tables retro-and-intrapage</returns>
        ITableAutoCompletion GetTableAutoCompletionInterface();

		/// <summary>
		/// Provides information on internal states of the Engine for testing purposes.
		/// </summary>
		/// <returns>Object to provide information on internal states of the Engine for testing purposes</returns>
        ITestHelper GetTestHelperInterface();
    }
}//ns
