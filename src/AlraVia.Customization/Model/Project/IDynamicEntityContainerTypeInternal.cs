using System.Collections.Generic;

namespace AlraVia.Customization.Model.Project
{
    using System.Collections;
    using AlraVia.Customization.Model.Project.Adc;

    /// <summary>
    /// Defines a dynamic entity container type internal, whose content is determined by qualifier types.
    /// </summary>
    public interface IDynamicEntityContainerTypeInternal : IEntityContainerTypeInternal
    {
        #region QualifierTypes
        /// <summary>
        /// retrieves the qualifier types of this container type
        /// </summary>
        IList getQualifierTypes();

        /// <summary>
        /// retrieves the qualifier type of this container type
        /// </summary>
        IQualifierTypeInternal getQualifierType();

        /// <summary>
        /// assigns the qualifier type of this container type
        /// </summary>
        void setQualifierType(IQualifierTypeInternal qualifierType);

        /// <summary>
        /// adds a qualifier type to this container type
        /// </summary>
        void AddQualifierType(IQualifierTypeInternal qualifierType);

        /// <summary>
        /// removes a qualifier type from this container type
        /// </summary>
        void RemoveQualifierType(IQualifierTypeInternal qualifierType);
        #endregion // QualifierTypes

        #region FullText
        /// <summary>
        /// retrieves the fulltext qualifier of this container type
        /// </summary>
        QualifierItemFullTextInternal getFulltextQualifier();

        /// <summary>
        /// assigns the fulltext qualifier of this container type
        /// </summary>
        void setFulltextQualifier(QualifierItemFullTextInternal fulltextQualifier);
        #endregion // FullText
    }
}
