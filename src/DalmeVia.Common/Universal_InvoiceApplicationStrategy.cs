/*
 * Builds an invoice application strategy from a country's XML node. The selected-country and node
 * constructors both go through Init, which copies the country's name, id and language and creates
 * a Universal_InvoiceStrategy for it. The country's base culture then decides where VAT rate data
 * comes from. Init ends by installing default order number ranges.
 */
using System.Xml;

namespace DalmeVia.Common
{
    /// <summary>
    /// Strategy for a Invoice Application in the country of choice.
    /// </summary>
    public class Universal_InvoiceApplicationStrategy : InvoiceApplicationStrategy
    {
        /// <summary>
        /// Init is never called here, so name, id, Language and InvoiceDocumentTypeStrategy keep
        /// whatever the base class gives them.
        /// </summary>
        public Universal_InvoiceApplicationStrategy()
        {

        }

        public Universal_InvoiceApplicationStrategy(CountryDisplayItem selectedCountry)
        {
            // Turns the selected display item into its XML node, then takes the same Init path as
            // the node constructor.
            XmlNode country = Country.GetCountryNode(selectedCountry);
            Init(country);
        }

        public Universal_InvoiceApplicationStrategy(XmlNode DerivedCountry)
        {
            Init(DerivedCountry);
        }


        /// <summary>
        /// Display name of the solution
        /// </summary>
        public static string SolutionDisplayName
        {
            get
            {
                return "Invoice";
            }
        }

        /// <summary>
        /// True if the application can support addition countries as templates.
        /// </summary>
        public static bool CanMultiCountry
        {
            get
            {
                return true;
            }
        }

        public override bool hasRegionalVatRates
        {
            get
            {
                // Reads the flag from InvoiceDocumentTypeStrategy, so it depends on Init having
                // set that strategy.
                return InvoiceDocumentTypeStrategy.HasRegionalVatRates;
            }
        }

        private void Init(XmlNode DerivedCountry)
        {
            Country c = Country.CreateCountry(DerivedCountry);
            this.name = c.Name;
            this.id = c.Id;
            this.Language = new Language(c.LanguageName, c.Drabetix, "");
            // The switch below reads BaseCulture from the Country of this new strategy, so it must
            // be created first.
            InvoiceDocumentTypeStrategy = new Universal_InvoiceStrategy(Country.GetCountry(DerivedCountry));
            // For "en-CA" or "en-IN", a CA or IN strategy is built only to copy its regional
            // rates, rate names and flag, and VatRates is left unset. Any other culture, such as
            // "fr-FR", takes VatRates straight from the country.
            switch (InvoiceDocumentTypeStrategy.Country.BaseCulture)
            {
                case "en-CA":
                    CA_InvoiceApplicationStrategy caInvoiceApplicationStrategy = new CA_InvoiceApplicationStrategy();
                    InvoiceDocumentTypeStrategy.VatRatesRegional = caInvoiceApplicationStrategy.InvoiceDocumentTypeStrategy.VatRatesRegional;
                    InvoiceDocumentTypeStrategy.VatRatesNames = caInvoiceApplicationStrategy.InvoiceDocumentTypeStrategy.VatRatesNames;
                    InvoiceDocumentTypeStrategy.HasRegionalVatRates = caInvoiceApplicationStrategy.InvoiceDocumentTypeStrategy.HasRegionalVatRates;
                    break;
                case "en-IN":
                    IN_InvoiceApplicationStrategy inInvoiceApplicationStrategy = new IN_InvoiceApplicationStrategy();
                    InvoiceDocumentTypeStrategy.VatRatesRegional = inInvoiceApplicationStrategy.InvoiceDocumentTypeStrategy.VatRatesRegional;
                    InvoiceDocumentTypeStrategy.VatRatesNames = inInvoiceApplicationStrategy.InvoiceDocumentTypeStrategy.VatRatesNames;
                    InvoiceDocumentTypeStrategy.HasRegionalVatRates = inInvoiceApplicationStrategy.InvoiceDocumentTypeStrategy.HasRegionalVatRates;
                    break;
                default:
                    InvoiceDocumentTypeStrategy.VatRates = InvoiceDocumentTypeStrategy.Country.VatRates;
                    break;
            }

            // Runs after the VAT branch, as the last step of Init.
            InvoiceDocumentTypeStrategy.installDefaultOrderNumberRanges();
        }
    }
}
