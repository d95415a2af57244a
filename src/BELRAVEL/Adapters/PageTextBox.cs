/*
 * Base for the page's line, word and character boxes. Each holds a text and a rectangle that the
 * manager maps to the window for drawing, plus an active flag and a mouse-over flag. Setters call
 * a virtual hook with the previous value, but only when the value actually changes. Mouse methods
 * test the point against Box: moves become enter and leave notifications, and down and up fire
 * only inside the box. Static helpers read the box and value attributes when boxes are built from
 * XML.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace BELRAVEL.Adapters
{
	using Point = System.Drawing.Point;
	using Rectangle = System.Drawing.Rectangle;
	internal class PageTextBox
	{
		public PageTextBox(IPageManager manager, string text, Rectangle box)
		{
			this.manager = manager;
			this.text = text;
			this.box = box;
		}

		public virtual void OnFullDrawing(Graphics paintGraphics, PaintEventArgs e)
		{
			// default draw rectangle in select color.
			Rectangle boxInWindow = PageManager.DocumentToWindow(Box);
			// Subclasses override this to draw conditionally or draw their children instead.
			paintGraphics.FillRectangle(PageManager.BrushSelect, boxInWindow);
		}

		#region Changed notifications

		protected virtual void OnActivationChanged(bool prevValue)
		{
		}

		protected virtual void OnTextChanged(string prevValue)
		{
		}

		protected virtual void OnBoxChanged(Rectangle prevValue)
		{
		}

		protected virtual void OnMouseEnter(MouseEventArgs e, Point point)
		{
		}

		protected virtual void OnMouseLeave(MouseEventArgs e, Point point)
		{
		}

		protected virtual void OnMouseDown(MouseEventArgs e, Point point)
		{
		}

		protected virtual void OnMouseUp(MouseEventArgs e, Point point)
		{
		}
		#endregion

		#region public methods
		public virtual void MouseMove(MouseEventArgs e, Point point)
		{
			// Enter and leave fire once per crossing: the first move inside fires OnMouseEnter,
			// later moves inside fire nothing, and the first move outside fires OnMouseLeave.
			if (IsPointOver(point))
			{
				if (IsMouseOver == false)
				{
					IsMouseOver = true;
					OnMouseEnter(e, point);
				}
			}
			else
			{
				if (IsMouseOver)
				{
					IsMouseOver = false;
					OnMouseLeave(e, point);
				}
			}
		}

		public virtual void MouseUp(MouseEventArgs e, Point point)
		{
			if (IsPointOver(point))
			{
				OnMouseUp(e, point);
			}
		}

		public virtual void MouseDown(MouseEventArgs e, Point point)
		{
			if (IsPointOver(point))
			{
				OnMouseDown(e, point);
			}
		}
		#endregion

		#region public properties
		public bool IsMouseOver
		{
			get
			{
				return isMouseOver;
			}
			private set
			{
				isMouseOver = value;
			}
		}

		public bool IsPointOver(Point point)
		{
			// Contains includes the left and top edges but not the right and bottom; an empty box
			// contains no point.
			return box.Contains(point);
		}
		#endregion

		public IPageManager PageManager
		{
			get
			{
				return manager;
			}
		}

		public string Text
		{
			get
			{
				return text;
			}
			set
			{
				// Assigning an equal value does nothing, so the hook fires only on a real change.
				if (text == value)
				{
					return;
				}

				string prevValue = text;
				text = value;

				OnTextChanged(prevValue);
			}
		}

		public Rectangle Box
		{
			get
			{
				return box;
			}
			set
			{
				if (box == value)
				{
					return;
				}
				
				Rectangle prevValue = box;
				box = value;

				OnBoxChanged(prevValue);
			}
		}

		public bool Active
		{
			get
			{
				return active;
			}
			set
			{
				if (active == value)
				{
					return;
				}

				bool prevValue = active;
				active = value;

				OnActivationChanged(prevValue);
			}
		}

		public static Rectangle RectangleFromString(string Box)
		{
			// for x y width height
			char[] splitter = new char[] { ' ' };
			// Example: "10 20 30 15" gives x 10, y 20, width 30, height 15. A doubled space
			// creates an empty part, so the count check fails. Non-numeric parts make
			// Convert.ToInt32 throw.
			string[] box = Box.Split(splitter);
			if (box.Length != 4)
			{
				throw new ArgumentException("Invalid xml format: box type.", Box);
			}

			return new Rectangle(Convert.ToInt32(box[0]),
			                     Convert.ToInt32(box[1]),
			                     Convert.ToInt32(box[2]),
			                     Convert.ToInt32(box[3]));
		}

		public static Rectangle GetBoxFromXml(XmlElement element)
		{
			if (element == null)
			{
				return Rectangle.Empty;
			}

			// GetAttribute returns an empty string for a missing attribute, which gives
			// Rectangle.Empty.
			string Box = element.GetAttribute("box");
			if (string.IsNullOrEmpty(Box))
			{
				return Rectangle.Empty;
			}

			return PageTextBox.RectangleFromString(Box);
		}

		public static string GetValueFromXml(XmlElement element)
		{
			if (element == null)
			{
				return string.Empty;
			}

			// A missing attribute yields an empty string from GetAttribute.
			string box = element.GetAttribute("value");
			if (box == null)
			{
				return string.Empty;
			}

			return box;
		}


		private readonly IPageManager manager;
		private bool isMouseOver = false;
		private bool active = false;
		private string text = string.Empty;
		private Rectangle box = Rectangle.Empty;
	}
}
