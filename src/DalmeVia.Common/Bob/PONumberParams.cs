using DalmeVia.Common;
using System;
namespace Bob
{
    /// <summary>
    /// Implements the BobPONumberParams function.
    /// </summary>
    [Serializable]
    public class PONumberParams : UserPlainListParams
    {
        /// <summary>
        /// Constructs an instance of PONumberParams.
        /// </summary>
        public PONumberParams() {
            // Off so that order numbers stay as they were read.
            EnableIntelligentNormalization = false;
            Id = typeof(PONumberFunction).FullName;
            // Gives "PONumber".
            Name = nameof(PONumberFunction).Replace("Function", "");
        }
    }
}
