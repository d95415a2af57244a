using System.Collections.Generic;
using DrabeTix.Data.Xml.Design.Utility;
using DrabeTix.Data.Xml.Schema;
using System.Windows.Forms;

namespace DrabeTix.Data.Xml.Design
{
    /// <summary>
    /// A <c><see cref="BindingProxy"/></c> for <c><see cref="TableRow"/></c> classes.
    /// </summary>
    public class TableRowBindingProxy : BindingProxy
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <c>TableRowBindingProxy</c> class.
        /// </summary>
        public TableRowBindingProxy() : base() { }

        /// <summary>
        /// Initializes a new instance of the <c>TableRowBindingProxy</c> class with a schema and a table row.
        /// </summary>
        /// <param name="schema">The schema.</param>
        /// <param name="table">The table.</param>
        public TableRowBindingProxy(DataSchema schema, TableRow table)
        {
            // A null row throws from the guard.
            Attach(schema, table, null);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Detaches this <c>TableRowBindingProxy</c> from the <c>TableRow</c>.
        /// </summary>
        public override void Detach()
        {
            this.row = null;
        }

        /// <summary>
        /// Attaches this <c>TableRowBindingProxy</c> to a <c>TableRow</c>.
        /// </summary>
        /// <param name="schema">The schema.</param>
        /// <param name="dataObject">The <c>TableRow</c>.</param>
        /// <param name="data">Additional data.</param>
        public override void Attach(DataSchema schema, object dataObject, object data)
        {
            Guard.ArgumentNotNull(dataObject, "dataObject");
            // The guard checks for Field while the cast below is to TableRow.
            Guard.ArgumentIsType(dataObject, "dataObject", typeof(Field));

            this.schema = schema;	//Attach schema reference

            this.row = (TableRow)dataObject;
			if (schema != null)
			{
				// Missing data for the row is completed from the schema before the cell proxies
				// are built.
				DataPoolUtil.ComleteData(schema, row);
			}
            // Old cells are dropped first, so an attach without a factory leaves the row with no
            // cells.
            cellProxies.Clear();

            // The property setter passes null here, so reassigning TableRow clears the cells and
            // does not rebuild them.
            if (!(data is IProxyFactory))
            {
                return;
            }

            IProxyFactory pf = (IProxyFactory)data;

            foreach (Field field in row.Fields)
            {
                // The factory must create FieldBindingProxy instances or this cast throws.
                FieldBindingProxy fieldProxy = (FieldBindingProxy)pf.CreateProxy();
                fieldProxy.Attach(schema, field, null);
                // The parent is set after Attach, so Attach cannot rely on ancestor lookups.
                fieldProxy.Parent = this;
                cellProxies.Add(fieldProxy);
            }

            // The binding source is set only when a factory was given; otherwise it keeps the
            // previous list object, which is now empty.
            cellsBindingSource.DataSource = cellProxies;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the bindings source of the cells.
        /// </summary>
        public BindingSource CellsBindingSource
        {
            get
            {
                return cellsBindingSource;
            }
        }

        /// <summary>
        /// Gets a typesafe list with <c>FieldBindingProxy</c> instances which hold all cells.
        /// </summary>
        public FieldBindingProxy GetCellProxy(string name)
        {
            foreach (FieldBindingProxy field in cellProxies)
            {
                // This uses ordinal string equality, so a null name matches a cell whose name is
                // null.
                if (field.Name == name)
                {
                    return field;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets a list with <c><see cref="FieldBindingProxy"/></c>s representing the cells.
        /// </summary>
        public IList<FieldBindingProxy> CellProxies
        {
            get
            {
                return cellProxies;
            }
        }

        /// <summary>
        /// Gets or sets the <c><see cref="TableRow"/></c> attached to this binding proxy.
        /// </summary>
        public TableRow TableRow
        {
            get { return row; }
            set
            {
                Attach(schema, value, null);
            }
        }

        /// <summary>
        /// Returns the document proxy.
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
        /// Raises the system when a property changes. 
        /// </summary>
        /// <param name="args">The event data.</param>
        protected override void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs args)
        {
            base.OnPropertyChanged(args);

			ISupportModified sm = GetAncestor<ISupportModified>(this);
			if (sm != null)
			{
				sm.Modified = true;
			}
        }
        #endregion

        #region Fields

        private TableRow row;
        private List<FieldBindingProxy> cellProxies = new List<FieldBindingProxy>();
        private BindingSource cellsBindingSource = new BindingSource();
        private DataSchema schema;
        #endregion
    }
}
