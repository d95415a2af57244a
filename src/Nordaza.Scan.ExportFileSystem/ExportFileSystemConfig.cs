/*
 * Holds the settings the file-system export reads: base folder, dynamic sub-folder template,
 * document name template, overwrite flag and the nested exporter configuration in FSConfig. The
 * four attributed fields are copied to and from a config node by ConfigNodeOperations, and
 * FSConfig then reads or writes its own part of the same node. Configure opens a modal dialog on
 * this instance.
 */
using System;
using Nordaza.Clients.ConfigManager;
using System.Windows.Forms;
using Nordaza.Scan.Export;
using System.Runtime.InteropServices;

namespace Nordaza.Scan.ExportFileSystem
{
    [ComVisible(true)]
    [Guid("0DF53A6F-2759-497A-A7D5-46D7C7E7E30F")]
    public class ExportFileSystemConfig : IExportFileSystemConfig, ICloneable
    {
        /// <summary>
        /// FSConfig starts as a new ExportConfig, so it is not null unless a caller assigns null.
        /// </summary>
        public ExportFileSystemConfig()
        {
            this.FSConfig = new ExportConfig();
        }

        #region IExportFileSystemConfig Members
        public IExportConfig FSConfig { get; set; }

        /// <summary>
        /// The attribute names the config node value each backing field is stored under.
        /// </summary>
        [ConfigNodeValue("BaseFolder")]
        private string m_BaseFolder = "";
        public string BaseFolder
        {
            get
            {
                return this.m_BaseFolder;
            }
            set
            {
                m_BaseFolder = value;
            }
        }
            

        [ConfigNodeValue("DynamicSubFolder")]
        private string m_DynamicSubFolder = "";
        public string DynamicSubFolder
        {
            get
            {
                return this.m_DynamicSubFolder;
            }
            set
            {
                m_DynamicSubFolder = value;
            }
        }

        [ConfigNodeValue("DocumentName")]
        private string m_DocumentName = "";
        public string DocumentName
        {
            get
            {
                return this.m_DocumentName;
            }
            set
            {
                m_DocumentName = value;
            }
        }

        /// <summary>
        /// The node name is spelled "OverwriteExistingFiles", while the property is
        /// OverWriteExistingFiles.
        /// </summary>
        [ConfigNodeValue("OverwriteExistingFiles")]
        private bool m_overwriteExistingFiles = false;
        public bool OverWriteExistingFiles
        {
            get
            {
                return this.m_overwriteExistingFiles;
            }
            set
            {
                m_overwriteExistingFiles = value;
            }
        }
        #endregion

        #region IExportFileSystemConfig Members


        /// <summary>
        /// MemberwiseClone shares the FSConfig instance, so changes to the clone's exporter
        /// settings also show in the original.
        /// </summary>
        public object Clone()
        {
            //return a shallow copy
            return this.MemberwiseClone();
        }

        #endregion

        #region IExportFileSystemConfig Members


        public DialogResult Configure(string[] attributeIDs)
        {
            ExportFileSystemConfigForm configForm = new ExportFileSystemConfigForm(this, attributeIDs);
            return configForm.ShowDialog();
        }

        #endregion

        #region IExportFileSystemConfig Members


        /// <summary>
        /// Errors are traced and swallowed, so the caller gets no signal, and if Transform throws,
        /// FSConfig is not read at all.
        /// </summary>
        public void DeserializeConfiguration(IConfigNode configNode)
        {
            try
            {
                ConfigNodeOperations.Transform(this, configNode, false);
                this.FSConfig.DeserializeConfiguration(configNode);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("Error occured while deserializing the export file system config: " + ex.Message, "3.LOGSEV");
            }
        }

        /// <summary>
        /// As with loading, a failure is only traced, and FSConfig is not written if Transform
        /// throws.
        /// </summary>
        public void SerializeConfiguration(IConfigNode configNode)
        {
            try
            {
                ConfigNodeOperations.Transform(configNode, this);
                this.FSConfig.SerializeConfiguration(configNode);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("Error occured while serializing the export file system config: " + ex.Message, "3.LOGSEV");
            }
        }

        #endregion

        #region IExportFileSystemConfig Members

        /// <summary>
        /// Repeats the two checks Archive makes up front and adds a blank base folder check; it
        /// does not expand or check placeholders.
        /// </summary>
        public bool IsValidConfig()
        {
            return (!string.IsNullOrWhiteSpace(this.BaseFolder) && System.IO.Directory.Exists(this.BaseFolder)                    
                    && !string.IsNullOrWhiteSpace(this.DocumentName));
        }

        #endregion
    }
}
