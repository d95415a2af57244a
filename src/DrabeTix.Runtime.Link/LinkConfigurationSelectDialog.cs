/*
 * Shows the given configuration names in a list box and lets the user pick one of them. OK is
 * enabled only while an item is selected. Either the OK button or a double click on an item
 * accepts the choice. LinkConfigurationControl fills ConfigurationNames with its registered
 * display names, shows this form modally, and reads SelectedConfigurationName only after
 * DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

namespace DrabeTix.Runtime.Link
{
  internal class LinkConfigurationSelectDialog : Form
  {
    #region Fields

    private string[] configurationNames = null;
    private IContainer components;
    private Button button_Ok;
    private Button button_Cancel;
    private ListBox listBox;

    #endregion

    #region Constructors

    public LinkConfigurationSelectDialog()
    {
      InitializeComponent();
      UpdateControls();
    }

    #endregion

    #region Properties

    private void UpdateControls()
    {
      // Runs at construction, when nothing is selected yet, after the names are replaced, and on
      // every selection change.
      button_Ok.Enabled = this.SelectedConfigurationName != null;
    }

    public string[] ConfigurationNames
    {
      get
      {
        return this.configurationNames;
      }
      set
      {
        // Null becomes an empty array, so the list is cleared. Before the first assignment, the
        // getter returns null.
        this.configurationNames = value == null ? new string[0] : value;

        this.listBox.Items.Clear();
        this.listBox.Items.AddRange(this.configurationNames);

        UpdateControls();
      }
    }

    public string SelectedConfigurationName
    {
      get
      {
        // The `as` cast yields null when nothing is selected.
        return this.listBox.SelectedItem as string;
      }
    }

    #endregion

    #region EventHandlers

    private void listBox_SelectedIndexChanged(object sender, EventArgs e)
    {
      UpdateControls();
    }

    private void listBox_DoubleClick(object sender, EventArgs e)
    {
      if (SelectedConfigurationName != null)
      {
        AcceptSelection();
      }
    }

    private void button_Ok_Click(object sender, EventArgs e)
    {
      AcceptSelection();
    }

    #endregion

    private void AcceptSelection()
    {
      // Assigning DialogResult closes the modal form. Cancel is chosen when no item is selected.
      DialogResult = (SelectedConfigurationName == null ? DialogResult.Cancel : DialogResult.OK);
    }

    #region Disposal / Layout Manager

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(LinkConfigurationSelectDialog));
      this.button_Ok = new Button();
      this.button_Cancel = new Button();
      this.listBox = new ListBox();
      this.SuspendLayout();
      // 
      // button_Ok
      // 
      resources.ApplyResources(this.button_Ok, "button_Ok");
      this.button_Ok.Name = "button_Ok";
      this.button_Ok.UseVisualStyleBackColor = true;
      this.button_Ok.Click += new EventHandler(this.button_Ok_Click);
      // 
      // button_Cancel
      // 
      resources.ApplyResources(this.button_Cancel, "button_Cancel");
      this.button_Cancel.DialogResult = DialogResult.Cancel;
      this.button_Cancel.Name = "button_Cancel";
      this.button_Cancel.UseVisualStyleBackColor = true;
      // 
      // listBox
      // 
      this.listBox.FormattingEnabled = true;
      resources.ApplyResources(this.listBox, "listBox");
      this.listBox.Name = "listBox";
      this.listBox.SelectedIndexChanged += new EventHandler(this.listBox_SelectedIndexChanged);
      this.listBox.DoubleClick += new EventHandler(this.listBox_DoubleClick);
      // 
      // LinkConfigurationSelectDialog
      // 
      this.AcceptButton = this.button_Ok;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = AutoScaleMode.Font;
      this.CancelButton = this.button_Cancel;
      this.Controls.Add(this.listBox);
      this.Controls.Add(this.button_Cancel);
      this.Controls.Add(this.button_Ok);
      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.Name = "LinkConfigurationSelectDialog";
      this.ShowInTaskbar = false;
      this.ResumeLayout(false);

    }

    #endregion
  }
}
