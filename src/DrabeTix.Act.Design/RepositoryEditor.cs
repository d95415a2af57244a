/*
 * Shows repository samples in a DataDisplay grid and runs its context-menu commands (open, delete,
 * change class, save images, activate and deactivate) against an ActEngine. The engine's
 * DataChanged and ParameterChanged events set DataModified, which puts an asterisk on the title
 * and blocks most commands until the grid is redisplayed. Call Init after construction to push the
 * engine's connection settings into the shared Model and show the first data. Each successful
 * change runs SetClassifierNeeded(true), then the engine operation, then FinishTraining, then
 * Display, which clears DataModified. Training and opening samples are handed to the host through
 * events.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Collections.Generic;


using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Act.Engine;
using DrabeTix.Act.Design.Training;
using DrabeTix.Art.Repository.Gui.Retrieval;

namespace DrabeTix.Act.Design
{
    /// <summary>
    /// Summary description for RepositoryEditor.
    /// </summary>
    public class RepositoryEditor : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Shared by all instances. Each caught failure is written here before the message box
        /// appears.
        /// </summary>
        static readonly ITrace trace = TraceManager.GetTracer(typeof(RepositoryEditor));

        #region Private class members

        private System.Windows.Forms.Panel RepositoryEditor_Fill_Panel;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Built in InitControls, not by the designer, and docked into panelListViewHolder.
        /// </summary>
        private DataDisplay dataDisplay1;
        /// <summary>
        /// Assigned to the grid. It holds the RetrievalSettings that SetRetrievalControlSettings
        /// and the ParameterChanged handler compare against the engine's parameters.
        /// </summary>
        private Model model;
        private System.Windows.Forms.ImageList imageListRepositoryEditor;
        private System.Windows.Forms.Panel panelRepositoryEditor;
        private System.Windows.Forms.Label labelRepoEditorTitle;
        private System.Windows.Forms.Panel panelToolbar;
        private System.Windows.Forms.ToolBar toolBarRepositoryEditor;
        private System.Windows.Forms.ToolBarButton toolBarButtonRefresh;

        private System.Windows.Forms.ToolBarButton toolBarButtonTraining;
        private System.Windows.Forms.Panel panelListViewHolder;
        private ActEngine engine;
        private System.Windows.Forms.ToolBarButton toolBarButtonClassFilter;
        /// <summary>
        /// True when the engine has reported changes since the last Display. Set it through
        /// DataModified so the title follows.
        /// </summary>
        private bool dataModified = false;

        #endregion


        #region Constructor, member functions etc.

        /// <summary>
        /// InitializeComponent must run before InitControls, because InitControls adds the grid to
        /// panelListViewHolder, which the designer code creates.
        /// </summary>
        public RepositoryEditor(ActEngine engine)
        {
            InitializeComponent();

            InitControls();

            this.engine = engine;
            // From here on, the engine's events hold a reference to this control.
            engine.DataChanged += new EventHandler<DataChangedEventArgs>(RepositoryEditor_DataChanged);
            engine.ParameterChanged += new EventHandler<ParameterEventArgs>(RepositoryEditor_ParameterChanged);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RepositoryEditor));
            this.RepositoryEditor_Fill_Panel = new System.Windows.Forms.Panel();
            this.panelRepositoryEditor = new System.Windows.Forms.Panel();
            this.panelListViewHolder = new System.Windows.Forms.Panel();
            this.panelToolbar = new System.Windows.Forms.Panel();
            this.toolBarRepositoryEditor = new System.Windows.Forms.ToolBar();
            this.toolBarButtonRefresh = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonTraining = new System.Windows.Forms.ToolBarButton();
            this.imageListRepositoryEditor = new System.Windows.Forms.ImageList(this.components);
            this.labelRepoEditorTitle = new System.Windows.Forms.Label();
            this.toolBarButtonClassFilter = new System.Windows.Forms.ToolBarButton();
            this.RepositoryEditor_Fill_Panel.SuspendLayout();
            this.panelRepositoryEditor.SuspendLayout();
            this.panelToolbar.SuspendLayout();
            this.SuspendLayout();
            // 
            // RepositoryEditor_Fill_Panel
            // 
            this.RepositoryEditor_Fill_Panel.Controls.Add(this.panelRepositoryEditor);
            this.RepositoryEditor_Fill_Panel.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.RepositoryEditor_Fill_Panel, "RepositoryEditor_Fill_Panel");
            this.RepositoryEditor_Fill_Panel.Name = "RepositoryEditor_Fill_Panel";
            // 
            // panelRepositoryEditor
            // 
            this.panelRepositoryEditor.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelRepositoryEditor.Controls.Add(this.panelListViewHolder);
            this.panelRepositoryEditor.Controls.Add(this.panelToolbar);
            this.panelRepositoryEditor.Controls.Add(this.labelRepoEditorTitle);
            resources.ApplyResources(this.panelRepositoryEditor, "panelRepositoryEditor");
            this.panelRepositoryEditor.Name = "panelRepositoryEditor";
            // 
            // panelListViewHolder
            // 
            resources.ApplyResources(this.panelListViewHolder, "panelListViewHolder");
            this.panelListViewHolder.Name = "panelListViewHolder";
            // 
            // panelToolbar
            // 
            resources.ApplyResources(this.panelToolbar, "panelToolbar");
            this.panelToolbar.BackColor = System.Drawing.SystemColors.Control;
            this.panelToolbar.Controls.Add(this.toolBarRepositoryEditor);
            this.panelToolbar.Name = "panelToolbar";
            // 
            // toolBarRepositoryEditor
            // 
            resources.ApplyResources(this.toolBarRepositoryEditor, "toolBarRepositoryEditor");
            this.toolBarRepositoryEditor.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
                                                                                                        this.toolBarButtonRefresh,
                                                                                                        this.toolBarButtonClassFilter,
                                                                                                        this.toolBarButtonTraining});
            this.toolBarRepositoryEditor.Divider = false;
            this.toolBarRepositoryEditor.ImageList = this.imageListRepositoryEditor;
            this.toolBarRepositoryEditor.Name = "toolBarRepositoryEditor";
            this.toolBarRepositoryEditor.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
            // 
            // toolBarButtonRefresh
            // 
            resources.ApplyResources(this.toolBarButtonRefresh, "toolBarButtonRefresh");
            this.toolBarButtonRefresh.Name = "toolBarButtonRefresh";
            // 
            // toolBarButtonTraining
            // 
            resources.ApplyResources(this.toolBarButtonTraining, "toolBarButtonTraining");
            this.toolBarButtonTraining.Name = "toolBarButtonTraining";
            // 
            // imageListRepositoryEditor
            // 
            this.imageListRepositoryEditor.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListRepositoryEditor.ImageStream")));
            this.imageListRepositoryEditor.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListRepositoryEditor.Images.SetKeyName(0, "");
            this.imageListRepositoryEditor.Images.SetKeyName(1, "");
            this.imageListRepositoryEditor.Images.SetKeyName(2, "");
            this.imageListRepositoryEditor.Images.SetKeyName(3, "funnel_up.png");
            // 
            // labelRepoEditorTitle
            // 
            this.labelRepoEditorTitle.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.labelRepoEditorTitle, "labelRepoEditorTitle");
            this.labelRepoEditorTitle.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelRepoEditorTitle.ForeColor = System.Drawing.SystemColors.Window;
            this.labelRepoEditorTitle.Name = "labelRepoEditorTitle";
            // 
            // toolBarButtonClassFilter
            // 
            resources.ApplyResources(this.toolBarButtonClassFilter, "toolBarButtonClassFilter");
            this.toolBarButtonClassFilter.Name = "toolBarButtonClassFilter";
            // 
            // RepositoryEditor
            // 
            this.Controls.Add(this.RepositoryEditor_Fill_Panel);
            this.Name = "RepositoryEditor";
            resources.ApplyResources(this, "$this");
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.RepositoryEditor_HelpRequested);
            this.RepositoryEditor_Fill_Panel.ResumeLayout(false);
            this.panelRepositoryEditor.ResumeLayout(false);
            this.panelToolbar.ResumeLayout(false);
            this.panelToolbar.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        #region Events
        public event EventHandler StartTraining;
        /// <summary>
        /// With no subscriber, nothing happens.
        /// </summary>
        protected virtual void OnStartTraining()
        {
            if (StartTraining != null)
            {
                StartTraining(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raised for the Open command, with one ActSampleResource for each selected sample ID.
        /// </summary>
        public event EventHandler<Design.StartTraining.ResourcesEventArgs> OpenSamples;

        #endregion
        /// <summary>
        /// Each value is passed to AddItemMenu as a hint and comes back as e.Hint, where the
        /// handler casts it to choose the command.
        /// </summary>
        enum ItemCommand
        {
            Open,
            Delete,
            ChangeClass,
            SaveImages,
            Activate,
            Deactivate
        }

        private void InitControls()
        {
            dataDisplay1 = new DataDisplay();
            model = new Model();
            dataDisplay1.Model = model;

            dataDisplay1.AddItemMenu("Edit Samples...", ItemCommand.Open);
            dataDisplay1.AddItemMenu("Delete", ItemCommand.Delete, Shortcut.Del);
            dataDisplay1.AddItemMenu("Change Class...", ItemCommand.ChangeClass);
            dataDisplay1.AddItemMenu("Save Images...", ItemCommand.SaveImages);
            // The Activate and Deactivate items are added only when the "InactiveDocuments"
            // diagnose setting is present. The same check in SetRetrievalControlSettings hides the
            // document-state filter otherwise.
            if (Configuration.DiagnoseSetting("InactiveDocuments") != null)
            {
                dataDisplay1.AddItemMenu("Activate", ItemCommand.Activate);
                dataDisplay1.AddItemMenu("Deactivate", ItemCommand.Deactivate);

            }

            dataDisplay1.ItemMenuSelected += new EventHandler<DataDisplayEventArgs>(dataDisplay_ItemMenuSelected);


            panelListViewHolder.Controls.Add(dataDisplay1);
            dataDisplay1.Dock = DockStyle.Fill;
        }

        private void dataDisplay_ItemMenuSelected(object sender, DataDisplayEventArgs e)
        {
            // A menu item without a hint carries no command and is ignored.
            if (e.Hint == null)
                return;

            ItemCommand itemCommand = (ItemCommand)e.Hint;
            switch (itemCommand)
            {
                case ItemCommand.Open:
                    {
                        // The grid may list samples that the engine has already changed, so the
                        // command is refused until a refresh runs Display and clears the flag.
                        if (DataModified)
                        {
                            MessageBox.Show("Repository Editor is currently out of date. Please refresh before you open samples.",
                                "DrabeTix ACT");
                            return;
                        }

                        ActTrainResources resources;
                        resources = new ActTrainResources(engine);
                        // Each ActSampleResource is created with a reference back to the
                        // collection that holds it.
                        foreach (int id in e.SampleIDs)
                        {
                            resources.Add(new ActSampleResource(id, resources));
                        }
                        Design.StartTraining.ResourcesEventArgs args = new DrabeTix.Act.Design.StartTraining.ResourcesEventArgs(resources);
                        OpenSamples(this, args);
                    }
                    break;
                case ItemCommand.Delete:
                    {
                        if (DataModified)
                        {
                            MessageBox.Show("Repository Editor is currently out of date. Please refresh before you delete samples.",
                                "DrabeTix ACT");
                            return;
                        }

                        // Any answer but Yes ends the command without touching the engine.
                        if (MessageBox.Show("Remove the selected Samples?",
                            "DrabeTix ACT", MessageBoxButtons.YesNo, MessageBoxIcon.Question)
                            != DialogResult.Yes)
                        {
                            return;
                        }

                        try
                        {
                            // The finally block restores the cursor after success or a caught
                            // failure. It also does so when another exception type passes up to
                            // the caller.
                            Cursor.Current = Cursors.WaitCursor;

                            engine.SetClassifierNeeded(true);
                            engine.DeleteDocuments(new List<int>(e.SampleIDs).ToArray());
                            engine.FinishTraining();

                            // Reloads the grid and clears DataModified, so the next command is not
                            // refused.
                            Display();

                        }
                        catch (RepositoryIsReadOnlyException rireo)
                        {
                            trace.WriteError(rireo.Message, rireo);
                            MessageBox.Show(rireo.Message, "DrabeTix ACT");
                        }
                        catch (SqlException sex)
                        {
                            trace.WriteError("Could not delete selected document(s).", sex);
                            MessageBox.Show("Could not delete selected document(s). Reason:" + Environment.NewLine + sex.Message,
                                "DrabeTix ACT", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        }
                        finally
                        {
                            Cursor.Current = Cursors.Default;
                        }
                    }
                    break;
                case ItemCommand.ChangeClass:
                    {
                        // This command has no staleness check. A null NewClassName after the
                        // dialog closes means no class was chosen, and nothing happens.
                        ClassNames names = engine.Parameters.ClassNames;
                        NewClassEditor classEditor = new NewClassEditor(names, "", true);
                        classEditor.ShowDialog();
                        if (classEditor.NewClassName != null)
                        {
                            // Only a name not yet in the list is added and saved. A name already
                            // present goes straight to reclassifying the samples.
                            if (!names.Contains(classEditor.NewClassName))
                            {
                                names.AddIfNotExists(classEditor.NewClassName);
                                try
                                {
                                    // The reclassification below runs after a success or a false
                                    // result of this save; a caught exception ends the command.
                                    if (names.Save() == false)
                                    {
                                        MessageBox.Show("The contents of the class list has been modified outside of your session." + Environment.NewLine +
                                            "The actual contents will be reloaded." + Environment.NewLine +
                                            "Please insert your class '" + classEditor.NewClassName + "' again, if necessary.",
                                        "DrabeTix ACT - Edit classes for training");
                                        names.ReloadClassNames();
                                    }
                                }
                                catch (UnauthorizedAccessException ex)
                                {
                                    // Removes the name again so the in-memory list matches what
                                    // could be stored, and ends the command without reclassifying.
                                    names.Remove(classEditor.NewClassName);
                                    trace.WriteError("Unauthorized file access to the Classnames file.", ex);
                                    MessageBox.Show("Unauthorized file access to the Classnames file.", "DrabeTix ACT");
                                    return;
                                }
                                catch (System.IO.IOException ex)
                                {
                                    names.Remove(classEditor.NewClassName);
                                    trace.WriteError("IO failed for the classnames file.", ex);
                                    MessageBox.Show("IO failed for the classnames file.", "DrabeTix ACT");
                                    return;
                                }
                            }

                            try
                            {
                                Cursor.Current = Cursors.WaitCursor;

                                engine.SetClassifierNeeded(true);
                                // Assigns every selected sample to the chosen class in one call.
                                engine.UpdateDocuments(new List<int>(e.SampleIDs).ToArray(), classEditor.NewClassName);
                                engine.FinishTraining();

                                Display();

                            }
                            catch (RepositoryIsReadOnlyException rireo)
                            {
                                trace.WriteError(rireo.Message, rireo);
                                MessageBox.Show(rireo.Message, "DrabeTix ACT");
                            }
                            catch (SqlException sex)
                            {
                                trace.WriteError("Could not update selected document(s).", sex);
                                MessageBox.Show("Could not update selected document(s). Reason:" + Environment.NewLine + sex.Message,
                                    "DrabeTix ACT", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                            }
                            finally
                            {
                                Cursor.Current = Cursors.Default;
                            }
                        }
                    }
                    break;
                case ItemCommand.SaveImages:
                    {
                        // Saving images does not change the repository, so no Display follows and
                        // DataModified keeps its value.
                        if (DataModified)
                        {
                            MessageBox.Show("Repository Editor is currently out of date. Please refresh.",
                                "DrabeTix ACT");
                            return;
                        }

                        /* Ask user for a directory.
                         */
                        FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
                        folderBrowserDialog.SelectedPath = "";
                        folderBrowserDialog.Description = "Please select folder to save the selected Images to";
                        // The engine is called only when the user confirms a folder with OK. The
                        // selected IDs and the chosen path are passed to SaveImages.
                        if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
                        engine.SaveImages(new List<int>(e.SampleIDs).ToArray(), folderBrowserDialog.SelectedPath);
                    }
                    break;
                case ItemCommand.Activate:
                    {
                        // Follows the same sequence as Delete, without asking for confirmation.
                        if (DataModified)
                        {
                            MessageBox.Show("Repository Editor is currently out of date. Please refresh before you delete samples.",
                                "DrabeTix ACT");
                            return;
                        }

                        try
                        {
                            Cursor.Current = Cursors.WaitCursor;

                            engine.SetClassifierNeeded(true);
                            engine.ActivateDocuments(new List<int>(e.SampleIDs).ToArray());
                            engine.FinishTraining();

                            Display();

                        }
                        catch (RepositoryIsReadOnlyException rireo)
                        {
                            trace.WriteError(rireo.Message, rireo);
                            MessageBox.Show(rireo.Message, "DrabeTix ACT");
                        }
                        catch (SqlException sex)
                        {
                            trace.WriteError("Could not activate selected document(s).", sex);
                            MessageBox.Show("Could not activate selected document(s). Reason:" + Environment.NewLine + sex.Message,
                                "DrabeTix ACT", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        }
                        finally
                        {
                            Cursor.Current = Cursors.Default;
                        }
                    }
                    break;
                case ItemCommand.Deactivate:
                    {
                        // Follows the same sequence as Activate, using DeactivateDocuments.
                        if (DataModified)
                        {
                            MessageBox.Show("Repository Editor is currently out of date. Please refresh before you delete samples.",
                                "DrabeTix ACT");
                            return;
                        }

                        try
                        {
                            Cursor.Current = Cursors.WaitCursor;

                            engine.SetClassifierNeeded(true);
                            engine.DeactivateDocuments(new List<int>(e.SampleIDs).ToArray());
                            engine.FinishTraining();

                            Display();

                        }
                        catch (RepositoryIsReadOnlyException rireo)
                        {
                            trace.WriteError(rireo.Message, rireo);
                            MessageBox.Show(rireo.Message, "DrabeTix ACT");
                        }
                        catch (SqlException sex)
                        {
                            trace.WriteError("Could not deactivate selected document(s).", sex);
                            MessageBox.Show("Could not deactivate selected document(s). Reason:" + Environment.NewLine + sex.Message,
                                "DrabeTix ACT", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                        }
                        finally
                        {
                            Cursor.Current = Cursors.Default;
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// If SetRetrievalControlSettings throws, the exception reaches the caller and Display is
        /// skipped.
        /// </summary>
        public void Init()
        {
            SetRetrievalControlSettings();
            Display();
        }

        /// <summary>
        /// Initializes the RetrievalControl
        /// </summary>
        private void SetRetrievalControlSettings()
        {
            try
            {
                // The settings are rebuilt only when none exist yet or when any of six connection
                // fields differs from the engine's parameters. For example, the same repository
                // with a different LoginUser triggers a rebuild.
                if ((model.RetrievalSettings == null) ||
                    (model.RetrievalSettings.Settings.ComputerName != engine.Parameters.ComputerName) ||
                    (model.RetrievalSettings.Settings.RepositoryName != engine.Parameters.RepositoryName) ||
                    (model.RetrievalSettings.Settings.InstanceName != engine.Parameters.ComputerConnection.InstanceName) ||
                    (model.RetrievalSettings.Settings.DatabaseName != engine.Parameters.ComputerConnection.DatabaseName) ||
                     (model.RetrievalSettings.Settings.LoginUser != engine.Parameters.LoginUser) ||
                     (model.RetrievalSettings.Settings.LoginPassword != engine.Parameters.LoginPassword)
                  )
                {
                    // Edits the model's settings object in place. The assignment below passes it
                    // back through the Model property.
                    RetrievalSettings setting = model.RetrievalSettings;
                    if (Configuration.DiagnoseSetting("InactiveDocuments") == null)
                    {
                        setting.FixedSettings.DocStateSettings.Show = false;
                    }

                    // The document-type filter is always hidden. The document-state filter is
                    // hidden unless the "InactiveDocuments" diagnose setting exists.
                    setting.FixedSettings.DocTypeSettings.Show = false;

                    /* We only allow to access an existing repository in USE mode. The name must not be changed.
                     */
                    setting.Settings.RepositoryMode = DrabeTix.Art.Repository.RepositoryMode.ACT;
                    setting.Settings.ComputerName = engine.Parameters.ComputerName;
                    setting.Settings.RepositoryName = engine.Parameters.RepositoryName;
                    setting.Settings.LoginUser = engine.Parameters.LoginUser;
                    setting.Settings.LoginPassword = engine.Parameters.LoginPassword;
                    setting.Settings.InstanceName = engine.Parameters.ComputerConnection.InstanceName;
                    setting.Settings.DatabaseName = engine.Parameters.ComputerConnection.DatabaseName;

                    model.RetrievalSettings = setting;


                }
            }
            catch (Exception)
            {
                // On any failure, the model gets fresh RetrievalSettings and the exception is
                // rethrown. A later call then compares against the fresh object.
                model.RetrievalSettings = new RetrievalSettings();
                throw;
            }
        }

        /// <summary>
        /// The Training button raises StartTraining and returns. The class-filter button shows
        /// ClassFilterForm. Any other button, which is Refresh, rebuilds the classifier if needed
        /// and redisplays.
        /// </summary>
        private void toolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            if (e.Button == toolBarButtonTraining)
            {
                OnStartTraining();
                return;
            }
            else if (e.Button == toolBarButtonClassFilter)
            {
                using (ClassFilterForm classFilterForm = new ClassFilterForm())
                {
                    classFilterForm.Initialize(engine.Parameters);
                    if (classFilterForm.ShowDialog() == DialogResult.OK)
                    {
                        Display();
                    }
                }
            }
            else
            {
                try
                {

                    // InitializeClassifier runs only when the engine reports it is not up to date.
                    // Display runs either way, clearing DataModified.
                    if (!engine.EngineIsUpToDate())
                    {
                        engine.InitializeClassifier();
                    }
                    Display();

                }
                catch (SqlException sex)
                {
                    string message = "Could not update classifier.";
                    trace.WriteError(message, sex);
                    MessageBox.Show(message + " Reason:" + Environment.NewLine + sex.Message,
                        "DrabeTix ACT", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
                return;
            }

            Display();
        }

        /// <summary>
        /// Public, so the host can mark the view stale or fresh. Each set rewrites the title.
        /// </summary>
        public bool DataModified
        {
            get { return dataModified; }
            set 
            { 
                dataModified = value;
                UpdateTitle();
            }
        }

        private void UpdateTitle()
        {
            // The title is rebuilt from scratch each time, so repeated true values never stack
            // asterisks: true gives "Repository Editor *", false gives "Repository Editor".
            labelRepoEditorTitle.Text = "Repository Editor";
            if (dataModified)
            {
                labelRepoEditorTitle.Text += " *";
            }
        }

        private void Display()
        {
            // The engine's class filter reaches the grid only here. This is why a filter change
            // elsewhere marks the view stale until the next Display.
            dataDisplay1.ClassFilter = engine.Parameters.ClassFilter;
            dataDisplay1.Display();
            DataModified = false;
        }

        private void RepositoryEditor_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
			System.Windows.Forms.Help.ShowHelp(this, ".\\Doc\\ActAdminGuide.chm", "editinganactrepository.htm");
            // Marking the event handled stops it from passing on to the parent control.
            hlpevent.Handled = true;
        }

        private void RepositoryEditor_DataChanged(object sender, DataChangedEventArgs e)
        {
            // Any data change reported by the engine marks the grid stale, including changes made
            // by this control's own commands.
            DataModified = true;
        }

        private void RepositoryEditor_ParameterChanged(object sender, ParameterEventArgs e)
        {
            // The grid applies the class filter only in Display, so a filter change marks the view
            // stale.
            if (e.ClassFilterChanged)
            {
                DataModified = true;
            }

            if (e.EngineParameterChanged)
            {
                // Five connection fields are compared here, while SetRetrievalControlSettings also
                // checks InstanceName. This assumes Init has already set model.RetrievalSettings.
                if ((model.RetrievalSettings.Settings.ComputerName != engine.Parameters.ComputerName) ||
                    (model.RetrievalSettings.Settings.RepositoryName != engine.Parameters.RepositoryName) ||
                    (model.RetrievalSettings.Settings.DatabaseName != engine.Parameters.ComputerConnection.DatabaseName) ||
                    (model.RetrievalSettings.Settings.LoginUser != engine.Parameters.LoginUser) ||
                    (model.RetrievalSettings.Settings.LoginPassword != engine.Parameters.LoginPassword))
                {
                    try
                    {
                        // Only an SqlException is reported here. Other exceptions, rethrown after
                        // the settings reset, propagate to the event's raiser.
                        SetRetrievalControlSettings();
                    }
                    catch (SqlException sex)
                    {
                        string message = "Could not set repository in retrieval control.";
                        trace.WriteError(message, sex);
                        MessageBox.Show(message, "DrabeTix ACT", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    // Marks the view stale whether or not the settings were applied.
                    DataModified = true;
                }
            }

        }
    }
}
