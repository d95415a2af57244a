using System;
using System.IO;
using System.Windows.Forms;
using DrabeTix.Runtime.Design.Properties;

namespace DrabeTix.Runtime.Design
{
	/// <summary>
	/// The module wizard: asks for the name, manufacturer, description, role and language of a new
	/// project module and whether Visual Studio should open it, and keeps them in <see cref="Settings"/>,
	/// from which the module manager generates and builds the module's solution. Its roles are the
	/// template folders of the chosen language. Written from its caller (ModuleManagerPlugin) and
	/// the messages of the module resources.
	/// </summary>
	internal class CustomModuleWizard : Form
	{
		private WizardSettings settings;
		private readonly TextBox name = new TextBox();
		private readonly TextBox manufacturer = new TextBox();
		private readonly TextBox description = new TextBox();
		private readonly ComboBox role = new ComboBox();
		private readonly ComboBox language = new ComboBox();
		private readonly CheckBox startVisualStudio = new CheckBox();

		public CustomModuleWizard()
		{
			Text = Resources.MenuItemModuleWizard;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = MaximizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new System.Drawing.Size(420, 250);

			int top = 10;
			foreach (Control field in new Control[] { name, manufacturer, description, role, language })
			{
				string[] labels = { "Module name:", "Manufacturer:", "Description:", "Role:", "Language:" };
				Controls.Add(new Label { Text = labels[Controls.Count / 2], Left = 10, Top = top + 3, Width = 100 });
				field.SetBounds(115, top, 295, 21);
				Controls.Add(field);
				top += 30;
			}
			role.DropDownStyle = language.DropDownStyle = ComboBoxStyle.DropDownList;
			language.Items.AddRange(new object[] { "C#", "Visual Basic.NET" });
			language.SelectedIndexChanged += delegate { FillRoles(); };
			startVisualStudio.Text = Resources.StartVisualStudio;
			startVisualStudio.SetBounds(115, top, 295, 21);
			Button ok = new Button { Text = "OK", Left = 250, Top = 215, Width = 75 };
			Button cancel = new Button { Text = "Cancel", Left = 335, Top = 215, Width = 75, DialogResult = DialogResult.Cancel };
			ok.Click += OnOk;
			Controls.AddRange(new Control[] { startVisualStudio, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;
		}

		/// <summary>The module's settings: shown when set, filled from the fields on OK.</summary>
		public WizardSettings Settings
		{
			get { return settings; }
			set
			{
				settings = value;
				name.Text = value.ModuleName;
				manufacturer.Text = value.Manufacturer;
				description.Text = value.Description;
				language.SelectedItem = value.LanguageString;
				role.SelectedItem = value.Role;
				startVisualStudio.Checked = value.StartVisualStudio;
			}
		}

		/// <summary>The roles: the template folders of the language (&lt;home&gt;\ModuleWizard\Templates\&lt;language&gt;\&lt;role&gt;).</summary>
		private void FillRoles()
		{
			settings.LanguageFromString((string)language.SelectedItem);
			string templates = Path.GetDirectoryName(settings.SourceSolutionPath);
			role.Items.Clear();
			if (Directory.Exists(templates))
				foreach (string folder in Directory.GetDirectories(templates))
					role.Items.Add(Path.GetFileName(folder));
			role.SelectedItem = settings.Role;
		}

		private void OnOk(object sender, EventArgs e)
		{
			string message = null;
			if (name.Text.Trim().Length == 0)
				message = Resources.PleaseEnterANameForTheModule;
			else if (manufacturer.Text.Trim().Length == 0)
				message = Resources.Msg_PleaseEnterAManufacturer;
			else if (description.Text.Contains("\""))
				message = Resources.PleaseDoNOTUseQuotesInDescription;
			else if (role.SelectedItem == null)
				message = Resources.Msg_PleaseSelectARoleFromTheList;
			else if (Components.CheckExists(name.Text))
				message = Resources.PleaseEnterADifferentNameForTheModule;
			if (message != null)
			{
				MessageBox.Show(this, message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			settings.ModuleName = name.Text;
			settings.Manufacturer = manufacturer.Text;
			settings.Description = description.Text;
			settings.Role = (string)role.SelectedItem;
			settings.StartVisualStudio = startVisualStudio.Checked;
			DialogResult = DialogResult.OK;
		}
	}
}
