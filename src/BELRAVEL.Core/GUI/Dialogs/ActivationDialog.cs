/*
 * Runs the activation dialog. It shows the installed license key and the site code as read-only
 * text, takes an activation key typed or pasted by the user, and checks and installs that key
 * through Activator. The constructor records whether the product was already activated; that flag
 * picks the status picture and, later, the success message. Each change to the key text flattens
 * it to one trimmed line and enables Activate only while the text is non-empty. The site code can
 * be copied to the clipboard or sent as a query parameter to an activation web page.
 */
#region Using directives

using System;
using System.Diagnostics;
using System.Windows.Forms;
using BELRAVEL.Data.Crypt;
using BELRAVEL.GUI.Controls;
using BELRAVEL.Security;
using Lannevia.Version;
using System.Web;
using Activator = BELRAVEL.Security.Activator;

#endregion

namespace BELRAVEL.GUI.Dialogs
{
	public partial class ActivationDialog : Form
	{
		private readonly bool wasActivated;
		private readonly BELRAVEL.GUI.Controls.HelpProvider helpProvider;

		public ActivationDialog()
		{
			InitializeComponent();
			LicenseNumber = Activator.GetInstalledLicenseKey();
			SiteCode = Activator.GetSiteCode();

			pictureBoxActivated.Visible = false;
			pictureBoxNotActivated.Visible = false;
			// Captured before any install, so buttonActivate_Click can still tell a first
			// activation from a repeat one after the new key is in place.
			wasActivated = Activator.IsActivated();
			if (wasActivated)
				pictureBoxActivated.Visible = true;
			else
				pictureBoxNotActivated.Visible = true;

			Text = string.Format("{0} {1}", Product.Name, ResourceString.Load(this, "Activation.Activation"));

			// Sets the initial enabled state of Activate from whatever text the key box holds
			// after InitializeComponent.
			CheckConditions();
			helpProvider = new BELRAVEL.GUI.Controls.HelpProvider();
			helpProvider.SetShowHelp(this, true);
		}

		public string LicenseNumber
		{
			get { return textBoxLicenseNumber.Text; }
			set { textBoxLicenseNumber.Text = value; }
		}

		public string SiteCode
		{
			get { return textBoxSiteCode.Text; }
			set { textBoxSiteCode.Text = value; }
		}

		public string ActivationKey
		{
			get { return textBoxActivationKey.Text; }
			set { textBoxActivationKey.Text = value; }
		}

		/// <summary>
		/// URL-encodes the site code, the organisation and the user name, sending a null
		/// organisation or user name as empty. Fills them into a query appended to
		/// Product.ActivationLink, or to a fixed portal address when that link is empty. Any
		/// failure to start the URL is swallowed.
		/// </summary>
		public static void ShowActivationWebPage(string siteCode)
		{
			siteCode = HttpUtility.UrlEncode(siteCode);
			string orga = Activator.Organisation;

			if (orga == null)
				orga = string.Empty;

			orga = HttpUtility.UrlEncode(orga);
			string userName = Activator.UserName;
			if (userName == null)
				userName = string.Empty;

			userName = HttpUtility.UrlEncode(userName);
			string query = "?sitecode={0}&companyname={1}&requestSurname={2}";
			// Example: site code A B with null organisation and user name gives
			// ...?sitecode=A+B&companyname=&requestSurname=.
			string url = string.Format((string.IsNullOrEmpty(Product.ActivationLink) ? "http://www.activation-portal.example/activation" : Product.ActivationLink) + query, siteCode, orga, userName);
			Process webpage = new Process();
			ProcessStartInfo sinfo = new ProcessStartInfo(url);
			webpage.StartInfo = sinfo;
			try
			{
				webpage.Start();
			}
			catch
			{ }
		}

		private void CheckConditions()
		{
			buttonActivate.Enabled = (ActivationKey != string.Empty);
		}

		/// <summary>
		/// Prefers the Text format and falls back to UnicodeText. If neither is present, an empty
		/// string is returned.
		/// </summary>
		private string GetClipboardText()
		{
			IDataObject data = Clipboard.GetDataObject();

			if (data == null)
				return string.Empty;

			string clipboardText = string.Empty;

			if (data.GetDataPresent(DataFormats.Text))
			{
				clipboardText = (string)data.GetData(DataFormats.Text);
			}
			else if (data.GetDataPresent(DataFormats.UnicodeText))
			{
				clipboardText = (string)data.GetData(DataFormats.UnicodeText);
			}

			return ToOneLine(clipboardText);
		}

		private string ToOneLine(string value)
		{
			// Example: a value of two spaces, AB12, CR LF, CD and a space becomes AB12CD.
			return value.Replace("\r\n", string.Empty).Replace("\n", string.Empty).Trim();
		}

		private void linkLabelFurtherInformations_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			ShowActivationWebPage(SiteCode);
		}

		private void buttonCopySiteCode_Click(object sender, EventArgs e)
		{
			Clipboard.SetDataObject(textBoxSiteCode.Text, true);
		}

		private void buttonPasteActivationKey_Click(object sender, EventArgs e)
		{
			string key = GetClipboardText();
			// An empty clipboard leaves the current key untouched.
			if (key != string.Empty)
				textBoxActivationKey.Text = key;
		}

		private void buttonActivate_Click(object sender, EventArgs e)
		{
			// On an invalid key an error is shown and the dialog stays open with its result
			// unchanged.
			if (!Activator.CheckActivationKey(ActivationKey, false))
			{
				MessageBox.Show(this, ResourceString.Load(this, "Activation.ActivationKeyIsNotValid"), Product.Name, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}

			// Set before installing, so that Close ends a modal ShowDialog with OK.
			DialogResult = DialogResult.OK;
			Activator.InstallActivationKey(ActivationKey);
			// Refreshes the license field from what Activator now reports as installed.
			LicenseNumber = Activator.GetInstalledLicenseKey();

			string message;
			if (wasActivated)
				message = string.Format(ResourceString.Load(this, "Activation.ActivatedAgain"), Product.Name);
			else
				message = string.Format(ResourceString.Load(this, "Activation.ActivatedFirstTime"), Product.Name);

			MessageBox.Show(this, message, Product.Name, MessageBoxButtons.OK, MessageBoxIcon.Information);
			Close();
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void textBoxActivationKey_TextChanged(object sender, EventArgs e)
		{
			// Assigning the flattened text can raise TextChanged again, which reruns
			// CheckConditions on the flattened value.
			CheckConditions();
			ActivationKey = ToOneLine(ActivationKey);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();

			base.Dispose(disposing);
		}
	}
}
