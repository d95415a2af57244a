/*
 * Parameter set for the rule-based DSE function. Both constructors apply the same defaults: the
 * user DSE engine with intelligent normalization and visible extraction methods, with ZENRATOR,
 * scenario DSE, LUPL, LSPL and learning switched off. CheckParameters rejects a configuration that
 * names no operator.
 */
using System;
using DalmeVia.Common;
using DrabeTix.Diagnostics.Tracing;

namespace Bob
{
    [Serializable]
    public class DSEParams : UserPlainFieldParams
    {

        public DSEParams() :base()
        {
            // The parameterless constructor binds these parameters to DSEFunction by its full type
            // name.
            this.Id = typeof(DSEFunction).FullName;
            this.Name = "RuleBased";
            Init();
        }


        public DSEParams(string name, string id)
            : base(name, id)
        {
            Init();
        }


        private void Init()
        {
            //Common parameters
            this.UseZENRATOR = false;
            this.UseDSE = true;
            this.UseScenarioDSE = false;
            this.UseLUPL = false;
            this.UseLSPL = false;
            EnableIntelligentNormalization = true;
            ExtractionMethodsVisible = true;
            Learning = false;
        }


        public override void CheckParameters()        
        {
            if (string.IsNullOrEmpty(this.UserFieldName))
            {
                // UserFieldName is the operator name DSEFunction queries, so an empty one would
                // produce no results.
                throw new Exception("Please select a CDE operator");
            }
        }

    }
}
