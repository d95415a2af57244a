/*
 * A Windows Forms dialog for editing two kinds of table. One is a word translation table of
 * From/To pairs, and the other is a currency table of ISO codes with their notations. Both are
 * read from and written to XML under the project's Recognition\Invoice\extraction folder. The two
 * grids sit at the same spot, and selectDataGrid1/selectDataGrid2 keep only one of them in
 * Controls. The load methods set the grids' Tag flags opposite to each other, and saveTable reads
 * Table.Tag to pick which layout to write. Grid and mouse handlers keep ml pointed at a cell, and
 * the context-menu actions work on that row. The caller loads data, shows the dialog, and then
 * reads the result back through saveTable or getTranslationTable and the option properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using DalmeVia.Common.Properties;

namespace DalmeVia.Common;

public class WordTranslationDialog : Form
{
	/// <summary>
	/// Row and column the context-menu actions work on. It is set by cell entry and right-click in
	/// Table, and by selection change, click and menu opening in Table2.
	/// </summary>
	private DataGridViewCellEventArgs ml;

	/// <summary>
	/// Last Table2 cell the mouse entered. It starts at (0,0) and is copied into ml on click and
	/// when contextMenuStrip2 opens, so the currency menu acts on the row under the pointer.
	/// </summary>
	private DataGridViewCellEventArgs mlX;

	/// <summary>
	/// Built by loadCurrencyList(XmlDocument) and shown by initViewCurrency. The currency menu
	/// reads its inDS flags when it opens. It stays null until initViewCurrency has been given a
	/// document.
	/// </summary>
	private ExtendedCurrencies ecl;

	private bool bobApplication;

	private IContainer components;

	private Button button1;

	private Button button2;

	private Label label1;

	private TextBox textBox1;

	private ContextMenuStrip contextMenuStrip1;

	private ToolStripMenuItem addToolStripMenuItem;

	private ToolStripMenuItem deleteToolStripMenuItem;

	private ToolStripMenuItem moveUpToolStripMenuItem;

	private ToolStripMenuItem moveDownToolStripMenuItem;

	private DataGridViewTextBoxColumn from;

	private DataGridViewTextBoxColumn to;

	private ContextMenuStrip contextMenuStrip2;

	private ToolStripMenuItem DefaultCurrency;

	private ToolStripMenuItem addCurrencyLineToolStripMenuItem;

	private ToolStripMenuItem deleteCurrencyLineToolStripMenuItem;

	private DataGridViewCheckBoxColumn Active;

	private DataGridViewTextBoxColumn ISO;

	private DataGridViewTextBoxColumn Column1;

	private CheckBox checkBox1;

	private ToolTip toolTip1;

	private CheckBox cb_substring;

	private CheckBox cb_Exclude;

	private CheckBox cb_repsub;

	private CheckBox cb_nocheck;

	/// <summary>
	/// ISO code that initViewCurrency marks with a "Default" row header. It has to be set before
	/// that call to have any effect.
	/// </summary>
	public string DefCurrency { get; set; } = "";

	public WordTranslationDialog()
	{
		init();
	}

	public WordTranslationDialog(bool bob)
	{
		bobApplication = bob;
		init();
	}

	/// <summary>
	/// Handlers are attached only after InitializeComponent, because the grids, menus and text box
	/// exist only once it has run.
	/// </summary>
	private void init()
	{
		InitializeComponent();
		mlX = new DataGridViewCellEventArgs(0, 0);
		Table.CellEnter += dataGridView1_CellEnter;
		Table.MouseDown += dataGridView1_MouseDown;
		Table2.Click += dataGridView2_Click;
		Table2.SelectionChanged += dataGridView2_SelectionChanged;
		Table2.CellMouseEnter += dataGridView2_CellEnter;
		Table2.CellValidating += dataGridView2_CellValidating;
		contextMenuStrip2.Opening += contextMenuStrip2_Opening;
		textBox1.Validating += textBox1_Validating;
		base.SizeChanged += WordTranslationDialog_SizeChanged;
	}

	/// <summary>
	/// Holds focus in the name box while the name is reserved by notInThisWay or contains anything
	/// but ASCII letters and digits. For example, "my_table" fails on the underscore, and
	/// "Rates2024" passes.
	/// </summary>
	private void textBox1_Validating(object sender, CancelEventArgs e)
	{
		if (notInThisWay(textBox1.Text))
		{
			e.Cancel = true;
		}
		if (new Regex("[^a-zA-Z0-9]").IsMatch(textBox1.Text))
		{
			e.Cancel = true;
			MessageBox.Show("Use only printable letters and numbers for the table name\n", "Table Name", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}
	}

	/// <summary>
	/// Only the ISO column is checked. A value already present in another row cancels the edit, so
	/// ISO codes stay unique. The message reports the clashing row's zero-based index, and rows
	/// with a null value are skipped.
	/// </summary>
	private void dataGridView2_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
	{
		if (e.ColumnIndex != 1)
		{
			return;
		}
		string text = (string)e.FormattedValue;
		foreach (DataGridViewRow row in Table2.Rows)
		{
			if (row.Index != e.RowIndex && row.Cells[1].Value != null && row.Cells[1].Value.ToString() == text)
			{
				e.Cancel = true;
				MessageBox.Show(string.Format(Resources.CurrencyExist, row.Index), Resources.CurrencyExistTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				break;
			}
		}
	}

	private void dataGridView2_CellEnter(object sender, DataGridViewCellEventArgs e)
	{
		mlX = e;
	}

	private void dataGridView2_SelectionChanged(object sender, EventArgs e)
	{
		// Table2 has MultiSelect off, so the first selected cell is the only one.
		DataGridViewCell dataGridViewCell = (Table2.SelectedCells.Count > 0) ? Table2.SelectedCells[0] : null;
		if (dataGridViewCell != null)
		{
			ml = new DataGridViewCellEventArgs(dataGridViewCell.ColumnIndex, dataGridViewCell.RowIndex);
		}
	}

	private void dataGridView2_Click(object sender, EventArgs e)
	{
		ml = mlX;
	}

	/// <summary>
	/// Takes the row under the pointer. It disables the third item, "Delete currency line", for
	/// rows whose currency came from the built-in list (inDS). Rows past the end of ecl, which were
	/// added by hand, stay deletable.
	/// </summary>
	private void contextMenuStrip2_Opening(object sender, CancelEventArgs e)
	{
		ml = mlX;
		if (ecl != null && ml.RowIndex >= 0 && ml.RowIndex < ecl.Count && ecl[ml.RowIndex].inDS)
		{
			contextMenuStrip2.Items[2].Enabled = false;
		}
		else
		{
			contextMenuStrip2.Items[2].Enabled = true;
		}
	}

	/// <summary>
	/// Ties Table2 and the buttons to the form size by fixed offsets. For example, a form 400 wide
	/// and 600 high gives Table2 a size of 368×484, Cancel at (305, 531) and OK at (219, 531).
	/// </summary>
	private void WordTranslationDialog_SizeChanged(object sender, EventArgs e)
	{
		Table2.Width = base.Width - 32;
		Table2.Height = base.Height - 116;
		button2.Location = new Point(base.Width - 95, base.Height - 69);
		button1.Location = new Point(base.Width - 181, base.Height - 69);
	}

	/// <summary>
	/// On right-click, records the hit cell and selects its row, so the menu acts on the clicked
	/// row rather than the previous current one. A click outside the cells gives index -1: delete
	/// and move then do nothing, and add inserts at row 0.
	/// </summary>
	private void dataGridView1_MouseDown(object sender, MouseEventArgs e)
	{
		if (e.Button == MouseButtons.Right)
		{
			DataGridView.HitTestInfo hitTestInfo = ((DataGridView)sender).HitTest(e.X, e.Y);
			ml = new DataGridViewCellEventArgs(hitTestInfo.ColumnIndex, hitTestInfo.RowIndex);
			if (hitTestInfo.Type == DataGridViewHitTestType.Cell && !Table.Rows[hitTestInfo.RowIndex].Selected)
			{
				Table.ClearSelection();
				Table.Rows[hitTestInfo.RowIndex].Selected = true;
			}
		}
	}

	private void dataGridView1_CellEnter(object sender, DataGridViewCellEventArgs e)
	{
		ml = e;
	}

	/// <summary>
	/// Loads &lt;transformRef&gt;.xml from the extraction folder next to the current project file,
	/// or an empty &lt;Translation&gt; document if no such file exists. It then shows that document
	/// in the currency grid or the word grid.
	/// </summary>
	public void loadTranslationList(string transformRef)
	{
		SuspendLayout();
		checkBox1.Visible = true;
		ResumeLayout();
		XmlDocument xmlDocument = new XmlDocument();
		// Needs ProjectManager.Instance.CurrentProject and its RdaProjectFile to be set.
		string path = Path.Combine(Path.GetDirectoryName(ProjectManager.Instance.CurrentProject.RdaProjectFile), "Recognition\\Invoice\\extraction");
		string path2 = Path.Combine(path, transformRef + ".xml");
		if (File.Exists(path2))
		{
			xmlDocument.Load(path2);
		}
		else
		{
			xmlDocument.LoadXml("<?xml version=\"1.0\" encoding=\"UTF-8\"?><Translation></Translation>");
		}

        // transformRef is compared case-sensitively, the title regardless of case. normField is only
        // read when transformRef is not "Currencies".
        if ((transformRef == "Currencies" || normField.Contains("InvoiceCurrency")) && string.Equals(Text, "Translate words", StringComparison.OrdinalIgnoreCase))
        {
            initViewCurrency(xmlDocument);
        }
        else
        {
            initView(xmlDocument);
        }

        // If the box held a different name, this raises TextChanged, which loads the same file
        // once more. That second load assigns the same text, so no further event follows.
        textBox1.Text = transformRef;
	}

	/// <summary>
	/// Pairs each From character with the To character at the same index, using '\0' where To is
	/// shorter. For example, "abc" and "xy" give a→x, b→y and c→'\0'. The name "none" makes
	/// textBox1_TextChanged return early, so no file is loaded.
	/// </summary>
	public void loadTranslationList(char[] from, char[] to)
	{
		SuspendLayout();
		checkBox1.Visible = false;
		ResumeLayout();
		selectDataGrid1();
		Table.Tag = true;
		Table2.Tag = false;
		textBox1.Text = "none";
		textBox1.Enabled = false;
		Table.Rows.Clear();
		for (int i = 0; i < from.GetLength(0); i++)
		{
			Table.Rows.Add(from[i], (i < to.GetLength(0)) ? to[i] : '\0');
		}
	}

	/// <summary>
	/// Column count is the fixed Active and ISO columns plus the largest notation count. For
	/// example, currencies with 1, 4 and 2 notations give 6 columns. Every row starts active, and
	/// the row matching defCur gets the "Default" header.
	/// </summary>
	public void loadCurrencyList(List<Currency> cuList, string defCur)
	{
		int maxNotationCount = 0;
		Table.Tag = false;
		Table2.Tag = true;
		foreach (Currency cu in cuList)
		{
			if (cu.Notations.Count > maxNotationCount)
			{
				maxNotationCount = cu.Notations.Count;
			}
		}
		// Both counts are set before filling, so every Rows[i].Cells[j + 2] index exists.
		Table2.RowCount = cuList.Count;
		Table2.ColumnCount = maxNotationCount + 2;
		selectDataGrid2();
		for (int i = 0; i < cuList.Count; i++)
		{
			Table2.Rows[i].Cells[0].Value = true;
			Table2.Rows[i].Cells[1].Value = cuList[i].ISO;
			if (cuList[i].ISO == defCur)
			{
				Table2.Rows[i].HeaderCell.Value = "Default";
			}
			else
			{
				Table2.Rows[i].HeaderCell.Value = "";
			}
			for (int j = 0; j < cuList[i].Notations.Count; j++)
			{
				Table2.Rows[i].Cells[j + 2].Value = cuList[i].Notations[j];
			}
		}
	}

	/// <summary>
	/// With a null document, the ecl from an earlier call is reused, so it must have been loaded
	/// once before. The Active column shows Used, which is true for currencies the file named.
	/// </summary>
	public void initViewCurrency(XmlDocument doc)
	{
		selectDataGrid2();
		Table.Tag = false;
		Table2.Tag = true;
		if (doc != null)
		{
			ecl = loadCurrencyList(doc);
		}
		Table2.RowCount = ecl.Count;
		Table2.ColumnCount = ecl.NotationCount + 2;
		for (int i = 0; i < ecl.Count; i++)
		{
			if (ecl[i].ISO == DefCurrency)
			{
				ecl[i].Default = true;
				ecl.DefaultCurrency = DefCurrency;
				Table2.Rows[i].HeaderCell.Value = "Default";
			}
			else
			{
				ecl[i].Default = false;
				Table2.Rows[i].HeaderCell.Value = "";
			}
			Table2.Rows[i].Cells[1].Value = ecl[i].ISO;
			Table2.Rows[i].Cells[0].Value = ecl[i].Used;
			for (int j = 0; j < ecl[i].Notations.Count; j++)
			{
				Table2.Rows[i].Cells[j + 2].Value = ecl[i].Notations[j];
			}
		}
	}

	/// <summary>
	/// Reads three root layouts: &lt;Translation&gt; with Translate From/To attributes,
	/// &lt;currencies&gt; with currency text and an iso attribute, and &lt;alternatives&gt; with
	/// alternative text and an isocode attribute. Any other root leaves the grid unchanged, and a
	/// null document becomes an empty &lt;Translation&gt;.
	/// </summary>
	public void initView(XmlDocument doc)
	{
		selectDataGrid1();
		Table.Tag = true;
		Table2.Tag = false;
		if (doc == null)
		{
			doc = new XmlDocument();
			XmlDeclaration newChild = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
			XmlElement documentElement = doc.DocumentElement;
			doc.InsertBefore(newChild, documentElement);
			XmlElement newChild2 = doc.CreateElement("Translation");
			doc.AppendChild(newChild2);
		}
		switch (doc.DocumentElement.Name)
		{
		case "Translation":
		{
			XmlNodeList xmlNodeList2 = doc.SelectNodes("//Translate");
			// An empty <Translation> still gets one blank row. saveTable recognises this case (one
			// row, null From) and writes nothing for it.
			Table.RowCount = ((xmlNodeList2.Count == 0) ? 1 : xmlNodeList2.Count);
			for (int j = 0; j < xmlNodeList2.Count; j++)
			{
				Table.Rows[j].Cells[0].Value = xmlNodeList2[j].Attributes["From"].Value;
				Table.Rows[j].Cells[1].Value = xmlNodeList2[j].Attributes["To"].Value;
			}
			break;
		}
		case "currencies":
		{
			XmlNodeList xmlNodeList = doc.SelectNodes("//currency");
			Table.RowCount = xmlNodeList.Count;
			for (int k = 0; k < xmlNodeList.Count; k++)
			{
				Table.Rows[k].Cells[0].Value = xmlNodeList[k].InnerText;
				Table.Rows[k].Cells[1].Value = xmlNodeList[k].Attributes["iso"].Value;
			}
			break;
		}
		case "alternatives":
		{
			XmlNodeList xmlNodeList3 = doc.SelectNodes("//alternative");
			Table.RowCount = xmlNodeList3.Count;
			for (int i = 0; i < xmlNodeList3.Count; i++)
			{
				Table.Rows[i].Cells[0].Value = xmlNodeList3[i].InnerText;
				Table.Rows[i].Cells[1].Value = xmlNodeList3[i].Attributes["isocode"].Value;
			}
			break;
		}
		}
	}

	/// <summary>
	/// Read by loadTranslationList for any name other than "Currencies", and by saveTable whenever
	/// a strategy is passed.
	/// </summary>
	public NormField normField { get; set; }

	public string TranslationTable => textBox1.Text;

	public DataGridView Table { get; private set; }

	public DataGridView Table2 { get; private set; }

	/// <summary>
	/// This and the following four properties read and write their checkboxes directly and keep no
	/// state of their own.
	/// </summary>
	public bool CheckOnly
	{
		get
		{
			return checkBox1.Checked;
		}
		set
		{
			checkBox1.Checked = value;
		}
	}

	public bool SubString
	{
		get
		{
			return cb_substring.Checked;
		}
		set
		{
			cb_substring.Checked = value;
		}
	}

	public bool Exclude
	{
		get
		{
			return cb_Exclude.Checked;
		}
		set
		{
			cb_Exclude.Checked = value;
		}
	}

	public bool RepSub
	{
		get
		{
			return cb_repsub.Checked;
		}
		set
		{
			cb_repsub.Checked = value;
		}
	}

	public bool NoCheck
	{
		get
		{
			return cb_nocheck.Checked;
		}
		set
		{
			cb_nocheck.Checked = value;
		}
	}

	/// <summary>
	/// Builds a fresh &lt;Translation&gt; document and writes it to &lt;tName&gt;.xml, replacing
	/// any earlier contents rather than merging. If the word grid holds only its single empty row,
	/// nothing is written and an existing file is left as it is.
	/// </summary>
	public void saveTable(string tName, string rdapf, InvoiceDocumentTypeStrategy idts)
	{
		string path = Path.Combine(Path.GetDirectoryName(rdapf), "Recognition\\Invoice\\extraction");
		string path2 = Path.Combine(path, tName + ".xml");
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.LoadXml("<?xml version=\"1.0\" encoding=\"UTF-8\"?><Translation></Translation>");
		saveTable(xmlDocument, idts, path2);
	}

	/// <summary>
	/// Same serialization as the file overload, but with no path and no strategy, so the document
	/// is only returned.
	/// </summary>
	public XmlDocument getTranslationTable()
	{
		XmlDocument xmlDocument = new XmlDocument();
		XmlDeclaration newChild = xmlDocument.CreateXmlDeclaration("1.0", "UTF-8", null);
		XmlElement documentElement = xmlDocument.DocumentElement;
		xmlDocument.InsertBefore(newChild, documentElement);
		XmlElement newChild2 = xmlDocument.CreateElement("Translation");
		xmlDocument.AppendChild(newChild2);
		saveTable(xmlDocument, null, null);
		return xmlDocument;
	}

	/// <summary>
	/// Appends one Translate element per entry under /Translation. In word mode, From comes from
	/// column 0 and To is empty when its cell is null.
	/// </summary>
	private void saveTable(XmlDocument doc, InvoiceDocumentTypeStrategy idts, string path)
	{
		XmlNode xmlNode = doc.SelectSingleNode("/Translation");
		if ((bool)Table.Tag)
		{
			if (Table.RowCount == 1 && Table.Rows[0].Cells[0].Value == null)
			{
				return;
			}
			for (int i = 0; i < Table.RowCount; i++)
			{
				XmlAttribute xmlAttribute = doc.CreateAttribute("From");
				xmlAttribute.Value = Table.Rows[i].Cells[0].Value.ToString();
				XmlAttribute xmlAttribute2 = doc.CreateAttribute("To");
				xmlAttribute2.Value = ((Table.Rows[i].Cells[1].Value == null) ? "" : Table.Rows[i].Cells[1].Value.ToString());
				XmlNode xmlNode2 = doc.CreateElement("Translate");
				xmlNode2.Attributes.Append(xmlAttribute);
				xmlNode2.Attributes.Append(xmlAttribute2);
				xmlNode.AppendChild(xmlNode2);
			}
			if (path != null)
			{
				doc.Save(path);
			}
			return;
		}
		// Maps each written ISO code to its notations. A later row with an ISO code already in the
		// map is skipped entirely.
		Dictionary<string, List<ExtendedNotation>> dictionary = new Dictionary<string, List<ExtendedNotation>>();
		for (int j = 0; j < Table2.RowCount; j++)
		{
			// A row is skipped when it is neither active nor marked Default. A Default row is
			// written even with its Active box cleared.
			if (!((bool)Table2.Rows[j].Cells[0].Value) && Table2.Rows[j].HeaderCell.Value.ToString().Length <= 0)
			{
				continue;
			}
			string text = Table2.Rows[j].Cells[1].Value.ToString();
			Table2.Rows[j].HeaderCell.Value.ToString().Length.ToString();
			if (dictionary.ContainsKey(text))
			{
				continue;
			}
			dictionary.Add(text, new List<ExtendedNotation>());
			for (int k = 2; k < Table2.ColumnCount; k++)
			{
				// Notation cells hold ExtendedNotation objects. An empty cell becomes an empty
				// notation, which the length check then skips.
				ExtendedNotation extendedNotation = ((Table2.Rows[j].Cells[k].Value != null) ? ((ExtendedNotation)Table2.Rows[j].Cells[k].Value) : new ExtendedNotation("", null));
				if (extendedNotation.Notation.Length <= 0)
				{
					continue;
				}
				XmlAttribute xmlAttribute3 = doc.CreateAttribute("From");
				xmlAttribute3.Value = extendedNotation.Notation;
				dictionary[text].Add(extendedNotation);
				XmlAttribute xmlAttribute4 = doc.CreateAttribute("To");
				xmlAttribute4.Value = text;
				XmlNode xmlNode3 = doc.CreateElement("Translate");
				xmlNode3.Attributes.Append(xmlAttribute3);
				xmlNode3.Attributes.Append(xmlAttribute4);
				if (!string.IsNullOrEmpty(extendedNotation.Culture))
				{
					XmlAttribute xmlAttribute5 = doc.CreateAttribute("Culture");
					xmlAttribute5.Value = extendedNotation.Culture;
					xmlNode3.Attributes.Append(xmlAttribute5);
				}
				xmlNode.AppendChild(xmlNode3);
			}
			// When ContainsNotation finds no notation equal to the ISO code, an identity entry is
			// added. For example, EUR with "€" and "EURO" writes €→EUR, EURO→EUR and EUR→EUR.
			if (!WordTranslationControl.ContainsNotation(dictionary[text], text))
			{
				XmlAttribute xmlAttribute6 = doc.CreateAttribute("From");
				xmlAttribute6.Value = text;
				XmlAttribute xmlAttribute7 = doc.CreateAttribute("To");
				xmlAttribute7.Value = text;
				dictionary[text].Add(new ExtendedNotation(text, null));
				XmlNode xmlNode4 = doc.CreateElement("Translate");
				xmlNode4.Attributes.Append(xmlAttribute6);
				xmlNode4.Attributes.Append(xmlAttribute7);
				xmlNode.AppendChild(xmlNode4);
			}
		}
		if (path != null)
		{
			doc.Save(path);
		}
		// Only for the ExpSAP and ExpSAP_Cust steps, the strategy's currencies are replaced by the
		// saved set. A known code reuses the object from Currency.GetCurrency with its notations
		// replaced, and an unknown code gets a new Currency.
		if (idts != null && (normField.StepName == "ExpSAP" || normField.StepName == "ExpSAP_Cust"))
		{
			idts.Country.Currencies.Clear();
			normField.CurrencySet = true;
			foreach (string key in dictionary.Keys)
			{
				Currency currency = Currency.GetCurrency(key);
				if (currency == null)
				{
					idts.Country.Currencies.Add(new Currency(key, null, dictionary[key].ToArray()));
					continue;
				}
				currency.Notations = dictionary[key];
				idts.Country.Currencies.Add(currency);
			}
		}
	}

	/// <summary>
	/// Every edit of the name reloads the file of that name. Reserved names show their warning and
	/// keep focus instead, and "none" is skipped.
	/// </summary>
	private void textBox1_TextChanged(object sender, EventArgs e)
	{
		if (textBox1.Text == "none")
		{
			return;
		}
		if (notInThisWay(textBox1.Text))
		{
			textBox1.Focus();
		}
		else
		{
			loadTranslationList(textBox1.Text);
		}
	}

	/// <summary>
	/// Validate commits any pending cell edit first. A blank row is then inserted above the ml row,
	/// or at the top when ml has no row.
	/// </summary>
	private void addToolStripMenuItem_Click(object sender, EventArgs e)
	{
		if (!Validate())
		{
			return;
		}
		// An empty grid has no row to insert before, so one is appended instead.
		if (Table.Rows.Count == 0)
		{
			Table.Rows.Add();
			return;
		}
		int insertIndex = ml.RowIndex;
		if (insertIndex < 0)
		{
			insertIndex = 0;
		}
		try
		{
			Table.Rows.Insert(insertIndex, 1);
			Table.Rows[insertIndex].Cells[0].Selected = true;
			Table.Rows[insertIndex].Cells[0].Value = "";
			Table.Rows[insertIndex].Cells[1].Value = "";
			Table.CurrentCell = Table.Rows[insertIndex].Cells[0];
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Selection moves to the row that took the deleted row's place, or to the new last row. For
	/// example, deleting row 4 of 5 selects row 3.
	/// </summary>
	private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
	{
		if (ml.RowIndex >= 0)
		{
			Table.Rows.RemoveAt(ml.RowIndex);
			if (Table.RowCount > 0)
			{
				int index = Math.Min(ml.RowIndex, Table.RowCount - 1);
				Table.Rows[index].Cells[0].Selected = true;
				Table.CurrentCell = Table.Rows[index].Cells[0];
			}
		}
	}

	/// <summary>
	/// Row 0 cannot move up. The row is removed and a copy is inserted one place higher.
	/// </summary>
	private void moveUpToolStripMenuItem_Click(object sender, EventArgs e)
	{
		if (ml.RowIndex <= 0)
		{
			return;
		}
		DataGridViewRow dataGridViewRow = CloneRow(ml.RowIndex);
		Table.Rows.RemoveAt(ml.RowIndex);
		Table.Rows.Insert(ml.RowIndex - 1, dataGridViewRow);
	}

	/// <summary>
	/// The last row cannot move down.
	/// </summary>
	private void moveDownToolStripMenuItem_Click(object sender, EventArgs e)
	{
		if (ml.RowIndex < 0 || ml.RowIndex >= Table.RowCount - 1)
		{
			return;
		}
		DataGridViewRow dataGridViewRow = CloneRow(ml.RowIndex);
		Table.Rows.RemoveAt(ml.RowIndex);
		Table.Rows.Insert(ml.RowIndex + 1, dataGridViewRow);
	}

	/// <summary>
	/// The two cell values are copied onto the clone explicitly, so the moved row keeps its From
	/// and To text.
	/// </summary>
	private DataGridViewRow CloneRow(int index)
	{
		DataGridViewRow dataGridViewRow = (DataGridViewRow)Table.Rows[ml.RowIndex].Clone();
		dataGridViewRow.Cells[0].Value = Table.Rows[ml.RowIndex].Cells[0].Value;
		dataGridViewRow.Cells[1].Value = Table.Rows[ml.RowIndex].Cells[1].Value;
		return dataGridViewRow;
	}

	/// <summary>
	/// First adds each currency from Currency.CurrencyList, flagged inDS, keeping its built-in
	/// notations only if the document has no entry for it. Then each entry adds its notation to the
	/// matching currency, creating one for unknown codes, and marks it Used. For example, a file
	/// with €→EUR leaves EUR with just "€".
	/// </summary>
	private ExtendedCurrencies loadCurrencyList(XmlDocument doc)
	{
		ExtendedCurrencies extendedCurrencies = new ExtendedCurrencies();
		// 'xxx' is replaced by each ISO code to build the XPath query.
		string path = ((doc.DocumentElement.Name == "Translation") ? "//Translate[@To='xxx']" : "//currency[@iso='xxx']");
		foreach (Currency currency in Currency.CurrencyList)
		{
			ExtendedCurrency extendedCurrency = new ExtendedCurrency();
			extendedCurrency.ISO = currency.ISO;
			extendedCurrency.inDS = true;
			if (doc.SelectNodes(path.Replace("xxx", extendedCurrency.ISO)).Count == 0)
			{
				extendedCurrency.Notations = currency.Notations;
			}
			extendedCurrencies.Add(extendedCurrency);
		}
		path = ((doc.DocumentElement.Name == "Translation") ? "//Translate" : "//currency");
		foreach (XmlNode node in doc.SelectNodes(path))
		{
			string iSO;
			string notation;
			string culture = null;
			if (doc.DocumentElement.Name == "Translation")
			{
				iSO = node.Attributes["To"].Value;
				notation = node.Attributes["From"].Value;
				XmlAttribute xmlAttribute = node.Attributes["Culture"];
				if (xmlAttribute != null)
				{
					culture = xmlAttribute.Value;
				}
			}
			else
			{
				iSO = node.Attributes["iso"].Value;
				notation = node.InnerText;
			}
			ExtendedCurrency extendedCurrency2 = extendedCurrencies[iSO];
			if (extendedCurrency2 == null)
			{
				extendedCurrency2 = new ExtendedCurrency();
				extendedCurrency2.ISO = iSO;
				extendedCurrencies.Add(extendedCurrency2);
			}
			if (extendedCurrency2.Notations == null)
			{
				extendedCurrency2.Notations = new List<ExtendedNotation>();
			}
			extendedCurrency2.Used = true;
			extendedCurrency2.Notations.Add(new ExtendedNotation(notation, culture));
		}
		// Runs after all notations are in place, so the count covers every currency.
		extendedCurrencies.calcMaxNotationCount();
		return extendedCurrencies;
	}

	/// <summary>
	/// Names are lower-cased with en-US rules, so any casing of "ItemUnits" or "Currencies" is
	/// refused with a message pointing to where that table is edited.
	/// </summary>
	private bool notInThisWay(string text)
	{
		bool result = false;
		if (text.ToLower(CultureInfo.GetCultureInfo("en-US")) == "itemunits")
		{
			result = true;
			MessageBox.Show("It is forbidden to use the ItemUnits table in this way.\nPlease use the \"Units of measure\" tab at the InvoiceItems field", "Table Name", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}
		else if (text.ToLower(CultureInfo.GetCultureInfo("en-US")) == "currencies")
		{
			result = true;
			MessageBox.Show("It is forbidden to use the Currencies table in this way.\nPlease use the \"Currencies\" dialog at the Amount group", "Table Name", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}
		return result;
	}

	/// <summary>
	/// Both grids share one position, so only one is kept in Controls. selectDataGrid2 does the
	/// reverse.
	/// </summary>
	private void selectDataGrid1()
	{
		if (!Controls.Contains(Table))
		{
			Controls.Add(Table);
		}
		if (Controls.Contains(Table2))
		{
			Controls.Remove(Table2);
		}
	}

	private void selectDataGrid2()
	{
		if (!Controls.Contains(Table2))
		{
			Controls.Add(Table2);
		}
		if (Controls.Contains(Table))
		{
			Controls.Remove(Table);
		}
	}

	/// <summary>
	/// Clears every header, then marks the ml row "Default" unless it already was. At most one row
	/// is Default, and clicking the Default row again removes the mark.
	/// </summary>
	private void DefaultCurrency_Click(object sender, EventArgs e)
	{
		DataGridViewRow dataGridViewRow = Table2.Rows[ml.RowIndex];
		string text = ((dataGridViewRow.HeaderCell.Value == null) ? "" : dataGridViewRow.HeaderCell.Value.ToString());
		foreach (DataGridViewRow row in Table2.Rows)
		{
			row.HeaderCell.Value = "";
		}
		if (text.Length == 0)
		{
			dataGridViewRow.HeaderCell.Value = "Default";
			return;
		}
		dataGridViewRow.HeaderCell.Value = "";
	}

	/// <summary>
	/// A new row starts active with an empty header, which saveTable reads when filtering rows.
	/// </summary>
	private void addCurrencyLineToolStripMenuItem_Click(object sender, EventArgs e)
	{
		Table2.Rows.Add();
		Table2.CurrentCell = Table2.Rows[Table2.RowCount - 1].Cells[0];
		Table2.Rows[Table2.RowCount - 1].Cells[0].Value = true;
		Table2.Rows[Table2.RowCount - 1].HeaderCell.Value = "";
	}

	private void deleteCurrencyLineToolStripMenuItem_Click(object sender, EventArgs e)
	{
		Table2.Rows.RemoveAt(ml.RowIndex);
	}

	/// <summary>
	/// In word mode, every From cell must be non-empty. The first empty one becomes current and the
	/// dialog stays open. The currency grid closes without checks.
	/// </summary>
	private void button1_Click(object sender, EventArgs e)
	{
		if (Controls.Contains(Table))
		{
			foreach (DataGridViewRow row in Table.Rows)
			{
				string text = ((row.Cells[0].Value == null) ? "" : row.Cells[0].Value.ToString());
				if (text.Length == 0)
				{
					Table.CurrentCell = row.Cells[0];
					MessageBox.Show("Value in the \"From\" column must not be empty", "Value Check", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					DialogResult = DialogResult.None;
					return;
				}
			}
		}
		DialogResult = DialogResult.OK;
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Both grids are placed at (12, 32) with size 287×355. Table uses contextMenuStrip1 for add,
	/// delete and move, while Table2's columns use contextMenuStrip2. Cancel has CausesValidation
	/// off, so it closes even while the name box fails validation.
	/// </summary>
	private void InitializeComponent()
	{
		components = new System.ComponentModel.Container();
		this.button1 = new System.Windows.Forms.Button();
		this.button2 = new System.Windows.Forms.Button();
		this.Table = new System.Windows.Forms.DataGridView();
		this.from = new System.Windows.Forms.DataGridViewTextBoxColumn();
		this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
		this.addToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.moveUpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.moveDownToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.to = new System.Windows.Forms.DataGridViewTextBoxColumn();
		this.label1 = new System.Windows.Forms.Label();
		this.textBox1 = new System.Windows.Forms.TextBox();
		this.Table2 = new System.Windows.Forms.DataGridView();
		this.Active = new System.Windows.Forms.DataGridViewCheckBoxColumn();
		this.contextMenuStrip2 = new System.Windows.Forms.ContextMenuStrip(this.components);
		this.DefaultCurrency = new System.Windows.Forms.ToolStripMenuItem();
		this.addCurrencyLineToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.deleteCurrencyLineToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.ISO = new System.Windows.Forms.DataGridViewTextBoxColumn();
		this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
		this.checkBox1 = new System.Windows.Forms.CheckBox();
		this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
		this.cb_substring = new System.Windows.Forms.CheckBox();
		this.cb_Exclude = new System.Windows.Forms.CheckBox();
		this.cb_repsub = new System.Windows.Forms.CheckBox();
		this.cb_nocheck = new System.Windows.Forms.CheckBox();
		((System.ComponentModel.ISupportInitialize)this.Table).BeginInit();
		this.contextMenuStrip1.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)this.Table2).BeginInit();
		this.contextMenuStrip2.SuspendLayout();
		this.SuspendLayout();
		this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
		this.button1.Location = new System.Drawing.Point(143, 521);
		this.button1.Name = "button1";
		this.button1.Size = new System.Drawing.Size(75, 23);
		this.button1.TabIndex = 4;
		this.button1.Text = "OK";
		this.button1.UseVisualStyleBackColor = true;
		this.button1.Click += new System.EventHandler(button1_Click);
		this.button2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
		this.button2.CausesValidation = false;
		this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.button2.Location = new System.Drawing.Point(224, 521);
		this.button2.Name = "button2";
		this.button2.Size = new System.Drawing.Size(75, 23);
		this.button2.TabIndex = 5;
		this.button2.Text = "Cancel";
		this.button2.UseVisualStyleBackColor = true;
		this.Table.AllowUserToAddRows = false;
		this.Table.AllowUserToDeleteRows = false;
		this.Table.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
		this.Table.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
		this.Table.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[2] { this.from, this.to });
		this.Table.ContextMenuStrip = this.contextMenuStrip1;
		this.Table.Location = new System.Drawing.Point(12, 32);
		this.Table.Name = "dataGridView1";
		this.Table.RowHeadersVisible = false;
		this.Table.Size = new System.Drawing.Size(287, 355);
		this.Table.TabIndex = 2;
		this.from.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
		this.from.ContextMenuStrip = this.contextMenuStrip1;
		this.from.HeaderText = "From";
		this.from.Name = "from";
		this.from.Resizable = System.Windows.Forms.DataGridViewTriState.True;
		this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[4] { this.addToolStripMenuItem, this.deleteToolStripMenuItem, this.moveUpToolStripMenuItem, this.moveDownToolStripMenuItem });
		this.contextMenuStrip1.Name = "contextMenuStrip1";
		this.contextMenuStrip1.Size = new System.Drawing.Size(138, 92);
		this.addToolStripMenuItem.Name = "addToolStripMenuItem";
		this.addToolStripMenuItem.Size = new System.Drawing.Size(137, 22);
		this.addToolStripMenuItem.Text = "Add";
		this.addToolStripMenuItem.Click += new System.EventHandler(addToolStripMenuItem_Click);
		this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
		this.deleteToolStripMenuItem.Size = new System.Drawing.Size(137, 22);
		this.deleteToolStripMenuItem.Text = "Delete";
		this.deleteToolStripMenuItem.Click += new System.EventHandler(deleteToolStripMenuItem_Click);
		this.moveUpToolStripMenuItem.Name = "moveUpToolStripMenuItem";
		this.moveUpToolStripMenuItem.Size = new System.Drawing.Size(137, 22);
		this.moveUpToolStripMenuItem.Text = "Move up";
		this.moveUpToolStripMenuItem.Click += new System.EventHandler(moveUpToolStripMenuItem_Click);
		this.moveDownToolStripMenuItem.Name = "moveDownToolStripMenuItem";
		this.moveDownToolStripMenuItem.Size = new System.Drawing.Size(137, 22);
		this.moveDownToolStripMenuItem.Text = "Move down";
		this.moveDownToolStripMenuItem.Click += new System.EventHandler(moveDownToolStripMenuItem_Click);
		this.to.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
		this.to.ContextMenuStrip = this.contextMenuStrip1;
		this.to.HeaderText = "To";
		this.to.Name = "to";
		this.label1.AutoSize = true;
		this.label1.Location = new System.Drawing.Point(12, 9);
		this.label1.Name = "label1";
		this.label1.Size = new System.Drawing.Size(85, 13);
		this.label1.TabIndex = 3;
		this.label1.Text = "Translation table";
		this.textBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
		this.textBox1.Location = new System.Drawing.Point(103, 6);
		this.textBox1.Name = "textBox1";
		this.textBox1.Size = new System.Drawing.Size(196, 20);
		this.textBox1.TabIndex = 1;
		this.textBox1.TextChanged += new System.EventHandler(textBox1_TextChanged);
		this.Table2.AllowUserToAddRows = false;
		this.Table2.AllowUserToDeleteRows = false;
		this.Table2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
		this.Table2.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
		this.Table2.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[3] { this.Active, this.ISO, this.Column1 });
		this.Table2.Location = new System.Drawing.Point(12, 32);
		this.Table2.MultiSelect = false;
		this.Table2.Name = "dataGridView2";
		this.Table2.RowHeadersWidth = 80;
		this.Table2.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
		this.Table2.Size = new System.Drawing.Size(287, 355);
		this.Table2.TabIndex = 5;
		this.Active.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
		this.Active.ContextMenuStrip = this.contextMenuStrip2;
		this.Active.HeaderText = "Active";
		this.Active.Name = "Active";
		this.Active.ToolTipText = "Default currency";
		this.Active.Width = 5;
		this.contextMenuStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[3] { this.DefaultCurrency, this.addCurrencyLineToolStripMenuItem, this.deleteCurrencyLineToolStripMenuItem });
		this.contextMenuStrip2.Name = "contextMenuStrip2";
		this.contextMenuStrip2.Size = new System.Drawing.Size(179, 70);
		this.DefaultCurrency.Name = "DefaultCurrency";
		this.DefaultCurrency.Size = new System.Drawing.Size(178, 22);
		this.DefaultCurrency.Text = "Default currency";
		this.DefaultCurrency.Click += new System.EventHandler(DefaultCurrency_Click);
		this.addCurrencyLineToolStripMenuItem.Name = "addCurrencyLineToolStripMenuItem";
		this.addCurrencyLineToolStripMenuItem.Size = new System.Drawing.Size(178, 22);
		this.addCurrencyLineToolStripMenuItem.Text = "Add currency line";
		this.addCurrencyLineToolStripMenuItem.Click += new System.EventHandler(addCurrencyLineToolStripMenuItem_Click);
		this.deleteCurrencyLineToolStripMenuItem.Name = "deleteCurrencyLineToolStripMenuItem";
		this.deleteCurrencyLineToolStripMenuItem.Size = new System.Drawing.Size(178, 22);
		this.deleteCurrencyLineToolStripMenuItem.Text = "Delete currency line";
		this.deleteCurrencyLineToolStripMenuItem.Click += new System.EventHandler(deleteCurrencyLineToolStripMenuItem_Click);
		this.ISO.ContextMenuStrip = this.contextMenuStrip2;
		this.ISO.HeaderText = "ISO";
		this.ISO.Name = "ISO";
		this.Column1.ContextMenuStrip = this.contextMenuStrip2;
		this.Column1.HeaderText = "Notations";
		this.Column1.Name = "Column1";
		this.checkBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
		this.checkBox1.AutoSize = true;
		this.checkBox1.Location = new System.Drawing.Point(12, 393);
		this.checkBox1.Name = "checkBox1";
		this.checkBox1.Size = new System.Drawing.Size(79, 17);
		this.checkBox1.TabIndex = 3;
		this.checkBox1.Text = "Check only";
		this.toolTip1.SetToolTip(this.checkBox1, "Check only no translation!");
		this.checkBox1.UseVisualStyleBackColor = true;
		this.toolTip1.ToolTipTitle = "Check only no translation";
		this.cb_substring.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
		this.cb_substring.AutoSize = true;
		this.cb_substring.Location = new System.Drawing.Point(11, 416);
		this.cb_substring.Name = "cb_substring";
		this.cb_substring.Size = new System.Drawing.Size(107, 17);
		this.cb_substring.TabIndex = 6;
		this.cb_substring.Text = "Check substrings";
		this.cb_substring.UseVisualStyleBackColor = true;
		this.cb_Exclude.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
		this.cb_Exclude.AutoSize = true;
		this.cb_Exclude.Location = new System.Drawing.Point(11, 439);
		this.cb_Exclude.Name = "cb_Exclude";
		this.cb_Exclude.Size = new System.Drawing.Size(118, 17);
		this.cb_Exclude.TabIndex = 7;
		this.cb_Exclude.Text = "Remove from value";
		this.cb_Exclude.UseVisualStyleBackColor = true;
		this.cb_repsub.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
		this.cb_repsub.AutoSize = true;
		this.cb_repsub.Location = new System.Drawing.Point(11, 462);
		this.cb_repsub.Name = "cb_repsub";
		this.cb_repsub.Size = new System.Drawing.Size(133, 17);
		this.cb_repsub.TabIndex = 8;
		this.cb_repsub.Text = "Replace only substring";
		this.cb_repsub.UseVisualStyleBackColor = true;
		this.cb_nocheck.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
		this.cb_nocheck.AutoSize = true;
		this.cb_nocheck.Location = new System.Drawing.Point(11, 485);
		this.cb_nocheck.Name = "cb_nocheck";
		this.cb_nocheck.Size = new System.Drawing.Size(73, 17);
		this.cb_nocheck.TabIndex = 9;
		this.cb_nocheck.Text = "No check";
		this.cb_nocheck.UseVisualStyleBackColor = true;
		this.AcceptButton = this.button1;
		this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.CancelButton = this.button2;
		this.CausesValidation = false;
		this.ClientSize = new System.Drawing.Size(311, 556);
		this.ControlBox = false;
		this.Controls.Add(this.cb_nocheck);
		this.Controls.Add(this.cb_repsub);
		this.Controls.Add(this.cb_Exclude);
		this.Controls.Add(this.cb_substring);
		this.Controls.Add(this.checkBox1);
		this.Controls.Add(this.textBox1);
		this.Controls.Add(this.label1);
		this.Controls.Add(this.Table);
		this.Controls.Add(this.button2);
		this.Controls.Add(this.button1);
		this.Controls.Add(this.Table2);
		this.MinimizeBox = false;
		this.MinimumSize = new System.Drawing.Size(319, 243);
		this.Name = "WordTranslationDialog";
		this.Text = "Translate Words";
		((System.ComponentModel.ISupportInitialize)this.Table).EndInit();
		this.contextMenuStrip1.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)this.Table2).EndInit();
		this.contextMenuStrip2.ResumeLayout(false);
		this.ResumeLayout(false);
		this.PerformLayout();
	}
}
