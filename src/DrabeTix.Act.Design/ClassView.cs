/*
 * Shows the repository's class names in a five-column list (name, sample count, trainable flag,
 * class-specific thresholds, class-tree membership) and lets the user add, change, merge, remove
 * and toggle classes, and add them to the class tree, through a context menu. Rows come from
 * engine.ClassOverview: InitClassViewItems rebuilds its cached items, and Display copies them into
 * the list, either patching cells in place or rebuilding every row. The engine's DataChanged and
 * ParameterChanged events drive those refreshes, and Dispose unsubscribes from both. Edits to the
 * class list follow one pattern: change ClassNames in memory, Save it, reload it when Save reports
 * an outside change, and undo the in-memory change when file access fails. ColumnSorter orders the
 * rows, and the column-click handler marks the sorted header.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Windows.Forms;

using DrabeTix.Act.Design.Training;
using DrabeTix.Act.Engine;
using DrabeTix.Diagnostics.Tracing;
using System.Globalization;

namespace DrabeTix.Act.Design
{
    /// <summary>
    /// UserControl for viewing and editing the ClassNames of a repository.
    /// </summary>
    public class ClassView : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Tracer for diagnostic purposes.
        /// </summary>
        private static readonly ITrace trace =
            TraceManager.GetTracer(typeof(ClassView));

        /// <summary>
        /// The engine for getting access to classnames and other settings.
        /// </summary>
        private ActEngine engine;
            
        /// <summary>
        /// Is started by administration console or in training phase.
        /// </summary>
        private bool inTrainingClient;

        /// <summary>
        /// Needed by the Designer.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Label labelTitle;
        private ListView listViewClasses;
        /// <summary>
        /// Column headers in display order; the AddRange in InitializeComponent puts them at
        /// indices 0 to 4, which are the same indices used for SubItems in Display,
        /// UpdateRemoveSpecificThresholdsEnabled and the constructor's width settings.
        /// </summary>
        private ColumnHeader ClassName;
        private ColumnHeader DocumentCount;
        private ColumnHeader Trainable;
        private ColumnHeader SpecificThresholds;
        private ContextMenuStrip contextMenuStrip;
        private ToolStripMenuItem addClassToolStripMenuItem;
        private ToolStripMenuItem removeClassToolStripMenuItem;
        private ToolStripMenuItem toolStripMenuItemRemoveClassSpecificThersholds;
        private ToolStripMenuItem toggleTrainabilityToolStripMenuItem;
        private ToolStripMenuItem changeClassToolStripMenuItem;
        private ColumnHeader InClassTree;
        private ToolStripMenuItem addClassesToClassTreeToolStripMenuItem;
        private ToolStripMenuItem mergeClassToToolStripMenuItem;

        /// <summary>
        /// The engine must be usable on entry, because its ClassOverview is initialised and
        /// displayed before the constructor returns. The administrationMode argument is stored as
        /// inTrainingClient and, when true, hides both the class-tree and thresholds columns.
        /// </summary>
        public ClassView(ActEngine engine, bool administrationMode)
        {
            // Must run first: it creates listViewClasses and the menu items that every following
            // statement uses.
            this.InitializeComponent();

            this.engine = engine;
            // Once this is set, ListView uses the comparer whenever it sorts, and
            // listViewClasses_ColumnClick casts it back to ColumnSorter to change the column and
            // direction.
            this.listViewClasses.ListViewItemSorter = new ColumnSorter();

            inTrainingClient = administrationMode;

            // Width 0 hides the InClassTree column without removing it, so the sub-item indices
            // stay fixed.
            if (administrationMode)
                this.listViewClasses.Columns[4].Width = 0;

            // The thresholds column and its menu item stay visible only when the ExpertsTabPage
            // diagnose setting exists in the configuration file and the view is not in
            // administration mode.
            if (Configuration.DiagnoseSetting("ExpertsTabPage") == null || administrationMode)
            {
                this.listViewClasses.Columns[3].Width = 0;
                this.toolStripMenuItemRemoveClassSpecificThersholds.Visible = false;
            }

            // Subscribed before the first Display; Dispose removes both handlers so the engine
            // stops calling into this control.
            this.engine.DataChanged += new EventHandler<DataChangedEventArgs>(ClassView_DataChanged);
            this.engine.ParameterChanged += new EventHandler<ParameterEventArgs>(ClassView_ParameterChanged);

            // Display only reads the cached view items, so they are built first.
            this.engine.ClassOverview.InitClassViewItems();

            //display all classes
            this.Display();
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }

            // Runs whether or not disposing is true; removing a newly created delegate works
            // because delegates with the same target and method compare equal.
            this.engine.DataChanged -= new EventHandler<DataChangedEventArgs>(ClassView_DataChanged);
            this.engine.ParameterChanged -= new EventHandler<ParameterEventArgs>(ClassView_ParameterChanged);

            base.Dispose( disposing );
        }

        #region Display methods

        /// <summary>
        /// Enables the remove-thresholds item when at least one selected row has a thresholds cell
        /// other than the literal "no". For example, selecting one row showing "no" and one showing
        /// anything else enables it.
        /// </summary>
        private void UpdateRemoveSpecificThresholdsEnabled()
        {
            bool enabled = false;
            foreach (ListViewItem item in this.listViewClasses.SelectedItems)
            {
                if (item.SubItems[3].Text != "no")
                {
                    enabled = true;
                }
            }
            this.toolStripMenuItemRemoveClassSpecificThersholds.Enabled = enabled;
        }

        /// <summary>
        /// Called, when engine.Parameters has changed.
        /// </summary>
        /// <param name="sender">A null reference.</param>
        /// <param name="e">Holds the change status of the parameter set.</param>
        void ClassView_ParameterChanged( object sender, ParameterEventArgs e )
        {
            // Menu state is refreshed on every parameter change, because CurrentClassTreeRoot and
            // the thresholds cells feed EnableContextMenu.
            this.EnableContextMenu();
            if (e.ClassNamesChanged || e.ThresholdsChanged || e.ClassTreeChanged)
                this.Display();

            // Engine parameter changes also rebuild the cached items before redisplaying; when one
            // of the flags above is set too, Display runs twice.
            if (e.EngineParameterChanged)
            {
                this.engine.ClassOverview.InitClassViewItems();
                this.Display();
            }                

        }

        /// <summary>
        /// Called, the training data in Repository has been changed.
        /// </summary>
        /// <param name="sender">An Engine object.</param>
        /// <param name="e">Holds the change data.</param>
        void ClassView_DataChanged( object sender, DataChangedEventArgs e )
        {
            // Sample counts come from the cached items, so these are rebuilt before Display.
            this.engine.ClassOverview.InitClassViewItems();
            this.Display();
        }

        /// <summary>
        /// Gets all classnames and displays them in the view.
        /// </summary>
        public void Display()
        {
            try
            {
                // BeginUpdate suspends redrawing; the finally block runs the matching EndUpdate
                // even if a parse or lookup throws.
                this.listViewClasses.BeginUpdate();

                //read all trained classes (in client admining view, read all trainable classes)
                Dictionary<string, ClassViewItem> viewItems = engine.ClassOverview.GetClassViewItems(this.inTrainingClient);

                //check if lists contain the same classnames
                bool isEqual = true;
                // The row names and the item keys are the same set when every row's name is a key
                // and the counts match; rows are created from dictionary entries, so their names
                // are unique. Example: rows A,B against items A,C fail at B and force a rebuild.
                foreach (ListViewItem item in this.listViewClasses.Items)
                {
                    if (!viewItems.ContainsKey(item.Text))
                        isEqual = false;
                }

                if (this.listViewClasses.Items.Count != viewItems.Count)
                    isEqual = false;

                // Same names: only cells whose text differs are rewritten, which keeps the
                // existing rows, their selection and their order.
                if (isEqual)
                {
                    //classnames are the same, update the sample count in the view

                    // to supress the Warning CA1305
                    CultureInfo ci = CultureInfo.InvariantCulture;

                    foreach (ListViewItem item in this.listViewClasses.Items)
                    {
                        ClassViewItem viewItem = viewItems[item.Text];

                        // Column 1 text was written by SampleCount.ToString under the invariant
                        // culture, so Int32.Parse can read it back.
                        if (Int32.Parse(item.SubItems[1].Text, ci) != viewItem.SampleCount)
                            item.SubItems[1].Text = viewItem.SampleCount.ToString(ci);

                        // Boolean.ToString yields "True" or "False"; columns 2 and 4 hold those
                        // strings, and ColumnSorter compares them as text.
                        if (item.SubItems[2].Text != viewItem.IsTrainable.ToString(ci))
                            item.SubItems[2].Text = viewItem.IsTrainable.ToString(ci);

                        if (item.SubItems[3].Text != viewItem.SpecificThresholds)
                            item.SubItems[3].Text = viewItem.SpecificThresholds;

                        if (item.SubItems[4].Text != viewItem.IsInClassTree.ToString(ci))
                            item.SubItems[4].Text = viewItem.IsInClassTree.ToString(ci);
                    }
                }
                else
                {
                    //classnames were added or removed
                    this.listViewClasses.Items.Clear();

                    // Names were added or removed: the rows were cleared (which drops the
                    // selection) and are rebuilt with sub-items appended in column order 1 to 4.
                    foreach (ClassViewItem viewItem in viewItems.Values)
                    {
                        // to supress the Warning CA1305
                        CultureInfo ci = CultureInfo.InvariantCulture;

                        ListViewItem item = new ListViewItem(viewItem.ClassName);
                        item.SubItems.Add(viewItem.SampleCount.ToString(ci));
                        item.SubItems.Add(viewItem.IsTrainable.ToString(ci));
                        item.SubItems.Add(viewItem.SpecificThresholds);
                        item.SubItems.Add(viewItem.IsInClassTree.ToString(ci));
                        this.listViewClasses.Items.Add(item);
                    }
                }
            }
            finally
            {
                this.listViewClasses.EndUpdate();
            }
        }
        #endregion

        #region private Control Eventhandlers
        /// <summary>
        /// Returns the selected rows' names in SelectedItems order, or an empty list when nothing
        /// is selected.
        /// </summary>
        private List<string> GetSelectedClassNames()
        {
            List<string> classNames = new List<string>();
            foreach (ListViewItem item in this.listViewClasses.SelectedItems)
            {
                classNames.Add(item.Text);
            }

            return classNames;
        }


        /// <summary>
        /// Asks for a name with NewClassEditor; a null NewClassName leaves the list untouched, and
        /// the editor is disposed either way.
        /// </summary>
        private void addClassToolStripMenuItem_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Debug.Assert(engine.Parameters.ClassNames != null);

            ClassNames classNames = engine.Parameters.ClassNames;

            NewClassEditor nce = new NewClassEditor(classNames);
            nce.ShowDialog();

            if (nce.NewClassName != null)
            {
                string inputClassName = nce.NewClassName;
                classNames.AddIfNotExists(inputClassName);
                try
                {
                    // Save returning false means the stored list changed outside this session. The
                    // in-memory list is reloaded from storage, so the new name can be lost, and
                    // the user is asked to enter it again.
                    if (!classNames.Save())
                    {
                        MessageBox.Show("The contents of the class list has been modified outside of your session." +
                                        Environment.NewLine + "The actual contents will be reloaded." + Environment.NewLine +
                                        "Please insert your class '" + inputClassName + "' again, if necessary.",
                                        "DrabeTix ACT - Edit classes for training");
                        // Eintrag konnte im Zielordner nicht vorgenommen werden. 
                        // Einer anderen Instanz dieses Programmes hat eine Änderung schreibend durchgeführt. 
                        // Die zu speichernden Änderungen sind jetzt an der Quelle durchgeführt. 
                        // Die Klasse inputClassName sollte ebenfalls nochmal eingegeben werden.
                        classNames.ReloadClassNames();

                    }
                }
                catch (UnauthorizedAccessException ex)
                {
                    // File access failed, so the name is taken out of the in-memory list again to
                    // match what is stored.
                    classNames.Remove(nce.NewClassName);
                    trace.WriteError("Unauthorized file access to the Classnames file.", ex);
                    MessageBox.Show("Unauthorized file access to the Classnames file.", "DrabeTix ACT");
                }
                catch (System.IO.IOException ex)
                {
                    classNames.Remove(nce.NewClassName);
                    trace.WriteError("IO failed for the classnames file.", ex);
                    MessageBox.Show("IO failed for the classnames file.", "DrabeTix ACT");
                }
            }

            // A form shown with ShowDialog is not disposed when it closes, so it is disposed here.
            nce.Dispose();
            nce = null;
        }

        /// <summary>
        /// Builds one confirmation text from a class-tree warning, the number of samples to delete
        /// and the question itself, then deletes only on Yes.
        /// </summary>
        private void removeClassToolStripMenuItem_Click(object sender, EventArgs e)
        {
            List<string> selectedClassNames = this.GetSelectedClassNames();
            string displayString = "";
            // Class-tree membership is checked only when inTrainingClient is false, which is the
            // mode where column 4 is visible.
            if (!this.inTrainingClient)
            {
                Dictionary<string, ClassViewItem> classViewItems = engine.ClassOverview.GetClassViewItems(this.inTrainingClient);
                List<string> inTreeSelectedClasses = new List<string>();

                foreach (string item in selectedClassNames)
                {
                    if (classViewItems[item].IsInClassTree)
                    {
                        inTreeSelectedClasses.Add(item);
                    }
                }

                if (inTreeSelectedClasses.Count > 0)
                {
                    if (inTreeSelectedClasses.Count > 1)
                    {
                        // to supress the Warning CA1305
                        CultureInfo ci = CultureInfo.InvariantCulture;
                        // Example: two selected classes in the tree give "2 classes won't
                        // disappear from the list, ..."; the singular branch names the one class
                        // instead.
                        displayString += String.Format(ci, "{0} classes won't disappear from the list, " +
                                                       "since they are still in the Class Tree.\n\n",
                                                       inTreeSelectedClasses.Count);
                    }
                    else
                    {
                        // to supress the Warning CA1305
                        CultureInfo ci = CultureInfo.InvariantCulture;
                        displayString = displayString +
                                        String.Format(ci, "Class {0} won't disappear from the list, " +
                                                      "since it is still in the Class Tree.\n\n",
                                                      inTreeSelectedClasses[0]);

                    }
                }

            }

            // IDs of the samples belonging to the selected classes; DeleteClasses receives them,
            // and their count is shown. Example: three classes holding 40 samples add "40 samples
            // would be removed, if you delete the selected classes."
            List<int> samplesToDelete = engine.ClassOverview.GetSelectedSampleIDs(selectedClassNames);

            if (samplesToDelete.Count > 0)
            {
                // to supress the Warning CA1305
                CultureInfo ci = CultureInfo.InvariantCulture;
                displayString = displayString +
                             String.Format(ci, "{0} samples would be removed, if you delete the selected class{1}.\n",
                                           samplesToDelete.Count,
                                           selectedClassNames.Count > 1 ? "es" : "");
            }

            // to supress the Warning CA1305
            CultureInfo ci2 = CultureInfo.InvariantCulture;
            displayString = displayString +
                         String.Format(ci2, "Do you want to remove the selected class{0}?",
                                       selectedClassNames.Count > 1 ? "es" : "");

            if (MessageBox.Show(displayString, "DrabeTix ACT", MessageBoxButtons.YesNo, MessageBoxIcon.Question) ==
                DialogResult.Yes)
            {
                try
                {
                    Cursor.Current = Cursors.WaitCursor;

                    engine.ClassOverview.DeleteClasses(selectedClassNames, samplesToDelete);
                }
                catch (MessageBoxException ex)
                {
                    MessageBox.Show(ex.Message, "DrabeTix ACT");
                    engine.Parameters.ClassNames.ReloadClassNames();
                }
                catch (UnauthorizedAccessException ex)
                {
                    // The delete failed on the class file, so the selected names are added back to
                    // the in-memory list.
                    foreach (string item in selectedClassNames)
                    {
                        engine.Parameters.ClassNames.AddIfNotExists(item);
                    }
                    trace.WriteError("Unauthorized file access to the Classnames file. Delete operation aborted.", ex);
                    MessageBox.Show("Unauthorized file access to the Classnames file.", "DrabeTix ACT");
                }
                catch (System.IO.IOException ex)
                {
                    foreach (string item in selectedClassNames)
                    {
                        engine.Parameters.ClassNames.AddIfNotExists(item);
                    }
                    trace.WriteError("IO failed for the classnames file. Delete operation aborted.", ex);
                    MessageBox.Show("IO failed for the classnames file.", "DrabeTix ACT");
                }
                catch (SqlException ex)
                {
                    // Unlike the file errors above, no names are restored here.
                    trace.WriteError("SqlException in DeleteClasses came up. Delete operation aborted.", ex);
                    MessageBox.Show("SqlException in DeleteClasses came up.", "DrabeTix ACT");
                }
                finally
                {
                    // Runs after success or any caught failure, so the rows are rebuilt from
                    // freshly read items whatever the outcome; the cursor is reset last.
                    engine.ClassOverview.InitClassViewItems();
                    this.Display();
                    Cursor.Current = Cursors.Default;
                }
            }
        }

        private void toolStripMenuItemRemoveClassSpecificThersholds_Click(object sender, EventArgs e)
        {
            if (this.listViewClasses.SelectedItems.Count > 0)
            {
                List<string> selectedClassNames = this.GetSelectedClassNames();
                this.engine.Parameters.Thresholds.RemoveSpecificThresholds(selectedClassNames.ToArray());
            }
        }

        private void toggleTrainabilityToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.listViewClasses.SelectedItems.Count > 0)
            {
                List<string> selectedClassNames = this.GetSelectedClassNames();
                // Toggling is its own inverse, and the error handlers below rely on that: toggling
                // the same names again restores the in-memory state.
                this.engine.Parameters.ClassNames.ToggleClassNames(selectedClassNames.ToArray());

                try
                {
                    // False has the same meaning as in the add handler: the list changed outside,
                    // so it is reloaded and the toggles may be lost.
                    if (!engine.Parameters.ClassNames.Save())
                    {
                        MessageBox.Show("The contents of the class list has been modified outside of your session." +
                                    Environment.NewLine + "The actual contents will be reloaded." + Environment.NewLine +
                                    "Please select the classes to toggle trainability again, if necessary.",
                                    "DrabeTix ACT - Edit classes for training");
                        // Eintrag konnte im Zielordner nicht vorgenommen werden. 
                        // Einer anderen Instanz dieses Programmes hat eine Änderung schreibend durchgeführt. 
                        // Die zu speichernden Änderungen sind jetzt an der Quelle durchgeführt. 
                        engine.Parameters.ClassNames.ReloadClassNames();
                    }

                }
                catch (UnauthorizedAccessException ex)
                {
                    engine.Parameters.ClassNames.ToggleClassNames(selectedClassNames.ToArray());
                    trace.WriteError("Unauthorized file access to the Classnames file.", ex);
                    MessageBox.Show("Unauthorized file access to the Classnames file.", "DrabeTix ACT");
                }
                catch (System.IO.IOException ex)
                {
                    engine.Parameters.ClassNames.ToggleClassNames(selectedClassNames.ToArray());
                    trace.WriteError("IO failed for the classnames file.", ex);
                    MessageBox.Show("IO failed for the classnames file.", "DrabeTix ACT");
                }
            }
        }

        /// <summary>
        /// Enables or diables the context menu of the class view based on the current engine state 
        /// and the class selection of the user.
        /// </summary>
        private void EnableContextMenu()
        {
            // With a selection, remove and toggle are enabled, change and merge need exactly one
            // selected row, and adding to the class tree needs a tree root other than "No Class
            // Tree". The add-class item is not touched here, so it stays enabled without a
            // selection.
            if (this.listViewClasses.SelectedItems.Count > 0)
            {
                //at least one class is selected, enable removal
                this.UpdateRemoveSpecificThresholdsEnabled();

                this.addClassesToClassTreeToolStripMenuItem.Enabled = this.engine.Parameters.CurrentClassTreeRoot != "No Class Tree";
                this.removeClassToolStripMenuItem.Enabled = this.toggleTrainabilityToolStripMenuItem.Enabled = true;
                this.mergeClassToToolStripMenuItem.Enabled = this.changeClassToolStripMenuItem.Enabled =
                    this.listViewClasses.SelectedItems.Count == 1;
            }
            else
            {
                //no selection, disable ccontrols
                this.toolStripMenuItemRemoveClassSpecificThersholds.Enabled = this.toggleTrainabilityToolStripMenuItem.Enabled =
                this.removeClassToolStripMenuItem.Enabled = this.changeClassToolStripMenuItem.Enabled =
                this.addClassesToClassTreeToolStripMenuItem.Enabled =
                this.mergeClassToToolStripMenuItem.Enabled = false;
            }
        }

        /// <summary>
        /// The first selected row's name becomes Thresholds.SelectedClass; an empty selection sets
        /// it to null.
        /// </summary>
        private void listViewClasses_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.EnableContextMenu();
            if (this.listViewClasses.SelectedItems.Count > 0)
                this.engine.Parameters.Thresholds.SelectedClass = this.listViewClasses.SelectedItems[0].Text;
            else
                this.engine.Parameters.Thresholds.SelectedClass = null;
        }
        #endregion

        /// <summary>
        /// Setting CurrentColumn either switches to a new column in ascending order or flips the
        /// direction on the same column; the headers are then relabelled and the rows resorted.
        /// </summary>
        private void listViewClasses_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
        {

            // Get the new sorting column.
            ColumnSorter sorter = (ColumnSorter)this.listViewClasses.ListViewItemSorter;
            sorter.CurrentColumn = e.Column;

            foreach( ColumnHeader header in this.listViewClasses.Columns )
            {
                // A header without a Name takes its current Text once. Every header is visited on
                // the first click before any arrow is added, so Name keeps the plain title used to
                // rebuild labels.
                if (String.IsNullOrEmpty(header.Name))
                    header.Name = header.Text;
                
                string sortHeader = header.Name;
                // Only the sorted column gets an arrow, and other headers fall back to their Name.
                // Example: clicking the count column twice shows " ->" and then " <-".
                if (header.Index == sorter.CurrentColumn)
                {
                    switch (sorter.SortOrder)
                    {
                        case System.Windows.Forms.SortOrder.Ascending: sortHeader += " ->";
                            break;
                        case System.Windows.Forms.SortOrder.Descending: sortHeader += " <-";
                            break;
                    }
                }

                // Assigning only when the text differs leaves unchanged headers alone.
                if (sortHeader != header.Text)
                    header.Text = sortHeader;
            }

            // Call the sort method to manually sort.
            this.listViewClasses.Sort();
        }
        

        /// <summary>
        /// Moves every sample of the selected classes to a chosen class, creating that class if
        /// needed, and then deletes the emptied source classes. Example: with A selected and target
        /// B, A's samples are relabelled B and A is removed.
        /// </summary>
        private void changeClassToolStripMenuItem_Click(object sender, EventArgs e)
        {
            List<string> selectedClassNames = this.GetSelectedClassNames();
            if (selectedClassNames.Count == 0)
                return;

            List<int> samplesToChangeClass = engine.ClassOverview.GetSelectedSampleIDs(selectedClassNames);

            ClassNames classNames = engine.Parameters.ClassNames;

            // The editor is prefilled with the class name only when exactly one class is selected.
            // The last argument is false here and true in the merge handler, which is the only
            // difference between the two handlers.
            NewClassEditor nce = new NewClassEditor(classNames, selectedClassNames.Count == 1 ? selectedClassNames[0] : "", false);
            nce.ShowDialog();

            if (nce.NewClassName != null)
            {
                // An existing target is used as is; a new one is added and saved first. A Save
                // that reports outside changes reloads the list but still goes on to relabel,
                // while a file error removes the name and returns before any sample is touched.
                if (!classNames.Contains(nce.NewClassName))
                {
                    //insert the new class
                    classNames.AddIfNotExists(nce.NewClassName);
                    try
                    {
                        if (!classNames.Save())
                        {
                            MessageBox.Show("The contents of the class list has been modified outside of your session." +
                                            Environment.NewLine + "The actual contents will be reloaded." + Environment.NewLine +
                                            "Please insert your class '" + nce.NewClassName + "' again, if necessary.",
                                            "DrabeTix ACT - Edit classes for training");
                            // Eintrag konnte im Zielordner nicht vorgenommen werden. 
                            // Einer anderen Instanz dieses Programmes hat eine Änderung schreibend durchgeführt. 
                            // Die zu speichernden Änderungen sind jetzt an der Quelle durchgeführt. 
                            // Die Klasse inputClassName sollte die selbstverständlich auch nochmal eingegeben werden.
                            classNames.ReloadClassNames();

                        }
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        classNames.Remove(nce.NewClassName);
                        trace.WriteError("Unauthorized file access to the Classnames file.", ex);
                        MessageBox.Show("Unauthorized file access to the Classnames file.", "DrabeTix ACT");
                        return;
                    }
                    catch (System.IO.IOException ex)
                    {
                        classNames.Remove(nce.NewClassName);
                        trace.WriteError("IO failed for the classnames file.", ex);
                        MessageBox.Show("IO failed for the classnames file.", "DrabeTix ACT");
                        return;
                    }
                }

                //now all samples of "samplesToChangeClass" get a new class name (and delete selectedClassNames!!)
                try
                {
                    engine.SetClassifierNeeded(true);
                    engine.UpdateDocuments(samplesToChangeClass.ToArray(), nce.NewClassName);

                    // The target is dropped from the classes to delete, so choosing the selected
                    // class itself as the target relabels to the same name and deletes nothing.
                    if (selectedClassNames.Contains(nce.NewClassName))
                    {
                        selectedClassNames.Remove(nce.NewClassName);
                    }
                    // An empty sample list is passed because UpdateDocuments has already moved the
                    // samples, so only the class entries go.
                    engine.ClassOverview.DeleteClasses(selectedClassNames, new List<int>());
                    // FinishTraining and Display run only after both the update and the delete
                    // succeed; a RepositoryIsReadOnlyException or SqlException skips them.
                    engine.FinishTraining();
                    this.Display();
                }
                catch (RepositoryIsReadOnlyException ree)
                {
                    trace.WriteError(ree.Message, ree);
                    MessageBox.Show(ree.Message, "DrabeTix ACT");
                }
                catch (SqlException ex)
                {
                    trace.WriteError("Could not update selected document(s).", ex);
                    MessageBox.Show("Could not update selected document(s). Reason:" +
                        Environment.NewLine + ex.Message, "DrabeTix ACT", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            
        }

        /// <summary>
        /// Follows the same sequence as changeClassToolStripMenuItem_Click, with the editor opened
        /// with its last argument set to true.
        /// </summary>
        private void mergeClassToToolStripMenuItem_Click(object sender, EventArgs e)
        {
            List<string> selectedClassNames = this.GetSelectedClassNames();
            if (selectedClassNames.Count == 0)
                return;

            List<int> samplesToChangeClass = engine.ClassOverview.GetSelectedSampleIDs(selectedClassNames);

            ClassNames classNames = engine.Parameters.ClassNames;

            NewClassEditor nce = new NewClassEditor(classNames, selectedClassNames.Count == 1 ? selectedClassNames[0] : "", true);
            nce.ShowDialog();
            if (nce.NewClassName != null)
            {
                if (!classNames.Contains(nce.NewClassName))
                {
                    //insert the new class
                    classNames.AddIfNotExists(nce.NewClassName);
                    try
                    {
                        if (!classNames.Save())
                        {
                            MessageBox.Show("The contents of the class list has been modified outside of your session." +
                                            Environment.NewLine + "The actual contents will be reloaded." + Environment.NewLine +
                                            "Please insert your class '" + nce.NewClassName + "' again, if necessary.",
                                            "DrabeTix ACT - Edit classes for training");
                            // Eintrag konnte im Zielordner nicht vorgenommen werden. 
                            // Einer anderen Instanz dieses Programmes hat eine Änderung schreibend durchgeführt. 
                            // Die zu speichernden Änderungen sind jetzt an der Quelle durchgeführt. 
                            // Die Klasse inputClassName sollte die selbstverständlich auch nochmal eingegeben werden.
                            classNames.ReloadClassNames();
                        }
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        // As in the change handler, the unsaved name is removed, and the method
                        // returns before any sample is relabelled.
                        classNames.Remove(nce.NewClassName);
                        trace.WriteError("Unauthorized file access to the Classnames file.", ex);
                        MessageBox.Show("Unauthorized file access to the Classnames file.", "DrabeTix ACT");
                        return;
                    }
                    catch (System.IO.IOException ex)
                    {
                        classNames.Remove(nce.NewClassName);
                        trace.WriteError("IO failed for the classnames file.", ex);
                        MessageBox.Show("IO failed for the classnames file.", "DrabeTix ACT");
                        return;
                    }
                }

                //now all samples of "samplesToChangeClass" get a new class name (and delete selectedClassNames!!)
                try
                {
                    engine.SetClassifierNeeded(true);
                    engine.UpdateDocuments(samplesToChangeClass.ToArray(), nce.NewClassName);

                    // Keeps the target class from being deleted when it is among the selected
                    // ones.
                    if (selectedClassNames.Contains(nce.NewClassName))
                    {
                        selectedClassNames.Remove(nce.NewClassName);
                    }
                    // Samples were already moved, so an empty sample list is passed and only the
                    // class entries are removed.
                    engine.ClassOverview.DeleteClasses(selectedClassNames, new List<int>());

                    engine.FinishTraining();
                    this.Display();
                }
                catch (RepositoryIsReadOnlyException ree)
                {
                    trace.WriteError(ree.Message, ree);
                    MessageBox.Show(ree.Message, "DrabeTix ACT");
                }
                catch (SqlException ex)
                {
                    trace.WriteError("Could not update selected document(s).", ex);
                    MessageBox.Show("Could not update selected document(s). Reason:" +
                        Environment.NewLine + ex.Message, "DrabeTix ACT", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Passes the selected names to the engine's class tree; with no selection it returns, and
        /// EnableContextMenu also disables the item then.
        /// </summary>
        private void addClassesToClassTreeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            List<string> selectedClassNames = this.GetSelectedClassNames();

            if (selectedClassNames.Count == 0)
                return;

            engine.EngineClassTree.AddClasses( selectedClassNames.ToArray() );
        }

        #region Component Designer generated code
        /// <summary>
        /// Designer-generated setup that creates the list, its five columns and the context menu,
        /// and wires the click, column-click and selection handlers. The AddRange order of the
        /// columns fixes the sub-item indices that the rest of the class reads.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ClassView));
            this.labelTitle = new System.Windows.Forms.Label();
            this.listViewClasses = new System.Windows.Forms.ListView();
            this.ClassName = new System.Windows.Forms.ColumnHeader();
            this.DocumentCount = new System.Windows.Forms.ColumnHeader();
            this.Trainable = new System.Windows.Forms.ColumnHeader();
            this.SpecificThresholds = new System.Windows.Forms.ColumnHeader();
            this.InClassTree = new System.Windows.Forms.ColumnHeader();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addClassToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.changeClassToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mergeClassToToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeClassToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemRemoveClassSpecificThersholds = new System.Windows.Forms.ToolStripMenuItem();
            this.toggleTrainabilityToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addClassesToClassTreeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelTitle
            // 
            this.labelTitle.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.labelTitle, "labelTitle");
            this.labelTitle.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelTitle.ForeColor = System.Drawing.SystemColors.Window;
            this.labelTitle.Name = "labelTitle";
            // 
            // listViewClasses
            // 
            this.listViewClasses.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ClassName,
            this.DocumentCount,
            this.Trainable,
            this.SpecificThresholds,
            this.InClassTree});
            this.listViewClasses.ContextMenuStrip = this.contextMenuStrip;
            resources.ApplyResources(this.listViewClasses, "listViewClasses");
            this.listViewClasses.FullRowSelect = true;
            this.listViewClasses.Name = "listViewClasses";
            this.listViewClasses.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.listViewClasses.UseCompatibleStateImageBehavior = false;
            this.listViewClasses.View = System.Windows.Forms.View.Details;
            this.listViewClasses.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listViewClasses_ColumnClick);
            this.listViewClasses.SelectedIndexChanged += new System.EventHandler(this.listViewClasses_SelectedIndexChanged);
            // 
            // ClassName
            // 
            resources.ApplyResources(this.ClassName, "ClassName");
            // 
            // DocumentCount
            // 
            resources.ApplyResources(this.DocumentCount, "DocumentCount");
            // 
            // Trainable
            // 
            resources.ApplyResources(this.Trainable, "Trainable");
            // 
            // SpecificThresholds
            // 
            resources.ApplyResources(this.SpecificThresholds, "SpecificThresholds");
            // 
            // InClassTree
            // 
            resources.ApplyResources(this.InClassTree, "InClassTree");
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addClassToolStripMenuItem,
            this.changeClassToolStripMenuItem,
            this.mergeClassToToolStripMenuItem,
            this.removeClassToolStripMenuItem,
            this.toolStripMenuItemRemoveClassSpecificThersholds,
            this.toggleTrainabilityToolStripMenuItem,
            this.addClassesToClassTreeToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
            // 
            // addClassToolStripMenuItem
            // 
            this.addClassToolStripMenuItem.Name = "addClassToolStripMenuItem";
            resources.ApplyResources(this.addClassToolStripMenuItem, "addClassToolStripMenuItem");
            this.addClassToolStripMenuItem.Click += new System.EventHandler(this.addClassToolStripMenuItem_Click);
            // 
            // changeClassToolStripMenuItem
            // 
            resources.ApplyResources(this.changeClassToolStripMenuItem, "changeClassToolStripMenuItem");
            this.changeClassToolStripMenuItem.Name = "changeClassToolStripMenuItem";
            this.changeClassToolStripMenuItem.Click += new System.EventHandler(this.changeClassToolStripMenuItem_Click);
            // 
            // mergeClassToToolStripMenuItem
            // 
            resources.ApplyResources(this.mergeClassToToolStripMenuItem, "mergeClassToToolStripMenuItem");
            this.mergeClassToToolStripMenuItem.Name = "mergeClassToToolStripMenuItem";
            this.mergeClassToToolStripMenuItem.Click += new System.EventHandler(this.mergeClassToToolStripMenuItem_Click);
            // 
            // removeClassToolStripMenuItem
            // 
            resources.ApplyResources(this.removeClassToolStripMenuItem, "removeClassToolStripMenuItem");
            this.removeClassToolStripMenuItem.Name = "removeClassToolStripMenuItem";
            this.removeClassToolStripMenuItem.Click += new System.EventHandler(this.removeClassToolStripMenuItem_Click);
            // 
            // toolStripMenuItemRemoveClassSpecificThersholds
            // 
            resources.ApplyResources(this.toolStripMenuItemRemoveClassSpecificThersholds, "toolStripMenuItemRemoveClassSpecificThersholds");
            this.toolStripMenuItemRemoveClassSpecificThersholds.Name = "toolStripMenuItemRemoveClassSpecificThersholds";
            this.toolStripMenuItemRemoveClassSpecificThersholds.Click += new System.EventHandler(this.toolStripMenuItemRemoveClassSpecificThersholds_Click);
            // 
            // toggleTrainabilityToolStripMenuItem
            // 
            resources.ApplyResources(this.toggleTrainabilityToolStripMenuItem, "toggleTrainabilityToolStripMenuItem");
            this.toggleTrainabilityToolStripMenuItem.Name = "toggleTrainabilityToolStripMenuItem";
            this.toggleTrainabilityToolStripMenuItem.Click += new System.EventHandler(this.toggleTrainabilityToolStripMenuItem_Click);
            // 
            // addClassesToClassTreeToolStripMenuItem
            // 
            resources.ApplyResources(this.addClassesToClassTreeToolStripMenuItem, "addClassesToClassTreeToolStripMenuItem");
            this.addClassesToClassTreeToolStripMenuItem.Name = "addClassesToClassTreeToolStripMenuItem";
            this.addClassesToClassTreeToolStripMenuItem.Click += new System.EventHandler(this.addClassesToClassTreeToolStripMenuItem_Click);
            // 
            // ClassView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listViewClasses);
            this.Controls.Add(this.labelTitle);
            this.Name = "ClassView";
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
