/*
 * Hosts a ClassificationMap that shows the engine's per-document classifier analysis and lets the
 * user act on the documents listed there. The constructor attaches handlers to the map's
 * selection, optimize, refresh and class-filter events, and to the engine's parameter and data
 * events, which only mark the map as modified so that a later refresh reruns the analysis. A
 * refresh can switch the analyze mode from menu text before calling AnalyzeClassifier. Picking
 * documents from a menu item activates or deactivates them in the engine; any other selection is
 * forwarded as training resources through SelectedDocumentsEvent. Dispose removes the engine
 * handlers.
 */
namespace DrabeTix.Act.Design.Analysis
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Globalization;

    using DrabeTix.Act.Core;
    using DrabeTix.Act.Engine;
    using DrabeTix.Act.Design;
    using DrabeTix.Act.Design.Training;
    using DrabeTix.Act.Design.StartTraining;
    using DrabeTix.Act.Design.Parameters;
    using DrabeTix.Diagnostics.Tracing;
    using Configuration = DrabeTix.Act.Design.Configuration;

    public class Analyze : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// The only child control; it displays the results and raises every event this control
        /// reacts to.
        /// </summary>
        private ClassificationMap classificationMap;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Mode used for every analysis run; it changes only in the constructor and in
        /// classificationMap_DemandRefresh.
        /// </summary>
        private AnalyzeMode currentAnalyzeMode;
        private ActEngine engine;
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(Analyze));

        public Analyze(ActEngine engine, bool administrationMode)
        {
            InitializeComponent();
            if (Configuration.DiagnoseSetting("InactiveDocuments") != null)
            {
                // Mode menu items and the activate/deactivate commands exist only when this
                // diagnose setting is present; without it the dictionary stays empty and
                // currentAnalyzeMode keeps the enum's default value. The assignment inside the
                // call also makes "All" the starting mode.
                analyzeModes.Add("All", currentAnalyzeMode = AnalyzeMode.SamplesAndCandidates);
                analyzeModes.Add("Samples", AnalyzeMode.Samples);
                analyzeModes.Add("Candidates", AnalyzeMode.Candidates);
                classificationMap.SetAnalyzeMenueItems(analyzeModes.Keys);
                classificationMap.SetCommands(commands);
            }
            classificationMap.AdministrationMode = administrationMode;
            classificationMap.SelectedDocumentsEvent += OnDocumentsSelected;
            classificationMap.Optimize += new EventHandler(classificationMap_Optimize);
            classificationMap.DemandRefresh += new EventHandler(classificationMap_DemandRefresh);
            classificationMap.ClassFilterButtonClick += new EventHandler(classificationMap_ClassFilterButtonClick);
            // The map handlers attached above read engine only when their events fire, so storing
            // it after attaching them is enough.
            this.engine = engine;
            classificationMap.Thresholds = engine.Parameters.Thresholds;
            // The engine holds a reference to this control through these subscriptions until
            // Dispose removes them.
            engine.ParameterChanged += new EventHandler<ParameterEventArgs>(Analyze_ParameterChanged);
            engine.DataChanged += new EventHandler<DataChangedEventArgs>(Analyze_DataChanged);
        }

        public bool HideOptimize
        {
            get
            {
                return classificationMap.HideOptimize;
            }
            set
            {
                classificationMap.HideOptimize = value;
            }
        }

        public event EventHandler<ResourcesEventArgs> SelectedDocumentsEvent;

        /// <summary>
        /// Document names from the map are integer keys, parsed with the invariant culture; "42"
        /// becomes 42, and a name that is not a number makes int.Parse throw before anything else
        /// happens. A menu item is matched by its exact text against commands, and text that
        /// matches neither entry does nothing.
        /// </summary>
        protected virtual void OnDocumentsSelected(object sender, SelectedDocumentsEventArgs e)
        {
            List<int> documentKeys = new List<int>();
            foreach (var item in e.SelectedDocumentNames)
            {
                documentKeys.Add(int.Parse(item, CultureInfo.InvariantCulture));
            }
            if (sender is MenuItem)
            {
                String command = ((MenuItem)sender).Text;
                if (command == commands[0])
                {
                    // Read-only repository and SQL errors are traced and reported in a message box
                    // instead of propagating; any other exception propagates, and the finally
                    // block restores the cursor in every case.
                    try
                    {
                        Cursor.Current = Cursors.WaitCursor;
                        engine.SetClassifierNeeded(true);
                        engine.ActivateDocuments(documentKeys.ToArray());
                        engine.FinishTraining();
                    }
                    catch (RepositoryIsReadOnlyException ex)
                    {
                        trace.WriteError(ex.Message, ex);
                        MessageBox.Show(ex.Message, "DrabeTix ACT");
                    }
                    catch (System.Data.SqlClient.SqlException ex)
                    {
                        trace.WriteError("Could not activate document(s).", ex);
                        MessageBox.Show
                        (
                          "Could not activate selected document(s). Reason:" + Environment.NewLine +
                          ex.Message,
                          "DrabeTix ACT",
                          MessageBoxButtons.OK,
                          MessageBoxIcon.Error
                        );
                    }
                    finally
                    {
                        Cursor.Current = Cursors.Default;
                    }
                }
                else
                    if (command == commands[1])
                    {
                        try
                        {
                            Cursor.Current = Cursors.WaitCursor;
                            engine.SetClassifierNeeded(true);
                            engine.DeactivateDocuments(documentKeys.ToArray());
                            engine.FinishTraining();
                        }
                        catch (RepositoryIsReadOnlyException ex)
                        {
                            trace.WriteError(ex.Message, ex);
                            MessageBox.Show(ex.Message, "DrabeTix ACT");
                        }
                        catch (System.Data.SqlClient.SqlException ex)
                        {
                            trace.WriteError("Could not deactivate selected document(s).", ex);
                            MessageBox.Show
                            (
                              "Could not deactivate selected document(s). Reason:" + Environment.NewLine +
                              ex.Message,
                              "DrabeTix ACT",
                              MessageBoxButtons.OK,
                              MessageBoxIcon.Error
                            );
                        }
                        finally
                        {
                            Cursor.Current = Cursors.Default;
                        }
                    }
            }
            else
            {
                // The event is raised only when it has subscribers; otherwise a non-menu selection
                // is ignored.
                if (SelectedDocumentsEvent != null)
                {
                    ActTrainResources actTrainResources = new ActTrainResources(engine);
                    foreach (int item in documentKeys)
                    {
                        // Each key is wrapped in a sample resource that refers back to the
                        // collection it is added to.
                        actTrainResources.Add(new ActSampleResource(item, actTrainResources));
                    }
                    ResourcesEventArgs eventargs = new ResourcesEventArgs(actTrainResources);
                    SelectedDocumentsEvent(this, eventargs);
                }
            }
        }

        /// <summary>
        /// When the map's Since option is on, only documents created after its CreatedSince date
        /// are analyzed; either way the results replace what the map shows. Exceptions reach the
        /// caller: classificationMap_DemandRefresh catches SQL errors,
        /// classificationMap_ClassFilterButtonClick does not.
        /// </summary>
        public void AnalyzeClassifier()
        {
            IList<DocumentResult> results =
                (classificationMap.Since)
                  ? engine.Analysis.AnalyzeClassifier(classificationMap.CreatedSince, currentAnalyzeMode)
                  : engine.Analysis.AnalyzeClassifier(currentAnalyzeMode);
            classificationMap.ShowResults(results);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // A new delegate for the same method and target compares equal to the one added in
                // the constructor, so this removes that subscription.
                engine.ParameterChanged -= new EventHandler<ParameterEventArgs>(Analyze_ParameterChanged);
                engine.DataChanged -= new EventHandler<DataChangedEventArgs>(Analyze_DataChanged);
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Analyze));
            this.classificationMap = new ClassificationMap();
            this.SuspendLayout();
            // 
            // classificationMap
            // 
            this.classificationMap.AnalyzeCandidates = false;
            this.classificationMap.BackColor = System.Drawing.SystemColors.Control;
            this.classificationMap.CreatedSince = new System.DateTime(2011, 11, 9, 17, 13, 34, 892);
            this.classificationMap.DataModified = false;
            resources.ApplyResources(this.classificationMap, "classificationMap");
            this.classificationMap.HideOptimize = false;
            this.classificationMap.Name = "classificationMap";
            this.classificationMap.Since = false;
            // 
            // Analyze
            // 
            this.Controls.Add(this.classificationMap);
            this.Name = "Analyze";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);

        }

        /// <summary>
        /// The flags are checked independently, so one event can trigger several updates; the poor
        /// OCR quality class name is pushed to the map on every parameter change whatever the flags
        /// say.
        /// </summary>
        private void Analyze_ParameterChanged(object sender, ParameterEventArgs e)
        {
            if (e.ClassFilterChanged)
            {
                // Only here does the class filter reach the map; the map is then marked modified
                // so its next refresh reflects the filter.
                classificationMap.ClassFilter = engine.Parameters.ClassFilter;
                classificationMap.DataModified = true;
            }
            if (e.ClassifierComputed)
            {
                classificationMap.DataModified = true;
            }
            if (e.ThresholdsChanged)
            {
                classificationMap.thresholds_ThresholdsChangedEvent(sender, EventArgs.Empty);
            }
            if (e.ThresholdsResultSelected)
            {
                classificationMap.thresholds_SelectedClassEvent(sender, EventArgs.Empty);
            }
            classificationMap.SetPoorOcrQualityClassName(engine.Parameters.PoorOcrQualityClassName);
        }

        /// <summary>
        /// Any data change only marks the map stale; the analysis itself runs again on the next
        /// refresh.
        /// </summary>
        private void Analyze_DataChanged(object sender, DataChangedEventArgs e)
        {
            classificationMap.DataModified = true;
        }

        /// <summary>
        /// A menu item whose text is a key of analyzeModes, such as "Samples", switches the mode
        /// before the rerun; any other sender reruns with the current mode.
        /// </summary>
        private void classificationMap_DemandRefresh(object sender, EventArgs e)
        {
            try
            {
                if (sender is MenuItem)
                {
                    String command = ((MenuItem)sender).Text;
                    if (analyzeModes.ContainsKey(command))
                    {
                        currentAnalyzeMode = analyzeModes[command];
                    }
                }
                AnalyzeClassifier();
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                string msg = "Could not update classifier.";
                trace.WriteError(msg, ex);
                MessageBox.Show
                (
                  msg +
                  " Reason:" + Environment.NewLine +
                  ex.Message,
                  "DrabeTix ACT",
                  MessageBoxButtons.OK,
                  MessageBoxIcon.Error
                );
            }
        }

        /// <summary>
        /// Hands the engine and the results currently shown in the map to the optimize dialog.
        /// </summary>
        private void classificationMap_Optimize(object sender, EventArgs e)
        {
            OptimizeDialog optimizeDialog = new OptimizeDialog();
            optimizeDialog.Show(engine, classificationMap.DocumentResults);
        }

        private void classificationMap_ClassFilterButtonClick(object sender, EventArgs e)
        {
            // The using block disposes the form after the dialog closes; the analysis reruns only
            // when the user confirms with OK.
            using (ClassFilterForm classFilterForm = new ClassFilterForm())
            {
                classFilterForm.Initialize(engine.Parameters);
                if (classFilterForm.ShowDialog() == DialogResult.OK)
                {
                    AnalyzeClassifier();
                }
            }
        }

        /// <summary>
        /// Menu text to analyze mode; filled only by the constructor, and its keys become the map's
        /// analyze menu items.
        /// </summary>
        private Dictionary<String, AnalyzeMode> analyzeModes = new Dictionary<string, AnalyzeMode>();

        /// <summary>
        /// Texts of the two document commands, with their accelerator marks; index 0 activates and
        /// index 1 deactivates, matched against MenuItem.Text in OnDocumentsSelected.
        /// </summary>
        private String[] commands = new String[] { "&Activate", "&Deactivate" };

    }
}
