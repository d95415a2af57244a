using ContSelfAdapt;
using DrabeTix.Diagnostics.Tracing;

namespace Bob
{
    /// <summary>
    /// ZENRATOR-Operator for counting frequency of calls successful detection of separation
    /// </summary>
    public class ZENRATOR_IFKS_SE_Op : ZENRATOR_Instance
    {
        /// <summary>
        /// The model is always read and written under the fixed "global" key, so every document
        /// shares one model regardless of its template.
        /// </summary>
        readonly string template = "global";

        public ZENRATOR_IFKS_SE_Op(string name)
            : base(name)
        {
        }

        public string GetModel()
        {
            return GetCharModel(template);
        }

        public void SetModel(string model)
        {
            SetCharModel(model, template);
        }
    }
}
