/*
 * User control that lays out a recipient list box, a label, and add, edit and remove buttons.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace DalmeVia.Common
{
	public class RecipientsControl : UserControl
	{
		private IContainer components;
		private Button btnRemoveArchiveDocumentType;
		private Button btnEditArchiveDocumentType;
		private Button btnAddArchiveDocumentType;
		private ListBox lstRecipients;
		private Label label6;

		public void RefreshArchiveDocumentTypes()
		{
		}

		public RecipientsControl()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Texts, sizes and positions come from the control's resources through ApplyResources,
		/// while layout stays suspended.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new ComponentResourceManager(typeof(RecipientsControl));
			btnRemoveArchiveDocumentType = new Button();
			btnEditArchiveDocumentType = new Button();
			btnAddArchiveDocumentType = new Button();
			lstRecipients = new ListBox();
			label6 = new Label();
			SuspendLayout();

			resources.ApplyResources(btnRemoveArchiveDocumentType, "btnRemoveArchiveDocumentType");
			btnRemoveArchiveDocumentType.Name = "btnRemoveArchiveDocumentType";
			btnRemoveArchiveDocumentType.UseVisualStyleBackColor = true;

			resources.ApplyResources(btnEditArchiveDocumentType, "btnEditArchiveDocumentType");
			btnEditArchiveDocumentType.Name = "btnEditArchiveDocumentType";
			btnEditArchiveDocumentType.UseVisualStyleBackColor = true;

			resources.ApplyResources(btnAddArchiveDocumentType, "btnAddArchiveDocumentType");
			btnAddArchiveDocumentType.Name = "btnAddArchiveDocumentType";
			btnAddArchiveDocumentType.UseVisualStyleBackColor = true;

			resources.ApplyResources(lstRecipients, "lstRecipients");
			lstRecipients.FormattingEnabled = true;
			lstRecipients.Name = "lstRecipients";

			resources.ApplyResources(label6, "label6");
			label6.Name = "label6";

			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(btnRemoveArchiveDocumentType);
			Controls.Add(btnEditArchiveDocumentType);
			Controls.Add(btnAddArchiveDocumentType);
			Controls.Add(lstRecipients);
			Controls.Add(label6);
			Name = "RecipientsControl";
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
