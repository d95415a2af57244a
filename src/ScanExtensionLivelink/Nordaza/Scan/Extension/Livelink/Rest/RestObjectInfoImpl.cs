/*
 * Builds an ILapiObjectInfo from a dynamic node object by copying its id, volume, flags and name,
 * and mapping its numeric type code to EObjectType. When the object carries a type, the session
 * supplies the latest version for workflow and category nodes, and decides the type for unmapped
 * codes. The id-only constructor leaves every other property at its default.
 */
using System;

namespace Nordaza.Scan.Extension.Livelink.Rest
{
    class RestObjectInfoImpl : ILapiObjectInfo
    {
        public RestObjectInfoImpl(dynamic obj, ILapiSession session)
        {
            nodeId = obj.id;
            // Without a type, only nodeId is set and everything else keeps its default value.
            if (obj.type != null)
            {
                // A missing volume_id falls back to the negated node id, so node 2000 gets volume
                // -2000.
                volumeId = (obj.volume_id != null) ? obj.volume_id : -nodeId;
                selectable = (obj.selectable != null) ? Convert.ToBoolean(obj.selectable) : false;
                favorite = (obj.favorite != null) ? Convert.ToBoolean(obj.favorite) : false;
                var typeObj = obj.type;
                long typeId = typeObj;
                // -1 means no version; only codes 131 and 128 ask the session for one.
                version = -1;
                if (typeId == 131 || typeId == 128)
                {
                    version = session.GetLatestVersion(nodeId);
                }
                switch (typeId)
                {
                    case 0: type = EObjectType.Folder; break;
                    case 144: type = EObjectType.Document; break;
                    case 136: type = EObjectType.CompoundDocument; break;
                    case 128: type = EObjectType.Workflow; break;
                    case 131: type = EObjectType.Category; break;           //category
                    case 132: type = EObjectType.CategoryFolder; break;     //Category folder
                    case 202: type = EObjectType.Project; break;
                    case 751: type = EObjectType.EmailFolder; break;
                    case 31066: type = EObjectType.Binder; break;
                    case 848: type = EObjectType.BusinessWorkspace; break;
                    case 133: type = EObjectType.Unknown; break;
                    case 141: type = EObjectType.Unknown; break;
                    case 142: type = EObjectType.Unknown; break;
                    default:
                        // Codes 31350 through 31399 inclusive are Case. Other unmapped codes
                        // become Unknown if the session flags them as unsupported containers;
                        // otherwise the session resolves the type by node id.
                        if (typeId >= 31350 && typeId <= 31399) type = EObjectType.Case;
                        else type = session.IsUnSupportedContainer(typeId) ? EObjectType.Unknown : session.GetArbitraryNodeType(nodeId);
                        break;
                }
                name = obj.name;
            }
        }

        public RestObjectInfoImpl(long id)
        {
            nodeId = id;
        }
        #region ILapiObjectInfo Members

        public long volumeId { get; private set; }

        public long nodeId { get; private set; }

        public int version { get; private set; }

        public EObjectType type { get; private set; }

        public string name { get; private set; }

        public bool selectable { get; private set; }

        public bool favorite { get; private set; }
        #endregion
    }
}
