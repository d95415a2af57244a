/*
 * A business field for an invoice line item tied to an InvoiceTableHeaderField, whose OutputField
 * is passed to the base. Value writes re-enclose the parent row's zone for belravel documents.
 * Selection changes highlight the parent row and the header and refresh the application's
 * invoice-item command availability. Deselection reaches the base only when the parent chain and
 * the model's document exist.
 */
#region Using directives

using Microsoft.Practices.Unity;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Rules;
using DalmeVia.Common;
using Lorvidex.Data.UI;

#endregion

namespace Lorvidex.Data
{
    public class InvoiceItemBusinessField : XmlBusinessField
    {
        public InvoiceItemBusinessField(IUnityContainer services, BusinessDocument parent, BusinessField parentField, Field model, InvoiceTableHeaderField headerField)
            : base(services, parent, parentField, model, headerField.OutputField)
        {
            this.HeaderField = headerField;
        }

        public InvoiceTableHeaderField HeaderField { get; set; }

        public override string Value
        {
            get
            {
                return base.Value;
            }
            set
            {
                base.Value = value;
                // The zone is re-enclosed only for belravel documents and never while the document is
                // loading.
                if (belravel)
                {
                    if (!this.Document.DocumentIsLoading)
                    {
                        // ParentField must be an InvoiceTableRow here or the cast throws.
                        TableAutoCompletion.encloseZone((InvoiceTableRow)ParentField);
                    }
                }
            }
        }

        public bool IsSelecting { get; set; }

        public override bool IsSelected
        {
            get
            {
                return base.IsSelected;
            }
            set
            {
                // Selecting always proceeds, but deselecting does so only when the model node has
                // both a parent and a grandparent; a deselect on a detached node is ignored.
                if (value || (((DataNode)Model).ParentNode != null && ((DataNode)Model).ParentNode.ParentNode != null))
                {
                    // IsSelecting is true only while the base selection, the highlighting and the
                    // command refresh run.
                    IsSelecting = true;
                    base.IsSelected = value;

                    if (ParentField != null)
                    {
                        ((InvoiceTableRow)this.ParentField).IsHighlighted = value;
                    }
                    if (HeaderField != null)
                    {
                        HeaderField.IsHighlighted = value;
                    }

                    (Document.Root.Application as BusinessApplication).UpdateCanExecuteInvoiceItems();
                    IsSelecting = false;
                }
            }
        }

        /// <summary>
        /// Returns without calling the base when the parent field, its parent or the model's
        /// document is null.
        /// </summary>
        public override void OnDeselected()
        {
            if (ParentField == null)
            {
                return;
            }
            if (ParentField.ParentField == null)
            {
                return;
            }
            if (this.Model.ParentDocument == null)
            {
                return;
            }
            base.OnDeselected();
        }
    }
}
