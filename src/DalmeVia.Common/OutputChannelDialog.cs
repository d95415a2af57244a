/*
 * Edits the output fields of one output channel in a Windows Forms dialog. The dialog has a field
 * tree, Data, Presentation and Automation tabs, a method (practice) picker with ART options, and a
 * rule test box. The field being edited lives in currentField. ShowProperties copies it into the
 * controls, and StorePropertiesToField copies the controls back; the CurrentField setter,
 * OkActions and AddField call it before another field is shown. Picking a control type or a method
 * goes through cmbControl_SelectedIndexChanged and cmbPractices_SelectedIndexChanged, which write
 * onto currentField and the selected practice and swap the settings panels. The method lists are
 * rebuilt from PracticeManager and the user extraction project, while the owning
 * InvoicePropertiesDialog supplies shared tab pages, cultures and the settings tree.
 */
using DrabeTix.Act.Engine;
using DrabeTix.Data.Xml;
using DrabeTix.Data.Xml.Norm.Design;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using DrabeTix.Runtime.Design;
using System.Windows.Forms.Design;
using DrabeTix.Data.Xml.Norm;
using DrabeTix.Runtime.Sitemap;
using DrabeTix.Modules.Transformers;
using System.Linq;
using System.Text.RegularExpressions;
using ProjectBaseBCC;
using DrabeTix.Runtime.Design.Ipx;
using Field = DrabeTix.Runtime.Design.Ipx.Field;
using SplitContainer = System.Windows.Forms.SplitContainer;

namespace DalmeVia.Common
{
    /// <summary>
    /// Most handlers and helpers work on currentField rather than on a parameter, so a field must
    /// be shown before the property controls are used. The list boxes must also hold the object
    /// types the handlers cast to: Practice in cmbPractices and ControlListItem in cmbControl.
    /// </summary>
    public class OutputChannelDialog : System.Windows.Forms.Form
    {
        /// <summary>
        /// Taken from ProjectManager's current project in both constructors. InitDialog uses its
        /// project file folder to find the extraction configuration, and the norm and layout
        /// commands use its Normalization and Descriptor.
        /// </summary>
        private Project project;
        /// <summary>
        /// Null until a field is shown, and null again after RemoveField. While it is null, the
        /// CurrentField setter writes nothing back and OkActions does nothing.
        /// </summary>
        private OutputField currentField = null;

        public delegate void FieldValidatingHandler(object sender, FieldValidatingEventArgs e);

        /// <summary>
        /// Raised on every validation of txtFieldName. RemoveField is true only when the user chose
        /// Cancel on a name clash or on a name with spaces. The validating handler throws when
        /// there is no subscriber, so the owner must attach one before the name box can lose focus.
        /// </summary>
        public event OutputChannelDialog.FieldValidatingHandler FieldValidating;

        /// <summary>
        /// Uses the current project's first output channel and throws when there is none. The font
        /// follows the system icon title font and is updated when window preferences change.
        /// </summary>
        public OutputChannelDialog()
        {
            // Set before InitializeComponent, so the child controls, which take the form font
            // unless they set their own, are built with it from the start.
            this.Font = SystemFonts.IconTitleFont;
            Microsoft.Win32.SystemEvents.UserPreferenceChanged += new Microsoft.Win32.UserPreferenceChangedEventHandler(SystemEvents_UserPreferenceChanged);
            InitializeComponent();
            // Read after InitializeComponent. InitDialog needs both project and OutputChannel.
            project = ProjectManager.Instance.CurrentProject.Project;
            // Checked before the first channel is taken, so an empty list ends construction with
            // this exception rather than an index error.
            if (project.OutputChannels.Count == 0)
            {
                throw new Exception("No output channels available!");
            }
            // OutputChannel has only a getter, so it can be assigned only in a constructor.
            // Everything in InitDialog reads it.
            this.OutputChannel = project.OutputChannels[0];

            InitDialog();
            // Text is set inside InitDialog, so this copies the resource title and not the one
            // built in InitializeComponent.
            this.AccessibleDescription = Text;
        }

        void SystemEvents_UserPreferenceChanged(object sender, Microsoft.Win32.UserPreferenceChangedEventArgs e)
        {
            // Only window-related preference changes reload the font. Other categories, such as
            // color or locale, leave it as it is.
            if (e.Category == Microsoft.Win32.UserPreferenceCategory.Window)
            {
                this.Font = SystemFonts.IconTitleFont;
            }
        }

        /// <summary>
        /// Uses the given channel. This constructor does not track the system font.
        /// </summary>
        public OutputChannelDialog(OutputChannel outputChannel)
        {
            // The wait cursor covers InitializeComponent and InitDialog, which may load the
            // extraction configuration and build the strategy UI.
            Cursor.Current = Cursors.WaitCursor;
            InitializeComponent();
            // The given channel is used without a check, and project is read only afterwards.
            // InitDialog needs both.
            this.OutputChannel = outputChannel;
            project = ProjectManager.Instance.CurrentProject.Project;
            InitDialog();
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Widens the drop-down to the widest entry. The scroll bar width is added when there are
        /// more entries than MaxDropDownItems, and the width never shrinks. Example: a widest entry
        /// of 150 px with a 17 px scroll bar gives 167. Every entry must be a string.
        /// </summary>
        private void cmbDefaultValue_DropDown(object sender, EventArgs e)
        {
            ComboBox senderComboBox = (ComboBox)sender;
            int width = senderComboBox.DropDownWidth;
            Graphics g = senderComboBox.CreateGraphics();
            Font font = senderComboBox.Font;
            // Decided once for the whole list. The bar width is added only when the entries
            // outnumber the visible rows, for example 12 entries with MaxDropDownItems at 8.
            int vertScrollBarWidth =
                (senderComboBox.Items.Count > senderComboBox.MaxDropDownItems) ?
                SystemInformation.VerticalScrollBarWidth : 0;

            int newWidth;
            foreach (string s in ((ComboBox)sender).Items)
            {
                // MeasureString returns a float, which the cast truncates: 150.7 px measured plus
                // a 17 px bar gives 167.
                newWidth = (int)g.MeasureString(s, font).Width
                    + vertScrollBarWidth;
                if (width < newWidth)
                {
                    width = newWidth;
                }
            }
            // Assigned even when no entry was wider, which leaves the width unchanged.
            senderComboBox.DropDownWidth = width;
        }

        /// <summary>
        /// Sets the dialog up for the channel's strategy. It picks the norm field source, adapts
        /// the Automation layout for BOB, sizes the field area around the strategy UI, and enables
        /// the add and remove commands. Both constructors call it once, after OutputChannel is set.
        /// </summary>
        private void InitDialog()
        {
            Text = Properties.Resources.Fields;
            // This file is loaded only for non-BOB strategies, and XmlDocument.Load throws when it
            // is missing.
            string Configfile = Path.Combine(Path.Combine(Path.Combine(Path.Combine(Path.GetDirectoryName(project.RdaProjectFile), "Recognition"), "Invoice"), "extraction"), "configuration.xml");
            // BOB strategies leave this document empty. All others fill it from Configfile below.
            config = new XmlDocument();

            if (OutputChannel.Strategy is BobDocument)
            {
                // For BOB the NormFieldManager is built without a configuration.
                // wordTranslationTable and RuleName_Validating use whichever manager is created
                // here.
                NormFields = new NormFieldManager();

                // BOB documents hide the ART and custom-field controls and move the settings panel
                // up into their space, keeping its bottom edge. With the values from
                // InitializeComponent, cbEnableArt ends at 53 + 17 = 70. The panel therefore moves
                // from 139 to 70 and grows from 195 to 264.
                int hideItems = cbEnableArt.Location.Y + cbEnableArt.Size.Height;
                int newHeight = panelMethodSettings.Height + (panelMethodSettings.Location.Y - hideItems);

                cmb_CustomField.Visible = false;
                cbEnableArt.Visible = false;
                cbEnableFixArt.Visible = false;
                lbl_CustomField.Visible = false;
                panelMethodSettings.Location = new Point(panelMethodSettings.Location.X, hideItems);
                panelMethodSettings.Size=new Size(panelMethodSettings.Size.Width, newHeight);
                cmbPractices.Location = new Point(cmbPractices.Location.X + 25, cmbPractices.Location.Y);
            }
            else
            {
                config.Load(Configfile);
                // Other strategies build the manager from the configuration just loaded.
                NormFields = new NormFieldManager(config, true);
            }

            // The as cast leaves Idts null for any strategy that is not an
            // InvoiceDocumentTypeStrategy.
            fieldSequence.Idts = OutputChannel.Strategy as InvoiceDocumentTypeStrategy;
            // Field and group commands need an editable data source, and group commands also need
            // CanSupportGroup.
            if (this.OutputChannel.DataSource is IEditableDataSource)
            {
                lnkAddField.Enabled = true;
                lnkRemoveField.Enabled = true;
                feldOderGruppeHinzufügenToolStripMenuItem.Enabled = true;
                löschenToolStripMenuItem.Enabled = true;
                if (this.OutputChannel.DataSource.CanSupportGroup() == true)
                {
                    lnkAddFieldGroup.Enabled = true;
                    gruppeHinzufügenToolStripMenuItem.Enabled = true;
                }
            }
            // Removes any earlier strategy UI, so only the control from GetUi is shown.
            groupBoxGeneralDataProperties.Controls.Clear();
            Control ui = OutputChannel.Strategy.GetUi();
            // With a strategy UI, the field area starts below the General box (86 + 349). Without
            // one it takes that space (12 + 423). Both end at 435.
            if (ui != null)
            {
                groupBoxGeneralDataProperties.Visible = true;
                panel2.Top = 86;
                panel2.Height = 349;
                groupBoxGeneralDataProperties.Controls.Add(ui);
                // Docked after it is added, so it fills the group box.
                ui.Dock = DockStyle.Fill;
            }
            else
            {
                groupBoxGeneralDataProperties.Visible = false;
                panel2.Top = 12;
                panel2.Height = 423;
            }

            // No field is selected yet, so the property tabs start disabled.
            if (currentField == null)
            {
                tabControl1.Enabled = false;
            }

            if (OutputChannel.Strategy is InvoiceDocumentTypeStrategy)
            {
                // The presentation layout link is offered only for strategies other than
                // InvoiceDocumentTypeStrategy.
                linkChangePresentationLayout.Visible = false;
            }
            else
            {
                linkChangePresentationLayout.Visible = true;
            }

            // InitDialog runs once per constructor, so this handler is attached once.
            this.cmb_CustomField.DropDown += cmb_CustomField_DropDown;
        }

        /// <summary>
        /// Refilled from the current field's practice on each drop-down, so new user methods appear
        /// without reopening the dialog.
        /// </summary>
        private void cmb_CustomField_DropDown(object sender, EventArgs e)
        {
            // Uses the practice stored on the field, not the entry selected in cmbPractices.
            FillCustomFieldComboBox(currentField.AutomationProperties.Practice);
        }

        public OutputField CurrentField
        {
            get
            {
                return currentField;
            }
            // Switching fields first writes the controls back into the previously shown field,
            // then loads the new one. Code that assigns currentField directly, as RemoveField and
            // the rule tree do, skips that write-back.
            set
            {
                if (currentField != null)
                {
                    StorePropertiesToField(currentField);
                }
                currentField = value;
                ShowProperties(value);
            }
        }

        /// <summary>
        /// Copies one field into every property control. cmbControl_SelectedIndexChanged and
        /// FillPractices, both called here, read currentField instead of field. Callers therefore
        /// set currentField to field first, as the setter and the rule tree do. cmbControl must
        /// already hold ControlListItem entries from FillControlList, because the loop below casts
        /// each entry.
        /// </summary>
        public void ShowProperties(OutputField field)
        {
            // A null field leaves the controls showing whatever they held before.
            if (field == null)
            {
                return;
            }
            // check if a translationtable is used
            WordTranslationCollection wtc = wordTranslationTable(field);
            // ComboBox fields take their default from their own entry list, even when there is no
            // translation table.
            bool DefaultAsComboBox = field.PresentationProperties.ControlType == ControlType.ComboBox;

            if (wtc != null || DefaultAsComboBox)
            {
                txtDefaultValue.Visible = false;
                // StorePropertiesToField reads this Tag, not Visible, to decide which control
                // holds the default value. Visible also depends on the parents being shown; the
                // Tag does not.
                txtDefaultValue.Tag = "notvisible";
                cmbDefaultValue.Visible = true;
                // Cleared on every call, so no entries from the previous field remain.
                cmbDefaultValue.Items.Clear();
                // The leading empty entry lets the user choose no default at all.
                cmbDefaultValue.Items.Add(string.Empty);
                if (DefaultAsComboBox)
                {
                    foreach (ComboBoxItem cbi in field.PresentationProperties.ComboBoxSettings.List)
                    {
                        // Only the entry values are listed, so the default must equal one of them
                        // to be selected.
                        cmbDefaultValue.Items.Add(cbi.Value);
                    }
                    cmbDefaultValue.SelectedItem = field.CommonProperties.DefaultValue;
                }
                else
                {
                    // Starts from the field's own default. The currency branch replaces it.
                    string Value = field.CommonProperties.DefaultValue;
                    // The currency field lists only the currencies marked Used in the invoice
                    // properties. Its value comes from the strategy's DefaultCurrency rather than
                    // from the field, and StorePropertiesToField writes it back there. This path
                    // requires an InvoiceDocumentTypeStrategy.
                    if (field.Name == "InvoiceCurrency")
                    {
                        // Entries come from the owning dialog's currency table, listed by their
                        // ISO text.
                        for (int i = 0; i < InvoicePropertiesDialog.currencies.WordTranslationCollection.Count; i++)
                            if (InvoicePropertiesDialog.currencies.WordTranslationCollection[i].Used) cmbDefaultValue.Items.Add(InvoicePropertiesDialog.currencies.WordTranslationCollection[i].ISO);
                        Value = ((InvoiceDocumentTypeStrategy)OutputChannel.Strategy).DefaultCurrency;
                    }
                    else for (int i = 0; i < wtc.Count; i++) if (wtc[i].Used) cmbDefaultValue.Items.Add(wtc[i].ISO);

                    // A value that is not among the entries leaves the box without a selection.
                    // StorePropertiesToField then stores null as the default value.
                    if (Value != null && cmbDefaultValue.Items.Contains(Value)) cmbDefaultValue.SelectedItem = Value;
                }
            }
            else
            {
                txtDefaultValue.Visible = true;
                txtDefaultValue.Tag = "visible";
                cmbDefaultValue.Visible = false;
                // The text box shows the stored default directly.
                txtDefaultValue.Text = field.CommonProperties.DefaultValue;
            }
            txtFieldName.Text = field.Name;
            // The index doubles as the DataType value, so the cmbDataType items (String, Decimal,
            // Date, Table) must keep the order of the enum. StorePropertiesToField casts the index
            // back.
            cmbDataType.SelectedIndex = (int)field.DataSourceField.DataType;
            // The data source decides editability first. Non-custom fields are locked again
            // further down in any case.
            txtFieldName.Enabled = this.OutputChannel.DataSource.CanEditName();
            cmbDataType.Enabled = this.OutputChannel.DataSource.CanEditDataType();
            // Checkbox fields cannot be required, so the flag is cleared and locked.
            if (field.PresentationProperties.ControlType == ControlType.CheckBox)
            {
                cbNotNull.Checked = false;
                cbNotNull.Enabled = false;
            }
            else
            {
                cbNotNull.Checked = field.CommonProperties.NotNull;
                cbNotNull.Enabled = true;
            }
            // Assigning Checked can raise cbVisible_CheckedChanged, which acts only while an items
            // practice is selected. The lines below set the option state for every field.
            cbVisible.Checked = field.PresentationProperties.Visible;
            txtDisplayName.Text = field.PresentationProperties.Label;
            cbReadOnly.Checked = field.PresentationProperties.ReadOnly;
            cbDisplayInSeparateLine.Checked = field.PresentationProperties.DisplayInSeparateLine;
            cbHideTableNonPO.Checked = field.PresentationProperties.HideTableIfNoPO;

            if (cbVisible.Checked == true)
            {
                cbHideTableNonPO.Enabled = true;
            }
            else
            {
                cbHideTableNonPO.Enabled = false;
            }

            // Setting SelectedItem raises cmbControl_SelectedIndexChanged, which writes the
            // control type and layout onto currentField.
            foreach (ControlListItem item in cmbControl.Items)
            {
                if (item.Type == field.PresentationProperties.ControlType)
                {
                    cmbControl.SelectedItem = item;
                    break;
                }
            }
            // Enabled here, then disabled again by the table, group member and non-custom checks
            // below.
            cmbControl.Enabled = true;

            if (OutputChannel.Strategy is BobDocument)
            {
                // BOB fields cannot change their method here. FillPractices also locks the list
                // for BOB.
                cmbPractices.Enabled = false;
            }
            else
            {
                cmbPractices.Enabled = true;
            }

            // Table fields keep their control type fixed. FillControlList offers no Table entry,
            // so an entry labelled "Table" with type ArrayTable is added and selected.
            // StorePropertiesToField still stores Table for fields whose type is Table.
            if (field.PresentationProperties.ControlType == ControlType.Table || field.PresentationProperties.ControlType == ControlType.InvoiceItemTable)
            {
                cmbControl.Enabled = false;
                ControlListItem t = cmbControl.SelectedItem as ControlListItem;
                if (t == null || t.Type != ControlType.Table)
                {
                    ControlListItem array = new ControlListItem("Table", ControlType.InvoiceItemTable);
                    cmbControl.Items.Add(array);
                    cmbControl.SelectedItem = array;
                }
            }
            else
            {
                //  der Item in list of control " Table " wird entfernt
                ControlListItem array = GetControlListitem(ControlType.InvoiceItemTable);
                // ItemQualifier and ItemSignFlag are offered only to fields inside a group.
                // Top-level fields lose them here, and group members get them back below if they
                // are missing.
                ControlListItem itemQualifier = GetControlListitem(ControlType.ItemQualifier);
                ControlListItem itemSignFlag = GetControlListitem(ControlType.ItemSignFlag);
                // Removed so that a field that is not a table cannot pick it.
                if (array != null) cmbControl.Items.Remove(array);
                if (field.Parent == null && itemQualifier != null) cmbControl.Items.Remove(itemQualifier);
                if (field.Parent == null && itemSignFlag != null) cmbControl.Items.Remove(itemSignFlag);
                if (field.Parent != null)
                {
                    // control Type is only configured at field level.
                    cmbControl.Enabled = false;
                    cmbPractices.Enabled = false;


                    // Only missing entries are added, at the end of the list, so repeated calls do
                    // not duplicate them.
                    if (itemQualifier == null)
                    {
                        itemQualifier = new ControlListItem("ItemQualifier", ControlType.ItemQualifier);
                        cmbControl.Items.Add(itemQualifier);
                        if (field.PresentationProperties.ControlType == ControlType.ItemQualifier)
                            cmbControl.SelectedItem = itemQualifier;
                    }
                    if (itemSignFlag == null)
                    {
                        itemSignFlag = new ControlListItem("ItemSignFlag", ControlType.ItemSignFlag);
                        cmbControl.Items.Add(itemSignFlag);
                        if (field.PresentationProperties.ControlType == ControlType.ItemSignFlag)
                            cmbControl.SelectedItem = itemSignFlag;
                    }
                }
            }
            // Called directly so the layout settings and the settings panel match the control type
            // even when the selection did not change. This needs cmbControl to have a selected
            // item.
            cmbControl_SelectedIndexChanged(null, null);
            // The NumericUpDown accepts 0 to 10000 (default Minimum, Maximum set in
            // InitializeComponent). A tab order outside that range makes this assignment throw.
            txtTabOrder.Value = field.PresentationProperties.TabOrder;
            // Rebuilt from currentField, so it reflects the field the caller set.
            FillPractices();
            // FillPractices puts the field's own practice first, or a placeholder built from its
            // PracticeId, and the empty practice next. Index 0 therefore reselects the current
            // method, or the empty one when the field has none.
            cmbPractices.SelectedIndex = 0;
            // A practice with CanBeChanged false keeps the method list locked, even for custom
            // fields.
            if (field.AutomationProperties.Practice != null && !field.AutomationProperties.Practice.CanBeChanged)
            {
                cmbPractices.Enabled = false;
            }


            // Fields that come with the data source keep name, type, control and method locked.
            // Only custom fields may change them.
            if (field.DataSourceField.IsCustomField == false)
            {
                txtFieldName.Enabled = false;
                cmbDataType.Enabled = false;
                cmbControl.Enabled = false;
                cmbPractices.Enabled = false;
            }


            // A stored user field is reselected by its display text. Nothing is selected when that
            // text is not in the list. Selecting raises cmb_CustomField_SelectedIndexChanged,
            // which writes the text into the practice selected in cmbPractices.
            if(field.AutomationProperties.Practice != null && field.AutomationProperties.Practice.UserFieldName != "")
                this.cmb_CustomField.SelectedItem = field.AutomationProperties.Practice.UserFieldNameDisplay;
            else
            {
                // A member of the InvoiceItems group has no method of its own and its group uses
                // ART. It gets the ART practice, which is then selected in the list if present.
                if (field.Parent != null && ((OutputField)field.Parent).Name == "InvoiceItems" && ((OutputField)field.Parent).AutomationProperties.PracticeId == "ART" && field.AutomationProperties.Practice == null)
                {
                    // Only the Practice instance is set. PracticeId stays as it was until
                    // StorePropertiesToField copies the list selection.
                    field.AutomationProperties.Practice = PracticeManager.Instance.GetPractice("ART");
                    // Picks the first entry with Id ART. When none is listed, the selection stays
                    // at index 0.
                    for (int i = 0; i < cmbPractices.Items.Count; i++)
                        if (((Practice)cmbPractices.Items[i]).Id == "ART")
                        {
                            cmbPractices.SelectedIndex = i;
                            break;
                        }
                }
                else
                    this.cmb_CustomField.SelectedItem = "";
            }
        }

        /// <summary>
        /// A linear search that returns the first entry of the given type, or null when the list
        /// has none.
        /// </summary>
        private ControlListItem GetControlListitem(ControlType ct)
        {
            foreach (ControlListItem item in cmbControl.Items)
            {
                if (item.Type == ct)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Copies the control values back into the field and does nothing for null. It must run
        /// before the shown field changes, or the edits are lost.
        /// </summary>
        private void StorePropertiesToField(OutputField field)
        {
            if (field == null)
            {
                return;
            }
            // Every property is copied, including untouched ones, so the controls must be showing
            // this field. ShowProperties ensures that for currentField.
            field.Name = txtFieldName.Text;
            field.DataSourceField.DataType = (DataType)cmbDataType.SelectedIndex;
            if ((string)txtDefaultValue.Tag == "visible" )
                field.CommonProperties.DefaultValue = txtDefaultValue.Text;
            else
            {
                // With no selection this stores null. The empty first entry stores an empty
                // string.
                field.CommonProperties.DefaultValue = (string)cmbDefaultValue.SelectedItem;
                // The currency default is also kept on the strategy, so both places get the same
                // value.
                if (field.Name == "InvoiceCurrency") ((InvoiceDocumentTypeStrategy)OutputChannel.Strategy).DefaultCurrency = field.CommonProperties.DefaultValue;
            }

            field.CommonProperties.NotNull = cbNotNull.Checked;
            field.PresentationProperties.Visible = cbVisible.Checked;
            field.PresentationProperties.Label = txtDisplayName.Text;
            field.PresentationProperties.ReadOnly = cbReadOnly.Checked;
            field.PresentationProperties.DisplayInSeparateLine = cbDisplayInSeparateLine.Checked;
            // Value is a decimal, and the cast drops any fraction.
            field.PresentationProperties.TabOrder = (int)txtTabOrder.Value;
            field.PresentationProperties.HideTableIfNoPO = cbHideTableNonPO.Checked;

            // This checks currentField, not field; every caller here passes currentField. A Table
            // field keeps Table even though the box shows the ArrayTable entry. With no selection
            // the field falls back to Textbox.
            if (currentField.PresentationProperties.ControlType == ControlType.Table)
            {
                field.PresentationProperties.ControlType = ControlType.Table;
            }
            else if (cmbControl.SelectedItem == null)
            {
                field.PresentationProperties.ControlType = ControlType.TextBox;
            }
            else
            {
                field.PresentationProperties.ControlType = ((ControlListItem)cmbControl.SelectedItem).Type;
            }
            // The method is overwritten only when one is selected. Both the Id and the instance
            // are stored.
            if (cmbPractices.SelectedItem != null)
            {
                // The selection is stored both as Id and as instance, so the two stay in step.
                field.AutomationProperties.PracticeId = ((Practice)cmbPractices.SelectedItem).Id;
                field.AutomationProperties.Practice = (Practice)cmbPractices.SelectedItem;
            }
            
        }
        /// <summary>
        /// Finds the translation table named by the field's dbTransform step. The lookup key is the
        /// group name joined to the field name with no separator: group "InvoiceItems" and field
        /// "Unit" give "InvoiceItemsUnit". Returns null when no step names a table.
        /// </summary>
        private WordTranslationCollection wordTranslationTable(OutputField of)
        {
            WordTranslationCollection wtc = null;
            string TableName = "";
            // A top-level field has no parent and uses its bare name, so field InvoiceDate gives
            // InvoiceDate.
            if (of.Parent != null)TableName = ((OutputField)of.Parent).Name;

            // NormFields is created in InitDialog, which every constructor runs before any field
            // can be shown.
            List<NormField> nfl = NormFields.GetStepListByFieldname(TableName+of.Name);
            // Get translation table name from the norm steps.
            string tableName = "";
            // Norm fields are examined in list order. An empty list leaves tableName empty, and
            // the method returns null.
            foreach (NormField nf in nfl)
            {
                foreach (NormStep ns in nf.NormSteps)
                {
                    if(ns.Sequence=="dbTransform")
                    {
                        // Keeps only the quoted ref value: ref="Units" checkonly="true" gives
                        // Units. A parameter that does not match comes back unchanged from Replace
                        // and is used whole. A later dbTransform step in the same norm field
                        // overrides an earlier one.
                        var fileNameRegEx = new Regex(@"^ref=""(.*)"" checkonly.*$");
                        tableName = fileNameRegEx.Replace(ns.Parameter, "$1");
                    }
                }
                // Stops at the first norm field that yields a table name.
                if (tableName.Length > 0) break;
            }
            if (tableName.Length > 0)
            {
                // A new WordTranslationControl is built on every call, so the table is loaded
                // fresh each time a field is shown.
                WordTranslationControl wtranslation = new WordTranslationControl(NormFields);
                wtranslation.loadTranslationList(tableName);
                wtc = wtranslation.WordTranslationCollection;
            }
            return wtc;
        }

        /// <summary>
        /// Set once in a constructor. InitDialog, FillPractices and all lookups by name go through
        /// it.
        /// </summary>
        public OutputChannel OutputChannel { get; }

        /// <summary>
        /// Public entry for writing the shown field back, which does nothing when no field is
        /// shown. The OK button has no click handler of its own, and
        /// linkChangePresentationLayout_LinkClicked also calls this.
        /// </summary>
        public void OkActions()
        {
            StorePropertiesToField(currentField);
        }

        private void Cancelbutton_Click(object sender, EventArgs e)
        {
            // Cancelbutton already carries DialogResult.Cancel. Close also ends a dialog that was
            // shown without ShowDialog.
            Close();
        }

        /// <summary>
        /// Adding a field needs only an editable data source. Removing and the context-menu
        /// commands also need at least one node in the tree.
        /// </summary>
        private void EnableFieldCommands()
        {
            // Starts from disabled, so a tree that has become empty loses the remove and menu
            // commands.
            lnkAddField.Enabled = false;
            lnkRemoveField.Enabled = false;
            feldOderGruppeHinzufügenToolStripMenuItem.Enabled = false;
            löschenToolStripMenuItem.Enabled = false;
            if (this.OutputChannel.DataSource is IEditableDataSource)
            {
                lnkAddField.Enabled = true;
                // Without nodes there is nothing to remove, so only adding stays enabled.
                if(fieldTree.Nodes.Count > 0)
                {
                    lnkRemoveField.Enabled = true;
                    feldOderGruppeHinzufügenToolStripMenuItem.Enabled = true;
                    löschenToolStripMenuItem.Enabled = true;
                    if (this.OutputChannel.DataSource.CanSupportGroup() == true)
                    {
                        lnkAddFieldGroup.Enabled = true;
                        gruppeHinzufügenToolStripMenuItem.Enabled = true;
                    }
                }
            }
        }

        public void RefreshUi()
        {
            // Rebuilding cmbPractices clears its selection. ShowProperties or the drop-down
            // handler reselect an entry later.
            FillPractices();
            FillControlList();
            EnableFieldCommands();
        }

        /// <summary>
        /// Address, Button, ItemQualifier and ItemSignFlag exist only for the invoice application
        /// strategy. No Table entry is offered; ShowProperties adds one for table fields.
        /// </summary>
        private void FillControlList()
        {

            // The entries from InitializeComponent are strings. This replaces them with
            // ControlListItem objects, which ShowProperties and the selection handler cast to.
            cmbControl.Items.Clear();
            cmbControl.Items.Add(new ControlListItem("TextBox", ControlType.TextBox));
            cmbControl.Items.Add(new ControlListItem("Checkbox", ControlType.CheckBox));
            cmbControl.Items.Add(new ControlListItem("ComboBox", ControlType.ComboBox));
            cmbControl.Items.Add(new ControlListItem("LookupList", ControlType.LookupList));
            cmbControl.Items.Add(new ControlListItem("ListBox", ControlType.ListBox));
            // Reads the application strategy of the current project when called, not when the
            // dialog was built.
            if (ProjectManager.Instance.CurrentProject.Project.ApplicationStrategy is InvoiceApplicationStrategy)
            {
                cmbControl.Items.Add(new ControlListItem("Address", ControlType.Address));
                cmbControl.Items.Add(new ControlListItem("Button", ControlType.Button));
                cmbControl.Items.Add(new ControlListItem("ItemQualifier", ControlType.ItemQualifier));
                cmbControl.Items.Add(new ControlListItem("ItemSignFlag", ControlType.ItemSignFlag));
            }
        }

        /// <summary>
        /// Moves the field with the given data source id behind all others in tab order. The
        /// maximum covers top-level fields and fields inside groups, not the groups' own tab
        /// orders, and it includes the field's current value. Example: tab orders 3 and 7 give the
        /// field 8.
        /// </summary>
        private void setMaxTabOrder(OutputChannel outputChannel, String dataSourceId)
        {
            // Starts at -1, so if the found field is the only one and has tab order 0, it gets 1.
            int maxTabOrder = -1;
            OutputField foundField = null;
            foreach (OutputField field in outputChannel.OutputFields)
            {
                if (field is OutputGroup)
                {
                    OutputGroup outputGroup = (OutputGroup)field;
                    // Group members count toward the maximum and can be the field that is found.
                    foreach (OutputField fieldInGroup in outputGroup.Fields)
                    {
                        maxTabOrder = Math.Max(fieldInGroup.PresentationProperties.TabOrder, maxTabOrder);
                        if (fieldInGroup.DataSourceField.Id == dataSourceId)
                        {
                            foundField = fieldInGroup;
                        }
                    }
                }
                else
                {
                    maxTabOrder = Math.Max(field.PresentationProperties.TabOrder, maxTabOrder);
                }

                // Also checked for groups, so a new group can be the entry that moves to the end.
                if (field.DataSourceField.Id == dataSourceId)
                {
                    foundField = field;
                }
            }

            // An unknown id changes nothing.
            if (foundField != null)
            {
                foundField.PresentationProperties.TabOrder = maxTabOrder + 1;
            }
        }

        /// <summary>
        /// Rebuilds the method list. The order matters because AddPractice skips Ids already
        /// listed, so the first entry with an Id wins. The field's own practice comes first, then
        /// the empty practice, then the catalog for the strategy, then the user methods.
        /// </summary>
        private void FillPractices()
        {
            // Clearing drops the selection, so callers reselect by index or by Id afterwards.
            cmbPractices.Items.Clear();
            if (this.currentField != null)
            {
                // The field's own practice is added as is, while catalog practices are cloned. ART
                // and user-field edits on the first entry therefore change the field's own
                // practice.
                if (this.currentField.AutomationProperties.Practice != null)
                {
                    this.AddPractice(this.currentField.AutomationProperties.Practice);
                }
                else if (string.IsNullOrEmpty(this.currentField.AutomationProperties.PracticeId) == false)
                {
                    // The field names a method that is not loaded. A placeholder with that Id
                    // keeps the setting listed and selectable.
                    this.AddPractice(new Practice(this.currentField.AutomationProperties.PracticeId, this.currentField.AutomationProperties.PracticeId, "Unknown", false));
                }
            }
            // Skipped only when the field's own practice already uses the empty Id. Otherwise it
            // follows that practice.
            this.AddPractice(Practice.GetEmptyPractice().Clone() as Practice);
            // Without a strategy the list ends here, and no user methods are added.
            if (this.OutputChannel.Strategy == null)
            {
                return;
            }

            if (this.OutputChannel.Strategy is InvoiceDocumentTypeStrategy)
            {
                // Invoice fields from the data source get the changeable ICC practices, and CA
                // invoices also get ICC-CA. Custom fields get none of these.
                if (this.currentField != null && this.currentField.DataSourceField.IsCustomField == false)
                {
                    // Catalog entries are cloned, so editing one leaves PracticeManager's copy
                    // unchanged.
                    foreach (Practice practice in PracticeManager.Instance.GetPractices("ICC"))
                    {
                        if (practice.CanBeChanged)
                        {
                            this.AddPractice(practice.Clone() as Practice);
                        }
                    }
                    if (this.OutputChannel.Strategy is CA_InvoiceStrategy)
                    {
                        foreach (Practice practice2 in PracticeManager.Instance.GetPractices("ICC-CA"))
                        {
                            if (practice2.CanBeChanged)
                            {
                                this.AddPractice(practice2.Clone() as Practice);
                            }
                        }
                    }
                }
            }
            else if (this.OutputChannel.Strategy is PurchaseOrderStrategy)
            {
                foreach (Practice practice3 in PracticeManager.Instance.GetPractices("PO"))
                {
                    this.AddPractice(practice3.Clone() as Practice);
                }
            }

            // BOB documents get only the BOB practices, and the list is locked. Every other
            // strategy also gets the generic ones.
            if (this.OutputChannel.Strategy is BobDocument)
            {
                foreach (Practice practice4 in PracticeManager.Instance.GetPractices("BOB"))
                {
                    this.AddPractice(practice4.Clone() as Practice);
                }
                this.cmbPractices.Enabled = false;
            }
            else
            {
                foreach (Practice practice5 in PracticeManager.Instance.GetPractices("Generic"))
                {
                    this.AddPractice(practice5.Clone() as Practice);
                }
            }
            // false means the user methods are added to the list, not only read.
            this.AddUserMethods(false);
        }

        /// <summary>
        /// Lets AddPractice send addit to the UI thread through Invoke.
        /// </summary>
        private delegate void additDelegate(ComboBox box, Practice practice);

        /// <summary>
        /// Skips a practice whose Id is already listed. Calls from other threads are marshalled to
        /// the UI thread.
        /// </summary>
        private void AddPractice(Practice practiceToAdd)
        {
            // Equal Ids count as duplicates even when the objects differ, so earlier entries take
            // precedence.
            foreach( Practice practice in this.cmbPractices.Items)
            {
                if (practiceToAdd.Id == practice.Id)
                {
                    return;
                }
            }
            // If either the box or the form belongs to another thread, the call goes through
            // Invoke, which waits for the UI thread.
            if (cmbPractices.InvokeRequired || this.InvokeRequired)
            {
                this.Invoke(new additDelegate(addit), new object[] { cmbPractices, practiceToAdd });
            }
            else
            {
                addit(cmbPractices, practiceToAdd);
            }
        }
        /// <summary>
        /// Adds the practice to the box. The reflective Add path is taken only when the box reports
        /// another thread.
        /// </summary>
        private void addit(ComboBox box, Practice practice)
        {
            if (box.InvokeRequired)
            {
                box.Items.GetType().GetMethod("Add").Invoke(box.Items, new object[] { practice });
            }
            else
            {
                box.Items.Add(practice);
            }
        }

        /// <summary>
        /// Opens the norm sequence picker and stores the chosen sequence Id as the current field's
        /// NormGuid. Closing without a selection leaves NormGuid unchanged.
        /// </summary>
        private void btnManageNorm_Click_1(object sender, System.EventArgs e)
        {
            // No sequence is preselected in the picker.
            NormSequence ns = null;
            NormSequencesDialog dlg = new NormSequencesDialog();
            dlg.Text = "Configure Format";
            // The picker is given a single sequence type, resolved from an assembly-qualified
            // name.
            dlg.NormSequenceTypes = new Type[]
            {
                Type.GetType("DrabeTix.Rules.DataTypeLocator.StandardLocateNormSequence,DrabeTix.Rules.DataTypeLocator"),
            };
            // Sample sequences are loaded and wrapped only when the set is empty.
            if (NormControl.NormSamples.Sequences.Count == 0)
            {
                Project.LoadDefaultSequences(NormControl.NormSamples);
                InsertLocateSequences(NormControl.NormSamples);
            }
            // Works on the project's Normalization, not on the sample set loaded above.
            dlg.Init(project.Normalization, ns);
            dlg.ShowDialog();
            if (dlg.SelectedSequence != null)
            {
                // Needs a current field.
                currentField.AutomationProperties.NormGuid = dlg.SelectedSequence.Id;
            }
        }

        /// <summary>
        /// Replaces each sequence in place with a locate sequence that wraps it, named
        /// "&lt;name&gt; sequence". The count stays the same, so the loop visits each original
        /// once.
        /// </summary>
        private void InsertLocateSequences(Normalization normalization)
        {
            for (int i = 0; i < normalization.Sequences.Count; i++)
            {
                NormSequence normSequence = normalization.Sequences[i];
                // The locator type is created by name from its assembly on each pass, and the as
                // cast makes it a NormSequence.
                NormSequence locator = Assembly.Load("DrabeTix.Rules.DataTypeLocator").CreateInstance("DrabeTix.Rules.DataTypeLocator.StandardLocateSequence") as NormSequence;
                locator.Normalization = normalization;
                locator.Name = normSequence.Name;
                locator.Name = normSequence.Name + " sequence";
                // The original becomes the locator's only action, so it still runs inside the
                // wrapper.
                locator.Actions.Add(normSequence);
                normalization.Sequences[i] = locator;
            }
        }

        /// <summary>
        /// Exceptions from adding a field are shown to the user and not passed on.
        /// </summary>
        private void btnAddField_Click(object sender, EventArgs e)
        {
            try
            {
                AddField(false);
            }
            catch (Exception ex)
            {
                Helper.ShowError(ex);
            }
        }

        /// <summary>
        /// Only the BobDocument branch creates dsf here, so this overload expects a BOB strategy.
        /// The practice comes from PracticeId unless the field already has one.
        /// </summary>
        internal void AddField(string PracticeId)
        {
            DataSourceField dsf = null;
            // Writes the shown field back before the new field replaces it.
            StorePropertiesToField(currentField);
            IEditableDataSource eds = (IEditableDataSource)OutputChannel.DataSource;


            string groupPrefix = "";
            if (OutputChannel.Strategy is BobDocument)
            {
                dsf = eds.AddBobFunction();
                dsf.IsBobField = true;
            }

            var aPropForCurrentField = ((AutomationProperties)this.OutputChannel.GetProperty(dsf.Id, typeof(AutomationProperties)));
            // The method Id goes onto the channel's automation properties for the new data source
            // field, found by its Id.
            aPropForCurrentField.PracticeId = PracticeId;

            if (dsf != null)
            {
                setMaxTabOrder(this.OutputChannel, dsf.Id);
            }
            // New fields are custom, so ShowProperties keeps their name, type, control and method
            // editable.
            dsf.IsCustomField = true;
            dsf.DataType = DataType.String;
            // groupPrefix stays empty here, so the field is looked up by its bare name.
            var control = this.OutputChannel[groupPrefix + dsf.Name];
            // A practice the channel already attached is kept. PracticeId is resolved only when
            // none is set.
            if (control.AutomationProperties.Practice == null)
                control.AutomationProperties.Practice = PracticeManager.Instance.GetPractice(PracticeId);
            // The setter writes the controls into the field stored above a second time, then shows
            // the new field.
            CurrentField = control;
            txtFieldName.Text = dsf.Name;
            // Focus and a full selection let the user type over the generated name straight away.
            txtFieldName.Focus();
            txtFieldName.SelectionStart = 0;
            txtFieldName.SelectionLength = txtFieldName.Text.Length;
            EnableFieldCommands();
        }

        /// <summary>
        /// Writes back the shown field, then adds one of four things: a group, a field in the
        /// selected group, a field in the selected field's group, or a top-level field. The new
        /// field goes to the end of the tab order, becomes current, and has its name selected for
        /// renaming.
        /// </summary>
        internal void AddField(bool group)
        {
            DataSourceField dsf = null;
            // Must run before any branch changes currentField, including the group warning that
            // returns early.
            StorePropertiesToField(currentField);
            IEditableDataSource eds = (IEditableDataSource)OutputChannel.DataSource;
            string groupPrefix = "";
            if (OutputChannel.Strategy is BobDocument)
            {
                dsf = eds.AddBobFunction();
                dsf.IsBobField = true;
                var aPropForCurrentField = ((AutomationProperties)this.OutputChannel.GetProperty(dsf.Id, typeof(AutomationProperties)));
                // BOB fields get the first entry of the method list.
                aPropForCurrentField.PracticeId = ((Practice)cmbPractices.Items[0]).Id;
            }
            else if (group == true)
            {
                // Groups cannot nest. With a group selected, only the warning is shown and nothing
                // is added.
                if (currentField is OutputGroup)
                {
                    Helper.ShowWarning(Properties.Resources.AGroupCannotBeAddedToAGroup);
                    return;
                }
                else
                {
                    dsf = eds.AddGroup();
                }
            }
            else if (currentField is OutputGroup)
            {
                // Inside a group, the channel lookup key is the group name followed by the field
                // name.
                groupPrefix = currentField.Name;
                // The new field is created inside the selected group.
                dsf = eds.AddField(currentField.DataSourceField);
            }
            else if (currentField != null && currentField.Parent != null && currentField.Parent != null)
            {
                // With a group member selected, the new field goes into the same group, and its
                // lookup key starts with that group's name.
                groupPrefix = ((OutputField)currentField.Parent).Name;
                dsf = eds.AddField(((OutputField)currentField.Parent).DataSourceField);
            }
            else
            {
                // With nothing selected, or a top-level field selected, a top-level field is
                // added.
                dsf = eds.AddField();
            }
            if (dsf != null)
            {
                setMaxTabOrder(this.OutputChannel, dsf.Id);
            }
            dsf.IsCustomField = true;
            dsf.DataType = DataType.String;
            // The key is the group name followed by the field name: group InvoiceItems and a new
            // field Field1 give InvoiceItemsField1.
            CurrentField = this.OutputChannel[groupPrefix + dsf.Name];
            txtFieldName.Text = dsf.Name;
            txtFieldName.Focus();
            txtFieldName.SelectionStart = 0;
            txtFieldName.SelectionLength = txtFieldName.Text.Length;
            // Re-evaluated because the tree may now have its first node.
            EnableFieldCommands();
        }

        /// <summary>
        /// A practice that forbids deletion blocks it with a warning. currentField is cleared
        /// directly, so nothing is written back to the removed field.
        /// </summary>
        internal void RemoveField()
        {
            if (currentField == null)
            {
                return;
            }
            // Only a practice with CanBeDeleted false blocks removal. A field with no practice can
            // be removed.
            if (currentField.AutomationProperties.Practice != null && currentField.AutomationProperties.Practice.CanBeDeleted == false)
            {
                Helper.ShowWarning(String.Format("field '{0}': cannot be deleted", currentField.Name));
            }
            else
            {
                ((IEditableDataSource)OutputChannel.DataSource).RemoveField(currentField.DataSourceField);
                // The controls still show the removed field. Because currentField is null, the
                // next CurrentField assignment writes those values nowhere.
                currentField = null;
            }
        }

        private void btnRemoveField_Click(object sender, EventArgs e)
        {
            RemoveField();
        }

        private void ShowComboBoxSettings()
        {
            // A new settings control is created on each call and replaces whatever panel1 held.
            ComboboxSettingsControl cbs = new ComboboxSettingsControl();
            cbs.Settings = currentField.PresentationProperties.ComboBoxSettings;
            panel1.Controls.Clear();
            panel1.Controls.Add(cbs);
            cbs.Dock = DockStyle.Fill;
            // Whether entries can be edited comes from the strategy, so this panel needs an
            // InvoiceDocumentTypeStrategy.
            cbs.ButtonsEnabled = ((InvoiceDocumentTypeStrategy)OutputChannel.Strategy).ComboboxCustomizable;
        }

        private void ShowAddressSettings()
        {
            AddressControl als = new AddressControl(OutputChannel);
            // Address fields use the same LookupListSettings object as lookup lists.
            als.Settings = currentField.PresentationProperties.LookupListSettings;
            panel1.Controls.Clear();
            panel1.Controls.Add(als);
            als.Dock = DockStyle.Fill;
        }

        private void ShowLookupListSettings()
        {
            LookupListSettingsControl lls = new LookupListSettingsControl(OutputChannel);
            lls.Settings = currentField.PresentationProperties.LookupListSettings;
            panel1.Controls.Clear();
            panel1.Controls.Add(lls);
            lls.Dock = DockStyle.Fill;
        }

        private void ClearControlPanel()
        {
            panel1.Controls.Clear();
        }

        /// <summary>
        /// Writes the chosen type onto currentField and gives it matching layout settings. A layout
        /// of the right type is kept; any other is replaced. It also resets the flag controls and
        /// the settings panel for the type.
        /// </summary>
        private void cmbControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Needs a selected entry. ShowProperties selects one before it calls this handler
            // directly.
            ControlType controlType = ((ControlListItem)cmbControl.SelectedItem).Type;
            if (currentField.PresentationProperties.ControlType == ControlType.Table)
            {
                // for changing control type of the array but table keep the behavior of the table.
                controlType = ControlType.InvoiceItemTable;
            }
            // The type is written at once and is not left for StorePropertiesToField.
            currentField.PresentationProperties.ControlType = controlType;

            switch (controlType)
            {
                case ControlType.CheckBox:
                    if (!(currentField.PresentationProperties.Layout is CheckBoxLayoutSettings))
                        currentField.PresentationProperties.Layout = new CheckBoxLayoutSettings();
                    break;
                case ControlType.LookupList:
                    if (!(currentField.PresentationProperties.Layout is LookupListLayoutSettings))
                        currentField.PresentationProperties.Layout = new LookupListLayoutSettings();
                    break;
                case ControlType.Address:
                    if (!(currentField.PresentationProperties.Layout is LookupAddressLayoutSettings))
                        currentField.PresentationProperties.Layout = new LookupAddressLayoutSettings();
                    break;
                case ControlType.ComboBox:
                    if (!(currentField.PresentationProperties.Layout is ComboBoxLayoutSettings))
                        currentField.PresentationProperties.Layout = new ComboBoxLayoutSettings();
                    break;
                case ControlType.Button:
                    if (!(currentField.PresentationProperties.Layout is ButtonLayoutSettings))
                        currentField.PresentationProperties.Layout = new ButtonLayoutSettings();
                    break;
                // Every other type uses FieldLayoutSettings, including TextBox, ListBox,
                // InvoiceItemTable and the item types.
                default:
                    if (!(currentField.PresentationProperties.Layout is FieldLayoutSettings))
                        currentField.PresentationProperties.Layout = new FieldLayoutSettings();
                    break;
            }

            // NotNull is enabled and reloaded, so switching away from CheckBox brings back the
            // stored flag.
            cbNotNull.Enabled = true;
            cbNotNull.Checked = currentField.CommonProperties.NotNull;

            cbVisible.Enabled = true;

            // For the QR code fields read-only is left as it was. The Lookup type always disables
            // it below.
            if (currentField.Name !="SwissQRCode" && currentField.Name != "IndiaQRCode" && currentField.Name != "PortugueseQRCode")
            {
                cbReadOnly.Enabled = true;
            }

            switch (controlType)
            {
                case ControlType.ComboBox:
                    ShowComboBoxSettings();
                    break;
                case ControlType.LookupList:
                    ShowLookupListSettings();
                    break;
                case ControlType.Address:
                    ShowAddressSettings();
                    cbReadOnly.Enabled = false;
                    break;
                case ControlType.CheckBox:
                    // Only the box is reset here. The stored NotNull stays as it is until
                    // StorePropertiesToField writes false from the box.
                    cbNotNull.Checked = false;
                    cbNotNull.Enabled = false;
                    ClearControlPanel();
                    break;
                default:
                    ClearControlPanel();
                    break;
            }
        }

        /// <summary>
        /// A name must be unique within its group, looked up as group name plus name, and must
        /// contain no space. OK keeps focus in the box. Cancel lets focus go and asks the
        /// FieldValidating subscriber to remove the field. The event must have a subscriber.
        /// </summary>
        private void txtFieldName_Validating(object sender, CancelEventArgs e)
        {
            TextBox tb = (TextBox)sender;

            // RemoveField starts as false and becomes true only when the user picks Cancel.
            FieldValidatingEventArgs args = new FieldValidatingEventArgs(false);
            string groupPrefix = "";
            // Group members are checked within their group, and top-level fields by their bare
            // name.
            if (currentField != null && currentField.Parent != null)
            {
                groupPrefix = ((OutputField)currentField.Parent).Name;
            }
            OutputField existing = OutputChannel[groupPrefix + tb.Text];
            // Finding the field itself is not a clash. Leaving a field's name unchanged passes
            // because its DataSourceField is the same.
            if (existing != null && (currentField == null || existing.DataSourceField != currentField.DataSourceField))
            {
                if (MessageBox.Show("Field name already exist!" +
                    "\n" + "Press \"Ok\" to change the name." + "\n" +
                    "Press \"Cancel\" to remove this field.", "Field Name Validation", MessageBoxButtons.OKCancel, MessageBoxIcon.Error) == DialogResult.OK)
                {
                    // Keeping Cancel true holds focus in the name box until the name is changed.
                    e.Cancel = true;
                }
                else
                {
                    e.Cancel = false;
                    args.RemoveField = true;
                }
            }
            else if (tb.Text.Contains(" "))
            {
                if (MessageBox.Show("Field name must not contain spaces!" +
                   "\n" + "Press \"Ok\" to change the name." + "\n" +
                   "Press \"Cancel\" to remove this field.", "Field Name Validation", MessageBoxButtons.OKCancel, MessageBoxIcon.Error) == DialogResult.OK)
                {
                    e.Cancel = true;
                }
                else
                {
                    e.Cancel = false;
                    args.RemoveField = true;
                }
            }
            else
            {
                // A valid name lets focus move on. The subscriber is still told, with RemoveField
                // false.
                e.Cancel = false;
            }

            if (FieldValidating != null)
            {
                FieldValidating(sender, args);
            }
            else
            {
                throw new Exception("It have to be an EventHandler here!");
            }
        }

        private void cbEnableMethod_CheckedChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Returns the tab order of the anchor field for a vendor or recipient table, chosen by
        /// name suffix. It returns -1 for an empty name, an unknown suffix or a missing anchor.
        /// Only top-level fields are searched.
        /// </summary>
        private int baseFieldTabOrderNumber(String tableName)
        {
            if (String.IsNullOrEmpty(tableName) || OutputChannel == null)
                return -1;
            String fieldName;
            // The vendor suffix is tested first, so only names without it reach the recipient
            // test.
            if (tableName.EndsWith(RDA_Names.vendorTableNameSuffix))
                fieldName = RDA_Names.vendorAnchorFieldName;
            else if (tableName.EndsWith(RDA_Names.recipientTableNameSuffix))
                fieldName = RDA_Names.recipientAnchorFieldName;
            else
            {
                return -1;
            }
            foreach (OutputField outputField in OutputChannel.OutputFields)
            {
                if (outputField.Name == fieldName)
                {
                    return outputField.PresentationProperties.TabOrder;
                }
            }
            return -1;
        }

        #region customer form

        public void lblCreateCustomMethod_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string ipjpath = Path.Combine(Path.GetDirectoryName(ProjectManager.Instance.CurrentProject.RecognitionSitemapFileName), @"extraction\user.ipj");
            if (File.Exists(ipjpath))
            {
                // proc_Exited runs when the external tool ends, to reload the user methods.
                Helper.Execute(@"dse\bin\ids.exe", ipjpath, proc_Exited);
            }
            else
            {
                Helper.ShowWarning(string.Format("Cannot find ipj '{0}' file.", ipjpath));
            }
        }

        private delegate void AddUserMethodsCallback(bool crossThreading);
        /// <summary>
        /// The external tool may exit on a worker thread, so the reload is switched to the UI
        /// thread.
        /// </summary>
        private void proc_Exited(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                AddUserMethodsCallback d = new AddUserMethodsCallback(AddUserMethods);
                // Passes true, so the project is only read again, and the method list is not
                // changed.
                Invoke(d, new object[] { true });
            }
            else
            {
                AddUserMethods(true);
            }
        }

        /// <summary>
        /// Reads the user extraction project (the .ipx beside user.ipj). It creates one "Custom"
        /// practice per index field of document class "Unknown", named with
        /// RDA_Names.UserMethodPrefix. With crossThreading true nothing is added; the file is only
        /// read, so a broken project still brings up the error dialog. A missing file does nothing.
        /// </summary>
        private void AddUserMethods(bool crossThreading)
        {
            string ipjpath = "";
            // Here the base folder is the sitemap's BasePath, not the folder of the sitemap file.
            ipjpath = Path.Combine((new SitemapProject(ProjectManager.Instance.CurrentProject.RecognitionSitemapFileName)).Sitemap.BasePath, "extraction","user.ipj");
            ipjpath = ipjpath.Replace(".ipj", ".ipx");

            if (!File.Exists(ipjpath)) return;

            IpxReader reader = new IpxReader();
            try
            {
                reader.read(ipjpath);
                // Only document class Unknown is read.
                foreach (DocumentType documentType in reader.get_DocumentClass("Unknown").DocumentTypes)
                {
                    foreach (Field field in documentType.IndexFields)
                    {
                        // Field Total gives RDA_Names.UserMethodPrefix followed by Total. That
                        // text is used as both Id and name.
                        string fieldName = string.Format("{0}{1}", RDA_Names.UserMethodPrefix, field.Name);
                        UserPractice practice = new UserPractice(fieldName, fieldName);
                        practice.Group = "Custom";
                        if(!crossThreading)
                            AddPractice(practice);
                    }
                }
            }
            catch (Exception)
            {
                string errorMsg = "An error has been detected in a rule-based method of the Document Extraction project\nClick OK to open the \"DrabeTix Design Studio\", run a test document, check the Message view for error messages and fix the problem\nIf you click Cancel, the project remains erroneous and can't be used for extraction";
                // Cancel closes the owning properties dialog with Cancel, so
                // InvoicePropertiesDialog must be set. OK opens the extraction project again, and
                // its exit calls back into this method.
                if (System.Windows.Forms.MessageBox.Show(this, errorMsg, "Error in Document Extraction Project", MessageBoxButtons.OKCancel, MessageBoxIcon.Error) == DialogResult.Cancel)
                {
                    this.InvoicePropertiesDialog.DialogResult = DialogResult.Cancel;
                    this.InvoicePropertiesDialog.Close();
                }
                else
                {
                    lblCreateCustomMethod_LinkClicked(null, null);
                }
            }
        }
        #endregion

        #region tree events

        private void fieldTree_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Any mouse button selects, so a right click picks the node before the context menu
            // opens.
            fieldTree.SelectedNode = e.Node;
        }

        /// <summary>
        /// Walks up from the selected node to the RuleTreeNode. The field ends as the text two
        /// levels below that node on the path: rule &gt; A &gt; B gives B whether B or a child of B
        /// was selected, while selecting A gives nothing. From a root that is not a RuleTreeNode,
        /// the walk steps into the root's first child. The text is the full key, group name plus
        /// field name.
        /// </summary>
        private void ruleTree_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            TreeNode node = ruleTree.SelectedNode;
            string fullField = "", field = "";

            // Compares the exact runtime type name, so a subclass with another name is not
            // recognised as the rule node.
            while (node.GetType().Name != "RuleTreeNode")
            {
                field = fullField;
                fullField = node.Text;
                if (node.Parent == null)
                    node = node.Nodes[0];
                else
                    node = node.Parent;
            }
            // An empty field means the clicked node was too close to the rule node, and nothing
            // happens.
            if (field.Length > 0)
            {
                tabControl3.SelectedTab = tabPage_Fields;
                // Assigned directly, so the edits of the previously shown field are not written
                // back.
                currentField = OutputChannel[field];
                ShowProperties(currentField);
                int ix = 0;

                // A top-level field has a null parent and takes the else branch below.
                OutputGroup group = (OutputGroup)currentField.Parent;
                TreeNode trn = null;
                if (group != null)
                {
                    // Finds the group's node by its text and expands it.
                    while (ix < fieldTree.Nodes.Count)
                    {
                        if (fieldTree.Nodes[ix].Text == group.Name)
                        {
                            fieldTree.Nodes[ix].Expand();
                            trn = fieldTree.Nodes[ix];
                            break;
                        }
                        ix++;
                    }
                    // Reset to search the children of the group node.
                    ix = 0;
                    while (ix < trn.Nodes.Count)
                    {
                        // Child nodes show the field name without the group, so the group name is
                        // put back in front before comparing.
                        if (group.Name + trn.Nodes[ix].Text == field)
                        {
                            fieldTree.SelectedNode = trn.Nodes[ix];
                            return;
                        }
                        ix++;
                    }
                }
                else while (ix < fieldTree.Nodes.Count)
                {
                    // Top-level nodes show the full name, so they are compared directly.
                    if (fieldTree.Nodes[ix].Text == field)
                    {
                        fieldTree.SelectedNode = fieldTree.Nodes[ix];
                        return;
                    }
                    ix++;
                }
            }
        }

        private void ruleTree_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // As in fieldTree, any mouse button selects the node that the double-click handler
            // then reads.
            ruleTree.SelectedNode = e.Node;
        }

        #endregion
        /// <summary>
        /// Context-menu counterpart of the add-field link. Errors are shown, not thrown.
        /// </summary>
        private void feldOderGruppeHinzufügenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                AddField(false);
            }
            catch (Exception ex)
            {
                Helper.ShowError(ex);
            }
        }

        private void lnkRemoveField_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Shares the button handler, so it runs the same checks and error handling.
            btnRemoveField_Click(sender, e);
        }

        private void lnkAddField_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            btnAddField_Click(sender, e);
        }

        private void lnkAddFieldGroup_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AddField(true);
        }

        private void gruppeHinzufügenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddField(true);
        }

        /// <summary>
        /// Swaps the settings panel for the chosen method. The first three tabs are the Data,
        /// Presentation and Automation pages. Tabs added for item methods are trimmed back to those
        /// three.
        /// </summary>
        private void cmbPractices_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The cast needs Practice entries, which FillPractices provides.
            Practice SelectedPractice = (Practice)cmbPractices.SelectedItem;

            // Hidden first. Only the items branches below show it again.
            cbHideTableNonPO.Visible = false;

            // A practice with an empty Id gets no panel, no extra tabs and no ART options.
            if (SelectedPractice.Id == string.Empty)
            {
                while (tabControl1.TabPages.Count > 3) tabControl1.TabPages.RemoveAt(tabControl1.TabPages.Count - 1);

                panelMethodSettings.Controls.Clear();

                //keine ART moeglich, 
                cbEnableArt.Checked = false;
                cbEnableArt.Enabled = false;
                cbEnableFixArt.Checked = false;
                cbEnableFixArt.Enabled = false;
                cmb_CustomField.Enabled = false;
                lbl_CustomField.Enabled = false;

                return;
            }

            // Each selection starts from an empty panel and adds at most one settings control or
            // page.
            panelMethodSettings.Controls.Clear();

            if (SelectedPractice is SnapMatchPractice)
            {
                SnapMatchMethodSettingsControl c = new SnapMatchMethodSettingsControl();
                panelMethodSettings.Controls.Add(c);
                c.Dock = DockStyle.Fill;
                // Practice is set after the control is docked in the panel.
                c.Practice = SelectedPractice;
            }
            else if (SelectedPractice is SwissQRCodePractice || SelectedPractice is SwissQRCodeIBANPractice || SelectedPractice is SwissQRCodeReferencePractice || SelectedPractice is SwissQRCodeBillInformationPractice)
            {
                // In ShowProperties this runs after cmbControl_SelectedIndexChanged, so the
                // read-only lock set here is not undone there.
                cbReadOnly.Enabled = false;
            }
            else if (SelectedPractice is IndiaQRCodePractice || SelectedPractice is IndiaQRCodeIrnNumberPractice || SelectedPractice is IndiaQRCodeSignatureVerifiedPractice)
            {
                cbReadOnly.Enabled = false;
            }
            else if (SelectedPractice is PortugueseQRCodePractice || SelectedPractice is PortugueseQRCodeATCUDPractice)
            {
                cbReadOnly.Enabled = false;
            }
            else if (SelectedPractice is InvoiceDatePractice || SelectedPractice is InvoiceDeliveryDatePractice)
            {
                InvoiceDateMethodSettingsControl c = new InvoiceDateMethodSettingsControl();
                panelMethodSettings.Controls.Add(c);
                c.Dock = DockStyle.Fill;
                c.Practice = SelectedPractice;
            }
            else if (SelectedPractice is ListDNPractice)
            {
                ListDNControl c = new ListDNControl();
                panelMethodSettings.Controls.Add(c);
                c.Dock = DockStyle.Fill;
                c.Practice = SelectedPractice;
            }
            else if (SelectedPractice is ICCDatabaseColumnPractice)
            {
                ICCDatabaseColumnSettingsControl c = new ICCDatabaseColumnSettingsControl();
                panelMethodSettings.Controls.Add(c);
                c.Dock = DockStyle.Fill;
                c.Channel = OutputChannel;
                // Channel is set before Practice.
                c.Practice = SelectedPractice;
            }
            else if (SelectedPractice is InvoiceItemsPractice || SelectedPractice is InvoiceItemsARTPractice)
            {
                // Remove extra tabs that may be left
                while (tabControl1.TabPages.Count > 3) tabControl1.TabPages.RemoveAt(tabControl1.TabPages.Count - 1);

                // The expenses tab appears only with customized qualifying; the units tab always
                // appears. Adding the shared pages from InvoicePropertiesDialog moves them out of
                // their previous parent.
                var tpChargesForB = new TabPage(Properties.Resources.TabPageTitleExpenses);
                // CustomizedQualifying comes from the strategy, so this branch needs an
                // InvoiceDocumentTypeStrategy.
                if (((InvoiceDocumentTypeStrategy)OutputChannel.Strategy).CustomizedQualifying)
                {
                    tpChargesForB.Controls.Add(InvoicePropertiesDialog.TabPageExpenses);
                    tabControl1.TabPages.Add(tpChargesForB);
                }

                // hide table if no PO is enabled for items as well if they are on
                cbHideTableNonPO.Visible = true;

                // The same variable is reused for the units page.
                tpChargesForB = new TabPage(Properties.Resources.TabPageTitleUOM);
                tpChargesForB.Controls.Add(InvoicePropertiesDialog.TabPageUOM);
                tabControl1.TabPages.Add(tpChargesForB);

                InvoiceItemsPracticeControl c = new InvoiceItemsPracticeControl();
                // The shared items-extraction page goes into the first panel of the new control.
                c.Panel1.Controls.Add(InvoicePropertiesDialog.TabPageItemsExtraction);
                panelMethodSettings.Controls.Add(c);
                c.Dock = DockStyle.Fill;
                c.MyPractice = (InvoiceItemsPractice)SelectedPractice;
            }
            else if (SelectedPractice is CompanyCodePractice)
            {
                // These shared pages are added directly, with no wrapper control and no docking.
                panelMethodSettings.Controls.Add(InvoicePropertiesDialog.TabPageCC);
            }
            else if (SelectedPractice is InvoiceVendorNumberPractice)
            {
                panelMethodSettings.Controls.Add(InvoicePropertiesDialog.TabPageVendor);
            }
            else
            {
                //Remove extra tabs that may be left
                if (SelectedPractice is ArtPractice)
                {
                    // If the box was checked, this raises cbEnableArt_CheckedChanged. The selected
                    // ArtPractice then gets UseART = false before RefreshDatasource copies UseART
                    // back into the box.
                    this.cbEnableArt.Checked = false;
                    // Only the group named InvoiceItems gets the extra pages together with ART.
                    if (currentField is OutputGroup && currentField.Name == "InvoiceItems")
                    {
                        while (tabControl1.TabPages.Count > 3) tabControl1.TabPages.RemoveAt(tabControl1.TabPages.Count - 1);

                        // ART on the InvoiceItems group adds the same expenses and units tabs,
                        // here without the customized-qualifying check.
                        var tpChargesForB = new TabPage(Properties.Resources.TabPageTitleExpenses);

                        tpChargesForB.Controls.Add(InvoicePropertiesDialog.TabPageExpenses);
                        tabControl1.TabPages.Add(tpChargesForB);
                        // Only the expenses page is docked to fill here. The units page keeps its
                        // own layout.
                        InvoicePropertiesDialog.TabPageExpenses.Dock = DockStyle.Fill;

                        // hide table if no PO is enabled for items as well if they are on
                        cbHideTableNonPO.Visible = true;

                        tpChargesForB = new TabPage(Properties.Resources.TabPageTitleUOM);
                        tpChargesForB.Controls.Add(InvoicePropertiesDialog.TabPageUOM);
                        tabControl1.TabPages.Add(tpChargesForB);

                    }
                }

                // ArtPractice and every other practice not matched above get the general settings
                // control.
                GeneralMethodSettingsControl c = new GeneralMethodSettingsControl();
                panelMethodSettings.Controls.Add(c);
                c.Dock = DockStyle.Fill;
            }
            // Extra tabs stay only for item practices or for the InvoiceItems group. Every other
            // case is trimmed to three.
            if (!(SelectedPractice is InvoiceItemsPractice))
            {
                if (!(this.currentField is OutputGroup) || currentField.Name != "InvoiceItems")
                {
                    //Remove extra tabs that may be left
                    while (tabControl1.TabCount > 3) tabControl1.TabPages.RemoveAt(tabControl1.TabCount - 1);
                }
            }


            // Runs for every practice with a non-empty Id, after the panel is built.
            RefreshDatasource(SelectedPractice);
        }

        /// <summary>
        /// Changed settings rebuild the properties tree and reselect the same path. The user
        /// control is recognised by type name and only reloads user methods.
        /// </summary>
        private void OutputChannelDialog_UpdateSettingsTree(object sender, EventArgs e)
        {
            // Matched by full type name, so this code needs no reference to that type.
            if (sender.GetType().FullName == "Bob.UserPlainControl")
            {
                AddUserMethods(false);
                return;
            }
            if (sender is LookupListSettings)
            {
                // The table is stored as a bare name: tables\Vendors.csv becomes Vendors.
                string tableName = System.IO.Path.GetFileNameWithoutExtension(currentField.PresentationProperties.LookupListSettings.Table);
                currentField.PresentationProperties.LookupListSettings.Table = tableName;
            }
            // The menu tree must have a selected node. Its full path is remembered so the rebuilt
            // tree opens at the same place.
            string fullPath = this.InvoicePropertiesDialog.MenuTree.SelectedNode.FullPath;
            this.InvoicePropertiesDialog.fillTreeView();
            this.InvoicePropertiesDialog.MenuTreeNodeSelect(fullPath);
        }

        /// <summary>
        /// Enables the ART options that the practice supports and loads its Use flags. A disabled
        /// box keeps its last checked state.
        /// </summary>
        public void RefreshDatasource(Practice practice)
        {
            ////Check if art method can be activated
            if (practice.CanART)
            {
                // Assigning Checked may raise cbEnableArt_CheckedChanged, which writes the same
                // value back into the selected practice.
                cbEnableArt.Checked = practice.UseART;
                cbEnableArt.Enabled = true;
            }
            else cbEnableArt.Enabled = false;

            ////Check if fixArt method can be activated
            if (practice.CanFixART)
            {
                // Fix ART works the same way, through cbEnableFixArt_CheckedChanged.
                cbEnableFixArt.Checked = practice.UseFixART;
                cbEnableFixArt.Enabled = true;
            }
            else cbEnableFixArt.Enabled = false;

            // The user-field choice is offered only for practices the manager allows it for.
            if (PracticeManager.PracticeCanUserField(practice))
            {
                cmb_CustomField.Enabled = true;
                lbl_CustomField.Enabled = true;
                // Rebuilds the custom-field list from this practice.
                FillCustomFieldComboBox(practice);
            }
            else
            {
                cmb_CustomField.Enabled = false;
                lbl_CustomField.Enabled = false;
            }
        }

        /// <summary>
        /// The practice's current user field comes first and is selected. An empty entry for "no
        /// user field" follows, then the user methods. Selecting an entry writes its text into the
        /// practice through cmb_CustomField_SelectedIndexChanged.
        /// </summary>
        private void FillCustomFieldComboBox(Practice SelectedPractice)
        {
            this.cmb_CustomField.Items.Clear();
            // Only a practice that allows a user field and has a non-empty name puts its current
            // choice first.
            if (PracticeManager.PracticeCanUserField(SelectedPractice) && SelectedPractice.UserFieldName != "")
            {
                this.cmb_CustomField.Items.Add(SelectedPractice.UserFieldNameDisplay);
                this.cmb_CustomField.SelectedItem = SelectedPractice.UserFieldNameDisplay;
            }

            this.cmb_CustomField.Items.Add("");
            // Calls the Practice overload, which appends the user methods as Practice entries
            // after the empty one.
            AddUserMethods(SelectedPractice);
        }

        private void AddUserMethods(Practice SelectedPractice)
        {
            string ipjpath = "";
            SitemapProject p = new SitemapProject(ProjectManager.Instance.CurrentProject.RecognitionSitemapFileName);
            IPipelineDescriptor pd = p.Sitemap.getPipelineDescriptor("__UserPipe");
            if (pd == null)
            {
                ipjpath = Path.Combine(p.Sitemap.BasePath, "extraction", "user.ipj");
                ipjpath = ipjpath.Replace(".ipj", ".ipx");
            }
            else
            {
                // Only the first ExtractionTransformer counts. If the pipeline has none, ipjpath
                // stays empty and the existence check below returns.
                foreach (IPipelineComponentDescriptor comp in pd.PipelineComponents)
                {
                    if (comp.Component.Src == "DrabeTix.Modules.Transformers.ExtractionTransformer")
                    {
                        ExtractionTransformerSettings setting = (ExtractionTransformerSettings)p.GetSetting(comp.Component);
                        // A rooted project path is used as it is. A relative one is resolved
                        // against the sitemap base folder.
                        if (Path.IsPathRooted(setting.Project))
                        {
                            ipjpath = setting.Project;
                        }
                        else
                        {
                            ipjpath = Path.Combine(p.Sitemap.BasePath, setting.Project);
                        }
                        ipjpath = ipjpath.Replace(".ipj", ".ipx");
                        break;
                    }
                }
            }

            if (!File.Exists(ipjpath)) return;

            IpxReader reader = new IpxReader();
            reader.read(ipjpath);
            DocumentClass dc = reader.get_DocumentClass("Unknown");
            PracticeManager pm = PracticeManager.Instance;
            foreach (DocumentType documentType in dc.DocumentTypes)
            {
                foreach (Field field in documentType.IndexFields)
                {
                    string fieldName = string.Format("{0}{1}", RDA_Names.UserMethodPrefix, field.Name);
                    UserPractice practice = new UserPractice(fieldName, fieldName);
                    practice.Group = "Custom";
                    // A field is skipped when PracticeManager already has a practice with the bare
                    // field name in group Custom. A null SelectedPractice adds nothing.
                    if (pm.GetPractice(field.Name, practice.Group) == null && SelectedPractice != null)
                    {
                        this.AddUserFieldPractice(practice);
                    }
                }
            }
        }

        /// <summary>
        /// Skips Practice entries with the same Id. String entries are not compared.
        /// </summary>
        private void AddUserFieldPractice(Practice practice)
        {

            foreach (Object l in this.cmb_CustomField.Items)
            {
                if (l is Practice)
                {
                    if (practice.Id == ((Practice)l).Id)
                    {
                        return;
                    }
                }
            }
            this.cmb_CustomField.Items.Add(practice);

        }

        private void linkChangePresentationLayout_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Pending edits reach the field first, so the layout designer sees them.
            OkActions();
            // The layout designer is requested for this channel through the project descriptor.
            project.Descriptor.RequestLayoutDesign(OutputChannel);
        }

        private void linkPracticeManager_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            PracticeManagerDialog dialog = new PracticeManagerDialog();
            // Shown modally. The method list is refreshed the next time cmbPractices opens.
            dialog.ShowDialog();
        }

        private void cmbPractices_DropDown(object sender, EventArgs e)
        {
            // Refilling replaces the entries, so the previous choice is found again by Id. If the
            // Id is gone, nothing is selected. A selection must exist when the list opens.
            string v = ((Practice)cmbPractices.SelectedItem).Id;
            // Rebuilt from currentField, so practices added in the meantime appear.
            FillPractices();   
            foreach (Practice practice in cmbPractices.Items)
            {
                if (v == practice.Id)
                {
                    cmbPractices.SelectedItem = practice;
                    return;
                }
            }
        }

        /// <summary>
        /// Selects the deepest node that matches up to three levels of text, expanding each matched
        /// level. An empty name ends the search there. With no matching root, the previous
        /// selection stays.
        /// </summary>
        private void SelectTreeNode(TreeView tv, string rootnode, string node2, string node3)
        {
            if (rootnode.Length == 0) return;
            TreeNode mytnDefaultNode = tv.SelectedNode;
            foreach (TreeNode tn in tv.Nodes)
                if (tn.Text == rootnode)
                {
                    mytnDefaultNode = tn;
                    tn.Expand();
                    if (node2.Length == 0) break;
                    foreach (TreeNode stn in tn.Nodes)
                        if (stn.Text == node2)
                        {
                            mytnDefaultNode = stn;
                            stn.Expand();
                            if (node3.Length == 0) break;
                            foreach (TreeNode sstn in stn.Nodes)
                                if (sstn.Text == node3)
                                {
                                    mytnDefaultNode = sstn;
                                    break;
                                }
                            break;
                        }
                    break;
                }
            // The result is assigned to fieldTree, whatever tree was searched. For example, roots
            // Header and Items with the arguments Items, Unit and an empty third name select the
            // Unit node under Items.
            fieldTree.SelectedNode = mytnDefaultNode;
        }

        /// <summary>
        /// A rule name must not already be in DsList. On a clash, the action point using it is
        /// named and focus stays.
        /// </summary>
        private void RuleName_Validating(object sender, CancelEventArgs e)
        {
            string ruleName = ((TextBox)sender).Text;
            // DsList holds the names already used by norm fields. A match blocks the name.
            if (NormFields.DsList.Contains(ruleName))
            {
                NormField nf = NormFields.GetNormFieldByDescription(ruleName);
                MessageBox.Show("Rule name already used in action point <" + nf.StepName + ">", "Rule name not unique",
                  MessageBoxButtons.OK, MessageBoxIcon.Warning);
                e.Cancel = true;
            }
            else
                e.Cancel = false;

        }

        /// <summary>
        /// The extraction configuration. It is loaded from Configfile for non-BOB strategies and
        /// left empty for BOB.
        /// </summary>
        private XmlDocument config;
        /// <summary>
        /// The owning properties dialog. It supplies the shared tab pages, currencies, cultures and
        /// the settings tree, and this dialog closes it when the user cancels after an extraction
        /// error. It must be set before those paths run.
        /// </summary>
        public InvoicePropertiesDialog InvoicePropertiesDialog { get; set; }
        /// <summary>
        /// Set only in InitDialog. Used for translation-table lookups and rule-name checks.
        /// </summary>
        public NormFieldManager NormFields { get; private set; }

        private const string empty = "<empty>";
        /// <summary>
        /// Holds contextMenuStrip1 and toolTip1, which InitializeComponent creates with it, so
        /// Dispose releases them.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// The rule editor on the Rules tab. Its NormField is what tb_TextValue_TextChanged tests.
        /// </summary>
        private DrabeTix.Data.Xml.Norm.Design.FieldSequence fieldSequence;

        private System.Windows.Forms.Button OkButton;
        private System.Windows.Forms.Button Cancelbutton;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtFieldName;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Its Tag, "visible" or "notvisible", tells StorePropertiesToField which box holds the
        /// default.
        /// </summary>
        private System.Windows.Forms.TextBox txtDefaultValue;
        private System.Windows.Forms.CheckBox cbNotNull;
        private System.Windows.Forms.ComboBox cmbDataType;
        private System.Windows.Forms.TabPage tabPage2;
        /// <summary>
        /// Holds strings from InitializeComponent until FillControlList replaces them.
        /// </summary>
        private System.Windows.Forms.ComboBox cmbControl;
        private System.Windows.Forms.CheckBox cbReadOnly;
        private System.Windows.Forms.TextBox txtDisplayName;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TabPage tabPage4;
        /// <summary>
        /// Holds strings from InitializeComponent. FillPractices replaces them with the Practice
        /// objects that every handler casts to.
        /// </summary>
        private System.Windows.Forms.ComboBox cmbPractices;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.GroupBox groupBoxGeneralDataProperties;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.LinkLabel lblCreateCustomMethod;
        private System.Windows.Forms.TreeView fieldTree;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem feldOderGruppeHinzufügenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem löschenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem gruppeHinzufügenToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private CheckBox cbDisplayInSeparateLine;
        private LinkLabel linkPracticeManager;
        private Panel panelMethodSettings;
        private CheckBox cbVisible;
        private Label lblTabOrder;
        private NumericUpDown txtTabOrder;
        private LinkLabel linkChangePresentationLayout;
        private SplitContainer splitContainer1;
        private SplitContainer splitContainer2;
        private System.Windows.Forms.TreeView ruleTree;
        private TabControl tabControl3;
        private TabPage tabPage_Fields;
        private TabPage tabPage_Rules;
        private Label label9;
        private LinkLabel lnkAddField;
        private LinkLabel lnkAddFieldGroup;
        private LinkLabel lnkRemoveField;
        private Label label7;
        private LinkLabel lnkAddRule;
        private LinkLabel lnkRemoveRule;
        private LinkLabel lnkAssignRule;
        private GroupBox groupBox1;
        private Label lbl_TestResult;
        private Label label11;
        private Label label10;
        private TextBox tb_TestValue;
        private LinkLabel lnkRemoveRuleFromField;
        private UserControl uc_Automation;
        private ToolTip toolTip1;
        private ComboBox cmb_CustomField;
        /// <summary>
        /// Setting it raises cbVisible_CheckedChanged, just as a click would.
        /// </summary>
        public bool SetCbVisible
        { 
            get
            { return cbVisible.Checked; }
            set
            { cbVisible.Checked = value;}
        }
        private Label lbl_CustomField;
        private CheckBox cbEnableFixArt;
        private CheckBox cbEnableArt;
        /// <summary>
        /// Assigned in InitializeComponent as the user control on the Data tab.
        /// OutputChannelControl puts it back there.
        /// </summary>
        public UserControl OutputFieldDataControl
        { get; private set;  }
        public UserControl OutputFieldPresentationControl
        { get; private set; }
        public UserControl OutputFieldAutomationControl
        { get; private set; }

        /// <summary>
        /// Each read moves the data, presentation and, if set, automation controls back into their
        /// tab pages, then returns the tab control. The data and presentation controls must exist.
        /// </summary>
        public Control OutputChannelControl
        {
            get
            {
                if (this.OutputFieldAutomationControl != null)
                {
                    this.OutputFieldAutomationControl.Parent=this.tabPage4;
                }
                this.OutputFieldDataControl.Parent = this.tabPage1;
                this.OutputFieldPresentationControl.Parent = this.tabPage2;
                return tabControl1;
            }
        }

        /// <summary>
        /// Write-only. true shows the duplicate-name hint on txtFieldName, and false removes it.
        /// </summary>
        public bool FieldNameTooltipEnabled
        {
            set
            {
                if (value == true)
                {
                    toolTip1.SetToolTip(txtFieldName, "A Field with this name already exist!");
                }
                else
                {
                    toolTip1.SetToolTip(txtFieldName, null);
                }
            }
        }

        /// <summary>
        /// A snapshot of the current method list; later refills do not change it.
        /// </summary>
        public List<Practice> Practices
        {
            get
            {
                List<Practice> practices = new List<Practice>();
                foreach (Practice practice in cmbPractices.Items)
                {
                    practices.Add(practice);
                }
                return practices;
            }
        }

        /// <summary>
        /// Runs the current norm field's rules on the test value on every change. "tmpField" is
        /// added to the norm field for the run only when it is not already there, and is removed
        /// afterwards.
        /// </summary>
        private void tb_TextValue_TextChanged(object sender, EventArgs e)
        {
            // fieldSequence must have a NormField loaded before anything is typed in the test box.
            NormField nf = fieldSequence.NormField;
            DataPool dp = new DataPool();
            bool removeit = false;
            if (!nf.Contains("tmpField"))
            {
                removeit = true;
                nf.Add("tmpField");
            }
            // A throwaway data pool with one "Invoice" document that holds the test field.
            DrabeTix.Data.Xml.Document d = new DrabeTix.Data.Xml.Document(dp, "Invoice");
            DrabeTix.Data.Xml.Field f = new DrabeTix.Data.Xml.Field(dp, "tmpField");
            d.Fields.Add(f);
            dp.RootNode.Documents.Add(d);
            XmlDocument bffacdata = new XmlDocument();
            // An empty components document that receives the norm field's result node.
            bffacdata.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?><components></components>");
            XmlNode parent = bffacdata.SelectSingleNode("/components");
            XmlNode bffac = nf.ResultNode(bffacdata);
            parent.AppendChild(bffac);

            // Uses ProjectManager's NormFieldManager, not the dialog's NormFields.
            BobFieldRuleTransform bfft = new BobFieldRuleTransform(ProjectManager.Instance.NormFieldManager, InvoicePropertiesDialog.ParseCultureList, null);
            ListDictionary ld = new ListDictionary();
            // The step name without its _Conf or _Cust suffix: "InvoiceDate_Conf" becomes
            // "InvoiceDate".
            string st = nf.StepName.Replace("_Conf", "");
            st = st.Replace("_Cust", "");
            // The transform arguments are the step name, the currency and unit translation
            // documents, the display and parse cultures, and the owning document.
            ld.Add("step", st);
            ld.Add("Currencies", this.InvoicePropertiesDialog.Currencies.TranslateDoc("Currencies"));
            ld.Add("ItemUnits", this.InvoicePropertiesDialog.ItemUnits.TranslateDoc("ItemUnits"));
            ld.Add("formatCult", this.InvoicePropertiesDialog.DisplayCulture);
            ld.Add("parseCultList", this.InvoicePropertiesDialog.ParseCultureList);
            ld.Add("document", f.ParentDocument);
            // The test text becomes the field value just before the transform runs.
            f.Value = tb_TestValue.Text;
            bfft.Transform(f, "", nf.ActionPoint, ld);
            // Approved means the rules accepted the value. The label shows the transformed value
            // either way.
            if (f.State== DataState.Approved)
            {
                lbl_TestResult.BackColor = Color.LightGreen;
                lbl_TestResult.Text = "OK: " + f.Value;
            }
            else
            {
                lbl_TestResult.BackColor = Color.Tomato;
                lbl_TestResult.Text = "ERROR: " + f.Value;
            }
            // Removed only if it was added above, so an existing tmpField entry stays.
            if (removeit)
                nf.Remove("tmpField");
        }

        /// <summary>
        /// Writes the box state into the practice selected in cmbPractices. Setting Checked from
        /// code also lands here. So cbEnableArt.Checked = false in
        /// cmbPractices_SelectedIndexChanged sets UseART to false on the newly selected practice
        /// before RefreshDatasource reads it back. For InvoiceItemsARTPractice on a group, the
        /// state is copied into the practice of every visible member field, as both UseART and
        /// CanART. Each visible member must therefore have a practice assigned.
        /// </summary>
        private void cbEnableArt_CheckedChanged(object sender, EventArgs e)
        {
            Practice currentpractice = (Practice)cmbPractices.SelectedItem;

            currentpractice.UseART = cbEnableArt.Checked;

            if (currentpractice is InvoiceItemsARTPractice)
            {
                var contentChanged = this.currentField as OutputGroup;
                if (contentChanged != null)
                {
                    foreach (OutputField item in contentChanged.Fields)
                    {
                        if (item.PresentationProperties.Visible)
                        {
                            item.AutomationProperties.Practice.UseART = cbEnableArt.Checked;
                            item.AutomationProperties.Practice.CanART = cbEnableArt.Checked;
                        }
                    }
                }
            }
        }

        private void cbEnableFixArt_CheckedChanged(object sender, EventArgs e)
        {
            Practice currentpractice = (Practice)cmbPractices.SelectedItem;
            // Also raised when RefreshDatasource assigns Checked, which writes the loaded value
            // back.
            currentpractice.UseFixART = cbEnableFixArt.Checked;
        }

        /// <summary>
        /// Stores the displayed text of the choice. The empty entry stores an empty string.
        /// </summary>
        private void cmb_CustomField_SelectedIndexChanged(object sender, EventArgs e)
        {
            Practice currentpractice = (Practice)cmbPractices.SelectedItem;
            currentpractice.UserFieldNameDisplay = cmb_CustomField.SelectedItem.ToString();
        }



        /// <summary>
        /// The hide-if-no-PO option follows Visible only while an items practice is selected.
        /// </summary>
        private void cbVisible_CheckedChanged(object sender, EventArgs e)
        {

            // A null selection fails the is test, so nothing changes.
            if ((Practice)cmbPractices.SelectedItem is InvoiceItemsPractice)
            {

                if (cbVisible.Checked == true)
                {
                    cbHideTableNonPO.Enabled = true;
                }
                else
                {
                    cbHideTableNonPO.Enabled = false;
                }
            }
        }

        private ComboBox cmbDefaultValue;
        private CheckBox cbHideTableNonPO;

        /// <summary>
        /// Also releases the components container created in InitializeComponent.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the control tree. OK returns DialogResult.OK without a click handler, so writing
        /// back the shown field depends on OkActions. Both trees get placeholder nodes, cmbControl
        /// and cmbPractices get string entries, and the data type, separate-line and method-manager
        /// controls start hidden. The positions feed InitDialog's arithmetic: cbEnableArt at y 53
        /// with height 17, panelMethodSettings at y 139 with height 195, and panel2 at y 86. The
        /// tab order box allows 0 to 10000.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("Node1");
            System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("Node0", new System.Windows.Forms.TreeNode[] { treeNode1 });
            System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode("Node1");
            System.Windows.Forms.TreeNode treeNode4 = new System.Windows.Forms.TreeNode("Node0", new System.Windows.Forms.TreeNode[] { treeNode3 });
            this.OkButton = new System.Windows.Forms.Button();
            this.Cancelbutton = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.cmbDefaultValue = new System.Windows.Forms.ComboBox();
            this.OutputFieldDataControl = new System.Windows.Forms.UserControl();
            this.label3 = new System.Windows.Forms.Label();
            this.txtFieldName = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.txtDefaultValue = new System.Windows.Forms.TextBox();
            this.cbNotNull = new System.Windows.Forms.CheckBox();
            this.cmbDataType = new System.Windows.Forms.ComboBox();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.cbHideTableNonPO = new System.Windows.Forms.CheckBox();
            this.OutputFieldPresentationControl = new System.Windows.Forms.UserControl();
            this.linkChangePresentationLayout = new System.Windows.Forms.LinkLabel();
            this.txtTabOrder = new System.Windows.Forms.NumericUpDown();
            this.lblTabOrder = new System.Windows.Forms.Label();
            this.cbVisible = new System.Windows.Forms.CheckBox();
            this.cbDisplayInSeparateLine = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.cmbControl = new System.Windows.Forms.ComboBox();
            this.cbReadOnly = new System.Windows.Forms.CheckBox();
            this.txtDisplayName = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.uc_Automation = new System.Windows.Forms.UserControl();
            this.cmb_CustomField = new System.Windows.Forms.ComboBox();
            this.lbl_CustomField = new System.Windows.Forms.Label();
            this.cmbPractices = new System.Windows.Forms.ComboBox();
            this.cbEnableFixArt = new System.Windows.Forms.CheckBox();
            this.cbEnableArt = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this.panelMethodSettings = new System.Windows.Forms.Panel();
            this.linkPracticeManager = new System.Windows.Forms.LinkLabel();
            this.lblCreateCustomMethod = new System.Windows.Forms.LinkLabel();
            this.groupBoxGeneralDataProperties = new System.Windows.Forms.GroupBox();
            this.ruleTree = new System.Windows.Forms.TreeView();
            this.panel2 = new System.Windows.Forms.Panel();
            this.tabControl3 = new System.Windows.Forms.TabControl();
            this.tabPage_Fields = new System.Windows.Forms.TabPage();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.lnkAddFieldGroup = new System.Windows.Forms.LinkLabel();
            this.fieldTree = new System.Windows.Forms.TreeView();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.feldOderGruppeHinzufügenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.gruppeHinzufügenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.löschenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.label9 = new System.Windows.Forms.Label();
            this.lnkAddField = new System.Windows.Forms.LinkLabel();
            this.lnkRemoveField = new System.Windows.Forms.LinkLabel();
            this.tabPage_Rules = new System.Windows.Forms.TabPage();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.lnkRemoveRuleFromField = new System.Windows.Forms.LinkLabel();
            this.lnkAssignRule = new System.Windows.Forms.LinkLabel();
            this.lnkRemoveRule = new System.Windows.Forms.LinkLabel();
            this.label7 = new System.Windows.Forms.Label();
            this.lnkAddRule = new System.Windows.Forms.LinkLabel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lbl_TestResult = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.tb_TestValue = new System.Windows.Forms.TextBox();
            this.fieldSequence = new DrabeTix.Data.Xml.Norm.Design.FieldSequence();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.OutputFieldDataControl.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.OutputFieldPresentationControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtTabOrder)).BeginInit();
            this.tabPage4.SuspendLayout();
            this.uc_Automation.SuspendLayout();
            this.panel2.SuspendLayout();
            this.tabControl3.SuspendLayout();
            this.tabPage_Fields.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.tabPage_Rules.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // OkButton
            // 
            this.OkButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OkButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.OkButton.Location = new System.Drawing.Point(579, 558);
            this.OkButton.Name = "OkButton";
            this.OkButton.Size = new System.Drawing.Size(75, 23);
            this.OkButton.TabIndex = 3;
            this.OkButton.Text = "OK";
            this.OkButton.UseVisualStyleBackColor = true;
            // 
            // Cancelbutton
            // 
            this.Cancelbutton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.Cancelbutton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancelbutton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Cancelbutton.Location = new System.Drawing.Point(664, 558);
            this.Cancelbutton.Name = "Cancelbutton";
            this.Cancelbutton.Size = new System.Drawing.Size(75, 23);
            this.Cancelbutton.TabIndex = 4;
            this.Cancelbutton.Text = "Cancel";
            this.Cancelbutton.UseVisualStyleBackColor = true;
            this.Cancelbutton.Click += new System.EventHandler(this.Cancelbutton_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage4);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.ShowToolTips = true;
            this.tabControl1.Size = new System.Drawing.Size(476, 416);
            this.tabControl1.TabIndex = 5;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.cmbDefaultValue);
            this.tabPage1.Controls.Add(this.OutputFieldDataControl);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Size = new System.Drawing.Size(468, 390);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Data";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // cmbDefaultValue
            // 
            this.cmbDefaultValue.FormattingEnabled = true;
            this.cmbDefaultValue.Location = new System.Drawing.Point(103, 72);
            this.cmbDefaultValue.Name = "cmbDefaultValue";
            this.cmbDefaultValue.Size = new System.Drawing.Size(135, 21);
            this.cmbDefaultValue.TabIndex = 1;
            this.cmbDefaultValue.Visible = false;
            this.cmbDefaultValue.DropDown += new System.EventHandler(this.cmbDefaultValue_DropDown);
            // 
            // uc_Data
            // 
            this.OutputFieldDataControl.Controls.Add(this.label3);
            this.OutputFieldDataControl.Controls.Add(this.txtFieldName);
            this.OutputFieldDataControl.Controls.Add(this.label2);
            this.OutputFieldDataControl.Controls.Add(this.label1);
            this.OutputFieldDataControl.Controls.Add(this.txtDefaultValue);
            this.OutputFieldDataControl.Controls.Add(this.cbNotNull);
            this.OutputFieldDataControl.Controls.Add(this.cmbDataType);
            this.OutputFieldDataControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.OutputFieldDataControl.Location = new System.Drawing.Point(0, 0);
            this.OutputFieldDataControl.Name = "uc_Data";
            this.OutputFieldDataControl.Size = new System.Drawing.Size(468, 390);
            this.OutputFieldDataControl.TabIndex = 0;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label3.Location = new System.Drawing.Point(6, 76);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(73, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Default value:";
            // 
            // txtFieldName
            // 
            this.txtFieldName.Location = new System.Drawing.Point(103, 20);
            this.txtFieldName.Name = "txtFieldName";
            this.txtFieldName.Size = new System.Drawing.Size(135, 20);
            this.txtFieldName.TabIndex = 1;
            this.toolTip1.SetToolTip(this.txtFieldName, "A Field with this name already exist!");
            this.txtFieldName.Validating += new System.ComponentModel.CancelEventHandler(this.txtFieldName_Validating);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label2.Location = new System.Drawing.Point(6, 49);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(56, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Data type:";
            this.label2.Visible = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label1.Location = new System.Drawing.Point(6, 23);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(61, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Field name:";
            // 
            // txtDefaultValue
            // 
            this.txtDefaultValue.Location = new System.Drawing.Point(103, 73);
            this.txtDefaultValue.Name = "txtDefaultValue";
            this.txtDefaultValue.Size = new System.Drawing.Size(135, 20);
            this.txtDefaultValue.TabIndex = 5;
            // 
            // cbNotNull
            // 
            this.cbNotNull.AutoSize = true;
            this.cbNotNull.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.cbNotNull.Location = new System.Drawing.Point(103, 99);
            this.cbNotNull.Name = "cbNotNull";
            this.cbNotNull.Size = new System.Drawing.Size(130, 17);
            this.cbNotNull.TabIndex = 6;
            this.cbNotNull.Text = "Field cannot be empty";
            this.cbNotNull.UseVisualStyleBackColor = true;
            // 
            // cmbDataType
            // 
            this.cmbDataType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDataType.FormattingEnabled = true;
            this.cmbDataType.Items.AddRange(new object[] {
            "String",
            "Decimal",
            "Date",
            "Table"});
            this.cmbDataType.Location = new System.Drawing.Point(103, 46);
            this.cmbDataType.Name = "cmbDataType";
            this.cmbDataType.Size = new System.Drawing.Size(135, 21);
            this.cmbDataType.TabIndex = 3;
            this.cmbDataType.Visible = false;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.cbHideTableNonPO);
            this.tabPage2.Controls.Add(this.OutputFieldPresentationControl);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(468, 390);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Presentation";
            this.tabPage2.ToolTipText = "How to present the selected field in validation";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // cbHideTableNonPO
            // 
            this.cbHideTableNonPO.AutoSize = true;
            this.cbHideTableNonPO.Location = new System.Drawing.Point(188, 22);
            this.cbHideTableNonPO.Name = "cbHideTableNonPO";
            this.cbHideTableNonPO.Size = new System.Drawing.Size(115, 17);
            this.cbHideTableNonPO.TabIndex = 1;
            this.cbHideTableNonPO.Text = "Hide table if no PO";
            this.cbHideTableNonPO.UseVisualStyleBackColor = true;
            this.cbHideTableNonPO.Visible = false;
            // 
            // uc_Presentation
            // 
            this.OutputFieldPresentationControl.Controls.Add(this.linkChangePresentationLayout);
            this.OutputFieldPresentationControl.Controls.Add(this.txtTabOrder);
            this.OutputFieldPresentationControl.Controls.Add(this.lblTabOrder);
            this.OutputFieldPresentationControl.Controls.Add(this.cbVisible);
            this.OutputFieldPresentationControl.Controls.Add(this.cbDisplayInSeparateLine);
            this.OutputFieldPresentationControl.Controls.Add(this.panel1);
            this.OutputFieldPresentationControl.Controls.Add(this.cmbControl);
            this.OutputFieldPresentationControl.Controls.Add(this.cbReadOnly);
            this.OutputFieldPresentationControl.Controls.Add(this.txtDisplayName);
            this.OutputFieldPresentationControl.Controls.Add(this.label4);
            this.OutputFieldPresentationControl.Controls.Add(this.label6);
            this.OutputFieldPresentationControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.OutputFieldPresentationControl.Location = new System.Drawing.Point(3, 3);
            this.OutputFieldPresentationControl.Name = "uc_Presentation";
            this.OutputFieldPresentationControl.Size = new System.Drawing.Size(462, 384);
            this.OutputFieldPresentationControl.TabIndex = 0;
            // 
            // linkChangePresentationLayout
            // 
            this.linkChangePresentationLayout.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.linkChangePresentationLayout.AutoSize = true;
            this.linkChangePresentationLayout.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.linkChangePresentationLayout.Location = new System.Drawing.Point(6, 591);
            this.linkChangePresentationLayout.Name = "linkChangePresentationLayout";
            this.linkChangePresentationLayout.Size = new System.Drawing.Size(145, 13);
            this.linkChangePresentationLayout.TabIndex = 14;
            this.linkChangePresentationLayout.TabStop = true;
            this.linkChangePresentationLayout.Text = "Change presentation layout...";
            this.linkChangePresentationLayout.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkChangePresentationLayout_LinkClicked);
            // 
            // txtTabOrder
            // 
            this.txtTabOrder.Location = new System.Drawing.Point(90, 68);
            this.txtTabOrder.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.txtTabOrder.Name = "txtTabOrder";
            this.txtTabOrder.Size = new System.Drawing.Size(74, 20);
            this.txtTabOrder.TabIndex = 13;
            // 
            // lblTabOrder
            // 
            this.lblTabOrder.AutoSize = true;
            this.lblTabOrder.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblTabOrder.Location = new System.Drawing.Point(6, 71);
            this.lblTabOrder.Name = "lblTabOrder";
            this.lblTabOrder.Size = new System.Drawing.Size(56, 13);
            this.lblTabOrder.TabIndex = 12;
            this.lblTabOrder.Text = "Tab order:";
            // 
            // cbVisible
            // 
            this.cbVisible.AutoSize = true;
            this.cbVisible.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.cbVisible.Location = new System.Drawing.Point(90, 19);
            this.cbVisible.Name = "cbVisible";
            this.cbVisible.Size = new System.Drawing.Size(56, 17);
            this.cbVisible.TabIndex = 10;
            this.cbVisible.Text = "Visible";
            this.cbVisible.UseVisualStyleBackColor = true;
            // 
            // cbDisplayInSeparateLine
            // 
            this.cbDisplayInSeparateLine.AutoSize = true;
            this.cbDisplayInSeparateLine.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.cbDisplayInSeparateLine.Location = new System.Drawing.Point(185, 19);
            this.cbDisplayInSeparateLine.Name = "cbDisplayInSeparateLine";
            this.cbDisplayInSeparateLine.Size = new System.Drawing.Size(134, 17);
            this.cbDisplayInSeparateLine.TabIndex = 6;
            this.cbDisplayInSeparateLine.Text = "Display in separate line";
            this.cbDisplayInSeparateLine.UseVisualStyleBackColor = true;
            this.cbDisplayInSeparateLine.Visible = false;
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Location = new System.Drawing.Point(0, 144);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(462, 240);
            this.panel1.TabIndex = 9;
            // 
            // cmbControl
            // 
            this.cmbControl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbControl.FormattingEnabled = true;
            this.cmbControl.Items.AddRange(new object[] {
            "Checkbox",
            "Combobox",
            "LookupList",
            "Textbox"});
            this.cmbControl.Location = new System.Drawing.Point(90, 117);
            this.cmbControl.Name = "cmbControl";
            this.cmbControl.Size = new System.Drawing.Size(188, 21);
            this.cmbControl.TabIndex = 8;
            this.cmbControl.SelectedIndexChanged += new System.EventHandler(this.cmbControl_SelectedIndexChanged);
            // 
            // cbReadOnly
            // 
            this.cbReadOnly.AutoSize = true;
            this.cbReadOnly.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.cbReadOnly.Location = new System.Drawing.Point(90, 94);
            this.cbReadOnly.Name = "cbReadOnly";
            this.cbReadOnly.Size = new System.Drawing.Size(74, 17);
            this.cbReadOnly.TabIndex = 5;
            this.cbReadOnly.Text = "Read only";
            this.cbReadOnly.UseVisualStyleBackColor = true;
            // 
            // txtDisplayName
            // 
            this.txtDisplayName.Location = new System.Drawing.Point(90, 42);
            this.txtDisplayName.Name = "txtDisplayName";
            this.txtDisplayName.Size = new System.Drawing.Size(188, 20);
            this.txtDisplayName.TabIndex = 2;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label4.Location = new System.Drawing.Point(6, 45);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(73, 13);
            this.label4.TabIndex = 1;
            this.label4.Text = "Display name:";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label6.Location = new System.Drawing.Point(6, 120);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(43, 13);
            this.label6.TabIndex = 7;
            this.label6.Text = "Control:";
            // 
            // tabPage4
            // 
            this.tabPage4.Controls.Add(this.uc_Automation);
            this.tabPage4.Location = new System.Drawing.Point(4, 22);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Size = new System.Drawing.Size(468, 390);
            this.tabPage4.TabIndex = 2;
            this.tabPage4.Text = "Automation";
            this.tabPage4.UseVisualStyleBackColor = true;
            // 
            // uc_Automation
            // 
            this.uc_Automation.Controls.Add(this.cmb_CustomField);
            this.uc_Automation.Controls.Add(this.lbl_CustomField);
            this.uc_Automation.Controls.Add(this.cmbPractices);
            this.uc_Automation.Controls.Add(this.cbEnableFixArt);
            this.uc_Automation.Controls.Add(this.cbEnableArt);
            this.uc_Automation.Controls.Add(this.label5);
            this.uc_Automation.Controls.Add(this.panelMethodSettings);
            this.uc_Automation.Controls.Add(this.linkPracticeManager);
            this.uc_Automation.Controls.Add(this.lblCreateCustomMethod);
            this.uc_Automation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uc_Automation.Location = new System.Drawing.Point(0, 0);
            this.uc_Automation.Name = "uc_Automation";
            this.uc_Automation.Padding = new System.Windows.Forms.Padding(3);
            this.uc_Automation.Size = new System.Drawing.Size(468, 390);
            this.uc_Automation.TabIndex = 3;
            // 
            // cmb_CustomField
            // 
            this.cmb_CustomField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmb_CustomField.FormattingEnabled = true;
            this.cmb_CustomField.Location = new System.Drawing.Point(108, 99);
            this.cmb_CustomField.Name = "cmb_CustomField";
            this.cmb_CustomField.Size = new System.Drawing.Size(177, 21);
            this.cmb_CustomField.TabIndex = 6;
            this.cmb_CustomField.SelectedIndexChanged += new System.EventHandler(this.cmb_CustomField_SelectedIndexChanged);
            // 
            // lbl_CustomField
            // 
            this.lbl_CustomField.AutoSize = true;
            this.lbl_CustomField.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lbl_CustomField.Location = new System.Drawing.Point(6, 102);
            this.lbl_CustomField.Name = "lbl_CustomField";
            this.lbl_CustomField.Size = new System.Drawing.Size(88, 13);
            this.lbl_CustomField.TabIndex = 7;
            this.lbl_CustomField.Text = "Use custom field:";
            // 
            // cmbPractices
            // 
            this.cmbPractices.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPractices.FormattingEnabled = true;
            this.cmbPractices.Items.AddRange(new object[] {
            "ACT",
            "ART",
            "InvoiceDate",
            "InvoiceNumber",
            "InvoiceTotalAmount",
            "SnapMatch"});
            this.cmbPractices.Location = new System.Drawing.Point(108, 26);
            this.cmbPractices.Name = "cmbPractices";
            this.cmbPractices.Size = new System.Drawing.Size(177, 21);
            this.cmbPractices.TabIndex = 2;
            this.cmbPractices.DropDown += new System.EventHandler(this.cmbPractices_DropDown);
            this.cmbPractices.SelectedIndexChanged += new System.EventHandler(this.cmbPractices_SelectedIndexChanged);
            // 
            // cbEnableFixArt
            // 
            this.cbEnableFixArt.AutoSize = true;
            this.cbEnableFixArt.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.cbEnableFixArt.Location = new System.Drawing.Point(108, 76);
            this.cbEnableFixArt.Name = "cbEnableFixArt";
            this.cbEnableFixArt.Size = new System.Drawing.Size(181, 17);
            this.cbEnableFixArt.TabIndex = 5;
            this.cbEnableFixArt.Text = "Enable training of constant value";
            this.cbEnableFixArt.UseVisualStyleBackColor = true;
            this.cbEnableFixArt.CheckedChanged += new System.EventHandler(this.cbEnableFixArt_CheckedChanged);
            // 
            // cbEnableArt
            // 
            this.cbEnableArt.AutoSize = true;
            this.cbEnableArt.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.cbEnableArt.Location = new System.Drawing.Point(108, 53);
            this.cbEnableArt.Name = "cbEnableArt";
            this.cbEnableArt.Size = new System.Drawing.Size(213, 17);
            this.cbEnableArt.TabIndex = 4;
            this.cbEnableArt.Text = "Enable adaptive recognition technology";
            this.cbEnableArt.UseVisualStyleBackColor = true;
            this.cbEnableArt.CheckedChanged += new System.EventHandler(this.cbEnableArt_CheckedChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label5.Location = new System.Drawing.Point(6, 29);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(46, 13);
            this.label5.TabIndex = 1;
            this.label5.Text = "Method:";
            // 
            // panelMethodSettings
            // 
            this.panelMethodSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelMethodSettings.Location = new System.Drawing.Point(0, 139);
            this.panelMethodSettings.Name = "panelMethodSettings";
            this.panelMethodSettings.Size = new System.Drawing.Size(461, 195);
            this.panelMethodSettings.TabIndex = 5;
            // 
            // linkPracticeManager
            // 
            this.linkPracticeManager.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.linkPracticeManager.AutoSize = true;
            this.linkPracticeManager.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.linkPracticeManager.Location = new System.Drawing.Point(213, 357);
            this.linkPracticeManager.Name = "linkPracticeManager";
            this.linkPracticeManager.Size = new System.Drawing.Size(124, 13);
            this.linkPracticeManager.TabIndex = 6;
            this.linkPracticeManager.TabStop = true;
            this.linkPracticeManager.Text = "Open method manager...";
            this.linkPracticeManager.Visible = false;
            this.linkPracticeManager.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkPracticeManager_LinkClicked);
            // 
            // lblCreateCustomMethod
            // 
            this.lblCreateCustomMethod.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblCreateCustomMethod.AutoSize = true;
            this.lblCreateCustomMethod.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblCreateCustomMethod.Location = new System.Drawing.Point(10, 357);
            this.lblCreateCustomMethod.Name = "lblCreateCustomMethod";
            this.lblCreateCustomMethod.Size = new System.Drawing.Size(128, 13);
            this.lblCreateCustomMethod.TabIndex = 3;
            this.lblCreateCustomMethod.TabStop = true;
            this.lblCreateCustomMethod.Text = "Create rule-based method";
            this.lblCreateCustomMethod.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblCreateCustomMethod_LinkClicked);
            // 
            // groupBoxGeneralDataProperties
            // 
            this.groupBoxGeneralDataProperties.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxGeneralDataProperties.Location = new System.Drawing.Point(12, 12);
            this.groupBoxGeneralDataProperties.Name = "groupBoxGeneralDataProperties";
            this.groupBoxGeneralDataProperties.Size = new System.Drawing.Size(730, 74);
            this.groupBoxGeneralDataProperties.TabIndex = 0;
            this.groupBoxGeneralDataProperties.TabStop = false;
            this.groupBoxGeneralDataProperties.Text = "General";
            // 
            // ruleTree
            // 
            this.ruleTree.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ruleTree.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.ruleTree.Location = new System.Drawing.Point(3, 3);
            this.ruleTree.Name = "ruleTree";
            treeNode1.Name = "Node1";
            treeNode1.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            treeNode1.Text = "Node1";
            treeNode2.Name = "Node0";
            treeNode2.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            treeNode2.Text = "Node0";
            this.ruleTree.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode2});
            this.ruleTree.Size = new System.Drawing.Size(231, 318);
            this.ruleTree.TabIndex = 0;
            this.ruleTree.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.ruleTree_NodeMouseClick);
            this.ruleTree.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.ruleTree_NodeMouseDoubleClick);
            // 
            // panel2
            // 
            this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel2.Controls.Add(this.tabControl3);
            this.panel2.Location = new System.Drawing.Point(0, 86);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(739, 452);
            this.panel2.TabIndex = 1;
            // 
            // tabControl3
            // 
            this.tabControl3.Controls.Add(this.tabPage_Fields);
            this.tabControl3.Controls.Add(this.tabPage_Rules);
            this.tabControl3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl3.Location = new System.Drawing.Point(0, 0);
            this.tabControl3.Name = "tabControl3";
            this.tabControl3.SelectedIndex = 0;
            this.tabControl3.Size = new System.Drawing.Size(739, 452);
            this.tabControl3.TabIndex = 5;
            // 
            // tabPage_Fields
            // 
            this.tabPage_Fields.Controls.Add(this.splitContainer1);
            this.tabPage_Fields.Location = new System.Drawing.Point(4, 22);
            this.tabPage_Fields.Name = "tabPage_Fields";
            this.tabPage_Fields.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage_Fields.Size = new System.Drawing.Size(731, 426);
            this.tabPage_Fields.TabIndex = 0;
            this.tabPage_Fields.Text = "Fields";
            this.tabPage_Fields.UseVisualStyleBackColor = true;
            // 
            // splitContainer1
            // 
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(3, 3);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.lnkAddFieldGroup);
            this.splitContainer1.Panel1.Controls.Add(this.fieldTree);
            this.splitContainer1.Panel1.Controls.Add(this.label9);
            this.splitContainer1.Panel1.Controls.Add(this.lnkAddField);
            this.splitContainer1.Panel1.Controls.Add(this.lnkRemoveField);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.tabControl1);
            this.splitContainer1.Size = new System.Drawing.Size(725, 420);
            this.splitContainer1.SplitterDistance = 241;
            this.splitContainer1.TabIndex = 0;
            // 
            // lnkAddFieldGroup
            // 
            this.lnkAddFieldGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lnkAddFieldGroup.AutoSize = true;
            this.lnkAddFieldGroup.Enabled = false;
            this.lnkAddFieldGroup.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lnkAddFieldGroup.Location = new System.Drawing.Point(3, 361);
            this.lnkAddFieldGroup.Name = "lnkAddFieldGroup";
            this.lnkAddFieldGroup.Size = new System.Drawing.Size(56, 13);
            this.lnkAddFieldGroup.TabIndex = 3;
            this.lnkAddFieldGroup.TabStop = true;
            this.lnkAddFieldGroup.Text = "Add group";
            this.lnkAddFieldGroup.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkAddFieldGroup_LinkClicked);
            // 
            // fieldTree
            // 
            this.fieldTree.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.fieldTree.ContextMenuStrip = this.contextMenuStrip1;
            this.fieldTree.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.fieldTree.FullRowSelect = true;
            this.fieldTree.HideSelection = false;
            this.fieldTree.Location = new System.Drawing.Point(3, 3);
            this.fieldTree.Name = "fieldTree";
            treeNode3.Name = "Node1";
            treeNode3.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            treeNode3.Text = "Node1";
            treeNode4.Name = "Node0";
            treeNode4.NodeFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            treeNode4.Text = "Node0";
            this.fieldTree.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode4});
            this.fieldTree.Size = new System.Drawing.Size(231, 301);
            this.fieldTree.TabIndex = 0;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.feldOderGruppeHinzufügenToolStripMenuItem,
            this.gruppeHinzufügenToolStripMenuItem,
            this.toolStripMenuItem1,
            this.löschenToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(132, 76);
            // 
            // feldOderGruppeHinzufügenToolStripMenuItem
            // 
            this.feldOderGruppeHinzufügenToolStripMenuItem.Enabled = false;
            this.feldOderGruppeHinzufügenToolStripMenuItem.Name = "feldOderGruppeHinzufügenToolStripMenuItem";
            this.feldOderGruppeHinzufügenToolStripMenuItem.Size = new System.Drawing.Size(131, 22);
            this.feldOderGruppeHinzufügenToolStripMenuItem.Text = "Add field";
            this.feldOderGruppeHinzufügenToolStripMenuItem.Click += new System.EventHandler(this.feldOderGruppeHinzufügenToolStripMenuItem_Click);
            // 
            // gruppeHinzufügenToolStripMenuItem
            // 
            this.gruppeHinzufügenToolStripMenuItem.Enabled = false;
            this.gruppeHinzufügenToolStripMenuItem.Name = "gruppeHinzufügenToolStripMenuItem";
            this.gruppeHinzufügenToolStripMenuItem.Size = new System.Drawing.Size(131, 22);
            this.gruppeHinzufügenToolStripMenuItem.Text = "Add group";
            this.gruppeHinzufügenToolStripMenuItem.Click += new System.EventHandler(this.gruppeHinzufügenToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(128, 6);
            // 
            // löschenToolStripMenuItem
            // 
            this.löschenToolStripMenuItem.Enabled = false;
            this.löschenToolStripMenuItem.Name = "löschenToolStripMenuItem";
            this.löschenToolStripMenuItem.Size = new System.Drawing.Size(131, 22);
            this.löschenToolStripMenuItem.Text = "Delete";
            // 
            // label9
            // 
            this.label9.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label9.AutoSize = true;
            this.label9.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.label9.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label9.Location = new System.Drawing.Point(3, 325);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(49, 13);
            this.label9.TabIndex = 1;
            this.label9.Text = "Actions";
            // 
            // lnkAddField
            // 
            this.lnkAddField.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lnkAddField.Enabled = false;
            this.lnkAddField.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lnkAddField.Location = new System.Drawing.Point(3, 343);
            this.lnkAddField.Name = "lnkAddField";
            this.lnkAddField.Size = new System.Drawing.Size(60, 13);
            this.lnkAddField.TabIndex = 2;
            this.lnkAddField.TabStop = true;
            this.lnkAddField.Text = "Add field";
            this.lnkAddField.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkAddField_LinkClicked);
            // 
            // lnkRemoveField
            // 
            this.lnkRemoveField.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lnkRemoveField.AutoSize = true;
            this.lnkRemoveField.Enabled = false;
            this.lnkRemoveField.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lnkRemoveField.Location = new System.Drawing.Point(3, 379);
            this.lnkRemoveField.Name = "lnkRemoveField";
            this.lnkRemoveField.Size = new System.Drawing.Size(92, 13);
            this.lnkRemoveField.TabIndex = 4;
            this.lnkRemoveField.TabStop = true;
            this.lnkRemoveField.Text = "Delete field/group";
            this.lnkRemoveField.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkRemoveField_LinkClicked);
            // 
            // tabPage_Rules
            // 
            this.tabPage_Rules.Controls.Add(this.splitContainer2);
            this.tabPage_Rules.Location = new System.Drawing.Point(4, 22);
            this.tabPage_Rules.Name = "tabPage_Rules";
            this.tabPage_Rules.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage_Rules.Size = new System.Drawing.Size(731, 426);
            this.tabPage_Rules.TabIndex = 1;
            this.tabPage_Rules.Text = "Rules";
            this.tabPage_Rules.UseVisualStyleBackColor = true;
            // 
            // splitContainer2
            // 
            this.splitContainer2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(3, 3);
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.lnkRemoveRuleFromField);
            this.splitContainer2.Panel1.Controls.Add(this.lnkAssignRule);
            this.splitContainer2.Panel1.Controls.Add(this.lnkRemoveRule);
            this.splitContainer2.Panel1.Controls.Add(this.label7);
            this.splitContainer2.Panel1.Controls.Add(this.lnkAddRule);
            this.splitContainer2.Panel1.Controls.Add(this.ruleTree);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.groupBox1);
            this.splitContainer2.Panel2.Controls.Add(this.fieldSequence);
            this.splitContainer2.Size = new System.Drawing.Size(725, 420);
            this.splitContainer2.SplitterDistance = 241;
            this.splitContainer2.TabIndex = 0;
            // 
            // lnkRemoveRuleFromField
            // 
            this.lnkRemoveRuleFromField.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lnkRemoveRuleFromField.AutoSize = true;
            this.lnkRemoveRuleFromField.Enabled = false;
            this.lnkRemoveRuleFromField.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lnkRemoveRuleFromField.Location = new System.Drawing.Point(3, 379);
            this.lnkRemoveRuleFromField.Name = "lnkRemoveRuleFromField";
            this.lnkRemoveRuleFromField.Size = new System.Drawing.Size(112, 13);
            this.lnkRemoveRuleFromField.TabIndex = 10;
            this.lnkRemoveRuleFromField.TabStop = true;
            this.lnkRemoveRuleFromField.Text = "Remove field from rule";
            // 
            // lnkAssignRule
            // 
            this.lnkAssignRule.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lnkAssignRule.AutoSize = true;
            this.lnkAssignRule.Enabled = false;
            this.lnkAssignRule.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lnkAssignRule.Location = new System.Drawing.Point(3, 361);
            this.lnkAssignRule.Name = "lnkAssignRule";
            this.lnkAssignRule.Size = new System.Drawing.Size(113, 13);
            this.lnkAssignRule.TabIndex = 9;
            this.lnkAssignRule.TabStop = true;
            this.lnkAssignRule.Text = "Assign rule to a field ...";
            // 
            // lnkRemoveRule
            // 
            this.lnkRemoveRule.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lnkRemoveRule.AutoSize = true;
            this.lnkRemoveRule.Enabled = false;
            this.lnkRemoveRule.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lnkRemoveRule.Location = new System.Drawing.Point(3, 397);
            this.lnkRemoveRule.Name = "lnkRemoveRule";
            this.lnkRemoveRule.Size = new System.Drawing.Size(58, 13);
            this.lnkRemoveRule.TabIndex = 8;
            this.lnkRemoveRule.TabStop = true;
            this.lnkRemoveRule.Text = "Delete rule";
            // 
            // label7
            // 
            this.label7.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.label7.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label7.Location = new System.Drawing.Point(3, 325);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(49, 13);
            this.label7.TabIndex = 5;
            this.label7.Text = "Actions";
            // 
            // lnkAddRule
            // 
            this.lnkAddRule.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lnkAddRule.Enabled = false;
            this.lnkAddRule.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lnkAddRule.Location = new System.Drawing.Point(3, 343);
            this.lnkAddRule.Name = "lnkAddRule";
            this.lnkAddRule.Size = new System.Drawing.Size(60, 13);
            this.lnkAddRule.TabIndex = 6;
            this.lnkAddRule.TabStop = true;
            this.lnkAddRule.Text = "Add rule ...";
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.lbl_TestResult);
            this.groupBox1.Controls.Add(this.label11);
            this.groupBox1.Controls.Add(this.label10);
            this.groupBox1.Controls.Add(this.tb_TestValue);
            this.groupBox1.Location = new System.Drawing.Point(0, 325);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(475, 93);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Ruletest";
            // 
            // lbl_TestResult
            // 
            this.lbl_TestResult.AutoSize = true;
            this.lbl_TestResult.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lbl_TestResult.Location = new System.Drawing.Point(69, 57);
            this.lbl_TestResult.Name = "lbl_TestResult";
            this.lbl_TestResult.Size = new System.Drawing.Size(0, 13);
            this.lbl_TestResult.TabIndex = 3;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label11.Location = new System.Drawing.Point(6, 57);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(59, 13);
            this.label11.TabIndex = 2;
            this.label11.Text = "Test result:";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label10.Location = new System.Drawing.Point(6, 24);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(60, 13);
            this.label10.TabIndex = 1;
            this.label10.Text = "Test value:";
            // 
            // tb_TestValue
            // 
            this.tb_TestValue.Location = new System.Drawing.Point(72, 21);
            this.tb_TestValue.Name = "tb_TestValue";
            this.tb_TestValue.Size = new System.Drawing.Size(100, 20);
            this.tb_TestValue.TabIndex = 0;
            this.tb_TestValue.TextChanged += new System.EventHandler(this.tb_TextValue_TextChanged);
            // 
            // fieldSequence
            // 
            this.fieldSequence.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.fieldSequence.Idts = null;
            this.fieldSequence.Location = new System.Drawing.Point(0, 3);
            this.fieldSequence.Name = "fieldSequence";
            this.fieldSequence.NormFields = null;
            this.fieldSequence.Size = new System.Drawing.Size(475, 318);
            this.fieldSequence.TabIndex = 0;
            // 
            // toolTip1
            // 
            this.toolTip1.ShowAlways = true;
            // 
            // OutputChannelDialog
            // 
            this.AcceptButton = this.OkButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.Cancelbutton;
            this.ClientSize = new System.Drawing.Size(751, 593);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.Cancelbutton);
            this.Controls.Add(this.groupBoxGeneralDataProperties);
            this.Controls.Add(this.OkButton);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(568, 524);
            this.Name = "OutputChannelDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.OutputFieldDataControl.ResumeLayout(false);
            this.OutputFieldDataControl.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.OutputFieldPresentationControl.ResumeLayout(false);
            this.OutputFieldPresentationControl.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtTabOrder)).EndInit();
            this.tabPage4.ResumeLayout(false);
            this.uc_Automation.ResumeLayout(false);
            this.uc_Automation.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.tabControl3.ResumeLayout(false);
            this.tabPage_Fields.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.contextMenuStrip1.ResumeLayout(false);
            this.tabPage_Rules.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel1.PerformLayout();
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
