using System;
using System.Collections;
using System.Windows.Forms;
using DrabeTix.Runtime.Sitemap;

namespace DrabeTix.Runtime.Design.SitemapEditorGo
{
    /// <summary>
    /// Asks how a module dropped into a pipeline enters the sitemap: registered as a new component
    /// under a name no component has, or as one of the components of the same class already there.
    /// </summary>
    internal class RegisterComponentDialog : Form
    {
        private readonly RadioButton newButton = new RadioButton();
        private readonly RadioButton existingButton = new RadioButton();
        private readonly TextBox nameBox = new TextBox();
        private readonly ComboBox existingBox = new ComboBox();
        private readonly Label infoLabel = new Label();
        private readonly Button okButton = new Button();
        private readonly Button cancelButton = new Button();

        public RegisterComponentDialog()
        {
            Text = "Add component";
            ClientSize = new System.Drawing.Size(360, 170);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            infoLabel.SetBounds(10, 10, 340, 30);
            newButton.Text = "New component:";
            newButton.SetBounds(10, 45, 130, 20);
            nameBox.SetBounds(145, 45, 205, 20);
            existingButton.Text = "Existing component:";
            existingButton.SetBounds(10, 80, 130, 20);
            existingBox.DropDownStyle = ComboBoxStyle.DropDownList;
            existingBox.SetBounds(145, 80, 205, 20);
            okButton.Text = "OK";
            okButton.SetBounds(190, 130, 75, 25);
            okButton.Click += okButton_Click;
            cancelButton.Text = "Cancel";
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.SetBounds(275, 130, 75, 25);
            Controls.AddRange(new Control[] { infoLabel, newButton, nameBox, existingButton, existingBox, okButton, cancelButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        public string ComponentName
        {
            get { return nameBox.Text.Trim(); }
            set { nameBox.Text = value; }
        }

        public string Description { get; set; }
        public string Manufacturer { get; set; }
        public ISitemap Sitemap { get; set; }

        public bool RegisterComponentsByDefault
        {
            get { return newButton.Checked; }
            set { newButton.Checked = value; existingButton.Checked = !value; }
        }

        /// <summary>The components of the dropped class that the sitemap holds.</summary>
        public ArrayList Components
        {
            set
            {
                existingBox.Items.Clear();
                foreach (IComponentDescriptor component in value)
                    existingBox.Items.Add(new ComponentItem(component));
                existingButton.Enabled = existingBox.Items.Count > 0;
                if (existingBox.Items.Count > 0)
                    existingBox.SelectedIndex = 0;
                else
                    RegisterComponentsByDefault = true;
            }
        }

        public bool UseExistingComponent
        {
            get { return existingButton.Checked; }
        }

        public IComponentDescriptor Descriptor
        {
            get { return existingBox.SelectedItem == null ? null : ((ComponentItem)existingBox.SelectedItem).Component; }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            infoLabel.Text = string.IsNullOrEmpty(Manufacturer) ? Description : Description + " (" + Manufacturer + ")";
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            if (!UseExistingComponent)
            {
                if (ComponentName.Length == 0)
                {
                    MessageBox.Show(this, "Please enter a name for the component.", Text);
                    return;
                }
                if (Sitemap != null && Sitemap.getComponentDescriptor(ComponentName) != null)
                {
                    MessageBox.Show(this, string.Format("A component named '{0}' exists already.", ComponentName), Text);
                    return;
                }
            }
            DialogResult = DialogResult.OK;
        }

        private class ComponentItem
        {
            public readonly IComponentDescriptor Component;

            public ComponentItem(IComponentDescriptor component)
            {
                Component = component;
            }

            public override string ToString()
            {
                return Component.Name;
            }
        }
    }

    /// <summary>Asks for the name of a new pipeline and of the component that opens it (its matcher).</summary>
    internal class NewPipelineDialog : Form
    {
        private readonly TextBox pipelineBox = new TextBox();
        private readonly TextBox matcherBox = new TextBox();
        private readonly Button okButton = new Button();
        private readonly Button cancelButton = new Button();
        private ITransferComponent transferComponent;

        public NewPipelineDialog()
        {
            Text = "New pipeline";
            ClientSize = new System.Drawing.Size(360, 110);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            AddLabeled("Pipeline:", pipelineBox, 10);
            AddLabeled("Matcher:", matcherBox, 40);
            okButton.Text = "OK";
            okButton.SetBounds(190, 75, 75, 25);
            okButton.Click += okButton_Click;
            cancelButton.Text = "Cancel";
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.SetBounds(275, 75, 75, 25);
            Controls.AddRange(new Control[] { okButton, cancelButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        private void AddLabeled(string text, TextBox box, int top)
        {
            Label label = new Label();
            label.Text = text;
            label.SetBounds(10, top + 3, 70, 20);
            box.SetBounds(85, top, 265, 20);
            Controls.Add(label);
            Controls.Add(box);
        }

        public ITransferComponent TransferComponent
        {
            get { return transferComponent; }
            set
            {
                transferComponent = value;
                if (value != null && matcherBox.Text.Length == 0)
                    matcherBox.Text = value.Name;
            }
        }

        public ISitemap Sitemap { get; set; }
        public IPipelineDescriptor PipelineDescriptor { get; set; }

        public string PipelineName
        {
            get { return pipelineBox.Text.Trim(); }
            set { pipelineBox.Text = value; }
        }

        public string MatcherName
        {
            get { return matcherBox.Text.Trim(); }
            set { matcherBox.Text = value; }
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            if (PipelineName.Length == 0 || MatcherName.Length == 0)
            {
                MessageBox.Show(this, "Please enter the names of the pipeline and its matcher.", Text);
                return;
            }
            if (Sitemap != null && Sitemap.getPipelineDescriptor(PipelineName) != null)
            {
                MessageBox.Show(this, string.Format("A pipeline named '{0}' exists already.", PipelineName), Text);
                return;
            }
            DialogResult = DialogResult.OK;
        }
    }
}
