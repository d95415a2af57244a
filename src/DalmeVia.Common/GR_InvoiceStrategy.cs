/*
 * Sets up invoice capture for a country supplied from outside, taking visibility and labels from
 * country data rather than fixed lists. Visibility entries come from the country's receiving
 * cultures and labels from its Windows settings.
 */
using System;
using DrabeTix.Diagnostics;
using DrabeTix.Runtime.Configuration;
using DrabeTix.Runtime;

namespace DalmeVia.Common
{
    [Serializable]
    public class GR_InvoiceStrategy : InvoiceDocumentTypeStrategy
    {
        /// <summary>For the profile's serialiser, which reads the country back with the strategy.</summary>
        public GR_InvoiceStrategy()
        {
        }

        /// <summary>
        /// Country must be set here, or elsewhere, before setCountrySpecifics runs, because that
        /// method reads this.Country directly.
        /// </summary>
        public GR_InvoiceStrategy(Country country)
            : base()
        {
            this.Country = country;
        }

        public override void setCountrySpecifics(OutputChannel channel)
        {
            // Display Fields 
            foreach (Country.Visibility fielddisplay in DalmeVia.Common.Country.GetFieldVisbility(this.Country.ReceivingCultures))
            {
                // A visibility entry whose name is exactly this text is mapped to the field named
                // by RDA_Names.deliveryDateFieldName. That field is always made visible, whatever
                // the entry's own visibility value is.
                if (fielddisplay.Name == "RDA_Names.deliveryDateFieldName")
                {
                    channel.setOutputFieldVisible(RDA_Names.deliveryDateFieldName, true);
                }
                else
                {
                    channel.setOutputFieldVisible(fielddisplay.Name, fielddisplay.visibility);
                }
            }

            // Display Names 

            foreach (Country.FieldSettings fieldsetting in DalmeVia.Common.Country.GetFieldSettings(this.Country.Windows))
            {
                // Only entries of type "set" are applied; entries of any other type are skipped.
                if ( fieldsetting.type == "set")
                {
                    setDisplayName(channel, fieldsetting.Name, fieldsetting.Sub, fieldsetting.Display);
                }
            }
        }

    }


}
