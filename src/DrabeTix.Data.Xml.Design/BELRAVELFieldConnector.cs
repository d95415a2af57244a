using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DrabeTix.Data.Xml.Design.Properties;
using DrabeTix.Data.Xml.Design.Utility;
using BELRAVEL;
using BELRAVEL.Data.Xml.Configuration;
using BELRAVEL.Imaging;
using BELRAVEL.Normalization;

namespace DrabeTix.Data.Xml.Design
{
	using Rectangle = System.Drawing.Rectangle;
	using IField = BELRAVEL.Data.Xml.Configuration.IField;
	using Field = BELRAVEL.Data.Xml.Configuration.Field;
	/// <summary>
	/// Aktiviert BELRAVEL (Smart Capture Editor) über die Steuerelementkollektion gebundener Objekte
	/// </summary>
	/// <remarks>
	/// Objekt arbeitet mit einer gegebenen Datenquelle, die die Datenbindung zu einer gegeben Steuerelementkollektion kapselt.
	/// </remarks>
	/// <remarks>
	/// Changes v4.0:
	/// - relation selection is now handled by table cells
	/// </remarks>
	public class BELRAVELFieldConnector : ISupportDocumentDataSource, ISupportColorSchema, ISCENameProvider
	{
		#region Constructors

		/// <summary>
		/// Two connector classes bind the BELRAVEL control to the document data. This one handles
		/// fields, table cells, typed values and their zones, and read-only mode.
		/// </summary>
		private BELRAVEL.BELRAVELControl belravelControl;

		private bool readOnly;

		/// <summary>
		/// A table cell is configured in BELRAVEL under the name "table@column", for example
		/// "Items@Price". SplitCellName treats any name with exactly one '@' as a cell. So a plain
		/// field name holding one '@' would be read as a cell, and a name holding two '@' as a
		/// plain field.
		/// </summary>
		private const char ColumnSign = '@';

		public BELRAVELFieldConnector( BELRAVEL.BELRAVELControl belravelControl )
		{
			Guard.ArgumentNotNull( belravelControl, "belravelControl" );
			this.belravelControl = belravelControl;
		}

		#endregion
		#region Properties

		IDocumentDataSource dataSource;
		IColorSchema colors = Colors.DefaultColorSchema;

		DrawingObjectCollection drawingCollection;

		ReadOnlyToolTip readOnlyToolTip;

		public bool ReadOnly
		{
			get { return readOnly; }
			set
			{
				// OnReadOnlyChanged runs only on a real change. Init therefore calls it again
				// itself when the source is already read-only.
				if ( ReadOnly != value )
				{
					readOnly = value;
					OnReadOnlyChanged();
				}
			}
		}
		#endregion
		#region ISupportDataSource Members

		/// <summary>
		/// Datenquelle für Option
		/// </summary>
		public IDocumentDataSource DocumentDataSource
		{
			get { return dataSource; }
			// The old source is always torn down before the new one is assigned. Term needs the
			// old dataSource to remove its handlers, and setting null only tears down.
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

		#region ISupportColorSchema Members

		public IColorSchema ColorSchema
		{
			get { return colors; }
			set
			{
				// If this is set before a data source exists, Init copies the schema into the
				// drawing collection later.
				colors = value;

				if ( drawingCollection != null )
				{
					drawingCollection.ColorSchema = colors;
				}
			}
		}

		#endregion

		/// <summary>
		/// Tabelle mit Daten zuweisen
		/// </summary>
		private void Init()
		{
			// This is set before the handlers are attached, so any change here only updates the
			// tooltip and the text selection.
			ReadOnly = !dataSource.FieldBindingSource.AllowEdit;

			drawingCollection = new DrawingObjectCollection( belravelControl );
			drawingCollection.DocumentDataSource = dataSource;
			drawingCollection.ColorSchema = colors;
			// The same source is assigned a second time. Only the ColorSchema assignment lies
			// between the two.
			drawingCollection.DocumentDataSource = dataSource;

			drawingCollection.Clear();

			// create and link all drawing boxes
			foreach ( FieldBindingProxy field in dataSource.FieldBindingSource )
			{
				// Table fields get one table box. Plain fields get a box whose Zone and ImageIndex
				// stay bound in both directions to the field proxy.
				if ( field.IsTableField )
				{
					DrawingBox box = new TableDrawingBox( belravelControl, field );
					drawingCollection.Add( box );
				}
				else
				{
					DrawingBox box = new FieldDrawingBox( field );
					box.DataBindings.Add( new Binding( "Zone", field, "Zone", true ) );
					box.DataBindings.Add( new Binding( "ImageIndex", field, "ImageIndex", true ) );
					drawingCollection.Add( box );
				}
			}

			// Datenquellenzeiger zu Änderung vorbereiten
			dataSource.FieldBindingSource.PositionChanged += new EventHandler( FieldBindingSource_PositionChanged );
			dataSource.FieldBindingSource.CurrentChanged += new EventHandler( FieldBindingSource_CurrentChanged );
			dataSource.FieldBindingSource.CurrentItemChanged += new EventHandler( FieldBindingSource_CurrentItemChanged );
			dataSource.FieldBindingSource.ListChanged += new ListChangedEventHandler( FieldBindingSource_ListChanged );

			// The BELRAVEL configuration is built from the current field list. A structural list change
			// therefore needs a full Term and Init to rebuild it.
			BuildConfiguration();

			// BELRAVEL-Layout
			belravelControl.Navigator.Labels.TitleLabel.Color = Color.FromArgb( 0, 0, 0 );
			belravelControl.Navigator.Labels.TitleLabel.BackColor = Color.FromArgb( 143, 180, 233 );
			belravelControl.Navigator.Labels.TextLabel.Color = Color.FromArgb( 0, 0, 0 );
			belravelControl.Navigator.Labels.TextLabel.BackColor = Color.FromArgb( 227, 228, 227 );

			// Auswahl ändern
			belravelControl.ImageControl.PaintAfterImage += new ImageControlPaintHandler( ImageControl_PaintAfterImage );

			// handle scannercontrol events
			Controller belravelController = (Controller)belravelControl.Controller;
			belravelController.FieldActivated += new FieldActivatedEventHandler( controller_FieldActivated );
			belravelController.FieldActivating += new FieldActivatingEventHandler( controller_FieldActivating );
			belravelController.FieldValueChanged += new FieldValueChangedEventHandler( controller_FieldValueChanged );


			// The readonly tooltip must be created here, because the ReadOnly setter above skips
			// OnReadOnlyChanged when the value is unchanged.
			if ( ReadOnly )
			{
				// add readonly bubble
				OnReadOnlyChanged();
			}

			// This runs last, so the configuration and the handlers exist before BELRAVEL's active
			// field is set from the binding source.
			SyncFieldBindingToBELRAVEL();
		}

		/// <summary>
		/// Auswahl von Datenbindung lösen
		/// </summary>
		/// <remarks>
		/// Entfernt Event-Handler und leert Auswahlmenü
		/// </remarks>
		private void Term()
		{
			// clear drawing boxes
			if ( drawingCollection != null )
			{
				drawingCollection.DocumentDataSource = null;
				drawingCollection.Clear();
			}

			// deselect fields
			belravelControl.ImageControl.PaintAfterImage -= new ImageControlPaintHandler( ImageControl_PaintAfterImage );

			// handle scannercontrol events
			Controller belravelController = (Controller)belravelControl.Controller;
			belravelController.FieldActivated -= new FieldActivatedEventHandler( controller_FieldActivated );
			belravelController.FieldActivating -= new FieldActivatingEventHandler( controller_FieldActivating );
			belravelController.FieldValueChanged -= new FieldValueChangedEventHandler( controller_FieldValueChanged );


			belravelControl.ImageControl.PaintAfterImage -= new ImageControlPaintHandler( ImageControl_PaintAfterImage );

			if ( dataSource != null )
			{
				// Datenquellenzeiger zu Änderung abmelden
				dataSource.FieldBindingSource.PositionChanged -= new EventHandler( FieldBindingSource_PositionChanged );
				dataSource.FieldBindingSource.CurrentChanged -= new EventHandler( FieldBindingSource_CurrentChanged );
				dataSource.FieldBindingSource.CurrentItemChanged -= new EventHandler( FieldBindingSource_CurrentItemChanged );
				dataSource.FieldBindingSource.ListChanged -= new ListChangedEventHandler( FieldBindingSource_ListChanged );

				// This runs while dataSource and its current field are still set, so it detaches
				// the row and cell handlers that ConnectTable attached to that same current table.
				DisconnectTable();
			}

			// clear labels
			belravelControl.Navigator.Labels.TextLabel.AlternativeText = string.Empty;
			belravelControl.Navigator.Labels.TitleLabel.Text = string.Empty;

			// Clearing the configuration makes later navigation and name lookups fall into their
			// null-configuration branches until BuildConfiguration runs again.
			belravelController.Configuration = null;
			belravelController.ActiveField = null;

			if ( readOnlyToolTip != null )
			{
				readOnlyToolTip.DocumentDataSource = null;
			}
		}

		#region event handlers
		private void FieldBindingSource_PositionChanged( object sender, EventArgs e )
		{
			SyncFieldBindingToBELRAVEL();
		}

		private void FieldBindingSource_CurrentItemChanged( object sender, EventArgs e )
		{
		}

		private void FieldBindingSource_CurrentChanged( object sender, EventArgs e )
		{
		}

		private void FieldBindingSource_ListChanged( object sender, ListChangedEventArgs e )
		{
			// Only structural changes rebuild the configuration. Value edits (ItemChanged) and
			// Reset are not handled here.
			if ( e.ListChangedType == ListChangedType.ItemAdded ||
                 e.ListChangedType == ListChangedType.ItemDeleted || 
                 e.ListChangedType == ListChangedType.ItemMoved || 
                 e.ListChangedType == ListChangedType.PropertyDescriptorChanged )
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
		/// This maps the binding position onto BELRAVEL's active field. For a table field with no
		/// current row it selects the first column, for example "Items@Qty". With a current row it
		/// selects the current cell's column.
		/// </summary>
		private void SyncFieldBindingToBELRAVEL()
		{
			FieldBindingProxy dataField = (FieldBindingProxy)dataSource.FieldBindingSource.Current;

			if ( dataField != null )
			{
				string fieldName = string.Empty;

				if ( dataField.IsTableField )
				{
					TableRowBindingProxy tableRow = dataField.TableProxy.RowsBindingSource.Current as TableRowBindingProxy;
					if ( tableRow == null )
					{
						string[] columnNames = dataField.TableProxy.Rows.ColumnNames;
						if ( columnNames != null && columnNames.Length > 0 )
						{
							fieldName = BuildCellName( dataField, columnNames[0] );
						}
					}
					else
					{
						FieldBindingProxy cellField = tableRow.CellsBindingSource.Current as FieldBindingProxy;
						if ( cellField != null )
						{
							fieldName = BuildCellName( dataField, cellField.Name );
						}
					}
				}
				else
				{
					fieldName = dataField.Name;
				}

				// Empty names and a missing configuration are skipped. Setting ActiveField raises
				// FieldActivated, which moves the binding back, so both sides stay in step.
				if ( belravelControl.Controller.Configuration != null && !string.IsNullOrEmpty( fieldName ) )
				{
					IField belravelField = belravelControl.Controller.Configuration.Fields.GetByName( fieldName );
					belravelControl.Controller.ActiveField = belravelField;
				}
			}
		}

		private string BuildCellName( FieldBindingProxy table, string column )
		{
			return BuildCellName( table.Name, column );
		}

		private string BuildCellName( string table, string column )
		{
			return string.Format( CultureInfo.InvariantCulture, @"{0}{1}{2}", table, ColumnSign, column );
		}

		private bool SplitCellName( string name, out string tableName, out string columnName )
		{
			tableName = null;
			columnName = null;

			// This returns false for plain names and for names with more than one '@'. In those
			// cases both out values stay null.
			string[] result = name.Split( new char[] { ColumnSign } );
			if ( result.Length != 2 )
			{
				return false;
			}

			tableName = result[0];
			columnName = result[1];

			return true;
		}

		/// <summary>
		/// Felder für den Controller erzeugen und an diesen binden
		/// </summary>
		private void BuildConfiguration()
		{
			// build BELRAVEL field configuration based on field binding source
			Configuration configuration = new Configuration();

			// add all enabled fields to configuration
			if ( dataSource != null )
			{
				foreach ( FieldBindingProxy fieldProxy in dataSource.FieldBindingSource )
				{
					if ( fieldProxy.IsTableField )
					{
						TableRowBindingProxyList tableRows = fieldProxy.TableProxy.Rows;
						// Each column becomes one BELRAVEL field. Rows are not part of the
						// configuration: the row comes from the table's RowsBindingSource
						// position.
						foreach ( string columnName in tableRows.ColumnNames )
						{
							configuration.Fields.Add( new Field( this.BuildCellName( fieldProxy, columnName ) ) );
						}
					}
					else
					{
						// add field to BELRAVEL
						configuration.Fields.Add( new Field( fieldProxy.Name ) );
					}
				}
			}

			// assign configuration to BELRAVEL controller
			belravelControl.Controller.Configuration = configuration;
		}

		private void ConnectTable()
		{
			if ( dataSource == null )
				return;

			// ConnectTable and DisconnectTable must see the same CurrentField and current row.
			// Otherwise the -= calls miss the handlers that the += calls attached.
			FieldBindingProxy tableField = dataSource.FieldBindingSource.CurrentField;

			if ( tableField == null || !tableField.IsTableField )
			{
				return;
			}

			tableField.TableProxy.RowsBindingSource.PositionChanged += new EventHandler( RowsBindingSource_PositionChanged );

			// Only the current row's cells are watched. A row change goes through
			// SyncFieldBindingToBELRAVEL and a later FieldActivated, which reconnects.
			TableRowBindingProxy row = ( tableField.TableProxy.RowsBindingSource.Position >= 0 ) ? tableField.TableProxy.RowsBindingSource.Current as TableRowBindingProxy : null;
			if ( row != null )
			{
				row.CellsBindingSource.PositionChanged += new EventHandler( CellsBindingSource_PositionChanged );
			}
		}

		private void DisconnectTable()
		{
			if ( dataSource == null )
				return;

			FieldBindingProxy tableField = dataSource.FieldBindingSource.CurrentField;
			if ( tableField == null || !tableField.IsTableField )
			{
				return;
			}

			tableField.TableProxy.RowsBindingSource.PositionChanged -= new EventHandler( RowsBindingSource_PositionChanged );

			TableRowBindingProxy row = ( tableField.TableProxy.RowsBindingSource.Position >= 0 ) ? tableField.TableProxy.RowsBindingSource.Current as TableRowBindingProxy : null;
			if ( row != null )
			{
				row.CellsBindingSource.PositionChanged -= new EventHandler( CellsBindingSource_PositionChanged );
			}
		}

		/// <summary>
		/// This looks only at the name pattern. The proxy overload below checks the parent type
		/// instead.
		/// </summary>
		private bool IsTableCell( IField field )
		{
			string tableName, columnName;
			return SplitCellName( field.Name, out tableName, out columnName );
		}

		private bool IsTableCell( FieldBindingProxy field )
		{
			return field.Parent is TableRowBindingProxy;
		}

		/// <summary>
		/// At the last enabled field this wraps to the first one, or at the first enabled field
		/// going backward it wraps to the last. It returns true only when it wrapped, which tells
		/// BELRAVEL the move was already done.
		/// </summary>
		private bool TryTurnAround( IField activeField, bool bNext )
		{
			if ( bNext )
			{
				IField field = this.getLastField();
				if ( field != null && field.Id == activeField.Id )
				{
					belravelControl.Controller.FirstField();
					return true;
				}
			}
			else
			{
				IField field = this.getFirstField();
				if ( field != null && field.Id == activeField.Id )
				{
					belravelControl.Controller.LastField();
					return true;
				}
			}
			return false;
		}

		#region events
		private void controller_FieldValueChanged( IController sender, IFieldValueChangedEventArgs e )
		{
			if ( !ReadOnly )
			{
				Rectangle rect = Rectangle.Empty;
				IFieldValueChangedEventArgsEx ex = e as IFieldValueChangedEventArgsEx;
				if ( ex != null )
				{
					rect = ex.UserZone;
				}

				// A user zone counts as drawn only if it is wider or taller than 5. Smaller
				// rectangles are treated as clicks.
				bool bZoneChanged = rect.Width > 5 || rect.Height > 5;

				// set new field value
				if ( e.ActiveField != null && ( e.Value != string.Empty | bZoneChanged ) )
				{
					Rectangle newZone = rect;
					if ( e.Value == string.Empty )
					{
						newZone = Rectangle.Empty;
					}
						
					// With createNew set to true, an empty table gets its first row here. If the
					// table already has rows but none is current, GetDataField returns null.
					SetFieldValue( e.ActiveField, e.Value, newZone );

					// synchronize BELRAVEL active field
					belravelControl.Controller.ActiveField = e.ActiveField;
				}

				// show active field value
				belravelControl.Navigator.Labels.TextLabel.AlternativeText = this.GetFieldValue( e.ActiveField );
			}

			// move to next field
			if ( belravelControl.Controller.Configuration != null && belravelControl.Controller.Configuration.Fields.Count > 1 )
			{
				belravelControl.Controller.NextField();
			}
		}

		private void controller_FieldActivating( IController sender, IFieldActivatingEventArgs e )
		{
			IField currentField = belravelControl.Controller.ActiveField;
			if ( currentField == null )
			{
				return;
			}

			// Datenfelddurchlauf: werden Zeileninhalte als Tabelle zur Verfügung gestellt, so werden die einzelnen
			// Tabellenspalten  incl. Zeilenwechsel (bei Vorwärtsdurchlauf) bzw. Zeilenzurücksetzung (bei
			// Rückwärtsdurchlauf) berücksichtigt. Zur Bearbeitung einer Zelle ist Datenansichtswahl erforderlich.
			// Regelung für Tabellenzellen:
			// - ohne Datenbindung wird bis Spalte vor Ende vorgewalzt (vorwärts)
			// - bzw. auf letzter Spaltenstelle belassen (rückwärts)
			// - mit Datenbindung bestehender Zeile wird bis Letztspaltenstelle vorgewalzt und dann auf Erstspaltenstelle der Folgezeile umgestellt; Datenansicht ist auf Folgezeile zu setzen
			// - mit Datenbindung bestehender Zeile wird ab Erstspaltenstelle auf Letztspaltenstelle der Vorgängerzeile umgestellt; Datenansicht ist auf Vorgängerzeile zu setzen
			if ( e.Direction == FieldActivatingDirection.Next )
			{
				if ( IsTableCell( currentField ) )
				{
					// A null proxy means the table has no current row. Navigation then runs over
					// column names only, without changing rows.
					FieldBindingProxy fieldProxy = GetDataField( currentField, false );
					if ( fieldProxy == null )
					{
						string[] columnNames = this.dataSource.FieldBindingSource.CurrentField.TableProxy.Rows.ColumnNames;
						if ( columnNames != null && columnNames.Length > 0 )
						{
							string tableName, columnName;
							SplitCellName( currentField.Name, out tableName, out columnName );
							if ( columnName == columnNames[columnNames.Length - 1] )
							{
								e.Handled = this.TryTurnAround( currentField, true );
							}
						}
					}
					else
					{
						TableRowBindingProxy row = fieldProxy.Parent as TableRowBindingProxy;
						if ( row.CellProxies.IndexOf( fieldProxy ) == row.CellProxies.Count - 1 )
						{
							// last cell
							// try to move to first cell in next row
							TableRowBindingProxyList tableRows = row.Parent as TableRowBindingProxyList;
							TableBindingProxy tableProxy = tableRows.Parent as TableBindingProxy;

							// Going past the last column of a row moves to column 0 of the next
							// row and handles the event. The final row wraps around through
							// TryTurnAround instead.
							if ( tableProxy.RowsBindingSource.Position + 1 < tableProxy.RowsBindingSource.Count )
							{
								tableProxy.RowsBindingSource.Position += 1;
								row = tableProxy.RowsBindingSource.Current as TableRowBindingProxy;
								row.CellsBindingSource.Position = 0;
								e.Handled = true;
							}
							else
							{
								// last table row
								e.Handled = this.TryTurnAround( currentField, true );
							}
						}
					}
				}
				else
				{
					//activate first field
					e.Handled = this.TryTurnAround( currentField, true );
				}
			}
			else if ( e.Direction == FieldActivatingDirection.Previous )
			{
				IField previousField = this.GetPreviousField( currentField );
				if ( previousField != null && previousField.Id != currentField.Id )
				{
					// hop across table if needed
					if ( IsTableCell( previousField ) &&
						( !IsTableCell( currentField ) || !SameTable( currentField, previousField ) ) )
					{
						// The binding position wraps to the last field when it is 0. If the
						// previous BELRAVEL field is in another table, the move lands on that table's
						// first column.
						int newPosition = -1;
						if ( this.dataSource.FieldBindingSource.Position != 0 )
						{
							newPosition = this.dataSource.FieldBindingSource.Position - 1;
						}
						else
						{
							newPosition = this.dataSource.FieldBindingSource.Count - 1;
						}
						FieldBindingProxy proxy = this.dataSource.FieldBindingSource[newPosition] as FieldBindingProxy;
						if ( proxy != null )
						{
							string[] columnNames = proxy.TableProxy.Rows.ColumnNames;
							if ( columnNames != null && columnNames.Length > 0 )
							{
								string tableName, columnName;
								SplitCellName( previousField.Name, out tableName, out columnName );
								// we activate the first column of the previous table
								belravelControl.Controller.ActiveField = belravelControl.Controller.Configuration.Fields.GetByName( BuildCellName( tableName, columnNames[0] ) );
								e.Handled = true;
								return;
							}
						}
					}
				}

				if ( IsTableCell( currentField ) )
				{
					FieldBindingProxy fieldProxy = GetDataField( currentField, false );
					if ( fieldProxy == null )
					{
						string[] columnNames = this.dataSource.FieldBindingSource.CurrentField.TableProxy.Rows.ColumnNames;
						if ( columnNames != null && columnNames.Length > 0 )
						{
							string tableName, columnName;
							SplitCellName( currentField.Name, out tableName, out columnName );
							if ( columnName == columnNames[0] )
							{
								e.Handled = this.TryTurnAround( currentField, false );
							}
						}
					}
					else
					{
						TableRowBindingProxy row = fieldProxy.Parent as TableRowBindingProxy;
						if ( row.CellProxies.IndexOf( fieldProxy ) == 0 )
						{
							// first cell
							// try to move to last cell in previous row
							TableRowBindingProxyList tableRows = row.Parent as TableRowBindingProxyList;
							TableBindingProxy tableProxy = tableRows.Parent as TableBindingProxy;
							// Going back from column 0 moves to the last cell of the previous row.
							// Row 0 wraps around.
							if ( tableProxy.RowsBindingSource.Position != 0 )
							{
								tableProxy.RowsBindingSource.Position -= 1;
								row = tableProxy.RowsBindingSource.Current as TableRowBindingProxy;
								row.CellsBindingSource.Position = row.CellsBindingSource.Count - 1;
								e.Handled = true;
							}
							else
							{
								// first table row
								e.Handled = this.TryTurnAround( currentField, false );
							}
						}
					}
				}
				else
				{
					//activate last field
					e.Handled = this.TryTurnAround( currentField, false );
				}
			}
		}

		private void controller_FieldActivated( IController sender, IFieldActivatedEventArgs e )
		{
			if ( belravelControl != null )
			{
				// This detaches the old table first, while CurrentField still points at it. The
				// CurrentFieldByName calls below then change it.
				DisconnectTable();

				IField belravelField = e.ActiveField;
				if ( belravelField != null )
				{
					belravelControl.Navigator.Labels.TextLabel.AlternativeText = this.GetFieldValue( belravelField );
					belravelControl.Navigator.Labels.TitleLabel.Text = this.GetFieldCaption();

					FieldBindingProxy dataField = null;

					if ( IsTableCell( belravelField ) )
					{
						string tableName, columnName;
						SplitCellName( belravelField.Name, out tableName, out columnName );
						this.dataSource.FieldBindingSource.CurrentFieldByName( tableName );

						dataField = this.dataSource.FieldBindingSource.CurrentField;

						BindingSource tableRowsBinding = this.dataSource.FieldBindingSource.CurrentField.TableProxy.RowsBindingSource;
						TableRowBindingProxy row = ( tableRowsBinding.Position >= 0 ) ? tableRowsBinding.Current as TableRowBindingProxy : null;
						if ( row != null )
						{
							FieldBindingProxy cellField = row.GetCellProxy( columnName );

							// The binding cell position is moved to match BELRAVEL. This raises
							// CellsBindingSource_PositionChanged, whose sync sets the same field
							// again.
							row.CellsBindingSource.Position = row.CellsBindingSource.IndexOf( cellField );
							dataField = cellField;
						}

						ConnectTable();
					}
					else
					{
						this.dataSource.FieldBindingSource.CurrentFieldByName( belravelField.Name );
					}

					if ( dataField == null )
					{
						dataField = this.dataSource.FieldBindingSource.CurrentField;
					}

					if ( dataField != null )
					{
						// disable fix fields
						if ( dataField.FixField )
						{
							belravelControl.EnableTextSelection = false;
						}
						else if ( !ReadOnly )
						{
							belravelControl.EnableTextSelection = true;
						}
					}
				}
				else
				{
					this.belravelControl.Navigator.Labels.TextLabel.AlternativeText = string.Empty;
					this.belravelControl.Navigator.Labels.TitleLabel.Text = string.Empty;
				}
			}
		}

		private void CellsBindingSource_PositionChanged( object sender, EventArgs e )
		{
			this.SyncFieldBindingToBELRAVEL();
		}

		private void RowsBindingSource_PositionChanged( object sender, EventArgs e )
		{
			this.SyncFieldBindingToBELRAVEL();
		}

		private void ImageControl_PaintAfterImage( ImageControl Control, System.Drawing.Graphics PaintGraphics, System.Windows.Forms.PaintEventArgs e )
		{
			if ( dataSource == null )
				return;

			if ( belravelControl.Controller.ActiveField == null )
				return;

			if ( belravelControl.Controller.ActivePage == null )
				return;

			// A highlight is drawn only when there are no drawing boxes. It fills the current
			// field's zone in translucent red, and only on the page that field belongs to.
			if ( drawingCollection == null || drawingCollection.Count == 0 )
			{
				FieldBindingProxy dataField = dataSource.FieldBindingSource.CurrentField;
				if ( dataField != null && dataField.ImageIndex == dataSource.ImageBindingSource.Position )
				{
					Brush brush = new SolidBrush( Color.FromArgb( 40, Color.Red ) );
					Rectangle rect = Control.ImageTransformer.MetricToImagePixel( dataField.Zone );

					PaintGraphics.FillRectangle( brush, rect );
				}
			}
		}
		#endregion

		#region helpers
		private IField getFirstField()
		{
			if ( belravelControl.Controller.Configuration != null )
			{
				IField field = belravelControl.Controller.Configuration.Fields.First;
				// Disabled fields are skipped. This returns null if every field is disabled.
				while ( field != null && !field.Enabled )
					field = belravelControl.Controller.Configuration.Fields.Next( field );
				return field;
			}
			else
			{
				return null;
			}
		}

		private IField getLastField()
		{
			if ( belravelControl.Controller.Configuration != null )
			{
				IField field = belravelControl.Controller.Configuration.Fields.Last;
				while ( field != null && !field.Enabled )
					field = belravelControl.Controller.Configuration.Fields.Prev( field );
				return field;
			}
			else
			{
				return null;
			}
		}

		private bool SameTable( IField fieldA, IField fieldB )
		{
			if ( fieldA == null || fieldB == null )
				return false;

			string tableNameA, columnNameA, tableNameB, columnNameB;
			this.SplitCellName( fieldA.Name, out tableNameA, out columnNameA );
			this.SplitCellName( fieldB.Name, out tableNameB, out columnNameB );

			return ( !string.IsNullOrEmpty( tableNameA ) ) && ( !string.IsNullOrEmpty( tableNameB ) ) && tableNameA.Equals( tableNameB );
		}

		private IField GetPreviousField( IField field )
		{
			if ( belravelControl != null && belravelControl.Controller.Configuration != null )
			{
				// Prev wraps to the last field at the start of the list, mirroring the forward
				// wrap.
				IField belravelField = belravelControl.Controller.Configuration.Fields.Prev( field );
				if ( belravelField == null )
				{
					belravelField = belravelControl.Controller.Configuration.Fields.Last;
				}

				return belravelField;
			}

			return null;
		}

		private FieldBindingProxy GetDataField( IField belravelField, bool createNew )
		{
			if ( IsTableCell( belravelField ) )
			{
				string tableName, columnName;
				this.SplitCellName( belravelField.Name, out tableName, out columnName );

				// For a cell, the value comes from the table's current row only. With no current
				// row this returns null, unless createNew is set and the table is empty.
				FieldBindingProxy dataField = dataSource.FieldBindingSource.GetFieldByName( tableName );

				TableRowBindingProxy row = ( dataField.TableProxy.RowsBindingSource.Position >= 0 ) ? dataField.TableProxy.RowsBindingSource.Current as TableRowBindingProxy : null;
				if ( row == null && createNew && dataField.TableProxy.RowsBindingSource.Count == 0 )
				{
					row = dataField.TableProxy.Rows.AddNew();
				}
				if ( row == null )
				{
					return null;
				}
				return row.GetCellProxy( columnName );
			}
			else
			{
				return dataSource.FieldBindingSource.GetFieldByName( belravelField.Name );
			}
		}

		/// <summary>
		/// Feldwert aus BELRAVEL-Steuerelement extrahieren
		/// </summary>
		/// <param name="belravelField">
		/// Ursprungsfeld
		/// </param>
		/// <returns>
		/// Mitgegebener Feldwert
		/// </returns>
		private string GetFieldValue( IField belravelField )
		{
			if ( dataSource == null || belravelField == null )
			{
				return string.Empty;
			}

			FieldBindingProxy dataField = GetDataField( belravelField, false );

			if ( dataField == null )
			{
				return string.Empty;
			}

			return dataField.Value;
		}

		/// <summary>
		/// Aktuelles Feld aktualisieren
		/// </summary>
		private void SetFieldValue( IField belravelField, string value, Rectangle zone )
		{
			if ( dataSource == null )
			{
				return;
			}

			FieldBindingProxy field = GetDataField( belravelField, true );
			if ( field == null )
			{
				return;
			}
			field.ImageIndex = dataSource.ImageBindingSource.Position;
			field.Zone = zone;
			field.Value = value;
		}

		private void OnReadOnlyChanged()
		{
			if ( this.belravelControl != null )
			{
				if ( this.ReadOnly )
				{
					if ( this.readOnlyToolTip == null )
					{
						this.readOnlyToolTip = new ReadOnlyToolTip( this.belravelControl, this );
					}
					this.readOnlyToolTip.DocumentDataSource = this.DocumentDataSource;
				}
				else
				{
					if ( this.readOnlyToolTip != null )
					{
						this.readOnlyToolTip.DocumentDataSource = null;
					}

					this.belravelControl.Navigator.Labels.TitleLabel.Text = this.GetFieldCaption();
				}
			}

			// This runs even when belravelControl is null, outside the check above. The constructor
			// guard means it is never null in practice.
			this.belravelControl.EnableTextSelection = !this.ReadOnly;
		}

		private string GetFieldCaption()
		{
			return GetFieldCaption( this.belravelControl != null ? this.belravelControl.Controller.ActiveField : null );
		}

		private string GetFieldCaption( IField field )
		{
			if ( field != null )
			{
				string caption = string.Empty;

				if ( this.IsTableCell( field ) )
				{
					string tableName, columnName;
					this.SplitCellName( field.Name, out tableName, out columnName );

					FieldBindingProxy fieldProxy = this.GetDataField( field, false );

					if ( fieldProxy != null )
					{
						caption = GetCellCaption( tableName, columnName, fieldProxy );
					}
					else
					{
						// A cell with no current row gets a caption that asks the user to click,
						// because storing a value is what adds the row.
						caption = string.Format( CultureInfo.InvariantCulture, @"{0} -> {1} [Please click to add row]", tableName, columnName );
					}
				}
				else
				{
					caption = field.Caption;
				}

				if ( this.ReadOnly )
				{
					return string.Format( "{0} [Readonly]", caption );
				}

				return caption;
			}

			return string.Empty;
		}

		private static string GetCellCaption( string tableName, string columnName, FieldBindingProxy field )
		{
			string rowCaption = string.Empty;
			TableRowBindingProxy row = field.Parent as TableRowBindingProxy;
			if ( row != null )
			{
				TableRowBindingProxyList rows = row.Parent as TableRowBindingProxyList;
				if ( rows != null )
				{
					// Rows are numbered from 1 in captions, for example "Items [2] -> Price".
					rowCaption = string.Format( CultureInfo.InvariantCulture, @"[{0}] ", rows.IndexOf( row ) + 1 );
				}
			}
			return string.Format( CultureInfo.InvariantCulture, @"{0} {1}-> {2}", tableName, rowCaption, columnName );
		}

		string ISCENameProvider.GetFieldCaption( FieldBindingProxy field )
		{
			if ( !this.IsTableCell( field ) )
				return field.Name;

			var tableRow = field.Parent as TableRowBindingProxy;
			var tableRows = tableRow != null ? tableRow.Parent as TableRowBindingProxyList : null;
			var tableField = tableRows != null ? tableRows.Parent as TableBindingProxy : null;
			var tableFieldProxy = tableField != null ? tableField.Parent as FieldBindingProxy : null;

			return GetCellCaption( tableFieldProxy != null ? tableFieldProxy.Name : string.Empty, field.Name, field );
		}
		#endregion
	}
}
