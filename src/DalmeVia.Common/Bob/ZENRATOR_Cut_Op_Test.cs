/*
 * Replaces the model store with one in-memory string, so cut learning and loading run without
 * storage; every relation reads and writes that same value.
 */
using ZENRATOR.IntelligentNormalization;
using ZENRATOR.Table;

namespace Bob
{
    /// <summary>
    /// for testing ZENRATOR_Cut_Op instances
    /// </summary>
    public class ZENRATOR_Cut_Op_Test : ZENRATOR_Cut_Op
    {
        private string model;

        public ZENRATOR_Cut_Op_Test()
            : base("Cut")
        {
        }

        public override string GetCharModel(string Relation, string preFixKey2 = null)
        {
            return model;
        }

        public override void SetCharModel(string model, string relation)
        {
            this.model = model;
        }
    }
}
