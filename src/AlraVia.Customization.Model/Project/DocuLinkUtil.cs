using System;

using AlraVia.Customization.Model.Project;

namespace AlraVia.Customization.Model.Project
{
	/// <summary>
	/// Utilities class for DocuLink
	/// </summary>
	public class DocuLinkUtil
	{
        /// <summary>
        /// Identifier tells if ECT is view or folder
        /// </summary>
        /// <param name="identifier">Identifier string</param>
        /// <returns>True if identifier is a DocuLink NameSpace</returns>
        public static bool HasDocuLinkNameSpace(string identifier)
        {
            // A null identifier throws here. The comparison is culture-sensitive and
            // case-sensitive.
            return identifier.StartsWith("nordaza.biz.doculink.view:") || identifier.StartsWith("nordaza.biz.doculink.folder:");
        }

        /// <summary>
        /// Maps the DocuLink Nodename to an ECTName
        /// </summary>
        /// <param name="dcNodeName">Nodename of view or folder</param>
        /// <param name="isView">true if dcNodeName is a view, false if its a folder</param>
        /// <returns>Name of the matching ECT</returns>
        public static string MapDCNodeNameToECTName(string dcNodeName, bool isView)
        {
            // The prefixes must stay equal to those tested in HasDocuLinkNameSpace and stripped in
            // MapECTNameToDCNodeName so the mapping round-trips.
            if (isView)
            {
                return "nordaza.biz.doculink.view:" + dcNodeName;
            }
            else
            {
                return "nordaza.biz.doculink.folder:" + dcNodeName;
            }
        }

        /// <summary>
        /// Maps the ECT Nodename of DocuLink to a nodename
        /// </summary>
        /// <param name="ectName">Nodename of view or folder</param>
        /// <returns>Name of the matching ECT</returns>
        public static string MapECTNameToDCNodeName(string ectName)
        {
            // Only one prefix is stripped; a name without either prefix is returned unchanged,
            // e.g. "x" gives "x".
            if (ectName.StartsWith("nordaza.biz.doculink.view:"))
            {
                return ectName.Substring("nordaza.biz.doculink.view:".Length);
            }
            else if (ectName.StartsWith("nordaza.biz.doculink.folder:"))
            {
                return ectName.Substring("nordaza.biz.doculink.folder:".Length);
            }
            return ectName;
        }

        /// <summary>
        /// Configure all registered DocuLink connectors
        /// </summary>
        /// <param name="modelItem">DocuLink model item</param>
        /// <returns>Configured connection manager</returns>
        public static IDocuLinkConnectionManager ConfigConnectors(AlraVia.Cafe.Model.IModelItem modelItem)
        {
            IDocuLinkConnectionManager manager = null;

            // The search starts at the parent, so modelItem itself is never checked even if it is
            // an IDocuLinkModel.
            AlraVia.Cafe.Model.IModelItem parent = modelItem;

            // The nearest ancestor that is an IDocuLinkModel supplies the manager; null is
            // returned if none exists.
            while (null != parent.ParentItem)
            {
                parent = parent.ParentItem;
                if (parent is IDocuLinkModel)
                {
                    manager = (parent as IDocuLinkModel).ConnectionManager;
                    break;
                }
            }
            
            return manager;
        }
	}
}
