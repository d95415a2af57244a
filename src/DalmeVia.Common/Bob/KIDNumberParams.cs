using System;
using DalmeVia.Common;

namespace Bob
{
    /// <summary>
    /// Implements the KIDNumberParams function.
    /// </summary>
    [Serializable]
    public class KIDNumberParams : UserPlainFieldParams
    {
        /// <summary>
        /// Constructs an instance of KIDNumberParams.
        /// </summary>
        public KIDNumberParams()
        {
            // Intelligent normalization is off, so the value read is kept as it stands.
            EnableIntelligentNormalization = false;

            Id = typeof(KIDNumberFunction).FullName;
            // Gives "KIDNumber", derived from the function type's name.
            Name = nameof(KIDNumberFunction).Replace("Function", "");

            UseDSE = true;
            UseZENRATOR = true;
            UseScenarioDSE = true;

            UserFieldName = "KIDNumber";
        }
    }
}
