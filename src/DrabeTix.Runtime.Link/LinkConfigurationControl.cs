using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DrabeTix.Runtime.Link
{
  /// <summary>
  /// Panel that shows one registered settings editor at a time in the right pane, with a link in
  /// the left pane for choosing another kind. Three dictionaries map name to type, type to name and
  /// type to editor, and are kept in step so each name, type and editor belongs to one entry only.
  /// </summary>
  public class LinkConfigurationControl : UserControl
  {
    #region Fields

    private IContainer components;
    private SplitContainer splitContainer;
    private LinkLabel linkLabel_SelectLinkConfigurationType;

    #endregion

    #region Constructors

    public LinkConfigurationControl()
    {
      InitializeComponent();
      UpdateControls();
    }

    #endregion

    #region Properties

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public LinkConfiguration LinkConfiguration
    {
      // Returns null when no editor is shown. Otherwise the editor's settings are wrapped in a new
      // LinkConfiguration.
      get
      {
        ICustomLinkConfigurationProvider configurationProvider =
          (ICustomLinkConfigurationProvider)GetCurrentConfigurationControl();
        if (configurationProvider == null)
        {
          return null;
        }
        else
        {
          return new LinkConfiguration(configurationProvider.GetLinkConfiguration());
        }
      }

      set
      {
        // A null value, or one without custom settings, is ignored and the current editor stays.
        // Lookup uses the exact runtime type, so an instance of a type derived from a registered
        // type is not found and throws.
        if (value != null && value.CustomLinkConfiguration != null)
        {
          Type configurationType = value.CustomLinkConfiguration.GetType();
          if (!this.configControlsDict.ContainsKey(configurationType))
          {
            throw new Exception(
              Properties.Resources.ThereIsNoConfigurationControlRegisteredForTheConfigurationType + " " +
              Properties.Resources.ConfigurationType + " = " + configurationType.FullName + ".");
          }
          else
          {
            Control configurationProvider = this.configControlsDict[configurationType];
            SetCurrentConfigurationControl(configurationProvider);
            ((ICustomLinkConfigurationProvider)configurationProvider).SetLinkConfiguration(value.CustomLinkConfiguration);
          }
        }
      }
    }

    #endregion

    #region Methods (public)

    /// <summary>
    /// Does nothing when no editor is shown. Exceptions from the editor's check reach the caller.
    /// </summary>
    public void CheckLinkConfiguration()
    {
      ICustomLinkConfigurationProvider configurationProvider =
        (ICustomLinkConfigurationProvider) GetCurrentConfigurationControl();

      if (configurationProvider == null)
      {
        return;
      }

      configurationProvider.CheckConfiguration();
    }

    /// <summary>
    /// Name, type and editor must match one to one. Registering the identical trio again does
    /// nothing, and any partial clash throws.
    /// </summary>
    public void RegisterConfigurationControl<T>(string displayName, T control)
      where T : Control, ICustomLinkConfigurationProvider
    {
      if (displayName == null ||
        (object)control == null)
      {
        throw new Exception(
          Properties.Resources.ArgumentsMustNotBeNull);
      }

      Type configurationType = control.GetLinkConfigurationType();
      if (configurationType == null)
      {
        throw new Exception(
          Properties.Resources.MethodGetConfiguratinTypeOfControlMustNotReturnNull + " " +
          Properties.Resources.ConfigurationProviderControlType + " = " + control.GetType().FullName + ".");
      }

      // If this configuration type is already registered for this display name with the controls of the arguments, nothing must be done.
      if (this.configTypesDict.ContainsKey(displayName) &&
        this.configTypesDict[displayName] == configurationType &&
        this.configControlsDict[configurationType] == control)
      {
        return;
      }

      // Test if this display name is already registered for a different configuration type. This is an error.
      if (this.configTypesDict.ContainsKey(displayName) &&
        this.configTypesDict[displayName] != configurationType)
      {
        throw new Exception(
          Properties.Resources.ThisNameIsAlreadyRegisteredForADifferentConfigurationType + " " +
          Properties.Resources.Name + " = " + displayName + ". " +
          Properties.Resources.ConfigurationTypeProvided + " = " + configurationType.FullName + ". " +
          Properties.Resources.ConfigurationTypeRegistered + " = " + configTypesDict[displayName].FullName + ".");
      }

      // Test if this configuration type is already registered with a different display name. This is an error.
      if (this.configNamesDict.ContainsKey(configurationType) &&
        this.configNamesDict[configurationType] != displayName)
      {
        throw new Exception(
          Properties.Resources.ThisConfigurationTypeIsAlreadyRegisteredWithADifferentName + " " +
          Properties.Resources.ConfigurationType + " = " + configurationType.FullName + ". " +
          Properties.Resources.NameProvided + " = " + displayName + ". " +
          Properties.Resources.NameRegistered + " = " + this.configNamesDict[configurationType] + ".");
      }

      // Test if this configuration type is already registered with a different control. This is an error.
      if (this.configControlsDict.ContainsKey(configurationType) &&
        this.configControlsDict[configurationType] != control)
      {
        throw new Exception(
          Properties.Resources.ThisConfigurationTypeIsAlreadyRegisteredWithADifferentControl + " " +
          Properties.Resources.Name + " = " + displayName + ". " +
          Properties.Resources.ConfigurationType + " = " + configurationType.FullName + ".");
      }

      // Name and type and control are new or equal to the registered ones. Register it.

      this.configNamesDict[configurationType] = displayName;
      // Reaching this point means neither the name nor the type is registered yet, because every
      // case with an existing entry has either returned or thrown above. So the change handler
      // below is attached once per registration.
      this.configTypesDict[displayName] = configurationType;
      this.configControlsDict[configurationType] = control;

      ((ICustomLinkConfigurationProvider)control).ConfigurationChanged += new EventHandler(control_ConfigurationChanged);

      // If this is the first registered control, select it.
      if (this.configControlsDict.Keys.Count == 1)
      {
        // The first kind registered is shown without the user having to pick it.
        SetCurrentConfigurationControl(control);
      }

      UpdateControls();
    }

    /// <summary>
    /// Unknown names are ignored. If the removed editor is the one shown, the pane is emptied and
    /// LinkConfiguration returns null until another kind is selected, unless exactly one kind
    /// remains, which is then shown.
    /// </summary>
    public void RemoveConfigurationControl(string displayName)
    {
      if (!this.configTypesDict.ContainsKey(displayName))
      {
        // This display name is not registered. Nothing must be done.
        return;
      }

      Type type = this.configTypesDict[displayName];
      Control control = this.configControlsDict[type];

      // If the selected configuration control is removed, it will be deselected.
      if (splitContainer.Panel2.Controls.Contains(control))
      {
        splitContainer.Panel2.Controls.Clear();
      }

      // remove the display name with the types and control from the member dictionaries.
      this.configTypesDict.Remove(displayName);
      this.configControlsDict.Remove(type);
      this.configNamesDict.Remove(type);

      // With the chooser collapsed, the only remaining kind must be shown.
      if (this.configControlsDict.Count == 1 && GetCurrentConfigurationControl() == null)
      {
        foreach (Control remaining in this.configControlsDict.Values)
        {
          SetCurrentConfigurationControl(remaining);
        }
      }

      UpdateControls();
    }

    public void ClearConfigurationControls()
    {
      splitContainer.Panel2.Controls.Clear();

      this.configTypesDict.Clear();
      this.configControlsDict.Clear();
      this.configNamesDict.Clear();

      UpdateControls();
    }

    /// <summary>
    /// An unknown name empties the pane instead of throwing.
    /// </summary>
    public void SelectConfigurationControl(string displayName)
    {
      if (!this.configTypesDict.ContainsKey(displayName))
      {
        // Nothing is registered with this display name. This must not be an error because it will always happen when the configuration is empty.
        RemoveCurrentConfigurationControl();
      }
      else
      {
        // display name is known. Select the corresponding control.
        SetCurrentConfigurationControl(this.configControlsDict[this.configTypesDict[displayName]]);
      }
    }

    #endregion

    #region Methods (private)

    private delegate void FuncVoid();

    /// <summary>
    /// Runs a click action under the wait cursor. Any exception is shown in a message box instead
    /// of leaving the handler, and the previous cursor is restored in every case.
    /// </summary>
    private void TryCallVoid(FuncVoid f)
    {
      Cursor cursor = Cursor;
      Cursor = Cursors.WaitCursor;
      try
      {
        f();
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message);
      }
      finally
      {
        Cursor = cursor;
      }
    }

    private void SelectConfigurationControl()
    {
      if (this.configTypesDict.Keys.Count <= 0)
      {
        MessageBox.Show(
          Properties.Resources.ThereIsNoLinkConfigurationTypeConfigured);
        return;
      }

      // Names are listed in dictionary enumeration order. Cancel leaves the current editor in
      // place.
      LinkConfigurationSelectDialog dialog = new LinkConfigurationSelectDialog();
      dialog.ConfigurationNames = new List<string>(this.configTypesDict.Keys).ToArray();
      if (dialog.ShowDialog() != DialogResult.OK)
      {
        return;
      }
      SelectConfigurationControl(dialog.SelectedConfigurationName);
    }

    private void RemoveCurrentConfigurationControl()
    {
      splitContainer.Panel2.Controls.Clear();
    }

    private Control GetCurrentConfigurationControl()
    {
      if (splitContainer.Panel2.Controls.Count <= 0)
      {
        return null;
      }

      return splitContainer.Panel2.Controls[0];
    }

    /// <summary>
    /// If the editor is already shown, return early so it is not removed and added again. Otherwise
    /// the pane is cleared first, so it holds at most one child, which
    /// GetCurrentConfigurationControl reads at index zero. Clearing removes the old editor without
    /// disposing it, so it stays registered and can be shown again.
    /// </summary>
    private void SetCurrentConfigurationControl(Control control)
    {
      if (splitContainer.Panel2.Controls.Contains(control))
      {
        return;
      }

      splitContainer.Panel2.Controls.Clear();

      control.Dock = DockStyle.Fill;  
      splitContainer.Panel2.Controls.Add(control);
    }

    private void UpdateControls()
    {
      // The chooser pane is hidden only when exactly one kind is registered, since then there is
      // nothing to choose. With none registered it stays visible, and the link reports that
      // nothing is configured.
      splitContainer.Panel1Collapsed = this.configTypesDict.Count == 1;
    }

    private void OnConfigurationChanged(EventArgs e)
    {
      if (this.ConfigurationChanged != null)
      {
        ConfigurationChanged(this, e);
      }
    }

    #endregion

    #region EventHandlers

    private void linkLabel_SelectConfigurationControl_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      TryCallVoid(SelectConfigurationControl);
    }

    #endregion

    #region Source register

    private Dictionary<Type, string> configNamesDict = new Dictionary<Type, string>();

    private Dictionary<string, Type> configTypesDict = new Dictionary<string, Type>();
    private Dictionary<Type, Control> configControlsDict = new Dictionary<Type, Control>();

    public event EventHandler ConfigurationChanged;

    #endregion

    #region Event handlers

    /// <summary>
    /// Relays editor notices with the panel as sender, so subscribers see this panel rather than
    /// the plug-in editor.
    /// </summary>
    private void control_ConfigurationChanged(object sender, EventArgs e)
    {
      OnConfigurationChanged(e);
    }

    #endregion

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
      ComponentResourceManager resources = new ComponentResourceManager(typeof(LinkConfigurationControl));
      this.splitContainer = new SplitContainer();
      this.linkLabel_SelectLinkConfigurationType = new LinkLabel();
      ((ISupportInitialize)(this.splitContainer)).BeginInit();
      this.splitContainer.Panel1.SuspendLayout();
      this.splitContainer.SuspendLayout();
      this.SuspendLayout();
      // 
      // splitContainer
      // 
      resources.ApplyResources(this.splitContainer, "splitContainer");
      this.splitContainer.FixedPanel = FixedPanel.Panel1;
      this.splitContainer.Name = "splitContainer";
      // 
      // splitContainer.Panel1
      // 
      this.splitContainer.Panel1.Controls.Add(this.linkLabel_SelectLinkConfigurationType);
      // 
      // linkLabel_SelectLinkConfigurationType
      // 
      resources.ApplyResources(this.linkLabel_SelectLinkConfigurationType, "linkLabel_SelectLinkConfigurationType");
      this.linkLabel_SelectLinkConfigurationType.Name = "linkLabel_SelectLinkConfigurationType";
      this.linkLabel_SelectLinkConfigurationType.TabStop = true;
      this.linkLabel_SelectLinkConfigurationType.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel_SelectConfigurationControl_LinkClicked);
      // 
      // LinkConfigurationControl
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(this.splitContainer);
      this.Name = "LinkConfigurationControl";
      this.splitContainer.Panel1.ResumeLayout(false);
      this.splitContainer.Panel1.PerformLayout();
      ((ISupportInitialize)(this.splitContainer)).EndInit();
      this.splitContainer.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    #endregion
  }
}
