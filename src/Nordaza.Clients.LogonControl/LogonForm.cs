using System;
using System.Drawing;
using System.Windows.Forms;

namespace Nordaza.Clients.LogonControl
{
	/// <summary>
	/// The logon dialog of LogonControl: the domain (from the clientele's login domains), the user
	/// name and the password. OK hands the entries to the control, which then authenticates.
	/// </summary>
	internal class LogonForm : Form
	{
		private readonly LogonControl m_control;
		private readonly ComboBox m_domain = new ComboBox();
		private readonly TextBox m_user = new TextBox();
		private readonly TextBox m_password = new TextBox();

		public LogonForm(IntPtr owner, LogonControl control)
		{
			m_control = control;
			Owner = Control.FromHandle(owner) as Form;
			Text = control.Title;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(300, 130);
			if (control.IconHandle != IntPtr.Zero) Icon = Icon.FromHandle(control.IconHandle);
			else if (control.IconResourceStream != null) Icon = new Icon(control.IconResourceStream);

			string[] labels = { "Domain:", "User name:", "Password:" };
			Control[] fields = { m_domain, m_user, m_password };
			for (int i = 0; i < fields.Length; i++)
			{
				Controls.Add(new Label { Text = labels[i], Location = new Point(10, 13 + i * 28), Size = new Size(80, 20) });
				fields[i].Location = new Point(95, 10 + i * 28);
				fields[i].Size = new Size(195, 20);
				Controls.Add(fields[i]);
			}
			m_password.UseSystemPasswordChar = true;
			m_domain.Text = control.Domain;
			m_user.Text = control.UserName;
			try
			{
				m_domain.Items.AddRange(control.GetDomains(control.Clientele));
			}
			catch (Exception)
			{
				// without the domain list the domain is typed in
			}

			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(134, 96) };
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(215, 96) };
			Controls.Add(ok);
			Controls.Add(cancel);
			AcceptButton = ok;
			CancelButton = cancel;
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (DialogResult == DialogResult.OK)
			{
				m_control.Domain = m_domain.Text;
				m_control.UserName = m_user.Text;
				m_control.Password = m_password.Text;
			}
			base.OnFormClosing(e);
		}
	}
}
