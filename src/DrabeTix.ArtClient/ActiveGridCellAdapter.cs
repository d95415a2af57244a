/*
 * Keeps a DataGridView's current cell in step with a table proxy's row and cell binding positions,
 * in both directions. Entering a grid cell writes its row and column index into the binding
 * sources. A change of the current row's cell position moves the grid's CurrentCell. Only the
 * current row's CellsBindingSource is watched, so that handler is moved to the new row whenever
 * the row position changes or rows are deleted or moved. Term detaches every handler the
 * constructor and ConnectCurrentRow attached.
 */
using System;
using System.ComponentModel;

namespace DrabeTix.ArtClient
{
	internal sealed class ActiveGridCellAdapter
	{
		private System.Windows.Forms.DataGridView dataGridView;
		private DrabeTix.Data.Xml.Design.TableBindingProxy tableField;
		/// <summary>
		/// Row proxy whose CellsBindingSource currently has the PositionChanged handler attached.
		/// It is null when the row position is negative or Current is not a row proxy.
		/// </summary>
		private DrabeTix.Data.Xml.Design.TableRowBindingProxy currentRow;

		public ActiveGridCellAdapter(
			System.Windows.Forms.DataGridView dataGridView, 
			DrabeTix.Data.Xml.Design.TableBindingProxy tableField)
		{
			this.dataGridView = dataGridView;
			this.tableField = tableField;
			this.dataGridView.CellEnter               += new System.Windows.Forms.DataGridViewCellEventHandler(dataGridView_CellEnter);
			this.tableField.RowsBindingSource.PositionChanged += new System.EventHandler(RowsBindingSource_PositionChanged);
			this.tableField.Rows.ListChanged          += new ListChangedEventHandler(Rows_ListChanged);
			ConnectCurrentRow();
		}

		public void Term()
		{
			DisconnectCurrentRow();
			dataGridView.CellEnter               -= new System.Windows.Forms.DataGridViewCellEventHandler(dataGridView_CellEnter);
			tableField.RowsBindingSource.PositionChanged -= new System.EventHandler(RowsBindingSource_PositionChanged);
			tableField.Rows.ListChanged          -= new ListChangedEventHandler(Rows_ListChanged);
		}

		private void ConnectCurrentRow()
		{
			// Detaching first keeps the previous row's handler from staying attached.
			DisconnectCurrentRow();
			// A Position below zero means the row binding source has no current item.
			currentRow = tableField.RowsBindingSource.Position >= 0 ? tableField.RowsBindingSource.Current as DrabeTix.Data.Xml.Design.TableRowBindingProxy : null;
			if ( currentRow != null ) {
				currentRow.CellsBindingSource.PositionChanged += new System.EventHandler(CellsBindingSource_PositionChanged);
			}
		}

		private void DisconnectCurrentRow()
		{
			if ( currentRow != null ) {
				currentRow.CellsBindingSource.PositionChanged -= new System.EventHandler(CellsBindingSource_PositionChanged);
			}
			currentRow = null;
		}

		private void CellsBindingSource_PositionChanged(object sender, EventArgs e)
		{
			int posRow = tableField.RowsBindingSource.Position;
			// Skips the update while the grid has fewer rows than the binding position, e.g.
			// position 3 with only 3 grid rows; the column index is checked against the row's
			// cells the same way.
			if ( dataGridView.Rows.Count > posRow ) {
				System.Windows.Forms.DataGridViewRow row = dataGridView.Rows[posRow];
				int posCell = currentRow.CellsBindingSource.Position;
				if ( row.Cells.Count > posCell ) {
					dataGridView.CurrentCell = row.Cells[posCell];
				}
			}
		}

		private void RowsBindingSource_PositionChanged(object sender, EventArgs e)
		{
			ConnectCurrentRow();
		}

		private void dataGridView_CellEnter(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
		{
			// Setting Position to a new value raises PositionChanged, which runs
			// ConnectCurrentRow, so currentRow on the next line is already the proxy for
			// e.RowIndex.
			tableField.RowsBindingSource.Position = e.RowIndex;
			currentRow.CellsBindingSource.Position = e.ColumnIndex;
		}

		private void Rows_ListChanged(object sender, ListChangedEventArgs e)
		{
			// Achtung: reentrant! Jeder Aufruf von "Position = " ruft erneut ListChanged auf :-(
			if ( e.ListChangedType == ListChangedType.ItemDeleted || e.ListChangedType == ListChangedType.ItemMoved ) {
				ConnectCurrentRow();
			} else if ( e.ListChangedType == ListChangedType.ItemAdded ) {
				// The same re-entry applies here: the added row becomes current, and its first
				// cell is then selected.
				tableField.RowsBindingSource.Position = e.NewIndex;
				currentRow.CellsBindingSource.Position = 0;
			}
		}
	}
}
