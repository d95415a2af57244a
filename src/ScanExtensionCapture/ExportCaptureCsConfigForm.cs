/*
 * Edits a client-server export capture config in a modal dialog. The constructor fills server,
 * protocol, port, profile and loose-pages fields from the config, falling back to export registry
 * settings where values are empty or invalid. The protocol combo maps four display strings to
 * OCCRegistrySettings.OCCProtocol values, and choosing one writes that protocol's default port.
 * Opening the profile list queries the server with the current field values. Only a close with OK
 * writes the fields back, through the FormClosed handler.
 */
using Nordaza.Clients.CommonLibrary;
using Nordaza.Scan.Indexing;
using Scan.Configuration;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;

namespace Nordaza.Scan.Extension.Capture
{
  public class ExportCaptureCsConfigForm : Form
  {
    internal NumericTextBox textBoxPort;
    private const int HelpId = 199027;
    private const string netTcpDisplay = "net.tcp";
    private const string netTcpSecureDisplay = "net.tcp secure";
    private const string httpDisplay = "http";
    private const string httpsDisplay = "https";
    private ExportCaptureConfigClientServer m_Config;
    /// <summary>
    /// The order sets the combo item indices; InitComboBoxOCCProtocol's fallback index 1 relies on
    /// "net.tcp secure" being second.
    /// </summary>
    private static string[] occProtocols = new string[4]
    {
      "net.tcp",
      "net.tcp secure",
      "http",
      "https"
    };
    /// <summary>
    /// Read only when the profile list opens; each entry is masked and offered after the server
    /// profiles.
    /// </summary>
    private string[] attributes;
    private IContainer components;
    private Label labelProfile;
    private GroupBox groupBox1;
    internal ComboBox comboBoxProfile;
    private Label labelServer;
    private Button buttonHelp;
    private Button buttonCancel;
    private Button buttonOK;
    private Label labelPort;
    internal TextBox textBoxServer;
    private ToolTip toolTip1;
    internal CheckBox checkBoxLoosePages;
    private GroupBox groupBoxSeparator1;
    private ComboBox comboBoxProtocol;
    private Label labelProtocol;

    /// <summary>
    /// Edits the given config only when the dialog closes with OK; attributeIDs may be null, and
    /// then no attribute entries are offered as profiles.
    /// </summary>
    public ExportCaptureCsConfigForm(ExportCaptureConfigClientServer config, string[] attributeIDs)
    {
      this.m_Config = config;
      this.InitializeComponent();
      // InitializeComponent must run first so the controls exist; m_Config is already set for the
      // steps below that read it.
      this.attributes = attributeIDs;
      // The port box is built here rather than in InitializeComponent. It takes the port label's
      // tab index and the server box's size and left edge, so it sits in the label's row and tab
      // slot.
      this.textBoxPort = new NumericTextBox(NumericTextBox.Numeric.Integer);
      // Added to groupBox1, so its location is in the group box's coordinates, like labelPort and
      // textBoxServer.
      this.groupBox1.Controls.Add((Control) this.textBoxPort);
      this.textBoxPort.TabIndex = this.labelPort.TabIndex;
      this.textBoxPort.TabStop = true;
      this.textBoxPort.Size = new System.Drawing.Size(this.textBoxServer.Width, this.textBoxServer.Height);
      // Placed in textBoxServer's column, 3 pixels above the port label's top.
      this.textBoxPort.Location = new System.Drawing.Point(this.textBoxServer.Left, this.labelPort.Top - 3);
      // Stretches with the group box's width while staying at its top-left position.
      this.textBoxPort.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.textBoxServer.Text = this.m_Config.ServerName;
      // Must run before the port is assigned. Setting the protocol text can select an item and
      // raise SelectedIndexChanged, which writes that protocol's default port; the stored port
      // then overwrites it.
      this.InitComboBoxOCCProtocol();
      this.textBoxPort.Text = this.m_Config.ServerPort;
      this.comboBoxProfile.Text = this.m_Config.ServerProfile;
      this.checkBoxLoosePages.Checked = this.m_Config.LoosePages;
      // With a stored profile, server and port stay as configured, even if empty. Only without one
      // are empty fields filled from the registry.
      if (!string.IsNullOrEmpty(this.comboBoxProfile.Text))
        return;
      if (string.IsNullOrEmpty(this.textBoxServer.Text))
        this.textBoxServer.Text = new OCCRegistrySettings(RegistrySettingsScope.Export).OCCServerName;
      // Runs even when the server was just filled from the registry; a stored port is kept, and
      // only an empty one is read from the registry.
      if (!string.IsNullOrEmpty(this.textBoxPort.Text))
        return;
      this.textBoxPort.Text = new OCCRegistrySettings(RegistrySettingsScope.Export).OCCServerPort;
    }

    /// <summary>
    /// Called once from the constructor, after the items are empty, so AddRange yields exactly the
    /// four entries.
    /// </summary>
    private void InitComboBoxOCCProtocol()
    {
      this.comboBoxProtocol.Items.AddRange(ExportCaptureCsConfigForm.occProtocols);
      // Selects "net.tcp secure" if the switch below finds no match.
      int index = 1;
      string serverProtocol = this.m_Config.ServerProtocol;
      OCCRegistrySettings.OCCProtocol result = OCCRegistrySettings.OCCProtocol.netTcpSecure;
      // TryParse also accepts numeric strings, so IsDefined is needed to reject numbers outside
      // the enum. A null or empty stored value also lands here.
      if (!Enum.TryParse<OCCRegistrySettings.OCCProtocol>(serverProtocol, out result) || !Enum.IsDefined(typeof (OCCRegistrySettings.OCCProtocol), result))
      {
        Trace.WriteLine("Invalid occ server protocol value " + serverProtocol, "4.LOGSEV");
        result = OCCRegistrySettings.OCCProtocol.netTcpSecure;
      }
      // A stored Default defers to the registry protocol, and then to netTcpSecure if that is
      // Default too.
      if (result == OCCRegistrySettings.OCCProtocol.Default)
      {
        // Read only when the stored value is Default; a valid non-Default stored value always wins
        // over the registry.
        OCCRegistrySettings.OCCProtocol occServerProtocol = new OCCRegistrySettings(RegistrySettingsScope.Export).OCCServerProtocol;
        if (occServerProtocol != OCCRegistrySettings.OCCProtocol.Default)
          result = occServerProtocol;
      }
      if (result == OCCRegistrySettings.OCCProtocol.Default)
      {
        Trace.WriteLine("Invalid occ server protocol value - setting default netTcpSecure", "4.LOGSEV");
        result = OCCRegistrySettings.OCCProtocol.netTcpSecure;
      }
      // Values not in the four cases keep index 1, which still points at "net.tcp secure".
      switch (result)
      {
        case OCCRegistrySettings.OCCProtocol.netTcp:
          index = this.comboBoxProtocol.Items.IndexOf("net.tcp");
          break;
        case OCCRegistrySettings.OCCProtocol.netTcpSecure:
          index = this.comboBoxProtocol.Items.IndexOf("net.tcp secure");
          break;
        case OCCRegistrySettings.OCCProtocol.http:
          index = this.comboBoxProtocol.Items.IndexOf("http");
          break;
        case OCCRegistrySettings.OCCProtocol.https:
          index = this.comboBoxProtocol.Items.IndexOf("https");
          break;
        default:
          Trace.WriteLine("Unsupported occ server protocol value " + result.ToString());
          break;
      }
      // All four display strings were added above, so IndexOf finds each mapped value.
      this.comboBoxProtocol.Text = this.comboBoxProtocol.Items[index].ToString();
    }

    internal void ConfigClientServerForm_FormClosed(object sender, FormClosedEventArgs e)
    {
      // Cancel or any other close leaves the config untouched.
      if (this.DialogResult != DialogResult.OK)
        return;
      // Stored as "server:port:profile", e.g. "host1:19284:Invoices".
      this.m_Config.ConnectionString = string.Format("{0}:{1}:{2}", this.textBoxServer.Text, this.textBoxPort.Text, this.comboBoxProfile.Text);
      this.m_Config.LoosePages = this.checkBoxLoosePages.Checked;
      // Writes the enum member name, which InitComboBoxOCCProtocol parses back with Enum.TryParse
      // the next time the dialog opens.
      this.SetOccProtocolProperty();
    }

    private void SetOccProtocolProperty()
    {
      // Enum ToString gives the member name, e.g. "https" or "netTcpSecure", not the display
      // string.
      this.m_Config.ServerProtocol = this.GetSelectedProtocolFromDropDown().ToString();
    }

    /// <summary>
    /// Reads the combo's Text, not SelectedItem, so a typed value counts if it exactly matches a
    /// display string. Used both when saving and when querying profiles.
    /// </summary>
    private OCCRegistrySettings.OCCProtocol GetSelectedProtocolFromDropDown()
    {
      OCCRegistrySettings.OCCProtocol occProtocol = OCCRegistrySettings.OCCProtocol.netTcpSecure;
      string text = this.comboBoxProtocol.Text;
      // Any text other than the four display strings falls back to netTcpSecure.
      if (!(text == "net.tcp"))
      {
        if (!(text == "net.tcp secure"))
        {
          if (!(text == "http"))
          {
            if (text == "https")
              occProtocol = OCCRegistrySettings.OCCProtocol.https;
            else
              Trace.WriteLine("Unsupported occ protocol " + text);
          }
          else
            occProtocol = OCCRegistrySettings.OCCProtocol.http;
        }
        else
          occProtocol = OCCRegistrySettings.OCCProtocol.netTcpSecure;
      }
      else
        occProtocol = OCCRegistrySettings.OCCProtocol.netTcp;
      return occProtocol;
    }

    internal void comboBoxProfile_DropDown(object sender, EventArgs e)
    {
      // Rebuilt on every opening. With server or port empty the list stays empty, without
      // placeholders or attributes.
      this.comboBoxProfile.Items.Clear();
      if (string.IsNullOrEmpty(this.textBoxServer.Text) || string.IsNullOrEmpty(this.textBoxPort.Text))
        return;
      // Saved so the finally block restores it even when the profile query throws.
      Cursor current = Cursor.Current;
      try
      {
        Cursor.Current = Cursors.WaitCursor;
        OCCRegistrySettings.OCCProtocol protocol = this.GetSelectedProtocolFromDropDown();
        // Uses the protocol currently shown, not the stored one, so changing the combo changes
        // which endpoint is queried.
        string[] profileNames = ExportCaptureConfigClientServer.GetProfileNames(this.textBoxServer.Text, this.textBoxPort.Text, protocol);
        if (profileNames != null && profileNames.Length != 0)
        {
          // Only server profiles are sorted. Placeholders and masked attributes follow in their
          // given order.
          Array.Sort<string>(profileNames);
          this.comboBoxProfile.Items.AddRange(profileNames);
        }
        // Placeholders are added whether or not the server returned any profiles.
        string[] documentPlaceholders = DynamicServerProfile.DocumentPlaceholders;
        if (documentPlaceholders != null)
        {
          this.comboBoxProfile.Items.AddRange(documentPlaceholders);
        }
        if (this.attributes != null)
        {
          // Each attribute is passed through MaskAttribute before it becomes a list entry.
          foreach (string attribute in this.attributes)
            this.comboBoxProfile.Items.Add(DynamicServerProfile.MaskAttribute(attribute));
        }
      }
      catch (Exception ex)
      {
        // On failure the list keeps whatever was added before the exception.
        Trace.WriteLine("Error adding profiles: " + ex.Message, "6.LOGSEV");
      }
      finally
      {
        Cursor.Current = current;
      }
    }

    private void buttonHelp_Click(object sender, EventArgs e)
    {
      // Opens help topic 199027 with this dialog as owner.
      HtmlHelpWrapper.Help((IWin32Window) this, 199027U);
    }

    private void ExportCaptureCsConfigForm_HelpRequested(object sender, HelpEventArgs hlpevent)
    {
      // Same topic as the Help button, so F1 and the button show the same page.
      HtmlHelpWrapper.Help((IWin32Window) this, 199027U);
      // Marks the request handled so it is not passed on after the dialog's own help opens.
      hlpevent.Handled = true;
    }

    private void comboBoxProtocol_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Ignores senders that are not a ComboBox; only comboBoxProtocol is wired to this handler.
      if (!(sender is ComboBox comboBox))
        return;
      // Null when nothing is selected or the item is not a string, which the next check turns into
      // a no-op.
      string selectedItem = comboBox.SelectedItem as string;
      if (string.IsNullOrEmpty(selectedItem))
        return;
      // Both net.tcp variants share 19284. Any other item leaves the port as typed.
      if (selectedItem == "net.tcp" || selectedItem == "net.tcp secure")
        this.textBoxPort.Text = "19284";
      else if (selectedItem == "http")
        this.textBoxPort.Text = "19285";
      else
      {
        if (!(selectedItem == "https"))
          return;
        this.textBoxPort.Text = "19286";
      }
    }

    /// <summary>
    /// components holds only the tooltip; the child controls are disposed through base.Dispose with
    /// the form.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Texts, positions and sizes come from the form's resources via ApplyResources. It wires the
    /// protocol selection, profile drop-down, FormClosed and HelpRequested handlers, and gives OK
    /// and Cancel dialog results so either button closes the form. textBoxPort is not created here;
    /// the constructor adds it afterwards.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new Container();
      ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof (ExportCaptureCsConfigForm));
      this.labelProfile = new Label();
      this.groupBox1 = new GroupBox();
      this.comboBoxProtocol = new ComboBox();
      this.labelProtocol = new Label();
      this.groupBoxSeparator1 = new GroupBox();
      this.checkBoxLoosePages = new CheckBox();
      this.textBoxServer = new TextBox();
      this.comboBoxProfile = new ComboBox();
      this.labelPort = new Label();
      this.labelServer = new Label();
      this.buttonHelp = new Button();
      this.buttonCancel = new Button();
      this.buttonOK = new Button();
      this.toolTip1 = new ToolTip(this.components);
      this.groupBox1.SuspendLayout();
      this.SuspendLayout();
      componentResourceManager.ApplyResources(this.labelProfile, "labelProfile");
      this.labelProfile.Name = "labelProfile";
      componentResourceManager.ApplyResources(this.groupBox1, "groupBox1");
      this.groupBox1.Controls.Add((Control) this.comboBoxProtocol);
      this.groupBox1.Controls.Add((Control) this.labelProtocol);
      this.groupBox1.Controls.Add((Control) this.groupBoxSeparator1);
      this.groupBox1.Controls.Add((Control) this.checkBoxLoosePages);
      this.groupBox1.Controls.Add((Control) this.textBoxServer);
      this.groupBox1.Controls.Add((Control) this.comboBoxProfile);
      this.groupBox1.Controls.Add((Control) this.labelPort);
      this.groupBox1.Controls.Add((Control) this.labelProfile);
      this.groupBox1.Controls.Add((Control) this.labelServer);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.TabStop = false;
      componentResourceManager.ApplyResources(this.comboBoxProtocol, "comboBoxProtocol");
      this.comboBoxProtocol.FormattingEnabled = true;
      this.comboBoxProtocol.Name = "comboBoxProtocol";
      this.comboBoxProtocol.SelectedIndexChanged += new EventHandler(this.comboBoxProtocol_SelectedIndexChanged);
      componentResourceManager.ApplyResources(this.labelProtocol, "labelProtocol");
      this.labelProtocol.Name = "labelProtocol";
      componentResourceManager.ApplyResources(this.groupBoxSeparator1, "groupBoxSeparator1");
      this.groupBoxSeparator1.Name = "groupBoxSeparator1";
      this.groupBoxSeparator1.TabStop = false;
      componentResourceManager.ApplyResources(this.checkBoxLoosePages, "checkBoxLoosePages");
      this.checkBoxLoosePages.Name = "checkBoxLoosePages";
      this.checkBoxLoosePages.UseVisualStyleBackColor = true;
      componentResourceManager.ApplyResources(this.textBoxServer, "textBoxServer");
      this.textBoxServer.Name = "textBoxServer";
      componentResourceManager.ApplyResources(this.comboBoxProfile, "comboBoxProfile");
      this.comboBoxProfile.FormattingEnabled = true;
      this.comboBoxProfile.Name = "comboBoxProfile";
      this.toolTip1.SetToolTip((Control) this.comboBoxProfile, componentResourceManager.GetString("comboBoxProfile.ToolTip"));
      this.comboBoxProfile.DropDown += new EventHandler(this.comboBoxProfile_DropDown);
      componentResourceManager.ApplyResources(this.labelPort, "labelPort");
      this.labelPort.Name = "labelPort";
      componentResourceManager.ApplyResources(this.labelServer, "labelServer");
      this.labelServer.Name = "labelServer";
      componentResourceManager.ApplyResources(this.buttonHelp, "buttonHelp");
      this.buttonHelp.Name = "buttonHelp";
      this.buttonHelp.UseVisualStyleBackColor = true;
      this.buttonHelp.Click += new EventHandler(this.buttonHelp_Click);
      componentResourceManager.ApplyResources(this.buttonCancel, "buttonCancel");
      this.buttonCancel.DialogResult = DialogResult.Cancel;
      this.buttonCancel.Name = "buttonCancel";
      this.buttonCancel.UseVisualStyleBackColor = true;
      componentResourceManager.ApplyResources(this.buttonOK, "buttonOK");
      this.buttonOK.DialogResult = DialogResult.OK;
      this.buttonOK.Name = "buttonOK";
      this.buttonOK.UseVisualStyleBackColor = true;
      this.toolTip1.AutoPopDelay = 15000;
      this.toolTip1.InitialDelay = 500;
      this.toolTip1.ReshowDelay = 100;
      this.AcceptButton = (IButtonControl) this.buttonOK;
      componentResourceManager.ApplyResources(this, "$this");
      this.AutoScaleMode = AutoScaleMode.Font;
      this.CancelButton = (IButtonControl) this.buttonCancel;
      this.Controls.Add((Control) this.buttonHelp);
      this.Controls.Add((Control) this.buttonCancel);
      this.Controls.Add((Control) this.buttonOK);
      this.Controls.Add((Control) this.groupBox1);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "ExportCaptureCsConfigForm";
      this.ShowIcon = false;
      this.SizeGripStyle = SizeGripStyle.Hide;
      this.FormClosed += new FormClosedEventHandler(this.ConfigClientServerForm_FormClosed);
      this.HelpRequested += new HelpEventHandler(this.ExportCaptureCsConfigForm_HelpRequested);
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      this.ResumeLayout(false);
    }
  }
}
