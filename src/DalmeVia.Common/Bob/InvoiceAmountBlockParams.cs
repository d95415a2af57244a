/*
 * Holds the serializable settings for the invoice totals block: country code lists for vendor and
 * receiver, plus tax rate lists split into a general VAT list and separate Indian and Canadian
 * lists. The constructor fills every list with defaults. Id links these settings to
 * InvoiceAmountBlockFunction through that type's full name.
 */
using DalmeVia.Common;
using System;
namespace Bob{
    [Serializable]
    public class InvoiceAmountBlockParams : BobParams{
        public string[] VendorCountries { get; set; }
        public string[] ReceivingCountries { get; set; }
        public decimal[] VatRates { get; set; }
        public decimal[] IN_CGST_Rates { get; set; }
        public decimal[] IN_SGST_Rates { get; set; }
        public decimal[] IN_IGST_Rates { get; set; }
        public decimal[] IN_TCS_Rates { get; set; }
        public decimal[] CA_GST_Rates { get; set; }
        public decimal[] CA_HST_Rates { get; set; }
        public decimal[] CA_PST_Rates { get; set; }
        public decimal[] CA_QST_Rates { get; set; }
        public InvoiceAmountBlockParams(){
            Id = typeof(InvoiceAmountBlockFunction).FullName;
            Name = "InvoiceAmountBlock";
            UserFieldName = "InvoiceTotals";
            VendorCountries = new string[] { "de", "us" };
            ReceivingCountries = new string[] { "de", "us" };
            // Each rate list runs from highest to lowest. Most end in 0.0m, but the three IN_CGST,
            // IN_SGST and IN_IGST lists have no zero entry. IN_TCS_Rates and CA_QST_Rates hold
            // fractional values such as 0.075m and 9.975m.
            VatRates = new decimal[] { 20.0m, 19.0m, 10.0m, 7.0m, 0.0m };
            IN_CGST_Rates = new decimal[] { 14.0m, 9.0m, 2.5m };
            IN_SGST_Rates = new decimal[] { 14.0m, 9.0m, 2.5m };
            IN_IGST_Rates = new decimal[] { 28.0m, 18.0m, 5.0m };
            IN_TCS_Rates = new decimal[] { 0.1m, 0.075m, 0.0m };
            CA_GST_Rates = new decimal[] { 5.0m, 0.0m };
            CA_HST_Rates = new decimal[] { 15.0m, 14.0m, 13.0m, 12.0m, 0.0m };
            CA_PST_Rates = new decimal[] { 10.0m, 8.0m, 7.0m, 5.0m, 0.0m };
            CA_QST_Rates = new decimal[] { 9.975m, 0.0m };
        }
    }
}
