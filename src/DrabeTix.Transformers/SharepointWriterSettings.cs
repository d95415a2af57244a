/*
 * Holds the settings for writing documents to SharePoint as flat properties, for a designer
 * property grid and for XML serialization. Most properties forward to one SharePointSettings
 * instance. The InfoPath options, the continue-on-exception flag and the input PDF path are kept
 * in fields here. Most setters compare with the current value and raise PropertyChanged only on a
 * real change. Changes raised by the wrapped SharePointSettings are re-raised under a single
 * combined name.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using DrabeTix.Data.Xml;
using DrabeTix.SharePoint.Adapter;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.Drawing.Design;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Modules.Common;

namespace DrabeTix.Transformers
{
    public class SharepointWriterSettings : INotifyPropertyChanged
    {
        /// <summary>
        /// Created eagerly so every forwarding property can read it without a null check; the
        /// constructor hooks its PropertyChanged event.
        /// </summary>
        private SharePointSettings sharepointSettings = new SharePointSettings();
        private bool createInfoPathForm;
        /// <summary>
        /// Protected, so derived classes can read or set it directly, which skips the notification
        /// raised by ContinueOnException.
        /// </summary>
        protected bool continueOnException;
        /// <summary>
        /// Starts as an empty string rather than null, so the change check in InfoPathTemplate
        /// compares against text from the start.
        /// </summary>
        private string infoPathTemplate = "";
        private ListInformation infoPathLibrary = new ListInformation();
        private string inputPdf = string.Empty;

        /// <summary>
        /// Collapses every change reported by the wrapped settings into one notification named
        /// "SharePointSettings", whatever property actually changed, so listeners cannot tell which
        /// forwarded value moved.
        /// </summary>
        private void sharepointSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("SharePointSettings");
        }

        /// <summary>
        /// With no subscribers the event field is null and the call does nothing.
        /// </summary>
        private void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        /// <summary>
        /// Writes straight through with no change check or notification of its own; listeners hear
        /// of it only if SharePointSettings raises its own event, which the constructor forwards.
        /// </summary>
        public bool UsesMappings
        {
            get
            {
                return sharepointSettings.UsesMappings;
            }
            set
            {
                sharepointSettings.UsesMappings = value;
            }
        }

        /// <summary>
        /// Forwards like UsesMappings, with no change check or notification here.
        /// </summary>
        public ExportDestinationDocumentClassMappings DocumentMappings
        {
            get
            {
                return sharepointSettings.DocumentMappings;
            }
            set
            {
                sharepointSettings.DocumentMappings = value;
            }
        } 

        /// <summary>
        /// Constructors run after field initializers, so this hooks the instance created at the
        /// sharepointSettings declaration.
        /// </summary>
        public SharepointWriterSettings()
        {
            sharepointSettings.PropertyChanged += new PropertyChangedEventHandler(sharepointSettings_PropertyChanged);
        }

        /// <summary>
        /// Kept out of XML serialization; the wrapped values are persisted through the public
        /// forwarding properties of this class instead.
        /// </summary>
        [XmlIgnore]
        public SharePointSettings SharepointSettings
        {
            get
            {
                return sharepointSettings;
            }
            set
            {
                // Replacing the instance redirects every forwarding property to the new object;
                // the name raised here differs in case from the one raised by
                // sharepointSettings_PropertyChanged.
                sharepointSettings = value;
                NotifyPropertyChanged("SharepointSettings");
            }
        }

        /// <summary>
        /// The Category text groups the property under that heading in a property grid.
        /// </summary>
        [Category("SharePoint Login")]
        public string User
        {
            get
            {
                return sharepointSettings.User;
            }
            set
            {
                // Strings compare by value, so assigning the same text raises nothing.
                if (value != sharepointSettings.User)
                {
                    sharepointSettings.User = value;
                    NotifyPropertyChanged("User");
                }
            }
        }

        /// <summary>
        /// The type converter and editor control how the value is shown and edited in a property
        /// grid; the value itself is stored unchanged in SharePointSettings.
        /// </summary>
        [Category("SharePoint Login")]
        [TypeConverter(typeof(PasswordStringConverter))]
        [Editor(typeof(PasswordEditor), typeof(UITypeEditor))]
        public string Password
        {
            get
            {
                return sharepointSettings.Password;
            }
            set
            {
                if (value != sharepointSettings.Password)
                {
                    sharepointSettings.Password = value;
                    NotifyPropertyChanged("Password");
                }
            }
        }

        [Category("SharePoint Login")]
        public bool LoginWithCurrentUser
        {
            get
            {
                return sharepointSettings.LoginWithCurrentUser;
            }
            set
            {
                if (value != sharepointSettings.LoginWithCurrentUser)
                {
                    sharepointSettings.LoginWithCurrentUser = value;
                    NotifyPropertyChanged("LoginWithCurrentUser");
                }
            }
        }

        [Category("InfoPath Form")]
        public bool CreateInfoPathForm
        {
            get
            {
                return createInfoPathForm;
            }
            set
            {
                if (value != createInfoPathForm)
                {
                    createInfoPathForm = value;
                    NotifyPropertyChanged("CreateInfoPathForm");
                }
            }
        }

        [Category("InfoPath Form")]
        [Editor(typeof(InfoPathPickerEditor), typeof(UITypeEditor))]
        public string InfoPathTemplate
        {
            get
            {
                return infoPathTemplate;
            }
            set
            {
                if (value != infoPathTemplate)
                {
                    infoPathTemplate = value;
                    NotifyPropertyChanged("InfoPathTemplate");
                }
            }
        }

        [Category("ContinueOnException")]
        public bool ContinueOnException
        {
            get
            {
                return continueOnException;
            }
            set
            {
                if (value != continueOnException)
                {
                    continueOnException = value;
                    NotifyPropertyChanged("ContinueOnException");
                }
            }
        }

        [Category("InfoPath Form")]
        [Editor(typeof(DocumentLibraryEditor), typeof(UITypeEditor))]
        public ListInformation InfoPathLibrary
        {
            get
            {
                return infoPathLibrary;
            }
            set
            {
                // Unless ListInformation overloads !=, this is a reference comparison, so a new
                // object with equal content still counts as a change and notifies.
                if (value != infoPathLibrary)
                {
                    infoPathLibrary = value;
                    NotifyPropertyChanged("InfoPathLibrary");
                }
            }
        }

        [Category("SharePoint Output")]
        public DocumentFormat DocumentType
        {
            get
            {
                return sharepointSettings.DocumentFormat;
            }
            set
            {
                if (value != sharepointSettings.DocumentFormat)
                {
                    sharepointSettings.DocumentFormat = value;
                    NotifyPropertyChanged("DocumentType");
                }
            }
        }

        [Category("SharePoint Output")]
        [Editor(typeof(ListAndLibraryEditor), typeof(UITypeEditor))]
        public ListInformation OutputList
        {
            get
            {
                return sharepointSettings.List;
            }
            set
            {
                if (value != sharepointSettings.List)
                {
                    sharepointSettings.List = value;
                    // The notification name is "OutputListInfo", not the property name, so a
                    // listener waiting for "OutputList" does not see this change.
                    NotifyPropertyChanged("OutputListInfo");
                }
            }
        }

        [Category("SharePoint Output")]
        [Editor(typeof(HierarchyEditor), typeof(UITypeEditor))]
        public HierarchySettings Hierarchy
        {
            get
            {
                return sharepointSettings.Hierarchy;
            }
            set
            {
                // Same comparison rule as InfoPathLibrary: a different HierarchySettings object
                // counts as a change unless the type overloads !=.
                if (value != sharepointSettings.Hierarchy)
                {
                    sharepointSettings.Hierarchy = value;
                    NotifyPropertyChanged("Hierarchy");
                }
            }
        }

        /// <summary>
        /// Each retry setting sits in its own Category group, named after the property.
        /// </summary>
        [Category("ExportRetryDelaySeconds")]
        public int ExportRetryDelaySeconds
        {
            get
            {
                return sharepointSettings.ExportRetryDelaySeconds;
            }
            set
            {
                // No range check: zero, a negative or any other int is passed to
                // SharePointSettings as given.
                if (value != sharepointSettings.ExportRetryDelaySeconds)
                {
                    sharepointSettings.ExportRetryDelaySeconds = value;
                    NotifyPropertyChanged("ExportRetryDelaySeconds");
                }
            }
        }

        [Category("ExportRetryRepetitions")]
        public int ExportRetryRepetitions
        {
            get
            {
                return sharepointSettings.ExportRetryRepetitions;
            }
            set
            {
                // Like the delay, any int is accepted and forwarded unchecked.
                if (value != sharepointSettings.ExportRetryRepetitions)
                {
                    sharepointSettings.ExportRetryRepetitions = value;
                    NotifyPropertyChanged("ExportRetryRepetitions");
                }
            }
        }

        [Wiring(WiringDirection.In, "PDF")]
        public string InputPdf
        {
            get { return inputPdf; }
            set
            {
                // Compared by value, so setting null over the initial empty string counts as a
                // change and notifies.
                if (inputPdf != value)
                {
                    inputPdf = value;
                    NotifyPropertyChanged("InputPdf");
                }
            }
        }        

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Raised through NotifyPropertyChanged both for the fields held here and for changes
        /// forwarded from the wrapped SharePointSettings.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
