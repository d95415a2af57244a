/*
 * A Windows Forms control that edits one normalization module. Its first list shows the module's
 * tasks, each tied to a sequence, and its second list shows the targets of the selected task:
 * field types, field paths and XPath expressions. Init binds a Normalization and a NormModule, and
 * the control stays disabled until both are given. Tasks come from a new sequence, from a sample
 * sequence imported into the normalization, or from a sequence of the normalization that no task
 * in the module uses. Field path items are linked to schema proxies on the schema designer, and
 * each proxy's Changed event writes path changes back to its target and item. UpdateMenues
 * recomputes the enabled state of menus and buttons after selection or structural changes.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;

namespace DrabeTix.Data.Xml.Norm.Design
{
    /// <summary>
    /// Each instance keeps its own norm, module and schemaDesigner, which Init replaces, while the
    /// sample sequences and the action registry are static and shared by all instances.
    /// </summary>
    public class NormControl : UserControl
    {
        #region Static part
        /// <summary>
        /// Shared by every instance: the predefined sequence samples offered under new predefined
        /// sequence, and the registry of action types filled once in the static constructor.
        /// </summary>
        private static Normalization normSamples = new Normalization();
        private static NormActionRegistry actionRegistry = new NormActionRegistry();
        
        #region Options menu
        /// <summary>
        /// Two members read NormSamples.Sequences: GetNewPredefinedSequenceMenu builds its items
        /// from it, and UpdateMenues and the add-sequence button enable the predefined entry from
        /// its count.
        /// </summary>
        public static Normalization NormSamples
        {
            get { return normSamples; }
            // HandleReferences runs on every assigned value, so the value must not be null.
            set { normSamples = value; normSamples.HandleReferences(); }
        }

        /// <summary>
        /// No setter is exposed, and within this class entries are added only in the static
        /// constructor.
        /// </summary>
        public static NormActionRegistry ActionRegistry
        {
            get{ return actionRegistry; }
        }
        #endregion

        /// <summary>
        /// Runs once, before the first instance is made or a static member is used, so the registry
        /// is filled before any control can read it.
        /// </summary>
        static NormControl()
        {
            // The empty catch stops the loop at the first exception. Types registered before it
            // stay in the registry, later ones are skipped, and the type initializer itself does
            // not fail.
            try
            {
                // Every type found with NormActionDescriptorAttribute is registered. Name,
                // designer, category and image come from an instance of the descriptor type named
                // in the attribute, and Activator.CreateInstance needs a public parameterless
                // constructor on that type.
                Type[] types = AttributesFinder.GetTypes(".", typeof(NormActionDescriptorAttribute));

                // Registration follows the order in which AttributesFinder returns the types.
                foreach (Type type in types)
                {
                    NormActionDescription description = new NormActionDescription();
                    description.ActionType = type;

                    // Passing true also finds the attribute when it is declared on a base class.
                    // If several are found, only the first element is used.
                    object[] attributes = type.GetCustomAttributes(typeof(NormActionDescriptorAttribute), true);

                    // With no attribute instance on the type or its bases, the description is
                    // still registered, with only ActionType set.
                    if (attributes.Length != 0)
                    {
                        NormActionDescriptorAttribute descriptorAttribute = (NormActionDescriptorAttribute)attributes[0];
                        // The cast throws if the descriptor type does not implement
                        // INormActionDescriptor, and the catch below then ends registration.
                        INormActionDescriptor desc = (INormActionDescriptor)Activator.CreateInstance(descriptorAttribute.Type);
                        // Each value is read once from the descriptor instance, which is not kept
                        // after this block.
                        description.DesignerType = desc.Designer;
                        description.Name = desc.Name;
                        description.Category = desc.Category;
                        description.Image = desc.Image;
                    }

                    actionRegistry.Register(description);
                }
            }
            catch
            {
            }
        }
        #endregion

        /// <summary>
        /// Null until Init gives a module, and Init sets it back to null when called with a null
        /// module.
        /// </summary>
        NormModule module;

        /// <summary>
        /// After this constructor the control is disabled and holds a new default norm and schema
        /// designer; a caller binds real data with Init.
        /// </summary>
        public NormControl()
        {
            InitializeComponent();

            // CreateTargetListViewItem still assigns items to groups; they are just not shown
            // grouped.
            listViewTargets.ShowGroups = false;

            // The control stays disabled until Init receives both a normalization and a module.
            this.Enabled = false;

            // A width of -1 sizes each column to its longest item.
            columnHeaderTasks.Width = -1;
            columnHeaderTargets.Width = -1;                   

            // This runs before Init, so module is still null. GetExistingSequences reads
            // module.Tasks only inside its loop over the default norm's sequences.
            UpdateMenues();   
        }

        /// <summary>
        /// The call to the parameterless constructor runs first, so InitializeComponent has built
        /// the lists before Init fills them.
        /// </summary>
        public NormControl(Normalization norm, NormModule module, Data.Xml.Schema.Design.DataSchemaDesigner schemaDesigner)
            : this()
        {
            Init(norm, module, schemaDesigner);    
        }

        /// <summary>
        /// Binds the control to a module of norm. The module is stored in norm.Modules under its
        /// Name, replacing any entry with that name, and the task list is rebuilt from
        /// module.Tasks. If either argument is null, the control is disabled and the lists are left
        /// as they were.
        /// </summary>
        public void Init(Normalization norm, NormModule module, Data.Xml.Schema.Design.DataSchemaDesigner schemaDesigner)
        {
            // The fields are replaced before the null check. A call with a null argument therefore
            // still replaces the earlier norm, module and designer, while the lists keep their old
            // items.
            this.norm = norm;
            this.module = module;
            this.schemaDesigner = schemaDesigner;

            if (this.norm != null && this.module != null)
            {
                // This links the module back to the normalization that now holds it.
                module.Normalization = norm;
                norm.Modules[module.Name] = module;
                // Runs after the module is stored in norm.Modules, so the new module is already
                // part of norm when references are handled.
                norm.HandleReferences(); 
                this.Enabled = true;

                // Setting Checked raises CheckedChanged when the value changes, and its handler
                // writes to module, which is assigned above.
                checkBoxNormOff.Checked = module.Deactivated;

                // The target list is cleared as well, because it may show targets of a task from
                // the previous module. It is filled again when a task is selected.
                listViewTasks.Items.Clear();
                listViewTargets.Items.Clear();
                foreach (NormTask task in module.Tasks)
                {
                    CreateAndAddTaskListViewItem(task);
                }

                if (normSamples != null)
                {
                    normSamples.HandleReferences(false);
                }

                // This is recomputed here because the set of unused sequences depends on the new
                // module's tasks.
                UpdateMenues();
            }
            else
                this.Enabled = false;
        }

        #region Task pane event handling       

        /// <summary>
        /// Starts as a new Normalization. Init replaces it with the given value, which may be null.
        /// </summary>
        Normalization norm = new Normalization();
        /// <summary>
        /// Gets the current norm instance.
        /// </summary>
        [System.ComponentModel.ReadOnly(true)]
        [System.ComponentModel.Browsable(false)]
        public Normalization Normalization
        {
            get { return norm; }
        }
        /// <summary>
        /// Gets the normalization module the control is currently showing.
        /// </summary>
        [System.ComponentModel.ReadOnly(true)]
        [System.ComponentModel.Browsable(false)]
        public NormModule Module
        {
            get { return module; }
        }

        /// <summary>
        /// Every schema proxy this control makes is built on the designer held here at that moment.
        /// Proxies made before Init replaces it keep the designer they were built with.
        /// </summary>
        Data.Xml.Schema.Design.DataSchemaDesigner schemaDesigner = new Data.Xml.Schema.Design.DataSchemaDesigner();
        [System.ComponentModel.ReadOnly(true)]
        [System.ComponentModel.Browsable(false)]
        public Data.Xml.Schema.Design.DataSchemaDesigner SchemaDesigner
        {
            get { return schemaDesigner; }
        }

        /// <summary>
        /// The menu is built anew on each click, so its submenus and enabled states match the
        /// sequences present now. Texts, images and tooltips are copied from the designer's context
        /// menu items.
        /// </summary>
        void toolStripButtonAddSequence_Click(object sender, EventArgs e)
        {
            ContextMenuStrip menuStrip = new ContextMenuStrip();

            // Only the new-sequence entry gets its own click handler. The other two entries work
            // through their drop-down submenus.
            ToolStripMenuItem newItem = new ToolStripMenuItem(newSequenceToolStripMenuItem.Text, newSequenceToolStripMenuItem.Image, new EventHandler(newSequenceToolStripMenuItem_Click));
            newItem.ToolTipText = newSequenceToolStripMenuItem.ToolTipText;
            menuStrip.Items.Add(newItem);

            ToolStripMenuItem newPredefinedItem = new ToolStripMenuItem(newPredefinedSequenceToolStripMenuItem.Text, newPredefinedSequenceToolStripMenuItem.Image);
            newPredefinedItem.ToolTipText = newPredefinedSequenceToolStripMenuItem.ToolTipText;
            newPredefinedItem.DropDown = GetNewPredefinedSequenceMenu();
            // The entry is disabled when there are no samples, so an empty submenu is never opened
            // from it.
            newPredefinedItem.Enabled = NormSamples.Sequences.Count > 0;
            menuStrip.Items.Add(newPredefinedItem);

            ToolStripMenuItem addItem = new ToolStripMenuItem(addExistingSequenceToolStripMenuItem.Text, addExistingSequenceToolStripMenuItem.Image);
            addItem.ToolTipText = addExistingSequenceToolStripMenuItem.ToolTipText;
            addItem.DropDown = GetAddExistingSequenceMenu();            
            // GetExistingSequences is evaluated again here, after GetAddExistingSequenceMenu has
            // already used it, and gives the same list because nothing changes between the two
            // calls.
            addItem.Enabled = GetExistingSequences().Count > 0;
            menuStrip.Items.Add(addItem);

            // PointToClient turns the screen position of the mouse into this control's
            // coordinates, which Show(control, point) expects, so the menu opens at the cursor.
            menuStrip.Show(this, this.PointToClient(Control.MousePosition));
        }

        /// <summary>
        /// Both entries act on the current selection in listViewTasks and differ only in whether
        /// the sequence also leaves norm.Sequences.
        /// </summary>
        void toolStripButtonRemoveSequence_Click(object sender, EventArgs e)
        {
            ContextMenuStrip menuStrip = new ContextMenuStrip();

            ToolStripMenuItem removeItem = new ToolStripMenuItem(removeSequenceToolStripMenuItem.Text, removeSequenceToolStripMenuItem.Image, new EventHandler(removeSequenceToolStripMenuItem_Click));
            removeItem.ToolTipText = removeSequenceToolStripMenuItem.ToolTipText;
            menuStrip.Items.Add(removeItem);

            ToolStripMenuItem removePermanentlyItem = new ToolStripMenuItem(removeSequencePermanentlyToolStripMenuItem.Text, removeSequencePermanentlyToolStripMenuItem.Image, new EventHandler(removeSequencePermanentlyToolStripMenuItem_Click));
            removePermanentlyItem.ToolTipText = removeSequencePermanentlyToolStripMenuItem.ToolTipText;            
            menuStrip.Items.Add(removePermanentlyItem);

            menuStrip.Show(this, this.PointToClient(Control.MousePosition));
        }

        private void contextMenuStripTasks_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Both submenus are rebuilt on every opening, because the lists of sample and unused
            // sequences change as tasks are added and removed.
            newPredefinedSequenceToolStripMenuItem.DropDown = GetNewPredefinedSequenceMenu();
            addExistingSequenceToolStripMenuItem.DropDown = GetAddExistingSequenceMenu();
        }

        /// <summary>
        /// Items carry only the sequence name, and addExistingSequenceMenuItem_Clicked looks the
        /// sequence up by that name. Two unused sequences with the same name therefore both resolve
        /// to whichever one norm.Sequences[name] returns.
        /// </summary>
        ContextMenuStrip GetAddExistingSequenceMenu()
        {
            ContextMenuStrip menuStrip = new ContextMenuStrip();
            foreach (NormSequence sequence in GetExistingSequences())
            {
                ToolStripMenuItem item = new ToolStripMenuItem(sequence.Name);
                item.ToolTipText = sequence.Description;
                item.Click += new EventHandler(addExistingSequenceMenuItem_Clicked);
                menuStrip.Items.Add(item);
            }
            return menuStrip;
        }

        /// <summary>
        /// A null sample set gives a menu with no items.
        /// </summary>
        ContextMenuStrip GetNewPredefinedSequenceMenu()
        {
            ContextMenuStrip menuStrip = new ContextMenuStrip();
            
            if (NormSamples != null)
            {
                foreach (NormSequence sequence in NormSamples.Sequences)
                {
                    ToolStripMenuItem item = new ToolStripMenuItem();
                    item.Text = sequence.Name;
                    item.ToolTipText = sequence.Description;
                    item.Click += new EventHandler(newPredefinedSequenceMenuItem_Clicked);
                    menuStrip.Items.Add(item);
                }
            }

            return menuStrip;
        }

        /// <summary>
        /// Returns the sequences of norm that no task in the current module uses, compared by
        /// reference. A different object with the same name still counts as unused.
        /// </summary>
        List<NormSequence> GetExistingSequences()
        {
            // For S sequences and T tasks this makes S*T comparisons, and the inner loop keeps
            // going after a match. Example: sequences A, B and C, with tasks on A and C, give the
            // list [B].
            List<NormSequence> list = new List<NormSequence>();
            foreach (NormSequence seq in norm.Sequences)
            {
                bool exists = false;
                foreach (NormTask task in module.Tasks)
                {
                    if (object.ReferenceEquals(seq, task.Sequence))
                        exists = true;
                }
                if (!exists)
                    list.Add(seq);
            }            
            return list;   
        }

        void newSequenceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            NormSequence seq = new NormSequence(norm);

            // The sequence joins norm before the edit dialog opens, so it stays in norm.Sequences
            // and in a task even if the dialog is closed without changes.
            norm.Sequences.Add(seq);

            ListViewItem newItem = AddTask(seq);

            // AddTask has just made the new item the only selection, so editTask_Click, which
            // edits the first selected item, opens the dialog on the new sequence. Calling it
            // before AddTask would edit whatever was selected before.
            editTask_Click(null, null);
        }

        void newPredefinedSequenceMenuItem_Clicked(object sender, EventArgs args)
        {
            // The menu text is the lookup key, so it must stay equal to the sequence name set in
            // GetNewPredefinedSequenceMenu.
            string sequenceName = ((ToolStripMenuItem)sender).Text;            

            // The task is built on the sequence that ImportSequence returns, not on the sample
            // object itself.
            NormSequence newSequence = norm.ImportSequence(normSamples.Sequences[sequenceName], false);

            AddTask(newSequence);
        }

        void addExistingSequenceMenuItem_Clicked(object sender, EventArgs args)
        {
            // The menu text is the lookup key, as set from the sequence name in
            // GetAddExistingSequenceMenu.
            string sequenceName = ((ToolStripMenuItem)sender).Text;

            // The object already in norm is reused and not copied, so the new task and
            // norm.Sequences hold the same sequence.
            NormSequence seq = norm.Sequences[sequenceName];

            AddTask(seq);
        }

        ListViewItem AddTask(NormSequence sequence)
        {
            NormTask task = new NormTask(module, sequence);            
            ListViewItem newItem = CreateAndAddTaskListViewItem(task);            
            // Clearing the selection and then selecting the new item raises SelectedIndexChanged,
            // whose handler fills the target list for the new task and updates the menus.
            listViewTasks.SelectedItems.Clear();
            newItem.Selected = true;
            
            return newItem;
        }

        /// <summary>
        /// Double-click, the edit menu item and the edit button all lead here. Sender and e are not
        /// read, which lets newSequenceToolStripMenuItem_Click pass null for both.
        /// </summary>
        void editTask_Click(object sender, EventArgs e)
        {
            if (listViewTasks.SelectedItems.Count != 0)
            {
                NormTask task = (NormTask)listViewTasks.SelectedItems[0].Tag;

                NormSequenceDialog editSequenceDialog = new NormSequenceDialog();
                editSequenceDialog.Init(norm, task.Sequence);

                // The dialog result is not checked, so the items are refreshed after any way of
                // closing the dialog.
                editSequenceDialog.ShowDialog();

                // Every item is refreshed, not only the edited one, because several tasks can
                // share one sequence object and each of them shows its name and description.
                foreach (ListViewItem item in listViewTasks.Items)
                {
                    RefreshTaskListViewItem(item);
                }
            }
        }

        /// <summary>
        /// Only the task goes. Its sequence stays in norm.Sequences and then appears among the
        /// unused sequences under add existing sequence.
        /// </summary>
        void removeSequenceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (listViewTasks.SelectedItems.Count != 0)
            {
                // MultiSelect is off, so this loop sees at most one item.
                foreach (ListViewItem item in listViewTasks.SelectedItems)
                {                    
                    // Removal by item.Index assumes that list item i shows module.Tasks[i]. Init
                    // adds items in the order of module.Tasks, and AddTask appends, so inserting
                    // or sorting items any other way breaks this mapping.
                    module.Tasks.RemoveAt(item.Index);
                    listViewTasks.Items.Remove(item);
                }
            }
        }

        void removeSequencePermanentlyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if(listViewTasks.SelectedItems.Count != 0)
            { 
                foreach (ListViewItem item in listViewTasks.SelectedItems)
                {
                    NormSequence seq = ((NormTask)item.Tag).Sequence;

                    // A sequence leaves norm.Sequences only if no other module has a task on it
                    // and this module has at most one task on it, the one being removed. Otherwise
                    // a warning is shown and the task stays. Sequences are compared by reference,
                    // not by name.
                    bool remove = true;

                    // Inside this loop, module means the loop variable, and the field is reached
                    // as this.module.
                    foreach (NormModule module in norm.Modules)
                    {
                        if (!object.ReferenceEquals(module, this.module))
                        {
                            foreach (NormTask task in module.Tasks)
                            {
                                if (object.ReferenceEquals(task.Sequence, seq))
                                {
                                    MessageBox.Show(string.Format("Cannot remove sequence '{0}' permanently because it is referenced in module '{1}'.", seq.Name, module.Name), "Remove Sequence Permanently", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                    remove = false;
                                    // Break leaves only the task loop. The loop over modules goes
                                    // on, so one message can appear for each other module that
                                    // uses the sequence.
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // Example: with tasks on A, B and A in this module, removing A finds a
                            // second match and refuses. With tasks on A and B, it finds one match
                            // and allows the removal.
                            bool alreadyRefInThis = false;
                            foreach (NormTask task in module.Tasks)
                            {
                                if (object.ReferenceEquals(task.Sequence, seq))
                                {
                                    if(alreadyRefInThis)
                                    {
                                        MessageBox.Show(string.Format("Cannot remove sequence '{0}' permanently because it is referenced multiple times in this module.", seq.Name), "Remove Sequence Permanently", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                        remove = false;
                                        break;
                                    }
                                    else
                                    {
                                        alreadyRefInThis = true;
                                    }
                                }
                            }
                        }                        
                    }
                
                   if(remove)
                   {                       
                       // Here module is the field again, because the loop variable of the same
                       // name above shadows it only inside the loop. The same index mapping to
                       // module.Tasks as in plain removal applies.
                       module.Tasks.RemoveAt(item.Index);
                       listViewTasks.Items.Remove(item);

                       // The sequence leaves norm only after every check has passed, so no
                       // remaining task in any module still points at it.
                       norm.Sequences.Remove(seq);
                   }
                }              
            }

            // Runs even when nothing was removed. The add-existing entry depends on
            // norm.Sequences, which changes when a sequence is removed permanently.
            UpdateMenues();
        }

        void listViewTasks_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Menus update first, so they reflect the new selection even when nothing is selected
            // and the method returns early.
            UpdateMenues();

            // The target list always shows the targets of the one selected task, or nothing, so it
            // is emptied before anything else.
            listViewTargets.Items.Clear();

            if (listViewTasks.SelectedItems.Count == 0)
                return;
                        
            // MultiSelect is off for this list, so the first selected item is the only one.
            NormTask task = (NormTask)listViewTasks.SelectedItems[0].Tag;

            foreach (NormTarget target in task.Targets)
            {
                // Items are rebuilt on every selection change, so each field target gets a new
                // schema proxy each time its task is selected.
                listViewTargets.Items.Add(CreateTargetListViewItem(target));
            }

            // Column 0 is the only column of the target list.
            listViewTargets.AutoResizeColumn(0, ColumnHeaderAutoResizeStyle.ColumnContent);
        }

        /// <summary>
        /// Creates a list view item for the task and adds it to the view.
        /// </summary>
        /// <param name="task">The task.</param>
        /// <returns>The list view item.</returns>
        ListViewItem CreateAndAddTaskListViewItem(NormTask task)
        {
            ListViewItem newItem = new ListViewItem();
            newItem.Tag = task;
            listViewTasks.Items.Add(newItem);
            RefreshTaskListViewItem(newItem);
            return newItem;
        }

        /// <summary>
        /// The text and tooltip are read from the task's sequence, so editing a sequence shows up
        /// only after this runs again.
        /// </summary>
        void RefreshTaskListViewItem(ListViewItem listViewItem)
        {
            NormTask task = (NormTask)listViewItem.Tag;

            listViewItem.Text = task.Sequence.Name;
            // Index 0 is gear.png, the only image in imageListSequences, the small image list used
            // by the details view.
            listViewItem.ImageIndex = 0;
            listViewItem.ToolTipText = task.Sequence.Description;

            // Because this runs on every refresh, editTask_Click resizes once per item, and the
            // final width fits the longest sequence name.
            listViewTasks.AutoResizeColumn(0, ColumnHeaderAutoResizeStyle.ColumnContent);
        }

        #endregion

        #region Target pane event handling

        void toolStripButtonAddTarget_Click(object sender, EventArgs e)
        {
            ContextMenuStrip menu = GetAddTargetMenu();

            menu.Show(this, this.PointToClient(Control.MousePosition));
        }

        /// <summary>
        /// The remove button and the remove menu item both reach target removal through this
        /// wrapper.
        /// </summary>
        void removeTargetItem_Click(object sender, EventArgs e)
        {
            removeTargetToolStripMenuItem_Click(sender, e);
        }

        void editTarget_Click(object sender, EventArgs e)
        {
            EditTarget();
        }
        
        void addFieldPathToolStripMenuItem_Click(object sender, EventArgs e)
        {            
            AddFieldPath();
        }

        void addDataTypeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddDataType();
        }

        void addXPathToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddXPath();
        }

        /// <summary>
        /// This plain menu is used by the add-target button and has fixed texts. The context menu
        /// uses the designer's items instead, which call the same handlers.
        /// </summary>
        ContextMenuStrip GetAddTargetMenu()
        {            
            ContextMenuStrip menu = new ContextMenuStrip();                        
            
            ToolStripMenuItem typeItem = new ToolStripMenuItem("Field Type", null, new EventHandler(addDataTypeToolStripMenuItem_Click));
            menu.Items.Add(typeItem);   

            ToolStripMenuItem itemItem = new ToolStripMenuItem("Field Path", null, new EventHandler(addFieldPathToolStripMenuItem_Click));
            menu.Items.Add(itemItem);

            ToolStripMenuItem xPathItem = new ToolStripMenuItem("XPath", null, new EventHandler(addXPathToolStripMenuItem_Click));            
            menu.Items.Add(xPathItem);

            return menu;
        }

        /// <summary>
        /// Targets are added only while exactly one task is selected; with none selected there is
        /// no task to add to, and nothing happens.
        /// </summary>
        void AddDataType()
        {
            if (listViewTasks.SelectedItems.Count == 1)
            {
                NormTask task = (NormTask)listViewTasks.SelectedItems[0].Tag;

                // The wait cursor covers only constructing the dialog; it is restored before
                // ShowDialog.
                Cursor oldCursor = this.Cursor;
                this.Cursor = Cursors.WaitCursor;
                EditFieldTypeDialog editType = new EditFieldTypeDialog();                
                this.Cursor = oldCursor;

                DialogResult result = editType.ShowDialog(this);

                if (result == DialogResult.OK)
                {
                    // The chosen type name becomes the target's name, which the duplicate check
                    // below compares.
                    string dataType = editType.DataType;
                    // Check if it doesn't already contain this type target,
                    // if not create a new list view item and add it.
                    foreach (NormTarget target in task.Targets)
                    {
                        // A target counts as a duplicate only if both its kind and its name match,
                        // so the same text may exist under another kind. A duplicate choice is
                        // dropped without a message.
                        if (target is TypeTarget && target.Name == dataType)
                            // The selected type is already selected!
                            return;
                    }

                    TypeTarget newTarget = new TypeTarget(dataType);
                    task.Targets.Add(newTarget);
                    // The new item is appended to the list instead of rebuilding it, so the
                    // proxies of existing field items stay in place.
                    listViewTargets.Items.Add(CreateTargetListViewItem(newTarget));
                    listViewTargets.AutoResizeColumn(0, ColumnHeaderAutoResizeStyle.ColumnContent);
                }
            }
        }

        void AddFieldPath()
        {
            if (listViewTasks.SelectedItems.Count == 1)
            {
                NormTask task = (NormTask)listViewTasks.SelectedItems[0].Tag;

                // This proxy only carries the path chosen in the dialog. The proxy attached to the
                // list item is a separate one, built from that path in CreateTargetListViewItem.
                Data.Xml.Schema.Design.SchemaProxy schemaProxy = new Data.Xml.Schema.Design.SchemaProxy(schemaDesigner, string.Empty);

                EditFieldPathDialog editPath = new EditFieldPathDialog(schemaProxy);
                // The dialog writes the chosen path into schemaProxy.Path, which is read once OK
                // is returned.
                DialogResult result = editPath.ShowDialog(this);

                if (result == DialogResult.OK)
                {
                    // Check if it doesn't already contain this field target,
                    // if not create a new list view item and add it.
                    foreach (NormTarget target in task.Targets)
                    {
                        // Example: with field targets a/b and c, choosing a/b returns without a
                        // change, while choosing a/d adds a third target.
                        if (target is FieldTarget && target.Name == schemaProxy.Path)
                            // The selected field is already selected!
                            return;
                    }

                    // The target is made from the path string alone. The proxy used by the dialog
                    // is not kept.
                    FieldTarget newTarget = new FieldTarget(schemaProxy.Path);
                    task.Targets.Add(newTarget);
                    listViewTargets.Items.Add(CreateTargetListViewItem(newTarget));
                    listViewTargets.AutoResizeColumn(0, ColumnHeaderAutoResizeStyle.ColumnContent);
                }
            }
        }

        void AddXPath()
        {
            if (listViewTasks.SelectedItems.Count == 1)
            {
                NormTask task = (NormTask)listViewTasks.SelectedItems[0].Tag;

                EditXPathDialog editXPathDialog = new EditXPathDialog();

                DialogResult result = editXPathDialog.ShowDialog(this);

                if (result == DialogResult.OK)
                {
                    // The dialog's text becomes the target's name unchanged, and only exact string
                    // equality counts as a duplicate.
                    string xpath = editXPathDialog.XPath;
                    // Check if it doesn't already contain this XPath target,
                    // if not create a new list view item and add it.
                    foreach (NormTarget target in task.Targets)
                    {
                        if (target is XPathTarget && target.Name == xpath)
                            // The selected XPath is already selected!
                            return;
                    }

                    XPathTarget newTarget = new XPathTarget(xpath);
                    task.Targets.Add(newTarget);
                    listViewTargets.Items.Add(CreateTargetListViewItem(newTarget));
                    listViewTargets.AutoResizeColumn(0, ColumnHeaderAutoResizeStyle.ColumnContent);
                }
            }
        }

        /// <summary>
        /// Raised by the proxies made in CreateTargetListViewItem, whose Tag chain, from proxy to
        /// item to FieldTarget, the casts below follow.
        /// </summary>
        void schemaProxy_Changed(object sender, Data.Xml.Schema.Design.SchemaProxyChangedEventArgs e)
        {
            Data.Xml.Schema.Design.SchemaProxy proxy = (Data.Xml.Schema.Design.SchemaProxy)sender;
            ListViewItem item = (ListViewItem)proxy.Tag;
            FieldTarget target = (FieldTarget)item.Tag;

            // This keeps the field target's name, item text and link icon in step with the proxy.
            // The proxy's Tag leads to the item, and the item's Tag leads to the target.
            target.Name = proxy.Path;
            item.Text = proxy.Path;
            // Uses the same choice of icon as CreateTargetListViewItem: 0 when linked, 1 when not.
            item.ImageIndex = (proxy.IsLinked ? 0 : 1);

            listViewTargets.AutoResizeColumn(0, ColumnHeaderAutoResizeStyle.ColumnContent);
        }

        /// <summary>
        /// Only field and XPath targets are edited. A type target falls through both branches, and
        /// nothing happens.
        /// </summary>
        void EditTarget()
        {
            if (listViewTasks.SelectedItems.Count == 1 && listViewTargets.SelectedItems.Count == 1)
            {
                NormTask task = (NormTask)listViewTasks.SelectedItems[0].Tag;

                ListViewItem item = listViewTargets.SelectedItems[0];
                NormTarget target = (NormTarget)item.Tag;

                if (target is FieldTarget)
                {
                    FieldTarget field = (FieldTarget)target;
                    Data.Xml.Schema.Design.SchemaProxy schemaProxy = (Data.Xml.Schema.Design.SchemaProxy)field.Tag;
                    // The path from before the dialog is saved so it can be put back on a clash.
                    string fieldPath = schemaProxy.Path;
                    // The dialog works on the proxy stored in the target's Tag. Nothing in this
                    // branch writes target.Name or the item text; schemaProxy_Changed does that
                    // when the proxy reports a change.
                    EditFieldPathDialog editPath = new EditFieldPathDialog(schemaProxy);
                    DialogResult result = editPath.ShowDialog(this);

                    if (result == DialogResult.OK)
                    {
                        // The check runs after the dialog, when the proxy already holds the new
                        // path. Example: with targets a and b, editing b to a shows the warning
                        // and sets the proxy back to b.
                        foreach (NormTarget t in task.Targets)
                        {
                            // The reference check lets a target keep its own path unchanged. Only
                            // another field target of this task with the same path counts as a
                            // clash.
                            if (t is FieldTarget && t.Name == schemaProxy.Path && !object.ReferenceEquals(target, t))
                            {
                                MessageBox.Show(string.Format("Field '{0}' already exists.", schemaProxy.Path), "Field edit", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                // On a clash, the path from before the dialog is put back on the
                                // proxy.
                                schemaProxy.Path = fieldPath;
                                return; ;
                            }
                        }
                    }
                }
                else if (target is XPathTarget)
                {
                    XPathTarget xpathTarget = (XPathTarget)target;
                    EditXPathDialog editXPath = new EditXPathDialog();
                    // The dialog opens with the current text. The target changes only after OK and
                    // the duplicate check below.
                    editXPath.XPath = xpathTarget.Name;

                    DialogResult result = editXPath.ShowDialog(this);

                    if (result == DialogResult.OK)
                    {
                        foreach (NormTarget t in task.Targets)
                        {
                            // If another target of this task already holds the new XPath, the
                            // rename is refused and the target keeps its old name.
                            if (t is XPathTarget && t.Name == editXPath.XPath && !object.ReferenceEquals(target, t))
                            {
                                MessageBox.Show(string.Format("XPath '{0}' already exists.", editXPath.XPath), "XPath edit", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return; ;
                            }
                        }

                        xpathTarget.Name = editXPath.XPath;
                        // SelectedItems[0] is the item read at the start, so its text now matches
                        // the target's new name.
                        listViewTargets.SelectedItems[0].Text = xpathTarget.Name;
                    }
                }
            }
        }

        void removeTargetToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Targets are only changed while exactly one task is selected, so the target list
            // always belongs to that task.
            if (listViewTasks.SelectedItems.Count == 1 && listViewTargets.SelectedItems.Count > 0)
            {
                NormTask task = (NormTask)listViewTasks.SelectedItems[0].Tag;

                foreach (ListViewItem item in listViewTargets.SelectedItems)
                {
                    NormTarget target = (NormTarget)item.Tag;
                    // The target and its item are removed together, which keeps task.Targets and
                    // the list in step.
                    task.Targets.Remove(target);
                    listViewTargets.Items.Remove(item);
                }
            }
        }

        ListViewItem CreateTargetListViewItem(NormTarget newTarget)
        {
            // The target's name is the item text, which schemaProxy_Changed and EditTarget update
            // later.
            ListViewItem item = new ListViewItem(newTarget.Name);

            if (newTarget is TypeTarget)
            {
                item.ImageIndex = 2;
                item.Group = listViewTargets.Groups["Types"];
            }
            else if (newTarget is FieldTarget)
            {
                // Every field item gets its own proxy on the current schemaDesigner. The target's
                // Tag points at the proxy and the proxy's Tag points at the item. EditTarget and
                // schemaProxy_Changed follow these links, so each call here replaces the proxy the
                // target had before.
                Data.Xml.Schema.Design.SchemaProxy schemaProxy = new Data.Xml.Schema.Design.SchemaProxy(schemaDesigner, newTarget.Name, DrabeTix.Data.Xml.Schema.Design.RequestRemoveMode.No, string.Empty);
                ((FieldTarget)newTarget).Tag = schemaProxy;
                schemaProxy.Tag = item;
                schemaProxy.Changed += new DrabeTix.Data.Xml.Schema.Design.SchemaProxyChangedEventHandler(schemaProxy_Changed);
                // Image 0 (link.png) marks a proxy whose IsLinked is true and 1 (link_delete.png)
                // one whose IsLinked is false. Images 2 and 3 below are the type and XPath icons,
                // all from imageListTargets.
                item.ImageIndex = (schemaProxy.IsLinked ? 0 : 1);
                item.Group = listViewTargets.Groups["Fields"];
            }
            else if (newTarget is XPathTarget)
            {
                item.ImageIndex = 3;
                item.Group = listViewTargets.Groups["XPath"];
            }

            // The Tag is set for every kind of target, and handlers cast item.Tag back to
            // NormTarget or a subclass.
            item.Tag = newTarget;

            return item;
        }

        void listViewTargets_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateMenues();
        }

        /// <summary>
        /// Example: with one task and two targets selected, remove target is enabled and edit
        /// target is disabled, because nTargets is 2.
        /// </summary>
        void UpdateMenues()
        {
            int nSequences = listViewTasks.SelectedItems.Count;

            // GetExistingSequences walks norm and the module on every call, and this method runs
            // on each selection change in either list.
            addExistingSequenceToolStripMenuItem.Enabled = GetExistingSequences().Count > 0;
            newPredefinedSequenceToolStripMenuItem.Enabled = NormSamples.Sequences.Count > 0;
            removeSequenceToolStripMenuItem.Enabled = nSequences > 0;
            removeSequencePermanentlyToolStripMenuItem.Enabled = nSequences > 0;
            editSequenceToolStripMenuItem.Enabled = nSequences == 1;

            toolStripButtonRemoveSequence.Enabled = removeSequenceToolStripMenuItem.Enabled;
            toolStripButtonEditSequence.Enabled = nSequences == 1;
                       
            int nTargets = listViewTargets.SelectedItems.Count;

            addTargetToolStripMenuItem.Enabled = nSequences == 1;
            removeTargetToolStripMenuItem.Enabled = nSequences == 1 && nTargets > 0;
            // SelectedItems[0] is read only when exactly one target is selected, which the &&
            // tests before it guarantee. Type targets cannot be edited, since EditTarget handles
            // only field and XPath targets.
            editTargetToolStripMenuItem.Enabled = (nSequences == 1 && nTargets == 1 && !(listViewTargets.SelectedItems[0].Tag is TypeTarget));
            
            toolStripButtonAddTarget.Enabled = addTargetToolStripMenuItem.Enabled;
            toolStripButtonRemoveTarget.Enabled = removeTargetToolStripMenuItem.Enabled;
            toolStripButtonEditTarget.Enabled = editTargetToolStripMenuItem.Enabled;
        }

        private void listViewTargets_BeforeLabelEdit(object sender, LabelEditEventArgs e)
        {
           
        }

        private void schemaTreePicker_Leave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Writes straight to the module on each change, including the change Init causes when it
        /// sets Checked.
        /// </summary>
        private void checkBoxNormOff_CheckedChanged(object sender, EventArgs e)
        {
            module.Deactivated = checkBoxNormOff.Checked;
        }      
        #endregion

        /// <summary>
        /// Disposing components disposes the image lists and the two context menus that
        /// InitializeComponent created with this.components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {

                if (components != null) components.Dispose();

            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// The container owns the components created with it and is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Holds the tasks group in its first panel and the targets group and checkbox in its
        /// second, and it sits in the second panel of splitContainer2, whose first panel holds
        /// labelHelp.
        /// </summary>
        private SplitContainer splitContainer1;
        private ListView listViewTargets;
        private ToolStrip toolStripTargets;
        /// <summary>
        /// Holds link, link_delete, folder_closed and text_tree at 0 to 3, the indexes
        /// CreateTargetListViewItem uses. listViewTasks also uses it as its large image list.
        /// </summary>
        private ImageList imageListTargets;
        private ColumnHeader columnHeaderTargets;
        private ImageList imageListSequences;
        private ToolStripButton toolStripButtonAddTarget;
        private ToolStripButton toolStripButtonRemoveTarget;
        private ListView listViewTasks;
        private ColumnHeader columnHeaderTasks;
        private ToolStrip toolStripTask;
        private ToolStripButton toolStripButtonRemoveSequence;
        private ToolStripButton toolStripButtonEditSequence;
        private ContextMenuStrip contextMenuStripTasks;
        private ToolStripMenuItem addExistingSequenceToolStripMenuItem;
        private ToolStripMenuItem removeSequenceToolStripMenuItem;
        private ToolStripMenuItem editSequenceToolStripMenuItem;
        private ContextMenuStrip contextMenuStripTargets;
        private ToolStripMenuItem addTargetToolStripMenuItem;
        private ToolStripMenuItem removeTargetToolStripMenuItem;
        private ToolStripMenuItem addFieldPathToolStripMenuItem;
        private ToolStripMenuItem addFieldTypeToolStripMenuItem;
        private ToolStripMenuItem editTargetToolStripMenuItem;
        private ToolStripButton toolStripButtonEditTarget;
        private GroupBox groupBoxTargets;
        private GroupBox groupBoxTasks;
        private CheckBox checkBoxNormOff;
        private Label labelHelp;
        private SplitContainer splitContainer2;
        private ToolStripButton toolStripButtonAddSequence;
        private ToolStripMenuItem newPredefinedSequenceToolStripMenuItem;
        private ToolStripMenuItem newSequenceToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem removeSequencePermanentlyToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem2;
        private ToolStripMenuItem xPathToolStripMenuItem;

        /// <summary>
        /// A list view group of the resources. Mono deserializes a group without its item collection,
        /// which a list view cannot take, so there the group is made again from its header and name.
        /// </summary>
        private static ListViewGroup Group(System.ComponentModel.ComponentResourceManager resources, string name)
        {
            ListViewGroup group = (ListViewGroup)resources.GetObject(name);
            // The group from the resources is returned unchanged when it is missing or already has
            // an item collection. Only when its items are null is a copy built.
            if (group == null || group.Items != null)
                return group;
            // The copy carries the header, header alignment, name and tag, and no other group
            // settings.
            return new ListViewGroup(group.Header, group.HeaderAlignment) { Name = group.Name, Tag = group.Tag };
        }

        /// <summary>
        /// Builds the child controls, wires their event handlers and applies texts, sizes and
        /// images from the resources. Layout is suspended while controls are added and resumed at
        /// the end, outer controls last.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NormControl));
            this.splitContainer1 = new SplitContainer();
            this.groupBoxTasks = new GroupBox();
            this.listViewTasks = new ListView();
            this.columnHeaderTasks = new ColumnHeader();
            this.contextMenuStripTasks = new ContextMenuStrip(this.components);
            this.newSequenceToolStripMenuItem = new ToolStripMenuItem();
            this.newPredefinedSequenceToolStripMenuItem = new ToolStripMenuItem();
            this.addExistingSequenceToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem1 = new ToolStripSeparator();
            this.editSequenceToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem2 = new ToolStripSeparator();
            this.removeSequenceToolStripMenuItem = new ToolStripMenuItem();
            this.removeSequencePermanentlyToolStripMenuItem = new ToolStripMenuItem();
            this.imageListTargets = new ImageList(this.components);
            this.imageListSequences = new ImageList(this.components);
            this.toolStripTask = new ToolStrip();
            this.toolStripButtonAddSequence = new ToolStripButton();
            this.toolStripButtonEditSequence = new ToolStripButton();
            this.toolStripButtonRemoveSequence = new ToolStripButton();
            this.groupBoxTargets = new GroupBox();
            this.listViewTargets = new ListView();
            this.columnHeaderTargets = new ColumnHeader();
            this.contextMenuStripTargets = new ContextMenuStrip(this.components);
            this.addTargetToolStripMenuItem = new ToolStripMenuItem();
            this.addFieldTypeToolStripMenuItem = new ToolStripMenuItem();
            this.addFieldPathToolStripMenuItem = new ToolStripMenuItem();
            this.xPathToolStripMenuItem = new ToolStripMenuItem();
            this.editTargetToolStripMenuItem = new ToolStripMenuItem();
            this.removeTargetToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripTargets = new ToolStrip();
            this.toolStripButtonAddTarget = new ToolStripButton();
            this.toolStripButtonEditTarget = new ToolStripButton();
            this.toolStripButtonRemoveTarget = new ToolStripButton();
            this.checkBoxNormOff = new CheckBox();
            this.labelHelp = new Label();
            this.splitContainer2 = new SplitContainer();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.groupBoxTasks.SuspendLayout();
            this.contextMenuStripTasks.SuspendLayout();
            this.toolStripTask.SuspendLayout();
            this.groupBoxTargets.SuspendLayout();
            this.contextMenuStripTargets.SuspendLayout();
            this.toolStripTargets.SuspendLayout();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.groupBoxTasks);
            this.splitContainer1.Panel2.Controls.Add(this.groupBoxTargets);
            this.splitContainer1.Panel2.Controls.Add(this.checkBoxNormOff);
            // 
            // groupBoxTasks
            // 
            this.groupBoxTasks.Controls.Add(this.listViewTasks);
            this.groupBoxTasks.Controls.Add(this.toolStripTask);
            resources.ApplyResources(this.groupBoxTasks, "groupBoxTasks");
            this.groupBoxTasks.Name = "groupBoxTasks";
            this.groupBoxTasks.TabStop = false;
            // 
            // listViewTasks
            // 
            this.listViewTasks.Columns.AddRange(new ColumnHeader[] {
            this.columnHeaderTasks});
            this.listViewTasks.ContextMenuStrip = this.contextMenuStripTasks;
            resources.ApplyResources(this.listViewTasks, "listViewTasks");
            this.listViewTasks.HeaderStyle = ColumnHeaderStyle.None;
            this.listViewTasks.HideSelection = false;
            this.listViewTasks.LargeImageList = this.imageListTargets;
            this.listViewTasks.MultiSelect = false;
            this.listViewTasks.Name = "listViewTasks";
            this.listViewTasks.ShowItemToolTips = true;
            this.listViewTasks.SmallImageList = this.imageListSequences;
            this.listViewTasks.UseCompatibleStateImageBehavior = false;
            this.listViewTasks.View = View.Details;
            this.listViewTasks.SelectedIndexChanged += new EventHandler(this.listViewTasks_SelectedIndexChanged);
            this.listViewTasks.DoubleClick += new EventHandler(this.editTask_Click);
            // 
            // contextMenuStripTasks
            // 
            this.contextMenuStripTasks.Items.AddRange(new ToolStripItem[] {
            this.newSequenceToolStripMenuItem,
            this.newPredefinedSequenceToolStripMenuItem,
            this.addExistingSequenceToolStripMenuItem,
            this.toolStripMenuItem1,
            this.editSequenceToolStripMenuItem,
            this.toolStripMenuItem2,
            this.removeSequenceToolStripMenuItem,
            this.removeSequencePermanentlyToolStripMenuItem});
            this.contextMenuStripTasks.Name = "contextMenuStripTasks";
            resources.ApplyResources(this.contextMenuStripTasks, "contextMenuStripTasks");
            this.contextMenuStripTasks.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripTasks_Opening);
            // 
            // newSequenceToolStripMenuItem
            // 
            this.newSequenceToolStripMenuItem.Name = "newSequenceToolStripMenuItem";
            resources.ApplyResources(this.newSequenceToolStripMenuItem, "newSequenceToolStripMenuItem");
            this.newSequenceToolStripMenuItem.Click += new EventHandler(this.newSequenceToolStripMenuItem_Click);
            // 
            // newPredefinedSequenceToolStripMenuItem
            // 
            this.newPredefinedSequenceToolStripMenuItem.Name = "newPredefinedSequenceToolStripMenuItem";
            resources.ApplyResources(this.newPredefinedSequenceToolStripMenuItem, "newPredefinedSequenceToolStripMenuItem");
            // 
            // addExistingSequenceToolStripMenuItem
            // 
            this.addExistingSequenceToolStripMenuItem.Name = "addExistingSequenceToolStripMenuItem";
            resources.ApplyResources(this.addExistingSequenceToolStripMenuItem, "addExistingSequenceToolStripMenuItem");
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
            // 
            // editSequenceToolStripMenuItem
            // 
            this.editSequenceToolStripMenuItem.Name = "editSequenceToolStripMenuItem";
            resources.ApplyResources(this.editSequenceToolStripMenuItem, "editSequenceToolStripMenuItem");
            this.editSequenceToolStripMenuItem.Click += new EventHandler(this.editTask_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            resources.ApplyResources(this.toolStripMenuItem2, "toolStripMenuItem2");
            // 
            // removeSequenceToolStripMenuItem
            // 
            this.removeSequenceToolStripMenuItem.Name = "removeSequenceToolStripMenuItem";
            resources.ApplyResources(this.removeSequenceToolStripMenuItem, "removeSequenceToolStripMenuItem");
            this.removeSequenceToolStripMenuItem.Click += new EventHandler(this.removeSequenceToolStripMenuItem_Click);
            // 
            // removeSequencePermanentlyToolStripMenuItem
            // 
            this.removeSequencePermanentlyToolStripMenuItem.Name = "removeSequencePermanentlyToolStripMenuItem";
            resources.ApplyResources(this.removeSequencePermanentlyToolStripMenuItem, "removeSequencePermanentlyToolStripMenuItem");
            this.removeSequencePermanentlyToolStripMenuItem.Click += new EventHandler(this.removeSequencePermanentlyToolStripMenuItem_Click);
            // 
            // imageListTargets
            // 
            this.imageListTargets.ImageStream = ((ImageListStreamer)(resources.GetObject("imageListTargets.ImageStream")));
            this.imageListTargets.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListTargets.Images.SetKeyName(0, "link.png");
            this.imageListTargets.Images.SetKeyName(1, "link_delete.png");
            this.imageListTargets.Images.SetKeyName(2, "folder_closed.png");
            this.imageListTargets.Images.SetKeyName(3, "text_tree.png");
            // 
            // imageListSequences
            // 
            this.imageListSequences.ImageStream = ((ImageListStreamer)(resources.GetObject("imageListSequences.ImageStream")));
            this.imageListSequences.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListSequences.Images.SetKeyName(0, "gear.png");
            // 
            // toolStripTask
            // 
            this.toolStripTask.Items.AddRange(new ToolStripItem[] {
            this.toolStripButtonAddSequence,
            this.toolStripButtonEditSequence,
            this.toolStripButtonRemoveSequence});
            resources.ApplyResources(this.toolStripTask, "toolStripTask");
            this.toolStripTask.Name = "toolStripTask";
            this.toolStripTask.RenderMode = ToolStripRenderMode.System;
            // 
            // toolStripButtonAddSequence
            // 
            this.toolStripButtonAddSequence.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonAddSequence, "toolStripButtonAddSequence");
            this.toolStripButtonAddSequence.Name = "toolStripButtonAddSequence";
            this.toolStripButtonAddSequence.Click += new EventHandler(this.toolStripButtonAddSequence_Click);
            // 
            // toolStripButtonEditSequence
            // 
            this.toolStripButtonEditSequence.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonEditSequence, "toolStripButtonEditSequence");
            this.toolStripButtonEditSequence.Name = "toolStripButtonEditSequence";
            this.toolStripButtonEditSequence.Click += new EventHandler(this.editTask_Click);
            // 
            // toolStripButtonRemoveSequence
            // 
            this.toolStripButtonRemoveSequence.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonRemoveSequence, "toolStripButtonRemoveSequence");
            this.toolStripButtonRemoveSequence.Name = "toolStripButtonRemoveSequence";
            this.toolStripButtonRemoveSequence.Click += new EventHandler(this.toolStripButtonRemoveSequence_Click);
            // 
            // groupBoxTargets
            // 
            this.groupBoxTargets.Controls.Add(this.listViewTargets);
            this.groupBoxTargets.Controls.Add(this.toolStripTargets);
            resources.ApplyResources(this.groupBoxTargets, "groupBoxTargets");
            this.groupBoxTargets.Name = "groupBoxTargets";
            this.groupBoxTargets.TabStop = false;
            // 
            // listViewTargets
            // 
            this.listViewTargets.Columns.AddRange(new ColumnHeader[] {
            this.columnHeaderTargets});
            this.listViewTargets.ContextMenuStrip = this.contextMenuStripTargets;
            resources.ApplyResources(this.listViewTargets, "listViewTargets");
            this.listViewTargets.Groups.AddRange(new ListViewGroup[] {
            Group(resources, "listViewTargets.Groups"),
            Group(resources, "listViewTargets.Groups1")});
            this.listViewTargets.HeaderStyle = ColumnHeaderStyle.None;
            this.listViewTargets.HideSelection = false;
            this.listViewTargets.LargeImageList = this.imageListTargets;
            this.listViewTargets.Name = "listViewTargets";
            this.listViewTargets.SmallImageList = this.imageListTargets;
            this.listViewTargets.UseCompatibleStateImageBehavior = false;
            this.listViewTargets.View = View.Details;
            this.listViewTargets.SelectedIndexChanged += new EventHandler(this.listViewTargets_SelectedIndexChanged);
            this.listViewTargets.DoubleClick += new EventHandler(this.editTarget_Click);
            this.listViewTargets.BeforeLabelEdit += new LabelEditEventHandler(this.listViewTargets_BeforeLabelEdit);
            // 
            // columnHeaderTargets
            // 
            resources.ApplyResources(this.columnHeaderTargets, "columnHeaderTargets");
            // 
            // contextMenuStripTargets
            // 
            this.contextMenuStripTargets.Items.AddRange(new ToolStripItem[] {
            this.addTargetToolStripMenuItem,
            this.editTargetToolStripMenuItem,
            this.removeTargetToolStripMenuItem});
            this.contextMenuStripTargets.Name = "contextMenuStripTargets";
            resources.ApplyResources(this.contextMenuStripTargets, "contextMenuStripTargets");
            // 
            // addTargetToolStripMenuItem
            // 
            this.addTargetToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.addFieldTypeToolStripMenuItem,
            this.addFieldPathToolStripMenuItem,
            this.xPathToolStripMenuItem});
            this.addTargetToolStripMenuItem.Name = "addTargetToolStripMenuItem";
            resources.ApplyResources(this.addTargetToolStripMenuItem, "addTargetToolStripMenuItem");
            // 
            // addFieldTypeToolStripMenuItem
            // 
            this.addFieldTypeToolStripMenuItem.Name = "addFieldTypeToolStripMenuItem";
            resources.ApplyResources(this.addFieldTypeToolStripMenuItem, "addFieldTypeToolStripMenuItem");
            this.addFieldTypeToolStripMenuItem.Click += new EventHandler(this.addDataTypeToolStripMenuItem_Click);
            // 
            // addFieldPathToolStripMenuItem
            // 
            this.addFieldPathToolStripMenuItem.Name = "addFieldPathToolStripMenuItem";
            resources.ApplyResources(this.addFieldPathToolStripMenuItem, "addFieldPathToolStripMenuItem");
            this.addFieldPathToolStripMenuItem.Click += new EventHandler(this.addFieldPathToolStripMenuItem_Click);
            // 
            // xPathToolStripMenuItem
            // 
            this.xPathToolStripMenuItem.Name = "xPathToolStripMenuItem";
            resources.ApplyResources(this.xPathToolStripMenuItem, "xPathToolStripMenuItem");
            this.xPathToolStripMenuItem.Click += new EventHandler(this.addXPathToolStripMenuItem_Click);
            // 
            // editTargetToolStripMenuItem
            // 
            this.editTargetToolStripMenuItem.Name = "editTargetToolStripMenuItem";
            resources.ApplyResources(this.editTargetToolStripMenuItem, "editTargetToolStripMenuItem");
            this.editTargetToolStripMenuItem.Click += new EventHandler(this.editTarget_Click);
            // 
            // removeTargetToolStripMenuItem
            // 
            this.removeTargetToolStripMenuItem.Name = "removeTargetToolStripMenuItem";
            resources.ApplyResources(this.removeTargetToolStripMenuItem, "removeTargetToolStripMenuItem");
            this.removeTargetToolStripMenuItem.Click += new EventHandler(this.removeTargetItem_Click);
            // 
            // toolStripTargets
            // 
            this.toolStripTargets.Items.AddRange(new ToolStripItem[] {
            this.toolStripButtonAddTarget,
            this.toolStripButtonEditTarget,
            this.toolStripButtonRemoveTarget});
            resources.ApplyResources(this.toolStripTargets, "toolStripTargets");
            this.toolStripTargets.Name = "toolStripTargets";
            this.toolStripTargets.RenderMode = ToolStripRenderMode.System;
            // 
            // toolStripButtonAddTarget
            // 
            this.toolStripButtonAddTarget.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonAddTarget, "toolStripButtonAddTarget");
            this.toolStripButtonAddTarget.Name = "toolStripButtonAddTarget";
            this.toolStripButtonAddTarget.Click += new EventHandler(this.toolStripButtonAddTarget_Click);
            // 
            // toolStripButtonEditTarget
            // 
            this.toolStripButtonEditTarget.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonEditTarget, "toolStripButtonEditTarget");
            this.toolStripButtonEditTarget.Name = "toolStripButtonEditTarget";
            this.toolStripButtonEditTarget.Click += new EventHandler(this.editTarget_Click);
            // 
            // toolStripButtonRemoveTarget
            // 
            this.toolStripButtonRemoveTarget.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonRemoveTarget, "toolStripButtonRemoveTarget");
            this.toolStripButtonRemoveTarget.Name = "toolStripButtonRemoveTarget";
            this.toolStripButtonRemoveTarget.Click += new EventHandler(this.removeTargetItem_Click);
            // 
            // checkBoxNormOff
            // 
            resources.ApplyResources(this.checkBoxNormOff, "checkBoxNormOff");
            this.checkBoxNormOff.Name = "checkBoxNormOff";
            this.checkBoxNormOff.UseVisualStyleBackColor = true;
            this.checkBoxNormOff.CheckedChanged += new EventHandler(this.checkBoxNormOff_CheckedChanged);
            // 
            // labelHelp
            // 
            resources.ApplyResources(this.labelHelp, "labelHelp");
            this.labelHelp.Name = "labelHelp";
            // 
            // splitContainer2
            // 
            resources.ApplyResources(this.splitContainer2, "splitContainer2");
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Panel1.Controls.Add(this.labelHelp);
            this.splitContainer2.Panel2.Controls.Add(this.splitContainer1);
            // 
            // NormControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer2);
            this.Name = "NormControl";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            this.splitContainer1.ResumeLayout(false);
            this.groupBoxTasks.ResumeLayout(false);
            this.groupBoxTasks.PerformLayout();
            this.contextMenuStripTasks.ResumeLayout(false);
            this.toolStripTask.ResumeLayout(false);
            this.toolStripTask.PerformLayout();
            this.groupBoxTargets.ResumeLayout(false);
            this.groupBoxTargets.PerformLayout();
            this.contextMenuStripTargets.ResumeLayout(false);
            this.toolStripTargets.ResumeLayout(false);
            this.toolStripTargets.PerformLayout();
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
