using System;
using System.ComponentModel;

using DrabeTix.Modules.Common;

namespace DrabeTix.SharePoint.Adapter
{
    /// <summary>
    /// Every setter except Hierarchy raises PropertyChanged only when the new value differs from
    /// the stored one.
    /// </summary>
    [Serializable]
    public class SharePointSettings : BaseExportModuleSettings, INotifyPropertyChanged
    {
        #region Members
        protected DocumentFormat documentFormat;

        protected string user = string.Empty;

        protected string password = string.Empty;

        /// <summary>
        /// By default the current user's login is used; User and Password start empty.
        /// </summary>
        protected bool loginWithCurrentUser = true;

        protected HierarchySettings hierarchySettings = new HierarchySettings();

        protected ListInformation list = new ListInformation();

        /// <summary>
        /// With the defaults there are up to 12 retries 60 s apart, so 12 × 60 = 720 s of waiting
        /// in all.
        /// </summary>
        protected int exportRetryDelaySeconds = 60;

        protected int exportRetryRepetitions = 12;

        #endregion Members

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public SharePointSettings()
        {
            // Changes made inside the hierarchy settings are forwarded as a "Hierarchy" change on
            // this object.
            hierarchySettings.PropertyChanged += new PropertyChangedEventHandler(hierarchySettings_PropertyChanged);
        }
        #endregion Constructors

        #region Public properties

        /// <summary>
        /// Gets or sets the user.
        /// </summary>
        public string User
        {
            get
            {
                return user;
            }

            set
            {
                if (value != user)
                {
                    user = value;
                    NotifyPropertyChanged("User");
                }
            }
        }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        public string Password
        {
            get
            {
                return password;
            }

            set
            {
                if (value != password)
                {
                    password = value;
                    NotifyPropertyChanged("Password");
                }
            }
        }

        /// <summary>
        /// Gets or sets the flag to indicate if the current user login will be used.
        /// </summary>
        public bool LoginWithCurrentUser
        {
            get
            {
                return loginWithCurrentUser;
            }

            set
            {
                if (value != loginWithCurrentUser)
                {
                    loginWithCurrentUser = value;
                    NotifyPropertyChanged("LoginWithCurrentUser");
                }
            }
        }

        /// <summary>
        /// Gets of sets the HierarchySettings.
        /// </summary>
        public HierarchySettings Hierarchy
        {
            get
            {
                return hierarchySettings;
            }

            set
            {
                // Unlike the other setters, this raises the change on every assignment, even when
                // the same instance is assigned again.
                hierarchySettings = value;
                NotifyPropertyChanged("Hierarchy");
            }
        }

        /// <summary>
        /// Gets or sets the ListInformationtmp.
        /// </summary>
        public ListInformation List
        {
            get
            {
                return list;
            }

            set
            {
                if (value != list)
                {
                    list = value;
                    NotifyPropertyChanged("List");
                }
            }
        }

        /// <summary>
        /// Gets or sets the DocumentFormat.
        /// </summary>
        public DocumentFormat DocumentFormat
        {
            get
            {
                return documentFormat;
            }

            set
            {
                if (value != documentFormat)
                {
                    documentFormat = value;
                    NotifyPropertyChanged("DocumentFormat");
                }
            }
        }

        /// <summary>
        /// Gets or sets the delay in sec between retries of fault tolerance.
        /// </summary>
        public int ExportRetryDelaySeconds
        {
            get
            {
                return exportRetryDelaySeconds;
            }

            set
            {
                if (value != exportRetryDelaySeconds)
                {
                    exportRetryDelaySeconds = value;
                    NotifyPropertyChanged("ExportRetryDelaySeconds");
                }
            }
        }

        /// <summary>
        /// Gets or sets the number of retries of fault tolerance.
        /// </summary>
        public int ExportRetryRepetitions
        {
            get
            {
                return exportRetryRepetitions;
            }

            set
            {
                if (value != exportRetryRepetitions)
                {
                    exportRetryRepetitions = value;
                    NotifyPropertyChanged("ExportRetryRepetitions");
                }
            }
        }

        /// <summary>
        /// Eventhandler or "changed" attributes
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Public properties
        #region Private functions

        /// <summary>
        /// Handles eventually changed objects or settings and rise the PropertyChanged-event.
        /// </summary>
        /// <param name="sender">Eventsender-object.</param>
        /// <param name="e">PropertyChangedEventArgs containing the changed info.</param>
        void hierarchySettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("Hierarchy");
        }

        /// <summary>
        /// Handles notification of changed objects or settings.
        /// </summary>
        /// <param name="info">The info of the change.</param>
        private void NotifyPropertyChanged(string info)
        {
            // The event is null while nothing is subscribed, hence the check.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        #endregion Private functions
    }
}
