/*
 * A ListView row mirrors an UnknownTypeDefinition. The text is the bound document's path, one
 * subitem shows PageType, and the image is 0 when the document is linked and 1 otherwise. The row
 * subscribes to BindedDocument.Changed to stay current. The setter moves that subscription to the
 * new definition. Remove unsubscribes and disposes the bound document before removing the row.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Resources;
using DrabeTix.Diagnostics;
using DrabeTix.Data.Xml.Schema.Design;

namespace DrabeTix.Modules.Transformers.Design
{
    /// <summary>DocumentTypeListViewItem</summary>
    public class DocumentTypeListViewItem : ListViewItem
    {
        private UnknownTypeDefinition unknownDefinition;

        public DocumentTypeListViewItem(UnknownTypeDefinition unknownDefinition)
        {
            this.unknownDefinition = unknownDefinition;

            this.Text = this.unknownDefinition.BindedDocument.Path;
            // The page type sits at SubItems[1], since index 0 is the row's text.
            this.SubItems.Add(this.unknownDefinition.PageType);
            this.unknownDefinition.BindedDocument.Changed += new SchemaProxyChangedEventHandler(schemaProxy_Changed);
            this.ImageIndex = this.unknownDefinition.BindedDocument.IsLinked ? 0 : 1;
            
        }

        public UnknownTypeDefinition UnknownTypeDefinition
		{
			get {return this.unknownDefinition;}
			set 
			{
                if (value == null)
                    throw new ArgumentNullException("Set UnknownTypeDefinition");
                
                // A fresh delegate is enough to unsubscribe, because delegates compare by target
                // and method.
                this.unknownDefinition.BindedDocument.Changed -= new SchemaProxyChangedEventHandler(schemaProxy_Changed);
				this.unknownDefinition = value;
                this.unknownDefinition.BindedDocument.Changed += new SchemaProxyChangedEventHandler(schemaProxy_Changed);
                
                this.Text = this.unknownDefinition.BindedDocument.Path;
                this.SubItems[1].Text = this.unknownDefinition.PageType;
                this.ImageIndex = this.unknownDefinition.BindedDocument.IsLinked ? 0 : 1;
            }

		}

        public override void Remove()
        {
            this.unknownDefinition.BindedDocument.Changed -= new SchemaProxyChangedEventHandler(schemaProxy_Changed);
            // The definition's BindedDocument is disposed here, so it cannot be reused after the
            // row is removed.
            this.unknownDefinition.BindedDocument.Dispose();
            base.Remove ();
        }

        /// <summary>
        /// Only the path and image are refreshed here. The PageType subitem changes only through
        /// the UnknownTypeDefinition setter.
        /// </summary>
        protected virtual void schemaProxy_Changed(object sender, SchemaProxyChangedEventArgs e)
		{
            this.Text = this.unknownDefinition.BindedDocument.Path;
            this.ImageIndex = this.unknownDefinition.BindedDocument.IsLinked ? 0 : 1;
        }
    }
}
