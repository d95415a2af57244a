using System;
using System.Windows.Forms;

namespace DrabeTix.Runtime.Link.Connectors.SAP.Login
{
	/// <summary>
	/// Asks for the SAP login: the link configuration control with the SAP connector's page. OK
	/// closes the dialog only when the control's check of the configuration passes.
	/// </summary>
	public class SapLogin : Form
	{
		private readonly LinkConfigurationControl control = new LinkConfigurationControl();
		private readonly Button btnOK = new Button();
		private readonly Button btnCancel = new Button();

		public SapLogin()
		{
			Text = "SAP";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new System.Drawing.Size(480, 400);
			control.SetBounds(10, 10, 460, 340);
			control.RegisterConfigurationControl("SAP", new SAPLinkConfigurationControl());
			btnOK.Text = "OK";
			btnOK.SetBounds(310, 360, 75, 25);
			btnOK.Click += btnOK_Click;
			btnCancel.Text = "Cancel";
			btnCancel.SetBounds(395, 360, 75, 25);
			btnCancel.DialogResult = DialogResult.Cancel;
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			Controls.AddRange(new Control[] { control, btnOK, btnCancel });
		}

		public LinkConfiguration LinkConfiguration
		{
			get { return control.LinkConfiguration; }
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			try
			{
				control.CheckLinkConfiguration();
				DialogResult = DialogResult.OK;
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}
	}
}
