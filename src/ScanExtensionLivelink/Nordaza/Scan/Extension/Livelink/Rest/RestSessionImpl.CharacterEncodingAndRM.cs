/*
 * Reads the server's character encoding, exposes workflow and attachment identifiers, sends
 * classification queries to a shared helper, searches nodes, reads a registry flag for SSL
 * certificate errors and fetches the logged-in user name. The methods share the session state
 * m_session, m_nodes, m_AllowedValuesCache and EncodingUTF8. Several record-management members
 * return null instead of data. Most failures are caught and written to Trace under a "N.LOGSEV"
 * severity category instead of being rethrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.Windows.Forms;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

using Alravia.REST;



namespace Nordaza.Scan.Extension.Livelink.Rest
{
    /// <summary>
    /// Session impl class used for Livelink.
    /// </summary>
    internal partial class RestSessionImpl : ILapiSession, IRMSession
    {
        #region private members

        /// <summary>
        /// Get the Content server character encoding
        /// </summary>
        private void GetCSCharacterEncoding()
        {
            // Any failure, whether from the request or the JSON lookup, is only traced, and
            // EncodingUTF8 keeps its previous value.
            try
            {
                IRestServerInfo restServerInfo = new RestServerInfo(m_session);
                JsonObject serverInfo = restServerInfo.GetServerInfo();

                // Each nested check leaves EncodingUTF8 untouched when the "server" node or its
                // "character_encoding" key is absent.
                if (serverInfo != null && serverInfo.Keys.Contains("server"))
                {
                    // The as cast yields null when the node is not a string-keyed dictionary, and
                    // that case is skipped quietly.
                    Dictionary<string, System.Object> serverNode = serverInfo["server"] as Dictionary<string, System.Object>;
                    if (serverNode != null)
                    {
                        if (serverNode.ContainsKey("character_encoding"))
                        {
                            int characterEncoding;
                            // ToString then TryParse accepts the value whether it arrives boxed as
                            // a number or as text, so "1" parses to 1. A non-numeric value leaves
                            // EncodingUTF8 unchanged.
                            if (int.TryParse(serverNode["character_encoding"].ToString(), out characterEncoding))
                            {
                                // 1 - indicates that the content server supports the UTF-8 encoding for e.g. the tcs_unicode Livelink INI file setting
                                // 0 - indicates that the content server does not support the UTF-8 encoding for e.g. the tcs_unicode Livelink INI file setting
                                EncodingUTF8 = (characterEncoding == LL_CHARACTER_ENCODING_UTF8);
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Trace.WriteLine(String.Format("Error while reading the character encoding value from CS: {0}", exception.Message), "2.LOGSEV");
            }
        }

        #endregion


        #region behaviors/services

        #region init services
        /// <summary>
        /// Starts at -1. workId widens it to long, so callers see -1 until the field is assigned.
        /// </summary>
        internal int m_nProcessId = -1;

        /// <summary>
        /// Zero until assigned. It is exposed read-only through attachmentFolder.
        /// </summary>
        private long m_nAttachmentFolder = 0;

        /// <summary>return the workflow id</summary>
        public long workId
        {
            get { return m_nProcessId; }   
        }

        public long attachmentFolder
        {
            get { return m_nAttachmentFolder; }
        }
        #endregion

        /// <summary> Get RecordManagement Metadata through PX_ClassificationInfoStruct</summary>
        public IList<RMAttributes> GetRMAttributes()
        {
            // Callers of this and the other null-returning record-management members must handle a
            // null result.
            return null;
        }

        public IList<RMClassInfo> GetRMClassificationRootItems()
        {
            return null;
        }

        public IList<RMClassInfo> GetRMClassificationPickList(int type)
        {
            return null;
        }

        public IList<RMClassInfo> GetRMClassificationFavorites()
        {
            return null;
        }

        /// <summary>
        /// Return ClassificationsRoot.
        /// </summary>
        /// <returns>ClassifivationsRoot.</returns>
        public RMClassInfo GetClassificationsRoot()
        {
            return null;
        }

        /// <summary>
        /// Return Root items.
        /// </summary>
        /// <returns>Root items.</returns>
        public List<RMClassInfo> GetClassificationsRootitems()
        {
            // Uses category "All" with the fixed root id 198. GetClassificationChildren uses the
            // same category with a caller-supplied root.
            return getClassificationItems("All", 198);
        }

        /// <summary>
        /// Return Classifications favorite items.
        /// </summary>
        /// <returns>Classifications favorite items.</returns>
        public List<RMClassInfo> GetClassificationFavorites()
        {
            // Favorites, User and Group all pass root id 0 and differ only in the category string.
            return getClassificationItems("Favorites", 0);
        }

        /// <summary>
        /// Return user items.
        /// </summary>
        /// <returns>User items.</returns>
        public List<RMClassInfo> GetClassificationUser()
        {
            return getClassificationItems("User", 0);
        }

        /// <summary>
        /// Return group items.
        /// </summary>
        /// <returns>Group items.</returns>
        public List<RMClassInfo> GetClassificationGroup()
        {
            return getClassificationItems("Group", 0);
        }

        public List<RMClassInfo> GetClassificationChildren(int rootID)
        {
            return getClassificationItems("All", rootID);
        }

        public ArrayList GetAttributes()
        {
            return null;
        }

        public ArrayList RMattributes
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Returns a map from node id to a colon-separated ancestor path. Only search hits whose
        /// type matches one of the given type pairs are included.
        /// </summary>
        public Dictionary<long, string> SearchItem(long nodeId, string searchText, STypePair[] TypePairsForFolderBrowsing)
        {
            // This dictionary is returned even when the search fails, so the result may be empty
            // or hold only the entries added before the error.
            Dictionary<long, string> pathByIdList = new Dictionary<long, string>();
            try
            {
                // The result is dynamic, so a missing member such as results fails at runtime. The
                // outer catch handles that failure.
                dynamic searchResult = m_nodes.SearchItem(nodeId, searchText);

                foreach (var item in searchResult.results)
                {
                    var itemInfo = item["data"];
                    var nodeProperties = itemInfo["properties"];

                    // A failure here skips only the current item. The rest of the results are
                    // still processed.
                    try
                    {
                        // The parse ignores case. An unknown type_name throws, so that item is
                        // logged at severity 6 and skipped.
                        EObjectType type = (EObjectType)Enum.Parse(typeof(EObjectType), nodeProperties["type_name"], true);

                        // The first matching pair wins, and break stops the scan so the item is
                        // added at most once.
                        foreach (STypePair typeCombination in TypePairsForFolderBrowsing)
                        {
                            if (type == typeCombination.m_type)
                            {
                                var itemLinks = item["links"];
                                var ancestorList = itemLinks["ancestors_nodes"];
                                StringBuilder pathBuilder = new StringBuilder();
                                // Ancestor names are joined in the order returned, each followed
                                // by ":". For example, ancestors "Enterprise" and "Projects" with
                                // node "Scans" give "Enterprise:Projects:Scans".
                                foreach (var ancestor in ancestorList)
                                {
                                    pathBuilder.Append(ancestor["name"]);
                                    pathBuilder.Append(":");
                                }
                                pathBuilder.Append(nodeProperties["name"]);
                                // Add throws on a duplicate id. The inner catch traps it, so the
                                // first path recorded for that id is kept.
                                pathByIdList.Add(nodeProperties["id"], pathBuilder.ToString());

                                break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(String.Format("Error in EObjectType conversion: {0}", ex.Message), "6.LOGSEV");
                    }
                    
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error while searching item: " + ex.Message, "2.LOGSEV");
                // Outer failures are also shown to the user in a modal error box with no owner
                // window.
                MessageBox.Show(null, ex.Message, Nordaza.Clients.CommonLibrary.Caption.EnterpriseScan, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return pathByIdList;
        }


        /// <summary>
        /// Clear the attributes and classifications allowed values cache
        /// </summary>
        public void ClearAttrAllowableCache()
        {
            // Assigns a fresh instance to the field, so later lookups through it start empty.
            m_AllowedValuesCache = new AllowedValuesCache();
        }

        /// <summary>
        /// Check if a flag is set to ignore CS SSL certificate validation errors.
        /// This is used to prevent CS SSL certificate errors when Scan accesses servers that are behind Content RELsys or API Gateway architecture.
        /// </summary>
        private bool IgnoreSSLCertificateErrors()
        {
            // Defaults to false, so any read failure or missing value leaves validation errors
            // unignored.
            bool rv = false;
            try
            {
                // OpenSubKey returns null when the key is absent, which makes GetValue throw. A
                // non-string value makes the cast throw. Both cases land in the catch and return
                // false.
                string ignoreSSLCertificationValidationErr = (string)Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software\\NORDAZA\\NORDAZA_ARCHIVE\\6.0\\Scan\\HKLM\\CustomSettings")
                                                                                             .GetValue("B:IgnoreSSLCertificateErrors");

                if (!String.IsNullOrEmpty(ignoreSSLCertificationValidationErr))
                {
                    // Only the text "true", in any letter case, enables the flag. Values such as
                    // "1" or "yes" give false.
                    rv = ignoreSSLCertificationValidationErr.Equals("true", StringComparison.CurrentCultureIgnoreCase);

                    if (rv)
                        Trace.WriteLine("IgnoreSSLCertificateErrors " + Convert.ToString(rv), "6.LOGSEV");
                }
                
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Unable to read IgnoreSSLCertificateErrors flag", "3.LOGSEV");
                Trace.WriteLine(ex.Message, "3.LOGSEV");
            }

            return rv;
        }

        public void SetConnectionTimeOut(int connectionTimeOut)
        {
            // Without a session the timeout is not stored anywhere and the call has no effect.
            if (m_session != null)
            {
                m_session.ConnectionTimeout = connectionTimeOut;
            }
        }

        /// <summary>
        /// Returns the user name from the auth info, or an empty string when the name is missing,
        /// not a string, or the request fails.
        /// </summary>
        private string GetLoggedInUserName()
        {
            string username = string.Empty;
            try
            {
                dynamic auth = m_nodes.GetAuthInfo();
                var authdata = auth.data;

                // The is check rejects both null and non-string values, which leaves username
                // empty.
                if (authdata["name"] is string)
                {
                    username = authdata["name"] as string;
                    Trace.WriteLine("Logged in username associated with browser login: " + username, "7.LOGSEV");
                }
                else
                {
                    Trace.WriteLine("Invalid username value associated with browser login.", "3.LOGSEV");
                }
            }
            catch (Exception ex)
            {
                // Reset in case an exception is thrown after username has already been assigned.
                username = string.Empty;
                Trace.WriteLine("Error while getting logged in username associated with browser login: " + ex.Message, "3.LOGSEV");
            }

            return username;
        }
        #endregion

        #region helper

        /// <summary>
        /// needed class for indexing attributes
        /// </summary>
        private partial class _IndexingAttribute
        {
            private string pCatName;
            private string pFieldID;
            private long pCatID = 0, pCatVersion = 0;
            /// <summary>
            /// Category id and version default to 0, and origin defaults to Unknown, until they are
            /// set.
            /// </summary>
            private EAttributeOrigin pOrigin = EAttributeOrigin.Unknown;

            /// <summary>
            /// The private constructor means instances can be created only from within this class's
            /// own code.
            /// </summary>
            private _IndexingAttribute()
            {
            }
        }


        #endregion
    }
}
