/*
 * Describes the invoice solution as a BCCApplication; the language-and-cloud constructor gives the
 * base a new InvoiceDocument and the fixed display name, and static properties report that name
 * and multi-country support.
 */
using System;
using System.Xml.Serialization;
using RsoApi;

namespace DalmeVia.Common
{
    [Serializable]
    [XmlInclude(typeof(InvoiceApplication))]
    public class InvoiceApplication : BCCApplication
    {
        public static string SolutionDisplayName
        {
            get
            {
                return "Invoice";
            }
        }

        public static bool CanMultiCountry
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The parameterless form lets XmlSerializer create instances; it passes false to the base
        /// and attaches no document.
        /// </summary>
        public InvoiceApplication() : base(false)
        {
        }

        public InvoiceApplication(RsoApi.Language lang, bool cloud) : base(null, new InvoiceDocument(), SolutionDisplayName, lang, cloud)
        {
        }


        public bool patchCodeClassificationCheck()
        {
            return true;
        }



    }
}
