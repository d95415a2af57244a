/*
 * Deletes from the cluster engine the samples of every center not marked as already existing,
 * which are the ones ClusteringAction trained during its run.
 */
using System.Collections.Generic;

using DrabeTix.Runtime.Design;

namespace DrabeTix.Modules.Art.ClassifyAnalysis
{
    public class RemoveSamplesAction : ProgressAction
    {
        List<Center> centers;
        IClusterEngine transformerEngine;

        public RemoveSamplesAction(List<Center> centers, IClusterEngine transformerEngine, IProgressDialog progressDialog)
            : base(progressDialog)
        {
            this.centers = centers;
            this.transformerEngine = transformerEngine;
        }

        public override void Start()
        {
            this.ProgressDialog.Line2 = "Deleting samples ...";

            for (int centerIndex = 0; centerIndex < this.centers.Count; ++centerIndex)
            {
                // Zero-based, so the first center shows 'Sample 0 of N'; the count includes the
                // centers skipped below.
                this.ProgressDialog.Line1 = string.Format("Sample {0} of {1}", centerIndex, this.centers.Count);

                Center center = this.centers[centerIndex];
                if (!center.AlreadyExisting)
                {
                    this.transformerEngine.RemoveDocument(center.SampleId);
                }
            }
        }
    }
}
