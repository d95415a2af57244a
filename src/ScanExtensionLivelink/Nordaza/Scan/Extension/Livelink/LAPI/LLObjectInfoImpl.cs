/*
 * Describes a node by volume, id, version, type and name, all read from a dictionary of node
 * fields. A switch maps the SUBTYPE number to EObjectType. Numbers it does not list are classed as
 * Case, treated as Unknown, or resolved by asking the session for the node's type. A second
 * constructor records only a node id.
 */
using AlraVia.Imaging.LLAPI;
using AlraVia.Imaging.LLAPI.Base;

namespace Nordaza.Scan.Extension.Livelink.LAPI
{
    internal class LLObjectInfoImpl : ILapiObjectInfo
    {
        #region Constructors
        public LLObjectInfoImpl(LLDictionaryBase obj, ILapiSession session)
        {
            LLValue item;
            // Missing ids and version fall back to -1. A missing SUBTYPE also becomes -1, which
            // reaches the default branch below.
            this.volumeId = obj.TryGetValue("VOLUMEID", out item) && item != null ? ((LLInteger)item).SafeLongValue : -1;
            this.nodeId = obj.TryGetValue("ID", out item) && item != null ? ((LLInteger)item).SafeLongValue : -1;
            this.version = obj.TryGetValue("VERSIONNUM", out item) && item != null ? (LLInteger)item : -1;

            long nodeMainType = obj.TryGetValue("SUBTYPE", out item) && item != null ? (LLInteger)item : -1;

            switch (nodeMainType)
            {
                case 0:
                    this.type = EObjectType.Folder;
                    break;
                case 144:   // Document
                    this.type = EObjectType.Document;
                    break;
                case 136:   // CompoundDocument
                    this.type = EObjectType.CompoundDocument;
                    break;
                case 128:
                    this.type = EObjectType.Workflow;
                    break;
                case 131:
                    this.type = EObjectType.Category;
                    break;
                case 132:
                    this.type = EObjectType.CategoryFolder;
                    break;
                case 202:
                    this.type = EObjectType.Project;
                    break;
                case 751:
                    this.type = EObjectType.EmailFolder;
                    break;
                case 133:
                case 141:
                case 142:
                    this.type = EObjectType.Unknown;
                    break;
                case 31066: // BinderClassic
                    this.type = EObjectType.Binder;
                    // A binder becomes SubBinder only when Extendeddata holds IsSubBinder equal to
                    // 1. If either key is missing or a cast fails, the exception is discarded and
                    // the type stays Binder.
                    try
                    {
                        LLAssoc ext = (LLAssoc)obj["Extendeddata"];
                        LLInteger classicBinderType = (LLInteger)ext["IsSubBinder"];
                        if ((int)classicBinderType == 1)
                            this.type = EObjectType.SubBinder;
                    }
                    catch { }
                    break;
                case 848:
                    this.type = EObjectType.BusinessWorkspace;
                    break;
                default:
                    // Subtypes 31350 to 31399 inclusive count as Case. For any other unlisted
                    // subtype the session first decides whether it is an unsupported container,
                    // which gives Unknown. Otherwise the session is asked for the type by node id,
                    // so the id must already be read above.
                    if (nodeMainType >= 31350 && nodeMainType <= 31399)
                    {
                        this.type = EObjectType.Case;
                    }
                    else if (!session.IsUnSupportedContainer(nodeMainType))
                        this.type = session.GetArbitraryNodeType(this.nodeId);
                    else
                        this.type = EObjectType.Unknown;

                    break;
            }
            this.name = obj.TryGetValue("NAME", out item) && item != null ? (LLString)item : "";
        }

        //-------------------------------------------------------------------------
        public LLObjectInfoImpl(long a_nodeId)
        {
            // Only the node id is set. The other properties keep their defaults, so the name is
            // null, volume id and version are 0, and the type is the enum's default value.
            this.nodeId = a_nodeId;
        }

        #endregion
        #region Methods
        #endregion
        #region Properties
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
