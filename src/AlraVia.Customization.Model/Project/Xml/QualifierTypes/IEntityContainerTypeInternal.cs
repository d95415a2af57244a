/*
 * Contract for a container type that is also an entity and a property set. It keeps a list of
 * entity types that callers can read, replace, look up, add to, remove from or rename by
 * identifier, and exposes read-only localized names and a description.
 */
using System;
using System.Collections;
using AlraVia.Customization.Model.Project.Xml;
using AlraVia.Customization.Model.DataDict;
using System.Collections.Generic;

namespace AlraVia.Customization.Model.Project.Xml.QualifierTypes
{
	/// <summary>
	/// Summary description for IEntityContainerTypeInternal.
	/// </summary>
	public interface IEntityContainerTypeInternal : ITypeInternal, IEntityInternal, AlraVia.Cafe.Model.IPropertySetInternal
	{
		IList<IEntityType> getEntityTypes();
		void setEntityTypes(IList<IEntityType> entityTypes);
		IEntityType getEntityType(string identifier);
		void addEntityType(IEntityType entityType);
		void removeEntityType(IEntityType entityType);
		void renameEntityType(String identifierOld, String identifierNew);
        AlraVia.Cafe.Model.LocalizedString ShortDisplayName { get; }
        AlraVia.Cafe.Model.LocalizedString LongDisplayName { get; }
        AlraVia.Cafe.Model.LocalizedString Description { get; }
    
    }
}
