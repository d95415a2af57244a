/*
 * Default parameters for DecimalFunction: intelligent normalization is off, extraction methods are
 * hidden, and Id and Name identify the decimal function.
 */
using System;
using DalmeVia.Common;
using DrabeTix.Diagnostics.Tracing;


namespace Bob
{
    [Serializable]
    public class DecimalParams : UserPlainFieldParams
    {

        public DecimalParams()
        {
            EnableIntelligentNormalization = false;
            ExtractionMethodsVisible = false;
            this.Id = typeof(DecimalFunction).FullName;
            this.Name = "Decimal";
        }
    }
}
