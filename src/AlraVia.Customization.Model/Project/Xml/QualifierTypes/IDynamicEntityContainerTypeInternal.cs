/*
 * Extends the entity container contract with qualifier types, offered two ways: a list with add
 * and remove, and a single qualifier type with its own getter and setter.
 */
using System;
using System.Collections;
using Cafe = AlraVia.Cafe.Model;
using AlraVia.Customization.Lib.Impl;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Model.Project.Xml;

namespace AlraVia.Customization.Model.Project.Xml.QualifierTypes
{
	/// <summary>
	/// Interface for the process dynamic qualifier type.
	/// </summary>
	public interface IDynamicEntityContainerTypeInternal : IEntityContainerTypeInternal
	{
		IList getQualifierTypes();
		void AddQualifierType(IQualifierTypeInternal qualifierType);
		void RemoveQualifierType(IQualifierTypeInternal qualifierType);

        // Single qualifier type support
        IQualifierTypeInternal getQualifierType();
        void setQualifierType(IQualifierTypeInternal qualifierType);
        /// <summary>
        /// The full-text qualifier is held apart from the qualifier types, through its own getter
        /// and setter.
        /// </summary>
        QualifierItemFullTextInternal getFulltextQualifier();
        void setFulltextQualifier(QualifierItemFullTextInternal fulltextQualifier);
    }
}
