/*
 * A ListView row mirrors a FieldBuildingOrder. The text is the bound field's path, one subitem
 * shows the combine order's name, and the image is 0 when the field is linked and 1 otherwise. The
 * row listens to BindedField.Changed to refresh itself. The setter moves that subscription to the
 * new order. Remove unsubscribes and disposes the bound field before removing the row.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Resources;
using DrabeTix.Diagnostics;
using DrabeTix.Data.Xml.Schema.Design;

namespace DrabeTix.Modules.Transformers.Design
{
    /// <summary>DocumentFieldListViewItem</summary>
    public class DocumentFieldListViewItem : ListViewItem
    {
        private FieldBuildingOrder fieldOrder;

        public DocumentFieldListViewItem(FieldBuildingOrder fieldOrder)
        {
            // Null is rejected here because every member dereferences fieldOrder.BindedField.
            if (fieldOrder == null) 
                throw new ArgumentNullException("FieldOrder");

            this.fieldOrder = fieldOrder;

            this.Text = this.fieldOrder.BindedField.Path;
            // This subitem gets index 1, since index 0 is the item's own text. The setter and the
            // change handler both write to SubItems[1].
            this.SubItems.Add(this.fieldOrder.CombineOrder.ToString());
            this.fieldOrder.BindedField.Changed += new SchemaProxyChangedEventHandler(schemaProxy_Changed);
            this.ImageIndex = this.fieldOrder.BindedField.IsLinked ? 0 : 1;
            
        }

        public FieldBuildingOrder FieldBuildingOrder
		{
			get {return this.fieldOrder;}
			set 
			{
                if (value == null)
                    throw new ArgumentNullException("Set FieldBuildingOrder");
                
                // A fresh delegate removes the old subscription because delegates compare equal by
                // target and method.
                this.fieldOrder.BindedField.Changed -= new SchemaProxyChangedEventHandler(schemaProxy_Changed);
				this.fieldOrder = value;
                this.fieldOrder.BindedField.Changed += new SchemaProxyChangedEventHandler(schemaProxy_Changed);

				this.Text = this.fieldOrder.BindedField.Path;
                this.SubItems[1].Text = this.fieldOrder.CombineOrder.ToString();
                this.ImageIndex = this.fieldOrder.BindedField.IsLinked ? 0 : 1;
			}

		}

        public override void Remove()
        {
            this.fieldOrder.BindedField.Changed -= new SchemaProxyChangedEventHandler(schemaProxy_Changed);
            // After removal the order's BindedField proxy is disposed, so the same
            // FieldBuildingOrder should not be bound to a new row.
            this.fieldOrder.BindedField.Dispose();
            base.Remove ();
        }

        /// <summary>
        /// The combine order is refreshed too, but only when the proxy raises Changed.
        /// </summary>
        protected virtual void schemaProxy_Changed(object sender, SchemaProxyChangedEventArgs e)
		{
            this.Text = this.fieldOrder.BindedField.Path;
            this.SubItems[1].Text = this.fieldOrder.CombineOrder.ToString();
            this.ImageIndex = this.fieldOrder.BindedField.IsLinked ? 0 : 1;
        }
    }
}
