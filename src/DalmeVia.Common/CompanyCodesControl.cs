using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DalmeVia.Common
{
	/// <summary>
	/// The invoice properties dialog's company code page: how the company code is found, the
	/// default company code and SAP system, and the company codes of the archive document types.
	/// </summary>
	public class CompanyCodesControl : UserControl
	{
		private readonly List<ArchiveDocumentType> archiveDocumentTypes;
		private readonly ComboBox detection = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
		private readonly TextBox defaultCompanyCode = new TextBox();
		private readonly TextBox defaultSapSystem = new TextBox();
		private readonly ListBox companyCodes = new ListBox();

		public CompanyCodesControl(List<ArchiveDocumentType> archiveDocumentTypes)
		{
			this.archiveDocumentTypes = archiveDocumentTypes;
			foreach (CompanyCodeDetectionType value in Enum.GetValues(typeof(CompanyCodeDetectionType)))
			{
				detection.Items.Add(value);
			}
			TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
			table.Controls.Add(new Label { Text = "Company code detection", AutoSize = true }, 0, 0);
			table.Controls.Add(detection, 1, 0);
			table.Controls.Add(new Label { Text = "Default company code", AutoSize = true }, 0, 1);
			table.Controls.Add(defaultCompanyCode, 1, 1);
			table.Controls.Add(new Label { Text = "Default SAP system", AutoSize = true }, 0, 2);
			table.Controls.Add(defaultSapSystem, 1, 2);
			table.Controls.Add(companyCodes, 1, 3);
			Controls.Add(table);
			FillListBoxCC();
		}

		public CompanyCodeDetectionType CompanyCodeDetection
		{
			get { return detection.SelectedItem == null ? CompanyCodeDetectionType.manually : (CompanyCodeDetectionType)detection.SelectedItem; }
			set { detection.SelectedItem = value; }
		}

		public string DefaultCompanyCode
		{
			get { return defaultCompanyCode.Text; }
			set { defaultCompanyCode.Text = value; }
		}

		public string DefaultSapSystem
		{
			get { return defaultSapSystem.Text; }
			set { defaultSapSystem.Text = value; }
		}

		/// <summary>Why Check failed.</summary>
		public string Message { get; private set; } = string.Empty;

		/// <summary>Lists the company codes (with their SAP systems) of the archive document types.</summary>
		public void FillListBoxCC()
		{
			companyCodes.Items.Clear();
			foreach (ArchiveDocumentType type in archiveDocumentTypes)
			{
				string entry = type.SapSystem + " " + type.CompanyCode;
				if (type.CompanyCode.Length > 0 && !companyCodes.Items.Contains(entry))
				{
					companyCodes.Items.Add(entry);
				}
			}
		}

		/// <summary>A fixed company code detection needs the default company code.</summary>
		public bool Check()
		{
			Message = string.Empty;
			if (CompanyCodeDetection == CompanyCodeDetectionType.fix && DefaultCompanyCode.Trim().Length == 0)
			{
				Message = "Please enter the default company code.";
			}
			return Message.Length == 0;
		}
	}
}
