/*
 * Sets the default settings for invoice table parameters. Both constructors call Init after the
 * base constructor has run, so every instance starts with the DSE engine off, item text,
 * extraction and feedback on, a fixed identity and a VAT rate list.
 */
namespace Bob
{
    using DrabeTix.Diagnostics.Tracing;

    // ===========================================================================
    // Type: InvoiceTableParams
    // Package: Bob
    // ---------------------------------------------------------------------------
    // Used for invoice table identification.
    // ===========================================================================
    public class InvoiceTableParams : TableParams
    {
        public InvoiceTableParams()
        {
            Init();
        }

        public InvoiceTableParams(string name, string id) : base(name, id)
        {
            Init();
        }

        #region Init

        /// <summary>
        /// Init implementation.
        /// </summary>
        private void Init()
        {
            this.ApplyDSEEngine = false;
            this.CreateItemText = true;
            this.UseExtraction = true;
            this.UseFeedback = true;

            // Init runs after the base constructor, so any name and id passed to the two-argument
            // constructor are replaced by these fixed values.
            this.Id = typeof(InvoiceTableFunction).FullName;
            this.Name = "InvoiceTable";

            this.UserFieldName = "InvoiceItems";
            // Five rates from 20 down to 0. The property has a public setter, so callers can
            // replace this list after construction.
            this.VatRates = new decimal[]
            {
                20.0m,
                19.0m,
                10.0m,
                7.0m,
                0.0m,
            };
        }

        #endregion Init

        public decimal[] VatRates { get; set; }
    }
}
