/*
 * Draws scrolling line graphs of sampled values in a Windows Forms control. On each timer tick
 * every registered series pulls one sample from its delegate into a ring buffer, the grid offset
 * shifts left, and the cached bitmap is discarded. The next paint redraws the whole picture into a
 * new bitmap and copies it to the screen. Resizing the control or changing its back colour also
 * discards the bitmap.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DrabeTix.Cluster
{
	public class Histogram : System.Windows.Forms.Control
	{
		private System.ComponentModel.IContainer components;
		private Image backBuffer;
		private TimeSpan updateDelay;
		private bool drawGridLines;
		private int gridSpacing;
		private Color gridColour;
		private int gridOffset;
		private Timer updateTimer;
		private int moveSpeed;
		private ArrayList histograms;

		/// <summary>
		/// Ring buffer of the last 1000 samples of one series. Unfilled slots hold NaN, which stays
		/// NaN through the scaling in GetValueAt, and that is where the drawn line stops.
		/// </summary>
		private class HistogramElement
		{
			private const int HISTORY_SIZE = 1000;

			private int historyPosition = 0;
			private double[] history = new double[HISTORY_SIZE];
			private Color colour;
			private SampleHistogram sample;
			private double minValue;
			private double maxValue;
			public HistogramElement(SampleHistogram sample, Color colour, double minValue, double maxValue)
			{
				for (int i = 0; i < HISTORY_SIZE; i++)
					history[i] = Double.NaN;
				// Starting at the last slot makes the first Update wrap to slot 0.
				historyPosition = HISTORY_SIZE - 1;
				this.sample = sample;
				this.colour = colour;
				this.minValue = minValue;
				this.maxValue = maxValue;
			}
			public Color Colour
			{
				get
				{
					return colour;
				}
			}
			public void Update()
			{
				historyPosition += 1;
				if (historyPosition >= HISTORY_SIZE)
					historyPosition = 0;
				history[historyPosition] = sample();
			}
			/// <summary>
			/// Position 0 is the newest sample and larger positions go back in time, wrapping
			/// around: with historyPosition 2 and position 5, p becomes -3 and then 997. The result
			/// maps minValue to 0 and maxValue to 1, so with a range of 0 to 100 a sample of 25
			/// gives 0.25.
			/// </summary>
			public double GetValueAt(int position)
			{
				int p = historyPosition - position;
				while (p < 0)
					p += HISTORY_SIZE;
				return (history[p] - minValue) / (maxValue - minValue);
			}
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		public Histogram()
		{
			this.updateDelay = TimeSpan.FromSeconds(1);
			this.BackColor = Color.Black;
			this.drawGridLines = true;
			this.gridColour = Color.Green;
			this.gridSpacing = 10;
			this.moveSpeed = 2;
			this.updateTimer = new Timer();
			this.updateTimer.Interval = (int)this.updateDelay.TotalMilliseconds;
			this.updateTimer.Tick += new EventHandler(updateTimer_Tick);
			this.updateTimer.Enabled = false;
			if (!this.DesignMode)
				this.updateTimer.Enabled = true;
			this.histograms = new ArrayList();

			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		[Category("Behavior")]
		public TimeSpan UpdateDelay
		{
			get
			{
				return updateDelay;
			}
			set
			{
				updateDelay = value;
				if (!DesignMode)
					this.updateTimer.Interval = (int)updateDelay.TotalMilliseconds;
			}
		}
		[Category("Appearance")]
		public bool DrawGridLines
		{
			get
			{
				return drawGridLines;
			}
			set
			{
				drawGridLines = value;
			}
		}
		[Category("Appearance")]
		public int GridSpacing
		{
			get
			{
				return gridSpacing;
			}
			set
			{
				// Must be at least 1, because updateTimer_Tick adds gridSpacing in a loop until
				// the offset is non-negative and Redraw steps the grid by it.
				if (value <= 0)
					throw (new ArgumentException("GridSpacing must be >= 1", "value"));
				gridSpacing = value;
			}
		}
		[Category("Appearance")]
		public Color GridColour
		{
			get
			{
				return gridColour;
			}
			set
			{
				gridColour = value;
			}
		}
		[Category("Behavior")]
		public int MoveSpeed
		{
			get
			{
				return moveSpeed;
			}
			set
			{
				moveSpeed = value;
			}
		}
		/// <summary>
		/// Hidden from the property grid, since Redraw uses neither the font, the fore colour nor
		/// the text.
		/// </summary>
		[Browsable(false)]
		public override Font Font
		{
			get
			{
				return base.Font;
			}
			set
			{
				base.Font = value;
			}
		}
		[Browsable(false)]
		public override Color ForeColor
		{
			get
			{
				return base.ForeColor;
			}
			set
			{
				base.ForeColor = value;
			}
		}
		[Browsable(false)]
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
			}
		}

		public void AddHistogram(SampleHistogram sample, Color colour, double minValue, double maxValue)
		{
			this.histograms.Add(new HistogramElement(sample, colour, minValue, maxValue));
		}

		protected override void OnPaint(PaintEventArgs pe)
		{
			if (this.backBuffer == null)
				this.backBuffer = CreateBuffer();
			pe.Graphics.DrawImageUnscaled(this.backBuffer, this.ClientRectangle);
			base.OnPaint(pe);
		}
		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
			//Do nothing here as to avoid the picture flickering
		}
		/// <summary>
		/// The grid offset wraps into the range 0 to gridSpacing - 1: an offset of 1 with speed 2
		/// and spacing 10 gives -1, then 9. Shifting the vertical lines by moveSpeed each tick
		/// keeps them in step with the plotted samples, which are spaced moveSpeed pixels apart.
		/// </summary>
		private void updateTimer_Tick(object sender, EventArgs e)
		{
			if (this.DesignMode)
				return;
			gridOffset -= moveSpeed;
			while (gridOffset < 0)
				gridOffset += gridSpacing;
			foreach (HistogramElement histogram in this.histograms)
				histogram.Update();
			if (backBuffer != null)
				backBuffer.Dispose();
			backBuffer = null;
			this.Invalidate();
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			if (this.backBuffer != null)
				this.backBuffer.Dispose();
			this.backBuffer = null;
			this.Invalidate();
		}
		protected override void OnBackColorChanged(EventArgs e)
		{
			if (this.backBuffer != null)
				this.backBuffer.Dispose();
			this.backBuffer = null;
			this.Invalidate();
		}
		/// <summary>
		/// The bitmap matches the current control size, which is why OnSizeChanged discards it.
		/// </summary>
		private Image CreateBuffer()
		{
			Image image = new Bitmap(this.Width, this.Height);
			using (Graphics g = Graphics.FromImage(image))
				this.Redraw(g, new Rectangle(0,0,this.Width, this.Height));
			return image;
		}
		/// <summary>
		/// Draws a two-pixel black border, fills the inside with BackColor, then draws the grid and
		/// then each series on top.
		/// </summary>
		private void Redraw(Graphics g, Rectangle size)
		{
			using (Pen p = new Pen(Color.FromKnownColor(KnownColor.Black)))
				g.DrawRectangle(p, size.X, size.Y, size.Width - 1, size.Height - 1);
			using (Pen p = new Pen(Color.FromKnownColor(KnownColor.Black)))
				g.DrawRectangle(p, size.X, size.Y, size.Width - 2, size.Height - 2);
			using (Pen p = new Pen(Color.FromKnownColor(KnownColor.Black)))
				g.DrawRectangle(p, size.X + 1, size.Y + 1, size.Width - 3, size.Height - 3);
			using (Pen p = new Pen(Color.FromKnownColor(KnownColor.Black)))
				g.DrawRectangle(p, size.X + 1, size.Y + 1, size.Width - 4, size.Height - 4);
			using (Brush b = new SolidBrush(this.BackColor))
				g.FillRectangle(b, size.X + 2, size.Y + 2, size.Width - 4, size.Height - 4);
			if (this.drawGridLines)
			{
				using (Pen p = new Pen(this.gridColour))
				{
					for (int x = size.Left + 2 + this.gridOffset; x < (size.Right - 3); x += this.gridSpacing)
						g.DrawLine(p, x, 2, x, size.Height - 3);
					for (int y = size.Top + 2; y < (size.Bottom - 3); y += this.gridSpacing)
						g.DrawLine(p, 2, y, size.Width - 3, y);
				}
			}
			foreach (HistogramElement histogram in histograms)
			{
				using (Pen p = new Pen(histogram.Colour))
				{
					int lastX = -1;
					int lastY = -1;
					int x1 = 0;
					// Plots from the right edge leftwards, one sample every moveSpeed pixels, with
					// the newest sample at the right. The first point only seeds lastX and lastY,
					// and an unfilled NaN slot ends the line.
					for (int x = size.Right - 3; x >= size.Left + 2; x -= this.moveSpeed)
					{
						double v1 = histogram.GetValueAt(x1++);
						if (Double.IsNaN(v1))
							break;
						// Maps 0 to 1 onto the inner area with 0 at the bottom: a height of 106
						// and a value of 0.5 give 103 - 50 = 53.
						int y = size.Height - 3 - (int)(v1 * (size.Height - 6));
						if ((lastX != -1) && (lastY != -1))
							g.DrawLine(p, x, y, lastX, lastY);
						lastX = x;
						lastY = y;
					}
				}
			}
		}
	}
}
