/*
 * Sets up and removes an invoice-processing project across three places: the project object
 * itself, connector instances ("hotspots") on a remote hot-folder configuration service, and
 * per-project database tables. Execute calls ConfigureEnvironment, which creates the hotspots and
 * the tables. It then seeds the document-type strategy with credit-note phrases and table names,
 * and leaves the project with a single external output channel. Delete reverses these steps,
 * guarded by the Keep flags and by whether a database server is configured. Every hotspot and
 * table is named "{descriptor.Id}_{suffix}", and create, lookup, update and delete all match on
 * these names. The remote service is reached through a TCP remoting URI on the info-services host,
 * and two helpers retry when the socket fails, waiting twice as long after each failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;


using DrabeTix.Runtime.HotFolders;

using DrabeTix.Data;
using DrabeTix.Data.Xml;
using DrabeTix.Art;

using DrabeTix.Runtime;
using DrabeTix.Runtime.Link;
using System.Windows.Forms;
using System.Data.SqlClient;

using ProjectBaseBCC;
using DrabeTix.Runtime.Link.Connectors.SAP;
using DrabeTix.SnapMatch.Engine;
using ProjectBaseIEE;
using Microsoft.Win32;

namespace DalmeVia.Common {
    #region InvoiceApplicationStrategys
    /// <summary>
    /// Strategy for invoice projects. It shares its link configurations, link schedules and
    /// ArchiveDocumentTypes with the hotspot methods below, and the UpdateDescriptorFrom methods
    /// refill those values from the service.
    /// </summary>
    public class InvoiceApplicationStrategy : BaseApplicationStrategy {
        #region properties
        /// <summary>
        /// Kept out of XML serialization and built fresh with each strategy instance, so it is not
        /// null unless a caller assigns null. Execute fills it with table names and phrase lists
        /// and hands it to the output channel.
        /// </summary>
        [XmlIgnore]
        public InvoiceDocumentTypeStrategy InvoiceDocumentTypeStrategy
        {
            get;
            set;
        } = new InvoiceDocumentTypeStrategy();

        /// <summary>
        /// Kept out of XML serialization; it defaults to Language.USA, and Execute copies it onto
        /// the project.
        /// </summary>
        [XmlIgnore]
        public Language Language 
        {
            get;
            set;
        } = Language.USA;

        /// <summary>
        /// Kept out of XML serialization; it returns false here, and derived classes can override
        /// it to report regional VAT rates.
        /// </summary>
        [XmlIgnore]
        public virtual bool hasRegionalVatRates
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Has no XmlIgnore, so unlike the properties above it is written and read during XML
        /// serialization; it defaults to "none".
        /// </summary>
        public string OldAppName 
        {
            get;
            set;
        } = "none";

        #endregion

        #region project management methods
        /// <summary>
        /// Order matters here. The base setup runs first, then the language, then
        /// ConfigureEnvironment (hotspots and tables), and only after that is the document-type
        /// strategy configured and attached to the new output channel.
        /// </summary>
        public override void Execute(Project project) 
        {
            base.Execute(project);
            project.Language = Language;
            ConfigureEnvironment(project);

            // The display culture comes from the strategy's own Country, so Country has to be set
            // before Execute runs.
            InvoiceDocumentTypeStrategy.DisplayCulture = InvoiceDocumentTypeStrategy.Country.Windows;
            // With a descriptor Id of 42 these give "42_Vendors" and "42_Recipients", the same
            // database table names that ConfigureEnvironment has just created.
            InvoiceDocumentTypeStrategy.VendorsTableName = GetVendorsTableName(project.Descriptor);
            InvoiceDocumentTypeStrategy.RecipientsTableName = GetRecipientsTableName(project.Descriptor);
            // Split on commas, so a phrase that contains a comma cannot be added here. The entries
            // are appended to whatever PhraseList already holds, since nothing here clears it
            // first.
            InvoiceDocumentTypeStrategy.PhraseList.AddRange("Abbuono,Abono,Adjustment note,avis de crédit,avoir,Bonusteilabrechnung,Credit-faktuur,Credit adjustment,CREDIT MEMO,Credit Note,crédit,Gutschrift-Nr. / Datum,GUTSCHRIFT - ORIGINAL,GUTSCHRIFT ORIGINAL,Gutschriftskopie,GUTSCHRIFT (Kopie),Gutschrift / Credit Note:,Gutschrift - Credit Note,Gutschrift Nr.:,GUTSCHRIFT NR.:,Gutschrift,GUTSCHRIFT,kredietbrief,kredit,kredietnota".Split(','));
            // Phrases that contain credit words but are listed for exclusion. As with PhraseList,
            // they are split on commas and appended without clearing.
            InvoiceDocumentTypeStrategy.ExclusionList.AddRange("Credit Suisse,Credit Agricole,Cash/Credit,Cash/Credit Memo,Cash/Credit Bill,Kreditor".Split(','));

            InvoiceDocumentTypeStrategy.initializeExpenses();
            
            InvoiceDocumentTypeStrategy.initializeAmountPhrases();
            
            project.GroupColors = ProjectManager.Instance.GroupColors;
            // Clearing first means the project ends up with exactly one output channel. It is
            // built for DataSourceType.ExternalOutput and bound to the configured document-type
            // strategy.
            project.OutputChannels.Clear();
            OutputChannel transferOutput = project.CreateNewOutputChannel(DataSourceType.ExternalOutput, InvoiceDocumentTypeStrategy);
            project.OutputChannels.Add(transferOutput);
        }

        /// <summary>
        /// Loads the country's currencies into a WordTranslationDialog with an empty sysinfo
        /// string. It tags the dialog with a NormField whose step is "ExpSAP" and saves the result
        /// as the "Currencies" table in the project file named by pd.RdaProjectFile.
        /// </summary>
        void setCurrencyList(ProjectDescriptor pd)
        {
            WordTranslationDialog countryDialog = new WordTranslationDialog();            
            string sysinfo = "";
            countryDialog.loadCurrencyList(InvoiceDocumentTypeStrategy.Country.Currencies, sysinfo);
            NormField nf = new NormField();
            nf.StepName = "ExpSAP";
            countryDialog.normField = nf;
            countryDialog.saveTable("Currencies", pd.RdaProjectFile, InvoiceDocumentTypeStrategy);            
        }

        /// <summary>
        /// Reports progress in steps of 10, 10 and 20. When the download tables are built,
        /// CreateDownloadDataTables adds three more steps of 10 between the second and third of
        /// these.
        /// </summary>
        public override void ConfigureEnvironment(Project project) 
        {
            base.ConfigureEnvironment(project);
            ProjectManager.Instance.onProgress(10);
            CreateHotSpots(project.Descriptor);
            ProjectManager.Instance.onProgress(10);
            // An empty server name means no database is configured, so every table is skipped and
            // only the hotspots are set up.
            if (ProjectManager.Instance.DatabaseConnectionNoCheck.Server != string.Empty) 
            {
                // When KeepDownloadData is true, the existing vendor and position tables stay as
                // they are. The recipients table is always rebuilt, because CreateRecipientsTable
                // drops it first.
                if (!KeepDownloadData)
                {
                    CreateDownloadDataTables(project.Descriptor);
                }
                CreateRecipientsTable(project.Descriptor);
            }
            ProjectManager.Instance.onProgress(20);
        }

        
        /// <summary>
        /// Read only by Delete. When true, the Art and Act repositories survive deletion.
        /// </summary>
        public bool KeepTrainingData { get; set; }
        /// <summary>
        /// Checked both by ConfigureEnvironment and by Delete. When true, the vendor, position and
        /// position-detail tables are neither rebuilt nor dropped.
        /// </summary>
        public bool KeepDownloadData { get; set; }

        /// <summary>
        /// Tears down in this order: training repositories, then base cleanup, then hotspots, then
        /// the database tables and the CSV databases. The database check is made once, so every
        /// step sees the same answer.
        /// </summary>
        public override void Delete(Project project)
        {
            bool useDatabase = ProjectManager.Instance.DatabaseConnectionNoCheck.Server != string.Empty;

            // Repositories are removed only when a database server is configured, and they are
            // removed before base.Delete runs.
            if (useDatabase && !KeepTrainingData)
            {
                project.DeleteArtAndActRepositories();               
            }

            base.Delete(project);
            
            // DeleteHotSpots does nothing on its own when the descriptor was not set to create
            // hotspots.
            if (!KeepHotspots)
            {
                DeleteHotSpots(project.Descriptor);
            }

            // The recipients table and the CSV databases are dropped whenever a database exists.
            // Only the download tables honour KeepDownloadData.
            if (useDatabase)
            {
                if (!KeepDownloadData)
                {
                    DeleteDownloadDataTables(project.Descriptor);
                }
                DeleteRecipientTable(project.Descriptor);
                DeleteDatabases(project.Descriptor, SourceType.CSV);
            }
        }

        /// <summary>
        /// All of these name builders join descriptor.Id and a fixed suffix with an underscore. For
        /// example, Id 7 gives "7_Vendors", and this is the database table name used by the create
        /// and delete methods.
        /// </summary>
        public string GetVendorsTableName(ProjectDescriptor descriptor) 
        {
            return string.Format("{0}_{1}", descriptor.Id, "Vendors");
        }

        public string GetRecipientsTableName(ProjectDescriptor descriptor) 
        {
            return string.Format("{0}_{1}", descriptor.Id, "Recipients");
        }

        public string GetPositionsTableName(ProjectDescriptor descriptor) 
        {            
            return string.Format("{0}_{1}", descriptor.Id, "Positions");
        }

        public string GetPositionDetailsTableName(ProjectDescriptor descriptor) 
        {
            return string.Format("{0}_{1}", descriptor.Id, "PositionDetails");
        }

        /// <summary>
        /// Used as the Tag of both download connector instances. HotspotExists, DeleteHotSpots,
        /// UpdatePasswdInHotSpot and UpdateDescriptorFromDownloadHotSpot all find them by this
        /// value.
        /// </summary>
        public string GetDownloadHotSpotName(ProjectDescriptor descriptor) 
        {
            return string.Format("{0}_{1}", descriptor.Id, "Download");
        }

        /// <summary>
        /// No method in this class creates an instance with this tag. DeleteHotSpots still removes
        /// one if the service lists it.
        /// </summary>
        public string GetExportHotSpotName(ProjectDescriptor descriptor) 
        {
            return string.Format("{0}_{1}", descriptor.Id, "Export");
        }

        /// <summary>
        /// Used as the Tag of the single SAP connector instance created by CreateSapHotSpot.
        /// </summary>
        public string GetSapHotSpotName(ProjectDescriptor descriptor) 
        {
            return string.Format("{0}_{1}", descriptor.Id, "Sap");
        }

        /// <summary>
        /// Only runs when the descriptor asks for hotspots. Each one is created only if no instance
        /// already carries its tag, so calling this again does not duplicate them. The export
        /// hotspot is not created here.
        /// </summary>
        protected void CreateHotSpots(ProjectDescriptor descriptor) 
        {
            if (descriptor.CreateHotspots) 
            {
                if (!HotspotExists(GetDownloadHotSpotName(descriptor)))
                {
                    CreateDownloadHotSpot(descriptor);
                }

                if (!HotspotExists(GetSapHotSpotName(descriptor))) 
                {
                    CreateSapHotSpot(descriptor);
                }
            }
        }

        /// <summary>
        /// The lookup matches on the Tag value only, not on the instance name. This method queries
        /// the service on the info-services host.
        /// </summary>
        protected bool HotspotExists(string hotspotName) 
        {
            bool hotspotExists = false;
            string uri = String.Format(@"tcp://{0}:{1}/{2}.rem", DispatchHelper.GetInfoServicesHost(), 23062, typeof(DrabeTix.Runtime.HotFolders.IHotFolderConfigurationService).Name);
            DrabeTix.Runtime.HotFolders.IHotFolderConfigurationService hotSpotService = (DrabeTix.Runtime.HotFolders.IHotFolderConfigurationService)Activator.GetObject(typeof(DrabeTix.Runtime.HotFolders.IHotFolderConfigurationService), uri);
            List<DrabeTix.Runtime.HotFolders.InstanceInfo> connectorInstances = new List<DrabeTix.Runtime.HotFolders.InstanceInfo>(hotSpotService.GetConnectorInstances());
            foreach (DrabeTix.Runtime.HotFolders.InstanceInfo connectorInfo in connectorInstances) 
            {
                // An exact, case-sensitive string comparison. The loop keeps going after a match,
                // but the result stays true.
                if (connectorInfo.Config.Tag == hotspotName) 
                {
                    hotspotExists = true;                    
                }
            }
            return hotspotExists;
        }

        /// <summary>
        /// Removes every instance whose tag is the SAP, download or export name. Because the two
        /// download instances share one tag, both of them are removed.
        /// </summary>
        protected void DeleteHotSpots(ProjectDescriptor descriptor) 
        {
            if (!descriptor.CreateHotspots) 
            {
                return;
            }
            string uri = String.Format(@"tcp://{0}:{1}/{2}.rem", DispatchHelper.GetInfoServicesHost(), 23062, typeof(DrabeTix.Runtime.HotFolders.IHotFolderConfigurationService).Name);
            DrabeTix.Runtime.HotFolders.IHotFolderConfigurationService hotSpotService = (DrabeTix.Runtime.HotFolders.IHotFolderConfigurationService)Activator.GetObject(typeof(DrabeTix.Runtime.HotFolders.IHotFolderConfigurationService), uri);
            List<DrabeTix.Runtime.HotFolders.InstanceInfo> connectorInstances = new List<DrabeTix.Runtime.HotFolders.InstanceInfo>(hotSpotService.GetConnectorInstances());
            foreach (DrabeTix.Runtime.HotFolders.InstanceInfo connectorInfo in connectorInstances) 
            {
                // An instance with no tag is compared by its InstanceName instead. So an untagged
                // instance whose name equals one of the three hotspot names is removed too. The
                // assigned Tag is not saved back through SaveInstance.
                if (String.IsNullOrEmpty(connectorInfo.Config.Tag))
                {
                    connectorInfo.Config.Tag = connectorInfo.Config.InstanceName;
                }
                if ((connectorInfo.Config.Tag == GetSapHotSpotName(descriptor)) 
                     || (connectorInfo.Config.Tag == GetDownloadHotSpotName(descriptor))
                     || (connectorInfo.Config.Tag == GetExportHotSpotName(descriptor))) 
                {
                    // Removal goes by InstanceGuid, so the instance's display name has no effect
                    // on which one is removed.
                    hotSpotService.RemoveInstance(connectorInfo.InstanceGuid);
                }
            }
        }

        /// <summary>
        /// Creates one SAP connector instance from the connector type whose Guid matches GuidSAP.
        /// It fills in the schedule, the tag, the sitemap, the SAP link configuration and the
        /// document type names, and saves it to the service.
        /// </summary>
        public void CreateSapHotSpot(ProjectDescriptor descriptor) 
        {
            var infoServicesHost = DispatchHelper.GetInfoServicesHost();
            string uri = string.Format(@"tcp://{0}:{1}/{2}.rem"
                , infoServicesHost
                , 23062
                , typeof(DrabeTix.Runtime.HotFolders.IHotFolderConfigurationService).Name);

            DrabeTix.Runtime.HotFolders.IHotFolderConfigurationService hotSpotService = (DrabeTix.Runtime.HotFolders.IHotFolderConfigurationService)Activator.GetObject(typeof(DrabeTix.Runtime.HotFolders.IHotFolderConfigurationService), uri);
            List<DrabeTix.Runtime.HotFolders.InstanceInfo> connectorInstances = new List<DrabeTix.Runtime.HotFolders.InstanceInfo>(hotSpotService.GetConnectorInstances());
            DrabeTix.Runtime.HotFolders.ConnectorTypeInfo[] connectorTypes = hotSpotService.GetConnectorTypes();
            DrabeTix.Runtime.HotFolders.ConnectorTypeInfo sapConnector = null;
            // If several types share the Guid, the last one listed wins.
            foreach (DrabeTix.Runtime.HotFolders.ConnectorTypeInfo connectorTypeInfo in connectorTypes) 
            {
                if (connectorTypeInfo.Guid == new Guid(GuidSAP))
                {
                    sapConnector = connectorTypeInfo;
                }
            }
            if (sapConnector == null)
            {
                // Raised before anything is created, so a service without the SAP connector type
                // gets no partial instance.
                throw new Exception("SAP connector type not found");
            }
            DrabeTix.Runtime.HotFolders.IConnectorConfiguration newInstance = hotSpotService.CreateNewInstance(sapConnector.Guid.ToString());
            // With no stored extraction schedule, the new instance runs with AllHours = 1.
            // Otherwise it reuses the schedule that UpdateDescriptorFromSapHotSpot read from an
            // earlier instance.
            if (extractionLinkSchedule == null)
            {
                newInstance.Schedule.AllHours = 1;
            }
            else
            {
                newInstance.Schedule = extractionLinkSchedule;
            }
            newInstance.InstanceName = descriptor.Name;
            // The tag, not InstanceName, is what every later lookup matches on. InstanceName is
            // only the descriptor's display name.
            newInstance.Tag = GetSapHotSpotName(descriptor);
            // A direct cast, so an instance that does not implement ISAPConnectorConfiguration
            // throws InvalidCastException before anything is saved.
            var sapDownloadConnectorConfiguration = (ISAPConnectorConfiguration)newInstance;
            sapDownloadConnectorConfiguration.SiteMap = descriptor.RecognitionSitemapFileName;
            // The extraction link's custom configuration must be a SAPLinkConfiguration, or this
            // cast throws.
            sapDownloadConnectorConfiguration.SAPLinkConfiguration = (DrabeTix.Runtime.Link.Connectors.SAP.SAPLinkConfiguration)extractionLinkConfiguration.CustomLinkConfiguration;
            var dts = new List<string>();
            // One name per archive document type, kept in the same order. An empty
            // ArchiveDocumentTypes gives an empty array.
            foreach (var adt in ArchiveDocumentTypes)
            {
                dts.Add(adt.Name);
            }
            sapDownloadConnectorConfiguration.DocumentTypes = dts.ToArray();

            // Nothing reaches the service until this call, so an exception above leaves no new SAP
            // instance behind.
            hotSpotService.SaveInstance(newInstance);
        }

        /// <summary>
        /// Creates two download connector instances that share one tag: pass 0 uses the descriptor
        /// name and pass 1 appends " (2)". The service must offer the connector type with
        /// GuidDownload, or this throws before creating any instance.
        /// </summary>
        public void CreateDownloadHotSpot(ProjectDescriptor descriptor)
        {
            var infoServicesHost = DispatchHelper.GetInfoServicesHost();
            string uri = string.Format(@"tcp://{0}:{1}/{2}.rem"
                , infoServicesHost
                , 23062
                , typeof(DrabeTix.Runtime.HotFolders.IHotFolderConfigurationService).Name);

            DrabeTix.Runtime.HotFolders.IHotFolderConfigurationService hotSpotService = (DrabeTix.Runtime.HotFolders.IHotFolderConfigurationService)Activator.GetObject(typeof(DrabeTix.Runtime.HotFolders.IHotFolderConfigurationService), uri);
            List<DrabeTix.Runtime.HotFolders.InstanceInfo> connectorInstances = new List<DrabeTix.Runtime.HotFolders.InstanceInfo>(hotSpotService.GetConnectorInstances());
            DrabeTix.Runtime.HotFolders.ConnectorTypeInfo[] connectorTypes = hotSpotService.GetConnectorTypes();
            DrabeTix.Runtime.HotFolders.ConnectorTypeInfo downloadConnector = null;
            foreach (DrabeTix.Runtime.HotFolders.ConnectorTypeInfo connectorTypeInfo in connectorTypes) 
            {
                if (connectorTypeInfo.Guid == new Guid(BaseApplicationStrategy.GuidDownload))
                {
                    downloadConnector = connectorTypeInfo;
                }
            }
            if (downloadConnector == null)
            {
                throw new Exception("download connector not found");
            }

            // Runs exactly twice, with n = 0 and n = 1.
            for (int n = 0; n <= 1; ++n)
            {
                DrabeTix.Runtime.HotFolders.IConnectorConfiguration newInstance = hotSpotService.CreateNewInstance(downloadConnector.Guid.ToString());
                // With no stored download schedule, pass 0 runs at hour 4 on Sunday only. Pass 1
                // runs at hour 23, and its weekday flags are left as CreateNewInstance set them.
                if (downloadLinkSchedule == null)
                {
                    newInstance.Schedule.Mode = DrabeTix.Runtime.HotFolders.Configuration.ConnectorSchedule.ModeType.OnAtTime; 
                    if (n == 0)
                    {
                        newInstance.Schedule.Hour = 4;                        
                        newInstance.Schedule.Monday = false;
                        newInstance.Schedule.Tuesday = false;
                        newInstance.Schedule.Wednesday = false;
                        newInstance.Schedule.Thursday = false;
                        newInstance.Schedule.Friday = false;
                        newInstance.Schedule.Saturday = false;
                        newInstance.Schedule.Sunday = true;
                    }
                    else
                    {
                        newInstance.Schedule.Hour = 23; 
                    }
                }
                else
                {
                    // When a schedule is stored, both instances are given that same schedule
                    // object, so their timing is identical.
                    newInstance.Schedule = downloadLinkSchedule;
                }

                if (n == 1)
                {
                    newInstance.InstanceName = descriptor.Name + " (2)";
                }
                else
                {
                    newInstance.InstanceName = descriptor.Name;
                }
                newInstance.Tag = GetDownloadHotSpotName(descriptor);
                var sapDownloadConnectorConfiguration = (ISAPDownloadConnectorConfiguration)newInstance;
                sapDownloadConnectorConfiguration.SiteMap = descriptor.DownloadSitemapFileName;
                DownloadConfiguration downloadConfiguration = new DownloadConfiguration();
                // When the download link has no custom configuration, the download link field
                // itself is replaced by a copy built from the extraction link. The replacement
                // outlives this method, and on pass 1 the check finds it already filled.
                if (downloadLinkConfiguration.CustomLinkConfiguration == null)
                {
                    downloadLinkConfiguration = new LinkConfiguration(extractionLinkConfiguration);
                }
                downloadConfiguration.LinkConfiguration = downloadLinkConfiguration;
                // One system and company-code pair per archive document type, in order. Duplicate
                // pairs are not merged.
                List<SystemCompanyCode> systemCodePairs = new List<SystemCompanyCode>();
                foreach (var adt in ArchiveDocumentTypes)
                {
                    systemCodePairs.Add(new SystemCompanyCode(adt.SapSystem, adt.CompanyCode));
                }
                downloadConfiguration.SystemCompanyCodes = systemCodePairs.ToArray();
                // The second instance turns off the vendor download and the full download. The
                // first keeps whatever DownloadConfiguration sets by default.
                if (n == 1)
                {
                    downloadConfiguration.IsVendorsDownloadEnabled = false;
                    downloadConfiguration.IsFullDownload = false;
                }
                sapDownloadConnectorConfiguration.DownloadConfiguration = downloadConfiguration;
                hotSpotService.SaveInstance(sapDownloadConnectorConfiguration);
            }
        }

        /// <summary>
        /// Pushes the current extraction and download custom link configurations into the hotspots
        /// that already exist with matching tags, then saves them. It never creates a missing
        /// hotspot. It goes through the retrying lookup, which may show a dialog and block the
        /// thread.
        /// </summary>
        public void UpdatePasswdInHotSpot(ProjectDescriptor descriptor)
        {
            DrabeTix.Runtime.HotFolders.IHotFolderConfigurationService hotSpotService;
            List<DrabeTix.Runtime.HotFolders.InstanceInfo> connectorInstances = GetHotSpotConnectorInstances(out hotSpotService);
            string sapHotSpotTag = GetSapHotSpotName(descriptor);
            string downloadHotSpotTag = GetDownloadHotSpotName(descriptor);
            ISAPConnectorConfiguration sapConnectorConfig = null;
            List<ISAPDownloadConnectorConfiguration> downloadConnectorConfigs = new List<ISAPDownloadConnectorConfiguration>();
            foreach (DrabeTix.Runtime.HotFolders.InstanceInfo connectorInfo in connectorInstances)
            {
                // If more than one instance carries the SAP tag, each one is updated, but only the
                // last one is kept and saved.
                if (connectorInfo.Config.Tag == sapHotSpotTag)
                {
                    sapConnectorConfig = connectorInfo.Config as ISAPConnectorConfiguration;
                    sapConnectorConfig.SAPLinkConfiguration = (DrabeTix.Runtime.Link.Connectors.SAP.SAPLinkConfiguration)ExtractionLinkConfiguration.CustomLinkConfiguration;
                }

                // Every instance with the download tag is collected, which covers both the plain
                // and the " (2)" download instances.
                if (connectorInfo.Config.Tag == downloadHotSpotTag)
                {
                    ISAPDownloadConnectorConfiguration downloadConnectorConfig = connectorInfo.Config as ISAPDownloadConnectorConfiguration;
                    DownloadConfiguration downloadConfig = downloadConnectorConfig.DownloadConfiguration;
                    // Only the custom part of the link configuration is replaced. The instance's
                    // schedule and its other download settings keep their saved values.
                    downloadConfig.LinkConfiguration.CustomLinkConfiguration = DownloadLinkConfiguration.CustomLinkConfiguration;
                    downloadConnectorConfig.DownloadConfiguration = downloadConfig;

                    downloadConnectorConfigs.Add(downloadConnectorConfig);                    
                }
            }

            // All saves happen after the loop, so if a cast or property access fails during the
            // scan, nothing has been saved yet.
            if (sapConnectorConfig != null)
            {
                hotSpotService.SaveInstance(sapConnectorConfig);
            }

            if (downloadConnectorConfigs.Count > 0)
            {
                foreach (var downloadconfg in downloadConnectorConfigs)
                {
                    hotSpotService.SaveInstance(downloadconfg);
                }
            }
        }

        /// <summary>
        /// Copies the link configurations and schedules from existing hotspots back into this
        /// strategy's fields, so that a later CreateSapHotSpot or CreateDownloadHotSpot can reuse
        /// them. The two reads write to separate fields.
        /// </summary>
        public void UpdateDescriptorFromHotSpots(ProjectDescriptor descriptor)
        {
            UpdateDescriptorFromDownloadHotSpot(descriptor);
            UpdateDescriptorFromSapHotSpot(descriptor);
        }
        
        /// <summary>
        /// Finds the first instance tagged with the SAP name and copies its SAP link configuration
        /// and schedule into the extraction fields. If there is no such instance, those fields keep
        /// their current values.
        /// </summary>
        private void UpdateDescriptorFromSapHotSpot(ProjectDescriptor descriptor)
        {
            var infoServicesHost = DispatchHelper.GetInfoServicesHost();
            string uri = string.Format(@"tcp://{0}:{1}/{2}.rem"
                , infoServicesHost
                , 23062
                , typeof(DrabeTix.Runtime.HotFolders.IHotFolderConfigurationService).Name);

            DrabeTix.Runtime.HotFolders.IHotFolderConfigurationService hotSpotService =
                (DrabeTix.Runtime.HotFolders.IHotFolderConfigurationService)Activator.GetObject(
                    typeof (DrabeTix.Runtime.HotFolders.IHotFolderConfigurationService), uri);
            // Uses the silent retry helper. It attempts up to five times, waiting 2, 4, 8 and 16
            // seconds between attempts, and then rethrows the SocketException.
            List<DrabeTix.Runtime.HotFolders.InstanceInfo> connectorInstances = GetConnectorInstances(hotSpotService);
            string sapHotSpotTag = GetSapHotSpotName(descriptor);
            DrabeTix.Runtime.HotFolders.IConnectorConfiguration sapHotSpot = null;
            foreach (DrabeTix.Runtime.HotFolders.InstanceInfo connectorInfo in connectorInstances)
            {
                if (connectorInfo.Config.Tag == sapHotSpotTag)
                {
                    sapHotSpot = connectorInfo.Config;
                    break;
                }
            }
            if (sapHotSpot != null)
            {
                var sapDownloadConnectorConfiguration = (ISAPConnectorConfiguration)sapHotSpot;
                extractionLinkConfiguration.CustomLinkConfiguration = (DrabeTix.Runtime.Link.ICustomLinkConfiguration)sapDownloadConnectorConfiguration.SAPLinkConfiguration;
                // Storing the schedule means a recreated SAP hotspot keeps this timing instead of
                // the AllHours default.
                extractionLinkSchedule = sapHotSpot.Schedule;
            }
        }

        /// <summary>
        /// Like the SAP version, but for the download tag. Both download instances share that tag,
        /// so the values come from whichever one the service lists first.
        /// </summary>
        private void UpdateDescriptorFromDownloadHotSpot(ProjectDescriptor descriptor)
        {
            
            var infoServicesHost = DispatchHelper.GetInfoServicesHost();
            string uri = string.Format(@"tcp://{0}:{1}/{2}.rem"
                , infoServicesHost
                , 23062
                , typeof(DrabeTix.Runtime.HotFolders.IHotFolderConfigurationService).Name);

            DrabeTix.Runtime.HotFolders.IHotFolderConfigurationService hotSpotService =
                (DrabeTix.Runtime.HotFolders.IHotFolderConfigurationService)Activator.GetObject(
                    typeof(DrabeTix.Runtime.HotFolders.IHotFolderConfigurationService), uri);
            List<DrabeTix.Runtime.HotFolders.InstanceInfo> connectorInstances = GetConnectorInstances(hotSpotService);
            string downloadHotSpotTag = GetDownloadHotSpotName(descriptor);
            DrabeTix.Runtime.HotFolders.IConnectorConfiguration downloadHotSpot = null;
            foreach (DrabeTix.Runtime.HotFolders.InstanceInfo connectorInfo in connectorInstances)
            {
                if (connectorInfo.Config.Tag == downloadHotSpotTag)
                {
                    downloadHotSpot = connectorInfo.Config;
                    break;
                }
            }

            if (downloadHotSpot != null)
            {
                var downloadConnectorConfiguration = (ISAPDownloadConnectorConfiguration)downloadHotSpot;
                // Only the custom part is taken from the hotspot, and the
                // downloadLinkConfiguration object stays the same instance.
                downloadLinkConfiguration.CustomLinkConfiguration = downloadConnectorConfiguration.DownloadConfiguration.LinkConfiguration.CustomLinkConfiguration;
                downloadLinkSchedule = downloadHotSpot.Schedule;
            }
        }

        /// <summary>
        /// Fetches the hotspot instances, waiting 2, 4 and then 8 seconds after the first three
        /// socket failures. After the fourth failure it shows a Retry/Cancel dialog, and it asks
        /// again after every later failure, without waiting. Cancel throws. The proxy is handed
        /// back through the out parameter so callers can save through it.
        /// </summary>
        public static List<DrabeTix.Runtime.HotFolders.InstanceInfo> GetHotSpotConnectorInstances(out DrabeTix.Runtime.HotFolders.IHotFolderConfigurationService hotSpotService)
        {
            List<DrabeTix.Runtime.HotFolders.InstanceInfo> connectorInstances = new List<DrabeTix.Runtime.HotFolders.InstanceInfo>();
            var infoServicesHost = DispatchHelper.GetInfoServicesHost();
            string uri = string.Format(@"tcp://{0}:{1}/{2}.rem"
                , infoServicesHost
                , 23062
                , typeof(DrabeTix.Runtime.HotFolders.IHotFolderConfigurationService).Name);
            int d = 2;
            hotSpotService = null;
            while (true)
            {
                try
                {
                    // The proxy is created only once and then reused on every retry.
                    if (hotSpotService == null)
                    {
                        hotSpotService = (DrabeTix.Runtime.HotFolders.IHotFolderConfigurationService)Activator.GetObject(
                        typeof(DrabeTix.Runtime.HotFolders.IHotFolderConfigurationService), uri);
                    }
                    connectorInstances = new List<DrabeTix.Runtime.HotFolders.InstanceInfo>(hotSpotService.GetConnectorInstances());
                    break;
                }
                catch (System.Net.Sockets.SocketException)
                {
                    // Worked through: d goes 2, 4, 8 across three silent waits that add up to 14
                    // seconds, and after the fourth failure d is 16, which is greater than 8, so
                    // the dialog appears.
                    if (d > 8)
                    {
                        if (MessageBox.Show(
                                "Missing hotspot service. (Re)Start service and retry.", "Configure Hotspot Service",
                                MessageBoxButtons.RetryCancel, MessageBoxIcon.Error) != DialogResult.Retry)
                        {
                            throw new Exception("Error: Cannot find hotspot service");
                        }
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(1000 * d);
                    }
                    d *= 2;
                }
            }
            return connectorInstances;
        }

        /// <summary>
        /// Retries only on SocketException, waiting 2, 4, 8 and 16 seconds. On the fifth failure d
        /// is 32, which is greater than 20, and the exception is rethrown with its original stack.
        /// </summary>
        private static List<DrabeTix.Runtime.HotFolders.InstanceInfo> GetConnectorInstances(DrabeTix.Runtime.HotFolders.IHotFolderConfigurationService hotSpotService)
        {
            int d = 2;
            List<DrabeTix.Runtime.HotFolders.InstanceInfo> connectorInstances;
            while (true)
            {
                try
                {
                    connectorInstances = new List<DrabeTix.Runtime.HotFolders.InstanceInfo>(hotSpotService.GetConnectorInstances());
                    break;
                }
                catch (System.Net.Sockets.SocketException)
                {
                    if (d > 20)
                    {
                        throw;
                    }
                    System.Threading.Thread.Sleep(1000 * d);
                    d *= 2;
                }
            }
            return connectorInstances;
        }
        #endregion

        #region table management methods 
        /// <summary>
        /// Creates the three download tables in this order and reports progress of 10 after each
        /// one. Each create method drops its database table before rebuilding it.
        /// </summary>
        protected void CreateDownloadDataTables(ProjectDescriptor descriptor) 
        {
            CreateVendorsTable(descriptor);            
            ProjectManager.Instance.onProgress(10);
            CreatePositionsTable(descriptor);  
            ProjectManager.Instance.onProgress(10);
            CreatePositionDetailsTable(descriptor);  
            ProjectManager.Instance.onProgress(10);
        }

        /// <summary>
        /// Drops the three database tables but leaves their entries in the project's Tables
        /// collection.
        /// </summary>
        protected void DeleteDownloadDataTables(ProjectDescriptor descriptor) 
        {
            var manager = ProjectManager.Instance.DatabaseManager;
            manager.DeleteTable(GetPositionsTableName(descriptor));
            manager.DeleteTable(GetPositionDetailsTableName(descriptor));
            manager.DeleteTable(GetVendorsTableName(descriptor));
        }

        /// <summary>
        /// Drops only the database table, like DeleteDownloadDataTables.
        /// </summary>
        protected void DeleteRecipientTable(ProjectDescriptor descriptor) 
        {
            ProjectManager.Instance.DatabaseManager.DeleteTable(GetRecipientsTableName(descriptor));
        }

        /// <summary>
        /// Creates the vendor table from tab-separated data with no text delimiter and returns its
        /// database table name. Each source column maps to a target column of the same name.
        /// </summary>
        protected string CreateVendorsTable(ProjectDescriptor descriptor) 
        {
            ImportSettings settings = new ImportSettings();
            settings.DatabaseTableName = GetVendorsTableName(descriptor);
            settings.Separator = "\t";
            settings.TextDelimiter = FileDataReader.TextDelimiters.None;
            // The existing database table is dropped first, so the table is always rebuilt from
            // scratch rather than merged.
            ProjectManager.Instance.DatabaseManager.DeleteTable(settings.DatabaseTableName);

            CsvImporter importer = new CsvImporter();
            importer.InitDatabaseConnection(ProjectManager.Instance.DatabaseConnection);
            settings.Mapping.Add(new FieldMapping("VENDORID","VENDORID"));
            settings.Mapping.Add(new FieldMapping("COMPANY", "COMPANY"));
            settings.Mapping.Add(new FieldMapping("COMPANY1", "COMPANY1"));
            settings.Mapping.Add(new FieldMapping("STREET", "STREET"));
            settings.Mapping.Add(new FieldMapping("STATE", "STATE"));
            settings.Mapping.Add(new FieldMapping("ZIP", "ZIP"));
            settings.Mapping.Add(new FieldMapping("CITYNAME", "CITYNAME"));
            settings.Mapping.Add(new FieldMapping("POBOX", "POBOX"));
            settings.Mapping.Add(new FieldMapping("ZIP1", "ZIP1"));
            settings.Mapping.Add(new FieldMapping("COUNTRY", "COUNTRY"));
            settings.Mapping.Add(new FieldMapping("PHONE", "PHONE"));
            settings.Mapping.Add(new FieldMapping("FAX", "FAX"));
            settings.Mapping.Add(new FieldMapping("BANKCOUNTRY", "BANKCOUNTRY"));
            settings.Mapping.Add(new FieldMapping("BANKNUMBER", "BANKNUMBER"));
            settings.Mapping.Add(new FieldMapping("BANKACCOUNT", "BANKACCOUNT"));
            settings.Mapping.Add(new FieldMapping("BANKNAME", "BANKNAME"));
            settings.Mapping.Add(new FieldMapping("ESRNR", "ESRNR"));
            settings.Mapping.Add(new FieldMapping("VATID", "VATID"));
            settings.Mapping.Add(new FieldMapping("VATID1", "VATID1"));
            settings.Mapping.Add(new FieldMapping("VATID2", "VATID2"));
            settings.Mapping.Add(new FieldMapping("VATID3", "VATID3"));
            settings.Mapping.Add(new FieldMapping("VATID4", "VATID4"));
            settings.Mapping.Add(new FieldMapping("VATID5", "VATID5"));
            settings.Mapping.Add(new FieldMapping("EMAIL", "EMAIL"));
            settings.Mapping.Add(new FieldMapping("WWW", "WWW"));
            settings.Mapping.Add(new FieldMapping("IBAN", "IBAN"));
            settings.Mapping.Add(new FieldMapping("SWIFT", "SWIFT"));
            settings.Mapping.Add(new FieldMapping("BLACKLIST", "BLACKLIST"));
            settings.Mapping.Add(new FieldMapping("RESERVE1", "RESERVE1"));
            settings.Mapping.Add(new FieldMapping("RESERVE2", "RESERVE2"));
            settings.Mapping.Add(new FieldMapping("CUSTOM1", "CUSTOM1"));
            settings.Mapping.Add(new FieldMapping("CUSTOM2", "CUSTOM2"));
            settings.Mapping.Add(new FieldMapping("COMPANYCODE", "COMPANYCODE"));
            settings.Mapping.Add(new FieldMapping("SYSTEM", "SYSTEM"));

            // Marked internal and not for export. These flags are set before the table is
            // registered with the project.
            Table table = importer.CreateTable(settings);
            table.Intern = true;
            table.Export = false;
            
            // Any project table with the same name is replaced, so the project never holds two
            // vendor tables.
            Table vendorTable = descriptor.Project.Tables.GetTable(table.Name);
            if (vendorTable != null)
            {
                descriptor.Project.Tables.Remove(vendorTable);
            }
            descriptor.Project.Tables.Add(table);
            
            return settings.DatabaseTableName;
            
        }

        /// <summary>
        /// Same steps as CreateVendorsTable (drop, map same-named columns, create, mark internal
        /// and not exported, replace the project entry), but with the position-detail columns.
        /// </summary>
        protected string CreatePositionDetailsTable(ProjectDescriptor descriptor) 
        {
            ImportSettings settings = new ImportSettings();
            settings.DatabaseTableName = GetPositionDetailsTableName(descriptor);
            settings.Separator = "\t";
            settings.TextDelimiter = FileDataReader.TextDelimiters.None;
            ProjectManager.Instance.DatabaseManager.DeleteTable(settings.DatabaseTableName);
            CsvImporter importer = new CsvImporter();
            importer.InitDatabaseConnection(ProjectManager.Instance.DatabaseConnection);
            settings.Mapping.Add(new FieldMapping("ORDERID","ORDERID"));
            settings.Mapping.Add(new FieldMapping("POSITION","POSITION"));
            settings.Mapping.Add(new FieldMapping("ITEMTYPE","ITEMTYPE"));
            settings.Mapping.Add(new FieldMapping("DELIVERY","DELIVERY"));
            settings.Mapping.Add(new FieldMapping("AMOUNT","AMOUNT"));
            settings.Mapping.Add(new FieldMapping("CONDITION","CONDITION"));
            settings.Mapping.Add(new FieldMapping("DESCRIPTION","DESCRIPTION"));
            settings.Mapping.Add(new FieldMapping("QUANTITY","QUANTITY"));
            settings.Mapping.Add(new FieldMapping("UNITPRICE","UNITPRICE"));
            settings.Mapping.Add(new FieldMapping("UNIT","UNIT"));
            settings.Mapping.Add(new FieldMapping("RESERVE1", "RESERVE1"));
            settings.Mapping.Add(new FieldMapping("RESERVE2", "RESERVE2"));
            settings.Mapping.Add(new FieldMapping("CUSTOM1", "CUSTOM1"));
            settings.Mapping.Add(new FieldMapping("CUSTOM2", "CUSTOM2"));
            settings.Mapping.Add(new FieldMapping("SYSTEM", "SYSTEM"));

            Table table = importer.CreateTable(settings);
            table.Intern = true;
            table.Export = false;

            Table ordPosTable = descriptor.Project.Tables.GetTable(table.Name);
            if (ordPosTable != null)
            {
                descriptor.Project.Tables.Remove(ordPosTable);
            }
            descriptor.Project.Tables.Add(table);

            return settings.DatabaseTableName;
        }

        /// <summary>
        /// Same steps as CreateVendorsTable, but with the position columns, which carry a VENDORID
        /// column as the vendor table does.
        /// </summary>
        protected string CreatePositionsTable(ProjectDescriptor descriptor) 
        {
            ImportSettings settings = new ImportSettings();
            settings.DatabaseTableName = GetPositionsTableName(descriptor);
            settings.Separator = "\t";
            settings.TextDelimiter = FileDataReader.TextDelimiters.None;
            ProjectManager.Instance.DatabaseManager.DeleteTable(settings.DatabaseTableName);
            CsvImporter importer = new CsvImporter();
            importer.InitDatabaseConnection(ProjectManager.Instance.DatabaseConnection);
            settings.Mapping.Add(new FieldMapping("ORDERID","ORDERID"));
            settings.Mapping.Add(new FieldMapping("VENDORID","VENDORID"));
            settings.Mapping.Add(new FieldMapping("DELIVERY","DELIVERY"));
            settings.Mapping.Add(new FieldMapping("DELIVERYDATE","DELIVERYDATE"));
            settings.Mapping.Add(new FieldMapping("CURRENCY","CURRENCY"));
            settings.Mapping.Add(new FieldMapping("RESERVE1", "RESERVE1"));
            settings.Mapping.Add(new FieldMapping("RESERVE2", "RESERVE2"));
            settings.Mapping.Add(new FieldMapping("CUSTOM1", "CUSTOM1"));
            settings.Mapping.Add(new FieldMapping("CUSTOM2", "CUSTOM2"));
            settings.Mapping.Add(new FieldMapping("COMPANYCODE", "COMPANYCODE"));
            settings.Mapping.Add(new FieldMapping("SYSTEM", "SYSTEM"));
            Table table = importer.CreateTable(settings);
            table.Intern = true;
            table.Export = false;

            Table ordTable = descriptor.Project.Tables.GetTable(table.Name);
            if (ordTable != null)
            {
                descriptor.Project.Tables.Remove(ordTable);
            }
            descriptor.Project.Tables.Add(table);

            return settings.DatabaseTableName;
        }

        /// <summary>
        /// Same steps as the other create methods, but Export is not set to false here, so it keeps
        /// whatever value CreateTable gives it. The columns differ from the vendor table:
        /// BANKACCOUNTNUMBER replaces BANKACCOUNT, and COMPSYS is added.
        /// </summary>
        protected string CreateRecipientsTable(ProjectDescriptor descriptor) 
        {
            ImportSettings settings = new ImportSettings();
            settings.DatabaseTableName = GetRecipientsTableName(descriptor);
            settings.Separator = "\t";
            settings.TextDelimiter = FileDataReader.TextDelimiters.None;
            ProjectManager.Instance.DatabaseManager.DeleteTable(settings.DatabaseTableName);

            CsvImporter importer = new CsvImporter();
            importer.InitDatabaseConnection(ProjectManager.Instance.DatabaseConnection);
            settings.Mapping.Add(new FieldMapping("COMPANY","COMPANY"));
            settings.Mapping.Add(new FieldMapping("COMPANY1","COMPANY1"));
            settings.Mapping.Add(new FieldMapping("STREET","STREET"));
            settings.Mapping.Add(new FieldMapping("ZIP","ZIP"));
            settings.Mapping.Add(new FieldMapping("CITYNAME","CITYNAME"));
            settings.Mapping.Add(new FieldMapping("POBOX","POBOX"));
            settings.Mapping.Add(new FieldMapping("ZIP1","ZIP1"));
            settings.Mapping.Add(new FieldMapping("COUNTRY","COUNTRY"));
            settings.Mapping.Add(new FieldMapping("PHONE","PHONE"));
            settings.Mapping.Add(new FieldMapping("BANKCOUNTRY", "BANKCOUNTRY"));
            settings.Mapping.Add(new FieldMapping("BANKNUMBER", "BANKNUMBER"));
            settings.Mapping.Add(new FieldMapping("BANKACCOUNTNUMBER", "BANKACCOUNTNUMBER"));
            settings.Mapping.Add(new FieldMapping("BANKNAME","BANKNAME"));
            settings.Mapping.Add(new FieldMapping("VATID","VATID"));
            settings.Mapping.Add(new FieldMapping("COMPANYCODE","COMPANYCODE"));
            settings.Mapping.Add(new FieldMapping("SYSTEM", "SYSTEM"));
            settings.Mapping.Add(new FieldMapping("COMPSYS", "COMPSYS"));

            Table table = importer.CreateTable(settings);
            table.Intern = true;

            // Replaces any project table of the same name, so repeated configuration leaves a
            // single recipients entry.
            Table vendorTable = descriptor.Project.Tables.GetTable(table.Name);
            if (vendorTable != null)
            {
                descriptor.Project.Tables.Remove(vendorTable);
            }
            descriptor.Project.Tables.Add(table);

            return settings.DatabaseTableName;
        }
        #endregion
    }    
    #endregion
}//namespace
