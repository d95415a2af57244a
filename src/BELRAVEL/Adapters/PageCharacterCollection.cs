/*
 * A list of character boxes built from an XML element's char children and drawn in list order.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace BELRAVEL.Adapters
{
	internal class PageCharacterCollection : List<PageCharacter>
	{
		public PageCharacterCollection()
		{
		}

		public void AddCharactersFromXml(IPageManager manager, XmlElement element)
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
					// Only direct children named char are read; text nodes, comments and other
					// elements are skipped. A char without a box attribute gets Rectangle.Empty.
					if (childElement.Name == "char")
					{
						PageCharacter character = new PageCharacter(manager,
						                                            PageTextBox.GetValueFromXml(childElement),
						                                            PageTextBox.GetBoxFromXml(childElement));

						Add(character);
					}
				}
			}
		}

		public void OnFullDrawing(Graphics paintGraphics, PaintEventArgs e)
		{
			foreach (PageCharacter character in this)
			{
				character.OnFullDrawing(paintGraphics, e);
			}
		}
	}
}
