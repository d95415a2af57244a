using System;

namespace Bob
{
    /// <summary>
    /// Entity matching based on the entity extractor.
    /// </summary>
    [Serializable]
    public class EntityMatcherFunction : EntityExtractorFunction
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EntityMatcherFunction"/> class.
        /// </summary>
        public EntityMatcherFunction()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityMatcherFunction"/> class.
        /// </summary>
        /// <param name="name">Unique function name</param>
        /// <param name="parameters">Bob parameters</param>
        public EntityMatcherFunction(string name, EntityMatcherParams parameters)
            : base(name, parameters)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityMatcherFunction"/> class
        /// using most generic constructor.
        /// </summary>
        /// <param name="nfm">Norm field manager</param>
        /// <param name="dataSourceField">Data source field</param>
        /// <param name="ap">Automation properties</param>
        /// <param name="cp">Common properties</param>
        /// <param name="pp">Presentation properties</param>
        public EntityMatcherFunction(
            DalmeVia.Common.NormFieldManager nfm,
            DalmeVia.Common.DataSourceField dataSourceField,
            DalmeVia.Common.AutomationProperties ap,
            DalmeVia.Common.CommonProperties cp,
            DalmeVia.Common.PresentationProperties pp)
            : base(nfm, dataSourceField, ap, cp, pp)
        {
        }
    }
}
