/*
 * Contract for a qualifier type that is also an entity, a property set and a dynamic right. It
 * holds one qualifier item, a separate full-text qualifier and an external record type identifier,
 * each with a getter and setter.
 */
using System;
using Cafe = AlraVia.Cafe.Model;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.Project.Xml;

namespace AlraVia.Customization.Model.Project.Xml.QualifierTypes
{    
	/// <summary>
	/// Interface for the Qualifier type.
	/// </summary>
	public interface IQualifierTypeInternal : ITypeInternal, IEntityInternal, Cafe.IPropertySetInternal, IDynamicRightInternal
    {
        bool HasError
        {
            get;
            set;
        }

        IQualifierItemInternal getQualifier();
        void setQualifier(IQualifierItemInternal qualifierItem);
        QualifierItemFullTextInternal getFulltextQualifier();
        void setFulltextQualifier(QualifierItemFullTextInternal fulltextQualifier);
        String getExternalRecordTypeIdentifier();
        void setExternalRecordTypeIdentifier(String externalRecordTypeIdentifier);
    }
}
