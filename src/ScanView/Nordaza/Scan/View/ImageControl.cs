using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using XImaging;

namespace Nordaza.Scan.View
{
	/// <summary>
	/// The page view's image control (written from its callers in ViewWindowPage): shows the image
	/// of its document's current page at the scale and fit mode that AbstractControl keeps, with
	/// the page's hilite area over it, and hands key presses and clicks on to the view's keyboard
	/// handling. Sizes are in image pixels at the image's resolution.
	/// </summary>
	public class ImageControl : AbstractControl
	{
		private XImage m_image;
		private bool m_imageLoaded;
		private bool m_smoothImage = true;
		private bool m_selectAreaMode;
		private PageHiliteArea m_hiliteArea;
		private Rectangle m_selecting = Rectangle.Empty;
		private bool m_isSelecting;
		private Point m_selectStart;

		public event KeyDownHandler OnScrollKeyDown;
		public event ClickHandler OnScrollClick;

		public ImageControl()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
			BackColor = SystemColors.AppWorkspace;
		}

		/// <summary>Whether scaled pages are drawn with smoothing (bitonal pages as grey).</summary>
		public bool SmoothImage
		{
			get { return m_smoothImage; }
			set { m_smoothImage = value; Invalidate(); }
		}

		/// <summary>In select-area mode a left drag marks a rectangle instead of moving the page.</summary>
		public bool SelectAreaMode
		{
			get { return m_selectAreaMode; }
			set { m_selectAreaMode = value; CancelSelecting(); }
		}

		public PageHiliteArea HiliteArea
		{
			get { return m_hiliteArea; }
			set { m_hiliteArea = value; Invalidate(); }
		}

		/// <summary>The image of the current page, read from the document once; null without one.</summary>
		public XImage Image
		{
			get
			{
				if (!m_imageLoaded && m_document != null && m_document.PageCount > 0)
				{
					m_image = m_document.GetPageObject(m_pageNo) as XImage;
					m_imageLoaded = true;
				}
				return m_image;
			}
		}

		/// <summary>Drops the image read so far; the next paint reads it from the document again.</summary>
		public void InvalidateImage()
		{
			m_image = null;
			m_imageLoaded = false;
			Invalidate();
		}

		public override AbstractDocument Document
		{
			get { return base.Document; }
			set
			{
				m_image = null;
				m_imageLoaded = false;
				base.Document = value;
				Invalidate();
			}
		}

		public override Size OriginalSize
		{
			get { return Image == null ? Size.Empty : Image.Size; }
		}

		public override float DpiX
		{
			get { return Image != null && Image.HorizontalResolution > 0 ? Image.HorizontalResolution : base.DpiX; }
		}

		public override float DpiY
		{
			get { return Image != null && Image.VerticalResolution > 0 ? Image.VerticalResolution : base.DpiY; }
		}

		/// <summary>The resolution of the shown page, in which hilite areas are given in pixels.</summary>
		public float DisplayDpiX { get { return DpiX; } }
		public float DisplayDpiY { get { return DpiY; } }

		/// <summary>Ends a selection in progress without keeping it.</summary>
		public void CancelSelecting()
		{
			m_selecting = Rectangle.Empty;
			m_isSelecting = false;
			Capture = false;
			Invalidate();
		}

		/// <summary>Scrolls a tenth of the visible area in the given direction.</summary>
		public void Scroll(ScrollType direction)
		{
			int x = -AutoScrollPosition.X, y = -AutoScrollPosition.Y;
			int stepX = Math.Max(1, ClientSize.Width / 10), stepY = Math.Max(1, ClientSize.Height / 10);
			switch (direction)
			{
				case ScrollType.ScrollLeft: x -= stepX; break;
				case ScrollType.ScrollRight: x += stepX; break;
				case ScrollType.ScrollUp: y -= stepY; break;
				case ScrollType.ScrollDown: y += stepY; break;
			}
			AutoScrollPosition = new Point(Math.Max(0, x), Math.Max(0, y));
			Invalidate();
		}

		protected override bool IsInputKey(Keys keyData)
		{
			switch (keyData & Keys.KeyCode)
			{
				case Keys.Left: case Keys.Right: case Keys.Up: case Keys.Down: return true;
			}
			return base.IsInputKey(keyData);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (OnScrollKeyDown != null) OnScrollKeyDown(this, e);
			if (!e.Handled) base.OnKeyDown(e);
		}

		protected override void OnClick(EventArgs e)
		{
			if (OnScrollClick != null) OnScrollClick(this, e);
			base.OnClick(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			Focus();
			if (m_selectAreaMode && e.Button == MouseButtons.Left)
			{
				m_selectStart = e.Location;
				m_isSelecting = true;
			}
			base.OnMouseDown(e);
			// the page does not move while an area is selected
			if (m_isSelecting) m_bInMoveImage = false;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (m_isSelecting)
			{
				m_selecting = Rectangle.FromLTRB(Math.Min(m_selectStart.X, e.X), Math.Min(m_selectStart.Y, e.Y),
					Math.Max(m_selectStart.X, e.X), Math.Max(m_selectStart.Y, e.Y));
				Invalidate();
			}
			base.OnMouseMove(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (m_isSelecting) CancelSelecting();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			XImage image = Image;
			if (image == null)
			{
				using (SolidBrush brush = new SolidBrush(BackColor))
					e.Graphics.FillRectangle(brush, ClientRectangle);
				return;
			}
			// the page at the scale: image pixels at the image's resolution to screen pixels
			double zoomX = ScaleFactor * e.Graphics.DpiX / DpiX;
			double zoomY = ScaleFactor * e.Graphics.DpiY / DpiY;
			Rectangle target = new Rectangle(AutoScrollPosition.X, AutoScrollPosition.Y,
				(int)(image.Width * zoomX), (int)(image.Height * zoomY));
			e.Graphics.InterpolationMode = m_smoothImage ? InterpolationMode.HighQualityBicubic : InterpolationMode.NearestNeighbor;
			e.Graphics.DrawImage(image.Bitmap, target);

			if (m_hiliteArea != null && m_hiliteArea.Show && !m_hiliteArea.Area.IsEmpty)
			{
				Rectangle area = m_hiliteArea.Area;
				Rectangle onScreen = new Rectangle(target.X + (int)(area.X * zoomX), target.Y + (int)(area.Y * zoomY),
					(int)(area.Width * zoomX), (int)(area.Height * zoomY));
				Color color = m_hiliteArea.Color.IsEmpty ? Color.Yellow : m_hiliteArea.Color;
				using (SolidBrush brush = new SolidBrush(Color.FromArgb(96, color)))
					e.Graphics.FillRectangle(brush, onScreen);
			}
			if (!m_selecting.IsEmpty)
				ControlPaint.DrawFocusRectangle(e.Graphics, m_selecting);
		}
	}
}
