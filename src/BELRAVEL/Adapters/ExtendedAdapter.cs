/*
 * Adds a clickable overlay of text lines and words on top of the base adapter's page image. When
 * the active page changes it rebuilds the overlay from that page's data. On each draw it paints
 * the overlay after the base drawing. It passes the image control's mouse move, down and up events
 * to the lines after mapping the position with FormToImage.
 */
using System.Drawing;
using System.Windows.Forms;
using BELRAVEL.Data.Xml.Document;
using BELRAVEL.Data.Xml.Configuration;

namespace BELRAVEL.Adapters
{
	using Point = System.Drawing.Point;
	internal class ExtendedAdapter : AdapterBase
	{
		protected PageData pageData;

		public ExtendedAdapter(IController controller, BELRAVELControl scecontrol, 
			BELRAVEL.Imaging.ImageControl imagecontrol) :
			base(controller, scecontrol, imagecontrol)
		{
			// Passes the adapter itself as the page manager, so the loaded lines and words map
			// their boxes to the window and ask for repaints through it.
			pageData = new PageData(this);

			imagecontrol.MouseMove += new MouseEventHandler(imagecontrol_MouseMove);
			imagecontrol.MouseDown += new MouseEventHandler(imagecontrol_MouseDown);
			imagecontrol.MouseUp += new MouseEventHandler(imagecontrol_MouseUp);
		}

		private void imagecontrol_MouseUp(object sender, MouseEventArgs e)
		{
			pageData.Lines.MouseUp(e, FormToImage(new Point(e.X, e.Y)));
		}

		private void imagecontrol_MouseDown(object sender, MouseEventArgs e)
		{
			pageData.Lines.MouseDown(e, FormToImage(new Point(e.X, e.Y)));
		}

		private void imagecontrol_MouseMove(object sender, MouseEventArgs e)
		{
			pageData.Lines.MouseMove(e, FormToImage(new Point(e.X, e.Y)));
		}

		protected override void OnActivePageChanged()
		{
			base.OnActivePageChanged();
			
			// Replaces the lines with those of the new page; a null page leaves the overlay empty.
			pageData.FromPage(ActivePage);
		}

		protected override void OnDrawing(System.Drawing.Graphics paintGraphics, PaintEventArgs e)
		{
			base.OnDrawing(paintGraphics, e);

			// Drawn after the base so the highlight rectangles sit on top of the page image.
			pageData.OnFullDrawing(paintGraphics, e);
		}

		public override string[] GetDataTypeValues(IPage page, IDataType[] dataTypes)
		{
			return null;
		}

		public override string FormatText(string text, IField field)
		{
			return text;
		}
	}
}
