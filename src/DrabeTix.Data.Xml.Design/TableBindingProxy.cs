using DrabeTix.Data.Xml.Design.Utility;
using DrabeTix.Data.Xml.Schema;
using System.Windows.Forms;

namespace DrabeTix.Data.Xml.Design
{
	/// <summary>
	/// A <c>BindingProxy</c> for <c><see cref="Table"/></c> classes.
	/// </summary>
	public class TableBindingProxy : BindingProxy, IProxyFactory
    {
        #region Constructors

        /// <summary>
		/// Initializes a new instance of the <c>TableBindingProxy</c> class.
		/// </summary>
		public TableBindingProxy(object parent) : base() 
		{
			// Parent is set before the row list is created because the list resolves its proxy
			// factory through this parent chain.
			Parent = parent;
			// The list is created through a virtual call from the constructor, so an override runs
			// before the derived constructor body.
			this.rows = CreateTableRowBindingList();
		}
		
		/// <summary>
		/// Initializes a new instance of the <c>TableBindingProxy</c> class with a schema and a table.
		/// </summary>
		/// <param name="schema">The schema.</param>
		/// <param name="parent">The parent object.</param>
		/// <param name="table">The table.</param>
		public TableBindingProxy(DataSchema schema, object parent, Table table) : this(parent)
		{
            // This assignment repeats what Attach does; Attach sets the schema again.
            this.schema = schema;
			Attach(schema, table, null);
		}

		#endregion
		
		#region Public Methods

        /// <summary>
        /// Detaches this binding proxy from the current <c><see cref="Table"/></c>.
        /// </summary>
		public override void Detach()
		{
			table = null;
			rows.Detach();
		}

        /// <summary>
        /// Attaches this binding proxy to a <c><see cref="Table"/></c>. 
        /// </summary>
        /// <param name="schema">The data schema.</param>
        /// <param name="dataObject">The DataObject.</param>
        /// <param name="data">Additional data.</param>
        public override void Attach(DataSchema schema, object dataObject, object data)
        {
            Guard.ArgumentNotNull(dataObject, "dataObject");
            // The guard checks for Field but the next line casts to Table, so the object must
            // satisfy both.
            Guard.ArgumentIsType(dataObject, "dataObject", typeof(Field));

            this.schema = schema;
            table = (Table)dataObject;
	
            // The rows are attached before the binding source points at them, so bound grids see
            // the full list on first bind.
            rows.Attach(schema, table.Rows, null);
            rowsBindingSource.DataSource = rows;
        }
		
		#endregion
		#region Public Properties
		
		/// <summary>
		/// Gets a field binding proxy for the selected field in a table.
		/// </summary>
		public FieldBindingProxy CurrentCell
		{
			get
			{
				// Navigation follows the current row, then that row's current cell; either one may
				// be null.
				BindingSource rowsSource = this.RowsBindingSource;
				TableRowBindingProxy row = rowsSource.Current as TableRowBindingProxy;
				if (row == null)
				{
					// No current row, for example when the table is empty, means there is no
					// current cell.
					return null;
				}
				
				BindingSource cellSource = row.CellsBindingSource;
				FieldBindingProxy cellProxy = cellSource.Current as FieldBindingProxy;
				
				return cellProxy;
			}
		}

        /// <summary>
        /// Gets a typeged list with all <c><see cref="TableRow"/></c> instances which refer to the table.
        /// </summary>
        /// <value></value>
		public TableRowBindingProxyList Rows
		{
			get { return rows; }
		}
		
		/// <summary>
        /// Gets the row bindings source.
        /// </summary>
        /// <value></value>
		public BindingSource RowsBindingSource
		{
			get { return rowsBindingSource; }
		}

        /// <summary>
        /// Gets or sets the table
        /// </summary>
        /// <value></value>
		public Table Table
		{
            get { return table; }
            set
            {
                Attach(schema, value, null);
            }
		}
		
        /// <summary>
        /// Gets the parent document proxy of the table.
        /// </summary>
        /// <value></value>
		public DocumentBindingProxyBase DocumentProxy
		{
			get
			{
				return GetAncestor<DocumentBindingProxyBase>(Parent);
            }
		}
        #endregion

        #region Protected Methods

        /// <summary>
        /// Creates the TableRowBinding list.
        /// </summary>
        protected virtual TableRowBindingProxyList CreateTableRowBindingList()
        {
            return new TableRowBindingProxyList(this);
        }

        /// <summary>
        /// Raises the system when a property changes. 
        /// </summary>
        /// <param name="args">The event data.</param>
        protected override void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs args)
        {
            base.OnPropertyChanged(args);

            // The search starts at this proxy, so an ancestor or the proxy itself that supports
            // ISupportModified is marked as modified.
            ISupportModified sm = GetAncestor<ISupportModified>(this);
            if (sm != null)
            {
                sm.Modified = true;
            }
        }
        #endregion

        #region IProxyFactory Members

        /// <summary>
        /// Creates a proxy.
        /// </summary>
        /// <returns></returns>
        public IBindingProxy CreateProxy()
        {
            // The factory is looked up once and cached; if the parent chain changes later, the
            // cached factory is still used.
            if (proxyFactory == null)
            {
                proxyFactory = GetAncestor<IProxyFactory>(Parent);
            }
            if (proxyFactory == null)
            {
                return null;
            }

            return proxyFactory.CreateProxy();
        }

        #endregion

        #region Fields

        private Table table;
        private TableRowBindingProxyList rows;
        private BindingSource rowsBindingSource = new BindingSource();
        private DataSchema schema;
        private IProxyFactory proxyFactory;

        #endregion
    }
}
