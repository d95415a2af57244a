using System;
using System.Collections.Generic;
using System.Net;
using System.Windows.Forms;

namespace DalmeVia.Common
{
	/// <summary>
	/// The invoice properties dialog's page of the application's archive document types and the
	/// security protocol of its archive connections.
	/// </summary>
	public class ArchiveDocumentTypesControl : UserControl
	{
		private readonly ListBox types = new ListBox { Dock = DockStyle.Fill };
		private readonly ComboBox protocol = new ComboBox { Dock = DockStyle.Bottom, DropDownStyle = ComboBoxStyle.DropDownList };
		private List<ArchiveDocumentType> archiveDocumentTypes = new List<ArchiveDocumentType>();

		public ArchiveDocumentTypesControl()
		{
			foreach (SecurityProtocolType value in Enum.GetValues(typeof(SecurityProtocolType)))
			{
				protocol.Items.Add(value);
			}
			Controls.Add(types);
			Controls.Add(protocol);
		}

		/// <summary>Raised when the list of archive document types changed.</summary>
		public event EventHandler ArchiveDocumentTypeChanged;

		public List<ArchiveDocumentType> ArchiveDocumentTypes
		{
			get { return archiveDocumentTypes; }
			set
			{
				archiveDocumentTypes = value ?? new List<ArchiveDocumentType>();
				types.Items.Clear();
				types.Items.AddRange(archiveDocumentTypes.ToArray());
				ArchiveDocumentTypeChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public SecurityProtocolType SecurityProtocolType
		{
			get { return protocol.SelectedItem == null ? default(SecurityProtocolType) : (SecurityProtocolType)protocol.SelectedItem; }
			set { protocol.SelectedItem = value; }
		}
	}
}
