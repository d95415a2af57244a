using System;
using System.Collections.Generic;
using DrabeTix.Data.Xml.Design.Utility;
using DrabeTix.Data.Xml.Schema;
using System.ComponentModel;

namespace DrabeTix.Data.Xml.Design
{
    /// <summary>
    /// A typesafe list of <c><see cref="TableRowBindingProxy"/></c>.
    /// </summary>
    public class TableRowBindingProxyList : BindingProxyList<TableRowBindingProxy>, ITypedList
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the instance of a <c>TableRowBindingProxyList</c> with a parent object but no attachment.
        /// </summary>
        /// <param name="parent">The parent object.</param>
        public TableRowBindingProxyList(object parent) : base(parent) { }

        /// <summary>
        /// Initializes a new instance of the instance of a <c>TableRowBindingProxyList</c> with a parent object and an attachment.
        /// </summary>
        /// <param name="schema">The schema.</param>
        /// <param name="parent">The parent object.</param>
        /// <param name="rows">The <c>FieldCollection</c> with the table rows.</param>
        public TableRowBindingProxyList(DataSchema schema, object parent, FieldCollection rows) : base(parent)
        {
            Attach(schema, rows, null);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the column names.
        /// </summary>
        /// <value>The column names.</value>
        public string[] ColumnNames
        {
            get
            {
                TableBindingProxy tableBindingProxy = Parent as TableBindingProxy;
                SchemaItem tableSchemaItem = null;
			
                if (schema != null)
                {
                    // This dereferences tableBindingProxy before the null check below, so a parent
                    // that is not a TableBindingProxy throws here when a schema is set.
                    tableSchemaItem = DataPoolUtil.GetSchemaItem(schema, tableBindingProxy.Table);
                }
                if (schema == null || tableBindingProxy == null || tableSchemaItem == null)
                {
                    // Without a schema, the column names come from the child node names of the
                    // first data row; with no rows the result is empty.
                    if (tableBindingProxy == null || tableBindingProxy.Table == null || tableBindingProxy.Table.Rows.Count == 0)
                    {
                        return new string[] {};
                    }

                    List<string> names = new List<string>();

                    foreach (DataNode dn in tableBindingProxy.Table.Rows[0].ChildNodes)
                    {
                        names.Add(dn.Name);
                    }
					
                    return names.ToArray();
					
                }

                // The expected schema shape is table, then row type as the first child, then
                // columns as the children of that row type.
                SchemaItem rows = tableSchemaItem.GetBaseType();

                if (rows == null || rows.Children.Count == 0 || rows.Children[0].GetBaseType() == null)
                {
                    return new string[] {};
                }

                // The list is sized to the column count, so it does not grow while filling.
                List<String> columnNames = new List<string>(rows.Children[0].GetBaseType().Children.Count);
                foreach (SchemaItem item in tableSchemaItem.GetBaseType().Children[0].GetBaseType().Children)
                {
                    string columnName = GetName(item);
                    columnNames.Add(columnName);
                }


                return columnNames.ToArray();

            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Provides the name for a given schema item.
        /// </summary>
        /// <param name="item">The schema item.</param>
        /// <returns>The name for the SchemaItem</returns>
        protected virtual string GetName(SchemaItem item)
        {
            Guard.ArgumentNotNull(item, "item");
            return item.Name;
        }

        #endregion

        #region BindingProxyList Members

        /// <summary>
        /// Detaches this <c>TableRowBindingProxyList</c> from the table.
        /// </summary>
        public override void Detach()
        {
            this.rows = null;
            this.schema = null;
        }

        /// <summary>
        /// Attaches this <c>TableRowBindingProxyList</c> to the <c>FieldCollection</c> of the table rows.
        /// </summary>
        /// <param name="schema">The schema.</param>
        /// <param name="dataObject">The <c>FieldCollection</c>.</param>
        /// <param name="data">Additional data.</param>
        public override void Attach(DataSchema schema, object dataObject, object data)
        {
            Guard.ArgumentNotNull(dataObject, "dataObject");
            Guard.ArgumentIsType(dataObject, "dataObject", typeof(FieldCollection));

            // Detach clears only the fields; proxies added earlier are removed here so that
            // attaching again does not append to them.
            Detach();
            this.Clear();

            this.schema = schema;

            rows = (FieldCollection)dataObject;

            // Without a schema, new rows could not be completed, so the grid is made read-only.
            if (this.schema == null)
            {
                this.AllowNew = false;
                this.AllowEdit = false;
                this.AllowRemove = false;

            }

            OnAttach();
        }

        /// <summary>
        /// This method is called when this object is attached.
        /// </summary>
        public virtual void OnAttach()
        {
            if (rows != null)
            {
                // If no ancestor factory is found, no row proxies are created and the list stays
                // empty.
                IProxyFactory pf = GetAncestor<IProxyFactory>(Parent);
                if (pf == null) { return; }

                foreach (TableRow row in rows)
                {
                    TableRowBindingProxy rp = new TableRowBindingProxy();
                    // Row proxies get the table as their parent, not this list, so ancestor
                    // lookups from a row reach the table first.
                    rp.Parent = this.Parent;
                    rp.Attach(this.schema, row, pf);
                    this.Add(rp);
                }
            }
        }

        #endregion

        #region Protected Properties

        /// <summary>
        /// Gets the schema.
        /// </summary>
        protected DataSchema Schema
        {
            get { return schema; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Performs additional custom processes when a new value is added to the list.
        /// </summary>
        /// <param name="e">An <c><see cref="AddingNewEventArgs"/></c> that provides the data for the event. </param>
        protected override void OnAddingNew(AddingNewEventArgs e)
        {
            base.OnAddingNew(e);
            if (Parent != null)
            {
                // This assumes Parent is a TableBindingProxy; any other parent throws
                // InvalidCastException.
                TableBindingProxy table = (TableBindingProxy)Parent;
                TableRow newRow = new TableRow(table.Table.OwnerDataPool);
                // The data row is appended, so this assumes the new proxy also goes at the end for
                // the indexes to stay in line.
                rows.Add(newRow);
				TableRowBindingProxy newRowProxy = (TableRowBindingProxy)e.NewObject;
				newRowProxy.Parent = table;
                
                IProxyFactory pf = GetAncestor<IProxyFactory>(Parent);
                newRowProxy.Attach(schema, newRow, pf);
            }
        }

        /// <summary>
        /// Performs additional custom processes when the list changes.
        /// </summary>
        /// <param name="e">A <c><see cref="ListChangedEventArgs"/></c> that contains the event data.</param>
        protected override void OnListChanged(ListChangedEventArgs e)
        {
            // Removal is mirrored by index, so the proxy list and the row collection must stay in
            // the same order.
            if (e.ListChangedType == ListChangedType.ItemDeleted)
            {
                rows.RemoveAt(e.NewIndex);
            }

            base.OnListChanged(e);
        }

        /// <summary>
        /// Inserts an item in the list.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="item">The item.</param>
        protected override void InsertItem(int index, TableRowBindingProxy item)
        {
            // Only proxies without a row get a fresh data row; proxies that already have a row are
            // inserted as they are.
            if (item.TableRow == null)
            {
                TableBindingProxy tableBindingProxy = (TableBindingProxy)Parent;
                TableRow newRow = new TableRow(tableBindingProxy.Table.OwnerDataPool);
                // The data row goes at the same index as the proxy, keeping both lists aligned.
                rows.Insert(index, newRow);
                IProxyFactory pf = GetAncestor<IProxyFactory>(Parent);
                item.Attach(schema, newRow, pf);
            }

            base.InsertItem(index, item);
        }

        #endregion

        #region ITypedList Members

        /// <summary>
        /// Creates a <c><see cref="PropertyDescriptorCollection"/></c> for this instance.
        /// </summary>
        /// <param name="listAccessors"></param>
        /// <returns>The <c><see cref="PropertyDescriptorCollection"/></c>.</returns>
        public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            PropertyDescriptorCollection pdc = new PropertyDescriptorCollection(new PropertyDescriptor[] { });

            // Each column becomes a property descriptor by name, which is how grid columns are
            // produced from ColumnNames.
            foreach (string name in ColumnNames)
            {
                pdc.Add(new CellObjectDescriptor(name));
            }

            return pdc;
        }

        /// <summary>
        /// Gets the name of this <c>TableRowBindingProxyList</c>.
        /// </summary>
        /// <param name="listAccessors"></param>
        /// <returns>The name of this <c>TableRowBindingProxyList</c>.</returns>
        public string GetListName(PropertyDescriptor[] listAccessors)
        {
            // The list name is always empty.
            return string.Empty;
        }
        #endregion

        #region Fields

        private FieldCollection rows;
        private DataSchema schema;

        #endregion
    }
}
