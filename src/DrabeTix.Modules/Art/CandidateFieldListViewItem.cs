/*
 * Shows one collected field as a list row with its bound path, its source and a linked or unlinked
 * icon, and keeps the row current through the field's change event until Remove.
 */
namespace DrabeTix.Modules.Art
{
    using System.Diagnostics.CodeAnalysis;
    using System.Collections.Generic;
    using System.Windows.Forms;

    using DrabeTix.Data.Xml.Schema.Design;

    public class CandidateFieldListViewItem : ListViewItem
    {
        private CollectFieldItem item;
        public CandidateFieldListViewItem(CollectFieldItem item)
        {
            this.item = item;
            base.Text = this.item.BindedField.Path;
            base.SubItems.Add(this.item.Source.ToString());

            this.item.BindedField.Changed += new DrabeTix.Data.Xml.Schema.Design.SchemaProxyChangedEventHandler(schemaProxy_Changed);
            // Image 0 means linked and image 1 means unlinked; the change handler repeats this
            // rule.
            base.ImageIndex = (this.item.BindedField.IsLinked ? 0 : 1);
        }

        public CollectFieldItem CollectFieldItem
        {
            get
            {
                return this.item;
            }
        }

        public override void Remove()
        {
            // The handler is detached before disposing, and the row disposes the bound field
            // itself, so the field goes away with the row.
            this.item.BindedField.Changed -= schemaProxy_Changed;
            this.item.BindedField.Dispose();

            base.Remove();
        }

        protected virtual void schemaProxy_Changed(object sender, DrabeTix.Data.Xml.Schema.Design.SchemaProxyChangedEventArgs e)
        {
            // The source column is not refreshed here.
            base.Text = item.BindedField.Path;
            base.ImageIndex = (this.item.BindedField.IsLinked ? 0 : 1);
        }
    }
}
