/*
 * Shows the field definitions of an indexing mask configuration in a list view and edits that
 * configuration in place. Init stores the configuration and the page context used for field
 * counting and area setup. It adds one row per field, plus extra rows for the children of set
 * fields, and turns each import plug-in found beside this assembly into an entry of the Add menu.
 * Edit, remove, reorder, area and reference actions change m_Cfg directly and then patch the
 * affected rows, and each row's Tag points back to its Field. Paint recolors rows to flag
 * batch-owned fields and duplicate names.
 */
namespace Nordaza.Scan.Indexing
{
    using System;
    using System.IO;
    using System.Collections;
    using System.Windows.Forms;
    using System.Reflection;
    using System.Diagnostics;
    using Nordaza.Scan.DocumentModel;
    using Nordaza.Scan.Areas;
    using Nordaza.Scan.Indexing.FieldTypes;
    using System.Collections.Generic;
    using System.Linq;
    using Nordaza.Clients.CommonLibrary;

    /// <summary>
    /// this user control provides the gui for the indexing configuration 
    /// dialog.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("A34169BE-4F60-4064-924D-6FBB88B2D21D")]
    public class IndexingConfigControl : System.Windows.Forms.UserControl
    {
        #region private fields

        /// <summary>
        /// Globally used instance of the configurator component.
        /// </summary>
        protected IndexingMaskConfig m_Cfg = null;

        /// <summary>
        /// Document stock and focused document and page indices, passed unchanged to
        /// Field.SetFieldCount and AreasConfiguration.ConfigurePage; the single-argument
        /// constructor sets them to null, -1 and -1.
        /// </summary>
        private Nordaza.Scan.DocumentModel.IPersistentStock m_persistentStock = null;
        private int m_focusedDocIndex;
        private int m_focusedPageIndex;
        /// <summary>
        /// True while a set field is configured. AddFields and RemoveSelectedFields recompute it,
        /// and while it is true the reorder toolbar stays disabled, because set child rows make row
        /// positions differ from positions in m_Cfg.Fields.
        /// </summary>
        private bool isSetFieldTypePresent = false;

        /// <summary>
        /// Available import plug-ins.
        /// </summary>
        private Hashtable m_ImportPlugins = new Hashtable();

        /// <summary>
        /// The designer required this references
        /// </summary>
        private System.Windows.Forms.ListView listViewFields;
        /// <summary>
        /// The five columns match the sub-item indices 0 to 4 written by AddFields and
        /// buttonEdit_Click: name, display name, field type, mandatory flag and owner.
        /// </summary>
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.Button buttonAdd;
        private System.Windows.Forms.Button buttonRemove;
        private System.Windows.Forms.Button buttonEdit;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ContextMenu contextMenuImport;
        private System.Windows.Forms.Button buttonInvokeAreas;
        private System.Windows.Forms.Button referencesButton;
        private System.Windows.Forms.ImageList imageListArrows;
        private System.Windows.Forms.ToolBar toolBar1;
        private System.Windows.Forms.ToolBarButton toolBarButtonTop;
        private System.Windows.Forms.ToolBarButton toolBarButtonUp;
        private System.Windows.Forms.ToolBarButton toolBarButtonSep;
        private System.Windows.Forms.ToolBarButton toolBarButtonDown;
        private System.Windows.Forms.ToolBarButton toolBarButtonBottom;
        private System.Windows.Forms.CheckBox checkBoxUseGroups;
        private ColumnHeader columnHeader5;
        private System.ComponentModel.IContainer components;

        #endregion

        public IndexingConfigControl()
        {
            // Required designer method.
            InitializeComponent();
            // Runs after InitializeComponent because it works on the child controls that method
            // has added.
            WindowsXPControl.SetXPLook(this.Controls);
        }

        /// <summary>
        /// Constructor with required parameter.
        /// </summary>
        /// <param name="cfg">The indexing masks configuration</param>
        public IndexingConfigControl(IndexingMaskConfig cfg) : this()
        {
            // Gives this instance no document stock and -1 for both focused indices, so later
            // SetFieldCount and ConfigurePage calls receive exactly those values.
            Init(cfg, null, -1, -1);
        }

        /// <summary>
        /// Call once before the control is used, since every handler dereferences m_Cfg. Neither
        /// AddFields nor LoadImportPlugins clears earlier rows or menu entries, so a second call
        /// appends duplicates.
        /// </summary>
        public void Init(IndexingMaskConfig cfg, IPersistentStock persistentStock, int focusedDocIndex, int focusedPageIndex)
        {
            m_Cfg = cfg;
            m_persistentStock = persistentStock;
            m_focusedDocIndex = focusedDocIndex;
            m_focusedPageIndex = focusedPageIndex;

            // Add the field definitions
            AddFields(m_Cfg.Fields);
            LoadImportPlugins();
            // Replaces the designer default of checked with the stored setting, which only a click
            // writes back. The selection handler is then called directly so the buttons start in
            // the right enabled state.
            checkBoxUseGroups.Checked = m_Cfg.DisplaySets;

            // Check if one field is selected
            listViewFields_SelectedIndexChanged(this, null);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes designer-owned components such as the arrow image list only on explicit
            // disposal.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IndexingConfigControl));
            this.listViewFields = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.buttonRemove = new System.Windows.Forms.Button();
            this.buttonEdit = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.contextMenuImport = new System.Windows.Forms.ContextMenu();
            this.buttonInvokeAreas = new System.Windows.Forms.Button();
            this.referencesButton = new System.Windows.Forms.Button();
            this.imageListArrows = new System.Windows.Forms.ImageList(this.components);
            this.toolBar1 = new System.Windows.Forms.ToolBar();
            this.toolBarButtonTop = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonUp = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonSep = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonDown = new System.Windows.Forms.ToolBarButton();
            this.toolBarButtonBottom = new System.Windows.Forms.ToolBarButton();
            this.checkBoxUseGroups = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // listViewFields
            // 
            resources.ApplyResources(this.listViewFields, "listViewFields");
            this.listViewFields.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4,
            this.columnHeader5});
            this.listViewFields.FullRowSelect = true;
            this.listViewFields.GridLines = true;
            this.listViewFields.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewFields.HideSelection = false;
            this.listViewFields.Name = "listViewFields";
            this.listViewFields.UseCompatibleStateImageBehavior = false;
            this.listViewFields.View = System.Windows.Forms.View.Details;
            this.listViewFields.SelectedIndexChanged += new System.EventHandler(this.listViewFields_SelectedIndexChanged);
            this.listViewFields.DoubleClick += new System.EventHandler(this.listViewFields_DoubleClick);
            this.listViewFields.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listViewFields_KeyDown);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // columnHeader3
            // 
            resources.ApplyResources(this.columnHeader3, "columnHeader3");
            // 
            // columnHeader4
            // 
            resources.ApplyResources(this.columnHeader4, "columnHeader4");
            // 
            // columnHeader5
            // 
            resources.ApplyResources(this.columnHeader5, "columnHeader5");
            // 
            // buttonAdd
            // 
            resources.ApplyResources(this.buttonAdd, "buttonAdd");
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // buttonRemove
            // 
            resources.ApplyResources(this.buttonRemove, "buttonRemove");
            this.buttonRemove.Name = "buttonRemove";
            this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
            // 
            // buttonEdit
            // 
            resources.ApplyResources(this.buttonEdit, "buttonEdit");
            this.buttonEdit.Name = "buttonEdit";
            this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // buttonInvokeAreas
            // 
            resources.ApplyResources(this.buttonInvokeAreas, "buttonInvokeAreas");
            this.buttonInvokeAreas.Name = "buttonInvokeAreas";
            this.buttonInvokeAreas.Click += new System.EventHandler(this.buttonInvokeAreas_Click);
            // 
            // referencesButton
            // 
            resources.ApplyResources(this.referencesButton, "referencesButton");
            this.referencesButton.Name = "referencesButton";
            this.referencesButton.Click += new System.EventHandler(this.referencesButton_Click);
            // 
            // imageListArrows
            // 
            this.imageListArrows.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListArrows.ImageStream")));
            this.imageListArrows.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListArrows.Images.SetKeyName(0, "");
            this.imageListArrows.Images.SetKeyName(1, "");
            this.imageListArrows.Images.SetKeyName(2, "");
            this.imageListArrows.Images.SetKeyName(3, "");
            // 
            // toolBar1
            // 
            resources.ApplyResources(this.toolBar1, "toolBar1");
            this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.toolBarButtonTop,
            this.toolBarButtonUp,
            this.toolBarButtonSep,
            this.toolBarButtonDown,
            this.toolBarButtonBottom});
            this.toolBar1.Divider = false;
            this.toolBar1.ImageList = this.imageListArrows;
            this.toolBar1.Name = "toolBar1";
            this.toolBar1.TabStop = true;
            this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
            // 
            // toolBarButtonTop
            // 
            resources.ApplyResources(this.toolBarButtonTop, "toolBarButtonTop");
            this.toolBarButtonTop.Name = "toolBarButtonTop";
            // 
            // toolBarButtonUp
            // 
            resources.ApplyResources(this.toolBarButtonUp, "toolBarButtonUp");
            this.toolBarButtonUp.Name = "toolBarButtonUp";
            // 
            // toolBarButtonSep
            // 
            this.toolBarButtonSep.Name = "toolBarButtonSep";
            this.toolBarButtonSep.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // toolBarButtonDown
            // 
            resources.ApplyResources(this.toolBarButtonDown, "toolBarButtonDown");
            this.toolBarButtonDown.Name = "toolBarButtonDown";
            // 
            // toolBarButtonBottom
            // 
            resources.ApplyResources(this.toolBarButtonBottom, "toolBarButtonBottom");
            this.toolBarButtonBottom.Name = "toolBarButtonBottom";
            // 
            // checkBoxUseGroups
            // 
            resources.ApplyResources(this.checkBoxUseGroups, "checkBoxUseGroups");
            this.checkBoxUseGroups.Checked = true;
            this.checkBoxUseGroups.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxUseGroups.Name = "checkBoxUseGroups";
            this.checkBoxUseGroups.Click += new System.EventHandler(this.checkBoxUseGroups_Click);
            // 
            // IndexingConfigControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.listViewFields);
            this.Controls.Add(this.toolBar1);
            this.Controls.Add(this.buttonAdd);
            this.Controls.Add(this.buttonRemove);
            this.Controls.Add(this.buttonEdit);
            this.Controls.Add(this.referencesButton);
            this.Controls.Add(this.buttonInvokeAreas);
            this.Controls.Add(this.checkBoxUseGroups);
            this.Name = "IndexingConfigControl";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.IndexingConfigControl_Paint);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Appends one row per field and, for a set field, one row per entry of its first child
        /// list right after it, labelled category:set:display. Existing rows are kept, so callers
        /// pass only fields not yet shown. Each child row pushes the following rows one place past
        /// their index in m_Cfg.Fields.
        /// </summary>
        public void AddFields(ArrayList fields)
        {
            isSetFieldTypePresent = false;

            foreach (Field field in fields)
            {
                ListViewItem item = new ListViewItem(field.Name);
                item.Tag = field;
                item.SubItems.Add(field.DisplayName);
                item.SubItems.Add(field.FieldType.DisplayName);
                item.SubItems.Add(field.Mandatory ? "Yes" : "No");             
                item.SubItems.Add(field.Owner.ToString());      
                listViewFields.Items.Add(item);

                if (field.FieldType is FieldTypeSet)
                {
                    // Only the first child list of a set gets rows; any other child lists stay
                    // hidden.
                    foreach (Field childField in field.Children[0])
                    {
                        string displayName = string.Format("{0}:{1}:{2}", childField.CategoryName, childField.SetName, childField.DisplayName);
                        ListViewItem childItem = new ListViewItem(displayName);
                        childItem.Tag = childField;
                        childItem.SubItems.Add(childField.DisplayName);
                        childItem.SubItems.Add(childField.FieldType.DisplayName);
                        childItem.SubItems.Add(childField.Mandatory ? "Yes" : "No");
                        
                        childItem.SubItems.Add(childField.Owner.ToString());
                        listViewFields.Items.Add(childItem);
                        isSetFieldTypePresent = true;
                    }
                }
            }

            // If no child row was added here, the whole configuration is scanned instead. This
            // way, an import of plain fields still keeps the toolbar off when an earlier set
            // exists, and a set whose first child list is empty still counts.
            isSetFieldTypePresent = !isSetFieldTypePresent ? IsAnySetExists() : isSetFieldTypePresent;
            toolBar1.Enabled = !isSetFieldTypePresent;
            // Invalidate leads to IndexingConfigControl_Paint, which colors the new rows.
            this.Invalidate();
        }

        /// <summary>
        /// Acts only on a single selected row. The dialog result is not checked, so the count
        /// update and the row refresh run however the dialog was closed.
        /// </summary>
        private void buttonEdit_Click(object sender, System.EventArgs e)
        {
            if (listViewFields.SelectedItems.Count != 1) return;

            Field field = listViewFields.SelectedItems[0].Tag as Field;
            if (field != null)
            {
                FormConfigureField formConfigureField = new FormConfigureField(m_Cfg.Fields, field, m_Cfg.References);
                formConfigureField.ShowDialog(this);

                // Passes the stock stored by Init, then rewrites all five cells from the possibly
                // changed field.
                field.SetFieldCount(m_persistentStock);
                string displayName;
                displayName = string.Format("{0}:{1}:{2}", field.CategoryName, field.SetName, field.DisplayName);
                
                // The first cell takes the category:set:display form used for set child rows,
                // replacing the plain name that AddFields wrote for a top-level field.
                listViewFields.SelectedItems[0].SubItems[0].Text = displayName;
                listViewFields.SelectedItems[0].SubItems[1].Text = field.DisplayName;
                listViewFields.SelectedItems[0].SubItems[2].Text = field.FieldType.DisplayName;
                listViewFields.SelectedItems[0].SubItems[3].Text = field.Mandatory ? "Yes" : "No";
                listViewFields.SelectedItems[0].SubItems[4].Text = field.Owner.ToString();
            }
            else
            {
                Trace.WriteLine("IndexingConfigControl.buttonEdit_Click_NullReferenceError: field value is null.", "2.LOGSEV");
            }
        }

        private void listViewFields_DoubleClick(object sender, System.EventArgs e)
        {
            // A double-click behaves like the Edit button, including its single-selection check.
            buttonEdit_Click(sender, e);
        }

        private void buttonAdd_Click(object sender, System.EventArgs e)
        {
            // Opens the import menu at the button's right edge. Its entries come from
            // LoadImportPlugins, so with no plug-ins found the menu is empty.
            contextMenuImport.Show(buttonAdd, new System.Drawing.Point(buttonAdd.Width, 0));
        }

        /// <summary>
        /// Loads by the simple name taken from the file path, so the runtime resolves the assembly
        /// through its normal probing rather than from that exact file. A failure is traced and
        /// returns null, which the caller skips.
        /// </summary>
        private static Assembly LoadAssembly(string fileName)
        {
            try
            {
                AssemblyName name = new AssemblyName();
                name.Name = Path.GetFileNameWithoutExtension(fileName);
                return Assembly.Load(name);
            }
            catch (Exception e)
            {
                Trace.WriteLine("Loading of assembly failed: " + e.Message, "2.LOGSEV");
                return null;
            }
        }

        /// <summary>
        /// Scans this assembly's folder for ScanIndexing*.dll and creates an instance of each
        /// concrete class that implements IIndexingImport. Each instance gets one menu item, and
        /// m_ImportPlugins maps that MenuItem to the instance so the click handler can find the
        /// plug-in from its sender.
        /// </summary>
        private void LoadImportPlugins()
        {
            string basePath = Path.GetDirectoryName(GetType().Assembly.Location);

            // Load all dll that start with ScanIndexing
            string[] pluginFiles = Directory.GetFiles(basePath, "ScanIndexing*.dll");
            foreach (string file in pluginFiles)
            {
                // Lower-casing makes the accessor suffix check case-insensitive, so such libraries
                // are traced and skipped whatever their casing.
                if (file.ToLower().EndsWith("_accessor.dll") == false)
                {
                    Assembly assembly = LoadAssembly(file);
                    if (assembly != null)
                    {
                        foreach (Type type in assembly.GetTypes())
                        {
                            if (type.IsClass && type.IsAbstract != true)
                            {
                                Type[] interfaceTypes = type.GetInterfaces();
                                int result = Array.IndexOf(interfaceTypes, typeof(IIndexingImport));
                                if (result >= 0)
                                {
                                    // This type supports the IIndexingImport interface - instantiate it. 
                                    try
                                    {
                                        IIndexingImport i = (IIndexingImport)Activator.CreateInstance(type);
                                        string menuEntry = i.MenuEntry;
                                        // An empty menu text is only traced; the item is still
                                        // added with that text.
                                        if (string.IsNullOrEmpty(menuEntry))
                                        {
                                            string trace = "failed to get indexing import menu from: " + file;
                                            Trace.WriteLine(trace, "2.LOGSEV");
                                        }

                                        MenuItem menuItem = new MenuItem(menuEntry, new System.EventHandler(contectMenuImport_OnClick));
                                        contextMenuImport.MenuItems.Add(menuItem);
                                        m_ImportPlugins[menuItem] = i;
                                    }
                                    catch (Exception)
                                    {
                                        // If a constructor or the MenuEntry getter throws, only
                                        // that type is skipped and the scan goes on.
                                        Trace.WriteLine("error while looking for indexing import menu in: " + file, "3.LOGSEV");
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    Trace.WriteLine("Ignore mstest accessor library " + file, "6.LOGSEV");
                }
            }
        }

        /// <summary>
        /// The sender is the clicked MenuItem, used as the key to find its plug-in. The plug-in
        /// receives the current fields and references and fills newFields and oracleFieldCount
        /// through ref. Only a true return changes anything, and a null count leaves the stored
        /// count untouched.
        /// </summary>
        private void contectMenuImport_OnClick(object sender, System.EventArgs e)
        {
            if (m_ImportPlugins.Contains(sender))
            {
                ArrayList newFields = new ArrayList();
                Hashtable oracleFieldCount = new Hashtable();
                if (m_ImportPlugins[sender] is IIndexingImport)
                {
                    if ((m_ImportPlugins[sender] as IIndexingImport).Import(m_Cfg.Fields, ref newFields, m_Cfg.References, ref oracleFieldCount))
                    {
                        if (oracleFieldCount != null)
                        {
                            m_Cfg.OracleFieldCount = oracleFieldCount;
                        }

                        // The fields go into the configuration before AddFields so that its
                        // fallback to IsAnySetExists sees any imported set.
                        m_Cfg.Fields.AddRange(newFields);
                        AddFields(newFields);
                    }
                }
                else
                {
                    Trace.WriteLine("IndexingConfigControl.contectMenuImport_OnClick_NullReferenceError:m_ImportPlugins[sender] is not of IIndexingImport type.", "2.LOGSEV");
                }
            }
        }

        /// <summary>
        /// The &amp;&amp; checks keep SelectedIndices[0] from being read unless exactly one row is
        /// selected. Example: with five rows and only row 4 selected, Top and Up are enabled and
        /// Bottom and Down are not; with two rows selected, Edit and all four arrows are disabled.
        /// The whole toolbar is also turned off when the single selected field is a string-table
        /// key lookup or when any set exists.
        /// </summary>
        private void listViewFields_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            buttonRemove.Enabled = listViewFields.SelectedItems.Count > 0;
            buttonInvokeAreas.Enabled = listViewFields.SelectedItems.Count > 0;
            buttonEdit.Enabled = listViewFields.SelectedItems.Count == 1;
            toolBarButtonTop.Enabled = (listViewFields.SelectedItems.Count == 1) && (listViewFields.SelectedIndices[0] > 0);
            toolBarButtonUp.Enabled = (listViewFields.SelectedItems.Count == 1) && (listViewFields.SelectedIndices[0] > 0);
            toolBarButtonBottom.Enabled = (listViewFields.SelectedItems.Count == 1) && (listViewFields.SelectedIndices[0] < listViewFields.Items.Count - 1);
            toolBarButtonDown.Enabled = (listViewFields.SelectedItems.Count == 1) && (listViewFields.SelectedIndices[0] < listViewFields.Items.Count - 1);
            
            if (listViewFields.SelectedItems.Count == 1)
            {
                Field selectedField = listViewFields.SelectedItems[0].Tag as Field;
                if (selectedField != null && selectedField.FieldType is FieldTypeStringTableKeyLookup)
                {
                    toolBar1.Enabled = false;
                }
                else
                {
                    if (isSetFieldTypePresent)
                    {
                        toolBar1.Enabled = false;
                    }
                    else
                    {
                        toolBar1.Enabled = true;
                    }
                }
            }
            else
            {
                if (isSetFieldTypePresent)
                {
                    toolBar1.Enabled = false;
                }
                else
                {
                    toolBar1.Enabled = true;
                }
            }
        }
        
               
        private void buttonRemove_Click(object sender, System.EventArgs e)
        {
            RemoveSelectedFields();
        }

        /// <summary>
        /// Moves the selected field to the front of both m_Cfg.Fields and the rows. The config
        /// index is reused for the rows, which relies on both lists having the same order; that
        /// holds only while no set child rows exist. A field not found (-1) is not moved.
        /// </summary>
        void buttonTop_Click(object sender, EventArgs e)
        {
            listViewFields.SuspendLayout();
            Field field = listViewFields.SelectedItems[0].Tag as Field;
            ListViewItem item = listViewFields.SelectedItems[0];
            int idx = m_Cfg.Fields.IndexOf(field);

            if (idx == -1) return;

            listViewFields.Items.RemoveAt(idx);
            m_Cfg.Fields.RemoveAt(idx);

            m_Cfg.Fields.Insert(0, field);
            listViewFields.Items.Insert(0, item);

            listViewFields.ResumeLayout();
        }

        /// <summary>
        /// Swaps the field with its predecessor in both lists. For example, idx 3 is removed and
        /// reinserted at 2. The first position or a field not found is left alone.
        /// </summary>
        void buttonUp_Click(object sender, EventArgs e)
        {
            listViewFields.SuspendLayout();
            Field field = listViewFields.SelectedItems[0].Tag as Field;
            ListViewItem item = listViewFields.SelectedItems[0];
            int idx = m_Cfg.Fields.IndexOf(field);

            if (idx == 0 || idx == -1) return;

            listViewFields.Items.RemoveAt(idx);
            m_Cfg.Fields.RemoveAt(idx);

            m_Cfg.Fields.Insert(idx - 1, field);
            listViewFields.Items.Insert(idx - 1, item);
            listViewFields.ResumeLayout();
        }

        /// <summary>
        /// Swaps the field with its successor in both lists. For example, idx 1 of four fields
        /// moves to 2. The last position or a field not found is left alone.
        /// </summary>
        void buttonDown_Click(object sender, EventArgs e)
        {
            listViewFields.SuspendLayout();
            Field field = listViewFields.SelectedItems[0].Tag as Field;
            ListViewItem item = listViewFields.SelectedItems[0];
            int idx = m_Cfg.Fields.IndexOf(field);

            if (idx == m_Cfg.Fields.Count - 1 || idx == -1) return;

            listViewFields.Items.RemoveAt(idx);
            m_Cfg.Fields.RemoveAt(idx);

            m_Cfg.Fields.Insert(idx + 1, field);
            listViewFields.Items.Insert(idx + 1, item);
            listViewFields.ResumeLayout();
        }

        /// <summary>
        /// Moves the field to the end of both lists. A field that is already last is removed and
        /// added back in the same place.
        /// </summary>
        void buttonBottom_Click(object sender, EventArgs e)
        {
            listViewFields.SuspendLayout();
            Field field = listViewFields.SelectedItems[0].Tag as Field;
            ListViewItem item = listViewFields.SelectedItems[0];
            int idx = m_Cfg.Fields.IndexOf(field);

            if (idx == -1) return;

            listViewFields.Items.RemoveAt(idx);
            m_Cfg.Fields.RemoveAt(idx);

            m_Cfg.Fields.Add(field);
            listViewFields.Items.Add(item);
            listViewFields.ResumeLayout();
        }

        /// <summary>
        /// Copies each field's display name and page rectangle into a FieldDef array, lets the area
        /// dialog edit it, and then writes the rectangles back. The elements are assigned without
        /// being constructed, so FieldDef is a value type, and changes reach the fields only
        /// through the copy-back. With no fields the method returns before the dialog opens.
        /// </summary>
        private void buttonInvokeAreas_Click(object sender, System.EventArgs e)
        {
            FieldDef[] fields = new FieldDef[m_Cfg.Fields.Count];
            if (m_Cfg.Fields.Count == 0)
            {
                return;
            }

            for (Int32 fieldPointer = 0; fieldPointer < m_Cfg.Fields.Count; fieldPointer++)
            {
                Field configfield = m_Cfg.Fields[fieldPointer] as Field;
                if (configfield != null)
                {
                    Rect thearea = configfield.FieldPageArea;
                    fields[fieldPointer].name = configfield.DisplayName;

                    fields[fieldPointer].top = thearea.top;
                    fields[fieldPointer].bottom = thearea.bottom;
                    fields[fieldPointer].left = thearea.left;
                    fields[fieldPointer].right = thearea.right;
                }
                else
                {
                    Trace.WriteLine("IndexingConfigControl.buttonInvokeAreas_Click_NullReferenceError: Field (f) value is null.", "2.LOGSEV");
                }
            }

            AreasConfiguration.ConfigurePage(Handle, "", fields, fields.Length, m_persistentStock, m_focusedDocIndex, m_focusedPageIndex);

            // Slot i of the array matches entry i of m_Cfg.Fields as in the first loop; a
            // non-Field entry keeps its slot, so later entries stay aligned.
            for (Int32 fieldPointer = 0; fieldPointer < m_Cfg.Fields.Count; fieldPointer++)
            {
                Field configfield = m_Cfg.Fields[fieldPointer] as Field;
                if (configfield != null)
                {
                    Rect tmpRect;
                    tmpRect.bottom = fields[fieldPointer].bottom;
                    tmpRect.top = fields[fieldPointer].top;
                    tmpRect.left = fields[fieldPointer].left;
                    tmpRect.right = fields[fieldPointer].right;

                    configfield.FieldPageArea = tmpRect;
                }
                else
                {
                    Trace.WriteLine("IndexingConfigControl.buttonInvokeAreas_Click_NullReferenceError: Field (f) value is null.", "2.LOGSEV");
                }
            }
        }

        /// <summary>
        /// Edits the same ArrayList the configuration holds. On OK the list is cleared, refilled
        /// from the dialog and assigned back; any other result leaves it untouched.
        /// </summary>
        private void referencesButton_Click(object sender, System.EventArgs e)
        {
            ArrayList references = m_Cfg.References;
            FormReferences frmReferences = new FormReferences(references);
            if (frmReferences.ShowDialog(this) == DialogResult.OK)
            {
                references.Clear();
                try
                {
                    // If the dialog's References is null, the foreach throws, the exception is
                    // swallowed, and the configuration keeps the list that was just cleared.
                    foreach(string reference in frmReferences.References)
                    {
                        references.Add(reference);
                    }
                        m_Cfg.References = references;
                }
                catch (NullReferenceException)
                {

                }
            }
        }

        /// <summary>
        /// Dispatches by button position: 0 Top, 1 Up, 2 separator, 3 Down, 4 Bottom, so reordering
        /// the designer's Buttons array changes the mapping. The move handlers read the selection,
        /// not the sender, so null is passed. They index SelectedItems[0] and rely on the selection
        /// handler enabling each arrow only for a single selection.
        /// </summary>
        private void toolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            switch (toolBar1.Buttons.IndexOf(e.Button))
            {
                case 0:
                    buttonTop_Click(null, e);
                    break;
                case 1:
                    buttonUp_Click(null, e);
                    break;
                case 2:
                    // SEPARATOR...
                    break;
                case 3:
                    buttonDown_Click(null, e);
                    break;
                case 4:
                    buttonBottom_Click(null, e);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Runs on every repaint of this control. Rows of batch-owned fields get a light cyan
        /// background, other rows are reset to the list colors, and any two rows whose fields share
        /// a Name are both turned red. The pairwise check grows with the square of the row count.
        /// </summary>
        private void IndexingConfigControl_Paint(object sender, PaintEventArgs e)
        {
            foreach (ListViewItem item1 in listViewFields.Items)
            {
                if (item1.Tag is Field)
                {
                    if ((item1.Tag as Field).Owner.Owner == FieldOwner.Type.Batch)
                    {
                        item1.BackColor = System.Drawing.Color.LightCyan;
                    }
                    else
                    {
                        item1.BackColor = listViewFields.BackColor;
                        item1.ForeColor = listViewFields.ForeColor;
                    }

                    foreach (ListViewItem item2 in listViewFields.Items)
                    {
                        if (item2.Tag is Field)
                        {
                            // Comparing item1 with item2 by reference skips a row matched with
                            // itself. Each duplicate pair is found twice, which only repeats the
                            // same coloring.
                            if ((item1 != item2) && ((item1.Tag as Field).Name == (item2.Tag as Field).Name))
                            {
                                item1.ForeColor = System.Drawing.Color.Red;
                                item2.ForeColor = System.Drawing.Color.Red;
                            }
                        }
                        else
                        {
                            Trace.WriteLine("IndexingConfigControl.IndexingConfigControl_Paint_NullReferenceError: item2.Tag is not of Field type.", "2.LOGSEV");
                        }
                    }
                }
                else
                {
                    Trace.WriteLine("IndexingConfigControl.IndexingConfigControl_Paint_NullReferenceError: item1.Tag is not of Field type.", "2.LOGSEV");
                }
            }
        }

        /// <summary>
        /// Click is raised after the check state toggles, so the stored value matches what the box
        /// now shows.
        /// </summary>
        private void checkBoxUseGroups_Click(object sender, EventArgs e)
        {
            m_Cfg.DisplaySets = checkBoxUseGroups.Checked;
        }

        /// <summary>
        /// For each selected row, a field with a SetName is removed from its parent set's child
        /// list, and any other field from m_Cfg.Fields. Either way, the field is added to
        /// RemovedFields and its row is removed. Sets left without children are dropped afterwards.
        /// Selection then moves to the row now at the last removed index, clamped to the list: with
        /// five rows, removing index 4 leaves four rows, and min(4, 3) selects the new last row.
        /// Removing every row gives -1, and nothing is selected.
        /// </summary>
        private void RemoveSelectedFields()
        {
            listViewFields.SuspendLayout();
            int i = 0;
            List<Field> setFieldsWithRemovedItems = new List<Field>();
            foreach (ListViewItem item in listViewFields.SelectedItems)
            {
                i = item.Index;
                Field field = item.Tag as Field;
                if(field != null && !string.IsNullOrEmpty(field.SetName))
                {
                    setFieldsWithRemovedItems = RemoveFieldsInsideSet(field, setFieldsWithRemovedItems);
                }
                else
                {
                    m_Cfg.Fields.Remove(field);
                }
                m_Cfg.RemovedFields.Add(field); 
                listViewFields.Items.Remove(item);                               
            }

            if (setFieldsWithRemovedItems != null && setFieldsWithRemovedItems.Any())
            {
                RemoveSetsWithoutAnyChildren(setFieldsWithRemovedItems);
            }

            i = Math.Min(i, listViewFields.Items.Count - 1);
            if (i >= 0)
            {
                listViewFields.Items[i].Selected = true;
            }
            listViewFields.Select();
            listViewFields.ResumeLayout();

            // Only recomputed when it was true, since removing fields cannot add a set.
            isSetFieldTypePresent = isSetFieldTypePresent ? IsAnySetExists() : isSetFieldTypePresent;
        }

        /// <summary>
        /// True when any entry of m_Cfg.Fields has a FieldTypeSet type; false when the
        /// configuration or its field list is null.
        /// </summary>
        private bool IsAnySetExists()
        {
            bool setExists = false;

            if(m_Cfg != null && m_Cfg.Fields != null)
            {
                var setFields = from fieldItem in m_Cfg.Fields.Cast<Field>()
                                where (fieldItem.FieldType is FieldTypeSet)
                                select fieldItem;

                setExists = setFields != null ? setFields.Count() > 0 : false;
            }

            return setExists;
        }

        /// <summary>
        /// Delete works like the Remove button, and Handled marks the key as consumed.
        /// </summary>
        private void listViewFields_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                RemoveSelectedFields();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Finds the parent as the single set whose DisplayName equals the child's SetName and
        /// whose CategoryId matches; if there are zero or several matches, the child stays. The
        /// child is removed from the first child list that holds it, and the parent is recorded
        /// once per Name. Errors are traced, and the list is returned as it stands.
        /// </summary>
        private List<Field> RemoveFieldsInsideSet(Field selectedField, List<Field> setFieldsWithRemovedItems)
        {
            try
            {
                var setFields = from fieldItem in m_Cfg.Fields.Cast<Field>()
                                where (fieldItem.FieldType is FieldTypeSet)
                                && (string.Equals(fieldItem.DisplayName, selectedField.SetName))
                                && (string.Equals(fieldItem.CategoryId, selectedField.CategoryId))
                                select fieldItem;

                if (setFields != null && setFields.Count() == 1)
                {
                    Field setField = setFields.First();
                    for(int i=0; i <setField.Children.Count; i++)
                    {
                        if (setField.Children[i].IndexOf(selectedField) >= 0)
                        {
                            setField.Children[i].Remove(selectedField);
                            if (!setFieldsWithRemovedItems.Any(x => (x.Name == setField.Name)))
                            {
                                setFieldsWithRemovedItems.Add(setField);
                            }
                            break;
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                Trace.WriteLine("Failed to remove the field inside set: " + ex.Message, "2.LOGSEV");
            }

            return setFieldsWithRemovedItems;
        }

        /// <summary>
        /// A recorded set whose child lists are all empty is removed from m_Cfg.Fields, along with
        /// the row whose Tag is that same object. Sets that still hold children are kept. Errors
        /// are traced, and the loop stops at that point.
        /// </summary>
        private void RemoveSetsWithoutAnyChildren(List<Field> setFieldsWithRemovedItems)
        {
            try
            {
                foreach(Field setField in setFieldsWithRemovedItems)
                {
                    bool hasChildren = false;
                    for(int i=0; i<setField.Children.Count; i++)
                    {
                        if (setField.Children[i].Count > 0)
                        {
                            hasChildren = true;
                            break;
                        }                    
                    }

                    if(!hasChildren)
                    {
                        m_Cfg.Fields.Remove(setField);
                        ListViewItem setItem = listViewFields.Items.Cast<ListViewItem>().FirstOrDefault(x => ReferenceEquals(x.Tag, setField));
                        if (setItem != null)
                        {
                            listViewFields.Items.Remove(setItem);
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                Trace.WriteLine("Failed to remove set without any children: " + ex.Message, "3.LOGSEV");
            }
        }
    }
}
