// Written from its callers (SampleOptimizer, TrainDocumentOptimizer): the figures by which two trial
// extractions of the same document are compared.
namespace DrabeTix.Art.Engine
{
    public class ResultCharacteristic
    {
        /// <summary>Average ART confidence of the valid fields and cells.</summary>
        public double AverageConfidence { get; set; }

        /// <summary>Valid fields outside tables.</summary>
        public int NumIndexFields { get; set; }

        public int NumTableRows { get; set; }

        /// <summary>Valid cells of all table rows.</summary>
        public int NumTableCells { get; set; }

        /// <summary>Average ART confidence of the table rows.</summary>
        public double AverageRowConfidence { get; set; }
    }
}
