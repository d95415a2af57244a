using System;

namespace AlraVia.Customization.Model.Project
{
    using AlraVia.Cafe.Model;
    using AlraVia.Customization.Model.DataDict;
    using AlraVia.Customization.Model.Project.Adc;

    /// <summary>
    /// Defines a QualifierType; Such an instance defines a LocalListView.
    /// </summary>
    public interface IQualifierTypeInternal : ITypeInternal, IDynamicRightInternal
    {
        /// <summary>
        /// retrieves the qualifier of QualifierType
        /// </summary>
        IQualifierItemInternal getQualifier();        
        /// <summary>
        /// Defines a filter qualifier on Set-Level of PropertySets, which must fullfill the provided condition.
        /// </summary>
        void setQualifier(IQualifierItemInternal qualifierItem);

        #region FullText
        /// <summary>
        /// retrieves the fulltext qualifier of QualifierType
        /// </summary>
        QualifierItemFullTextInternal getFulltextQualifier();
        /// <summary>
        /// Defines a filter qualifier on Set-Level of PropertySets, which must fullfill the provided fulltext condition.
        /// </summary>
        void setFulltextQualifier(QualifierItemFullTextInternal fulltextQualifier);
        #endregion // FullText

        /// <summary>
        /// Returns the identifier of the RecordType to which the ExternalDataDictionary is refered to <br/>
        /// if IQualifierType.hasExternalSource TRUE
        /// </summary>
        string getExternalRecordTypeIdentifier();

        /// <summary>
        /// assigns the external RecordType identifier
        /// </summary>
        void setExternalRecordTypeIdentifier(string externalRecordTypeIdentifier);

        /// <summary>
        /// gets or sets if the qualifiertype has errors
        /// </summary>
        Boolean HasError { get; set; }
    }
}
