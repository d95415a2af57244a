using System;

namespace Bob
{
    /// <summary>
    /// Entity attribute extraction using the entity classification model.
    /// </summary>
    [Serializable]
    public class EntityAttributesFunction : EntityExtractorFunction
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EntityAttributesFunction"/> class.
        /// </summary>
        public EntityAttributesFunction()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityAttributesFunction"/>
        /// class.
        /// </summary>
        /// <param name="name">Unique function name</param>
        /// <param name="parameters">Bob parameters</param>
        public EntityAttributesFunction(string name, EntityAttributesParams parameters)
            : base(name, parameters)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityAttributesFunction"/>
        /// class using most generic constructor.
        /// </summary>
        /// <param name="nfm">Norm field manager</param>
        /// <param name="dataSourceField">Data source field</param>
        /// <param name="ap">Automation properties</param>
        /// <param name="cp">Common properties</param>
        /// <param name="pp">Presentation properties</param>
        public EntityAttributesFunction(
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
