/*
 * Loads a page's overlay lines. The page's raw text is Base64, which is decoded, passed through
 * Crypter.Decrypt and parsed as XML. Each line element of the root becomes a PageLine with its
 * words. Drawing and mouse input then reach the lines through Lines.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using BELRAVEL.Data.Xml.Document;
using BELRAVEL.Data.Crypt;


namespace BELRAVEL.Adapters
{
	internal class PageData
	{
		public PageData(IPageManager manager)
		{
			this.manager = manager;
		}

		public PageLineCollection Lines
		{
			get
			{
				return lines;
			}
		}

		public void Clear()
		{
			lines.Clear();
		}

		public void FromPage(Page page)
		{
			// Clearing first means every early return leaves an empty overlay rather than the
			// previous page's lines.
			Clear ();

			if (page == null)
			{
				return;
			}

			string dataText = page.Text.Raw.Data;
			if (string.IsNullOrEmpty(dataText))
			{
				return;
			}

			XmlDocument xmlDocument = new XmlDocument();
			// Stops the parser from resolving external resources referenced in the document.
			xmlDocument.XmlResolver = null;

			MemoryStream temp = new MemoryStream(Convert.FromBase64String(dataText));
			uint outLength = (uint)temp.Length;
			MemoryStream input = Crypter.Decrypt(temp, ref outLength);
			// A null result from Decrypt leaves the page without lines.
			if (input == null)
			{
				return;
			}

			xmlDocument.Load(input);

			lines.AddLinesFromXml(manager, xmlDocument.DocumentElement);
		}

		public void OnFullDrawing(Graphics paintGraphics, PaintEventArgs e)
		{
			lines.OnFullDrawing(paintGraphics, e);
		}

		protected IPageManager manager;
		protected PageLineCollection lines = new PageLineCollection();
	}
}
