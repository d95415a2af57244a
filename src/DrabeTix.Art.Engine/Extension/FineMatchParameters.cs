/*
 * Holds the table of fine-match settings per field and picks the settings for a field. Both
 * lookups try an exact entry first, then an entry whose FieldName is empty as a catch-all, and
 * finally build new settings. The name-only lookup ignores DocumentName, while the IField lookup
 * needs FieldName and DocumentName to both match.
 */
using System.Collections.Generic;
using System.Linq;
using DrabeTix.Data.Xml;

namespace DrabeTix.Art.Engine.Extension
{
    public class FineMatchParameters
    {
        /// <summary>
        /// Built-in table: amount-like fields widen only leftwards, name-like fields only
        /// rightwards, and FirstName both ways. Every entry turns ExpectedSameCharacterCount off,
        /// and no entry sets DocumentName, so it stays null.
        /// </summary>
        private List<FineMatchFieldParameter> fieldParameters = new List<FineMatchFieldParameter>
        {
            new FineMatchFieldParameter{FieldName= "Gesamtpreis1", ExtendToTheLeft=true, ExtendToTheRight=false, ExpectedSameCharacterCount=false},
            new FineMatchFieldParameter{FieldName= "Mehrwertsteuer1", ExtendToTheLeft=true, ExtendToTheRight=false, ExpectedSameCharacterCount=false},
            new FineMatchFieldParameter{FieldName= "Nettopreis1", ExtendToTheLeft=true, ExtendToTheRight=false, ExpectedSameCharacterCount=false},
            new FineMatchFieldParameter{FieldName= "Nettopreis2", ExtendToTheLeft=true, ExtendToTheRight=false, ExpectedSameCharacterCount=false},
            new FineMatchFieldParameter{FieldName= "Name", ExtendToTheLeft=false, ExtendToTheRight=true, ExpectedSameCharacterCount=false},
            new FineMatchFieldParameter{FieldName= "GesamtPauschal", ExtendToTheLeft=true, ExtendToTheRight=false, ExpectedSameCharacterCount=false},
            new FineMatchFieldParameter{FieldName= "Erstattung", ExtendToTheLeft=true, ExtendToTheRight=false, ExpectedSameCharacterCount=false},
            new FineMatchFieldParameter{FieldName= "Ueberzuleitend", ExtendToTheLeft=true, ExtendToTheRight=false, ExpectedSameCharacterCount=false},
            new FineMatchFieldParameter{FieldName = "SalesRep", ExtendToTheLeft=false, ExtendToTheRight=true,ExpectedSameCharacterCount=false},
            new FineMatchFieldParameter{FieldName = "InvoiceTotal", ExtendToTheLeft=true, ExtendToTheRight=false,ExpectedSameCharacterCount=false},
            new FineMatchFieldParameter{FieldName = "InvoiceTotalExcludingTax", ExtendToTheLeft=true, ExtendToTheRight=false,ExpectedSameCharacterCount=false},
            new FineMatchFieldParameter{FieldName = "CustomerName", ExtendToTheLeft=false, ExtendToTheRight=true,ExpectedSameCharacterCount=false},
            new FineMatchFieldParameter{FieldName = "TotalAmountDue", ExtendToTheLeft=true, ExtendToTheRight=false,ExpectedSameCharacterCount=false},
            new FineMatchFieldParameter{FieldName = "PreviousBalance", ExtendToTheLeft=true, ExtendToTheRight=false,ExpectedSameCharacterCount=false},
            new FineMatchFieldParameter{FieldName = "PaymentReceived", ExtendToTheLeft=true, ExtendToTheRight=false,ExpectedSameCharacterCount=false},
            new FineMatchFieldParameter{FieldName = "FirstName",ExtendToTheLeft=true, ExtendToTheRight=true,ExpectedSameCharacterCount=false},
            new FineMatchFieldParameter{FieldName = "FirstName",ExtendToTheLeft=true, ExtendToTheRight=true,ExpectedSameCharacterCount=false},
            new FineMatchFieldParameter{FieldName = "InvoiceNetAmount", ExtendToTheLeft=true, ExtendToTheRight=false,ExpectedSameCharacterCount=false},
            new FineMatchFieldParameter{FieldName = "InvoiceTotalAmount", ExtendToTheLeft=true, ExtendToTheRight=false,ExpectedSameCharacterCount=false},
            new FineMatchFieldParameter{FieldName = "InvoiceVatAmount", ExtendToTheLeft=true, ExtendToTheRight=false,ExpectedSameCharacterCount=false},
            new FineMatchFieldParameter{FieldName = "InvoiceTotalTaxAmount", ExtendToTheLeft=true, ExtendToTheRight=false,ExpectedSameCharacterCount=false},
            new FineMatchFieldParameter{FieldName = "InvoiceFreightAmount", ExtendToTheLeft=true, ExtendToTheRight=false,ExpectedSameCharacterCount=false},
            new FineMatchFieldParameter{FieldName = "InvoiceHandlingCharges", ExtendToTheLeft=true, ExtendToTheRight=false,ExpectedSameCharacterCount=false}
        };

        /// <summary>
        /// Replacing the list changes what every lookup searches; a null list makes both
        /// GetFieldParameter overloads throw, because FirstOrDefault rejects a null source.
        /// </summary>
        public List<FineMatchFieldParameter> FieldParameters
        {
            get { return fieldParameters; }
            set { fieldParameters = value; }
        }

        public FineMatchFieldParameter GetFieldParameter(string fieldName)
        {
            // FirstOrDefault returns the first match in list order, so earlier entries take
            // precedence over later ones.
            FineMatchFieldParameter result = FieldParameters.FirstOrDefault(f => f.FieldName == fieldName);
            if (result == null)
                result = FieldParameters.FirstOrDefault(f => f.FieldName == "");
            // The last fallback starts from the default constructor, so it widens in neither
            // direction and keeps ExpectedSameCharacterCount true.
            if (result == null)
                result = new FineMatchFieldParameter { FieldName = fieldName, ExtendToTheLeft = false, ExtendToTheRight = false };
            return result;
        }

        /// <summary>
        /// FineMatcher calls this overload with the sample field. Its fallback differs from the
        /// name overload: it widens leftwards only and turns ExpectedSameCharacterCount off, the
        /// same as the amount entries of the default table.
        /// </summary>
        internal FineMatchFieldParameter GetFieldParameter(IField sampleField)
        {
            string documentName = sampleField.ParentDocument.Name;
            string fieldName = sampleField.Name;
            FineMatchFieldParameter result = FieldParameters.FirstOrDefault(f => f.FieldName == fieldName && f.DocumentName == documentName);
            if (result == null)
                result = FieldParameters.FirstOrDefault(f => f.FieldName == "");
            if (result == null)
                result = new FineMatchFieldParameter
                {
                    FieldName = fieldName,
                    DocumentName = documentName,
                    ExtendToTheLeft = true,
                    ExtendToTheRight = false,
                    ExpectedSameCharacterCount = false
                };
            return result;
        }
    }
}
