/*
 * A list of page lines built from an XML element's line children, each with its words read from
 * the same line element. Drawing and each mouse event go to every line in list order, and each
 * line decides for itself whether the point concerns it.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace BELRAVEL.Adapters
{
	using Point = System.Drawing.Point;
	internal class PageLineCollection : List<PageLine>
	{
		public PageLineCollection()
		{
		}
		
		public void AddLinesFromXml(IPageManager manager, XmlElement element)
		{
			if (element == null)
			{
				return;
			}

			foreach (XmlNode node in element.ChildNodes)
			{
				if (node.NodeType == XmlNodeType.Element)
				{
					XmlElement childElement = (XmlElement)node;
					if (childElement.Name == "line")
					{
						PageLine line = new PageLine(manager,
						                             PageTextBox.GetValueFromXml(childElement),
 						                             PageTextBox.GetBoxFromXml(childElement));

						// Words are loaded before the line joins the list, so a listed line is
						// already complete.
						line.Words.AddWordsFromXml(manager, childElement);

						Add(line);
					}
				}
			}
		}

		public void OnFullDrawing(Graphics paintGraphics, PaintEventArgs e)
		{
			foreach (PageLine line in this)
			{
				line.OnFullDrawing(paintGraphics, e);
			}
		}

		public virtual void MouseMove(MouseEventArgs e, Point point)
		{
			foreach (PageLine line in this)
			{
				line.MouseMove (e, point);
			}
		}

		public virtual void MouseUp(MouseEventArgs e, Point point)
		{
			// Every line receives the event, so overlapping lines each handle it.
			foreach (PageLine line in this)
			{
				line.MouseUp (e, point);
			}
		}
		
		public virtual void MouseDown(MouseEventArgs e, Point point)
		{
			foreach (PageLine line in this)
			{
				line.MouseDown (e, point);
			}
		}
	}
}
