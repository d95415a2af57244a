/*
 * Shows a modal choice of entity types to import, splitting the supplied entity types into two
 * lists by whether they can hold content. Content-capable types go to a sorted single-select
 * document list, and the rest go to a multi-select record list. Import closes the dialog with OK
 * and Cancel closes it with Cancel, so callers check the dialog result and then read SelectedItem,
 * SelectedItems and ImportRelations.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AlraVia.Cafe.Model;
using AlraVia.Customization.Model.DataDict;

using WSDataDict = AlraVia.Customization.Model.DataDict.WS;

namespace Nordaza.Scan.Indexing.Import.ECR
{
    /// <summary>
    /// Dialog for picking the document and record types to import.
    /// </summary>
    public class DoctypePickerForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Wraps an entity type so the list boxes, which display items through ToString, show a
        /// readable name while the entity stays recoverable through DocumentType.
        /// </summary>
        private class DocumentTypeItem
        {
            private WSDataDict.EntityType m_entity;

            public DocumentTypeItem(WSDataDict.EntityType a_entity)
            {
                DocumentType = a_entity;
            }

            /// <summary>
            /// Falls back from the English long name to the English short name, then to Identifier.
            /// For example, an empty long name and a short name of "Invoice" displays "Invoice".
            /// </summary>
            public override string ToString()
            {
                string name = m_entity.LongDisplayNameEx.GetString("en");
                if (name.Equals("")) name = m_entity.ShortDisplayNameEx.GetString("en");
                if (name.Equals("")) name = m_entity.Identifier;

                return name;
            }

            public WSDataDict.EntityType DocumentType
            {
                get { return this.m_entity; }
                set { m_entity = value; }
            }
        }

        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buttonImport;
        private System.Windows.Forms.ListBox listDocumentTypes;
        private System.Windows.Forms.ListBox listRecordTypes;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox checkBoxRelations;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components;

        /// <summary>
        /// Fills both lists once from the given collection. Nothing in the form reloads them
        /// afterwards.
        /// </summary>
        public DoctypePickerForm(IModelItemCollection<IEntityType> a_listEntityTypes)
        {
            InitializeComponent();

            this.Icon = Nordaza.Scan.App.Icons.App;

            // The previous cursor is saved so the wait cursor shown during loading can be put back
            // at the end.
            Cursor currentCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                foreach (IEntity entity in a_listEntityTypes)
                {
                    WSDataDict.EntityType et = entity as WSDataDict.EntityType;

                    // New wrapper object
                    DocumentTypeItem item = new DocumentTypeItem(et);

                    // CanHaveContent decides the list, and so whether the type can be picked alone
                    // or together with others.
                    if (et.CanHaveContent)
                    {
                        listDocumentTypes.Items.Add(item);
                    }
                    else
                    {
                        listRecordTypes.Items.Add(item);
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            Cursor.Current = currentCursor;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DoctypePickerForm));
            this.buttonImport = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.listDocumentTypes = new System.Windows.Forms.ListBox();
            this.label1 = new System.Windows.Forms.Label();
            this.listRecordTypes = new System.Windows.Forms.ListBox();
            this.label2 = new System.Windows.Forms.Label();
            this.checkBoxRelations = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // buttonImport
            // 
            resources.ApplyResources(this.buttonImport, "buttonImport");
            this.buttonImport.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonImport.Name = "buttonImport";
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            // 
            // listDocumentTypes
            // 
            resources.ApplyResources(this.listDocumentTypes, "listDocumentTypes");
            this.listDocumentTypes.Name = "listDocumentTypes";
            this.listDocumentTypes.Sorted = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // listRecordTypes
            // 
            resources.ApplyResources(this.listRecordTypes, "listRecordTypes");
            this.listRecordTypes.Name = "listRecordTypes";
            this.listRecordTypes.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // checkBoxRelations
            // 
            resources.ApplyResources(this.checkBoxRelations, "checkBoxRelations");
            this.checkBoxRelations.Checked = true;
            this.checkBoxRelations.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxRelations.Name = "checkBoxRelations";
            // 
            // DoctypePickerForm
            // 
            this.AcceptButton = this.buttonImport;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.checkBoxRelations);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.listRecordTypes);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.listDocumentTypes);
            this.Controls.Add(this.buttonImport);
            this.Controls.Add(this.buttonCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DoctypePickerForm";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Gives only the document-list choice, or null when no document type is selected.
        /// Record-type selections are ignored here.
        /// </summary>
        public WSDataDict.EntityType SelectedItem
        {
            get
            {
                DocumentTypeItem item =
                    listDocumentTypes.SelectedItem as DocumentTypeItem;

                if (item != null)
                {
                    return item.DocumentType;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Builds a new list on each read. The selected document type comes first, if there is one,
        /// followed by each selected record type in the order the list box reports them. When
        /// nothing is selected, the list is empty.
        /// </summary>
        public ArrayList SelectedItems
        {
            get
            {
                ArrayList list = new ArrayList();
                object selectedItem;

                if (listDocumentTypes.SelectedItem is DocumentTypeItem)
                {
                    list.Add((listDocumentTypes.SelectedItem as DocumentTypeItem).DocumentType);
                }

                if (listRecordTypes.SelectedItems != null)
                {
                    // Items are checked with an as-cast, so anything that is not a
                    // DocumentTypeItem is skipped rather than added.
                    foreach (object item in listRecordTypes.SelectedItems)
                    {
                        selectedItem = item as DocumentTypeItem;
                        if (selectedItem != null)
                        {
                            list.Add((selectedItem as DocumentTypeItem).DocumentType);
                        }
                    }
                }

                return list;
            }
        }

        /// <summary>
        /// Reflects the relations check box, which starts checked, so relations are imported unless
        /// the user clears it.
        /// </summary>
        public bool ImportRelations
        {
            get { return this.checkBoxRelations.Checked; }
        }
    }
}
