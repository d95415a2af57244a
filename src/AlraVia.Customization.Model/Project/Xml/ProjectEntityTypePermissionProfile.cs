/*
 * Maps a stored project part, either a web service entity or an XML node, to its in-memory object
 * for entity type permission profiles, external data dictionaries, user groups and user group
 * permission profiles. The two permission profile serializers only supply factory methods to their
 * shared base, so any loading they do is inherited. The other two override Load themselves, and
 * their bodies differ only in the type they build. ProjectLoadInfo is a small holder for an object
 * type name and two load levels.
 */
using System.Xml;

using AlraVia.Customization.Lib;
using AlraVia.Customization.Lib.Impl;
using AlraVia.Cafe.Lib;
using AlraVia.Cafe.Model;

using AlraVia.Customization.Model.Project.Serialize;
using AlraVia.Customization.Model.Project.WS;
using AlraVia.WSService;

namespace AlraVia.Customization.Model.Project.Xml
{
    /// <summary>
    /// Serializer for the AlraVia.Customization.Model.Project.WS.ProjectEntityTypePermissionProfile class.
    /// </summary>
    public class ProjectEntityTypePermissionProfileSerializer : AbstractPermissionProfileSerializer
    {
        public ProjectEntityTypePermissionProfileSerializer() : base("ProjectEntityTypePermissionProfile") { }

        protected override EntityProjectPart CreateEntityProjectPart()
        {
            return new ProjectEntityTypePermissionProfile();
        }

        /// <summary>
        /// The WSEntity overload builds the profile from web service data, while the parameterless
        /// overload returns an empty profile.
        /// </summary>
        protected override EntityProjectPart CreateEntityProjectPart(WSEntity wsEntity)
        {
            return new ProjectEntityTypePermissionProfile(wsEntity);
        }
    }

    /// <summary>
    /// Serializer for AlraVia.Customization.Model.Project.WS.ProjectExternalDataDictionary class.
    /// </summary>
    public class ProjectExternalDataDictionarySerializer : EntityProjectPartSerializer
    {
        public ProjectExternalDataDictionarySerializer() : base("ProjectExternalDataDictionary") { }
        /// <summary>
        /// A WSEntity always yields a new object, and any item passed in is ignored. An XmlNode
        /// fills the passed item in place when it is a ProjectExternalDataDictionaryEx, or a new
        /// one otherwise. Any other persistence object returns item after the cast, which is null
        /// when item has another type.
        /// </summary>
        public override object Load(IModelItem item, object parentItem, object persistenceObject, params object[] context)
        {
            ProjectExternalDataDictionaryEx PEEX = item as ProjectExternalDataDictionaryEx;

            if (persistenceObject is WSEntity)
            {
                WSEntity wsEnt = persistenceObject as WSEntity;
                PEEX = new ProjectExternalDataDictionaryEx(wsEnt);
            }
            else if (persistenceObject is XmlNode)
            {
                XmlNode node = persistenceObject as XmlNode;

                if (PEEX == null)
                {
                    PEEX = new ProjectExternalDataDictionaryEx();
                }

                // Both parse calls write into the same instance, so the entity properties and the
                // content end up on one object.
                ParseEntityPropertiesXml(PEEX, node);
                ParseContentXml(PEEX, node);
            }
            return PEEX;
        }
    }

    /// <summary>
    /// Both levels start at BASIC_LOAD. The two-argument constructor sets only LoadedLevel, so
    /// LoadingLevel stays at BASIC_LOAD unless it is assigned later.
    /// </summary>
    internal class ProjectLoadInfo
    {
        public LoadLevel LoadedLevel = LoadLevel.BASIC_LOAD;
        public LoadLevel LoadingLevel = LoadLevel.BASIC_LOAD;
        public string ObjectType = null;


        public ProjectLoadInfo(string ObjectType)
        {
            this.ObjectType = ObjectType;
        }

        public ProjectLoadInfo(string ObjectType, LoadLevel LoadLevel)
        {
            this.ObjectType = ObjectType;
            this.LoadedLevel = LoadLevel;
        }
    }
    /// <summary>
    /// Serializer for the AlraVia.Customization.Model.Project.WS.ProjectUserGroupPermissionProfile class.
    /// </summary>
    public class ProjectUserGroupPermissionProfileSerializer : AbstractPermissionProfileSerializer
    {
        public ProjectUserGroupPermissionProfileSerializer() : base("ProjectUserGroupPermissionProfile") { }

        protected override EntityProjectPart CreateEntityProjectPart()
        {
            return new ProjectUserGroupPermissionProfile();
        }

        /// <summary>
        /// Mirrors the entity type profile serializer. Only the concrete type created here differs.
        /// </summary>
        protected override EntityProjectPart CreateEntityProjectPart(WSEntity wsEntity)
        {
            return new ProjectUserGroupPermissionProfile(wsEntity);
        }
    }

    /// <summary>
    /// Serializer for AlraVia.Customization.Model.Project.WS.ProjectUserGroup class.
    /// </summary>
    public class ProjectUserGroupSerializer : EntityProjectPartSerializer
    {
        public ProjectUserGroupSerializer() : base("ProjectUserGroup") { }
        /// <summary>
        /// Follows the same branching as the external data dictionary Load. Passing a
        /// ProjectUserGroupEx together with an XmlNode updates that object rather than replacing
        /// it.
        /// </summary>
        public override object Load(IModelItem item, object parentItem, object persistenceObject, params object[] context)
        {
            ProjectUserGroupEx PEEX = item as ProjectUserGroupEx;

            if (persistenceObject is WSEntity)
            {
                WSEntity wsEnt = persistenceObject as WSEntity;
                PEEX = new ProjectUserGroupEx(wsEnt);
            }
            else if (persistenceObject is XmlNode)
            {
                XmlNode node = persistenceObject as XmlNode;

                if (PEEX == null)
                {
                    PEEX = new ProjectUserGroupEx();
                }

                ParseEntityPropertiesXml(PEEX, node);
                ParseContentXml(PEEX, node);
            }
            return PEEX;
        }
    }
}
