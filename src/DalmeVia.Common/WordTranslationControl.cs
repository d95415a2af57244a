/*
 * Edits translation tables in one of two grids inside a split container: a two-column From/To grid
 * (Table) for plain string or character pairs, and a qualifier grid (Table2) whose rows hold an
 * active checkbox, a qualifier or ISO code, and a button that opens ExpensePhraseDialog for that
 * row's notations. The loadTranslationList overloads, loadCurrencyList and the initView methods
 * build the content from XML documents, key/value lists, currency lists or character arrays, move
 * the matching grid into view and set the Tag flags that saveTable later reads to pick the output
 * format. Grid and menu events keep the shared WordTranslationCollection's Used flags and
 * notations in step with the rows, and the ml field records which row the context menus act on.
 * saveTable, TranslateDoc and savePhraseList turn the edited state back into a Translation XML
 * document or into phrase and filter lists, so one of the load calls has to run first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Security;
using System.Windows.Forms;
using System.Xml;
using System.Linq;
using System.Xml.Linq;

using DrabeTix.Act.Engine;
using DalmeVia.Common.Properties;

namespace DalmeVia.Common
{
    /// <summary>
    /// Control für die Dateneingabe von Übersetzungsinformationen
    /// </summary>
    public class WordTranslationControl : UserControl
    {
        /// <summary>
        /// Cell position the context-menu handlers act on; it is set by cell entry on Table, by
        /// selection changes and right-click hit tests, and overwritten with mlX when Table2 is
        /// clicked or a menu opens.
        /// </summary>
        private DataGridViewCellEventArgs ml;
        /// <summary>
        /// Last Table2 cell the mouse entered; Init seeds it with (0,0) so that copying it into ml
        /// before the mouse has touched the grid still yields a row index.
        /// </summary>
        private DataGridViewCellEventArgs mlX;
        /// <summary>
        /// Folder where saveTable writes tName.xml and where the string overload of
        /// loadTranslationList looks for transformRef.xml.
        /// </summary>
        private string confPath;
        /// <summary>
        /// Holds the document built by the last saveTable run with saveConfig false; TranslateDoc
        /// returns it.
        /// </summary>
        private XmlDocument conf;
        /// <summary>
        /// When set, translation tables are read from and written to its TranslationTables
        /// dictionary under lower-case keys instead of going through files.
        /// </summary>
        private NormFieldManager nfm;
        /// <summary>
        /// Set by initViewCurrency and handed to ExpensePhraseDialog whenever a Table2 notation
        /// button is clicked; nothing in this class resets it to false.
        /// </summary>
        private bool currencylist;
        /// <summary>
        /// Chooses where saveTable puts its result: true persists it to nfm or a file, false keeps
        /// it in conf.
        /// </summary>
        private bool saveConfig = true;

        private IContainer components;
        private ContextMenuStrip contextMenuStrip2;
        private ToolStripMenuItem addCurrencyLineToolStripMenuItem;
        private ToolStripMenuItem deleteCurrencyLineToolStripMenuItem;
        private ToolTip toolTip1;
        private ToolStripMenuItem checkAllToolStripMenuItem;
        private ToolStripMenuItem uncheckAllToolStripMenuItem;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem addKeyWordRowToolStripMenuItem;
        private ToolStripMenuItem deleteKeyWordRowToolStripMenuItem;
        /// <summary>
        /// Single-row grid in the lower split panel that carries the exclusion phrase qualifier for
        /// expense lists.
        /// </summary>
        private DataGridView dataGridView3;
        private DataGridViewTextBoxColumn from;
        private DataGridViewTextBoxColumn to;
        private SplitContainer splitContainer1;
        private DataGridViewTextBoxColumn Deliver;
        private DataGridViewTextBoxColumn Qualifier;
        private DataGridViewButtonColumn Phraselist;
        private DataGridViewCheckBoxColumn Active;
        private DataGridViewTextBoxColumn ISO;
        private DataGridViewButtonColumn Column1;

        /// <summary>
        /// Gibt die Datentabelle zur DG zurück
        /// </summary>
        public DataGridView Table { get; private set; }


        /// <summary>
        /// Gibt die Datentabelle zur DG zurück Tag true = ISO-Codes
        /// </summary>
        public DataGridView Table2 { get; private set; }

        private string langfilter = "";

        /// <summary>
        /// Gibt die zugrundeliegene Übersetzungsdatenstruktur zurück
        /// </summary>
        public WordTranslationCollection WordTranslationCollection { get; private set;  }

        /// <summary>
        /// Gibt den Namen der TranslationsTabelle zurück
        /// </summary>
        public string TranslationTable { get; private set; } = "";

        /// <summary>
        /// Konstuktor(en)
        /// </summary>
        public WordTranslationControl(string confpath)
        {   
            // The folder is stored before the grids exist; Init then clears
            // WordTranslationCollection, so the grid handlers that read the collection only work
            // after a load call has filled it.
            this.confPath = confpath;
            InitializeComponent();
            this.Init();     
        }

        /// <summary>
        /// Konstuktor(en)
        /// </summary>
        public WordTranslationControl()
        {
            InitializeComponent();
            // Without an explicit path the folder is derived from the directory of the current
            // project file plus a fixed subfolder; with no open project confPath stays null and
            // only nfm-backed tables can be loaded without a path.
            if (ProjectManager.Instance.CurrentProject != null)
            {
                this.confPath = Path.Combine(Path.GetDirectoryName(ProjectManager.Instance.CurrentProject.RdaProjectFile), "Recognition\\Invoice\\extraction");
            }
            Init();
        }

        /// <summary>
        /// Chains to the parameterless constructor so the grids and handlers exist first, then sets
        /// nfm so later loads and saves go through its TranslationTables dictionary.
        /// </summary>
        public WordTranslationControl(NormFieldManager normfields) : this()
        {
            nfm = normfields;
        }

        /// <summary>
        /// Initialisiert die Steuerung
        /// </summary>
        void Init()
        {
            WordTranslationCollection = null;
            // Seeds mlX so the Opening and Click handlers never copy an unset position into ml.
            this.mlX = new DataGridViewCellEventArgs(0, 0);
            // Table only records cell positions for its context actions; every other handler is
            // attached to Table2, dataGridView3 or the two context menus.
            this.Table.CellEnter += new DataGridViewCellEventHandler(this.dataGridView1_CellEnter);
            this.Table.MouseDown += new MouseEventHandler(this.dataGridView1_MouseDown);
            this.Table2.Click += new EventHandler(this.dataGridView2_Click);
            this.Table2.SelectionChanged += new EventHandler(this.dataGridView2_SelectionChanged);
            this.Table2.CellMouseEnter += new DataGridViewCellEventHandler(this.dataGridView2_CellEnter);
            this.Table2.CellValidating += new DataGridViewCellValidatingEventHandler(this.dataGridView2_CellValidating);
            this.Table2.ColumnWidthChanged += new DataGridViewColumnEventHandler(this.dataGridView2_ColumnWidthChanged);
            this.Table2.CellClick += new DataGridViewCellEventHandler(this.dataGridView2_CellClick);
            this.Table2.CellValueChanged += new DataGridViewCellEventHandler(this.dataGridView2_CellValueChanged);
            this.dataGridView3.CellClick += new DataGridViewCellEventHandler(this.dataGridView3_CellClick);
            // Both menus share one Opening handler that copies the last hovered Table2 cell into
            // ml, so add and delete act on the row under the mouse.
            this.contextMenuStrip1.Opening += new CancelEventHandler(this.contextMenuStrip2_Opening);
            this.contextMenuStrip2.Opening += new CancelEventHandler(this.contextMenuStrip2_Opening);
            // The add and delete items of both menus share the same two handlers, which always
            // operate on Table2.
            this.addCurrencyLineToolStripMenuItem.Click += new EventHandler(this.addTranslationLineToolStripMenuItem_Click);
            this.addKeyWordRowToolStripMenuItem.Click += new EventHandler(this.addTranslationLineToolStripMenuItem_Click);
            this.deleteCurrencyLineToolStripMenuItem.Click += new EventHandler(this.deleteTranslationLineToolStripMenuItem_Click);
            this.deleteKeyWordRowToolStripMenuItem.Click += new EventHandler(this.deleteTranslationLineToolStripMenuItem_Click);
            this.checkAllToolStripMenuItem.Click += new System.EventHandler(this.checkAllToolStripMenuItem_Click);
            this.uncheckAllToolStripMenuItem.Click += new System.EventHandler(this.uncheckAllToolStripMenuItem_Click);
        }

        private void dataGridView2_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Only the checkbox column of data rows is mirrored: the qualifier in column 1 is
            // looked up and its Used flag copied from the checkbox; rows with no qualifier or one
            // not yet in the collection are left alone and are picked up by saveTable later.
            if (e.ColumnIndex == 0 && e.RowIndex >= 0)
            {
                if (Table2.Rows[e.RowIndex].Cells[1].Value != null)
                {
                    string iso = Table2.Rows[e.RowIndex].Cells[1].Value.ToString();
                    if (WordTranslationCollection.Contains(iso))
                    {
                        WordTranslationCollection[iso].Used = (bool)Table2.Rows[e.RowIndex].Cells[0].Value;
                    }
                }
            }
        }

        private void dataGridView2_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Column 2 is the notation button; clicks on other columns or on the header row do
            // nothing here.
            if (e.ColumnIndex == 2 && e.RowIndex >= 0)
            {
                // A row needs a qualifier first because the qualifier is the key under which the
                // dialog's notations are stored.
                if (Table2.Rows[e.RowIndex].Cells[1].Value == null || Table2.Rows[e.RowIndex].Cells[1].Value.ToString() == "")
                {
                    MessageBox.Show(Resources.NoQualifier, Resources.NoQualifierTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                string iso = Table2.Rows[e.RowIndex].Cells[1].Value.ToString();
                ExpensePhraseDialog dlg = new ExpensePhraseDialog(currencylist);
                // The dialog always edits an entry that is already in the collection: an existing
                // one is reused, otherwise a new empty entry keyed by the qualifier is added first
                // with inDS taken from the checkbox.
                if (WordTranslationCollection.Contains(iso))
                {
                    dlg.WordTranslation = WordTranslationCollection.GetWordTranslation(iso);
                }
                else
                {
                    WordTranslation wt = new WordTranslation();
                    wt.ISO = iso;
                    wt.inDS = (bool)Table2.Rows[e.RowIndex].Cells[0].Value;
                    wt.Notations = new List<ExtendedNotation>();
                    WordTranslationCollection.Add(wt);
                    dlg.WordTranslation = wt;
                }
                if (dlg.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                {
                    // Notations are written back under the ISO the dialog reports, so the entry
                    // updated is the one stored under dlg.ISO; on Cancel nothing is copied, though
                    // a newly created entry stays in the collection.
                    WordTranslationCollection[dlg.ISO].Notations = dlg.WordTranslation.Notations;
                }
            }
        }

        private void dataGridView3_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Same flow as the Table2 button for the single exclusion row, except the dialog
            // always gets false instead of currencylist.
            if (e.ColumnIndex == 2 && e.RowIndex >= 0)
            {
                if (dataGridView3.Rows[e.RowIndex].Cells[1].Value == null || dataGridView3.Rows[e.RowIndex].Cells[1].Value.ToString() == "")
                {
                    MessageBox.Show(Resources.NoQualifier, Resources.NoQualifierTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                string iso = dataGridView3.Rows[e.RowIndex].Cells[1].Value.ToString();
                ExpensePhraseDialog dlg = new ExpensePhraseDialog(false);

                if (WordTranslationCollection.Contains(iso))
                {
                    dlg.WordTranslation = WordTranslationCollection[iso];
                }
                else
                {
                    WordTranslation wt = new WordTranslation();
                    wt.ISO = iso;
                    wt.inDS = (bool)dataGridView3.Rows[e.RowIndex].Cells[0].Value;
                    wt.Notations = new List<ExtendedNotation>();
                    WordTranslationCollection.Add(wt);
                    dlg.WordTranslation = wt;
                }
                // Sorting is done on the stored entry itself before the dialog opens, so the new
                // order remains even when the dialog is cancelled.
                dlg.WordTranslation.SortNotations();
                if (dlg.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                {
                    WordTranslationCollection[dlg.ISO].Notations = dlg.WordTranslation.Notations;
                }
            }
        }


        /// <summary>
        /// Passt die Spaltenweiten gegeneinander an.
        /// </summary>
        private void dataGridView2_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            // Keeps the exclusion grid aligned under Table2 by copying a width change on column i
            // to column i of dataGridView3; Table2 can carry more columns than dataGridView3's
            // three, and those extra columns are skipped.
            if (e.Column.Index < dataGridView3.Columns.Count)
            {
                dataGridView3.Columns[e.Column.Index].Width = e.Column.Width;
            }
        }

        /// <summary>
        /// Verhindert das doppelte Phrasen in der Liste auftreten.
        /// </summary>
        private void dataGridView2_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // The checkbox column is never validated; column 1 is checked for duplicate qualifiers
            // and columns from 2 on for duplicate phrases.
            if (e.ColumnIndex > 0)
            {
                String newcaption = (string)e.FormattedValue;
                if (e.ColumnIndex > 1)
                {
                    // Phrase duplicates are only checked for the Expenses list and only while the
                    // cell is really being edited, so programmatic value changes pass.
                    if (WordTranslationCollection.Name == "Expenses" && Table2.CurrentCell.IsInEditMode)
                    {
                        bool exists = false;
                        // nur die Phrasenzellen müssen auf Duplikate überprüft werden
                        for (int n = 0; n < Table2.Rows.Count - 1; n++)
                        {
                            for (int m = 2; m < Table2.Rows[n].Cells.Count; m++)
                            {
                                // MultiSelect is false, so SelectedCells[0] is the cell being
                                // edited and is skipped to avoid matching the value against
                                // itself.
                                if (n != Table2.SelectedCells[0].RowIndex || m != Table2.SelectedCells[0].ColumnIndex)
                                {
                                    string cel = Table2.Rows[n].Cells[m].Value != null ? Table2.Rows[n].Cells[m].Value.ToString() : "";
                                    // Empty cells never count as duplicates, so clearing a phrase
                                    // always validates.
                                    if (cel.Length > 0 && cel == newcaption)
                                    {
                                        e.Cancel = true;
                                        MessageBox.Show(string.Format(Resources.ExpensesExist, Table2.Rows[n].Cells[1].Value.ToString(), m), Resources.ExpensesExistTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        exists = true;
                                        break;
                                    }
                                }
                            }
                            if (exists)
                            {
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // A qualifier may occur only once: any other row holding the same text cancels
                    // the edit, and Expenses lists show the qualifier message while other lists
                    // show the currency message formatted with the clashing row index.
                    foreach (DataGridViewRow dataRow in Table2.Rows)
                    {
                        if (dataRow.Index != e.RowIndex)
                        {
                            if (dataRow.Cells[1].Value != null && dataRow.Cells[1].Value.ToString() == newcaption)
                            {
                                e.Cancel = true;
                                string msg;
                                string title;
                                if (WordTranslationCollection.Name == "Expenses")
                                {
                                    msg = string.Format(Resources.QualifierExist);
                                    title = string.Format(Resources.QualifierExistTitle);
                                }
                                else
                                {
                                    msg = string.Format(Resources.CurrencyExist, dataRow.Index);
                                    title = string.Format(Resources.CurrencyExist, dataRow.Index);
                                }
                                MessageBox.Show(msg, Resources.CurrencyExistTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                break;
                                
                            }
                    }
                }
                }
            }
        }

        private void dataGridView2_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            // Stored rather than acted on; the Click and menu Opening handlers later copy it into
            // ml.
            this.mlX = e;
        }

        private void dataGridView2_SelectionChanged(object sender, EventArgs e)
        {
            // With MultiSelect off the first selected cell is the only one; an empty selection
            // leaves ml unchanged.
            DataGridViewCell dgv = Table2.SelectedCells.Count > 0 ? Table2.SelectedCells[0] : null;
            if (dgv != null)
            {
                this.ml = new DataGridViewCellEventArgs(dgv.ColumnIndex, dgv.RowIndex);
            }
        }

        private void dataGridView2_Click(object sender, EventArgs e)
        {
            // A click replaces the position from the selection change with the last hovered cell.
            this.ml = this.mlX;
        }

        private void contextMenuStrip2_Opening(object sender, CancelEventArgs e)
        {
            this.ml = this.mlX;
        }

        private void dataGridView1_MouseDown(object sender, MouseEventArgs e)
        {
            // A right click records the hit position in ml; if it lands on a cell that is not
            // selected, the selection moves there so the menu acts on the clicked cell. Hits
            // outside cells store negative indices.
            if (e.Button == MouseButtons.Right)
            {
                DataGridView dgv = (DataGridView)sender;
                DataGridView.HitTestInfo info = dgv.HitTest(e.X, e.Y);
                this.ml = new DataGridViewCellEventArgs(info.ColumnIndex, info.RowIndex);
                if (info.Type == DataGridViewHitTestType.Cell && !this.Table.Rows[info.RowIndex].Cells[this.ml.ColumnIndex].Selected)
                {
                    this.Table.ClearSelection();
                    this.Table.Rows[info.RowIndex].Cells[this.ml.ColumnIndex].Selected = true;
                }
            }
        }

        private void dataGridView1_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            this.ml = e;
        }

        public void loadTranslationList(KeyValueList kvPhrases, KeyValueList kvFilter)
        {
            
            // Expense phrases are shown in Table2 through initView, which also sets the collection
            // and hides the lower panel that this method reopens below.
            this.initView(loadExpensesList(kvPhrases, kvFilter));
            
            Table2.Columns[0].HeaderText = "Deliver";
            Table2.Columns[1].HeaderText = "Qualifier";
            Table2.Columns[2].HeaderText = "Phrases";
            // RowComparer2 orders the rows before the last one is removed, so which row disappears
            // depends on that comparer.
            Table2.Sort(new RowComparer2());
            //letzte Zeile entfernen
            if (Table2.RowCount > 0)
            {
                // Only the grid row is removed; its entry stays in WordTranslationCollection and
                // saveTable's second pass still includes it when Used.
                Table2.Rows.RemoveAt(Table2.RowCount - 1);
            }
            // Expense lists use the keyword menu, which has add and delete but no check-all items.
            Table2.ContextMenuStrip = contextMenuStrip1;

            // The exclusion row is a fixed single row whose qualifier is the key savePhraseList
            // uses for its phrases; the button column gets "..." as its value.
            this.dataGridView3.RowCount = 1;
            this.dataGridView3.Rows[0].Cells[1].Value = "ExclusionPhrases";
            this.dataGridView3.Rows[0].Cells[2].Value = "...";
            this.dataGridView3.Columns[0].Width = this.Table2.Columns[0].Width;
            // The splitter leaves the lower panel exactly as tall as the exclusion grid; with the
            // layout's 413 and 46 pixels it sits at 367.
            splitContainer1.Panel2Collapsed = false;
            splitContainer1.SplitterDistance = splitContainer1.Height - dataGridView3.Height;
        }

        /// <summary>
        /// Lädt die Ressourcendaten in das Control
        /// </summary>
        public void loadTranslationList(string transformRef)
        {
            // The source is chosen in order: nfm's table under the lower-cased name, else a file
            // (the templates folder for one fixed unit file name, confPath plus .xml otherwise),
            // else an empty Translation root.
            XmlDocument doc = new XmlDocument();
            string templates = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "templatesRDA\\Invoice\\extraction");
            if (nfm != null && nfm.TranslationTables.ContainsKey(transformRef.ToLower()))
            {
                doc = nfm.TranslationTables[transformRef.ToLower()];
            }
            else
            {
                string httpReference;
                if (transformRef == "ICC_SAP_Units.txt")
                {
                    httpReference = Path.Combine(templates, transformRef);
                }
                else
                {
                    httpReference = Path.Combine(confPath, transformRef + ".xml");
                }
                if (File.Exists(httpReference))
                {
                    doc.Load(httpReference);
                }
                else
                {
                    doc.LoadXml("<?xml version=\"1.0\" encoding=\"UTF-8\"?><Translation></Translation>");
                    // The empty document gets a name attribute so loadCustomList can read the
                    // table name from it.
                    doc.DocumentElement.SetAttribute("name", transformRef);
                }
            }
            // Lowering with en-US rules keeps the match stable across UI cultures; under Turkish
            // rules "ITEMUNITS" would lower to a dotless i and miss the case label.
            switch(transformRef.ToLower(CultureInfo.GetCultureInfo("en-US")))
            {
                case "currencies":
                    this.initViewCurrency(doc);
                    break;
                case "itemunits":
                    // Item units are shown with the generic custom loader, the same as the default
                    // branch.
                    this.initViewUnits(doc);
                    break;
                case "caption":
                    this.initViewCaption(doc);
                    break;
                default:
                    this.initViewCustom(doc);
                    break;
            }
            // Every branch of the switch ends in Table2, so the sort always applies to the grid
            // just filled.
            Table2.Sort(new RowComparer2());
        }

        /// <summary>
        /// Lädt die Zeichenübersetzungen in das Control
        /// </summary>
        /// <param name="from">Quellzeichen</param>
        /// <param name="to">Zielzeichen</param>
        public void loadTranslationList(char[] from, char[] to)
        {
            this.SuspendLayout();
            this.ResumeLayout();
            // Character pairs use the From/To grid; Tag true on Table makes saveTable write one
            // Translate element per row.
            selectDataGrid1();

            this.Table.Tag = true;
            Table2.Tag = false;
            this.Table.Rows.Clear();
            // Pairs are matched by index and missing targets become '\0'; for from "abc" and to
            // "xy" the rows are a→x, b→y, c→'\0', and extra target characters are ignored.
            for (int n = 0; n < from.GetLength(0); n++)
            {
                this.Table.Rows.Add(new object[] { from[n], (n < to.GetLength(0)) ? to[n] : '\0' });
            }
        }

        /// <summary>
        /// Lädt die Liste der bekannten Währungen in die Steuerung
        /// </summary>
        public void loadCurrencyList(List<Currency> cuList, string defCur)
        {
            // Columns needed are the longest notation list plus the checkbox and ISO columns; for
            // notation counts 3, 1 and 2, l ends at 3 and the grid gets 5 columns.
            int l = 0;
            this.Table.Tag = false;
            Table2.Tag = true;
            // Anzahl der Notationzellen berechnen
            foreach (Currency cc in cuList)
            {
                if (cc.Notations.Count > l)
                {
                    l = cc.Notations.Count;
                }
            }
            this.Table2.RowCount = cuList.Count;
            this.Table2.ColumnCount = l + 2;
            this.selectDataGrid2();
            for (int n = 0; n < cuList.Count; n++)
            {
                // Every currency starts active, and its notations go into the columns from index 2
                // onward.
                this.Table2.Rows[n].Cells[0].Value = true;
                this.Table2.Rows[n].Cells[1].Value = cuList[n].ISO;
                // The default currency is marked in the row header; saveTable treats a non-empty
                // header as active even when the checkbox is cleared.
                if (cuList[n].ISO == defCur)
                {
                    Table2.Rows[n].HeaderCell.Value = "Default";
                }
                else
                {
                    Table2.Rows[n].HeaderCell.Value = "";
                }
                for (int m = 0; m < cuList[n].Notations.Count; m++)
                {
                    this.Table2.Rows[n].Cells[m + 2].Value = cuList[n].Notations[m];
                }
            }
        }

        public void initViewCurrency(XmlDocument doc)
        {
            this.Table.Tag = false;
            Table2.Tag = true;
            // Once set, currencylist stays true for every later phrase dialog opened from Table2.
            this.currencylist = true;
            // A null document leaves the grid and collection as they were.
            if (doc != null)
            {
                this.initView(this.loadCurrencyList(doc));
            }
        }

        public void initViewUnits(XmlDocument doc)
        {
            this.Table.Tag = false;
            Table2.Tag = true;
            if (doc != null)
            {
                this.initView(this.loadCustomList(doc));
            }
        }

        public void initViewCustom(XmlDocument doc)
        {
            this.Table.Tag = false;
            Table2.Tag = true;
            if (doc != null)
            {
                this.initView(this.loadCustomList(doc));
            }
        }

        public void initViewCaption(XmlDocument doc)
        {
            this.Table.Tag = false;
            Table2.Tag = true;
            if (doc != null)
            {
                this.initView(this.loadCaptionList(doc));
            }
        }

        /// <summary>
        /// Shows Table2 with one row per collection entry and exactly three columns, dropping any
        /// extra notation columns from an earlier currency list; row n matches entry n until the
        /// grid is sorted.
        /// </summary>
        public void initView(WordTranslationCollection ecl)
        {
            this.selectDataGrid2();
            this.Table2.RowCount = ecl.Count;
            this.Table2.ColumnCount = 3;
            // The collection becomes the shared state that the cell handlers, saveTable and
            // savePhraseList all read.
            WordTranslationCollection = ecl;
            for (int n = 0; n < ecl.Count; n++)
            {
                // Row headers are cleared to empty strings because saveTable calls ToString on
                // them.
                Table2.Rows[n].HeaderCell.Value = "";
                this.Table2.Rows[n].Cells[2].Value = "...";
                this.Table2.Rows[n].Cells[1].Value = ecl[n].ISO;
                // Entries flagged ReadOnly, such as the fixed totals qualifiers set in
                // loadExpensesList, cannot be renamed in the grid.
                this.Table2.Rows[n].Cells[1].ReadOnly = ecl[n].ReadOnly;
                this.Table2.Rows[n].Cells[0].Value = ecl[n].Used;
            }
        }

        /// <summary>
        /// Lädt die Übersetzungsdaten einer XML Datei in das Control
        /// </summary>
        /// <param name="doc">XML Datei als XMLDokument</param>
        public void initView(XmlDocument doc)
        {
            // Shows the From/To grid and sets Tag so that saveTable writes plain From/To pairs for
            // whatever ends up in it.
            this.selectDataGrid1();
            this.Table.Tag = true;
            Table2.Tag = false;
            switch (doc.DocumentElement.Name)
            {
                case "Translation":
                    XmlNodeList list = doc.SelectNodes("//Translate");
                    // A Translation document with no Translate elements still gets one empty row
                    // to type into; the other root types allow zero rows, and an unknown root
                    // leaves the grid's rows as they were.
                    this.Table.RowCount = (list.Count == 0 ? 1 : list.Count);
                    for (int n = 0; n < list.Count; n++)
                    {
                        // Each Translate element has to carry both From and To attributes, and the
                        // other roots need iso or isocode attributes.
                        this.Table.Rows[n].Cells[0].Value = list[n].Attributes["From"].Value;
                        this.Table.Rows[n].Cells[1].Value = list[n].Attributes["To"].Value;
                    }
                    break;
                case "currencies":
                    {
                        XmlNodeList xl = doc.SelectNodes("//currency");
                        this.Table.RowCount = xl.Count;
                        for (int n = 0; n < xl.Count; n++)
                        {
                            this.Table.Rows[n].Cells[0].Value = xl[n].InnerText;
                            this.Table.Rows[n].Cells[1].Value = xl[n].Attributes["iso"].Value;
                        }
                        break;
                    }
                case "alternatives":
                    {
                        XmlNodeList dl = doc.SelectNodes("//alternative");
                        this.Table.RowCount = dl.Count;
                        for (int n = 0; n < dl.Count; n++)
                        {
                            this.Table.Rows[n].Cells[0].Value = dl[n].InnerText;
                            this.Table.Rows[n].Cells[1].Value = dl[n].Attributes["isocode"].Value;
                        }
                        break;
                    }
                    default:
                    break;
            }

        }

        public XmlDocument TranslateDoc(string tName)
        {
            // saveTable runs with persistence turned off and no strategy object, so the document
            // it builds lands in conf and the flag is restored afterwards.
            this.saveConfig = false;
            this.saveTable(tName, null);
            this.saveConfig = true;
            return conf;
        }
        /// <summary>
        /// Speichert die Infos einer Übersetzungstabelle
        /// </summary>
        public void saveTable(string tName, InvoiceDocumentTypeStrategy idts)
        {
            // The file name always comes from tName, while the nfm key further down comes from the
            // collection's Name.
            string fn = System.IO.Path.Combine(confPath, tName + ".xml");
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<?xml version=\"1.0\" encoding=\"UTF-8\"?><Translation name=\"" + tName + "\"></Translation>");
            XmlNode tn = doc.SelectSingleNode("/Translation");
            // In From/To mode each row becomes one Translate element and the file is written
            // directly, regardless of saveConfig or nfm.
            if ((bool)this.Table.Tag)
            {
                for (int n = 0; n < this.Table.RowCount; n++)
                {
                    XmlAttribute fa = doc.CreateAttribute("From");
                    // Empty cells are written as empty strings.
                    fa.Value = Convert.ToString(this.Table.Rows[n].Cells[0].Value);
                    XmlAttribute ta = doc.CreateAttribute("To");
                    ta.Value = Convert.ToString(this.Table.Rows[n].Cells[1].Value);
                    XmlNode change = doc.CreateElement("Translate");
                    change.Attributes.Append(fa);
                    change.Attributes.Append(ta);
                    tn.AppendChild(change);
                }
                doc.Save(fn);
                return;
            }

            // eine List der NotationElemente erstellen

            List<ExtendedNotation> ml = new List<ExtendedNotation>();
            // First pass syncs the grid into the collection: rows without a qualifier are skipped,
            // an unknown qualifier gets a new entry whose only notation is the qualifier itself,
            // and Used follows the checkbox or a non-empty row header.
            for (int n = 0; n < this.Table2.RowCount; n++)
            {
                if (this.Table2.Rows[n].Cells[1].Value != null)
                {
                    if (this.Table2.Rows[n].Cells[1].Value.ToString().Length != 0)
                    {
                        string s = this.Table2.Rows[n].Cells[1].Value.ToString();
                        // bei Bedarf einen neuen Übersetzungseintrag hinzufügen
                        if (!WordTranslationCollection.Contains(s))
                        {
                            WordTranslation wt = new WordTranslation();
                            wt.ISO = s;
                            wt.Used = (bool)this.Table2.Rows[n].Cells[0].Value;
                            wt.Notations = new List<ExtendedNotation>();
                            wt.Notations.Add(new ExtendedNotation(s, null));
                            WordTranslationCollection.Add(wt);
                        }
                        // Every row's header cell must hold a value here; the load methods and the
                        // add-line handler set it to an empty string for that reason.
                        if ((bool)this.Table2.Rows[n].Cells[0].Value || Table2.Rows[n].HeaderCell.Value.ToString().Length > 0)
                        {
                            // bei Bedarf den internationalen Eintrag aufnehmen
                            WordTranslationCollection[s].Used = true;
                        }
                        else
                        {
                            WordTranslationCollection[s].Used = false;
                        }
                    }
                }
            }

            // Second pass walks all collection entries, including ones that have no grid row,
            // stamps each notation of a used entry with that entry's ISO and collects it once.
            for (int ii = 0; ii < WordTranslationCollection.Collection.Count; ii++)
            {
                var wt = WordTranslationCollection[ii];
                if (wt.Used)
                {
                    for (int n = 0; n < wt.Notations.Count; n++)
                    {
                        ExtendedNotation cc = wt.Notations[n];
                        if (!ml.Contains(cc))
                        {
                            cc.ISO = wt.ISO;
                            ml.Add(cc);
                        }
                    }
                }
            }
            // The sort order decides which of several identical notation texts survives the
            // duplicate filter below.
            ml.Sort(new WTComparer());
            List<string> bl = new List<string>();
            // RemoveAll on an XmlNode drops attributes as well as children, so the name attribute
            // is cloned first and appended back.
            var obj = tn.Attributes["name"].Clone();
            tn.RemoveAll();
            tn.Attributes.Append((XmlAttribute)obj);

            // übertragen der Notation in Tags
            for (int n = 0; n < ml.Count; n++)
            {
                ExtendedNotation cc = ml[n];
                // A notation text without a culture is written only the first time it appears,
                // while notations with a culture are always written; since cultured texts are also
                // recorded in bl, a cultured "Euro" sorted first keeps a later culture-less "Euro"
                // out.
                if (!bl.Contains(cc.Notation) || !string.IsNullOrEmpty(cc.Culture))
                {
                    bl.Add(cc.Notation);
                    {
                        // Empty notation strings produce no element.
                        if (cc.Notation.Length > 0)
                        {
                            // im ersten Schritt den Übersetzungstag erstellen
                            XmlAttribute f = doc.CreateAttribute("From");
                            f.Value = cc.Notation;
                            XmlAttribute t = doc.CreateAttribute("To");
                            t.Value = cc.ISO;
                            XmlNode r = doc.CreateElement("Translate");
                            r.Attributes.Append(f);
                            r.Attributes.Append(t);
                            if(!string.IsNullOrEmpty(cc.Culture))
                            {                                
                                XmlAttribute c  = doc.CreateAttribute("Culture");
                                c.Value = cc.Culture;
                                r.Attributes.Append(c);
                            }
                            tn.AppendChild(r);
                        }
                    }
                }
            }
            // With persistence on, the document replaces nfm's table under the lower-cased
            // collection name or is saved to the file; with it off it is only kept in conf.
            if (saveConfig)
            {
                if (nfm == null)
                {
                    doc.Save(fn);
                }
                else
                {
                    nfm.TranslationTables[WordTranslationCollection.Name.ToLower()] = doc;
                }
            }
            else
            {
                conf = doc;
            }
            // When a strategy object is given, the collection is registered under its Name,
            // replacing any collection already stored under that name.
            if (idts != null)
            {
                if (idts.WordTranslationDict.ContainsKey(WordTranslationCollection.Name))
                {
                    idts.WordTranslationDict[WordTranslationCollection.Name] = WordTranslationCollection;
                }
                else
                {
                    idts.WordTranslationDict.Add(WordTranslationCollection.Name, WordTranslationCollection);
                }
            }
        }

        public string savePhraseList(KeyValueList phrases, KeyValueList filter)
        {
            // Both lists are cleared and rebuilt from the grids, so anything not shown in Table2
            // or the exclusion row is dropped from them.
            var missingIds = "";
            filter.Clear();
            phrases.Clear();
            for (int i = 0; i < Table2.RowCount; i++)
            {
                if (Table2.Rows[i].Cells[1].Value != null)
                {
                    if (Table2.Rows[i].Cells[1].Value.ToString().Length != 0)
                    {
                        string iso = Table2.Rows[i].Cells[1].Value.ToString();
                        // A qualifier with no collection entry is skipped and remembered; only the
                        // last such qualifier is returned, and an empty string comes back when
                        // every row was found.
                        if (WordTranslationCollection[iso] == null)
                        {
                            missingIds = iso;
                            continue;
                        }
                        // Only the first row for a qualifier sets its filter entry: checked rows
                        // become "deliver", unchecked ones "delete".
                        if(filter.GetValue(iso)==null)
                        {
                            if ((bool)this.Table2.Rows[i].Cells[0].Value)
                            {
                                filter.Add(new KeyValue(iso, "deliver"));
                            }
                            else
                            {
                                filter.Add(new KeyValue(iso, "delete"));
                            }
                        }
                        // Each non-empty notation becomes a phrase keyed by its text with the
                        // qualifier as value.
                        for (int j = 0; j < WordTranslationCollection[iso].Notations.Count; j++)
                        {
                            if (WordTranslationCollection[iso].Notations[j].ToString().Length > 0)
                            {
                                phrases.Add(new KeyValue(WordTranslationCollection[iso].Notations[j].Notation, iso));
                            }
                        }
                    }
                }
            }
            // Reading row 0 of the exclusion grid requires the key/value overload of
            // loadTranslationList to have created that row.
            string q = dataGridView3.Rows[0].Cells[1].Value.ToString();
            // The exclusion qualifier is always filtered as "delete" unless a Table2 row with the
            // same qualifier already set it.
            if (filter.GetValue(q) == null)
            {
                filter.Add(new KeyValue(q, "delete"));
            }
            if (WordTranslationCollection[q] != null)
            {
                for (int j = 0; j < WordTranslationCollection[q].Notations.Count; j++)
                {
                    if (WordTranslationCollection[q].Notations[j].ToString().Length > 0)
                    {
                        phrases.Add(new KeyValue(WordTranslationCollection[q].Notations[j].Notation, q));
                    }
                }
            }
            return missingIds;
        }

        #region Contextmenü Methoden
        private void checkAllToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            // Setting the checkbox values raises CellValueChanged for each row, which copies the
            // new state into the collection's Used flags.
            foreach (DataGridViewRow dataRow in Table2.Rows)
            {
                dataRow.Cells[0].Value = true;
            }
        }

        private void uncheckAllToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            foreach (DataGridViewRow dataRow in Table2.Rows)
            {
                dataRow.Cells[0].Value = false;
            }
        }

        /// <summary>
        /// Fügt ein weiteres Zeilenelement an der gewünschten Stelle im DataGrid hinzu.
        /// </summary>
        private void addToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            if (this.Table.Rows.Count == 0)
            {
                this.Table.Rows.Add();
                return;
            }
            int n = this.ml.RowIndex;
            if (n < 0)
            {
                n = 0;
            }
            this.Table.Rows.Insert(n, 1);
            this.Table.Rows[this.ml.RowIndex - 1].Cells[0].Selected = true;
            this.Table.Rows[this.ml.RowIndex - 1].Cells[0].Value = "";
            this.Table.Rows[this.ml.RowIndex - 1].Cells[1].Value = "";
            this.Table.CurrentCell = this.Table.Rows[this.ml.RowIndex - 1].Cells[0];
        }

        /// <summary>
        /// Löscht das aktuelle Zeilenelment im DataGrid
        /// </summary>
        private void deleteToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            this.Table.Rows.RemoveAt(this.ml.RowIndex);
            this.Table.Rows[this.ml.RowIndex].Cells[0].Selected = true;
            this.Table.CurrentCell = this.Table.Rows[this.ml.RowIndex].Cells[0];
        }

        /// <summary>
        /// Verschiebt ein ausgewähltes Zeilenelement um eine Zeile nach oben.
        /// </summary>
        private void moveUpToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            if (this.ml.RowIndex <= 0)
            {
                return;
            }
            DataGridViewRow r = this.CloneRow(this.ml.RowIndex);
            this.Table.Rows.RemoveAt(this.ml.RowIndex);
            this.Table.Rows.Insert(this.ml.RowIndex - 1, r);
        }

        /// <summary>
        /// Verschiebt ein ausgewähltes Zeilenelement um eine Zeile nach unten.
        /// </summary>
        private void moveDownToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            if (this.ml.RowIndex < 0 || this.ml.RowIndex >= this.Table.RowCount - 1)
            {
                return;
            }
            DataGridViewRow r = this.CloneRow(this.ml.RowIndex);
            this.Table.Rows.RemoveAt(this.ml.RowIndex);
            this.Table.Rows.Insert(this.ml.RowIndex + 1, r);
        }

        /// <summary>
        /// Erstellt eine Kopie eines Zeilen-Elements im DataGrid.
        /// </summary>
        /// <param name="index">Zeilenelementindex.</param>
        /// <returns>Die Kopie als DataGridViewRow.</returns>
        private DataGridViewRow CloneRow(int index)
        {
            DataGridViewRow dgr = (DataGridViewRow)this.Table.Rows[this.ml.RowIndex].Clone();
            dgr.Cells[0].Value = this.Table.Rows[this.ml.RowIndex].Cells[0].Value;
            dgr.Cells[1].Value = this.Table.Rows[this.ml.RowIndex].Cells[1].Value;
            return dgr;
        }
        #endregion


        #region Codeklassenmethoden

        /// <summary>
        /// Erstellt die Spesenliste aus den Phrasen- und Filterlisten
        /// </summary>
        private WordTranslationCollection loadExpensesList(KeyValueList kvPhrases, KeyValueList kvFilter)
        {
            // Phrases are grouped by their value, which is the qualifier, and the key becomes a
            // notation; for (shipping→Freight) and (post→Freight) one Freight entry with two
            // notations results.
            WordTranslationCollection ecl = new WordTranslationCollection();
            ecl.Name = "Expenses";
            foreach(KeyValue kv in kvPhrases)
            {
                WordTranslation wt = ecl[kv.Value];
                if (wt == null)
                {
                    wt = new WordTranslation();
                    wt.ISO = kv.Value;
                    // These fixed qualifiers get read-only ISO cells in the grid.
                    if (kv.Value == "AdditionalCosts" || kv.Value == "Discount" || kv.Value == "CarryOver" || kv.Value == "NetAmount" || kv.Value == "SubTotal" || kv.Value == "TotalAmount" || kv.Value == "TaxAmount")
                    {
                        wt.ReadOnly = true;
                    }
                    ecl.Add(wt);
                }
                if (wt.Notations == null)
                {
                    wt.Notations = new List<ExtendedNotation>();
                }
                wt.Notations.Add(new ExtendedNotation(kv.Key,null));
                // Every qualifier that has at least one phrase starts as used.
                wt.Used = true;
            }
            // Filter entries marked "delete" then switch their qualifier off; filters for
            // qualifiers without phrases are ignored.
            foreach(KeyValue kv in kvFilter)
            {
                WordTranslation wt = ecl[kv.Key];
                if(wt!=null && kv.Value == "delete")
                {
                    wt.Used = false;
                }
            }
            ecl.calcMaxNotationCount();
            return ecl;
        }

        /// <summary>
        /// Lädt die Währungsübersetzungen in das Control
        /// </summary>
        private WordTranslationCollection loadCurrencyList(XmlDocument doc)
        {
            // The currency collection is built in two passes: known currencies first, then the
            // document's elements added on top.
            WordTranslationCollection ecl = new WordTranslationCollection();
            ecl.Name = "Currencies";
            TranslationTable = ecl.Name;
            string expr;
            // Translation roots store the ISO in To, other roots in an iso attribute of currency
            // elements.
            if (doc.DocumentElement.Name == "Translation")
            {
                expr = "//Translate[@To='xxx']";
            }
            else
            {
                expr = "//currency[@iso='xxx']";
            }
            foreach (Currency cc in Currency.CurrencyList)
            {
                WordTranslation wt = new WordTranslation();
                wt.ISO = cc.ISO;
                wt.inDS = true;
                // Built-in notations are only used for currencies the document does not mention,
                // so a document entry for USD replaces USD's defaults rather than merging with
                // them.
                if (doc.SelectNodes(expr.Replace("xxx", wt.ISO)).Count == 0)
                {
                    wt.Notations = cc.Notations;
                }
                ecl.Add(wt);
            }
            if (doc.DocumentElement.Name == "Translation")
            {
                expr = "//Translate";
            }
            else
            {
                expr = "//currency";
            }
            // Each document element adds one notation to its ISO's entry, creating an entry when
            // the ISO is not among the known currencies, and marks that entry used.
            foreach (System.Xml.XmlNode xn in doc.SelectNodes(expr))
            {
                string iso;
                ExtendedNotation notation;
                string s = null;
                if (doc.DocumentElement.Name == "Translation")
                {
                    iso = xn.Attributes["To"].Value;                    
                    // Notation wird eingetagt ohne Lang da die ISO-Sprache nicht richtig ist
                    notation = new ExtendedNotation(xn.Attributes["From"].Value, (xn.Attributes["Culture"] != null ? xn.Attributes["Culture"].Value : null));
                }
                else
                {
                    iso = xn.Attributes["iso"].Value;
                    notation = new ExtendedNotation(xn.InnerText,null);
                }
                WordTranslation wt = ecl.GetWordTranslation(iso);
                if (wt == null)
                {
                    wt = new WordTranslation();
                    wt.ISO = iso;
                    wt.Lang = s;
                    ecl.Add(wt);
                }
                if (wt.Notations == null)
                {
                    wt.Notations = new List<ExtendedNotation>();
                }
                wt.Used = true;
                wt.Notations.Add(notation);
            }
            ecl.calcMaxNotationCount();
            return ecl;
        }

        /// <summary>
        /// Lädt die Mengeneinheiten in das Control
        /// </summary>
        private WordTranslationCollection loadItemUnitList(System.Xml.XmlDocument doc)
        {
            WordTranslationCollection ecl = new WordTranslationCollection();
            ecl.Name = "ItemUnits";
            TranslationTable = ecl.Name;
            string expr;
            if (doc.DocumentElement.Name == "Translation")
            {
                expr = "//Translate[@To='xxx']";
            }
            else
            {
                expr = "//alternative[@isocode='xxx']";
            }
            string f = Path.Combine(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "templatesRDA\\Invoice\\extraction"), "ICC_SAP_Units.txt");
            List<ItemUnit> bl = ItemUnit.ItemUnits(f);
            if(langfilter.Length>0)
            {
                CultureInfo cf = new CultureInfo(langfilter);
                string lang = cf.TwoLetterISOLanguageName.ToUpper();
            }
            foreach (ItemUnit cc in bl)
            {
                WordTranslation wt = new WordTranslation();
                wt.ISO = cc.ISO;
                wt.Notations = cc.Notations;
                wt.Used = false;
                ecl.Add(wt);
            }
            if (doc.DocumentElement.Name == "Translation")
            {
                expr = "//Translate";
            }
            else
            {
                expr = "//alternative";
            }
            foreach (System.Xml.XmlNode xn in doc.SelectNodes(expr))
            {
                string iso;
                string innerText;
                if (doc.DocumentElement.Name == "Translation")
                {
                    iso = xn.Attributes["To"].Value;
                    innerText = xn.Attributes["From"].Value;
                }
                else
                {
                    iso = xn.Attributes["isocode"].Value;
                    innerText = xn.InnerText;
                }
                WordTranslation wt = ecl[iso];
                if (wt == null)
                {
                    wt = new WordTranslation();
                    wt.ISO = iso;
                    ecl.Add(wt);
                }
                if (wt.Notations == null)
                {
                    wt.Notations = new List<ExtendedNotation>();
                }
                wt.Used = true;
                var et = new ExtendedNotation(innerText,null);
                if (!wt.Notations.Contains(et))
                {
                    wt.Notations.Add(et);
                }
                
            }
            ecl.calcMaxNotationCount();
            return ecl;
        }

        /// <summary>
        /// Lädt die angegebene Übersetzungsdatei
        /// </summary>
        /// <param name="doc">Übersetzungsdatei als XMLDokument</param>
        private WordTranslationCollection loadCustomList(XmlDocument doc)
        {
            // Translation roots take the table name from the root's name attribute, which has to
            // be present; other roots use the file name from the document's base URI and read
            // alternative elements.
            WordTranslationCollection ecl = new WordTranslationCollection();
            string expr;
            if (doc.DocumentElement.Name == "Translation")
            {
                expr = "//Translate";
                ecl.Name = doc.SelectSingleNode(("*/@name")).Value;
            }
            else
            {
                ecl.Name = Path.GetFileNameWithoutExtension(doc.BaseURI);
                expr = "//alternative";
            }
            TranslationTable = ecl.Name;
            foreach (System.Xml.XmlNode xn in doc.SelectNodes(expr))
            {
                string iso;
                ExtendedNotation enot;
                if (doc.DocumentElement.Name == "Translation")
                {
                    iso = xn.Attributes["To"].Value;
                    enot = new ExtendedNotation(xn.Attributes["From"].Value, (xn.Attributes["Culture"] != null ? xn.Attributes["Culture"].Value : null));
                }
                else
                {
                    iso = xn.Attributes["isocode"].Value;
                    enot = new ExtendedNotation(xn.InnerText,null);
                }
                // Entries are created on first sight of an ISO and notations are appended without
                // a duplicate check; saveTable later writes a repeated culture-less text only
                // once.
                WordTranslation wt = ecl[iso];
                if (wt == null)
                {
                    wt = new WordTranslation();
                    wt.ISO = iso;
                    ecl.Add(wt);
                }
                if (wt.Notations == null)
                {
                    wt.Notations = new List<ExtendedNotation>();
                }
                wt.Used = true;
                wt.Notations.Add(enot);
            }
            ecl.calcMaxNotationCount();
            return ecl;
        }

        /// <summary>
        /// Lädt die angegebene Übersetzungsdatei
        /// </summary>
        /// <param name="doc">Übersetzungsdatei als XMLDokument</param>
        private WordTranslationCollection loadCaptionList(XmlDocument doc)
        {
            // Only Translate elements are read, whatever the root is called, and the table name is
            // always "caption".
            WordTranslationCollection ecl = new WordTranslationCollection();
            ecl.Name = "caption";
            TranslationTable = ecl.Name;
            KeyValueList kvl = new KeyValueList();
            foreach (XmlNode xn in doc.SelectNodes("//Translate"))
            {
                string iso;
                string innerText;
                if (doc.DocumentElement.Name == "Translation")
                {
                    iso = xn.Attributes["To"].Value;
                    innerText = xn.Attributes["From"].Value;
                }
                else
                {
                    iso = xn.Attributes["isocode"].Value;
                    innerText = xn.InnerText;
                }
                WordTranslation wt = ecl[iso];
                if (wt == null)
                {
                    wt = new WordTranslation();
                    wt.ISO = iso;
                    ecl.Add(wt);
                }
                if (wt.Notations == null)
                {
                    wt.Notations = new List<ExtendedNotation>();
                }
                // Culture attributes are not read here, so every caption notation is created
                // without a culture.
                wt.Used = true;
                wt.Notations.Add(new ExtendedNotation(innerText,null));
            }
            ecl.calcMaxNotationCount();
            return ecl;
        }
        #endregion

        #region GUI-Layout Methoden

        /// <summary>
        /// Lädt das DataGrid1 in den SpliContrainer1 
        /// Blendet DataGrid2 aus.
        /// </summary>
        private void selectDataGrid1()
        {
            // Only one grid sits in the upper panel at a time; the removed grid stays referenced
            // through its property so it can be added back later.
            if (!this.splitContainer1.Panel1.Controls.Contains(this.Table))
            {
                this.splitContainer1.Panel1.Controls.Add(this.Table);
            }
            if (this.splitContainer1.Panel1.Controls.Contains(this.Table2))
            {
                this.splitContainer1.Panel1.Controls.Remove(this.Table2);
            }
            this.dataGridView3.Visible = false;
        }

        /// <summary>
        /// Lädt das DataGrid2 in den SpliContrainer1,
        /// Blendet DataGrid1 aus.
        /// </summary>
        private void selectDataGrid2()
        {
            // The lower panel is collapsed here, so callers that need the exclusion grid, such as
            // the key/value load, must reopen it afterwards.
            if (!this.splitContainer1.Panel1.Controls.Contains(this.Table2))
            {
                this.splitContainer1.Panel1.Controls.Add(this.Table2);
            }
            if (this.splitContainer1.Panel1.Controls.Contains(this.Table))
            {
                this.splitContainer1.Panel1.Controls.Remove(this.Table);
            }
            splitContainer1.Panel2Collapsed = true;
        }

        private DataGridViewCell insertCell(DataGridViewRow row, int index)
        {
            var cell = row.Cells[row.DataGridView.ColumnCount-1];
            if (cell.Value != null && cell.Value.ToString().Length > 0)
            {
                Table2.ColumnCount++;
            }
            for(int i=row.Cells.Count-2;i>=index;i--)
            {
                row.Cells[i + 1].Value = row.Cells[i].Value;
            }
            // Zielzelle leeren
            cell = row.Cells[index];
            cell.Value = "";
            return cell ;
        }
        #endregion GUI-Layout Methoden

        private void addTranslationLineToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            // User row adding is switched off on Table2, so this handler is how a new line
            // appears; it starts checked with an empty header so saveTable can read it.
            Table2.Rows.Add();
            Table2.CurrentCell = Table2.Rows[Table2.RowCount - 1].Cells[0];
            // Setting the checkbox raises CellValueChanged, but the new row has no qualifier yet,
            // so the collection only gains an entry on a notation click or in saveTable.
            Table2.Rows[Table2.RowCount - 1].Cells[0].Value = true;
            Table2.Rows[Table2.RowCount - 1].HeaderCell.Value = "";
        }

        private void deleteTranslationLineToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            // A negative row index, as from a click outside the rows, leaves the grid unchanged;
            // only the grid row goes away while its collection entry remains.
            if (ml.RowIndex >= 0)
            {
                Table2.Rows.RemoveAt(ml.RowIndex);
            }
        }

        private void addNotationsColumnToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            int n = this.ml.ColumnIndex < 2 ? 2 : this.ml.ColumnIndex;
            int m = this.ml.RowIndex < 0 ? 0 : this.ml.RowIndex;
            DataGridViewRow r = Table2.Rows[m];
            
            var c = insertCell(r, n);
            try
            {
                Table2.CurrentCell = c;
                Table2.BeginEdit(true);
            }
            catch (Exception)
            {

            }


        }

        /// <summary>
        /// Prüft ob die Notationsliste den übergebenen String enthält.
        /// </summary>
        /// <param name="len">Liste der Notations</param>
        /// <param name="knot">SuchString</param>
        /// <returns>True wenn gefunden</returns>
        public static bool ContainsNotation(List<ExtendedNotation> len, string knot)
        {
            // Compares only the Notation text with ordinal string equality and ignores culture;
            // the first match returns true and an empty list returns false.
            foreach (ExtendedNotation cc in len)
            {
                if (cc.Notation == knot)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gibt die verwendeten Ressourcen frei.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The components container owns the context menus and the tooltip; child controls are
            // disposed through base.Dispose.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary>
        /// Table and Table2 are both docked to fill the upper panel and dataGridView3 the lower,
        /// fixed panel; none of the grids let users add or delete rows, and Table2's MultiSelect
        /// false is what the validation and selection handlers rely on when they read
        /// SelectedCells[0].
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.Table = new DataGridView();
            this.from = new DataGridViewTextBoxColumn();
            this.to = new DataGridViewTextBoxColumn();
            this.Table2 = new DataGridView();
            this.Active = new DataGridViewCheckBoxColumn();
            this.ISO = new DataGridViewTextBoxColumn();
            this.Column1 = new DataGridViewButtonColumn();
            this.contextMenuStrip2 = new ContextMenuStrip(this.components);
            this.addCurrencyLineToolStripMenuItem = new ToolStripMenuItem();
            this.deleteCurrencyLineToolStripMenuItem = new ToolStripMenuItem();
            this.checkAllToolStripMenuItem = new ToolStripMenuItem();
            this.uncheckAllToolStripMenuItem = new ToolStripMenuItem();
            this.toolTip1 = new ToolTip(this.components);
            this.contextMenuStrip1 = new ContextMenuStrip(this.components);
            this.addKeyWordRowToolStripMenuItem = new ToolStripMenuItem();
            this.deleteKeyWordRowToolStripMenuItem = new ToolStripMenuItem();
            this.dataGridView3 = new DataGridView();
            this.Deliver = new DataGridViewTextBoxColumn();
            this.Qualifier = new DataGridViewTextBoxColumn();
            this.Phraselist = new DataGridViewButtonColumn();
            this.splitContainer1 = new SplitContainer();
            ((ISupportInitialize)(this.Table)).BeginInit();
            ((ISupportInitialize)(this.Table2)).BeginInit();
            this.contextMenuStrip2.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            ((ISupportInitialize)(this.dataGridView3)).BeginInit();
            ((ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.Table.AllowUserToAddRows = false;
            this.Table.AllowUserToDeleteRows = false;
            this.Table.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.Table.Columns.AddRange(new DataGridViewColumn[] { this.from, this.to });
            this.Table.Dock = DockStyle.Fill;
            this.Table.Location = new Point(0, 0);
            this.Table.Margin = new Padding(0);
            this.Table.Name = "dataGridView1";
            this.Table.RowHeadersVisible = false;
            this.Table.SelectionMode = DataGridViewSelectionMode.CellSelect;
            this.Table.Size = new Size(800, 366);
            this.Table.TabIndex = 2;
            // 
            // from
            // 
            this.from.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.from.HeaderText = "From";
            this.from.Name = "from";
            this.from.Resizable = DataGridViewTriState.True;
            // 
            // to
            // 
            this.to.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.to.HeaderText = "To";
            this.to.Name = "to";
            // 
            // dataGridView2
            // 
            this.Table2.AllowUserToAddRows = false;
            this.Table2.AllowUserToDeleteRows = false;
            this.Table2.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.Table2.Columns.AddRange(new DataGridViewColumn[] { this.Active, this.ISO, this.Column1 });
            this.Table2.ContextMenuStrip = this.contextMenuStrip2;
            this.Table2.Dock = DockStyle.Fill;
            this.Table2.Location = new Point(0, 0);
            this.Table2.Margin = new Padding(0);
            this.Table2.MultiSelect = false;
            this.Table2.Name = "dataGridView2";
            this.Table2.RowHeadersVisible = false;
            this.Table2.RowHeadersWidth = 80;
            this.Table2.RowTemplate.Height = 30;
            this.Table2.SelectionMode = DataGridViewSelectionMode.CellSelect;
            this.Table2.Size = new Size(800, 366);
            this.Table2.TabIndex = 5;
            // 
            // Active
            // 
            this.Active.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            this.Active.HeaderText = "Active";
            this.Active.Name = "Active";
            this.Active.SortMode = DataGridViewColumnSortMode.Automatic;
            this.Active.Width = 50;
            // 
            // ISO
            // 
            this.ISO.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.ISO.HeaderText = "ISO";
            this.ISO.Name = "ISO";
            // 
            // Column1
            // 
            this.Column1.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            this.Column1.HeaderText = "Notations";
            this.Column1.Name = "Column1";
            this.Column1.Resizable = DataGridViewTriState.True;
            this.Column1.SortMode = DataGridViewColumnSortMode.Automatic;
            this.Column1.Text = " ... ";
            this.Column1.UseColumnTextForButtonValue = true;
            // 
            // contextMenuStrip2
            // 
            this.contextMenuStrip2.Items.AddRange(new ToolStripItem[] {
            this.addCurrencyLineToolStripMenuItem,
            this.deleteCurrencyLineToolStripMenuItem,
            this.checkAllToolStripMenuItem,
            this.uncheckAllToolStripMenuItem});
            this.contextMenuStrip2.Name = "contextMenuStrip2";
            this.contextMenuStrip2.Size = new Size(189, 92);
            // 
            // addCurrencyLineToolStripMenuItem
            // 
            this.addCurrencyLineToolStripMenuItem.Name = "addCurrencyLineToolStripMenuItem";
            this.addCurrencyLineToolStripMenuItem.Size = new Size(188, 22);
            this.addCurrencyLineToolStripMenuItem.Text = "Add translation line";
            // 
            // deleteCurrencyLineToolStripMenuItem
            // 
            this.deleteCurrencyLineToolStripMenuItem.Name = "deleteCurrencyLineToolStripMenuItem";
            this.deleteCurrencyLineToolStripMenuItem.Size = new Size(188, 22);
            this.deleteCurrencyLineToolStripMenuItem.Text = "Delete translation line";
            // 
            // checkAllToolStripMenuItem
            // 
            this.checkAllToolStripMenuItem.Name = "checkAllToolStripMenuItem";
            this.checkAllToolStripMenuItem.Size = new Size(188, 22);
            this.checkAllToolStripMenuItem.Text = "Check all";
            // 
            // uncheckAllToolStripMenuItem
            // 
            this.uncheckAllToolStripMenuItem.Name = "uncheckAllToolStripMenuItem";
            this.uncheckAllToolStripMenuItem.Size = new Size(188, 22);
            this.uncheckAllToolStripMenuItem.Text = "Uncheck all";
            // 
            // toolTip1
            // 
            this.toolTip1.ToolTipTitle = "Check only no translation";
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new ToolStripItem[] {
            this.addKeyWordRowToolStripMenuItem,
            this.deleteKeyWordRowToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new Size(182, 48);
            // 
            // addKeyWordRowToolStripMenuItem
            // 
            this.addKeyWordRowToolStripMenuItem.Name = "addKeyWordRowToolStripMenuItem";
            this.addKeyWordRowToolStripMenuItem.Size = new Size(181, 22);
            this.addKeyWordRowToolStripMenuItem.Text = "Add key word row";
            // 
            // deleteKeyWordRowToolStripMenuItem
            // 
            this.deleteKeyWordRowToolStripMenuItem.Name = "deleteKeyWordRowToolStripMenuItem";
            this.deleteKeyWordRowToolStripMenuItem.Size = new Size(181, 22);
            this.deleteKeyWordRowToolStripMenuItem.Text = "Delete key word row";
            // 
            // dataGridView3
            // 
            this.dataGridView3.AllowUserToAddRows = false;
            this.dataGridView3.AllowUserToDeleteRows = false;
            this.dataGridView3.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView3.Columns.AddRange(new DataGridViewColumn[] { this.Deliver, this.Qualifier, this.Phraselist });
            this.dataGridView3.Dock = DockStyle.Fill;
            this.dataGridView3.Location = new Point(0, 0);
            this.dataGridView3.Margin = new Padding(0);
            this.dataGridView3.Name = "dataGridView3";
            this.dataGridView3.RowHeadersVisible = false;
            this.dataGridView3.Size = new Size(800, 46);
            this.dataGridView3.TabIndex = 6;
            // 
            // Deliver
            // 
            this.Deliver.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            this.Deliver.HeaderText = "";
            this.Deliver.Name = "Deliver";
            this.Deliver.ReadOnly = true;
            this.Deliver.Width = 50;
            // 
            // Qualifier
            // 
            this.Qualifier.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.Qualifier.HeaderText = "Qualifier";
            this.Qualifier.MinimumWidth = 100;
            this.Qualifier.Name = "Qualifier";
            this.Qualifier.ReadOnly = true;
            // 
            // Phraselist
            // 
            this.Phraselist.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            this.Phraselist.HeaderText = "Phrase List";
            this.Phraselist.Name = "Phraselist";
            this.Phraselist.Text = " ... ";
            this.Phraselist.UseColumnTextForButtonValue = true;
            // 
            // splitContainer1
            // 
            this.splitContainer1.CausesValidation = false;
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.FixedPanel = FixedPanel.Panel2;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = Orientation.Horizontal;
            this.splitContainer1.Panel1.Controls.Add(this.Table2);
            this.splitContainer1.Panel1.Controls.Add(this.Table);
            this.splitContainer1.Panel1MinSize = 100;
            this.splitContainer1.Panel2.Controls.Add(this.dataGridView3);
            this.splitContainer1.Panel2MinSize = 46;
            this.splitContainer1.Size = new Size(800, 413);
            this.splitContainer1.SplitterDistance = 366;
            this.splitContainer1.SplitterWidth = 1;
            this.splitContainer1.TabIndex = 7;
            // 
            // WordTranslationControl
            // 
            this.Controls.Add(this.splitContainer1);
            this.MinimumSize = new Size(293, 259);
            this.Name = "WordTranslationControl";
            this.Size = new Size(800, 413);
            ((ISupportInitialize)(this.Table)).EndInit();
            ((ISupportInitialize)(this.Table2)).EndInit();
            this.contextMenuStrip2.ResumeLayout(false);
            this.contextMenuStrip1.ResumeLayout(false);
            ((ISupportInitialize)(this.dataGridView3)).EndInit();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
