/*
 * Keeps a lookup-list field whose candidate address entries come from a data-pool table, and keeps
 * the chosen entry, the field value and dependent fields in step. FillFromPool turns every other
 * table row into a LookupAddressField laid out by the display format, pairs it with the row that
 * follows as its OCR row, picks the current entry by matching the field value, and can sort the
 * list. A combo box hooked up by SetControl drives selection. A change of selection sets Value and
 * fills dependent fields. When focus leaves with text that differs from the current entry, a new
 * row pair goes into the model table and the list is rebuilt. A placeholder entry stands in when
 * nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DrabeTix.Data.Xml;
using DrabeTix.Diagnostics.Tracing;
using Microsoft.Practices.Unity;
using DalmeVia.Common;
using Table = DrabeTix.Data.Xml.Table;

namespace Lorvidex.Data
{
    /// <summary>
    /// Plain list item whose error flag is set for any DataState other than Valid.
    /// </summary>
    public class LBListItem
    {
        public string LBItemText { get; set; }

        public bool LBItemError { get; set; }

        public bool LBItemIsSelected { get; set; }

        public LBListItem(string text, DataState state)
        {
            this.LBItemText = text;

            if (state == DataState.Valid)
            {
                this.LBItemError = false;
            }
            else
            {
                this.LBItemError = true;
            }
        }

        /// <summary>
        /// Returns the display text, so list controls that fall back to ToString show it.
        /// </summary>
        public override string ToString()
        {
            return LBItemText;
        }
    }


    public class LookupAddressBusinessField : XmlBusinessField
    {
        private ITrace trace;
        /// <summary>
        /// Passed to FillFromPool as its sort switch when the combo box loses focus.
        /// </summary>
        private readonly bool bed;
        private AddressDisplayFormat displayFormat;
        /// <summary>
        /// Placeholder entry built once in the constructor and reused by SetCurrentAddressEmpty,
        /// which overwrites its TargetColumnValue each time it is inserted.
        /// </summary>
        private LookupAddressField emptyAddressField;
        private LookupAddressField currentAddress;
        /// <summary>
        /// Combo box set by SetControl and cleared by ReleaseControl; OnDeselected uses it to run
        /// the lost-focus logic.
        /// </summary>
        private FrameworkElement frel;
        /// <summary>
        /// Slot of this field's value within the '|'-joined value of its parent group field; -1
        /// means no group slot is kept.
        /// </summary>
        private readonly int groupIndex = -1;

        private ITrace Trace
        {
            get
            {
                if (this.trace == null)
                {
                    this.trace = TraceManager.GetTracer(MethodBase.GetCurrentMethod().DeclaringType);
                }

                return this.trace;
            }
        }

        /// <summary>
        /// Replaced with a new collection by FillFromPool and by sorting, so bound views learn of
        /// the new list through the "Addresses" notification.
        /// </summary>
        public ObservableCollection<LookupAddressField> Addresses { get; private set; }
        
        public ObservableCollection<BusinessField> AssociatedFieldList { get; } = new ObservableCollection<BusinessField>();

        public LookupAddressField CurrentAddress
        {
            get => this.currentAddress;
            set
            {
                this.currentAddress = value;
                this.SendPropertyChanged("CurrentAddress");
            }
        }

        public override string Value
        {
            get => base.Value;
            set
            {
                // The group value is split, padded with empty slots and rejoined. Example:
                // groupIndex 2, group value "a|b" and value "x" give [a,b] → [a,b,""] → "a|b|x".
                // With an empty group value and groupIndex 1, the result is "|x".
                if (this.groupIndex >= 0)
                {
                    // The parent group field is found on the parent document by the output field's
                    // parent name.
                    var gf = ((Field)Model.ParentDocument).Fields[this.outputField.Parent.Name];
                    List<string> fvsarr;
                    if (string.IsNullOrEmpty(gf.Value))
                    {
                        fvsarr = new List<string>(gf.Fields.Count);
                    }
                    else
                    {
                        fvsarr = new List<string>(gf.Value.Split('|'));
                    }

                    while (fvsarr.Count - 1 < this.groupIndex)
                    {
                        fvsarr.Add("");
                    }

                    fvsarr[this.groupIndex] = value;
                    gf.Value = string.Join("|", fvsarr);
                }

                // Base value, model and change flag are set before the entry lookup, so
                // UpdateCurrentAddress matches against the new value.
                base.Value = value;
                this.Model.Value = value;
                this.valueChanged = true;
                // Addresses is null until the first FillFromPool. After that, a match also
                // refreshes dependent fields and highlight zones.
                if (this.Addresses != null)
                {
                    this.UpdateCurrentAddress(value, true);
                }

                this.SendPropertyChanged("Addresses");
                this.SendPropertyChanged("Value");
            }
        }

        public List<string> AssociatedFieldNames { get; } = new List<string>();
        
        public List<BusinessField> BusinessRowFields { get; set; } = new List<BusinessField>();

        public string ColumnName { get; }

        public LookupAddressBusinessField(IUnityContainer services, BusinessDocument parent, Field model, OutputField outputField, int grpIdx)
            : base(services, parent, null, model, outputField)
        {
            this.groupIndex = grpIdx;
            // The display format must be initialised before GenerateEmptyAddressField reads its
            // rows.
            this.ColumnName = this.OutputField.PresentationProperties.LookupListSettings.Column;
            this.displayFormat = new AddressDisplayFormat();
            this.displayFormat.Init(this.OutputField.PresentationProperties.LookupListSettings.DisplayFormat);
            this.GenerateEmptyAddressField();
            this.GenerateAssociatedFieldNames();
            // Height is one line for the list, half a line per display-format row (integer
            // division) and one per associated field. Example: 5 rows and 2 associated fields give
            // 1 + 2 + 2 = 5.
            this.raster.DesiredHeight = 1 + this.displayFormat.Rows.Count / 2 + this.AssociatedFieldNames.Count;
        }

        public void FillFromPool(Field LookupField, OutputGroup og)
        {
            Field anchor = new Field(LookupField.OwnerDataPool, "Anchor");
            Table tbl = new Table(LookupField.OwnerDataPool, "Table");

            TableRow tr1 = new TableRow(LookupField.OwnerDataPool);
            TableRow tr2 = new TableRow(LookupField.OwnerDataPool);
            tbl.Rows.Add(tr1);
            tbl.Rows.Add(tr2);
            foreach (OutputField of in og.Fields)
            {
                Field fold = (Field)((Field)this.Model.ParentDocument).Fields[og.Name + "_" + of.Name];
                // A missing document field is replaced by a new empty one, so every output field
                // still yields a column.
                if (fold == null)
                    fold = new Field(this.Model.OwnerDataPool, og.Name + "_" + of.Name);

                String v = fold.Value;
                Rectangle r = fold.Zone;
                Field fnew = new Field(this.Model.OwnerDataPool, of.Name, v, r, DataState.Valid);
                if (fold.Sources.Count > 0)
                {
                    // Only the first source of the old field is carried over, as a clone.
                    fnew.Sources.Add((Source)fold.Sources[0].Clone());
                }

                tr1.Columns.Add(fnew);
                // The second row gets a clone, so the two rows do not share field objects.
                tr2.Columns.Add((Field)fnew.Clone());

                if (of.Name == this.ColumnName)
                {
                    // Writes the base value directly, skipping the group-slot and dependent-field
                    // work of the Value setter, before the list exists.
                    base.Value = fnew.Value;
                }
            }

            anchor.Fields.Add(tbl);
            // Passing false makes the list sorted with the current entry first.
            this.FillFromPool(anchor, false);
        }

        public void FillFromPool(Field anchorField, bool bed)
        {
            // Each call starts a new collection; earlier entries are no longer part of the list.
            this.Addresses = new ObservableCollection<LookupAddressField>();
            this.BusinessRowFields.Clear();

            Table table = null;
            // With no child nodes or no table, the list holds only the placeholder entry, which
            // becomes current.
            if (anchorField.Fields == null || anchorField.Fields.Count == 0)
            {
                this.SetCurrentAddressEmpty();
                return;
            }

            // Only the first Table among the anchor's child nodes is used.
            foreach (DataNode node in anchorField.Fields)
            {
                table = node as Table;
                if (table != null)
                {
                    break;
                }
            }

            if (table == null || table.Rows.Count == 0)
            {
                this.SetCurrentAddressEmpty();
                return;
            }

            // Highlight zones start from the first row of the table.
            this.PrepareHighlightZones((TableRow)table.Rows[0]);

            // Rows alternate: the 1st, 3rd, 5th… are entries, and each is followed by its OCR row.
            // count is the 1-based position, so Rows[count] is the next row. With 5 rows, the
            // entry at index 4 has count 5, which is not below 5, so it gets no OCR row.
            var isEntryRow = false;
            var count = 0;
            foreach (TableRow row in table.Rows)
            {
                count++;
                isEntryRow = !isEntryRow;
                if (!isEntryRow)
                {
                    continue;
                }

                LookupAddressField entry = new LookupAddressField();
                foreach (IField f in row.Fields)
                {
                    // The first field named ColumnName supplies the match value; without one,
                    // TargetColumnValue stays "".
                    if (f.Name == this.ColumnName)
                    {
                        entry.TargetColumnValue = f.Value;
                        break;
                    }
                }

                entry.PoolRow = row;
                if (table.Rows.Count > count)
                {
                    entry.OcrPoolRow = (TableRow)table.Rows[count];
                }
                else
                {
                    entry.OcrPoolRow = null;
                }

                foreach (List<string[]> strl in this.displayFormat.Rows)
                {
                    LookupAddressRow addressRow = new LookupAddressRow();
                    // Each display-format entry holds a column name, a label and a tail, in that
                    // order, as the Add and AddLable calls show.
                    foreach (string[] arg in strl)
                    {
                        var fieldValue = "";
                        // A missing column shows "", and a present but empty one shows "---". Any
                        // exception from the column lookup is swallowed and leaves "".
                        try
                        {
                            var fld = row.Columns[arg[0]];
                            if (fld != null)
                            {
                                fieldValue = fld.Value;
                                if (string.IsNullOrEmpty(fieldValue))
                                {
                                    fieldValue = "---";
                                }
                            }
                        }
                        catch
                        {
                        }
                        addressRow.Add(arg[0], fieldValue);
                        addressRow.AddLable(arg[0], arg[1], arg[2]);
                    }
                    entry.Add(addressRow);
                }
                this.Addresses.Add(entry);
            }

            // The copy is taken before the current entry is chosen. When bed is false, the sorted
            // copy replaces Addresses with the current entry, if it is in the copy, placed first.
            var alf = new List<LookupAddressField>(this.Addresses);
            this.UpdateCurrentAddress(this.Value, false);
            if (!bed)
            {
                alf.Sort(new LookupAddressFieldSorter(this.displayFormat.SortingColumn, this.currentAddress));
                this.Addresses = new ObservableCollection<LookupAddressField>(alf);
            }

            this.SendPropertyChanged("Addresses");
        }

        public void ReleaseControl(FrameworkElement fe)
        {
            // Handlers are removed only from the same ComboBox given to SetControl; any other
            // element type makes the cast throw.
            ComboBox comboBox = (ComboBox)fe;
            comboBox.SelectionChanged -= this.cb_SelectionChanged;
            comboBox.LostFocus -= this.cb_LostFocus;
            this.frel = null;
        }

        /// <summary>
        /// Each call adds the handlers again, so calling twice for one combo box without
        /// ReleaseControl subscribes them twice.
        /// </summary>
        public void SetControl(FrameworkElement fe)
        {
            frel = fe;
            ComboBox comboBox = (ComboBox)fe;
            comboBox.SelectionChanged += this.cb_SelectionChanged;
            comboBox.LostFocus += this.cb_LostFocus;
        }

        /// <summary>
        /// When the typed text differs from the current entry's ColumnName value, a new row pair
        /// goes at the top of the model's first table. The first row carries the text plus empty
        /// display-format columns marked "LookupEntry"; the second is an unmarked copy. The list is
        /// then refilled, so the text becomes an entry.
        /// </summary>
        private void cb_LostFocus(object sender, RoutedEventArgs e)
        {
            var lca = this.ColumnName;
            try
            {
                ComboBox comboBox = (ComboBox)sender;
                if (this.IsReady && !this.IsInvalid)
                {
                    // A current entry whose pool row has no columns is left alone.
                    if (this.currentAddress.PoolRow != null && this.currentAddress.PoolRow.Columns.Count == 0)
                    {
                        return;
                    }
                    // A current entry without a pool row, such as the placeholder, always leads to
                    // a refill.
                    if (this.IsReady && !this.IsInvalid && (this.currentAddress.PoolRow == null || (this.currentAddress.PoolRow.Columns.Count > 0 && comboBox.Text != this.currentAddress.PoolRow.Columns[this.ColumnName].Value)))
                    {
                        if (this.Model.Fields.Count > 0)
                        {
                            Table t = this.Model.Fields[0] as Table;
                            if (t != null)
                            {
                                TableRow r1 = new TableRow(this.Model.OwnerDataPool);
                                TableRow r2 = new TableRow(this.Model.OwnerDataPool);
                                r1.Fields.Add(new Field(this.Model.OwnerDataPool, this.ColumnName, comboBox.Text));
                                r2.Fields.Add(new Field(this.Model.OwnerDataPool, this.ColumnName, comboBox.Text));
                                foreach (List<String[]> strl in this.displayFormat.Rows)
                                {
                                    foreach (String[] arg in strl)
                                    {
                                        Field f = new Field(this.Model.OwnerDataPool, arg[0]);
                                        f.Annotations.Add(new Annotation(this.Model.OwnerDataPool, "LookupEntry"));
                                        r1.Fields.Add(f);
                                        r2.Fields.Add(new Field(this.Model.OwnerDataPool, arg[0]));
                                    }
                                }
                                // Inserting r2 and then r1 at index 0 leaves r1 first, which keeps
                                // the entry/OCR alternation FillFromPool relies on.
                                t.Rows.Insert(0, r2);
                                t.Rows.Insert(0, r1);
                            }
                        }

                        // The zone-display flag is restored after the refill, so this step leaves
                        // the document's setting as it was.
                        var tempFlag = this.Document.ShowAllFieldZones;
                        this.FillFromPool(this.Model, this.bed);
                        fillDependentFields(this.currentAddress);
                        // This sort runs whatever bed is set to, so the current entry ends up
                        // first either way.
                        List<LookupAddressField> alf = new List<LookupAddressField>(this.Addresses);
                        alf.Sort(new LookupAddressFieldSorter(this.displayFormat.SortingColumn, this.currentAddress));
                        this.Addresses = new ObservableCollection<LookupAddressField>(alf);
                        this.SendPropertyChanged("Addresses");
                        this.Document.ShowAllFieldZones = tempFlag;
                    }
                }
            }
            catch (Exception)
            {
                // Any failure, such as no column named ColumnName in the pool row, is logged only
                // if the tracer has already been created.
                if (this.trace != null)
                {
                    this.trace.WriteError("Wrong look up config detected for column name : " + lca.ToString());
                }
            }
        }

        private void cb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;
            // A cleared selection falls back to the first entry. Setting SelectedIndex raises this
            // handler again with a valid index.
            if (comboBox.SelectedIndex < 0)
            {
                if (this.Addresses.Count <= 0)
                {
                    return;
                }

                comboBox.SelectedIndex = 0;
                return;
            }

            // The selected index maps straight into Addresses, so the combo box must list that
            // collection in the same order.
            this.currentAddress = this.Addresses[comboBox.SelectedIndex];
            // The Value setter runs UpdateCurrentAddress, which picks the first entry whose target
            // value matches. That entry can differ from the selected one when several match.
            this.Value = this.currentAddress.TargetColumnValue;
            // The pool row's "matcherItem" annotation is copied to the inner model, or its value
            // is copied if the model already has one.
            Annotation a = this.currentAddress.PoolRow?.Annotations["matcherItem"];
            if (a != null)
            {
                if (this.innerModel.Annotations["matcherItem"] == null)
                {
                    this.innerModel.Annotations.Add((Annotation)a.Clone());
                }
                else
                {
                    this.innerModel.Annotations["matcherItem"].Value = a.Value;
                }
            }

            this.fillDependentFields(this.currentAddress);
            this.PrepareHighlightZones(this.currentAddress.OcrPoolRow);
            this.SendPropertyChanged("CurrentAddress");
            this.SendPropertyChanged("Value");
        }

        /// <summary>
        /// Rebuilds BusinessRowFields with one business field for each row field that has a
        /// non-empty zone. The list is cleared even when row is null.
        /// </summary>
        private void PrepareHighlightZones(TableRow row)
        {
            this.BusinessRowFields.Clear();
            InvoiceVendorNumberPractice practice =
                this.OutputField.AutomationProperties.Practice as InvoiceVendorNumberPractice;

            if (row == null)
                return;

            Rectangle z;

            // Without the vendor-number practice, every zoned field is used, and the first field
            // image found is adopted when this field has none.
            if (practice == null)
            {
                foreach (IField f in row.Fields)
                {
                    z = f.Zone;
                    if (z.IsEmpty)
                        continue;

                    var nbf = new XmlBusinessField(this.Services, (BusinessDocument)this.Parent, null, (Field)f, null);
                    if (this.Image == null && nbf.Image != null)
                    {
                        this.Image = nbf.Image;
                    }

                    this.BusinessRowFields.Add(nbf);
                    nbf.BusinessFieldGroup = this.BusinessFieldGroup;
                }
            }
            else
            {
                // With the practice, only the column names it returns for this priority argument
                // are used.
                List<string> fnames = practice.GetColumnNamesByPriority(4);

                foreach (IField f in row.Fields)
                {
                    z = f.Zone;
                    if (z.IsEmpty || !fnames.Contains(f.Name))
                    {
                        continue;
                    }

                    var nbf = new XmlBusinessField(this.Services, (BusinessDocument)this.Parent, null, (Field)f, null);
                    this.BusinessRowFields.Add(nbf);
                    nbf.BusinessFieldGroup = this.BusinessFieldGroup;
                }
            }
        }

        public bool HasAdditionalAddresses
        {
            get
            {
                // True only with two or more entries; a single match plus the placeholder counts
                // as two.
                return this.Addresses != null && this.Addresses.Count > 1;
            }
        }

        /// <summary>
        /// The first entry that CheckTargetValue accepts becomes current; if none matches, the
        /// placeholder becomes current.
        /// </summary>
        private void UpdateCurrentAddress(string targetColumnValue, bool fillDependents)
        {
            foreach (LookupAddressField newer in this.Addresses)
            {
                if (!this.CheckTargetValue(newer.TargetColumnValue, targetColumnValue))
                {
                    continue;
                }

                this.CurrentAddress = newer;
                if (fillDependents)
                {
                    this.fillDependentFields(newer);
                    this.PrepareHighlightZones(newer.OcrPoolRow);
                }

                return;
            }

            this.SetCurrentAddressEmpty(targetColumnValue);
        }

        /// <summary>
        /// Handles each data-source field of the first output channel whose practice refreshes from
        /// the base field and whose lookup table ends in one of two suffixes, each tied to its own
        /// anchor field name. For these, copies the lookup column's value and zone from the chosen
        /// row into the document's business field, or into its model field if there is no business
        /// field.
        /// </summary>
        private void fillDependentFields(LookupAddressField address)
        {
            if (this.Document.OverallFieldList == null || ProjectManager.Instance.CurrentProject == null)
                return;

            List<DataSourceField> dsl = ProjectManager.Instance.CurrentProject.Project.OutputChannels[0].DataSource.GetFields();

            for (var i = 0; i < dsl.Count; i++)
            {
                var upsf = dsl[i];

                AutomationProperties ap = (AutomationProperties)ProjectManager.Instance.CurrentProject.Project.OutputChannels[0].GetProperty(upsf.Id, typeof(AutomationProperties));
                if (ap == null || ap.Practice == null)
                    continue;

                ICCDatabaseColumnPractice practice = ap.Practice as ICCDatabaseColumnPractice;
                if (practice == null || !practice.RefreshFromBaseField)
                    continue;

                if (practice.LookupListSettings.Table.EndsWith(RDA_Names.vendorTableNameSuffix))
                {
                    if (this.OutputField.Name != RDA_Names.vendorAnchorFieldName)
                        continue;
                } 
                else if (practice.LookupListSettings.Table.EndsWith(RDA_Names.recipientTableNameSuffix))
                {
                    if (this.OutputField.Name != RDA_Names.recipientAnchorFieldName)
                        continue;
                }
                else { continue; }

                // Row choice: the pool row by default, or the OCR row when OcrResults is set. With
                // DbIfOcr, there is no row when the OCR row is missing or its lookup column is
                // empty; otherwise the earlier choice stands.
                TableRow row = address.PoolRow;

                if (practice.OcrResults)
                {
                    row = address.OcrPoolRow;
                }

                if (practice.DbIfOcr)
                {
                    if ((address.OcrPoolRow == null))
                    {
                        row = null;
                    }
                    else
                    {
                        IField xf = address.OcrPoolRow.Fields[practice.LookupListSettings.Column];
                        if ((xf == null || xf.Value.Length == 0))
                        {
                            row = null;
                        }
                    }
                }

                IField xfld = null;
                if (row != null)
                {
                    xfld = row.Fields[practice.LookupListSettings.Column];
                }

                var f = this.Document.GetBusinessField(upsf.Name);
                if (f == null)
                {
                    var ff = this.Document.Model.Fields[upsf.Name];
                    if (ff != null)
                    {
                        // Without a source column, the target gets an empty value and a zero zone.
                        if (xfld == null)
                        {
                            ff.Zone = new Rectangle(0, 0, 0, 0);
                            ff.Value = "";
                        } 
                        else
                        {
                            ff.Zone = new Rectangle(xfld.Zone.X, xfld.Zone.Y, xfld.Zone.Width, xfld.Zone.Height);
                            ff.Value = xfld.Value;
                        }
                    }
                } 
                else
                {
                    f.onDeactivating = true;
                    if (xfld == null)
                    {
                        f.Zone = new Rect(0, 0, 0, 0);
                        f.Value = "";
                    }
                    else
                    {
                        f.Zone = new Rect(xfld.Zone.X, (double)xfld.Zone.Y, xfld.Zone.Width, xfld.Zone.Height);
                        f.Value = xfld.Value;
                    }
                    f.onDeactivating = false;
                }
            }
        }

        private void SetCurrentAddressEmpty()
        {
            this.SetCurrentAddressEmpty(this.Value);
        }

        /// <summary>
        /// An entry already flagged empty is reused and given this.Value rather than targetname.
        /// Otherwise the shared placeholder gets targetname and is inserted at index 0.
        /// </summary>
        private void SetCurrentAddressEmpty(string targetname)
        {
            LookupAddressField emptyAddressField = null;
            foreach (LookupAddressField newer in this.Addresses)
            {
                if (!newer.EmptyField)
                    continue;

                emptyAddressField = newer;
                emptyAddressField.TargetColumnValue = this.Value;
                break;
            }

            if (null == emptyAddressField)
            {
                emptyAddressField = this.emptyAddressField;
                emptyAddressField.TargetColumnValue = targetname;
                this.Addresses.Insert(0, emptyAddressField);
            }

            this.CurrentAddress = emptyAddressField;
        }

        /// <summary>
        /// The placeholder shows "---" for every display-format column, with the same labels and
        /// tails as real entries.
        /// </summary>
        private void GenerateEmptyAddressField()
        {
            this.emptyAddressField = new LookupAddressField
            {
                EmptyField = true
            };

            foreach (List<string[]> strl in displayFormat.Rows)
            {
                LookupAddressRow addressRow = new LookupAddressRow();
                foreach (string[] arg in strl)
                {
                    addressRow.AddLable(arg[0], arg[1], arg[2]);
                    addressRow.Add(arg[0], "---");

                }
                emptyAddressField.Add(addressRow);
            }
        }

        /// <summary>
        /// Collects the names of visible data-source fields whose column practice uses this field's
        /// lookup table and is placed near the base field.
        /// </summary>
        private void GenerateAssociatedFieldNames()
        {
            OutputChannel oc =  this.Document.ProjectManager.CurrentProject.Project.OutputChannels[0];
            foreach (DataSourceField upsf in oc.DataSource.GetFields())
            {
                ICCDatabaseColumnPractice practice = oc.GetAutomationProperties(upsf).Practice as ICCDatabaseColumnPractice;
                if (practice != null && practice.LookupListSettings.Table == this.OutputField.PresentationProperties.LookupListSettings.Table && practice.PlaceNearBaseField && oc.GetPresentationProperties(upsf).Visible)
                {
                    this.AssociatedFieldNames.Add(upsf.Name);
                }
            }
        }

        /// <summary>
        /// Values match when equal, or when one is a non-empty suffix of the other and the extra
        /// leading part is all zeros. Examples: "000123" and "123" match, "100123" and "123" do
        /// not, and "" matches only "".
        /// </summary>
        private bool CheckTargetValue(string t1, string t2)
        {
            var matches = false;
            if (t1 != t2)
            {
                if (t1.EndsWith(t2) && t2.Length > 0)
                {
                    matches = this.checkforleadingzeros(t1, t1.LastIndexOf(t2));
                }
                else if (t2.EndsWith(t1) && t1.Length > 0)
                {
                    matches = this.checkforleadingzeros(t2, t2.LastIndexOf(t1));
                }
            }
            else
            {
                matches = true;
            }

            return matches;
        }

        /// <summary>
        /// True when every character before endpos is '0'; endpos 0 gives true.
        /// </summary>
        private bool checkforleadingzeros(string t1, int endpos)
        {
            var allZeros = true;
            for (var i = 0; i < endpos; i++)
            {
                if (t1[i] != '0')
                {
                    allZeros = false;
                    break;
                }
            }
            return allZeros;
        }

        public override void OnDeselected()
        {
            if (this.frel != null)
            {
                // Running the lost-focus logic on deselection lets text typed into the attached
                // combo box reach the list without the control losing focus.
                this.cb_LostFocus(this.frel, new RoutedEventArgs());
            }

            base.OnDeselected();
        }

        /// <summary>
        /// The current entry is usually also in Addresses, so it can be terminated twice; Terminate
        /// only clears collections.
        /// </summary>
        protected override void OnTerminating()
        {
            if (null != this.currentAddress)
                this.currentAddress.Terminate();
            this.currentAddress = null;

            if (this.Addresses != null)
            {
                foreach (var add in this.Addresses)
                    add.Terminate();
                this.Addresses.Clear();
            }

            base.OnTerminating();
        }

        public override bool IsSelected
        {
            get => base.IsSelected;
            set
            {
                Trace.WriteFinest("LookupAddressBusinessField selected: " + value);
                base.IsSelected = value;
                Trace.WriteFinest("LookupAddressBusinessField selected: " + value);
            }
        }

        /// <summary>
        /// Defaults to true when no associated field has that model name, or when its practice is
        /// not a database-column practice.
        /// </summary>
        public bool GetRefreshFieldfromBaseFlag(String fname)
        {
            bool refreshFromBase = true;
            foreach (BusinessField bf in this.AssociatedFieldList)
            {
                XmlBusinessField xbf = bf as XmlBusinessField;
                if (xbf != null && xbf.Model.Name == fname)
                {
                    ICCDatabaseColumnPractice practice = xbf.OutputField.AutomationProperties.Practice as ICCDatabaseColumnPractice;
                    if (practice == null)
                        break;
                    refreshFromBase = practice.RefreshFromBaseField;
                    break;
                }
            }
            return refreshFromBase;
        }
    }

    /// <summary>
    /// Puts the current entry ahead of any other. The rest are ordered by string.Compare on the
    /// sort column's value, or compare as equal when there is no sort column.
    /// </summary>
    class LookupAddressFieldSorter : IComparer<LookupAddressField>
    {
        private readonly string sortingcolumn;
        private readonly LookupAddressField caf;

        public LookupAddressFieldSorter(string sortingColumn, LookupAddressField current)
        {
            this.sortingcolumn = sortingColumn;
            this.caf = current;
        }

        public int Compare(LookupAddressField laf1, LookupAddressField laf2)
        {
            if (laf1.Equals(this.caf))
            {
                return -1;
            }

            if (laf2.Equals(this.caf))
            {
                return 1;
            }

            if (this.sortingcolumn == null)
            {
                return 0;
            }

            return string.Compare(this.getItemValue(laf1.AddressRows), this.getItemValue(laf2.AddressRows));
        }

        /// <summary>
        /// Uses the first item named after the sort column across all rows; a missing item sorts as
        /// "".
        /// </summary>
        private string getItemValue(ObservableCollection<LookupAddressRow> larc)
        {
            string retval = null;
            foreach (LookupAddressRow lar in larc)
            {
                foreach (LookupAddressItem item in lar.AddressItems)
                {
                    if (item.Name == this.sortingcolumn)
                    {
                        retval = item.Value;
                        break;
                    }
                }

                if (retval != null)
                {
                    break;
                }
            }

            if (retval == null)
            {
                retval = "";
            }

            return retval;
        }
    }

    public class LookupAddressField : INotifyPropertyChanged
    {
        private readonly Dispatcher dispatcher;

        // Backing field for this object's INotifyPropertyChanged implementation.
        private PropertyChangedEventHandler propertyChangedEvent;

        public ObservableCollection<LookupAddressRow> AddressRows { get; } = new ObservableCollection<LookupAddressRow>();
        
        public string TargetColumnValue { get; set; } = "";

        public LookupAddressField()
        {
            // Captures the dispatcher of the thread that creates the entry.
            this.dispatcher = Dispatcher.CurrentDispatcher;
        }

        public bool EmptyField { get; set; }

        public TableRow PoolRow { get; set; }

        public TableRow OcrPoolRow { get; set; }

        public int Confidence { get; set; }

        public void Add(LookupAddressRow addressRow)
        {
            this.AddressRows.Add(addressRow);
        }

        public override string ToString()
        {
            return TargetColumnValue;
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add => this.propertyChangedEvent += value;
            remove => this.propertyChangedEvent -= value;
        }

        public void SendPropertyChanged(String propertyName)
        {
            if (propertyChangedEvent != null)
            {
                propertyChangedEvent(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        [Conditional("Debug")]
        protected void VerifyCalledOnUIThread()
        {
        }

        /// <summary>
        /// Clears the items of each row, then the rows themselves.
        /// </summary>
        public void Terminate()
        {
            foreach (LookupAddressRow liar in this.AddressRows)
            {
                liar.AddressItems.Clear();
            }
            this.AddressRows.Clear();
        }
    }

    public class LookupAddressItem
    {
        public string Name { get; set; }
        
        public string Value { get; set; }
        
        public string Lable { get; set; }
        
        public string Tail { get; set; }
    }

    /// <summary>
    /// Add and AddLable find the item by name, and the last one with that name wins. Either call
    /// may come first, and both fill the same item.
    /// </summary>
    public class LookupAddressRow
    {
        public ObservableCollection<LookupAddressItem> AddressItems { get; } = new ObservableCollection<LookupAddressItem>();

        public void Add(string fieldName, string fieldValue)
        {
            LookupAddressItem lai = null;
            foreach (LookupAddressItem item in this.AddressItems)
            {
                if (item.Name == fieldName)
                {
                    lai = item;
                }
            }

            if (lai == null)
            {
                lai = new LookupAddressItem
                {
                    Name = fieldName
                };

                this.AddressItems.Add(lai);
            }

            lai.Name = fieldName;
            lai.Value = fieldValue;
        }

        public void AddLable(string fieldName, string lable, string tail)
        {
            LookupAddressItem lai = null;
            foreach (LookupAddressItem item in this.AddressItems)
            {
                if (item.Name == fieldName)
                {
                    lai = item;
                }
            }

            if (lai == null)
            {
                lai = new LookupAddressItem
                {
                    Name = fieldName
                };

                this.AddressItems.Add(lai);
            }

            // A null label or tail is stored as "".
            lai.Lable = lable == null ? "" : lable;
            lai.Tail = tail == null ? "" : tail;
        }
    }
}
