/*
 * An invoice document type whose Name is always "Invoice"; its public parameterless constructor
 * lets XmlSerializer create it.
 */
using System;
using System.Xml.Serialization;

namespace DalmeVia.Common
{
    [Serializable]
    [XmlInclude(typeof(InvoiceDocument))]
    public class InvoiceDocument : BobDocument
    {
        public InvoiceDocument()
        {
        }

        public override string Name => "Invoice";


    }
}
