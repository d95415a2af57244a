/*
 * Handles field navigation and table-row editing commands for the active document. Each command
 * URI has two methods: the CommandHandler one performs the action, and the CommandUIHandler one
 * sets Enabled; both always set Handled. All of them read state through the Fields, ReadOnly and
 * CurrentTable properties, which look up the active document consumer's data source on every
 * access instead of caching it. Next and previous wrap around at the ends. The table commands act
 * on the table of the current field, and only when that field is a table field.
 */
using DrabeTix.ArtClient;
using DrabeTix.Data.Xml.Design;
using DrabeTix.Ide;
using System.Windows.Forms;
namespace DrabeTix.Art.Design;
 
internal class FieldCommandHandler : CommandHandlerBase
{
	// methods
	public FieldCommandHandler(ArtClientManager artClientManager):base(artClientManager)
	{
	}
	/// <summary>
	/// A missing field source or a negative Position, meaning no current field, leaves everything
	/// unchanged.
	/// </summary>
	[CommandHandler("command://default.field.first", CommandHandlerType.Other)]
	void OnFieldFirst(object sender, CommandRoutedEventArgs args)
	{
		args.Handled = true;
		if (Fields == null || Fields.Position < 0)
			return;
		Fields.Position = 0;
	}
	[CommandUIHandler("command://default.field.first", CommandHandlerType.Other)]
	void OnFieldFirst(object sender, CommandUIEventArgs args)
	{
		// Position < 1 disables the command both on the first field (0) and when there is no
		// current field (-1).
		args.Enabled = FieldsAvailable && !(Fields.Position < 1);
		args.Handled = true;
	}
	/// <summary>
	/// Moves forward and wraps from the last field to the first: with 4 fields at Position 3 the
	/// position becomes 0.
	/// </summary>
	[CommandHandler("command://default.field.next", CommandHandlerType.Other)]
	void OnFieldNext(object sender, CommandRoutedEventArgs args)
	{
		args.Handled = true;
		if (Fields == null || Fields.Position < 0)
			return;
		if (Fields.Count > 0)
		{
			if (Fields.Position != (Fields.Count - 1))
				Fields.MoveNext();
			else
				Fields.MoveFirst();
		}
}
[CommandUIHandler("command://default.field.next", CommandHandlerType.Other)]
	void OnFieldNext(object sender, CommandUIEventArgs args)
	{
		// Disabled on the last field, e.g. Position 3 with Count 4; FieldsAvailable is checked
		// first so Position and Count are only read on an existing source.
		args.Enabled = FieldsAvailable && !(Fields.Position == Fields.Count - 1);
		args.Handled = true;
	}

	/// <summary>
	/// Moves back and wraps from the first field to the last: with 4 fields at Position 0 it moves
	/// to 3.
	/// </summary>
	[CommandHandler("command://default.field.prev", CommandHandlerType.Other)]
	void OnFieldPrevious(object sender, CommandRoutedEventArgs args)
	{
		args.Handled = true;
		if (Fields == null || Fields.Position < 0)
			return;
		if (Fields.Count > 0)
		{
			if (Fields.Position != 0)
				Fields.MovePrevious();
			else
				Fields.MoveLast();
		}
	}

[CommandUIHandler("command://default.field.prev", CommandHandlerType.Other)]
	void OnFieldPrevious(object sender, CommandUIEventArgs args)
	{
		// Disabled on the first field and when there is no current field.
		args.Enabled = FieldsAvailable && !(Fields.Position < 1 );
		args.Handled = true;
	}
[CommandHandler("command://default.field.last", CommandHandlerType.Other)]
	void OnFieldLast(object sender, CommandRoutedEventArgs args)
	{
		// A negative Position returns early; otherwise the position jumps to the last field
		// whenever there is at least one.
		args.Handled = true;
		if (Fields == null || Fields.Position < 0)
			return;
		if (Fields.Count > 0)
			Fields.MoveLast();
	}
	[CommandUIHandler("command://default.field.last", CommandHandlerType.Other)]
	void OnFieldLast(object sender, CommandUIEventArgs args)
	{
		// Disabled when already on the last field, the same test as for next.
		args.Enabled = FieldsAvailable && !(Fields.Position == Fields.Count - 1);
		args.Handled = true;
	}
[CommandHandler("command://default.table.addrow", CommandHandlerType.Other)]
	void OnAddRow(object sender, CommandRoutedEventArgs args)
	{
		// New rows are added through the table's Rows collection, not through its binding source.
		args.Handled = true;
		if (CurrentTable != null)
			CurrentTable.Rows.AddNew();
	}
	[CommandUIHandler("command://default.table.addrow", CommandHandlerType.Other)]
	void OnAddRow(object sender, CommandUIEventArgs args)
	{
		// Enabled only for a writable document whose current field is a table and whose row
		// binding source allows new rows.
		args.Enabled = (CurrentTable != null) && !ReadOnly && CurrentTable.RowsBindingSource.AllowNew;

		args.Handled = true;
	}
/// <summary>
/// Inserts an empty row at the current row's index, so the current row and those after it move down
/// one: with row 2 current, the new row becomes index 2.
/// </summary>
[CommandHandler("command://default.table.insertrowabove", CommandHandlerType.Other)]
	void OnInsertRowAbove(object sender, CommandRoutedEventArgs args)
	{
		args.Handled = true;
		if (CurrentTable != null)
			CurrentTable.Rows.Insert(CurrentTable.RowsBindingSource.Position, new TableRowBindingProxy());
	}
	[CommandUIHandler("command://default.table.insertrowabove", CommandHandlerType.Other)]
	void OnInsertRowAbove(object sender, CommandUIEventArgs args)
	{
		// Besides the add-row conditions, there must be a current row (Position not negative) to
		// insert against.
		args.Enabled = (CurrentTable != null) && !ReadOnly && CurrentTable.RowsBindingSource.AllowNew && !(CurrentTable.RowsBindingSource.Position < 0);
		args.Handled = true;
	}

/// <summary>
/// Inserts after the current row: with row 2 current, the new row lands at index 3.
/// </summary>
[CommandHandler("command://default.table.insertrowbelow", CommandHandlerType.Other)]
	void OnInsertRowBelow(object sender, CommandRoutedEventArgs args)
	{
		args.Handled = true;
		if (CurrentTable != null)
			CurrentTable.Rows.Insert(CurrentTable.RowsBindingSource.Position + 1, new TableRowBindingProxy());
	}
	[CommandUIHandler("command://default.table.insertrowbelow", CommandHandlerType.Other)]
	void OnInsertRowBelow(object sender, CommandUIEventArgs args)
	{
		args.Enabled = (CurrentTable != null) && !ReadOnly && CurrentTable.RowsBindingSource.AllowNew && !(CurrentTable.RowsBindingSource.Position < 0);
		args.Handled = true;
	}
	/// <summary>
	/// Removes the row at the binding source's current position.
	/// </summary>
	[CommandHandler("command://default.table.deleterow", CommandHandlerType.Other)]
	void OnDeleteRow(object sender, CommandRoutedEventArgs args)
	{
		args.Handled = true;
		if (CurrentTable != null)
			CurrentTable.RowsBindingSource.RemoveCurrent();
	}
	[CommandUIHandler("command://default.table.deleterow", CommandHandlerType.Other)]
	void OnDeleteRow(object sender, CommandUIEventArgs args)
	{
		// Needs a binding source that allows removal and at least one row.
		args.Enabled = (CurrentTable != null) && !ReadOnly && CurrentTable.RowsBindingSource.AllowRemove && CurrentTable.Rows.Count>0;
		args.Handled = true;
	}
	/// <summary>
	/// Removes every row of the current table through its binding source.
	/// </summary>
	[CommandHandler("command://default.table.cleartable", CommandHandlerType.Other)]
	void OnClearTable(object sender, CommandRoutedEventArgs args)
	{
		args.Handled = true;
		if (CurrentTable != null)
			CurrentTable.RowsBindingSource.Clear();
	}
	[CommandUIHandler("command://default.table.cleartable", CommandHandlerType.Other)]
	void OnClearTable(object sender, CommandUIEventArgs args)
	{
		args.Enabled = (CurrentTable != null) && !ReadOnly && CurrentTable.RowsBindingSource.AllowRemove && CurrentTable.Rows.Count>0;
		args.Handled = true;
	}

	/// <summary>
	/// True only when a field source exists and holds at least one field; the UI handlers check
	/// this before reading Position and Count.
	/// </summary>
	private bool FieldsAvailable
	{
		get
		{
			return Fields != null && Fields.Count > 0;
		}
	}

	/// <summary>
	/// Null when the active document has no data source; it is looked up on every access, so the
	/// handlers follow whichever document is active.
	/// </summary>
	private FieldBindingSource Fields
	{
		get
		{
			if (ArtClientManager.ActiveDocumentConsumer.DocumentDataSource == null)
				return null;
			return ArtClientManager.ActiveDocumentConsumer.DocumentDataSource.FieldBindingSource;
		}
	}
	/// <summary>
	/// A document without a data source counts as writable; the table commands stay disabled anyway
	/// because CurrentTable is then null.
	/// </summary>
	private bool ReadOnly
	{
		get
		{
             if (ArtClientManager.ActiveDocumentConsumer.DocumentDataSource == null)
                 return false;
			
             return ArtClientManager.ActiveDocumentConsumer.DocumentDataSource.ReadOnly;
		}
	}

	/// <summary>
	/// The current field's table proxy, or null when there are no fields, no current field, or the
	/// current field is not a table field.
	/// </summary>
	private TableBindingProxy CurrentTable
	{
		get
		{
			if (Fields == null || Fields.CurrentField == null || !Fields.CurrentField.IsTableField)
				return null;
			return Fields.CurrentField.TableProxy;
		}
	}

}
