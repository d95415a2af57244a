using Nordaza.Scan.DocumentModel;

namespace Nordaza.Scan.Indexing
{
    /// <summary>
    /// A proxy for scripting access to a <see cref="IStock"/> object.
    /// </summary>
    /// <queryInclude>
    /// <include file='Doc/includes.xml' path='refs/api-member[@name="StockProxy"]'/>
    /// </queryInclude>
    public class StockProxy : AttributesProxy
    {
        /// <summary>
        /// Initializes a new <c>StockProxy</c> object.
        /// </summary>
        public StockProxy()
        {
        }

        /// <summary>
        /// Gets the number of documents in the stock.
        /// </summary>
        /// <value>The number of documents. Returns 0 if no stock is set.</value>
        public int DocumentCount
        {
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods")]
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
            get
            {
                // Scripts can read the count before any stock is assigned; 0 is returned then
                // instead of failing.
                return m_stock != null ? m_stock.DocumentCount : 0;
            }
        }

        #region Internal Implementation

        /// <summary>
        /// Re-sets the stock.
        /// </summary>
        /// <param name="stock">The stock to be set.</param>
        internal void SetStock(IStock stock)
        {
            // The attribute container is set before the field, so both name the same stock
            // afterwards.
            this.SetAttributeContainer(stock);
            m_stock = stock;
        }

        /// <summary>
        /// Re-sets the stock.
        /// </summary>
        internal void SetStock()
        {
            // Rebinds the attribute container to the stock already held, for example after the
            // container was pointed elsewhere; with no prior stock this passes null.
            this.SetAttributeContainer(this.m_stock);
        }

        #endregion
        private IStock m_stock;
    }
}
