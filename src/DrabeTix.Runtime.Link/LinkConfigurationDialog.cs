/*
 * Hosts a LinkConfigurationControl in a modal form with OK and Cancel buttons. The property and
 * the registration methods pass straight through to that embedded control, so editors must be
 * registered before LinkConfiguration is set. OK can optionally run the control's check first and
 * keeps the form open if that check throws. Cancel closes through the button's preset
 * DialogResult.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DrabeTix.Runtime.Link
{
  public class LinkConfigurationDialog : Form
  {
    #region Methods

    public LinkConfigurationDialog()
    {
      InitializeComponent();
    }

    #endregion

    #region Properties

    /// <summary>
    /// The getter yields null while no editor is shown. The setter throws when no editor is
    /// registered for the value's custom configuration type, and it ignores a null value or one
    /// whose CustomLinkConfiguration is null.
    /// </summary>
    public LinkConfiguration LinkConfiguration
    {
      get
      {
        return this.linkConfigurationControl.LinkConfiguration;
      }
      set
      {
        this.linkConfigurationControl.LinkConfiguration = value;
      }
    }

    private bool checkConfiguration = false;
    /// <summary>
    /// When true, OK first runs CheckLinkConfiguration. The default is false, which accepts without
    /// checking.
    /// </summary>
    public bool CheckConfiguration
    {
      get
      {
        return this.checkConfiguration;
      }
      set
      {
        this.checkConfiguration = value;
      }
    }

    #endregion

    #region Methods (public)

    public void RegisterConfigurationControl<T>(string displayName, T control)
      where T : Control, ICustomLinkConfigurationProvider
    {
      this.linkConfigurationControl.RegisterConfigurationControl(displayName, control);
    }

    public void RemoveConfigurationControl(string displayName)
    {
      this.linkConfigurationControl.RemoveConfigurationControl(displayName);
    }

    public void ClearConfigurationControls()
    {
      this.linkConfigurationControl.ClearConfigurationControls();
    }

    #endregion

    #region EventHandlers

    private void button_Ok_Click(object sender, EventArgs e)
    {
      if (checkConfiguration)
      {
        try
        {
          // This returns silently if no editor is shown, so OK still succeeds with nothing
          // selected.
          this.linkConfigurationControl.CheckLinkConfiguration();
        }
        catch (Exception ex)
        {
          MessageBox.Show(ex.Message);
          // Returning without setting DialogResult keeps the form open, so the user can correct
          // the input.
          return;
        }
      }

      // The OK button has no preset DialogResult, so this assignment is the only way the form
      // reports OK.
      DialogResult = DialogResult.OK;
      Close();
    }

  #endregion
    private IContainer components;
    private LinkConfigurationControl linkConfigurationControl;
    private System.Windows.Forms.Button button_Cancel;
    private System.Windows.Forms.Button button_Ok;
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
      ComponentResourceManager resources = new ComponentResourceManager(typeof(LinkConfigurationDialog));
      this.button_Cancel = new System.Windows.Forms.Button();
      this.button_Ok = new System.Windows.Forms.Button();
      this.linkConfigurationControl = new LinkConfigurationControl();
      this.SuspendLayout();
      // 
      // button_Cancel
      // 
      resources.ApplyResources(this.button_Cancel, "button_Cancel");
      this.button_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.button_Cancel.Name = "button_Cancel";
      this.button_Cancel.UseVisualStyleBackColor = true;
      // 
      // button_Ok
      // 
      resources.ApplyResources(this.button_Ok, "button_Ok");
      this.button_Ok.Name = "button_Ok";
      this.button_Ok.UseVisualStyleBackColor = true;
      this.button_Ok.Click += new EventHandler(this.button_Ok_Click);
      // 
      // linkConfigurationControl
      // 
      resources.ApplyResources(this.linkConfigurationControl, "linkConfigurationControl");
      this.linkConfigurationControl.Name = "linkConfigurationControl";
      // 
      // LinkConfigurationDialog
      // 
      this.AcceptButton = this.button_Ok;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = AutoScaleMode.Font;
      this.CancelButton = this.button_Cancel;
      this.Controls.Add(this.button_Ok);
      this.Controls.Add(this.button_Cancel);
      this.Controls.Add(this.linkConfigurationControl);
      this.Name = "LinkConfigurationDialog";
      this.ResumeLayout(false);

    }

    #endregion

  }
}
