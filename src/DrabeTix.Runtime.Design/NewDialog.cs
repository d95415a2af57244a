using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using DrabeTix.Ide;

namespace DrabeTix.Runtime.Design
{
    /// <summary>
    /// Asks for a new project's template, name and folder. <see cref="Location"/> is the project's
    /// own folder: the chosen folder with the project name below it.
    /// </summary>
    public class NewDialog : Form
    {
        private readonly ListBox templateList = new ListBox();
        private readonly TextBox nameBox = new TextBox();
        private readonly TextBox locationBox = new TextBox();
        private readonly Label readOnlyLabel = new Label();
        private readonly Button okButton = new Button();
        private readonly Button cancelButton = new Button();

        public NewDialog()
        {
            Text = "New Sitemap";
            ClientSize = new System.Drawing.Size(420, 300);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;

            templateList.SetBounds(10, 10, 400, 150);
            templateList.SelectedIndexChanged += delegate
            {
                if (SelectedTemplate != null && nameBox.Text.Length == 0)
                    nameBox.Text = SelectedTemplate.DefaultNewProjectName;
            };
            AddLabeled("Name:", nameBox, 170);
            AddLabeled("Location:", locationBox, 200);
            readOnlyLabel.SetBounds(10, 230, 400, 20);
            readOnlyLabel.Text = "The project will be read-only.";
            readOnlyLabel.Visible = false;

            okButton.Text = "OK";
            okButton.SetBounds(250, 262, 75, 25);
            okButton.Click += okButton_Click;
            cancelButton.Text = "Cancel";
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.SetBounds(335, 262, 75, 25);
            Controls.AddRange(new Control[] { templateList, readOnlyLabel, okButton, cancelButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        private void AddLabeled(string text, TextBox box, int top)
        {
            Label label = new Label();
            label.Text = text;
            label.SetBounds(10, top + 3, 70, 20);
            box.SetBounds(85, top, 325, 20);
            Controls.Add(label);
            Controls.Add(box);
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            if (SelectedTemplate == null || nameBox.Text.Trim().Length == 0 || locationBox.Text.Trim().Length == 0)
            {
                MessageBox.Show(this, "Please choose a template, a name and a location.", Text);
                return;
            }
            DialogResult = DialogResult.OK;
        }

        public bool ReadOnly
        {
            get { return readOnlyLabel.Visible; }
            set { readOnlyLabel.Visible = value; }
        }

        public List<ITemplate> Templates
        {
            set
            {
                templateList.Items.Clear();
                foreach (ITemplate template in value)
                    templateList.Items.Add(template);
                if (templateList.Items.Count > 0)
                    templateList.SelectedIndex = 0;
            }
        }

        public ITemplate SelectedTemplate
        {
            get { return templateList.SelectedItem as ITemplate; }
        }

        public void SelectProjectTemplateByName(string name)
        {
            foreach (ITemplate template in templateList.Items)
            {
                if (template.Name == name)
                    templateList.SelectedItem = template;
            }
        }

        public string ProjectName
        {
            get { return nameBox.Text.Trim(); }
            set { nameBox.Text = value; }
        }

        public string Location
        {
            get { return Path.Combine(locationBox.Text.Trim(), ProjectName); }
            set { locationBox.Text = value; }
        }

        public bool LocationEnabled
        {
            get { return locationBox.Enabled; }
            set { locationBox.Enabled = value; }
        }
    }
}
