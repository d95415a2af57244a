using System;
using System.Security.Principal;
using System.Windows.Forms;
using Nordaza.Clients.ConfigManager;

namespace Nordaza.Scan.Security
{
	/// <summary>
	/// The rights of the user who runs the scan application.
	/// </summary>
	public class UserRights : IUserRights
	{
		/// <summary>
		/// Whether the user is an administrator of this machine; bPrompt asks for no elevation here.
		/// </summary>
		public bool IsUserAdministrator(bool bPrompt)
		{
			WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
			return principal.IsInRole(WindowsBuiltInRole.Administrator);
		}

		public bool IsUserAdministrator()
		{
			return IsUserAdministrator(false);
		}

		/// <summary>Whether the user is a member of the administrators group by its name.</summary>
		public bool IsUserAdminGroup()
		{
			return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole("Administrators");
		}

		private IConfigNode m_node;

		/// <summary>Reads the rights from the configuration node "UserRights" (one bool value per right).</summary>
		public void Initialize(IConfigNode node)
		{
			m_node = node;
		}

		/// <summary>
		/// Whether the user may use the right: administrators always, others when the configuration
		/// grants it (a right not configured is granted); bPrompt asks for no elevation here.
		/// </summary>
		public bool IsPermitted(UserRight right, bool bPrompt)
		{
			if (IsUserAdministrator(bPrompt) || IsUserAdminGroup() || m_node == null)
				return true;
			try
			{
				return m_node.GetBool(right.ToString());
			}
			catch (MissingValueException)
			{
				return true;
			}
		}

		/// <summary>Shows the rights and lets an administrator grant or withdraw each one.</summary>
		public void ShowConfiguration(IntPtr parent)
		{
			if (m_node == null)
				return;
			using (Form form = new Form())
			{
				CheckedListBox list = new CheckedListBox();
				list.Dock = DockStyle.Fill;
				list.CheckOnClick = true;
				foreach (UserRight right in Enum.GetValues(typeof(UserRight)))
					list.Items.Add(right, IsPermitted(right, false));
				Button ok = new Button();
				ok.Text = "OK";
				ok.Dock = DockStyle.Bottom;
				ok.DialogResult = DialogResult.OK;
				form.Text = "Permissions";
				form.Controls.Add(list);
				form.Controls.Add(ok);
				form.AcceptButton = ok;
				if (form.ShowDialog() == DialogResult.OK)
				{
					for (int i = 0; i < list.Items.Count; i++)
						m_node.SetBool(list.Items[i].ToString(), list.GetItemChecked(i));
				}
			}
		}
	}

	/// <summary>The configurable rights of the scan application's users.</summary>
	public enum UserRight
	{
		EnterpriseScanConfigProfiles,
		EnterpriseScanConfigInputSubProfiles,
		EnterpriseScanConfigProcessingSubProfiles,
		EnterpriseScanConfigExportSubProfiles,
		EnterpriseScanConfigConfigurationSettings
	}
}
