/*
 * Training resource for one stored sample that gets its page count and page images from an
 * IClusterEngine by sample id, using the Page value held by the base class.
 */
using System.IO;
using DrabeTix.Act.Design.Training;
using DrabeTix.Art.Engine;

namespace DrabeTix.Modules.Art.ClassifyAnalysis
{
    public class ArtSampleResource : ActResource
    {
        private readonly int sampleId;
        private readonly IClusterEngine artTransformerEngine;

        /// <summary>
        /// Leaves the engine unset, so the page and image methods work only on instances built with
        /// the other constructor.
        /// </summary>
        public ArtSampleResource()
        {
        }

        public ArtSampleResource(int sampleId, IClusterEngine artTransformerEngine, ActTrainResources actTrainResources)
            : base(actTrainResources, 0)
        {
            this.sampleId = sampleId;
            this.artTransformerEngine = artTransformerEngine;
        }

        public override int GetPageCount()
        {
            return artTransformerEngine.GetPageCount(this.sampleId);
        }

        public override System.IO.Stream GetImageStream()
        {
            return this.artTransformerEngine.GetImageStream(this.sampleId, this.Page);
        }
    }
}
