// Stand-in for the image view control of the RensaNor type library and its drawing model (meta
// image, drawing objects, image grid and cells), which are native COM objects not in the source.
// The view is a Windows Forms control: it paints the meta image's drawing objects at its scaling
// factor and scroll offset, reports mouse positions in image pixels, selects drawing objects and
// tracks a rectangle selection, and calls the event sinks that are advised to it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CGKIMAGINGLib;

namespace RensaNor
{
	public interface DrawingObject
	{
		/// <summary>The image the object shows (a CgkImage), or null.</summary>
		object Image { get; set; }
		string Text { get; set; }
		/// <summary>OLE colour of the border and of a polygon's line.</summary>
		uint BorderColor { get; set; }
		int BorderWidth { get; set; }
		/// <summary>The polygon's points as x, y pairs (an int array).</summary>
		object Polygon { get; }
		object AppData { get; set; }
		int Selected { get; set; }
		int Selectable { get; set; }
		int Removable { get; set; }
		void RemoveFromViewer();
	}

	public interface MetaImage
	{
		int Width { get; set; }
		int Height { get; set; }
		/// <summary>Bits a pixel of the raster image: 1 gives a binary image.</summary>
		int PixelType { get; set; }
		double ResolutionX { get; set; }
		double ResolutionY { get; set; }
		float ScalingFactor { get; set; }
		DrawingObject NewObject();
		/// <summary>The drawing objects drawn into one image (a CgkImage).</summary>
		object RasterImage { get; }
	}

	public interface IImageCell
	{
		object AppData { get; set; }
		DrawingObject DrawingImage { get; }
		DrawingObject DrawingText { get; }
		CgkImage Image { get; set; }
		ImageGrid ImageGrid { get; }
		string Text { get; set; }
	}

	public interface ImageCell : IImageCell
	{
		void RemoveFromGrid();
	}

	public interface ImageGrid
	{
		/// <summary>The image view (its control object) that shows the grid.</summary>
		object ImageView { get; set; }
		int GridColumnCount { get; set; }
		IEnumerable Cells { get; }
		int CellCount { get; }
		MetaImage MetaImage { get; }
		ImageCell AddCell(CgkImage image, string text);
		void AlignToGrid();
		void Clear();
	}

	public interface WelrilixImageView
	{
		/// <summary>The meta image shown.</summary>
		object Image { get; set; }
		float ScalingFactor { get; set; }
		int ScrollOffsetX { get; set; }
		int ScrollOffsetY { get; set; }
		/// <summary>"Scroll", "Select", "Zoom" or "Rectangle".</summary>
		string MouseTool { get; set; }
		string FileName { get; set; }
		/// <summary>The rectangle drawn with the "Rectangle" tool (a CgkGeometry), or null.</summary>
		object Selection { get; }
		void FitImageToWindow();
	}

	public class DrawingObjectClass : DrawingObject
	{
		private readonly MetaImageClass owner;
		private readonly int[] polygon = new int[4];

		internal DrawingObjectClass(MetaImageClass owner) { this.owner = owner; Selectable = -1; Removable = -1; }

		/// <summary>Where the object stands in the meta image; empty: the whole image.</summary>
		internal Rectangle Bounds;
		public object Image { get; set; }
		public string Text { get; set; }
		public uint BorderColor { get; set; }
		public int BorderWidth { get; set; }
		public object Polygon { get { return polygon; } }
		public object AppData { get; set; }
		public int Selected { get; set; }
		public int Selectable { get; set; }
		public int Removable { get; set; }
		public void RemoveFromViewer() { owner.Objects.Remove(this); owner.OnChanged(); }

		internal Rectangle Area { get { return Bounds.IsEmpty ? new Rectangle(0, 0, owner.Width, owner.Height) : Bounds; } }

		internal void Draw(Graphics graphics)
		{
			var image = Image as CgkImageClass;
			if (image != null && image.Bitmap != null)
				graphics.DrawImage(image.Bitmap, Area);
			if (!string.IsNullOrEmpty(Text))
				TextRenderer.DrawText(graphics, Text, SystemFonts.DefaultFont, Area, Color.Black, TextFormatFlags.HorizontalCenter);
			if (BorderWidth > 0 && (polygon[0] != polygon[2] || polygon[1] != polygon[3]))
				using (var pen = new Pen(ColorTranslator.FromOle((int)BorderColor), BorderWidth))
					graphics.DrawLine(pen, polygon[0], polygon[1], polygon[2], polygon[3]);
		}
	}

	public class MetaImageClass : MetaImage
	{
		internal readonly List<DrawingObjectClass> Objects = new List<DrawingObjectClass>();
		internal event EventHandler Changed;

		public MetaImageClass() { ScalingFactor = 1f; ResolutionX = ResolutionY = 200; }

		public int Width { get; set; }
		public int Height { get; set; }
		public int PixelType { get; set; }
		public double ResolutionX { get; set; }
		public double ResolutionY { get; set; }
		public float ScalingFactor { get; set; }

		public DrawingObject NewObject()
		{
			var drawing = new DrawingObjectClass(this);
			Objects.Add(drawing);
			OnChanged();
			return drawing;
		}

		public object RasterImage
		{
			get
			{
				var bitmap = new Bitmap(Math.Max(1, (int)Math.Round(Width * ScalingFactor)), Math.Max(1, (int)Math.Round(Height * ScalingFactor)));
				bitmap.SetResolution((float)(ResolutionX * ScalingFactor), (float)(ResolutionY * ScalingFactor));
				using (Graphics graphics = Graphics.FromImage(bitmap))
				{
					graphics.Clear(Color.White);
					Draw(graphics, ScalingFactor);
				}
				return new CgkImageClass(bitmap, PixelType == 1);
			}
		}

		internal void Draw(Graphics graphics, float scale)
		{
			graphics.ScaleTransform(scale, scale);
			foreach (DrawingObjectClass drawing in Objects.ToArray())
				drawing.Draw(graphics);
		}

		internal void OnChanged() { Changed?.Invoke(this, EventArgs.Empty); }
	}

	public class ImageCellClass : ImageCell
	{
		private readonly ImageGridClass grid;

		internal ImageCellClass(ImageGridClass grid, CgkImage image, string text)
		{
			this.grid = grid;
			DrawingImage = grid.MetaImage.NewObject();
			DrawingImage.Image = image;
			DrawingText = grid.MetaImage.NewObject();
			DrawingText.Text = text;
		}

		public object AppData { get; set; }
		public DrawingObject DrawingImage { get; private set; }
		public DrawingObject DrawingText { get; private set; }
		public ImageGrid ImageGrid { get { return grid; } }
		public string Text { get { return DrawingText.Text; } set { DrawingText.Text = value; } }

		public CgkImage Image
		{
			get { return (CgkImage)DrawingImage.Image; }
			set { DrawingImage.Image = value; grid.AlignToGrid(); }
		}

		public void RemoveFromGrid()
		{
			DrawingImage.RemoveFromViewer();
			DrawingText.RemoveFromViewer();
			grid.CellList.Remove(this);
		}
	}

	/// <summary>Cells of an image and a caption, laid out row by row in a meta image.</summary>
	public class ImageGridClass : ImageGrid
	{
		private const int Spacing = 10, TextHeight = 20;
		internal readonly List<ImageCellClass> CellList = new List<ImageCellClass>();
		private readonly MetaImageClass metaImage = new MetaImageClass();
		private object imageView;

		public ImageGridClass() { GridColumnCount = 1; }

		public object ImageView
		{
			get { return imageView; }
			set { imageView = value; ((WelrilixImageView)value).Image = metaImage; }
		}

		public int GridColumnCount { get; set; }
		public IEnumerable Cells { get { return CellList.ToArray(); } }
		public int CellCount { get { return CellList.Count; } }
		public MetaImage MetaImage { get { return metaImage; } }

		public ImageCell AddCell(CgkImage image, string text)
		{
			var cell = new ImageCellClass(this, image, text);
			CellList.Add(cell);
			AlignToGrid();
			return cell;
		}

		public void AlignToGrid()
		{
			int cellWidth = 1, cellHeight = 1;
			foreach (ImageCellClass cell in CellList)
			{
				cellWidth = Math.Max(cellWidth, cell.Image == null ? 0 : cell.Image.Width);
				cellHeight = Math.Max(cellHeight, cell.Image == null ? 0 : cell.Image.Height);
			}
			int rows = (CellList.Count + GridColumnCount - 1) / GridColumnCount;
			metaImage.Width = Spacing + GridColumnCount * (cellWidth + Spacing);
			metaImage.Height = Spacing + Math.Max(1, rows) * (cellHeight + TextHeight + Spacing);
			for (int i = 0; i < CellList.Count; i++)
			{
				int left = Spacing + i % GridColumnCount * (cellWidth + Spacing);
				int top = Spacing + i / GridColumnCount * (cellHeight + TextHeight + Spacing);
				CgkImage image = CellList[i].Image;
				((DrawingObjectClass)CellList[i].DrawingImage).Bounds = new Rectangle(left, top, image == null ? cellWidth : image.Width, image == null ? cellHeight : image.Height);
				((DrawingObjectClass)CellList[i].DrawingText).Bounds = new Rectangle(left, top + cellHeight, cellWidth, TextHeight);
			}
			metaImage.OnChanged();
		}

		public void Clear()
		{
			foreach (ImageCellClass cell in CellList.ToArray())
				cell.RemoveFromGrid();
			AlignToGrid();
		}
	}

	/// <summary>The image view control; its class id is the one the view's ActiveX wrapper names.</summary>
	[Guid("3B1E7C52-8D4A-4F0B-9E63-5A2C1D7F4B90"), ClassInterface(ClassInterfaceType.None)]
	public class WelrilixImageViewClass : Control, WelrilixImageView
	{
		private readonly List<_WelrilixImageViewEvents> sinks = new List<_WelrilixImageViewEvents>();
		private MetaImageClass image;
		private Point dragStart;
		private Rectangle selection;
		private bool dragging;

		public WelrilixImageViewClass()
		{
			DoubleBuffered = true;
			BackColor = Color.Gray;
			ScalingFactor = 1f;
			MouseTool = "Scroll";
		}

		/// <summary>Connects an event sink, as the control's connection point does.</summary>
		public void Advise(_WelrilixImageViewEvents sink) { sinks.Add(sink); }
		public void Unadvise(_WelrilixImageViewEvents sink) { sinks.Remove(sink); }

		public object Image
		{
			get { return image; }
			set
			{
				if (image != null) { image.Changed -= ImageChanged; Fire(s => s.UnloadImage()); }
				image = (MetaImageClass)value;
				if (image != null) { image.Changed += ImageChanged; Fire(s => s.LoadImage()); }
				Invalidate();
			}
		}

		public float ScalingFactor { get; set; }
		public int ScrollOffsetX { get; set; }
		public int ScrollOffsetY { get; set; }
		public string MouseTool { get; set; }
		public string FileName { get; set; }
		public object Selection { get { return selection.IsEmpty ? null : new CgkGeometryClass(selection); } }

		public void FitImageToWindow()
		{
			if (image == null || image.Width == 0 || image.Height == 0) return;
			ScalingFactor = Math.Min((float)ClientSize.Width / image.Width, (float)ClientSize.Height / image.Height);
			if (ScalingFactor <= 0) ScalingFactor = 1f;
			ScrollOffsetX = (int)((ClientSize.Width - image.Width * ScalingFactor) / 2);
			ScrollOffsetY = (int)((ClientSize.Height - image.Height * ScalingFactor) / 2);
			Invalidate();
		}

		private void ImageChanged(object sender, EventArgs e) { Invalidate(); }

		private void Fire(Action<_WelrilixImageViewEvents> call)
		{
			foreach (_WelrilixImageViewEvents sink in sinks.ToArray())
				call(sink);
		}

		/// <summary>A window position in image pixels.</summary>
		private Point ToImage(Point point)
		{
			return new Point((int)Math.Floor((point.X - ScrollOffsetX) / ScalingFactor), (int)Math.Floor((point.Y - ScrollOffsetY) / ScalingFactor));
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (image == null) return;
			e.Graphics.TranslateTransform(ScrollOffsetX, ScrollOffsetY);
			using (var white = new SolidBrush(Color.White))
				e.Graphics.FillRectangle(white, 0, 0, image.Width * ScalingFactor, image.Height * ScalingFactor);
			image.Draw(e.Graphics, ScalingFactor);
			foreach (DrawingObjectClass drawing in image.Objects)
				if (drawing.Selected != 0)
					e.Graphics.DrawRectangle(Pens.Red, drawing.Area);
			if (dragging && MouseTool == "Rectangle")
				e.Graphics.DrawRectangle(Pens.Blue, selection);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			Point point = ToImage(e.Location);
			int buttons = (int)e.Button >> 20;
			if (e.Button == MouseButtons.Right) { Fire(s => s.RButtonDown(point.X, point.Y, buttons)); return; }
			if (e.Button != MouseButtons.Left) return;
			dragging = true;
			dragStart = e.Location;
			if (MouseTool == "Rectangle") selection = Rectangle.Empty;
			else if (MouseTool == "Scroll" || MouseTool == "Select") SelectAt(point);
			Fire(s => s.LButtonDown(point.X, point.Y, buttons));
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			Point point = ToImage(e.Location);
			if (dragging && MouseTool == "Rectangle")
			{
				Point start = ToImage(dragStart);
				selection = Rectangle.FromLTRB(Math.Min(start.X, point.X), Math.Min(start.Y, point.Y), Math.Max(start.X, point.X), Math.Max(start.Y, point.Y));
				Invalidate();
			}
			else if (dragging && MouseTool == "Scroll")
			{
				ScrollOffsetX += e.X - dragStart.X;
				ScrollOffsetY += e.Y - dragStart.Y;
				dragStart = e.Location;
				Invalidate();
			}
			Fire(s => s.MouseMove(point.X, point.Y, (int)e.Button >> 20));
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			Point point = ToImage(e.Location);
			int buttons = (int)e.Button >> 20;
			if (e.Button == MouseButtons.Right) { Fire(s => s.RButtonUp(point.X, point.Y, buttons)); return; }
			if (e.Button != MouseButtons.Left) return;
			dragging = false;
			if (MouseTool == "Zoom")
			{
				ScalingFactor *= 2;
				ScrollOffsetX = ClientSize.Width / 2 - (int)(point.X * ScalingFactor);
				ScrollOffsetY = ClientSize.Height / 2 - (int)(point.Y * ScalingFactor);
			}
			Invalidate();
			Fire(s => s.LButtonUp(point.X, point.Y, buttons));
			Fire(s => s.Click(point.X, point.Y));
		}

		/// <summary>Selects the selectable drawing object under the point; the one selected before is unselected.</summary>
		private void SelectAt(Point point)
		{
			if (image == null) return;
			DrawingObjectClass hit = image.Objects.FindLast(d => d.Selectable != 0 && d.Area.Contains(point));
			foreach (DrawingObjectClass drawing in image.Objects.ToArray())
				if (drawing.Selected != 0 && drawing != hit)
				{
					drawing.Selected = 0;
					Fire(s => s.DrawingUnselect(image, drawing));
				}
			if (hit != null && hit.Selected == 0)
			{
				hit.Selected = -1;
				Fire(s => s.DrawingSelect(image, hit));
			}
			Invalidate();
		}
	}
}
