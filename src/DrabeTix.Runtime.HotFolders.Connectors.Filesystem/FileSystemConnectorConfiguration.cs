/*
 * Holds the settings for one FileSystemConnector instance, and is marked serializable. Most
 * properties simply wrap fields, but NFileToOneDatapool is derived: a non-empty FinishedFileName
 * switches the connector from one document per file to one document per signalled folder. Together
 * with FilterMask, IncludeSubDirectories, LatencySeconds and the reference-image settings, these
 * values decide which files are listed, how they are loaded and what is deleted.
 */
using System;

namespace DrabeTix.Runtime.HotFolders.Connectors
{
    [Serializable]
    public class FileSystemConnectorConfiguration : IConnectorConfiguration
    {
        private string folder;
        private string siteMap;
        #region IConnectorConfiguration Member

        /// <summary>
        /// Same value as FileSystemConnector.Guid, linking a stored configuration to its connector
        /// type.
        /// </summary>
        private readonly Guid connectorGuid = new Guid("{8BFFD692-FFF5-4a89-BA1D-EDC13158ECD2}");
        /// <summary>
        /// Left as Guid.Empty by the parameterless constructor. GetEmptyConfiguration fills it
        /// through the other constructor.
        /// </summary>
        private Guid instanceGuid;
        private bool enabled;
        private ConnectorSchedule schedule = new ConnectorSchedule();
        /// <summary>
        /// '*.*' by default, i.e. all files. Several filters can be separated with ';' or ','.
        /// </summary>
        private string filterMask = "*.*";
        private bool includeSubDirectories;
        private bool handleDatapools = true;
        private string finishedFileName = string.Empty;
        private bool deleteFolder;
        /// <summary>
        /// Zero by default, so a file is only required to be openable exclusively before it is
        /// taken.
        /// </summary>
        private int latencySeconds;
        private string refImagesWorkingDirectory = string.Empty;

        private bool useRefImages = false;

        public FileSystemConnectorConfiguration()
        {
        }

        public FileSystemConnectorConfiguration(Guid instanceGuid)
        {
            this.instanceGuid = instanceGuid;
        }

        public string Folder
        {
            get
            {
                return folder;
            }
            set
            {
                folder = value;
            }
        }

        public string FinishedFileName
        {
            get
            {
                return finishedFileName;
            }
            set
            {
                finishedFileName = value;
            }
        }

        /// <summary>
        /// Derived from FinishedFileName and cannot be set. For example, 'ready.txt' makes it true,
        /// while null or an empty string leaves one document per file.
        /// </summary>
        public bool NFileToOneDatapool
        {
            get
            {
                return finishedFileName != null && finishedFileName.Length > 0;
            }
        }

        public Guid ConnectorGuid
        {
            get
            {
                return connectorGuid;
            }
        }

        public Guid InstanceGuid
        {
            get
            {
                return instanceGuid;
            }
            set
            {
                instanceGuid = value;
            }
        }

        private string instanceName;
        public string InstanceName
        {
            get
            {
                return instanceName;
            }
            set
            {
                instanceName = value;
            }
        }

        private string tag;
        public string Tag
        {
            get
            {
                return tag;
            }
            set
            {
                tag = value;
            }
        }

        public string LocationName
        {
            get
            {
                // Shows a placeholder text instead of an empty path.
                return this.Folder != string.Empty ? this.Folder : DrabeTix.Runtime.HotFolders.Connectors.Properties.Resources.NoFolderSelected;
            }
        }

        public string SiteMap
        {
            get
            {
                return siteMap;
            }
            set
            {
                siteMap = value;
            }
        }

        public ConnectorSchedule Schedule
        {
            get
            {
                return schedule;
            }
            set
            {
                schedule = value;
            }
        }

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

        public string Location { get; set; }

        public string FilterMask
        {
            get
            {
                return filterMask;
            }
            set
            {
                filterMask = value;
            }
        }

        public bool IncludeSubDirectories
        {
            get
            {
                return includeSubDirectories;
            }
            set
            {
                includeSubDirectories = value;
            }
        }

        [Obsolete]
        public bool HandleDatapools
        {
            get
            {
                return handleDatapools;
            }
            set
            {
                handleDatapools = value;
            }
        }

        public bool DeleteFolder
        {
            get
            {
                return deleteFolder;
            }
            set
            {
                deleteFolder = value;
            }
        }

        /// <summary>
        /// Minimum age in seconds since a file's last access before it is taken. The same value
        /// plus ten minutes is how long a locked file may wait before listing throws.
        /// </summary>
        public int LatencySeconds
        {
            get
            {
                return latencySeconds;
            }
            set
            {
                latencySeconds = value;
            }
        }

        public bool UseRefImages
        {
            get
            {
                return useRefImages;
            }
            set
            {
                useRefImages = value;
            }
        }

        public string RefImagesWorkingDirectory
        {
            get
            {
                return refImagesWorkingDirectory;
            }
            set
            {
                refImagesWorkingDirectory = value;
            }
        }

        private bool useRefImagesInOccMode;

        /// <summary>
        /// Only has an effect together with UseRefImages and datapool import: sources keep their
        /// original URLs, and CheckConfiguration then does not require a writable working
        /// directory.
        /// </summary>
        public bool UseRefImagesInOccMode
        {
            get { return useRefImagesInOccMode; }
            set { useRefImagesInOccMode = value; }
        }
    }
}
