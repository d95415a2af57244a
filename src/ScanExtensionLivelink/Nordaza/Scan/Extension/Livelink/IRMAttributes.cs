/*
 * Two records-management contracts. IRMManager opens an IRMSession from a parent window, domain,
 * clientele, credentials, server, HTTPS flag, service URL and cookie. The session then serves
 * classification lists (root, root items, favorites, user, group, and the children of a class ID)
 * and an attribute list. The suppressions only silence code-analysis naming and interop rules.
 */
using System.Collections.Generic;

namespace Nordaza.Scan.Extension.Livelink
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Interoperability", "CA1009:DeclareEventHandlersCorrectly")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "out")]
    public interface IRMManager
    {
#region IRMManager_Methoden

        IRMSession GetSession(System.Windows.Forms.IWin32Window window, string domain, string clientele, string username, string password, string server, bool https, string ws_url, string llcookie);

        #endregion 
    }
}

namespace Nordaza.Scan.Extension.Livelink
{
    public interface IRMSession
    {
        RMClassInfo GetClassificationsRoot();
        List<RMClassInfo> GetClassificationsRootitems();
        List<RMClassInfo> GetClassificationFavorites();
        List<RMClassInfo> GetClassificationUser();
        List<RMClassInfo> GetClassificationGroup();

        List<RMClassInfo> GetClassificationChildren(int classid);

        System.Collections.ArrayList GetAttributes();

        System.Collections.ArrayList RMattributes  {       get;        }
    }
}
