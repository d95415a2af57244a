/*
 * Draws a 56×56 status icon for an OccConnection, picking one of four images by its State on each
 * paint. Setting Connection repaints the control. While the state is Waiting, painting moves the
 * icon and starts a 333 ms timer whose ticks repaint again, so the icon keeps hopping until
 * another state parks it in the corner and stops the timer.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Nordaza.Scan.Extension.Capture
{
  internal class ConnectionStateView : UserControl
  {
    private OccConnection m_Connection;
    private Point m_IconPos;
    private IContainer components;
    private ImageList imageListConnectionState;
    private Timer timer1;

    public ConnectionStateView()
    {
      this.InitializeComponent();
    }

    public OccConnection Connection
    {
      get => this.m_Connection;
      set
      {
        // Assigning the same reference skips the repaint.
        if (this.m_Connection == value)
          return;
        this.m_Connection = value;
        this.Invalidate();
      }
    }

    private void SetStandardIconPos()
    {
      // On the fixed 56×56 size this is (32, 32), the lower right corner; disabling the timer ends
      // the Waiting animation.
      this.m_IconPos = new Point(this.Width - 24, this.Height - 24);
      this.timer1.Enabled = false;
    }

    private void ChangeIconPos()
    {
      // Example from (32, 32): X = 64 % 32 = 0, Y = 42 % 32 = 10; the next paint gives (10, 20).
      this.m_IconPos.X = (this.m_IconPos.X + this.m_IconPos.Y) % (this.Width - 24);
      this.m_IconPos.Y = (this.m_IconPos.Y + 10) % (this.Height - 24);
      this.timer1.Enabled = true;
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      if (this.m_Connection == null)
        return;
      Image image = null;
      switch (this.m_Connection.State)
      {
        case OccConnection.EState.Unused:
          image = this.imageListConnectionState.Images[0];
          this.SetStandardIconPos();
          break;
        case OccConnection.EState.Waiting:
          image = this.imageListConnectionState.Images[1];
          this.ChangeIconPos();
          break;
        case OccConnection.EState.Connected:
          image = this.imageListConnectionState.Images[2];
          this.SetStandardIconPos();
          break;
        case OccConnection.EState.Unreachable:
          image = this.imageListConnectionState.Images[3];
          this.SetStandardIconPos();
          break;
      }
      // A state outside the four cases draws nothing.
      if (image == null)
        return;
      e.Graphics.DrawImageUnscaled(image, this.m_IconPos.X, this.m_IconPos.Y);
    }

    /// <summary>
    /// Runs only while ChangeIconPos has enabled the timer.
    /// </summary>
    private void timer1_Tick(object sender, EventArgs e) => this.Invalidate();

    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = new Container();
      ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof (ConnectionStateView));
      this.imageListConnectionState = new ImageList(this.components);
      this.timer1 = new Timer(this.components);
      this.SuspendLayout();
      this.imageListConnectionState.ImageStream = (ImageListStreamer) componentResourceManager.GetObject("imageListConnectionState.ImageStream");
      this.imageListConnectionState.TransparentColor = Color.Transparent;
      this.imageListConnectionState.Images.SetKeyName(0, "unknown.png");
      this.imageListConnectionState.Images.SetKeyName(1, "view.png");
      this.imageListConnectionState.Images.SetKeyName(2, "check.png");
      this.imageListConnectionState.Images.SetKeyName(3, "error.png");
      this.timer1.Interval = 333;
      this.timer1.Tick += new EventHandler(this.timer1_Tick);
      this.AutoScaleDimensions = new SizeF(6f, 13f);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.BackgroundImage = (Image) componentResourceManager.GetObject("$this.BackgroundImage");
      this.BackgroundImageLayout = ImageLayout.None;
      this.MaximumSize = new Size(56, 56);
      this.MinimumSize = new Size(56, 56);
      this.Name = "ConnectionStateView";
      this.Size = new Size(56, 56);
      this.ResumeLayout(false);
    }
  }
}
