using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Nordaza.Clients.CommonLibrary;
using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.View
{
	/// <summary>
	/// The page view's PDF dialog (written from its caller, ViewWindowPage's "ViewPdf" command) for
	/// a page whose colour data is a PDF. No PDF renderer is served here, so this plain form keeps
	/// the PDF in a file of its own and offers to open it with the system's PDF application.
	/// </summary>
	public class PdfViewer : Form
	{
		private string m_fileName;

		/// <summary>Takes the page's PDF; false when the page's colour data is no PDF.</summary>
		public bool Init(IPage page, IPersistentStock persistentStock)
		{
			byte[] data;
			using (new StockReadLock((ITransaction)persistentStock))
			{
				data = page.Image.GetRawBytes();
			}
			if (data == null || data.Length <= 4 || System.Text.Encoding.ASCII.GetString(data, 0, 4) != "%PDF")
				return false;

			m_fileName = Path.Combine(Path.GetTempPath(), "ScanViewPdf" + Guid.NewGuid().ToString("N") + ".pdf");
			File.WriteAllBytes(m_fileName, data);

			Text = StringTable.GetString("ViewPdf");
			LinkLabel link = new LinkLabel();
			link.Text = m_fileName;
			link.Dock = DockStyle.Fill;
			link.LinkClicked += delegate { Process.Start(m_fileName); };
			Controls.Add(link);
			Size = new System.Drawing.Size(480, 100);
			return true;
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			try
			{
				if (disposing && m_fileName != null && File.Exists(m_fileName))
					File.Delete(m_fileName);
			}
			catch (IOException e)
			{
				// still open in the PDF application
				Trace.WriteLine(e.Message);
			}
		}
	}
}
