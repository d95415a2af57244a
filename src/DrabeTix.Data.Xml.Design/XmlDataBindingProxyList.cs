using DrabeTix.Data.Xml.Design.Utility;
using DrabeTix.Data.Xml.Schema;

namespace DrabeTix.Data.Xml.Design
{
    /// <summary>
    /// Represents a collection of <c><see cref="IBindingProxy"/></c> instances linked to <c>ÌDataNode</c> instances.
    /// </summary>
    /// <typeparam name="T">The type of the datanodes</typeparam>
    public class XmlDataBindingProxyList<T> : BindingProxyList<T>, ISupportAllowEdit, IProxyFactory
        where T : IBindingProxy, new()
    {
        #region Construction and Fields

        private IDataNode businessObject;
        private string xpath;
        private DataSchema schema;

        /// <summary>
        /// Initializes a new instance of the <c>XmlDataBindingProxyList</c>.
        /// </summary>
        public XmlDataBindingProxyList() : base() { }

        /// <summary>
        /// Initializes a new instance of the <c>XmlDataBindingProxyList</c> from a list containing all 
        /// selected nodes from the given XPath expression.
        /// </summary>
        /// <param name="parent">The parent object.</param>
        /// <param name="businessObject">The business object.</param>
        /// <param name="xpath">The XPath expression.</param>
        public XmlDataBindingProxyList(DataSchema schema, object parent, IDataNode businessObject, string xpath)
            : base(parent)
        {
            Attach(schema, businessObject, xpath);
        }

        /// <summary>
        /// Initializes a new instance of the <c>XmlDataBindingProxyList</c> from a list containing all 
        /// selected nodes from the given XPath expression.
        /// </summary>
        /// <param name="businessObject">The business object.</param>
        /// <param name="xpath">The XPath expression.</param>
        public XmlDataBindingProxyList(DataSchema schema, IDataNode businessObject, string xpath)
        {
            Attach(schema, businessObject, xpath);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Detaches from the business object.
        /// </summary>
        public override void Detach()
        {
            this.Clear();
            this.businessObject = null;
            this.xpath = string.Empty;
            this.schema = null;
        }

        /// <summary>
        /// Attaches this binding proxy to the IDataNode instances selected by xpath.
        /// </summary>
        /// <param name="schema">The data schema.</param>
        /// <param name="dataObject">The data object.</param>
        /// <param name="data">Additional data.</param>
        public override void Attach(DataSchema schema, object dataObject, object data)
        {
            Guard.ArgumentNotNull(dataObject, "dataObject");
            // The xpath travels in the data argument and must be a non-null string.
            Guard.ArgumentNotNull(data, "data");
			
            Guard.ArgumentIsType(dataObject, "dataObject", typeof(IDataNode));
            Guard.ArgumentIsType(data, "data", typeof(string));

            Attach(schema, (IDataNode)dataObject, (string)data);
        }

        /// <summary>
        /// Attaches this binding proxy to the IDataNode instances selected by xpath.
        /// </summary>
        /// <param name="businessObject">The business object.</param>
        /// <param name="xpath">The xpath expression.</param>
        public void Attach(DataSchema schema, IDataNode businessObject, string xpath)
        {
            // Detach resets the fields and removes items added by an earlier attach.
            Detach();

            this.businessObject = businessObject;
            this.xpath = xpath;
            this.schema = schema;

            OnAttach();
        }
        #endregion

        #region Public Virtual Methods

        /// <summary>
        /// Called, when object has been attached.
        /// </summary>
        public virtual void OnAttach()
        {
            if (businessObject != null && xpath != null)
            {
                // Every selected node gets its own proxy, in the order the selection returns them.
                DataNodeCollection selectedNodes = businessObject.SelectNodes(xpath);

                foreach (IDataNode node in selectedNodes)
                {
                    // CreateProxy is virtual, so an override must return a T or this cast throws.
                    T nodeProxy = (T)CreateProxy();
                    nodeProxy.Parent = this;
                    nodeProxy.Attach(this.schema, node, null);
                    this.Add(nodeProxy);
                }
            }
        }
        #endregion


        #region IProxyFactory Members

        /// <summary>
        /// Creates a proxy for a list item.
        /// </summary>
        /// <returns>The proxy for a list item.</returns>
        public virtual IBindingProxy CreateProxy()
        {
            // The new() constraint on T is what allows this default factory.
            return new T();
        }

        #endregion


        #region ISupportAllowEdit Members

        bool ISupportAllowEdit.AllowEdit
        {
            get
            {
                return this.AllowEdit;
            }
            set
            {
                this.AllowEdit = value;
            }
        }

        #endregion
    }
}
