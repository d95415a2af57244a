/*
 * Hosts a SharePointSettingsUC and translates between it and a SharePointConnectorConfiguration.
 * The Configuration setter keeps the object it is given and loads that object's list, login mode,
 * user and password into a fresh SharePointSettings. The getter writes the control's current
 * values back into that same object and returns it. The setter must therefore run before the
 * getter, and the caller's object is changed in place whenever the getter runs.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DrabeTix.Runtime.HotFolders.Library;
using DrabeTix.Runtime.HotFolders.Library.LogInfo;
using DrabeTix.SharePoint.Adapter;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime.HotFolders.Connectors.Properties;

namespace DrabeTix.Runtime.HotFolders.Connectors
{
    /// <summary>
    /// The sharepoint configuration GUI.
    /// </summary>
    public class SharePointConfigurationControl : UserControl, IConfigurationControl
    {
        #region Fields
        /// <summary>
        /// Null until the Configuration setter runs, and the getter dereferences it.
        /// </summary>
        SharePointConnectorConfiguration config;
        SharePointSettingsUC sharePointSettingsUC = new SharePointSettingsUC();
        #endregion
        #region Properties
        private IContainer components = null;
        #region Configuration
        
        /// <summary>
        /// Gets the connector configuration.
        /// </summary>
        /// <value>The configuration.</value>
       public IConnectorConfiguration Configuration
       {
           // Only these four values flow back. Site map, schedule, name and the other fields on
           // config keep whatever the setter received.
           get
           {
               config.SourceListInformation = sharePointSettingsUC.Settings.List;
               config.User = sharePointSettingsUC.Settings.User;
               config.Password = sharePointSettingsUC.Settings.Password;
               config.CurrentUserMode = sharePointSettingsUC.Settings.LoginWithCurrentUser;
               return config;
           }
           set
           {
               // Both are reset on every assignment, before the new settings are applied.
               sharePointSettingsUC.ShowHierarchy = false;
               sharePointSettingsUC.Filter = null;
               config = (SharePointConnectorConfiguration)value;
               SharePointSettings settings = new SharePointSettings();
               // DocumentFormat and Hierarchy get defaults because the connector configuration
               // stores neither.
               settings.DocumentFormat = default(DocumentFormat);
               settings.Hierarchy = new HierarchySettings();
               settings.List = config.SourceListInformation;
               settings.LoginWithCurrentUser = config.CurrentUserMode;
               settings.User = config.User;
               settings.Password = config.Password;
               sharePointSettingsUC.Settings = settings;
           }
       }     
        #endregion
        #endregion


        #region Constructor
        public SharePointConfigurationControl()
        {
            // The settings control is added to Controls before InitializeComponent, so it is
            // already a child when the designer layout is applied. Being a child, it is disposed
            // along with this control through base.Dispose.
            this.Controls.Add(sharePointSettingsUC);
            // This call is required by the Windows Form Designer.
            InitializeComponent();            

            sharePointSettingsUC.Dock = DockStyle.Top;
            // The settings control receives the encryption functions as delegates. The connector
            // later passes the stored Password through Cryptography.Decrypt with its own key and
            // IV.
            sharePointSettingsUC.DoEncryption = Cryptography.Encrypt;
            sharePointSettingsUC.DoDecryption = Cryptography.Decrypt;

        }
        #endregion
        #region IConfigurationControl interface members
        /// <summary>
        /// Gets the display name of the corresponding connector type.
        /// </summary>
        /// <value>The connector type display name.</value>
        public static string ConnectorTypeDisplayName
        {
            // Same text as the connector's DisplayName.
            get { return "SharePoint";}
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SharePointConfigurationControl));
            this.SuspendLayout();
            // 
            // SharePointConfigurationControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "SharePointConfigurationControl";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
