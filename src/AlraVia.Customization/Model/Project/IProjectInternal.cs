using System;
using System.Collections.Generic;
using AlraVia.Customization.Model.DataDict;
using AlraVia.Cafe.Model;
using System.Collections;
using AlraVia.Customization.Lib;
using AlraVia.Customization.Services;
using System.Xml;
using System.IO;

namespace AlraVia.Customization.Model.Project
{
    using AlraVia.Customization.Lib.Impl;

    /// <summary>
    /// Defines a Project internal. This includes internal methods for the customization API
    /// </summary>
    public interface IProjectInternal : ITypeInternal
    {
        /// <summary>
        /// This method is used internally
        /// </summary>
        ICollection<IProjectPart> GetUIProfiles();

        /// <summary>
        /// Retrieves the specific ProfileName
        /// </summary>
        IUIProfileInternal GetUIProfile(String profileName);

        /// <summary>
        /// </summary>
        IUIProfileInternal CreateUIProfile(String identifier);

        /// <summary>
        /// </summary>
        IUIProfileInternal RecreateUIProfile(String identifier, IEntity genericEntity);

        /// <summary>
        /// </summary>
        /// <param name="profileName"></param>
        void RemoveUIProfile(String profileName);

        /// <summary>
        /// Retrieves all the entity types which are defined in the project's model
        /// </summary>
        ICollection GetEntityTypes();

        /// <summary>
        /// This method is used internally, so the Customization API part within OSTP can use it
        /// to obtain an IEntityType instead of an IEntityTypeInternal
        /// </summary>
        IEntityType GetEntityType(string entityTypeName);

        /// <summary>
        /// Renames the entitytype within the projectAdminContent.
        /// </summary>
        void RenameEntityType(String oldName, String newName);

        /// <summary>
        /// Only called from IPropertyType.rename in project mode,
        /// renames a PropertyType within the projectAdminContent.
        /// </summary>
        void RenamePropertyType(IPropertyType propertyType, String oldName, String newName);

        /// <summary>
        /// </summary>
        String ProjectId { get; }

        /// <summary>
        /// This method is used internally, so the Customization API part within OSTP can use it
        /// to set a name to an IEntityTypeInternal instead of an IEntityType
        /// </summary>
        IQualifierTypeInternal CreateQualifierType(String identifier, IQualifierItemInternal qualifier, Boolean recreateCheck);

        #region QualifierType

        /// <summary>
        /// This method is used internally, so the Customization API part within OSTP can use it
        /// to obtain an IEntityType instead of an IEntityTypeInternal
        /// </summary>
        ICollection getQualifierTypes();

        /// <summary>
        /// </summary>
        IQualifierTypeInternal GetQualifierType(string identifier);

        /// <summary>
        /// </summary>
        void RemoveQualifierType(string identifier);
        #endregion

        #region EntityContainerType
        /// <summary>
        /// This method is used internally, so the Customization API part within OSTP can use it
        /// to obtain an IEntityTypeInternal instead of an IEntityType
        /// </summary>
        IEntityContainerTypeInternal CreateEntityContainerType(string identifier, Boolean recreateCheck);

        /// <summary>
        /// This method is used internally, so the Customization API part within OSTP can use it
        /// to obtain an IEntityTypeInternal instead of an IEntityType
        /// </summary>
        IDynamicEntityContainerTypeInternal CreateDynamicEntityContainerType(string identifier, Boolean recreateCheck);

        /// <summary>
        /// This method is used internally, so the Customization API part within OSTP can use it
        /// to obtain an IEntityTypeInternal instead of an IEntityType
        /// </summary>
        ICollection getEntityContainerTypes();

        /// <summary>
        /// This method is used internally, so the Customization API part within OSTP can use it
        /// to obtain an IEntityTypeInternal instead of an IEntityType
        /// </summary>
        IEntityContainerTypeInternal getEntityContainerType(string identifier);

        /// <summary>
        /// This method is used internally, so the Customization API part within OSTP can use it
        /// to obtain an IEntityTypeInternal instead of an IEntityType
        /// </summary>
        void removeEntityContainerType(string identifier);
        #endregion // EntityContainerType

        #region RelationType
        /// <summary>
        /// This method is used internally, so the Customization API part within OSTP can use it
        /// to obtain an IEntityTypeInternal instead of an IEntityType
        /// </summary>
        IRelationTypeInternal CreateRelationType(string identifier, Boolean recreate);

        /// <summary>
        /// This method is used internally, so the Customization API part within OSTP can use it
        /// to obtain an IEntityTypeInternal instead of an IEntityType
        /// </summary>
        ICollection getRelationTypes();

        /// <summary>
        /// This method is used internally, so the Customization API part within OSTP can use it
        /// to obtain an IEntityTypeInternal instead of an IEntityType
        /// </summary>
        IRelationTypeInternal getRelationType(string identifier);

        /// <summary>
        /// This method is used internally, so the Customization API part within OSTP can use it
        /// to obtain an IEntityTypeInternal instead of an IEntityType
        /// </summary>
        void removeRelationType(string identifier);
        #endregion // RelationType

        #region IdoModel
        /// <summary>
        /// This method is used internally, so some Customization API can use it
        /// to obtain a IIdoModelInternal object
        /// </summary>
        IIdoModelInternal GetIdoModel();

        /// <summary>
        /// This method is used internally, so some Customization API can use it
        /// to obtain a IIdoModelInternal object
        /// </summary>
        IIdoModelInternal GetCreateIdoModel(IEntity genericEntity);


        /// <summary>
        /// This method is used internally, so the Customization API can use it
        /// to set the XML Node.
        /// ""IdoModelXml"
        /// </summary>
        void SetIDOModelXml(XmlNode xmlNode);

        /// <summary>
        /// This method is used internally, so the Customization API can use it
        /// to get the XML Node
        /// ""IdoModelXml"
        /// </summary>
        XmlNode GetIDOModelXml();

        #endregion IdoModel

        #region EoModelXml
        /// <summary>
        /// This method is used internally, so the Customization API can use it
        /// to set the XML Node.
        /// ""EoModelXml"
        /// </summary>
        void SetEOModelXml(XmlNode xmlNode);

        /// <summary>
        /// This method is used internally, so the Customization API can use it
        /// to get the XML Node.
        /// ""EoModelXml"
        /// </summary>
        XmlNode GetEOModelXml();

        /// <summary>
        /// gets the EOModelName of the external eoModel
        /// </summary>
        String GetEOModelName();
        #endregion // EoModelXml

        /// <summary>
        /// gets the ExternalDataDictionariesEnabled
        /// </summary>
        bool ExternalDataDictionariesEnabled { get; set; }

        /// <summary>
        /// gets the ProjectExternalDataDictionaries
        /// </summary>
        ICollection<IProjectPart> GetExternalDataDictionaries();

        /// <summary>
        /// creates the ProjectExternalDataDictionary
        /// </summary>
        IProjectExternalDataDictionaryInternal CreateProjectExternalDataDictionary(String identifier);

        /// <summary>
        /// recreates the ProjectExternalDataDictionary
        /// </summary>
        IProjectExternalDataDictionaryInternal RecreateProjectExternalDataDictionary(String identifier, IEntity genericEntity);

        /// <summary>
        /// deletes the ProjectExternalDataDictionary
        /// </summary>
        void DeleteProjectExternalDataDictionary(String identifier);

        /// <summary>
        /// @see IProject
        /// This method will be used internally
        /// </summary>
        void SetEOModelName(string name);

        /// <summary>
        /// @see IProject
        /// This method will be used internally
        /// </summary>
        Stream GetEOModelZip();

        /// <summary>
        /// @see IProject
        /// This method will be used internally
        /// </summary>
        void SetEOModelZip(Stream stream);


        /// <summary>
        /// This method is used internally, so the Customization API can use it
        /// to set the XML Node.
        /// ""ModelXml");
        /// </summary>
        void SetProjectModelXml(XmlNode xmlNode, string strVersion);

        /// <summary>
        /// This method is used internally, so the Customization API can use it
        /// to get the XML Node.
        /// ""ModelXml"
        /// </summary>
        XmlNode GetProjectModelXml();

        #region Project Properties
        /// <summary>
        /// Gets the type of the project. Valid types are: SMARTDOCS, ACCESSPRO, IMAGET and DRAGONFLY.
        /// </summary>
        String ProjectType { get; set; }

        /// <summary>
        /// Gets and sets the application URL.
        /// </summary>
        String ApplicationURL { get; set; }

        /// <summary>
        /// Gets and sets the administration URL.
        /// </summary>
        String AdminURL { get; set; }

        /// <summary>
        /// Gets and sets the user used to run iSYS API functions.
        /// </summary>
        String ApplicationRuntimeAccount { get; set; }

        /// <summary>
        /// Gets and sets the archive used to store the search profile configurations.
        /// </summary>
        String ApplicationArchiveId { get; set; }

        /// <summary>
        /// Gets and sets the root folder id
        /// </summary>
        String ApplicationRootFolderId { get; set; }

        /// <summary>
        /// Gets and sets the root folder hint path
        /// </summary>
        String ApplicationRootFolderHintPath { get; set; }

        #endregion Project Properties

        #region InputValidation
        /// <summary>
        /// Indicates whether input validation is enabled or not.
        /// </summary>
        bool InputValidationEnabled { get; set; }
        #endregion // InputValidation

        #region loadable implementation

        /// <summary>
        /// @see ILoadable
        /// This method will be used internally
        /// </summary>
        void Load();
        /// <summary>
        /// @see ILoadable
        /// This method will be used internally
        /// </summary>
        void Unload();

        /// <summary>
        /// @see ILoadable
        /// This method will be used internally
        /// </summary>
        bool IsLoaded { get; }

        #endregion loadable implementation



        #region SERVER ADMIN - EXPERIMENTAL

        /// <summary>
        /// gets or sets the desktopLinkEnabled property
        /// </summary>
        bool DesktopLinkEnabled { get; set; }

        /// <summary>
        /// gets or sets the auditEvents mask
        /// </summary>
        long AuditEvents { get; set; }

        /// <summary>
        /// gets or sets the auditEnabled property
        /// </summary>
        bool AuditEnabled { get; set; }

        /// <summary>
        /// gets or sets the docuLinkEnabled property
        /// </summary>
        bool DocuLinkEnabled { get; set; }

        /// <summary>
        /// gets or sets the ProjectFormatVersion
        /// </summary>
        string ProjectFormatVersion { get; set; }
        /// <summary>
        /// gets or sets the ImportProjectTransportFormatVersion
        /// </summary>
        string ImportProjectTransportFormatVersion { get; set; }

        /// <summary>
        /// gets or sets the ExportProjectTransportFormatVersion
        /// </summary>
        string ExportProjectTransportFormatVersion { get; }

        /// <summary>
        /// compares two versions, returns true or false
        /// </summary>
        /// <param name="projectFormatVersion1"></param>
        /// <param name="projectFormatVersion2"></param>
        bool IsProjectFormatVersionLessThan(string projectFormatVersion1, string projectFormatVersion2);

        /// <summary>
        /// gets or sets the FullCompatibleVersions
        /// </summary>
        IList FullCompatibleVersions { get; set; }

        #endregion SERVER ADMIN - EXPERIMENTAL

        #region USERGROUPS
        /// <summary>
        /// gets the projectUserGroups
        /// </summary>
        ICollection<IProjectPart> GetProjectUserGroups();

        /// <summary>
        /// creates the projectUserGroup
        /// </summary>
        IProjectUserGroupInternal CreateProjectUserGroup(long identifier);

        /// <summary>
        /// recreates the projectUserGroup
        /// </summary>
        IProjectUserGroupInternal RecreateProjectUserGroup(long identifier, IEntity userGroupGenericEntity, IEntity userGroupPermissionProfileGenericEntity);

        /// <summary>
        /// creates the projectUserGroupPermissionProfile?
        /// </summary>
        IUserGroupPermissionProfileInternal CreateUserGroupPermissionProfile(IEntity entity);

        /// <summary>
        /// get the projectUserGroup
        /// </summary>
        IProjectUserGroupInternal GetProjectUserGroup(long identifier);

        /// <summary>
        ///  deletes the projectUserGroup
        /// </summary>
        void DeleteProjectUserGroup(long identifier);

        /// <summary>
        /// deletes the PermissionProfileProjectUserGroupMapping
        /// </summary>
        void DeletePermissionProfileProjectUserGroupMapping(string entityTypeIdentifier, long groupId);
        #endregion USERGROUPS

        #region ENTITYTYPES

        /// <summary>
        /// gets the projectEntityTypes
        /// </summary>
        ICollection<IProjectPart> GetProjectEntityTypes();

        /// <summary>
        /// creates the projectEntityType
        /// </summary>
        IProjectEntityTypeInternal CreateProjectEntityType(String identifier);

        /// <summary>
        /// gets the projectEntityType
        /// </summary>
        IProjectEntityTypeInternal GetProjectEntityType(String identifier);

        /// <summary>
        /// deletes the projectEntityType
        /// </summary>
        void DeleteProjectEntityType(String identifier);

        #endregion ENTITYTYPES

        #region PROFILES
        /// <summary>
        /// gets the recordAccessRightProfiles
        /// </summary>
        ICollection<IProjectPart> GetRecordAccessRightProfiles();

        /// <summary>
        /// gets the recordAccessRightProfile
        /// </summary>
        IProjectEntityTypePermissionProfile GetRecordAccessRightProfile(String profileName);

        /// <summary>
        /// creates the recordAccessRightProfile
        /// </summary>
        IProjectEntityTypePermissionProfile CreateRecordAccessRightProfile(String identifier);

        /// <summary>
        /// recreates the recordAccessRightProfile
        /// </summary>
        IProjectEntityTypePermissionProfile RecreateRecordAccessRightProfile(String identifier, IEntity genericEntity);

        /// <summary>
        /// deletes the recordAccessRightProfile
        /// </summary>
        void DeleteRecordAccessRightProfile(String profileName);
        #endregion PROFILES

        #region ENTITIES

        /// <summary>
        /// gets the projectEntities
        /// </summary>
        ICollection<IProjectPart> GetProjectEntities(String EntityTypeName);

        /// <summary>
        /// creates the projectEntity
        /// </summary>
        IProjectEntityInternal CreateProjectEntity(String entityTypeIdentifier, Object[] idValues);

        /// <summary>
        /// recreates the projectEntity
        /// </summary>
        IProjectEntityInternal RecreateProjectEntity(String entityTypeIdentifier, Object[] idValues, IEntity genericEntity);

        /// <summary>
        /// gets the projectEntity
        /// </summary>
        IEntityProjectObjectInternal GetProjectEntity(String EntityTypeName, Object[] idValues);

        /// <summary>
        /// deletes the projectEntity
        /// </summary>
        void DeleteProjectEntity(String EntityTypeName, Object[] idValues);


        #endregion ENTITIES

        #region AdminACL
        /// <summary>
        /// gets the ACL for the administration (only valid for Administration Archive Objects)
        /// </summary>
        IAdminACLInternal AdminACL { get; }
        /// <summary>
        /// gets the AdminACE for the project Model
        /// </summary>
        IAdminACEInternal CreateAdminACE(long userOrGroupId);

        /// <summary>
        /// gets the AdminACE for the project Model
        /// </summary>
        IAdminACEInternal RecreateAdminACE(long userOrGroupId, IEntity genericEntity);

        /// <summary>
        /// removes the AdminACE for the project Model
        /// </summary>
        void RemoveAdminACE(long userOrGroupId);

        #endregion AdminACL

        /// <summary>
        /// @see IProject
        /// This method is used internally to set the InputValidation.
        /// </summary>
        IInputValidationInternal GetInputValidation();
 
        /// <summary>
        /// ensures that the InputValidation is available. It will be created
        /// if the IInputValidation does not exist.
        /// </summary>
        IInputValidationInternal GetCreateInputValidation();
        /// <summary>
        /// Initializes the InputValidation with some default input validator functions so
        /// they exist already and provide some default scripts.
        /// </summary>
        void InitInputValidation();

        /// <summary>
        /// @see IProject
        /// This method is used internally to set the AdminACL.
        /// </summary>
        bool userHasRight(IAdminACLInternal acl, AccessRightsInternal rights);

        /// <summary>
        /// @see IProject
        /// This method is used internally to retrieves the ProjectContext from  ContentServer
        /// </summary>
        ICustomizationContextInternal CustomizationContext { get; }

        #region Project Item Internal
        /// <summary>
        /// @see IProjectInternal
        /// Add internally
        /// </summary>
        void AddProjectItem(IProjectItemInternal projectItem);

        /// <summary>
        /// @see IProjectInternal
        /// Remove internally
        /// </summary>
        void RemoveProjectItem(IProjectItemInternal projectItem);
        #endregion Project Item Internal

        /// <summary>
        /// @see IProject
        /// </summary>
        void Import(XmlNode xmlProjectEntities, bool mapUserIds, bool keepAcls);

        /// <summary>
        /// @see IProject
        /// </summary>
        void Export(XmlNode xmlProjectEntities, bool mapUserIds);

        /// <summary>
        /// @see IProject
        /// </summary>
        void Convert();
        
        /// <summary>
        /// @see IProject
        /// </summary>
        bool IsConvertible { get; }

        /// <summary>
        /// @see IProject
        /// </summary>
        bool IsWorkable { get; }

        /// <summary>
        /// @see IProject
        /// </summary>
        IProject ProjectModelItem { get; }

        #region Project overrides
        /// <summary>
        /// Short display name - @see IProject
        /// </summary>
        /// <returns> A LocalizedString for the short display name of the type </returns>
        new LocalizedString ShortDisplayName { get; }
        /// <summary>
        /// Long display name - @see IProject
        /// </summary>
        /// <returns> A LocalizedString for the long display name of the type </returns>
        new LocalizedString LongDisplayName { get; }
        /// <summary>
        /// Description - @see IProject
        /// </summary>
        /// <returns> A LocalizedString for the long display name of the type </returns>
        new LocalizedString Description { get; }
        #endregion Project overrides

        /// <summary>
        /// Lowercase on purpose, so this does not satisfy IDisposable.Dispose and a using block
        /// will not call it. IProjectPart declares the same signature, so a class implementing both
        /// interfaces needs only one public dispose to meet both. It sits apart from Unload, which
        /// only takes the loaded state back as reported by IsLoaded.
        /// </summary>
        void dispose();
    }
}
