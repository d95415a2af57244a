/*
 * Shows one training resource in a WinForms user control: its name, its sample ID and active flag,
 * and its class in an auto-complete combo box. From the control the user can train the resource,
 * delete it, save it for self-learning, or page through the document list. The ActResource setter
 * loads a resource into the controls and calls SetValue to copy its DisplayClass into the combo.
 * Combo text and selection events write back into DisplayClass and recompute the buttons through
 * UpdateTrainButton. Train, Delete and paging hand off to the resource and its ActResources
 * collection, turning file, repository and SQL exceptions into traced errors and message boxes.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using DrabeTix.Act.Design.AutoCompleteComboBox;
using TraceManager = DrabeTix.Diagnostics.Tracing.TraceManager;
using ITrace = DrabeTix.Diagnostics.Tracing.ITrace;
using System.Data.SqlClient;
using System.IO;
using DrabeTix.Act.Engine;
using MessageBoxException = DrabeTix.Act.Engine.MessageBoxException;



namespace DrabeTix.Act.Design.Training
{
    public class Content : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Shared tracer for all instances; every handler below logs through it before showing a
        /// message box, except for MessageBoxException, which is only shown.
        /// </summary>
        private static readonly ITrace trace = TraceManager.GetTracer(typeof(Content));
        private System.Windows.Forms.Button buttonTrain;
        private System.Windows.Forms.Button buttonDelete;
        private System.Windows.Forms.ToolTip toolTipContent;
        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.Label labelName2;
        private System.Windows.Forms.TextBox textBoxName;
        private System.Windows.Forms.TextBox textBoxRepositoryId;
        private System.Windows.Forms.Label labelSampleID;
        private System.Windows.Forms.ImageList imageListContent;
        internal AutoCompleteComboBox.AutoCompleteComboBox autoCompleteComboBox;
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private CheckBox checkBoxActive;
        private System.Windows.Forms.Button buttonSaveForActSelfLearner;
        /// <summary>
        /// True only when the diagnose setting "InactiveDocuments" exists; decides whether the
        /// active check box may be shown for trained samples.
        /// </summary>
        private bool showActivity;
        /// <summary>
        /// Re-entrancy flag for SetValue, set only while the combo text is being overwritten from
        /// the resource.
        /// </summary>
        private bool settingValue = false;

        /// <summary>
        /// Resource currently shown. Most handlers dereference it without a null check, so it must
        /// be assigned before the user interacts with the control.
        /// </summary>
        private ActResource actResource = null;

        public Content()
        {

            InitializeComponent();
            // Handlers are attached after InitializeComponent, so the designer's initial combo
            // text and items do not reach a resource that is still null.
            autoCompleteComboBox.ItemSelected += new EventHandler(autoCompleteComboBox1_ItemSelected);
            autoCompleteComboBox.TextChanged += new EventHandler(autoCompleteComboBox1_TextChanged);
            autoCompleteComboBox.KeyDown += new KeyEventHandler(autoCompleteComboBox1_KeyDown);
            // Only the presence of the setting matters; its value is not read.
            if (Configuration.DiagnoseSetting("InactiveDocuments") != null)
            {
                showActivity = true;
            }
            checkBoxActive.Visible = showActivity;
        }

        /// <summary>
        /// Paging with PageUp/PageDown is allowed only for these two resource kinds, not for
        /// trained neighbor samples.
        /// </summary>
        private bool IsSampleOrCandidate() =>
            actResource is ActSampleResource || actResource is ActTrainDocumentResource;

        /// <summary>
        /// Keyboard shortcuts in the class combo: Return trains and refocuses, PageDown/PageUp move
        /// through the document list, Ctrl+Delete deletes.
        /// </summary>
        private void autoCompleteComboBox1_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Return:
                    Train();
                    FocusClassCombo();
                    e.Handled = true;
                    break;
                case Keys.Next:
                    if (!IsSampleOrCandidate())
                    {
                        // Returning here leaves e.Handled false, so the key keeps its normal combo
                        // behaviour.
                        return;
                    }
                    // ActiveResource is a zero-based index. With DocumentCount 5 and
                    // ActiveResource 4, 4 + 1 == 5, so the user is told the end is reached and
                    // nothing moves.
                    if (actResource.ActResources.ActiveResource + 1 == actResource.ActResources.DocumentCount)
                    {
                        System.Windows.Forms.MessageBox.Show("Last document reached.", "DrabeTix ACT");
                    }
                    else
                    {
                        try
                        {
                            actResource.ActResources.MoveSelectedDocument(DrabeTix.Act.Design.Training.Move.Next);
                        }
                        catch (UnauthorizedAccessException ex)
                        {
                            trace.WriteError("Unauthorized file access in training a document.", ex);
                            System.Windows.Forms.MessageBox.Show("Unauthorized file access in training a document.", "DrabeTix ACT");
                        }
                        catch (IOException ex)
                        {
                            trace.WriteError("File IO problems in training a document.", ex);
                            System.Windows.Forms.MessageBox.Show("File IO problems in training a document.", "DrabeTix ACT");
                        }
                        catch (SqlException ex)
                        {
                            trace.WriteError("Could not train document.", ex);
                            System.Windows.Forms.MessageBox.Show("Could not train document. Reason:" + Environment.NewLine + ex.Message, "DrabeTix ACT", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            // After an SQL error the key is left unhandled. After file errors,
                            // control falls through and still marks it handled.
                            return;
                        }
                    }
                    e.Handled = true;
                    break;
                case Keys.Prior:
                    if (!IsSampleOrCandidate())
                    {
                        return;
                    }
                    // Index 0 is the first document, so PageUp stops here with a message instead
                    // of moving.
                    if (actResource.ActResources.ActiveResource == 0)
                    {
                        System.Windows.Forms.MessageBox.Show("First document reached.", "DrabeTix ACT");
                    }
                    else
                    {
                        try
                        {
                            actResource.ActResources.MoveSelectedDocument(DrabeTix.Act.Design.Training.Move.Previous);
                        }
                        catch (UnauthorizedAccessException ex)
                        {
                            trace.WriteError("Unauthorized file access in training a document.", ex);
                            System.Windows.Forms.MessageBox.Show("Unauthorized file access in training a document.", "DrabeTix ACT");
                        }
                        catch (IOException ex)
                        {
                            trace.WriteError("File IO problems in training a document.", ex);
                            System.Windows.Forms.MessageBox.Show("File IO problems in training a document.", "DrabeTix ACT");
                        }
                        catch (SqlException ex)
                        {
                            trace.WriteError("Could not train document.", ex);
                            System.Windows.Forms.MessageBox.Show("Could not train document. Reason:" + Environment.NewLine + ex.Message, "DrabeTix ACT", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            return;
                        }
                    }
                    e.Handled = true;
                    break;
                case Keys.Delete:
                    // Delete without Ctrl is not handled, so it still deletes text in the combo.
                    if (e.Control)
                    {
                        Delete();
                        e.Handled = true;
                    }
                    break;
    }
}

/// <summary> 
/// Verwendete Ressourcen bereinigen.
/// </summary>
protected override void Dispose( bool disposing )
{
    // Only the designer container, which holds the tooltip and image list, is disposed here; child
    // controls are disposed by the base class.
    if( disposing )
    {
        if( components != null )
            components.Dispose();
    }
    base.Dispose( disposing );
}

#region Vom Komponenten-Designer generierter Code
/// <summary> 
/// Erforderliche Methode für die Designerunterstützung. 
/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
/// </summary>
private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Content));
        this.buttonTrain = new System.Windows.Forms.Button();
        this.buttonDelete = new System.Windows.Forms.Button();
        this.toolTipContent = new System.Windows.Forms.ToolTip(this.components);
        this.buttonSaveForActSelfLearner = new System.Windows.Forms.Button();
        this.imageListContent = new System.Windows.Forms.ImageList(this.components);
        this.labelName = new System.Windows.Forms.Label();
        this.labelName2 = new System.Windows.Forms.Label();
        this.textBoxName = new System.Windows.Forms.TextBox();
        this.textBoxRepositoryId = new System.Windows.Forms.TextBox();
        this.labelSampleID = new System.Windows.Forms.Label();
        this.checkBoxActive = new System.Windows.Forms.CheckBox();
        this.autoCompleteComboBox = new DrabeTix.Act.Design.AutoCompleteComboBox.AutoCompleteComboBox();
        this.SuspendLayout();
        // 
        // buttonTrain
        // 
        resources.ApplyResources(this.buttonTrain, "buttonTrain");
        this.buttonTrain.Name = "buttonTrain";
        this.toolTipContent.SetToolTip(this.buttonTrain, resources.GetString("buttonTrain.ToolTip"));
        this.buttonTrain.Click += new System.EventHandler(this.buttonTrain_Click);
        // 
        // buttonDelete
        // 
        resources.ApplyResources(this.buttonDelete, "buttonDelete");
        this.buttonDelete.Name = "buttonDelete";
        this.toolTipContent.SetToolTip(this.buttonDelete, resources.GetString("buttonDelete.ToolTip"));
        this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
        // 
        // toolTipContent
        // 
        this.toolTipContent.ShowAlways = true;
        // 
        // buttonSaveForActSelfLearner
        // 
        resources.ApplyResources(this.buttonSaveForActSelfLearner, "buttonSaveForActSelfLearner");
        this.buttonSaveForActSelfLearner.Name = "buttonSaveForActSelfLearner";
        this.toolTipContent.SetToolTip(this.buttonSaveForActSelfLearner, resources.GetString("buttonSaveForActSelfLearner.ToolTip"));
        this.buttonSaveForActSelfLearner.Click += new System.EventHandler(this.buttonSaveForActSelfLearner_Click);
        // 
        // imageListContent
        // 
        this.imageListContent.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListContent.ImageStream")));
        this.imageListContent.TransparentColor = System.Drawing.Color.Transparent;
        this.imageListContent.Images.SetKeyName(0, "");
        this.imageListContent.Images.SetKeyName(1, "");
        // 
        // labelName
        // 
        this.labelName.FlatStyle = System.Windows.Forms.FlatStyle.System;
        resources.ApplyResources(this.labelName, "labelName");
        this.labelName.Name = "labelName";
        // 
        // labelName2
        // 
        this.labelName2.FlatStyle = System.Windows.Forms.FlatStyle.System;
        resources.ApplyResources(this.labelName2, "labelName2");
        this.labelName2.Name = "labelName2";
        // 
        // textBoxName
        // 
        resources.ApplyResources(this.textBoxName, "textBoxName");
        this.textBoxName.Name = "textBoxName";
        this.textBoxName.ReadOnly = true;
        this.textBoxName.TabStop = false;
        // 
        // textBoxRepositoryId
        // 
        resources.ApplyResources(this.textBoxRepositoryId, "textBoxRepositoryId");
        this.textBoxRepositoryId.Name = "textBoxRepositoryId";
        this.textBoxRepositoryId.ReadOnly = true;
        this.textBoxRepositoryId.TabStop = false;
        // 
        // labelSampleID
        // 
        resources.ApplyResources(this.labelSampleID, "labelSampleID");
        this.labelSampleID.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.labelSampleID.Name = "labelSampleID";
        // 
        // checkBoxActive
        // 
        resources.ApplyResources(this.checkBoxActive, "checkBoxActive");
        this.checkBoxActive.BackColor = System.Drawing.Color.Transparent;
        this.checkBoxActive.Name = "checkBoxActive";
        this.checkBoxActive.UseVisualStyleBackColor = false;
        this.checkBoxActive.CheckedChanged += new System.EventHandler(this.checkBoxActive_CheckedChanged);
        this.checkBoxActive.KeyDown += new System.Windows.Forms.KeyEventHandler(this.checkBoxActive_KeyDown);
        // 
        // autoCompleteComboBox
        // 
        resources.ApplyResources(this.autoCompleteComboBox, "autoCompleteComboBox");
        this.autoCompleteComboBox.DropDownHeight = 200;
        this.autoCompleteComboBox.Items = ((System.Collections.ArrayList)(resources.GetObject("autoCompleteComboBox.Items")));
        this.autoCompleteComboBox.Name = "autoCompleteComboBox";
        // 
        // Content
        // 
        this.Controls.Add(this.buttonSaveForActSelfLearner);
        this.Controls.Add(this.checkBoxActive);
        this.Controls.Add(this.autoCompleteComboBox);
        this.Controls.Add(this.textBoxRepositoryId);
        this.Controls.Add(this.labelSampleID);
        this.Controls.Add(this.textBoxName);
        this.Controls.Add(this.labelName2);
        this.Controls.Add(this.buttonDelete);
        this.Controls.Add(this.buttonTrain);
        this.Controls.Add(this.labelName);
        this.Name = "Content";
        resources.ApplyResources(this, "$this");
        this.ResumeLayout(false);
        this.PerformLayout();

    }
    #endregion

    /// <summary>
    /// Replaces the class list with a copy of the array. If the current text is not in the new
    /// list, it is cleared: text "Letter" with new classes {"Invoice"} becomes "", which through
    /// TextChanged also sets DisplayClass to "".
    /// </summary>
    public void SetClasses(string[] classes)
    {
        autoCompleteComboBox.Items = new System.Collections.ArrayList(classes);
        if (!autoCompleteComboBox.Items.Contains(autoCompleteComboBox.Text))
        {
            autoCompleteComboBox.Text = "";
        }
    }

    /// <summary>
    /// Pushes the resource's DisplayClass into the combo. The resulting TextChanged finds both
    /// values equal and returns without writing back.
    /// </summary>
    private void SetValue()
    {
        if (!settingValue)
        {
            try
            {
                settingValue = true;
                autoCompleteComboBox.Text = actResource.DisplayClass;
            }
            finally
            {
                settingValue = false;
            }
        }
        // Runs even when the guard skipped the update, so button state always follows the current
        // text.
        UpdateTrainButton();
    }

    /// <summary>
    /// Assigning a resource rebuilds the whole display for it; the getter returns the stored
    /// reference unchanged.
    /// </summary>
    internal ActResource ActResource
    {
        get
        {
            return actResource;
        }
        set
        {
            // Cleared first so that setting checkBoxActive.Checked below, which raises
            // CheckedChanged, does not write the flag back into the previous resource.
            actResource = null;
            ActResource actResourceNewValue = value;
            // A neighbor resource is an already trained sample: its SampleID is shown in invariant
            // culture and its active flag is loaded.
            if (actResourceNewValue is ActNeighborResource)
            {
                textBoxRepositoryId.Text = ((ActNeighborResource) actResourceNewValue).SampleID.ToString(System.Globalization.CultureInfo.InvariantCulture);
                labelSampleID.Text = "SampleID:";
                textBoxRepositoryId.Visible = true;
                checkBoxActive.Checked = ((ActNeighborResource) actResourceNewValue).Active;
                checkBoxActive.Visible = showActivity;
            }
            else
            {
                // Every other resource counts as untrained, so the ID box and active check box are
                // hidden.
                labelSampleID.Text = "not trained.";
                textBoxRepositoryId.Visible = false;
                checkBoxActive.Visible = false;
            }
            // The new value must not be null, since its Name is read here.
            textBoxName.Text = actResourceNewValue.Name;

            // Stored only after the controls are filled, then SetValue syncs the class combo and
            // buttons.
            actResource = actResourceNewValue;
            SetValue();
        }
    }

    public void FocusClassCombo()
    {
        autoCompleteComboBox.Focus();
    }


    /// <summary>
    /// Clears only the displayed fields; actResource is left as it is, and clearing the combo text
    /// raises TextChanged, which reads it.
    /// </summary>
    public void Reset()
    {
        textBoxName.Text = "";
        autoCompleteComboBox.Text = "";
        labelSampleID.Text = "";
        textBoxRepositoryId.Visible = false;
    }


    /// <summary>
    /// Setting this raises the combo's TextChanged, which copies the text into the resource's
    /// DisplayClass.
    /// </summary>
    public string AutoCompleteComboBoxText
    {
        get
        {
            return autoCompleteComboBox.Text;
        }
        set
        {
            autoCompleteComboBox.Text = value;
        }
    }

    /// <summary>
    /// Both action buttons are enabled only when the combo text exactly equals one of the list
    /// items (ArrayList.Contains with string equality, so case matters).
    /// </summary>
    private void UpdateTrainButton()
    {
        buttonSaveForActSelfLearner.Enabled = buttonTrain.Enabled = autoCompleteComboBox.Items.Contains(autoCompleteComboBox.Text);
        // The save button's visibility is reset here on every update, overriding any earlier
        // ShowSaveForActSelfLearnerButton call.
        buttonSaveForActSelfLearner.Visible = actResource is ActTrainDocumentResource;
    }

    /// <summary>
    /// Refuses to train when DisplayClass is empty or the typed text is not a known class, showing
    /// why. Otherwise it calls actResource.Train under a wait cursor that the finally block always
    /// restores.
    /// </summary>
    public void Train()
    {
        if (String.IsNullOrEmpty(actResource.DisplayClass))
        {
            System.Windows.Forms.MessageBox.Show("Empty class name is not allowed. No action.", "DrabeTix ACT");
            return;
        }
        if (!autoCompleteComboBox.Items.Contains(autoCompleteComboBox.Text))
        {
            System.Windows.Forms.MessageBox.Show(autoCompleteComboBox.Text + " is an invalid class name. No action.", "DrabeTix ACT");
            return;
        }
        try
        {
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            actResource.Train();
        }
        catch (MessageBoxException ex)
        {
            // MessageBoxException carries text meant for the user, so it is shown without being
            // traced.
            System.Windows.Forms.MessageBox.Show(ex.Message, "DrabeTix ACT");
        }
        catch (RepositoryIsReadOnlyException ex)
        {
            trace.WriteError(ex.Message, ex);
            System.Windows.Forms.MessageBox.Show(ex.Message, "DrabeTix ACT");
        }
        catch (UnauthorizedAccessException ex)
        {
            trace.WriteError("Unauthorized file access in training a document.", ex);
            System.Windows.Forms.MessageBox.Show("Unauthorized file access in training a document.", "DrabeTix ACT");
        }
        catch (IOException ex)
        {
            trace.WriteError("File IO problems in training a document.", ex);
            System.Windows.Forms.MessageBox.Show("File IO problems in training a document.", "DrabeTix ACT");
        }
        catch (SqlException ex)
        {
            trace.WriteError("Could not train document.", ex);
            System.Windows.Forms.MessageBox.Show("Could not train document. Reason:" + Environment.NewLine + ex.Message, "DrabeTix ACT", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
        catch (ActException ex)
        {
            trace.WriteError("Could not train document.", ex);
            System.Windows.Forms.MessageBox.Show("Could not train document. Reason:" + Environment.NewLine + ex.Message, "DrabeTix ACT", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
        finally
        {
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }
    }

    /// <summary>
    /// Reports the button state computed by UpdateTrainButton, so callers can apply the same rule
    /// as the button.
    /// </summary>
    public bool TrainEnabled() => buttonTrain.Enabled;

    private void buttonTrain_Click(object sender, System.EventArgs e)
    {
        Train();
        // Focus returns to the combo so the next class can be typed right away.
        FocusClassCombo();
    }

    /// <summary>
    /// Only lasts until the next UpdateTrainButton call, which sets visibility from the resource
    /// type again.
    /// </summary>
    public void ShowSaveForActSelfLearnerButton(bool show)
    {
        buttonSaveForActSelfLearner.Visible = show;
    }

    /// <summary>
    /// Only ActTrainDocumentResource supports this; other resources return silently. It runs the
    /// same class checks as Train and then asks for a target file.
    /// </summary>
    public void SaveForActSelfLearner()
    {
        if (!(actResource is ActTrainDocumentResource trainResource)) { return; }
        if (string.IsNullOrEmpty(actResource.DisplayClass))
        {
            System.Windows.Forms.MessageBox.Show("Empty class name is not allowed. No action.", "DrabeTix ACT");
            return;
        }
        if (!autoCompleteComboBox.Items.Contains(autoCompleteComboBox.Text))
        {
            System.Windows.Forms.MessageBox.Show(autoCompleteComboBox.Text + " is an invalid class name. No action.", "DrabeTix ACT");
            return;
        }
        try
        {
            // The file name is preset to the resource name plus ".data", e.g. "scan01.data" for a
            // resource named "scan01".
            var saveFileDialog = new System.Windows.Forms.SaveFileDialog
            {
                RestoreDirectory = true,
                Title = "Save for ART self learning",
                Filter = "Data files (*.data)|*.data|XML files (*.xml)|*.xml|All files (*.*)|*.*",
                FileName = actResource.Name + ".data"
            };
            // Cancelling the dialog saves nothing; any exception from the dialog or the save is
            // shown but not traced.
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                trainResource.SaveForActSelfLearner(saveFileDialog.FileName);
            }
        }
        catch (Exception ex)
        {
            System.Windows.Forms.MessageBox.Show(ex.Message, "DrabeTix ACT");
        }
    }

    private void buttonSaveForActSelfLearner_Click(object sender, EventArgs e)
    {
        SaveForActSelfLearner();
    }

    /// <summary>
    /// Asks for confirmation first; only an explicit No aborts. The delete then runs under the same
    /// cursor and error handling as Train, minus the ActException handler.
    /// </summary>
    public void Delete()
    {
        if (System.Windows.Forms.MessageBox.Show("Do you really want to delete this document?", "DrabeTix ACT Training", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
        {
            return;
        }
        try
        {
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            actResource.Delete();
        }
        catch (MessageBoxException ex)
        {
            System.Windows.Forms.MessageBox.Show(ex.Message, "DrabeTix ACT");
        }
        catch (RepositoryIsReadOnlyException ex)
        {
            trace.WriteError(ex.Message, ex);
            System.Windows.Forms.MessageBox.Show(ex.Message, "DrabeTix ACT");
        }
        catch (UnauthorizedAccessException ex)
        {
            trace.WriteError("Unauthorized file access in training a document.", ex);
            System.Windows.Forms.MessageBox.Show("Unauthorized file access in training a document.", "DrabeTix ACT");
        }
        catch (IOException ex)
        {
            trace.WriteError("File IO problems in training a document.", ex);
            System.Windows.Forms.MessageBox.Show("File IO problems in training a document.", "DrabeTix ACT");
        }
        catch (SqlException ex)
        {
            trace.WriteError("Could not train document.", ex);
            System.Windows.Forms.MessageBox.Show("Could not train document. Reason:" + Environment.NewLine + ex.Message, "DrabeTix ACT", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
        finally
        {
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }
    }

    /// <summary>
    /// Mirrors the delete button's Enabled state for callers.
    /// </summary>
    public bool DeleteEnabled() => buttonDelete.Enabled;

    private void buttonDelete_Click(object sender, System.EventArgs e)
    {
        Delete();
        // Focus stays on the delete button after the action.
        buttonDelete.Focus();
    }

    /// <summary>
    /// Advances to the next document unless the resource is a trained neighbor sample; unlike
    /// PageDown, it does not check for the last document.
    /// </summary>
    private void buttonDefault_Click(object sender, System.EventArgs e)
    {
        if (!(actResource is ActNeighborResource))
        {
            try
            {
                actResource.ActResources.MoveSelectedDocument(DrabeTix.Act.Design.Training.Move.Next);
            }
            catch (UnauthorizedAccessException ex)
            {
                trace.WriteError("Unauthorized file access in training a document.", ex);
                System.Windows.Forms.MessageBox.Show("Unauthorized file access in training a document.", "DrabeTix ACT");
            }
            catch (IOException ex)
            {
                trace.WriteError("File IO problems in training a document.", ex);
                System.Windows.Forms.MessageBox.Show("File IO problems in training a document.", "DrabeTix ACT");
            }
            catch (SqlException ex)
            {
                trace.WriteError("Could not train document.", ex);
                System.Windows.Forms.MessageBox.Show("Could not train document. Reason:" + Environment.NewLine + ex.Message, "DrabeTix ACT", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
    }



    private void autoCompleteComboBox1_ItemSelected(object sender, EventArgs e)
    {
        // The combo raises ItemSelected with StringItemSelectedEventArgs, whose Item is the chosen
        // class name; the cast relies on that.
        var args = (StringItemSelectedEventArgs)e;
        actResource.DisplayClass = args.Item;
        UpdateTrainButton();
    }

    private void autoCompleteComboBox1_TextChanged(object sender, EventArgs e)
    {
        // Skips the write when nothing changed, e.g. when SetValue has just copied DisplayClass
        // into the combo.
        if (actResource.DisplayClass == autoCompleteComboBox.Text)
        {
            return;
        }
        actResource.DisplayClass = autoCompleteComboBox.Text;
        UpdateTrainButton();
    }

    private void checkBoxActive_CheckedChanged(object sender, EventArgs e)
    {
        // The check box is repainted at once so the new state is visible before the resource call.
        checkBoxActive.Refresh();
        // Null while the ActResource setter is loading the flag, so loading does not write it
        // back. The cast relies on the box being visible only for neighbor resources.
        if (actResource != null)
        {
            ((ActNeighborResource)actResource).SetState(checkBoxActive.Checked);
        }
    }

    private void checkBoxActive_KeyDown(object sender, KeyEventArgs e)
    {
        // Return on the check box trains like the Train button but leaves focus where it is.
        if (e.KeyCode == Keys.Return)
        {
            Train();
            e.Handled = true;
        }
    }
}
}
