using System;
using System.ComponentModel;
using System.Windows.Forms;
using DrabeTix.Data.Xml.Design.Utility;
using BELRAVEL;
using BELRAVEL.Data.Xml.Document;
using BELRAVEL.Imaging;

namespace DrabeTix.Data.Xml.Design
{
	using Page = BELRAVEL.Data.Xml.Document.Page;
	/// <summary>
	/// Aktiviert BELRAVEL (Smart Capture Editor) über die Steuerelementkollektion gebundener Objekte
	/// </summary>
	/// <remarks>
	/// Objekt arbeitet mit einer gegebenen Datenquelle, die die Datenbindung zu einer gegeben Steuerelementkollektion kapselt.
	/// </remarks>
	public class BELRAVELPageConnector : ISupportDocumentDataSource
	{
		#region Constructors

		/// <summary>
		/// This keeps BELRAVEL's active page and the image binding position in step, and expands page
		/// fields when a page is activated.
		/// </summary>
		private BELRAVEL.BELRAVELControl belravelControl;

		public BELRAVELPageConnector( BELRAVEL.BELRAVELControl belravelControl )
		{
			Guard.ArgumentNotNull( belravelControl, "belravelControl" );
			this.belravelControl = belravelControl;
		}

		#endregion
		#region Properties

		IDocumentDataSource dataSource;

		#endregion
		#region ISupportDataSource Members

		/// <summary>
		/// Datenquelle für Option
		/// </summary>
		public IDocumentDataSource DocumentDataSource
		{
			get { return dataSource; }
			set
			{
				if ( dataSource != null )
				{
					Term();
				}

				dataSource = value;

				if ( dataSource != null )
				{
					Init();
				}
			}
		}

		#endregion

		/// <summary>
		/// Tabelle mit Daten zuweisen
		/// </summary>
		private void Init()
		{
			if ( dataSource != null )
			{
				dataSource.ImageBindingSource.PositionChanged += new EventHandler( ImageBindingSource_PositionChanged );
				dataSource.ImageBindingSource.ListChanged += new ListChangedEventHandler( ImageBindingSource_ListChanged );
			}

			this.belravelControl.ImageControl.MouseMove += new MouseEventHandler( ImageControl_MouseMove );

			// handle scannercontrol events
			Controller belravelController = (Controller)belravelControl.Controller;
			belravelController.PageActivated += new PageActivatedEventHandler( controller_PageActivated );
			// The document is assigned before SyncPageBinding, which looks up the page by the
			// image position in this document.
			belravelController.Document = dataSource.BELRAVELDocument;

			SyncPageBinding();
		}

		/// <summary>
		/// Auswahl von Datenbindung lösen
		/// </summary>
		/// <remarks>
		/// Entfernt Event-Handler
		/// </remarks>
		private void Term()
		{
			if ( dataSource != null )
			{
				dataSource.ImageBindingSource.PositionChanged -= new EventHandler( ImageBindingSource_PositionChanged );
				dataSource.ImageBindingSource.ListChanged -= new ListChangedEventHandler( ImageBindingSource_ListChanged );
			}

			this.belravelControl.ImageControl.MouseMove -= new MouseEventHandler( ImageControl_MouseMove );

			// handle scannercontrol events
			Controller belravelController = (Controller)belravelControl.Controller;
			belravelController.PageActivated -= new PageActivatedEventHandler( controller_PageActivated );
			// The active page is cleared before the document is detached, so no page of the old
			// document stays active.
			belravelController.ActivePage = null;
			belravelController.Document = null;
		}

		#region event handlers
		private void controller_PageActivated( IController sender, IPageActivatedEventArgs e )
		{
			Page page = belravelControl.Controller.ActivePage as Page;
			if ( page == null )
			{
				return;
			}

			IDocument document = belravelControl.Controller.Document;
			if ( document == null )
			{
				return;
			}

			// When the same page is activated again, neither the fill nor the position update
			// runs.
			if ( e.PreviousPage != null && e.PreviousPage.Id.Equals( e.ActivePage.Id ) )
			{
				// default page
				return;
			}

			int pageNr = document.Pages.IndexOf( page );
			bool bFilled = false;
			if ( dataSource.BELRAVELExpander != null )
			{
				bFilled = dataSource.BELRAVELExpander.FillPage( page, pageNr );
			}
			// After FillPage rebuilds the page's fields, the page is activated again so that BELRAVEL
			// takes up the new fields.
			if ( bFilled )
			{
				// we have rebuilt the page fields
				// we must dispatch this!
				belravelControl.Controller.ActivePage = page;
			}

			ImageRotator imageRotator = new ImageRotator( this.belravelControl );
			imageRotator.LoadViewImageAngle();

			// This sets the image position, which raises PositionChanged and then SyncPageBinding.
			// That activates the same page again, and the check above stops the loop.
			this.dataSource.ImageBindingSource.Position = pageNr;
		}

		/// <summary>
		/// Handles images position change in DataBinding
		/// </summary>
		/// <param name="sender">calling binding source</param>
		private void ImageBindingSource_PositionChanged( object sender, EventArgs e )
		{
			SyncPageBinding();
		}

		/// <summary>
		/// Ereignisbehandlung zu Auslösung von Datenquellenänderung
		/// </summary>
		/// <param name="sender">ausgelöste Datenquellenstruktur</param>
		/// <param name="e">Ereignisdaten</param>
		/// <remarks>
		/// Prüft Änderungsart. Wird die Struktur geändert, so erfolgen Neuinitialisierung
		/// der Steuerelemente
		/// </remarks>
		private void ImageBindingSource_ListChanged( object sender, ListChangedEventArgs e )
		{
			// Only structural changes to the image list re-attach the document. Position changes
			// are handled by SyncPageBinding.
			if ( ( e.ListChangedType == ListChangedType.ItemAdded ) ||
				( e.ListChangedType == ListChangedType.ItemDeleted ) ||
				( e.ListChangedType == ListChangedType.ItemMoved ) ||
				( e.ListChangedType == ListChangedType.PropertyDescriptorChanged ) )
			{
				// datasource binding has been changed
				// reinitialize
				Term();

				if ( dataSource != null )
				{
					Init();
				}
			}
		}
		#endregion

		/// <summary>
		/// Synchronize DataRow binding with BELRAVEL control
		/// </summary>
		private void SyncPageBinding()
		{
			int position = dataSource.ImageBindingSource.Position;
			// The image index must match the page index. Position -1 on an empty list goes
			// straight into GetByIndex.
			belravelControl.Controller.ActivePage = this.belravelControl.Controller.Document.Pages.GetByIndex( position );
		}

		private void ImageControl_MouseMove( object sender, MouseEventArgs e )
		{
			if ( dataSource == null )
				return;
		}
	}
}
