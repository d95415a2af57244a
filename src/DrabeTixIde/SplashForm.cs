/*
 * Borderless, centered splash window, kept out of the taskbar, that shows a picture above a
 * one-line status label. StatusInfo may be set from any thread, because ChangeStatusText moves the
 * label update onto the form's UI thread. OnPaint frames the lower strip that holds the label.
 */
using System.ComponentModel;
using System.Drawing;

namespace DrabeTix.Ide
{
	public class SplashForm : System.Windows.Forms.Form
	{

      /// <summary>
      /// Sets both the form and the status label, so the strip under the picture matches the form
      /// background.
      /// </summary>
      public Color BackgroundColor
      {
         set
         {
            this.BackColor = value;
            lStatusInfo.BackColor = value;
         }
      }
      
	  public Color ForegroundColor
	  {
		set
		{
		  lStatusInfo.ForeColor = value;
		}
	   }

		private string _StatusInfo = "";

      public SplashForm()
      {
         InitializeComponent();
      }

		protected override void Dispose( bool disposing )
		{
         if (disposing)
         {
            if (components != null)
            {
               components.Dispose();
            }
         }
			base.Dispose( disposing );
		}

		public string StatusInfo
		{
			get { return _StatusInfo; }
			set 
			{
				// The value is stored before the label update, so ChangeStatusText reads the new
				// text even when it is re-invoked on the UI thread.
				_StatusInfo = value;
				ChangeStatusText();
			}
		}

		public System.Drawing.Bitmap Image
		{
			set
			{
				pictureBox1.Image = value;
			}
		}
		/// <summary>
		/// Off the UI thread it re-enters itself through Invoke, which blocks until the UI thread
		/// has copied _StatusInfo into the label; any exception is swallowed.
		/// </summary>
		public void ChangeStatusText() 
		{
			try
			{
				if (this.InvokeRequired)
				{
					this.Invoke(new System.Windows.Forms.MethodInvoker(ChangeStatusText), null);
				}
				else 
				{
					lStatusInfo.Text = _StatusInfo; 
				}
			}
			catch
			{
			}
		}

		#region Vom Windows Form Designer generierter Code

		private System.Windows.Forms.Label lStatusInfo;
		private System.Windows.Forms.PictureBox pictureBox2;
		private System.Windows.Forms.PictureBox pictureBox1;

      /// <summary>
      /// Erforderliche Designervariable.
      /// </summary>
		private System.ComponentModel.Container components = null;

        /// <summary>
        /// Die InitializeComponent-Methode ist für die Windows Forms-Designerunterstützung erforderlich.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
		private void InitializeComponent()
		{
			this.lStatusInfo = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
			this.SuspendLayout();
			// 
			// lStatusInfo
			// 
			this.lStatusInfo.BackColor = System.Drawing.Color.White;
			this.lStatusInfo.Font = new System.Drawing.Font("Trebuchet MS", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lStatusInfo.ForeColor = System.Drawing.Color.Black;
			this.lStatusInfo.Location = new System.Drawing.Point(6, 458);
			this.lStatusInfo.Name = "lStatusInfo";
			this.lStatusInfo.Size = new System.Drawing.Size(582, 23);
			this.lStatusInfo.TabIndex = 1;
			this.lStatusInfo.Text = "Initializing Startup Process...";
			// 
			// pictureBox1
			// 
			this.pictureBox1.BackColor = System.Drawing.SystemColors.Window;
			this.pictureBox1.Image = DrabeTix.Ide.Properties.Resources.Splash;
			this.pictureBox1.Location = new System.Drawing.Point(0, 0);
			this.pictureBox1.Margin = new System.Windows.Forms.Padding(0);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(600, 450);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			// 
			// pictureBox2
			// 
			this.pictureBox2.BackColor = System.Drawing.SystemColors.Window;
			this.pictureBox2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBox2.Location = new System.Drawing.Point(0, 0);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(480, 360);
			this.pictureBox2.TabIndex = 4;
			this.pictureBox2.TabStop = false;
			// 
			// SplashForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(600, 485);
			this.ControlBox = false;
			this.Controls.Add(this.lStatusInfo);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.pictureBox2);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SplashForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "SplashForm";
			this.Load += new System.EventHandler(this.SplashForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private void SplashForm_Load(object sender, System.EventArgs e)
		{
		}

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			base.OnPaint (e);
			
			// Dark gray 1-pixel lines run along the bottom edge and up the left and right edges
			// for the lowest 45 pixels; with the 485-pixel height they reach y=440 and frame the
			// label at y=458.
			System.Drawing.Graphics g = e.Graphics;
			
			// paint border
			g.DrawLine(new System.Drawing.Pen(System.Drawing.Color.FromArgb(60,60,60),1.0f),0,this.Height-1,this.Width,this.Height-1);
			g.DrawLine(new System.Drawing.Pen(System.Drawing.Color.FromArgb(60,60,60),1.0f),0,this.Height-1,0,this.Height-45);
			g.DrawLine(new System.Drawing.Pen(System.Drawing.Color.FromArgb(60,60,60),1.0f),this.Width-1,this.Height-1,this.Width-1,this.Height-45);
		}
	}
}
