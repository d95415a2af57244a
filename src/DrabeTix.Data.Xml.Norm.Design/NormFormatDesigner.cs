/*
 * Edits a FormatAction in a user control: parse cultures, a format string, an output culture and
 * an optional target data type. The constructor fills the culture list and the five data type
 * names, and the Settings setter copies an action's values into the controls. Edits flow back two
 * ways: the Leave and Click handlers write single fields straight into the held action, and the
 * Settings getter copies every control into it each time it is read. The check box and data type
 * handlers read Settings only to trigger that write-back, so the type choice is stored as soon as
 * it changes.
 */
namespace DrabeTix.Data.Xml.Norm.Design
{
  using System;
  using System.Xml.Serialization;
  using System.Windows.Forms;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Drawing;
  using System.Globalization;

  /// <summary>
  /// This class contains controls that allow the cultures, the output format and
  /// the target data type of a format action to be edited.
  /// </summary>
  public class NormFormatDesigner : System.Windows.Forms.UserControl
  {
    /// <summary>
    /// The action being edited; it stays null until Settings is assigned, which the getter and the
    /// constructor's first selection change rely on.
    /// </summary>
    private DrabeTix.Data.Xml.Norm.FormatAction settings;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.GroupBox groupBoxOutputFormat;
    private System.Windows.Forms.TextBox textBoxFormatString;
    private System.Windows.Forms.ComboBox comboBoxOutputCulture;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label labelFormat;
    private System.Windows.Forms.GroupBox groupBoxParseCultures;
    private System.Windows.Forms.Button buttonParseCultureSets;
    private System.Windows.Forms.TextBox textBoxParseCultures;
    private System.Windows.Forms.ComboBox comboBoxDataType;
    private System.Windows.Forms.CheckBox checkBoxType;
    private System.Windows.Forms.Label labelDataType;
    private System.Windows.Forms.GroupBox groupBoxUseThisType;

    //Constructors
    public NormFormatDesigner()
    {
      this.InitializeComponent();

      // add all available cultures to combobox
      CultureInfo[] allCultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures);
      // Only the culture names are kept; because the combo box is Sorted, they show alphabetically
      // whatever order GetCultures returns.
      string[] cultures = new string[allCultures.Length];
      for(int i = 0; i < allCultures.Length; i++)
      {
        cultures[i] = allCultures[i].Name;
      }
      this.comboBoxOutputCulture.Items.AddRange(cultures);

      // The order of these five entries fixes the indexes 0 to 4 that the Settings setter selects,
      // and their text is what the getter compares against, so all three places must change
      // together.
      this.comboBoxDataType.Items.Add("dateType");
      this.comboBoxDataType.Items.Add("amountType");
      this.comboBoxDataType.Items.Add("decimalType");
      this.comboBoxDataType.Items.Add("int64Type");
      this.comboBoxDataType.Items.Add("doubleType");
      // This fires comboBoxDataType_SelectedIndexChanged, which reads Settings while settings is
      // still null; the getter's null check makes that read a no-op.
      this.comboBoxDataType.SelectedIndex = 0;
    }

    /// <summary>
    /// Chaining to the default constructor builds and fills the controls before the setter writes
    /// into them.
    /// </summary>
    public NormFormatDesigner(DrabeTix.Data.Xml.Norm.FormatAction settings) : this()
    {
      this.Settings = settings;
    }

    //Properties
    [Browsable(false)]
    [ReadOnly(true)]
    public DrabeTix.Data.Xml.Norm.FormatAction Settings
    {
      // Copies every control into the held action on each read, so text typed without leaving the
      // field yet is still returned.
      get
      {
        if(this.settings != null)
        {
          this.settings.ParseCultures = this.textBoxParseCultures.Text;
          this.settings.Format = this.textBoxFormatString.Text;
          this.settings.OutCulture = this.comboBoxOutputCulture.Text;
          // An unchecked box clears DataType to null; a checked one maps the selected name to its
          // type, and a name matching none of the five leaves DataType unchanged.
          if(checkBoxType.Checked)
          {
            if(comboBoxDataType.Text == "dateType")
            {
              settings.DataType = typeof(DrabeTix.Data.Xml.Date);
            }
            else if(comboBoxDataType.Text == "amountType")
            {
              settings.DataType = typeof(DrabeTix.Data.Xml.Amount);
            }
            else if(comboBoxDataType.Text == "decimalType")
            {
              settings.DataType = typeof(DrabeTix.Data.Xml.Decimal);
            }
            else if(comboBoxDataType.Text == "int64Type")
            {
              settings.DataType = typeof(DrabeTix.Data.Xml.Int64);
            }
            else if(comboBoxDataType.Text == "doubleType")
            {
              settings.DataType = typeof(DrabeTix.Data.Xml.Double);
            }
          }
          else
          {
            settings.DataType = null;
          }
        }

        return this.settings;
      }
      set
      {
        // Selecting an index or checking the box below fires handlers that read Settings, so
        // settings is assigned first for those reads to update the new action.
        this.settings = value;
        this.textBoxParseCultures.Text = this.settings.ParseCultures;
        this.textBoxFormatString.Text = this.settings.Format;
        this.comboBoxOutputCulture.Text = this.settings.OutCulture;
        if(settings.DataType != null)
        {
          if(settings.DataType == typeof(DrabeTix.Data.Xml.Date))
          {
            comboBoxDataType.SelectedIndex = 0;
          }
          else if(settings.DataType == typeof(DrabeTix.Data.Xml.Amount))
          {
            comboBoxDataType.SelectedIndex = 1;
          }
          else if(settings.DataType == typeof(DrabeTix.Data.Xml.Decimal))
          {
            comboBoxDataType.SelectedIndex = 2;
          }
          else if(settings.DataType == typeof(DrabeTix.Data.Xml.Int64))
          {
            comboBoxDataType.SelectedIndex = 3;
          }
          else if(settings.DataType == typeof(DrabeTix.Data.Xml.Double))
          {
            comboBoxDataType.SelectedIndex = 4;
          }
          // The box is checked after the index is chosen, so if this fires CheckedChanged, the
          // getter writes back the type of the entry just selected.
          this.checkBoxType.Checked = true;
          comboBoxDataType.Enabled = true;
        }
        else
        {
          this.checkBoxType.Checked = false;
          comboBoxDataType.Enabled = false;
        }
      }
    }

    /// <summary>
    /// Commits the parse cultures as soon as focus leaves the box, so the action is current even if
    /// Settings is never read again.
    /// </summary>
    private void textBoxParseCultures_Leave(object sender, System.EventArgs e)
    {
      this.settings.ParseCultures = this.textBoxParseCultures.Text;
    }

    private void textBoxFormatString_Leave(object sender, System.EventArgs e)
    {
      this.settings.Format = this.textBoxFormatString.Text;
    }

    private void comboBoxOutputCulture_Leave(object sender, System.EventArgs e)
    {
      this.settings.OutCulture = this.comboBoxOutputCulture.Text;
    }

    /// <summary>
    /// The dialog starts from the current text; on OK both the text box and the action take the new
    /// list, and on cancel neither changes.
    /// </summary>
    private void buttonParseCultureSets_Click(object sender, System.EventArgs e)
    {
      CultureListDialog dialog = new CultureListDialog(this.textBoxParseCultures.Text);
      if(dialog.ShowDialog() == DialogResult.OK)
      {
        this.textBoxParseCultures.Text = dialog.Cultures;
        this.settings.ParseCultures = dialog.Cultures;
      }
    }

    /// <summary>
    /// Reading Settings here is done for its side effect of writing the new type choice, or null,
    /// into the action.
    /// </summary>
    private void checkBoxType_CheckedChanged(object sender, System.EventArgs e)
    {
      comboBoxDataType.Enabled = checkBoxType.Checked;
      DrabeTix.Data.Xml.Norm.FormatAction settingsTest = this.Settings;
    }

    private void comboBoxDataType_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      // Same write-back as for the check box, so picking another type updates DataType at once.
      comboBoxDataType.Enabled = checkBoxType.Checked;
      DrabeTix.Data.Xml.Norm.FormatAction settingsTest = this.Settings;
    }
      
    /// <summary>
    /// Disposes the designer's component container along with the control.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if(components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NormFormatDesigner));
            this.groupBoxOutputFormat = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.labelFormat = new System.Windows.Forms.Label();
            this.comboBoxOutputCulture = new System.Windows.Forms.ComboBox();
            this.textBoxFormatString = new System.Windows.Forms.TextBox();
            this.comboBoxDataType = new System.Windows.Forms.ComboBox();
            this.checkBoxType = new System.Windows.Forms.CheckBox();
            this.labelDataType = new System.Windows.Forms.Label();
            this.groupBoxParseCultures = new System.Windows.Forms.GroupBox();
            this.textBoxParseCultures = new System.Windows.Forms.TextBox();
            this.buttonParseCultureSets = new System.Windows.Forms.Button();
            this.groupBoxUseThisType = new System.Windows.Forms.GroupBox();
            this.groupBoxOutputFormat.SuspendLayout();
            this.groupBoxParseCultures.SuspendLayout();
            this.groupBoxUseThisType.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxOutputFormat
            // 
            resources.ApplyResources(this.groupBoxOutputFormat, "groupBoxOutputFormat");
            this.groupBoxOutputFormat.Controls.Add(this.label2);
            this.groupBoxOutputFormat.Controls.Add(this.labelFormat);
            this.groupBoxOutputFormat.Controls.Add(this.comboBoxOutputCulture);
            this.groupBoxOutputFormat.Controls.Add(this.textBoxFormatString);
            this.groupBoxOutputFormat.Name = "groupBoxOutputFormat";
            this.groupBoxOutputFormat.TabStop = false;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // labelFormat
            // 
            resources.ApplyResources(this.labelFormat, "labelFormat");
            this.labelFormat.Name = "labelFormat";
            // 
            // comboBoxOutputCulture
            // 
            resources.ApplyResources(this.comboBoxOutputCulture, "comboBoxOutputCulture");
            this.comboBoxOutputCulture.FormattingEnabled = true;
            this.comboBoxOutputCulture.Name = "comboBoxOutputCulture";
            this.comboBoxOutputCulture.Sorted = true;
            this.comboBoxOutputCulture.Leave += new System.EventHandler(this.comboBoxOutputCulture_Leave);
            // 
            // textBoxFormatString
            // 
            resources.ApplyResources(this.textBoxFormatString, "textBoxFormatString");
            this.textBoxFormatString.Name = "textBoxFormatString";
            this.textBoxFormatString.Leave += new System.EventHandler(this.textBoxFormatString_Leave);
            // 
            // comboBoxDataType
            // 
            resources.ApplyResources(this.comboBoxDataType, "comboBoxDataType");
            this.comboBoxDataType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDataType.FormattingEnabled = true;
            this.comboBoxDataType.Name = "comboBoxDataType";
            this.comboBoxDataType.SelectedIndexChanged += new System.EventHandler(this.comboBoxDataType_SelectedIndexChanged);
            // 
            // checkBoxType
            // 
            resources.ApplyResources(this.checkBoxType, "checkBoxType");
            this.checkBoxType.Name = "checkBoxType";
            this.checkBoxType.UseVisualStyleBackColor = true;
            this.checkBoxType.CheckedChanged += new System.EventHandler(this.checkBoxType_CheckedChanged);
            // 
            // labelDataType
            // 
            resources.ApplyResources(this.labelDataType, "labelDataType");
            this.labelDataType.Name = "labelDataType";
            // 
            // groupBoxParseCultures
            // 
            resources.ApplyResources(this.groupBoxParseCultures, "groupBoxParseCultures");
            this.groupBoxParseCultures.Controls.Add(this.textBoxParseCultures);
            this.groupBoxParseCultures.Controls.Add(this.buttonParseCultureSets);
            this.groupBoxParseCultures.Name = "groupBoxParseCultures";
            this.groupBoxParseCultures.TabStop = false;
            // 
            // textBoxParseCultures
            // 
            resources.ApplyResources(this.textBoxParseCultures, "textBoxParseCultures");
            this.textBoxParseCultures.Name = "textBoxParseCultures";
            this.textBoxParseCultures.Leave += new System.EventHandler(this.textBoxParseCultures_Leave);
            // 
            // buttonParseCultureSets
            // 
            resources.ApplyResources(this.buttonParseCultureSets, "buttonParseCultureSets");
            this.buttonParseCultureSets.Name = "buttonParseCultureSets";
            this.buttonParseCultureSets.UseVisualStyleBackColor = true;
            this.buttonParseCultureSets.Click += new System.EventHandler(this.buttonParseCultureSets_Click);
            // 
            // groupBoxUseThisType
            // 
            resources.ApplyResources(this.groupBoxUseThisType, "groupBoxUseThisType");
            this.groupBoxUseThisType.Controls.Add(this.labelDataType);
            this.groupBoxUseThisType.Controls.Add(this.comboBoxDataType);
            this.groupBoxUseThisType.Controls.Add(this.checkBoxType);
            this.groupBoxUseThisType.Name = "groupBoxUseThisType";
            this.groupBoxUseThisType.TabStop = false;
            // 
            // NormFormatDesigner
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxUseThisType);
            this.Controls.Add(this.groupBoxParseCultures);
            this.Controls.Add(this.groupBoxOutputFormat);
            this.Name = "NormFormatDesigner";
            this.groupBoxOutputFormat.ResumeLayout(false);
            this.groupBoxOutputFormat.PerformLayout();
            this.groupBoxParseCultures.ResumeLayout(false);
            this.groupBoxParseCultures.PerformLayout();
            this.groupBoxUseThisType.ResumeLayout(false);
            this.groupBoxUseThisType.PerformLayout();
            this.ResumeLayout(false);

    }
    #endregion
  }
}
