namespace DrabeTix.Modules.Art.ClassifyAnalysis
{
    using System.IO;

    using DrabeTix.Data.Xml;

    /// <summary>
    /// interface for clustering
    /// </summary>
    public interface IClusterEngine
    {
        /// <summary>
        /// transform the DataPool to a Pdf
        /// </summary>
        /// <param name="pool">the DataPool which should be transformed</param>
        /// <remarks>the dataPool.Id will be set to the SampleId</remarks>
        void Transform(DataPool pool);

        /// <summary>
        /// Get the number of pages of the PDF file
        /// </summary>
        /// <param name="sampleId">the index of the sample</param>
        /// <returns>number of pages in the document</returns>
        int GetPageCount(int sampleId);

        /// <summary>
        /// get the ImageStream
        /// </summary>
        /// <param name="sampleId">the sample index</param>
        /// <param name="page">the page index</param>
        /// <returns>a memory stream containing the thumnail</returns>
        Stream GetImageStream(int sampleId, int page);

        /// <summary>
        /// register a DataPool (a Sample) and add it to the tree
        /// </summary>
        /// <param name="pool">the DataPool of the Sample</param>
        /// <returns>the SampleId</returns>
        int TrainDocument(DataPool pool);

        /// <summary>
        /// Unregister a Sample (can be called when cancel a transformation or training)
        /// </summary>
        /// <param name="sampleId"></param>
        void RemoveDocument(int sampleId);
    }
}
