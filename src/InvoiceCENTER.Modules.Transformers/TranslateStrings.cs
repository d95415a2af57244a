/*
 * Maps an invoice category value to a localized form for one of three exact culture codes, and
 * returns the input unchanged for any other culture or value.
 */
using System;
namespace InvoiceCENTER.Modules.Transformers
{
    public class TranslateStrings
    {
        public TranslateStrings()
        {
        }

        public String TranslateInvCat(String culture, String value)
        {
            // Matching is exact and case-sensitive, so a culture of "pt-br" or null reaches no
            // case and the value is returned untouched.
            switch (culture)
            {
                case "pt-BR":
                    // Only "Other" has a translation in each culture; for example, culture "ru-RU"
                    // with value "Taxes" returns "Taxes".
                    switch (value)
                    {
                        case "Other":
                            value = "Outro";
                            break;
                    }
                    break;
                case "ru-RU":
                    switch (value)
                    {
                        case "Other":
                            value = "Аругой";
                            break;
                    }
                    break;
                case "zh-CN":
                    switch (value)
                    {
                        case "Other":
                            value = "其他";
                            break;
                    }
                    break;
            }
            return value;
        }
    }
}
