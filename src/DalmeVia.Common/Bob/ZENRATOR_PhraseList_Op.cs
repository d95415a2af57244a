/*
 * Reads and writes a single character model kept under the fixed template key "global", through
 * the inherited GetCharModel and SetCharModel methods.
 */
using DrabeTix.Diagnostics.Tracing;
using System.Reflection;
using ContSelfAdapt;

namespace Bob
{
    public class ZENRATOR_PhraseList_Op : ZENRATOR_Instance
    {
        ITrace trace = TraceManager.GetTracer(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly string template = "global";

        public ZENRATOR_PhraseList_Op(string name) : base(name) { }

        public string GetModel()
        {
            return this.GetCharModel(template, null);
        }

        public void SetModel(string model)
        {
            this.SetCharModel(model, template);
        }
    }

}
