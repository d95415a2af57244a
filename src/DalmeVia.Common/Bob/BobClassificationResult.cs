/*
 * Holds a classification outcome as two parallel arrays. Index i of Classes and of Confidences
 * describes the same category, and both are filled from a list of classification results in list
 * order.
 */
using System.Collections.Generic;

using DrabeTix.Act.Core;

namespace Bob
{
    public class BobClassificationResult : BobResult
    {
        public BobClassificationResult() :
            base()
        {}
        public BobClassificationResult(string name) :
            base(name)
        {
            // Empty arrays rather than null; the parameterless constructor leaves both arrays
            // null.
            this.Classes = new string[] { };
            this.Confidences = new float[] { };
        }
        public BobClassificationResult(string name, List<ClassificationResult> actResult) :
            base(name)
        {
            this.Classes = new string[actResult.Count];
            this.Confidences = new float[actResult.Count];
            for (int i = 0; i < actResult.Count; ++i)
            {
                this.Classes[i] = actResult[i].CategoryName;
                this.Confidences[i] = actResult[i].Confidence;
            }
        }
        public string[] Classes {get; set;}
        public float[] Confidences {get; set;}
    }
}
