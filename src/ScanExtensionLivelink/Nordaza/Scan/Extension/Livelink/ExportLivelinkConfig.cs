/*
 * Holds the settings for exporting scanned documents to Livelink: general values, output format,
 * target folders, workflows and BPM process options. Serialize writes them into a config node
 * tree, and Deserialize reads that tree back, rebuilding both lists from the stored counts.
 * ConfigureWithParent lets a form edit this object directly and puts the earlier values back
 * unless the dialog ends with OK. IsConfigured decides from the current state whether an export
 * has enough settings to run.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Nordaza.Clients.ConfigManager;
using Nordaza.Scan.Export;
using Nordaza.Scan.Extension.Livelink;

namespace Nordaza.Scan.Extension.Livelink
{
	[Guid("D9BBE26A-1EE7-4f4c-9DBF-D002E452D6E8")]
	[ComVisible(true)]
	public class ExportLivelinkConfig : IExportLivelinkConfig
	{	
		#region Variablen

		/// <summary>
		/// Output format settings; they are written to and read from the "Format" subnode.
		/// </summary>
		private IExportConfig m_ExportConfig = null;
		/// <summary>
		/// Target folders, kept as LivelinkFolder objects; they are serialized by hand as
		/// "Folder0", "Folder1" and so on, not through the ConfigNodeValue attributes.
		/// </summary>
		private ArrayList m_Folders = null;
		/// <summary>
		/// Workflows to start; Deserialize also stores these as LivelinkFolder objects, under
		/// "Workflow0", "Workflow1" and so on.
		/// </summary>
		private ArrayList m_Workflow = null;
        /// <summary>
        /// Workflow object kept in its own subnode; Deserialize fills this existing instance rather
        /// than replacing it, and WorkflowID, WorkflowVolID and WorkflowVersion read through it.
        /// </summary>
        private Item m_WorkflowItem = null;
        private bool m_bDPConfig = false;

		[ConfigNodeValue("DynamicFolder")]
		private string m_DynamicFolder = "";

		[ConfigNodeValue("DocumentName")]
		private string m_DocumentName = "";

		[ConfigNodeValue("WorkflowName")]
		private string m_WorkflowName = "";

		[ConfigNodeValue("StartWorkflow")]
		private bool m_StartWorkflow = false;

		[ConfigNodeValue("AlreadyExists")]
		private bool m_AlreadyExists = false;

		[ConfigNodeValue("WorkflowAttachment")]
		private EWorkflowAttachment m_WorkflowAttachment = EWorkflowAttachment.Copy;

		[ConfigNodeValue("BpmProcessSubject")]
		private string m_BpmProcessSubject = "";

		[ConfigNodeValue("BpmProcessAttachment")]
		private EBpmProcessAttachment m_BpmProcessAttachment = EBpmProcessAttachment.Link;

		[ConfigNodeValue("StartBpmProcess")]
		private bool m_StartBpmProcess = false;

		[ConfigNodeValue("BpmProcessAttachmentFolder")]
		private string m_BpmProcessAttachmentUri = "";

		[ConfigNodeValue("LinkByBarcode")]
		private bool m_LinkByBarcode = false;

        [ConfigNodeValue("ConsiderDPCSConfig")]
        private bool m_ConsiderDPCSConfig = true;

        [ConfigNodeValue("SelectFolderDuringArchive")]
        private bool m_SelectFolderDuringArchive = false;

        [ConfigNodeValue("StrictArchiveMode")]
        private bool m_StrictArchiveMode = false;

		/// <summary>
		/// Carries no ConfigNodeValue key, as do the two ID fields below, so it is set only through
		/// its property.
		/// </summary>
		private bool m_VersionWarning = false;

	    private long m_folderID = 0;
		private long m_folderVolID = 0;
		#endregion

		#region Ctor
	
		public ExportLivelinkConfig()
		{
			m_Folders = new ArrayList();
			m_Workflow = new ArrayList();
            // Starts as an empty placeholder with zero IDs, so the workflow ID properties return 0
            // until an item is loaded or assigned.
            m_WorkflowItem = new Item("", 0, 0, null, EObjectType.Folder, 0); 
			// Defaults to multipage TIFF-only output until Deserialize or the dialog changes it.
			m_ExportConfig = new ExportConfig();
			m_ExportConfig.Multipage = true;
			m_ExportConfig.OutputFormat = EOutputFormat.OutputFormatTiffOnly;
		}
		#endregion

		#region Interfacemethods

        public void Serialize(IConfigNode node)
        {
            // Any exception ends the write silently, so a node may hold only the parts written
            // before the failure.
            try
            {
                // Allg. Einstellungen
                ConfigNodeOperations.Transform(node, this);

                // Ausgabeeinstellungen
                m_ExportConfig.SerializeConfiguration(node.GetSubNode("Format"));

                // Livelink-Ordner, in denen die Dokumente abgelegt werden sollen
                node.SetLong("FolderCount", m_Folders.Count);
                // With two folders this writes FolderCount 2 and then the subnodes Folder0 and
                // Folder1; Deserialize relies on this naming.
                for (int i=0; i<m_Folders.Count; i++)
                    ConfigNodeOperations.Transform(node.GetSubNode("Folder" + i.ToString()), m_Folders[i]);

                // Livelink-Workflows, die gestartet werden sollen
                node.SetLong("WorkflowCount", m_Workflow.Count);
                for (int i=0; i<m_Workflow.Count; i++)
                    ConfigNodeOperations.Transform(node.GetSubNode("Workflow" + i.ToString()), m_Workflow[i]);
                // The workflow item is written whether or not any workflows are listed.
                ConfigNodeOperations.Transform(node.GetSubNode("WorkflowItem"), m_WorkflowItem);
            }
            catch { }
        }

        public void Deserialize(IConfigNode node)
        {
            // Any exception ends the read silently, and whatever was already read stays in place.
            try
            {
                // Allg. Einstellungen
                ConfigNodeOperations.Transform(this, node, false);

                // Ausgabeeinstellungen
                m_ExportConfig.DeserializeConfiguration(node.GetSubNode("Format"));

                // Livelinkordner
                m_Folders = new ArrayList( );
                // The count is read from the node on every pass; a missing or zero count leaves
                // the list empty.
                for (int i=0; i<node.GetLong("FolderCount"); i++)
                {
                    // Each entry starts from a blank LivelinkFolder and then takes its values from
                    // its own subnode.
                    LivelinkFolder lFolder = new LivelinkFolder(null,false);
                    ConfigNodeOperations.Transform(lFolder, node.GetSubNode("Folder" + i.ToString()), false);
                    m_Folders.Add(lFolder);
                }

                // Livelink-Workflows
                m_Workflow = new ArrayList( );
                for (int i=0; i<node.GetLong("WorkflowCount"); i++)
                {
                    LivelinkFolder lWorkflow = new LivelinkFolder(null, false);
                    ConfigNodeOperations.Transform(lWorkflow, node.GetSubNode("Workflow" + i.ToString()), false);
                    m_Workflow.Add(lWorkflow);
                }
                // With no workflows loaded, the start flag is cleared so that IsConfigured is not
                // blocked by an empty workflow list.
                if (m_Workflow.Count == 0) m_StartWorkflow = false;
                ConfigNodeOperations.Transform(m_WorkflowItem, node.GetSubNode("WorkflowItem"), false);
            }
            catch { }
        }

        public System.Windows.Forms.DialogResult ConfigureWithParent(IntPtr parent, String[] attributeIDs, bool DPConfig, bool DisableAdvancedOption, bool DisableOCROption)
		{
            // Keeps the older signature by passing false for the extended settings.
            return ConfigureWithParent(parent, attributeIDs, false, DPConfig, DisableAdvancedOption, DisableOCROption); 
		}
        public System.Windows.Forms.DialogResult ConfigureWithParent(IntPtr parent, String[] attributeIDs, bool showExtendedSettings, bool DPConfig, bool DisableAdvancedOption, bool DisableOCROption)
        {
            // Snapshot of the current values, taken before the form gets this object to edit.
            ArrayList folders = m_Folders;
            ArrayList workflow = m_Workflow;
            string documentName = m_DocumentName;
            string dynamicFolder = m_DynamicFolder;
            IExportConfig exportConfig = m_ExportConfig;
            bool startWorkflow = m_StartWorkflow;
            string wfName = m_WorkflowName;
            Item wfItem = m_WorkflowItem;
            bool alreadyExists = m_AlreadyExists;
            EWorkflowAttachment attachment = m_WorkflowAttachment;
            bool startBpmProcess = m_StartBpmProcess;
            string bpmProcessSubject = m_BpmProcessSubject;
            EBpmProcessAttachment bpmAttachment = m_BpmProcessAttachment;
            bool dpc = m_bDPConfig;
            // A null attributeIDs array becomes an empty list, so the form always receives a list.
            ExportLivelinkConfigForm form = new ExportLivelinkConfigForm(this, attributeIDs == null ? new ArrayList() : new ArrayList(attributeIDs), showExtendedSettings, DPConfig);
            form.CanDisableAdvancedOption = DisableAdvancedOption;
            form.CanDisableOCROption = DisableOCROption;
            // The native handle is wrapped so that it can act as the dialog's owner window.
            if (form.ShowDialog(new WindowWrapper(parent)) != System.Windows.Forms.DialogResult.OK)
            {
                // Only the fields copied above are reassigned here; anything else the form changed
                // stays as it is.
                m_Folders = folders;
                m_Workflow = workflow;
                m_DocumentName = documentName;
                m_ExportConfig = exportConfig;
                m_DynamicFolder = dynamicFolder;
                m_StartWorkflow = startWorkflow;
                m_WorkflowName = wfName;
                m_WorkflowItem = wfItem;
                m_AlreadyExists = alreadyExists;
                m_WorkflowAttachment = attachment;
                m_StartBpmProcess = startBpmProcess;
                m_BpmProcessSubject = bpmProcessSubject;
                m_BpmProcessAttachment = bpmAttachment;
                m_bDPConfig = DPConfig;
                return System.Windows.Forms.DialogResult.Cancel;
            }
            return System.Windows.Forms.DialogResult.OK;
        }
		
		/// <summary>
		/// With LinkByBarcode the folder and document name checks are skipped. Otherwise, for
		/// example, with no folders, StartWorkflow true, attachment Only and DocumentName "X", the
		/// result is false while no workflow is listed and true once one is added.
		/// </summary>
		public bool IsConfigured
		{
            get 
            {
                if (m_LinkByBarcode)
                {
                    if (m_StartWorkflow && m_Workflow.Count == 0) return false;
                    return true;
                }
                else if ((m_Folders.Count != 0 || (m_StartWorkflow && m_WorkflowAttachment == EWorkflowAttachment.Only)) && m_DocumentName.Length != 0)
                    return !m_StartWorkflow || m_Workflow.Count != 0;
                // Reached when no folder is set and no Only-attachment workflow is started, or
                // when the document name is empty.
                return false;
            }
		}
    
		public System.Windows.Forms.DialogResult Configure()
		{
           // Opens the dialog without an owner window and with an empty attribute list, and leaves
           // extended settings, advanced options and OCR options in their off state.
           return ConfigureWithParent(IntPtr.Zero, null, false, false, false);
		}
		
		public IExportConfig ExportConfig
		{
			get {return m_ExportConfig;}
			set {m_ExportConfig = value;}
		}

		public ArrayList Folders
		{
            get { return m_Folders; }
			set {m_Folders = value;}
		}

        /// <summary>
        /// Not serialized; it holds a value set at run time.
        /// </summary>
        public long FolderID
        {
            get 
            {
                return m_folderID;
            }
            set 
            {
                this.m_folderID = value;
            }
        }

        public long FolderVolID
        {
            get 
            {
                return m_folderVolID;
            }
            set 
            {
                this.m_folderVolID = value;
            }
        }

        public ArrayList Workflow
		{
			get {return m_Workflow;}
			set {m_Workflow = value;}
		}

		public string DocumentName
		{
			get {return m_DocumentName;}
			set {m_DocumentName = value;}
		}

		public string DynamicFolder
		{
			get {return m_DynamicFolder;}
			set {m_DynamicFolder = value;}
		}

		public bool StartWorkflow
		{
			get {return m_StartWorkflow;}
			set {m_StartWorkflow = value;}
		}

		public string WorkflowName
		{
			get {return m_WorkflowName;}
			set {m_WorkflowName = value;}
		}

        /// <summary>
        /// Write-only; the item can be read only through the WorkflowID, WorkflowVolID and
        /// WorkflowVersion properties.
        /// </summary>
        public Item WorkflowItem
        {
            set { m_WorkflowItem = value; }
        }


		/// <summary>
		/// Reads from whatever item is current, so it is 0 while the placeholder created in the
		/// constructor is still in place.
		/// </summary>
		public long WorkflowVolID
        {
            get { return m_WorkflowItem.VolumeId; }
        }



        public long WorkflowID
        {
            get { return m_WorkflowItem.Id; }
        }



        public int WorkflowVersion
        {
            get { return m_WorkflowItem.Version; }
            // Changes the version on the current item instance, which Serialize writes to the
            // "WorkflowItem" subnode.
            set { m_WorkflowItem.Version = value; }
        }

		public bool AlreadyExists
		{
			get {return m_AlreadyExists;}
			set {m_AlreadyExists = value;}
		}

		public EWorkflowAttachment WorkflowAttachment
		{
			get {return m_WorkflowAttachment;}
			set {m_WorkflowAttachment = value;}
		}

		public string BpmProcessSubject
		{
			get {return m_BpmProcessSubject;}
			set {m_BpmProcessSubject = value;}
		}

		public EBpmProcessAttachment BpmProcessAttachment
		{
			get {return m_BpmProcessAttachment;}
			set {}
		}

		public bool StartBpmProcess
		{
			get {return m_StartBpmProcess;}
			set {m_StartBpmProcess = value;}
		}

		public string BpmProcessAttachmentUri
		{
			get {return m_BpmProcessAttachmentUri;}
			set {m_BpmProcessAttachmentUri = value;}
		}

		/// <summary>
		/// Is not written by Serialize, so it falls back to false whenever a new instance is
		/// created.
		/// </summary>
		public bool VersionWarning
		{
			get{return m_VersionWarning;}
			set{m_VersionWarning = value;}
		}
		/// <summary>
		/// When true, IsConfigured only requires at least one workflow if StartWorkflow is set.
		/// </summary>
		public bool LinkByBarcode
		{
			get{return m_LinkByBarcode;}
			set{m_LinkByBarcode = value;}
		}

        /// <summary>
        /// Gibt an ob die Parameter der DPConfigurationDlg berücksichtigt werden sollen (TRUE) oder verworfen werden sollen (FALSE).
        /// </summary>
        public bool ConsiderDPCSConfig
        {
            // Stored under "ConsiderDPCSConfig" and defaults to true.
            get { return m_ConsiderDPCSConfig; }
            set { m_ConsiderDPCSConfig = value; }
        }

        /// <summary>
        /// Gibt an ob der Ziel DALMEMEX-Ordner bei Scanvorgang je Seite zuzuweisen ist oder ob die Ziel DALMEMEX-Ordner Zuweisung auf Basis Scan-Auftrag erfolgen soll .
        /// </summary>
        public bool SelectFolderDuringArchive
        {
            // Stored under "SelectFolderDuringArchive" and defaults to false.
            get { return m_SelectFolderDuringArchive; }
            set { m_SelectFolderDuringArchive = value; }
        }

        /// <summary>
        /// Gibt an ob wenn die Ablage während eines Scan Prozesses fehlschlägt gibt dieser einen Fehler (TRUE) oder nur eine Warnung (FALSE) aus.
        /// </summary>
        public bool StrictArchiveMode
        {
            // Stored under "StrictArchiveMode" and defaults to false.
            get { return m_StrictArchiveMode; }
            set { m_StrictArchiveMode = value; }
        }
		#endregion
	}
}
