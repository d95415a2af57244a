using System;
using System.Collections.Generic;
using BELRAVEL.Imaging;
using System.Drawing;

namespace DrabeTix.Data.Xml.Design
{
    /// <summary>
    /// Adapter, which provides an event handler, which observes the fields and adapts
    /// the imagecontrol view, to center the field within the window.
    /// </summary>
    public class CenterFieldAdapter : ISupportDocumentDataSource, IDisposable
    {
        #region Construction and Fields

        private ImageControl imageControl;
        private IDocumentDataSource documentDataSource;
        private TableBindingProxy activeTable;
        private TableRowBindingProxy activeRow;

        /// <summary>
        /// Initializes a new instance of the <c>CenterFieldAdapter</c> class.
        /// </summary>
        /// <param name="imageControl">The image control instance.</param>
        public CenterFieldAdapter(ImageControl imageControl)
        {
            this.imageControl = imageControl;
            // The adapter registers itself with the control, so the control assigns
            // DocumentDataSource; Dispose removes the registration.
            ImageControl.DocumentDataSources.Add(this);
        }

        #endregion

        #region Public Methods and Properties

        /// <summary>
        /// Gets or sets the document data source.
        /// </summary>
        /// <value>The document data source.</value>
        public IDocumentDataSource DocumentDataSource
        {
            get
            {
                return documentDataSource;
            }
            set
            {
                // Old handlers are removed before new ones are added, so setting the same source
                // twice never subscribes twice.
                Term();
                Init(value);
            }
        }

        #endregion

        #region Private Event Handlers

        /// <summary>
        /// Initializes the specified source.
        /// </summary>
        /// <param name="source">The source.</param>
        private void Init(IDocumentDataSource source)
        {
            this.documentDataSource = source;

            if (documentDataSource == null)
            {
                return;
            }

            // These subscriptions must be matched by Term, which unsubscribes the same handlers.
            DocumentDataSource.FieldBindingSource.PositionChanged += FieldBindingSource_PositionChanged;
            DocumentDataSource.ImageBindingSource.PositionChanged += ImageBindingSource_PositionChanged;
            // The view is centred once right away so it is correct before any position change
            // happens.
            CenterField();
        }

        /// <summary>
        /// Handles the PositionChanged event of the ImageBindingSource control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void ImageBindingSource_PositionChanged(object sender, EventArgs e)
        {
            CenterField();
        }

        /// <summary>
        /// Handles the PositionChanged event of the FieldBindingSource control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void FieldBindingSource_PositionChanged(object sender, EventArgs e)
        {
            CenterField();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Disconnects the table.
        /// </summary>
        private void DisconnectTable()
        {
            if (this.activeTable == null)
            {
                return;
            }

            // The row handler is removed before the cell handler so that neither can fire on a
            // table being dropped.
            this.activeTable.RowsBindingSource.PositionChanged -= RowsBindingSource_PositionChanged;

            if (this.activeRow != null)
            {
                this.activeRow.CellsBindingSource.PositionChanged -= CellsBindingSource_PositionChanged;
            }
            
            // activeRow is kept; the next row change uses it to unsubscribe the cell handler.
            this.activeTable = null;
        }

        /// <summary>
        /// Centers current field.
        /// </summary>
        private void CenterField()
        {
            if (DocumentDataSource == null)
            {
                return;
            }

            // The previous table is always dropped first; it is reconnected below only if the
            // current field is still a table field.
            DisconnectTable();

            FieldBindingProxy field = DocumentDataSource.FieldBindingSource.CurrentField;

            if (field == null)
            {
                return;
            }


            // For a table field, centering follows the current cell of the current row, not the
            // field itself.
            if (field.IsTableField)
            {
                //We reconnect the new table and store it as the current one
                activeTable = field.TableProxy;

                //Get the active cell of the table
                field = activeTable.CurrentCell;

                //We need to update the cells and center as soon as the user moves the rows
                activeTable.RowsBindingSource.PositionChanged += RowsBindingSource_PositionChanged;

                //Initial setup
                RowsBindingSource_PositionChanged(null, EventArgs.Empty);
            }

            // For table fields this centres the same cell a second time, after the handler call
            // above already did it.
            CenterField(field);
        }

        /// <summary>
        /// The PositionChanged event handler for <c>TableBindingProxy.RowsBindingSource</c>.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void RowsBindingSource_PositionChanged(object sender, EventArgs e)
        {
            if (activeRow != null)
            {
                //Disconnect the previously current row
                activeRow.CellsBindingSource.PositionChanged -= CellsBindingSource_PositionChanged;
            }

            // activeTable must be set before this handler runs; calling it with no active table
            // throws.
            activeRow = activeTable.RowsBindingSource.Current as TableRowBindingProxy;

            if (activeRow != null)
            {
                //Now connect the current row and center on its current cell
                activeRow.CellsBindingSource.PositionChanged += CellsBindingSource_PositionChanged;
                CenterField(activeRow.CellsBindingSource.Current as FieldBindingProxy);
            }
        }

        /// <summary>
        /// Handles the PositionChanged event of the CellsBindingSource control. This event handler is active,
        /// whenever the user moves the active cell within a table.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void CellsBindingSource_PositionChanged(object sender, EventArgs e)
        {
            // The cell is read from the table again instead of using the sender, so it always
            // matches the current row.
            CenterField(activeTable.CurrentCell);
        }

        /// <summary>
        /// Terminates this adapter.
        /// </summary>
        private void Term()
        {
            if (documentDataSource == null)
            {
                return;
            }

            DocumentDataSource.FieldBindingSource.PositionChanged -= FieldBindingSource_PositionChanged;
            DocumentDataSource.ImageBindingSource.PositionChanged -= ImageBindingSource_PositionChanged;

            DisconnectTable();

            this.documentDataSource = null;
        }

        /// <summary>
        /// Centers the specified field.
        /// </summary>
        /// <param name="field">The field.</param>
        private void CenterField(FieldBindingProxy field)
        {
            if (field == null)
            {
                return;
            }

            //Transform from metric
            Rectangle imgRect = DrawRectTransformer.MetricToImagePixel(field.Zone);

            // A zone with zero width or height has no position, so the view is left where it is.
            if (imgRect.Width == 0 || imgRect.Height == 0)
            {
                return;
            }

            //Transform from image to window and center in window
            imgRect = DrawRectTransformer.ImagePixelToWindowPixel(imgRect);
            if (imgRect.Width == 0 || imgRect.Height == 0)
            {
                return;
            }

            // The centre offset is half the client area; for example, a 800x600 window with a
            // field centre at (1000, 700) scrolls so the top-left is at (600, 400).
            int deltaY = ImageControl.BELRAVELImageControl.ClientRectangle.Height / 2;
            int deltaX = ImageControl.BELRAVELImageControl.ClientRectangle.Width / 2;
            // Integer division rounds odd sizes down by one pixel, which is accepted.
            int y = (imgRect.Top + imgRect.Height / 2) - deltaY;
            int x = (imgRect.Left + imgRect.Width / 2) - deltaX;

            //Transform result from window back to image
            Point imgPos = DrawRectTransformer.WindowPixelToImagePixel(new Point(x, y));

            //Align imagecontrol view
            ImageControl.BELRAVELImageControl.AutoScrollPosition = DrawRectTransformer.ImagePixelToScrollPosition(imgPos);
        }




        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposes this adapter.
        /// </summary>
        public void Dispose()
        {
            Term();
            if (ImageControl != null)
            {
                // This removes the registration made in the constructor.
                ImageControl.DocumentDataSources.Remove(this);
            }
            this.imageControl = null;
        }


        #endregion

        #region Private Properties

        /// <summary>
        /// Gets the image control.
        /// </summary>
        /// <value>
        /// An <c>ImageControl</c> instance.
        /// </value>
        private ImageControl ImageControl
        {
            get
            {
                return imageControl;
            }
        }

        /// <summary>
        /// Gets the transformer used to transform draw rects.
        /// </summary>
        /// <value>
        /// An <c>ITransformer</c> instance.
        /// </value>
        private ITransformer DrawRectTransformer
        {
            get
            {
                return ImageControl.BELRAVELImageControl.ImageTransformer;
            }
        }
        #endregion


    }
}
