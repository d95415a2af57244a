using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Nordaza.Clients.ConfigManager;

namespace Nordaza.Scan.App.Scripting
{
	/// <summary>
	/// Edits a script kept in a configuration node: the script text under its value name and the
	/// assembly references under References0, References1, ... (as the script hosts read them).
	/// Check compiles the script with the global items the host adds; OK stores both.
	/// </summary>
	public class ConfigureScriptDlg : Form
	{
		private readonly IConfigNode m_config;
		private readonly string m_valueName;
		private readonly Hashtable m_globalItems = new Hashtable();
		private readonly TextBox m_script = new TextBox();
		private readonly TextBox m_references = new TextBox();
		private readonly Label m_globals = new Label();

		public ConfigureScriptDlg(IConfigNode config, string valueName)
		{
			m_config = config;
			m_valueName = valueName;
			RootNamespace = string.Empty;
			Text = "Configure Script";
			ClientSize = new Size(560, 420);
			StartPosition = FormStartPosition.CenterParent;

			m_script.Multiline = true;
			m_script.AcceptsReturn = true;
			m_script.AcceptsTab = true;
			m_script.ScrollBars = ScrollBars.Both;
			m_script.WordWrap = false;
			m_script.MaxLength = (int)ScriptSize.MaxLength;
			m_script.Font = new Font(FontFamily.GenericMonospace, 9);
			m_script.Dock = DockStyle.Fill;
			m_references.Multiline = true;
			m_references.ScrollBars = ScrollBars.Vertical;
			m_references.Dock = DockStyle.Bottom;
			m_references.Height = 60;
			m_globals.Dock = DockStyle.Top;

			try
			{
				m_script.Text = config.GetString(valueName);
			}
			catch (MissingValueException) { }
			ArrayList references = new ArrayList();
			string[] names = config.GetValueNames();
			for (int i = 0; Array.IndexOf(names, "References" + i) >= 0; i++)
				references.Add(config.GetString("References" + i));
			m_references.Lines = (string[])references.ToArray(typeof(string));

			FlowLayoutPanel buttons = new FlowLayoutPanel();
			buttons.Dock = DockStyle.Bottom;
			buttons.FlowDirection = FlowDirection.RightToLeft;
			buttons.Height = 32;
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
			Button check = new Button { Text = "Check" };
			check.Click += delegate { CheckScript(); };
			buttons.Controls.AddRange(new Control[] { cancel, ok, check });
			CancelButton = cancel;

			Controls.Add(m_script);
			Controls.Add(m_globals);
			Controls.Add(new Label { Text = "References (one a line):", Dock = DockStyle.Bottom, Height = 18 });
			Controls.Add(m_references);
			Controls.Add(buttons);
			Controls.SetChildIndex(m_script, 0);
			FormClosing += delegate(object sender, FormClosingEventArgs e)
			{
				if (DialogResult == DialogResult.OK)
					Save();
			};
		}

		/// <summary>The namespace the script is compiled under.</summary>
		public string RootNamespace { get; set; }

		/// <summary>An object the script sees under name, for the check.</summary>
		public void AddGlobalItem(string name, object item)
		{
			m_globalItems[name] = item;
			m_globals.Text = "Objects: " + string.Join(", ", new ArrayList(m_globalItems.Keys).ToArray(typeof(string)) as string[]);
		}

		private ArrayList References
		{
			get
			{
				ArrayList references = new ArrayList();
				foreach (string line in m_references.Lines)
					if (line.Trim().Length > 0)
						references.Add(line.Trim());
				return references;
			}
		}

		/// <summary>Compiles the script with the global items; shows the errors or that there are none.</summary>
		private void CheckScript()
		{
			using (IScripting scripting = ScriptingProvider.GetScripting(References, RootNamespace, ScriptType.Processing))
			{
				foreach (DictionaryEntry item in m_globalItems)
					scripting.AddGlobalItem(item.Value, (string)item.Key);
				bool compiled;
				try
				{
					compiled = scripting.Compile(m_script.Text);
				}
				catch (Exception e)
				{
					MessageBox.Show(this, e.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				if (compiled)
					MessageBox.Show(this, "The script compiles.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
				else
					scripting.ShowError(this, Text);
			}
		}

		/// <summary>Stores the script and its references.</summary>
		private void Save()
		{
			ArrayList references = References;
			for (int i = 0; i < references.Count; i++)
				m_config.SetString("References" + i, (string)references[i]);
			m_config.SetString(m_valueName, m_script.Text);
		}
	}

	/// <summary>The processing script's dialog: the script under "Script".</summary>
	public class ConfigureScriptingDlg : ConfigureScriptDlg
	{
		public ConfigureScriptingDlg(IConfigNode config)
			: base(config, "Script")
		{
		}
	}
}
