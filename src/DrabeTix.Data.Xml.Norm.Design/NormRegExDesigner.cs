/*
 * Lets a user edit the pattern and replacement text of a regular expression action in two text
 * boxes. The Settings setter keeps the action and fills both boxes. Each box's TextChanged and
 * Leave events write its text into that same object, and the getter copies both boxes once more
 * before returning it. Assign Settings before the boxes change or the getter runs, since both
 * write through the field.
 */
using System;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace DrabeTix.Data.Xml.Norm.Design
{
  /// <summary>
  /// This class contains controls that allow the pattern and the replacement
  /// of a regular expression action to be edited.
  /// </summary>
  public class NormRegExDesigner : System.Windows.Forms.UserControl
  {
    /// <summary>
    /// The action being edited, held by reference, so every edit lands in the caller's own object.
    /// </summary>
    private DrabeTix.Data.Xml.Norm.RegExAction settings;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Label labelPattern;
    private System.Windows.Forms.TextBox textBoxPattern;
    private System.Windows.Forms.TextBox textBoxReplace;
    private System.Windows.Forms.Label labelReplace;
    private System.Windows.Forms.GroupBox groupBoxExpression;
    
    //Constructors
    public NormRegExDesigner()
    {
      this.InitializeComponent();
    }

    /// <summary>
    /// Chains to the parameterless constructor so the text boxes exist before Settings fills them.
    /// </summary>
    public NormRegExDesigner(DrabeTix.Data.Xml.Norm.RegExAction action) : this()
    {
      this.Settings = action;
    }

    //Properties
    [Browsable(false)]
    [ReadOnly(true)]
    public DrabeTix.Data.Xml.Norm.RegExAction Settings
    {
      // Copies both boxes again, so the caller gets the visible text even if no event has run yet.
      get
      {
        // Update the settings object
        settings.Pattern = this.textBoxPattern.Text;
        settings.Replace = this.textBoxReplace.Text;
        return this.settings;
      }
      set
      {
        // Assigned before the text boxes change, because setting Text raises TextChanged, which
        // writes into this object.
        this.settings = value;
        textBoxPattern.Text = this.settings.Pattern;
        textBoxReplace.Text = this.settings.Replace;
      }
    }

    /// <summary>
    /// Wired to both TextChanged and Leave, so the settings object follows every keystroke.
    /// </summary>
    private void textBoxPattern_TextChanged(object sender, System.EventArgs e)
    {
      this.settings.Pattern = this.textBoxPattern.Text;
    }

    /// <summary>
    /// Does for the replacement box what the pattern handler does for the pattern, and is also
    /// attached to its Leave event.
    /// </summary>
    private void textBoxReplace_TextChanged(object sender, System.EventArgs e)
    {
      this.settings.Replace = this.textBoxReplace.Text;
    }

    protected override void Dispose( bool disposing )
    {
      // Only an explicit Dispose call releases the component container; the base call runs in both
      // cases.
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NormRegExDesigner));
            this.labelPattern = new System.Windows.Forms.Label();
            this.textBoxPattern = new System.Windows.Forms.TextBox();
            this.textBoxReplace = new System.Windows.Forms.TextBox();
            this.labelReplace = new System.Windows.Forms.Label();
            this.groupBoxExpression = new System.Windows.Forms.GroupBox();
            this.groupBoxExpression.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelPattern
            // 
            resources.ApplyResources(this.labelPattern, "labelPattern");
            this.labelPattern.Name = "labelPattern";
            // 
            // textBoxPattern
            // 
            resources.ApplyResources(this.textBoxPattern, "textBoxPattern");
            this.textBoxPattern.MinimumSize = new System.Drawing.Size(4, 20);
            this.textBoxPattern.Name = "textBoxPattern";
            this.textBoxPattern.TextChanged += new System.EventHandler(this.textBoxPattern_TextChanged);
            this.textBoxPattern.Leave += new System.EventHandler(this.textBoxPattern_TextChanged);
            // 
            // textBoxReplace
            // 
            resources.ApplyResources(this.textBoxReplace, "textBoxReplace");
            this.textBoxReplace.MinimumSize = new System.Drawing.Size(4, 20);
            this.textBoxReplace.Name = "textBoxReplace";
            this.textBoxReplace.TextChanged += new System.EventHandler(this.textBoxReplace_TextChanged);
            this.textBoxReplace.Leave += new System.EventHandler(this.textBoxReplace_TextChanged);
            // 
            // labelReplace
            // 
            resources.ApplyResources(this.labelReplace, "labelReplace");
            this.labelReplace.Name = "labelReplace";
            // 
            // groupBoxExpression
            // 
            this.groupBoxExpression.Controls.Add(this.labelPattern);
            this.groupBoxExpression.Controls.Add(this.textBoxPattern);
            this.groupBoxExpression.Controls.Add(this.textBoxReplace);
            this.groupBoxExpression.Controls.Add(this.labelReplace);
            resources.ApplyResources(this.groupBoxExpression, "groupBoxExpression");
            this.groupBoxExpression.Name = "groupBoxExpression";
            this.groupBoxExpression.TabStop = false;
            // 
            // NormRegExDesigner
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxExpression);
            this.MinimumSize = new System.Drawing.Size(151, 248);
            this.Name = "NormRegExDesigner";
            this.groupBoxExpression.ResumeLayout(false);
            this.groupBoxExpression.PerformLayout();
            this.ResumeLayout(false);

    }
    #endregion
  }
}
