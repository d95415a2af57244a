/*
 * Implements IClusterEngine by forwarding each call to the given transformer engine or to its
 * ArtEngine, so clustering code can read images, train samples and remove samples without using
 * the engine directly.
 */
using System.IO;
using DrabeTix.Art.Engine;
using DrabeTix.Data.Xml;

namespace DrabeTix.Modules.Art.ClassifyAnalysis
{
    public class ArtClusterEngine : IClusterEngine
    {
        private readonly ArtTransformerEngine artTransformerEngine;

        public ArtClusterEngine(ArtTransformerEngine artTransformerEngine)
        {
            this.artTransformerEngine = artTransformerEngine;
        }

        public void Transform(DataPool pool)
        {
            artTransformerEngine.Transform(pool);
        }

        public int GetPageCount(int sampleId)
        {
            return this.artTransformerEngine.ArtEngine.GetImageCount(sampleId);
        }

        public Stream GetImageStream(int sampleId, int page)
        {
            byte[] imageAsBlob = this.artTransformerEngine.ArtEngine.GetImage(sampleId, page);
            // Wraps the returned bytes in a new MemoryStream, which the caller must dispose.
            return new MemoryStream(imageAsBlob);
        }

        /// <summary>
        /// Only the first document of the pool's root is trained; the id the engine returns is
        /// passed back.
        /// </summary>
        public int TrainDocument(DataPool pool)
        {
            DocumentData document = new DocumentData(pool.RootNode.Documents[0], null);
            var sampleId = this.artTransformerEngine.ArtEngine.TrainDocument(document);
            return sampleId;
        }

        public void RemoveDocument(int sampleId)
        {
            this.artTransformerEngine.ArtEngine.RemoveDocument(sampleId);
        }
    }
}
