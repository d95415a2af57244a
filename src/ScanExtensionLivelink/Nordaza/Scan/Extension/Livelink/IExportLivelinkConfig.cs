using System;
using System.Windows.Forms;

using Nordaza.Clients.ConfigManager;

using Nordaza.Scan.Export;
using System.Runtime.InteropServices;
using System.Collections;

namespace Nordaza.Scan.Extension.Livelink
{
	/// <summary>
	/// Serialize this configuration inside an AppProfile via IConfigNode.
	/// Allow loading of the default-configuration.
	/// </summary>
	[ Guid("D69027F9-4D11-40f3-A983-8AF60FC5325A") ]
	[ ComVisibleAttribute(true) ]
	public interface IExportLivelinkConfig
	{
		/// <summary>
		/// Creates a node in the appprofile and serializes into this node.
		/// </summary>
		void	Serialize( IConfigNode node );

		/// <summary>
		/// Deserializes from a given node.
		/// </summary>
		void	Deserialize( IConfigNode node );

		/// <summary>
		/// Opens the settings dialog with no parent window.
		/// </summary>
		DialogResult	Configure();

		/// <summary>
		/// Overload without showExtendedSettings.
		/// </summary>
		DialogResult	ConfigureWithParent( IntPtr parent, string[] attributeIDs, bool DPConfig, bool DisableAdvancedOption, bool DisableOCROption );

		DialogResult	ConfigureWithParent( IntPtr parent, string[] attributeIDs, bool showExtendedSettings, bool DPConfig, bool DisableAdvancedOption, bool DisableOCROption );

		bool		IsConfigured
		{
			get;
		}

        IExportConfig ExportConfig
		{
			get;
			set;
		}

		bool	AlreadyExists
		{
			get;
			set;
		}

		bool	StartWorkflow
		{
			get;
			set;
		}

		EWorkflowAttachment	WorkflowAttachment
		{
			get;
			set;
		}

		string	WorkflowName
		{
			get;
			set;
		}

		/// <summary>
		/// Read-only, unlike WorkflowName.
		/// </summary>
		long	WorkflowID
		{
			get;
		}

		int		WorkflowVersion
		{
			get;
		}	

		bool	LinkByBarcode
		{
			get;
			set;
		}

		bool	ConsiderDPCSConfig
		{
			get;
			set;
		}

		ArrayList Folders
		{
			get;
			set;
		}

        bool SelectFolderDuringArchive
        {
            get;
            set;
        }

        bool StrictArchiveMode
        {
            get;
            set;
        }

	}
}
