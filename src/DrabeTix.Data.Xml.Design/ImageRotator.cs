/*
 * Rotates the viewer control's image and stores each page's view angle as an integer attribute on
 * the page's XML element. The rotate methods change the control's angle and save it for the active
 * page; LoadViewImageAngle reads it back into the control, and SetImageAngle applies it to a
 * separate image.
 */
using BELRAVEL;
using BELRAVEL.Data.Xml;
using BELRAVEL.Data.Xml.Document;
using BELRAVEL.Imaging;
using Image = BELRAVEL.Imaging.Image;
using BELRAVEL.Interop;
using System.Windows.Forms;

namespace DrabeTix.Data.Xml.Design
{
	using IPage = BELRAVEL.Data.Xml.Document.IPage;
	public class ImageRotator
	{
		private const string ViewAngleProperty = "dspviewangle";
		private BELRAVEL.ISCEControl belravelControl;
		public ImageRotator(BELRAVEL.ISCEControl belravelControl)
		{
			this.belravelControl = belravelControl;
		}

		public void RotateLeft()
		{
			// Holding Ctrl turns by 180 degrees instead of 90; the angle is not wrapped, so from 0
			// a Ctrl rotate left gives -180, saved as "-180".
			bool shiftPressed = Win32.IsKeyPressed((int)Keys.ControlKey);
			this.belravelControl.Angle -= shiftPressed ? 180 : 90;
			SaveViewImageAngle(this.belravelControl.Controller.ActivePage, this.belravelControl.Angle);
		}

		public void RotateRight()
		{
			bool shiftPressed = Win32.IsKeyPressed((int)Keys.ControlKey);
			this.belravelControl.Angle += shiftPressed ? 180 : 90;
			SaveViewImageAngle(this.belravelControl.Controller.ActivePage, this.belravelControl.Angle);
		}

		public void LoadViewImageAngle()
		{
			IPage page = this.belravelControl.Controller.ActivePage;
			if (page is null)
			{
				return;
			}

			if (page.XmlElement.Attributes.Contains(ImageRotator.ViewAngleProperty))
			{
				// A value that does not parse as an integer is ignored and the current angle is
				// kept.
				if (int.TryParse(page.XmlElement.Attributes[ImageRotator.ViewAngleProperty].Value, out int angle))
				{
					this.belravelControl.Angle = angle;
				}
			}
		}

		public static void SetImageAngle(IPage page, Image image)
		{
			if (page is null || image is null)
			{
				return;
			}

			if (page.XmlElement.Attributes.Contains(ImageRotator.ViewAngleProperty))
			{
				if (int.TryParse(page.XmlElement.Attributes[ImageRotator.ViewAngleProperty].Value, out int angle))
				{
					image.Angle = angle;
				}
			}
		}

		public static void SaveViewImageAngle(IPage page, int angle)
		{
			if (page is null)
			{
				return;
			}

			// Reuses the attribute if present and adds it otherwise, so each page holds one angle
			// value.
			IXmlAttribute attr = page.XmlElement.Attributes.Contains(ImageRotator.ViewAngleProperty) ? page.XmlElement.Attributes[ImageRotator.ViewAngleProperty] : page.XmlElement.Attributes.Add(ImageRotator.ViewAngleProperty);
			attr.Value = angle.ToString();
		}
	}
}
