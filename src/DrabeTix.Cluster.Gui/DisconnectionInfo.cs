/*
 * Shows a message text in a single text box, with the text box and control settings taken from the
 * control's resources. Message reads and writes the text box directly, so there is no separate
 * copy and an assigned value appears at once.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DrabeTix.Cluster.Gui.Properties;

namespace DrabeTix.Cluster
{
    public class DisconnectionInfo : UserControl
    {
        #region attributes
        private IContainer components;
        private TextBox textBoxMessage;
        #endregion

        #region constructor
        public DisconnectionInfo()
        {
            InitializeComponent();
        }
        #endregion

        #region properties
        public string Message
        {
            get
            {
                return this.textBoxMessage.Text;
            }
            set
            {
                this.textBoxMessage.Text = value;
            }
        }
        #endregion

        #region dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
                this.components.Dispose();
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Builds the text box and applies resource settings to it and to the control before adding
        /// it. Layout is suspended meanwhile, so it is worked out once on resume.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DisconnectionInfo));
            this.textBoxMessage = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // textBoxMessage
            // 
            resources.ApplyResources(this.textBoxMessage, "textBoxMessage");

            this.textBoxMessage.Name = "textBoxMessage";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.textBoxMessage);
            this.Name = "DisconnectionInfo";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
