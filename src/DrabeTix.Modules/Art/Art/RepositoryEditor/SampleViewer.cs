/*
 * Shows one repository sample at a time from a list of sample ids, with navigation and buttons to
 * view or change each sample's state. ShowSamples must run first: it subscribes to the list's
 * events and binds a new BindingSource to the navigator, which ShowCurrent and SetState read.
 * Every list change, cursor move or refresh goes through ShowCurrent, which loads the current id
 * into a fresh DataPool through a new engine connection and switches between the data viewer and
 * the "no samples" text box. A state button writes the new state through the engine and raises
 * ListChanged, so the view and the button checks are reloaded from what was stored.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DrabeTix.ApplicationEnvironment;
using DrabeTix.Art.Engine;
using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Norm;
using DrabeTix.Data.Xml.Schema;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime.Design;

namespace DrabeTix.Modules.Art.Art.RepositoryEditor
{
    public partial class SampleViewer : UserControl
    {
        private global::DrabeTix.Art.Repository.Settings settings;
        /// <summary>
        /// The list currently bound to the navigator; its handlers are detached when a new list
        /// replaces it and in Dispose.
        /// </summary>
        private NotifyDeleteBindingList<int> samplesToShow;
        /// <summary>
        /// Created here but not placed on the control; ShowCurrent adds it only while a sample is
        /// selected, in place of textBoxNoSamples.
        /// </summary>
        private readonly XmlDataViewer xmlDataViewer = new XmlDataViewer();
        /// <summary>
        /// Optional map from field name to display name, applied to every loaded sample; null means
        /// no renaming.
        /// </summary>
        private Dictionary<string, string> fieldNameDictionary;

        public SampleViewer()
        {
            this.InitializeComponent();
            // Fill docking lets the viewer take the whole client area when ShowCurrent swaps it
            // in.
            this.xmlDataViewer.Dock = DockStyle.Fill;
        }

        private void samplesToShow_UpdateCurrent(object sender, EventArgs e)
        {
            this.ShowCurrent();
        }

        private void samplesToShow_ListChanged(object sender, ListChangedEventArgs e)
        {
            this.ShowCurrent();
        }

        private void BindingSource_CurrentChanged(object sender, EventArgs e)
        {
            this.ShowCurrent();
        }

        private void toolStripButtonRefresh_Click(object sender, EventArgs e)
        {
            this.ShowCurrent();
        }

        private void toolStripButtonConfirmed_Click(object sender, EventArgs e)
        {
            // The buttons are not CheckOnClick, so Checked changes only through
            // UpdateStateButtons; a checked button means the sample already has this state, and
            // the click is ignored.
            if (this.toolStripButtonConfirmed.Checked)
            {
                return;
            }
            this.SetState("active");
        }

        private void toolStripButtonUnconfirmed_Click(object sender, EventArgs e)
        {
            if (this.toolStripButtonUnconfirmed.Checked)
            {
                return;
            }
            this.SetState("unconfirmed");
        }

        private void toolStripButtonExcluded_Click(object sender, EventArgs e)
        {
            if (this.toolStripButtonExcluded.Checked)
            {
                return;
            }
            this.SetState("excluded");
        }

        internal void ShowSamples(NotifyDeleteBindingList<int> samplesToShow, global::DrabeTix.Art.Repository.Settings settings,
            Dictionary<string, string> fieldNameDictionary)
        {
            this.settings = settings;
            this.fieldNameDictionary = fieldNameDictionary;
            // Detaching from the previous list stops it from driving this view after the swap.
            if (this.samplesToShow != null)
            {
                this.samplesToShow.ListChanged -= this.samplesToShow_ListChanged;
                this.samplesToShow.UpdateCurrent -= this.samplesToShow_UpdateCurrent;
            }
            this.samplesToShow = samplesToShow;
            this.samplesToShow.ListChanged += this.samplesToShow_ListChanged;
            this.samplesToShow.UpdateCurrent += this.samplesToShow_UpdateCurrent;
            // A new BindingSource per call, so the CurrentChanged handler below is attached once
            // to each source.
            this.bindingNavigator1.BindingSource = new BindingSource();
            this.bindingNavigator1.BindingSource.DataSource = samplesToShow;
            this.bindingNavigator1.BindingSource.CurrentChanged += this.BindingSource_CurrentChanged;
            this.ShowCurrent();
        }

        private void ShowCurrent()
        {
            try
            {
                // An empty list gives Position 0 and Count 0, so this branch also covers "no
                // samples".
                if (this.bindingNavigator1.BindingSource.Position >= this.bindingNavigator1.BindingSource.Count ||
                    this.bindingNavigator1.BindingSource.Current == null)
                {
                    this.toolStripId.Text = " - ";
                    // Clearing the viewer's data and image keeps the previous sample from showing
                    // when the viewer is swapped back in later.
                    this.xmlDataViewer.Initialize(new DataPool());
                    this.xmlDataViewer.Image.SetImage("");
                    // The check makes the swap run only once, when moving from a shown sample to
                    // none.
                    if (this.Controls.Contains(this.xmlDataViewer))
                    {
                        this.Controls.Remove(this.xmlDataViewer);
                        this.Controls.Add(this.textBoxNoSamples);
                    }
                    this.UpdateStateButtons("");
                    return;
                }
                if (!this.Controls.Contains(this.xmlDataViewer))
                {
                    this.Controls.Remove(this.textBoxNoSamples);
                    this.Controls.Add(this.xmlDataViewer);
                }

                var doc = (int) this.bindingNavigator1.BindingSource.Current;
                this.toolStripId.Text = doc.ToString();
                // This also sets the state buttons, as a side effect of loading.
                DataPool resourcesDataPool = this.CreateResourcesDataPool(doc);
                this.xmlDataViewer.Initialize(resourcesDataPool);
            }
            catch (Exception err)
            {
                MessageBox.Show("Problem while opening sample: " + err.Message, "DrabeTix Professional",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private DataPool CreateResourcesDataPool(int documentId)
        {
            // A new engine and connection are built for each load, using the settings passed to
            // ShowSamples.
            var dokEngine = Engine.CreateEngine();
            dokEngine.SetSettings(this.settings.ComputerName, this.settings.InstanceName, this.settings.DatabaseName,
                this.settings.RepositoryName, this.settings.LoginUser, this.settings.LoginPassword);
            byte[] documentAsXml;
            Document document = dokEngine.GetTrainingInterface().GetDocument(documentId, out documentAsXml);
            DataPool dataPool = new DataPool();
            // The document is imported into the new pool before being added to its root, so it
            // belongs to that pool.
            Document doc = (Document) dataPool.ImportNode(document);
            dataPool.RootNode.Documents.Add(doc);

            // n walks doc.Sources while i counts images, so the i-th image is embedded into the
            // i-th ImageSource and non-image sources are skipped.
            int n = 0;
            for (int i = 0; i < dokEngine.GetTrainingInterface().GetImageCount(documentId); i++)
            {
                byte[] imageAsBlob;
                Guid imageId;
                string format;
                string type;
                dokEngine.GetTrainingInterface().GetImage(documentId, i, out imageAsBlob, out imageId, out format,
                    out type);
                // Builds names such as "42_T_003.png" for document 42, type "T", image 3, format
                // "png"; the three-digit index keeps names in order.
                var name = $"{documentId}_{type}_{i:000}.{format}";
                while (!(doc.Sources[n] is ImageSource))
                {
                    n++;
                }
                doc.Sources[n].MakeEmbedded(name, imageAsBlob);
                n++;
            }

            if (this.fieldNameDictionary != null)
            {
                foreach (var pair in this.fieldNameDictionary)
                {
                    // Each key is used as an XPath element name, so every element with that name
                    // anywhere in the pool is renamed to the value.
                    DataNodeCollection nodesToRename = dataPool.SelectNodes("//" + pair.Key);
                    for (int i = 0; i < nodesToRename.Count; i++)
                    {
                        IDataNode node = nodesToRename[i];
                        node.Rename(pair.Value);
                    }
                }
            }

            // Root and every field of the first document get confidence 100, since the stored
            // sample data are shown as-is.
            dataPool.RootNode.Confidence = 100;
            this.SetConfidenceTo100(dataPool.RootNode.Documents[0]);

            string state = ArtDataPoolHelper.GetState(doc);
            this.UpdateStateButtons(state);

            return dataPool;
        }

        /// <summary>
        /// Recurses depth-first through all nested fields.
        /// </summary>
        private void SetConfidenceTo100(IField field)
        {
            field.Confidence = 100;
            foreach (IField subField in field.Fields)
            {
                this.SetConfidenceTo100(subField);
            }
        }

        private bool SetState(string state)
        {
            // Without a current sample nothing is written and false is returned.
            if (this.bindingNavigator1.BindingSource.Position >= this.bindingNavigator1.BindingSource.Count ||
                this.bindingNavigator1.BindingSource.Current == null)
            {
                return false;
            }

            int doc = (int) this.bindingNavigator1.BindingSource.Current;
            var dokEngine = Engine.CreateEngine();
            dokEngine.SetSettings(this.settings.ComputerName, this.settings.InstanceName, this.settings.DatabaseName,
                this.settings.RepositoryName, this.settings.LoginUser, this.settings.LoginPassword);
            dokEngine.GetTrainingInterface().UpdateState(new[] {doc}, state);

            // Raising ListChanged reruns ShowCurrent, which rereads the sample and checks the
            // button for the state just stored.
            this.samplesToShow.RaiseListChanged();
            return true;
        }

        private void UpdateStateButtons(string state)
        {
            // At most one button is checked; an empty state clears all three and any other value
            // throws.
            switch (state)
            {
                case "active":
                    this.toolStripButtonConfirmed.Checked = true;
                    this.toolStripButtonUnconfirmed.Checked = false;
                    this.toolStripButtonExcluded.Checked = false;
                    break;

                case "unconfirmed":
                    this.toolStripButtonConfirmed.Checked = false;
                    this.toolStripButtonUnconfirmed.Checked = true;
                    this.toolStripButtonExcluded.Checked = false;
                    break;

                case "excluded":
                    this.toolStripButtonConfirmed.Checked = false;
                    this.toolStripButtonUnconfirmed.Checked = false;
                    this.toolStripButtonExcluded.Checked = true;
                    break;

                case "":
                    this.toolStripButtonConfirmed.Checked = false;
                    this.toolStripButtonUnconfirmed.Checked = false;
                    this.toolStripButtonExcluded.Checked = false;
                    break;

                default:
                    throw new ArgumentOutOfRangeException("state", state, "invalid state");
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Unsubscribing here releases the list's references to this control even when it
            // outlives the control.
            if (this.samplesToShow != null)
            {
                this.samplesToShow.ListChanged -= this.samplesToShow_ListChanged;
                this.samplesToShow.UpdateCurrent -= this.samplesToShow_UpdateCurrent;
                this.samplesToShow = null;
            }

            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
