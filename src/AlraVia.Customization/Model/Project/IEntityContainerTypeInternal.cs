using System.Collections.Generic;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Customization.Services;
using AlraVia.Cafe.Model;

namespace AlraVia.Customization.Model.Project
{
    using System.Collections;
    using AlraVia.Customization.Lib;

    /// <summary>
    /// Defines a entity container type internal. This includes internal methods for the customization API
    /// IEntityContainerType includes the DisplayInformation, which are apparently method of the IPropertySet
    /// </summary>
    public interface IEntityContainerTypeInternal : ITypeInternal
    {
        #region EntityTypes
        /// <summary>
        /// @see IEntityContainerType
        /// This method will be used internally
        /// </summary>
        IList<IEntityType> getEntityTypes();
        /// <summary>
        /// @see IEntityContainerType
        /// This method will be used internally
        /// </summary>
        void setEntityTypes(IList<IEntityType> entityTypes);
        /// <summary>
        /// @see IEntityContainerType
        /// This method will be used internally
        /// </summary>
        IEntityType getEntityType(string identifier);
        /// <summary>
        /// @see IEntityContainerType
        /// This method will be used internally
        /// </summary>
        void addEntityType(IEntityType entityType);
        /// <summary>
        /// @see IEntityContainerType
        /// This method will be used internally
        /// </summary>
        void removeEntityType(IEntityType entityType);
        /// <summary>
        /// @see IEntityContainerType
        /// This method will be used internally
        /// </summary>
        void renameEntityType(string identifierOld, string identifierNew);

        #endregion EntityTypes

        /// <summary>
        /// The short display name (will never be null)
        /// </summary>
        new LocalizedString ShortDisplayName { get; }
        /// <summary>
        /// The long display name (will never be null)
        /// </summary>
        new LocalizedString LongDisplayName { get; }
        /// <summary>
        /// The description (will never be null)
        /// </summary>
        new LocalizedString Description { get; }
    }
}
