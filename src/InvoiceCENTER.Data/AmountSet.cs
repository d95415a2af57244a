/*
 * Groups a net, VAT and total amount so they can be read together from a document's
 * InvoiceNetAmount, InvoiceVatAmount and InvoiceTotalAmount fields, checked together and written
 * back. Combiner builds these sets from the DS and ART documents and from rule candidates, and
 * Output stores the chosen set.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using CymeVio;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;

namespace InvoiceCENTER.Data
{
    public struct AmountSet
    {
        public IcDec net;
        public IcDec vat;
        public IcDec tot;

        public AmountSet(Field doc)
        {
            net = new IcDec(doc, "InvoiceNetAmount");
            vat = new IcDec(doc, "InvoiceVatAmount");
            tot = new IcDec(doc, "InvoiceTotalAmount");
        }
        public AmountSet(IcDec net, IcDec vat, IcDec tot)
        {
            this.net = net; this.vat = vat; this.tot = tot;
        }

        public IcDec[] ToArray()
        {
            return new IcDec[] { net, vat, tot };
        }

        public override string ToString()
        {
            // a marks an amount that carries the IcART annotation and d one without it; each
            // amount also shows its state, value and zone position as x@y.
            string N = ((Field)net).Annotations["IcART"] == null ? "d" : "a";
            string V = ((Field)vat).Annotations["IcART"] == null ? "d" : "a";
            string T = ((Field)tot).Annotations["IcART"] == null ? "d" : "a";
            return "N"+N+"  " + net.State + " " + net + " [" + net.Zone.X + "@" + net.Zone.Y + "]"
                +  "    V"+V+"  " + vat.State  +" " + vat + " [" + vat.Zone.X +"@" + vat.Zone.Y +"]" 
                +  "    T"+T+"  "+ tot.State + " " + tot + " [" + tot.Zone.X + "@" + tot.Zone.Y + "]";
        }

        // writes this to doc-structure
        public void Output(Field doc)
        {
            SetDocField("InvoiceNetAmount", doc, net);
            SetDocField("InvoiceVatAmount", doc, vat);
            SetDocField("InvoiceTotalAmount", doc, tot);
        }

        /// <summary>
        /// The __Empty placeholder and any empty amount become a fresh empty field named Name,
        /// while other amounts are cloned and stored.
        /// </summary>
        public static void SetDocField(string Name, Field doc, IcDec Amount)
        {
            doc.Fields[Name] = Amount.Name == "__Empty" || Amount.State == DataState.Empty
                ? new Field(doc.OwnerDataPool, Name)
                : (Field)(IcFld)Amount.Clone();
        }

        internal void AllSetEmpty()
        {
            net.SetEmpty();
            vat.SetEmpty();
            tot.SetEmpty();
        }
    }

}
