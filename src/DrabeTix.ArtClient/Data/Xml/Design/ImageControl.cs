using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DrabeTix.Ide;

// Written from its callers (the client's image views, the design's image editors and the field
// centering adapter, 034's CenterFieldAdapter): the image control of the design's forms. It hosts
// the extraction control, shows the current image of the document data source handed to it, and
// hands that source on to the parts registered with it (first the extraction control's field
// connector, whose colour schema the editors set).
namespace DrabeTix.Data.Xml.Design
{
	public class ImageControl : UserControl, ISupportDocumentDataSource, ICommandForwarder
	{
		private BELRAVEL.BELRAVELControl belravelControl;
		private DocumentDataSourceDispatcher documentDataSources = new DocumentDataSourceDispatcher();
		private List<object> commandBindingObjects = new List<object>();

		public ImageControl()
		{
			belravelControl = new BELRAVEL.BELRAVELControl();
			belravelControl.Dock = DockStyle.Fill;
			belravelControl.Name = "belravelControl";
			Controls.Add(belravelControl);
			// The extraction control's field connector works on the source shown here: it gives the
			// control the source's fields and active field, and writes a picked word into the bound
			// field. (034's page connector, which would give the control the page with its words, is
			// not joined: activating a page decrypts its text, which BELRAVEL's call-stack and
			// activation checks refuse to an unactivated host, see the README.)
			documentDataSources.Add(new BELRAVELFieldConnector(belravelControl));
		}

		/// <summary>
		/// The extraction control that shows the page.
		/// </summary>
		public BELRAVEL.BELRAVELControl BELRAVELControl
		{
			get { return belravelControl; }
		}

		/// <summary>
		/// The image control inside the extraction control.
		/// </summary>
		public BELRAVEL.Imaging.ImageControl BELRAVELImageControl
		{
			get { return belravelControl.ImageControl; }
		}

		/// <summary>
		/// The parts that work on the same document data source as this control (a centering
		/// adapter, the info line): each gets the source when it is added and whenever it changes.
		/// </summary>
		public DocumentDataSourceDispatcher DocumentDataSources
		{
			get { return documentDataSources; }
		}

		/// <summary>
		/// The document whose current image is shown; null shows none.
		/// </summary>
		public IDocumentDataSource DocumentDataSource
		{
			get { return documentDataSources.DocumentDataSource; }
			set
			{
				if (documentDataSources.DocumentDataSource != null)
					documentDataSources.DocumentDataSource.ImageActivated -= new EventHandler(DocumentDataSource_ImageActivated);
				documentDataSources.DocumentDataSource = value;
				if (value != null)
					value.ImageActivated += new EventHandler(DocumentDataSource_ImageActivated);
				ShowCurrentImage();
			}
		}

		public List<object> CommandBindingObjects
		{
			get { return commandBindingObjects; }
		}

		private void DocumentDataSource_ImageActivated(object sender, EventArgs e)
		{
			ShowCurrentImage();
		}

		private void ShowCurrentImage()
		{
			IDocumentDataSource source = DocumentDataSource;
			IBindingProxyImageProvider images = source as IBindingProxyImageProvider;
			if (images == null || source.ImageBindingSource.Position < 0)
			{
				BELRAVELImageControl.Image = null;
				return;
			}
			BELRAVELImageControl.Image = images.GetImage(source.ImageBindingSource.Position);
		}
	}
}
