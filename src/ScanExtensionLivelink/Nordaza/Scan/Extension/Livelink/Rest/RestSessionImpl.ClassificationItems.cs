/*
 * Builds a list of RMClassInfo entries for a classification picker from REST node, auth and
 * pick-list calls, choosing the source by the classType string. Every call goes through the shared
 * m_nodes client. Any exception is traced and swallowed, so callers get whatever entries were
 * gathered before the failure.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml.XPath;
using Alravia.REST;
using System.Web;
using System.Text.RegularExpressions;

namespace Nordaza.Scan.Extension.Livelink.Rest
{
    using System.Runtime.ExceptionServices;

    partial class RestSessionImpl: ILapiSession,IRMSession
    {
        /// <summary>
        /// Unrecognised classType values, and "All" with an id of zero or less, match no branch and
        /// return an empty list.
        /// </summary>
        public List<RMClassInfo> getClassificationItems(String classType,long id=0) //"User","Favorites","Group","All"
        {
            List<RMClassInfo> myList = new List<RMClassInfo>();
            try
            {
                if(classType=="All" && id>0) //if type of RMClass is All and has id parent
                {
                    // Node 198 is read as a volume whose children are all marked selectable; other
                    // parents use GetAllNodeSubnodes and keep each subnode's own selectable flag.
                    if (id == 198)
                    {
                        dynamic dataObj = m_nodes.GetVolumeSubNodes(id);
                        if (dataObj.data != null)
                            foreach (var item in dataObj.data)
                            {
                                myList.Add(new RMClassInfo(item["id"], item["name"],true));
                            }
                    }
                    else
                    {
                        ILapiObjectInfo[] subnodes = GetAllNodeSubnodes(id, string.Empty);
                        if (subnodes != null)
                        {
                            foreach (ILapiObjectInfo subnode in subnodes)
                            {
                                myList.Add(new RMClassInfo(subnode.nodeId, subnode.name, subnode.selectable));
                            }
                        }
                    }
                } 
                else if(classType == "Favorites")
                {
                    dynamic dataObj = m_nodes.GetVolumeSubNodes(198);
                    // Items flagged favorite are added, and any item reporting a positive size is
                    // also searched for favourites below it.
                    foreach (var item in dataObj.data)
                    {
                        if (Convert.ToBoolean(item["favorite"]))
                        {
                            myList.Add(new RMClassInfo(item["id"], item["name"],true));
                        }
                        // Array.IndexOf on the keys checks that "size" exists before reading it,
                        // so an item without it counts as zero.
                        int count = Array.IndexOf(item.Keys, "size") >= 0 ? item["size"] : 0;
                        if (count > 0)
                        {
                            // The helper receives the list built so far and returns the list that
                            // replaces it.
                            myList = GetNodeRMFavorites(item["id"], myList);
                        }
                    }
                }
                else if (classType == "User" || classType == "Group")
                {
                    dynamic authInfo = m_nodes.GetAuthInfo();
                    // The signed-in user's id from the auth info selects whose user or group pick
                    // list is read.
                    var userId = authInfo.data["id"];
                    dynamic usersGroups;
                    if (classType == "User")
                    {
                        usersGroups = m_nodes.GetUserPickList(userId);
                    }
                    else
                    {
                        usersGroups = m_nodes.GetGroupPickList(userId);
                    }
                    dynamic items = usersGroups.data;
                    foreach (var item in items)
                    {
                        myList.Add(new RMClassInfo(item.id, item.name, item.selectable));
                    }
                }
            }
            catch(Exception e)
            {
                Trace.WriteLine("getClassificationItems"+e.Message);
            }
            return myList;
        }
    }
}
