using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DrabeTix.Rules.OcrNorm.Design;

namespace DrabeTix.Rules.OcrNorm.Xml
{
	/// <summary>
	/// Summary description for MyActionControl.
	/// </summary>
	public class OcrNormActionControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Null until Settings is assigned, so reading Settings on a control built with the
		/// parameterless constructor throws.
		/// </summary>
		OcrNormAction settings;
		
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private DrabeTix.Rules.OcrNorm.Design.StringRuleSequenceDesigner sequenceDesigner;

		public OcrNormActionControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}
		/// <summary>
		/// this() runs InitializeComponent first, because the Settings setter needs
		/// sequenceDesigner to exist.
		/// </summary>
		public OcrNormActionControl (OcrNormAction action): this () 
		{
			Settings = action;
		}


		[Browsable(false), ReadOnly(true)]
		public OcrNormAction Settings 
		{
			get
			{
				// Reading Settings writes the designer's current sequence back into the held
				// action, so callers get the user's edits.
				settings.StringRuleSequence = sequenceDesigner.Sequence;
				return settings;
			}
			set
			{
				settings = value;
				sequenceDesigner.Sequence = settings.StringRuleSequence;
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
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
			this.sequenceDesigner = new DrabeTix.Rules.OcrNorm.Design.StringRuleSequenceDesigner();
			this.SuspendLayout();
			// 
			// sequenceDesigner
			// 
			this.sequenceDesigner.Dock = System.Windows.Forms.DockStyle.Fill;
			this.sequenceDesigner.Location = new System.Drawing.Point(0, 0);
			this.sequenceDesigner.Name = "sequenceDesigner";
			this.sequenceDesigner.Size = new System.Drawing.Size(319, 408);
			this.sequenceDesigner.TabIndex = 0;
			// 
			// MyActionControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.sequenceDesigner);
			this.Name = "MyActionControl";
			this.Size = new System.Drawing.Size(319, 408);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
