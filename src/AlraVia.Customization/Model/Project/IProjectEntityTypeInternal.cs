using System;
using System.Collections.Generic;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Cafe.Model;
using System.Collections;
using AlraVia.Customization.Lib.Impl;

namespace AlraVia.Customization.Model.Project
{
    /// <summary>
    /// Represents a the IProjectEntityType internal to the Customization API
    /// </summary>
    public interface IProjectEntityTypeInternal
    {
        /// <summary>
        /// gets and sets the identifier
        /// </summary>
        String Identifier { get; set; }

        /// <summary>
        /// gets the entity type this project entity type is based on
        /// </summary>
        IEntityType EntityType { get; }
         
        /// <summary>
        /// @see IProjectEntityType
        /// This method will be used internally
        /// Get RecordAccessRightProfile mapped to a group
        /// </summary>
        IProjectEntityTypePermissionProfile GetRecordAccessRightProfile(IProjectUserGroupInternal group);
                     
        /// <summary>
        /// @see IProjectEntityType
        /// This method will be used internally
        /// Create RecordAccessRightProfile mapped to a group
        /// </summary>
        void CreateRecordAccessRightProfile(IProjectUserGroupInternal group, IProjectEntityTypePermissionProfile profile);

        /// <summary>
        /// recreates the file and applies the default content if the content is missing.
        /// </summary>
        void RecreateRecordAccessRightProfile(IProjectUserGroupInternal group, IProjectEntityTypePermissionProfile profile, IEntity entity);

        /// <summary>
        /// @see IProjectEntityType
        /// This method will be used internally
        /// Delete RecordAccessRightProfile mapped to a group
        /// </summary>
        void DeletePermissionProfileProjectUserGroupMapping(long groupId);

        /// <summary>
        /// @see IProjectEntityType
        /// This method will be used internally
        /// Get the RecordAccessRightProfile for a specified project user gourp
        /// </summary>
        IPermissionProfileProjectUserGroupMappingInternal GetRecordTypeUserGroupInfo(string userGroupIdentifier);

        /// <summary>
        /// @see IProjectEntityType
        /// This method will be used internally
        /// </summary>
        IRelationTypeInternal CreateCrossDataDictionaryRelationTypeInternal(String identifier, bool recreate);

        /// <summary>
        /// @see IProjectEntityType
        /// This method will be used internally
        /// </summary>
        ICollection CrossDataDictionaryRelationTypesInternal { get; }

        /// <summary>
        /// @see IProjectEntityType
        /// This method will be used internally
        /// </summary>
        IRelationTypeInternal GetCrossDataDictionaryRelationTypeInternal(String identifier);

        /// <summary>
        /// @see IProjectEntityType
        /// This method will be used internally
        /// </summary>
        void RemoveCrossDataDictionaryRelationTypeInternal(String identifier);
    }
}
