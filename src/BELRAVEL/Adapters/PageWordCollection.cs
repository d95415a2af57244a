/*
 * Reads the words of one line from XML, keeps them in document order, and passes drawing and mouse
 * events on to every word. Each word checks the point against its own box to decide whether to
 * react.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace BELRAVEL.Adapters
{
	using Point = System.Drawing.Point;
	internal class PageWordCollection : List<PageWord>
	{
		public PageWordCollection()
		{
		}

		/// <summary>
		/// Reads direct "word" children with their "char" children. Null adds nothing.
		/// </summary>
		public void AddWordsFromXml(IPageManager manager, XmlElement element)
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
					// Only direct element children named "word" are read, so other elements and
					// text nodes are skipped.
					if (childElement.Name == "word")
					{
						PageWord word = new PageWord(manager,
						                             PageTextBox.GetValueFromXml(childElement),
						                             PageTextBox.GetBoxFromXml(childElement));

						// Each word loads its own "char" children here, the same way the line
						// collection loads words.
						word.Characters.AddCharactersFromXml(manager, childElement);
						Add(word);
					}
				}
			}
		}

		public void OnFullDrawing(Graphics paintGraphics, PaintEventArgs e)
		{
			foreach (PageWord word in this)
			{
				word.OnFullDrawing(paintGraphics, e);
			}
		}

		/// <summary>
		/// All words see every move so each one can update its own hover state.
		/// </summary>
		public virtual void MouseMove(MouseEventArgs e, Point point)
		{
			foreach (PageWord word in this)
			{
				word.MouseMove (e, point);
			}
		}

		public virtual void MouseUp(MouseEventArgs e, Point point)
		{
			foreach (PageWord word in this)
			{
				word.MouseUp (e, point);
			}
		}

		public virtual void MouseDown(MouseEventArgs e, Point point)
		{
			foreach (PageWord word in this)
			{
				// Every word whose box contains the point toggles, so overlapping words change
				// together.
				word.MouseDown (e, point);
			}
		}
	}
}
