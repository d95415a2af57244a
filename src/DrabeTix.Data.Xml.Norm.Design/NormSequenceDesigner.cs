/*
 * Edits the Mode of a NormSequence with two radio buttons, one for sequential and one for firstOf.
 * The Settings setter loads the mode into the buttons, and the mode is written back both when the
 * successive button changes and whenever Settings is read.
 */
namespace DrabeTix.Data.Xml.Norm.Design
{
  using System;
  using System.Xml.Serialization;
  using System.Windows.Forms;
  using System.ComponentModel;
  using System.Drawing;

  /// <summary>
  /// This class contains controls that allow the execution mode of a sequence
  /// to be edited.
  /// </summary>
  public class NormSequenceDesigner : System.Windows.Forms.UserControl
  {
    /// <summary>
    /// The sequence being edited, assigned through Settings.
    /// </summary>
    private DrabeTix.Data.Xml.Norm.NormSequence settings;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.GroupBox groupBoxSubSequence;
    private System.Windows.Forms.RadioButton radioButtonFirstOf;
    private System.Windows.Forms.RadioButton radioButtonSuccessive;

    //Constructors
    public NormSequenceDesigner()
    {
      this.InitializeComponent();
    }

    public NormSequenceDesigner(DrabeTix.Data.Xml.Norm.NormSequence action) : this()
    {
      this.Settings = action;
    }

    //Properties
    [Browsable(false)]
    [ReadOnly(true)]
    public DrabeTix.Data.Xml.Norm.NormSequence Settings
    {
      get
      {
        // Ensure that our changes are reflected in the settings object even if the
        // radio button change event has not been triggered.
        this.settings.Mode = this.radioButtonSuccessive.Checked ?
          NormSequence.SequenceMode.sequential : NormSequence.SequenceMode.firstOf;
        return this.settings;
      }
      set
      {
        this.settings = value;
        // Both buttons are set explicitly; setting the successive one also fires
        // radioButtonAnd_CheckedChanged, which writes the same mode back.
        this.radioButtonSuccessive.Checked = 
          this.settings.Mode == NormSequence.SequenceMode.sequential;
        this.radioButtonFirstOf.Checked = 
          this.settings.Mode == NormSequence.SequenceMode.firstOf;
      }
    }

    /// <summary>
    /// Only the successive button is wired; since both buttons share a group box, choosing firstOf
    /// unchecks it, so this handler sees every switch.
    /// </summary>
    private void radioButtonAnd_CheckedChanged(object sender, System.EventArgs e)
    {
      this.settings.Mode = this.radioButtonSuccessive.Checked ?
        NormSequence.SequenceMode.sequential : NormSequence.SequenceMode.firstOf;
    }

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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NormSequenceDesigner));
            this.groupBoxSubSequence = new System.Windows.Forms.GroupBox();
            this.radioButtonFirstOf = new System.Windows.Forms.RadioButton();
            this.radioButtonSuccessive = new System.Windows.Forms.RadioButton();
            this.groupBoxSubSequence.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxSubSequence
            // 
            this.groupBoxSubSequence.Controls.Add(this.radioButtonFirstOf);
            this.groupBoxSubSequence.Controls.Add(this.radioButtonSuccessive);
            resources.ApplyResources(this.groupBoxSubSequence, "groupBoxSubSequence");
            this.groupBoxSubSequence.Name = "groupBoxSubSequence";
            this.groupBoxSubSequence.TabStop = false;
            // 
            // radioButtonFirstOf
            // 
            resources.ApplyResources(this.radioButtonFirstOf, "radioButtonFirstOf");
            this.radioButtonFirstOf.Name = "radioButtonFirstOf";
            this.radioButtonFirstOf.UseVisualStyleBackColor = true;
            // 
            // radioButtonSuccessive
            // 
            resources.ApplyResources(this.radioButtonSuccessive, "radioButtonSuccessive");
            this.radioButtonSuccessive.Checked = true;
            this.radioButtonSuccessive.Name = "radioButtonSuccessive";
            this.radioButtonSuccessive.TabStop = true;
            this.radioButtonSuccessive.UseVisualStyleBackColor = true;
            this.radioButtonSuccessive.CheckedChanged += new System.EventHandler(this.radioButtonAnd_CheckedChanged);
            // 
            // NormSequenceDesigner
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxSubSequence);
            this.Name = "NormSequenceDesigner";
            this.groupBoxSubSequence.ResumeLayout(false);
            this.ResumeLayout(false);

    }
    #endregion
  }
}
