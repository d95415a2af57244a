/*
 * Holds the serializable settings of one SharePoint connector instance: which list to read, how to
 * log in, the site map, schedule, name, tag and enabled flag. The connector reads these settings
 * in SetConfiguration and GetDocument. The configuration control copies list, login mode, user and
 * password in and out of its settings control. Apart from LocationName, every member is a plain
 * field accessor with no validation.
 */
using System;
using System.Windows.Forms;
using DrabeTix.Runtime.HotFolders.Library;
using DrabeTix.Runtime.HotFolders.Library.Serialization;
using DrabeTix.SharePoint.Adapter;

namespace DrabeTix.Runtime.HotFolders.Connectors
{
    /// <summary>
    /// SharePoint connector configuration.
    /// </summary>
    [Serializable]
    public class SharePointConnectorConfiguration : IConnectorConfiguration
    {

        #region Ivars
            /// <summary>
            /// Null unless set. GetDocument passes it to SitemapInfo.GetSitemapHotSpotCompatibility
            /// to choose how the resource is named.
            /// </summary>
            private string siteMap;
            /// <summary>
            /// Left as Guid.Empty by the parameterless constructor, whereas GetEmptyConfiguration
            /// supplies a new GUID.
            /// </summary>
            private Guid instanceGuid;
            private bool enabled;
            string instanceName;
            string tag;
            /// <summary>
            /// Because the class is marked [Serializable], field types such as ListInformation and
            /// ConnectorSchedule must also be serializable for runtime serialization to succeed.
            /// </summary>
            ListInformation sourceListInformation = new ListInformation();            
            /// <summary>
            /// Defaults to true, so a new configuration logs in as the current user until this flag
            /// is cleared.
            /// </summary>
            bool currentUserMode = true;
            string user = string.Empty;
            /// <summary>
            /// Read by the connector only when CurrentUserMode is false, and then passed through
            /// Cryptography.Decrypt, so it holds the encrypted form.
            /// </summary>
            string password = string.Empty;
            /// <summary>
            /// Must stay equal to the value the connector's Guid property returns.
            /// </summary>
            readonly Guid connectorGuid = new Guid("{4B3F5509-2974-4c54-89D3-A0390B205561}");
            ConnectorSchedule schedule = new ConnectorSchedule();
        #endregion

        #region Properties

            /// <summary>
            /// Gets a value indicating whether [current user mode].
            /// </summary>
            /// <value><c>true</c> if [current user mode]; otherwise, <c>false</c>.</value>
            public bool CurrentUserMode
            {
                get { return currentUserMode; }
                set { currentUserMode = value; }
            }

            /// <summary>
            /// Gets or sets the user.
            /// </summary>
            /// <value>The user.</value>
            public string User
            {
                get { return user; }
                set { user = value; }
            }

            /// <summary>
            /// Gets or sets the password.
            /// </summary>
            /// <value>The password.</value>
            public string Password
            {
                get { return password; }
                set { password = value; }
            }

            /// <summary>
            /// Gets or sets the source list information.
            /// </summary>
            /// <value>The source list information.</value>
            public ListInformation SourceListInformation
            {
                // The setter accepts null, which LocationName reports as no folder selected.
                get { return sourceListInformation; }
                set { sourceListInformation = value; }
            }
        #endregion

        #region Constructors
            /// <summary>
            /// Initializes a new instance of the <see cref="SharePointConnectorConfiguration"/> class.
            /// </summary>
            public SharePointConnectorConfiguration()
            {
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="SharePointConnectorConfiguration"/> class.
            /// </summary>
            /// <param name="instanceGuid">The instance unique identification.</param>
            public SharePointConnectorConfiguration(Guid instanceGuid)
            {
                this.instanceGuid = instanceGuid;
            }

        #endregion



        #region IConnectorConfiguration interface members

        /// <summary>
        /// Gets the unique GUID of the connector.
        /// </summary>
        /// <value>The connector GUID.</value>
        public Guid ConnectorGuid
        {
            get { return connectorGuid; }
        }

        /// <summary>
        /// Gets or sets the instance unique identification.
        /// </summary>
        /// <value>The instance GUID.</value>
        public Guid InstanceGuid
        {
            get { return instanceGuid; }
            set { instanceGuid = value; }
        }

        /// <summary>
        /// Gets or sets the instance unique name.
        /// </summary>
        /// <value>The name of the instance.</value>
        public string InstanceName
        {
            get { return instanceName; }
            set { instanceName = value; }
        }

        /// <summary>
        /// Gets or sets the tag.
        /// </summary>
        /// <value>The tag.</value>
        public string Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        /// <summary>
        /// Gets the name of the location reference at the configured source with its DrabeTix name.
        /// </summary>
        /// <value>The name of the location.</value>
        public string LocationName
        {
            get 
            {
                // Falls back to a fixed text when the list information has been set to null;
                // otherwise the list title is shown.
                if (sourceListInformation == null)
                    return "No folder selected";
                
                return sourceListInformation.Title;

            }
        }

        /// <summary>
        /// Gets or sets the site map.
        /// </summary>
        /// <value>The site map.</value>
        public string SiteMap
        {
            get { return siteMap; }
            set { siteMap = value; }
        }

        /// <summary>
        /// Gets or sets the schedule configuration.
        /// </summary>
        /// <value>The schedule.</value>
        public ConnectorSchedule Schedule
        {
            // Never null on a new instance, but the setter accepts null.
            get { return schedule; }
            set { schedule = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="SharePointConnectorConfiguration"/> is enabled.
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        public bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                enabled = value;
            }
        }
        #endregion
    }
}
