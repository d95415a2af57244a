using System.Drawing;
using System.Windows.Forms;

namespace DalmeVia.Common
{
	/// <summary>
	/// The dialog's controls: the menu tree on the left, the page of the selected node on the
	/// right (each page a UserControl the menu tree configuration names), OK and Cancel below.
	/// </summary>
	public partial class InvoicePropertiesDialog
	{
		/// <summary>A page: its controls top down, scrolling when they don't fit.</summary>
		private static UserControl Page(params Control[] controls)
		{
			UserControl page = new UserControl { Dock = DockStyle.Fill };
			FlowLayoutPanel flow = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
			foreach (Control control in controls)
			{
				if (control is Label || control is CheckBox || control is RadioButton)
					control.AutoSize = true;
				flow.Controls.Add(control);
			}
			page.Controls.Add(flow);
			return page;
		}

		/// <summary>A row of controls side by side.</summary>
		private static FlowLayoutPanel Line(params Control[] controls)
		{
			FlowLayoutPanel line = new FlowLayoutPanel { AutoSize = true, WrapContents = false };
			foreach (Control control in controls)
			{
				if (control is Label || control is CheckBox || control is RadioButton)
					control.AutoSize = true;
				line.Controls.Add(control);
			}
			return line;
		}

		private static GroupBox Group(string text, params Control[] controls)
		{
			GroupBox box = new GroupBox { Text = text, AutoSize = true };
			FlowLayoutPanel flow = Line(controls);
			flow.FlowDirection = FlowDirection.TopDown;
			flow.Location = new Point(6, 18);
			box.Controls.Add(flow);
			return box;
		}

		private static Button Button(string text, System.EventHandler click)
		{
			Button button = new Button { Text = text, AutoSize = true };
			button.Click += click;
			return button;
		}

		private static TabPage Tab(string name, string text, ListBox list)
		{
			TabPage tab = new TabPage(text) { Name = name };
			list.Dock = DockStyle.Fill;
			tab.Controls.Add(list);
			return tab;
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			Text = "Properties";
			ClientSize = new Size(900, 620);
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = false;
			ShowInTaskbar = false;

			// General
			label2 = new Label { Text = "Name" };
			txtName = new TextBox { Width = 240, Name = "txtName" };
			label4 = new Label { Text = "Description" };
			txtDescription = new TextBox { Width = 400, Height = 80, Multiline = true, Name = "txtDescription" };
			lblAppTypeName = new Label();
			label19 = new Label { Text = "Inbox routing scripts" };
			lblModification = new Label();
			tabPage7 = Page(label2, txtName, label4, txtDescription, lblAppTypeName, Line(label19, lblModification));
			label7 = new Label { Text = "Countries" };
			lblCountry = new Label();
			label10 = new Label { Text = "Language" };
			lblLanguage = new Label();
			tabPage_ReceivingCountries = Page(Line(label7, lblCountry), Line(label10, lblLanguage));

			// Configuration
			cbTrainingForUsers = new CheckBox { Text = "Allow training for users" };
			cbAllowRejectForUsers = new CheckBox { Text = "Allow users to reject documents" };
			numericUpDown2 = new NumericUpDown { Maximum = 100000 };
			label20 = new Label { Text = "Samples per class" };
			groupBox7 = Group("Learning", Line(label20, numericUpDown2));
			tabPage_Validation = Page(cbTrainingForUsers, cbAllowRejectForUsers, groupBox7);
			cfgc1 = new ColorizeFieldGroupsControl { Dock = DockStyle.Fill };
			tabPageColor = new UserControl { Dock = DockStyle.Fill };
			tabPageColor.Controls.Add(cfgc1);

			// Fields: display culture and sending countries
			label11 = new Label { Text = "Display culture" };
			cmbDisplayCulture = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 300 };
			cmbDisplayCulture.SelectedIndexChanged += cmbDisplayCulture_SelectedIndexChanged;
			tabPage_dc = Page(label11, cmbDisplayCulture);
			lstParseCultureList = new ListBox { Width = 300, Height = 200 };
			lstParseCultureList.SelectedIndexChanged += lstParseCultureList_SelectedIndexChanged;
			btn_ParseCultureAdd = Button("Add...", btn_ParseCultureAdd_Click);
			btn_ParseCultureRemove = Button("Remove", btn_ParseCultureRemove_Click);
			btn_ParseCultureMoveUp = Button("Move up", btn_ParseCultureMoveUp_Click);
			btn_ParseCultureMoveDown = Button("Move down", btn_ParseCultureMoveDown_Click);
			tabPage_sc = Page(new Label { Text = "Cultures values are read in" }, lstParseCultureList,
				Line(btn_ParseCultureAdd, btn_ParseCultureRemove, btn_ParseCultureMoveUp, btn_ParseCultureMoveDown));

			// VAT rates, one list or one per region
			label3 = new Label { Text = "VAT rates" };
			lbVatRates = new ListBox { Width = 300, Height = 160, Name = "lbVatRates" };
			lbVatRates1 = new ListBox();
			lbVatRates2 = new ListBox();
			lbVatRates3 = new ListBox();
			lbVatRates4 = new ListBox();
			lbVatRates5 = new ListBox();
			tabPage8 = Tab("tabPage8", "1", lbVatRates1);
			tabPage9 = Tab("tabPage9", "2", lbVatRates2);
			tabPage10 = Tab("tabPage10", "3", lbVatRates3);
			tabPage11 = Tab("tabPage11", "4", lbVatRates4);
			tabPage12 = Tab("tabPage12", "5", lbVatRates5);
			tabControl2 = new TabControl { Width = 300, Height = 180, Visible = false };
			tabControl2.TabPages.AddRange(new[] { tabPage8, tabPage9, tabPage10, tabPage11, tabPage12 });
			btnAddVatRate = Button("Add...", btnAddVatRate_Click);
			btnAddVatRate.Name = "btnAddVatRate";
			btnEditVatRate = Button("Edit...", btnEditVatRate_Click);
			btnRemoveVatRate = Button("Remove", btnRemoveVatRate_Click);
			tabPage5 = Page(label3, lbVatRates, tabControl2, Line(btnAddVatRate, btnEditVatRate, btnRemoveVatRate));
			tabPage_Currencies = new TabPage("Currencies");
			tabPage15 = new TabPage("VAT rates");
			tabControl_Amounts = new TabControl();
			tabControl_Amounts.TabPages.AddRange(new[] { tabPage15, tabPage_Currencies });

			// order numbers
			label1 = new Label { Text = "Order number ranges" };
			lbOrderNumbers = new ListBox { Width = 300, Height = 140 };
			label8 = new Label { Text = "Regular expression" };
			lbOrderRegExp = new ListBox { Visible = false };
			lbOrderRegExpView = new ListBox { Width = 300, Height = 60 };
			btnAddOrderNumber = Button("Add...", btnAddOrderNumber_Click);
			btnEditOrderNumber = Button("Edit...", btnEditOrderNumber_Click);
			btnRemoveOrderNumber = Button("Remove", btnRemoveOrderNumber_Click);
			cbUseRegularExpression = new CheckBox { Text = "Use a regular expression" };
			cbUseRegularExpression.CheckedChanged += cbUseRegularExpression_CheckedChanged;
			cbCheckOrderNumberAgainstDownload = new CheckBox { Text = "Check order numbers against the downloaded orders" };
			cbUsePO4VendID = new CheckBox { Text = "Use the order number to find the vendor" };
			tabPage1 = Page(cbUseRegularExpression, label1, lbOrderNumbers, label8, lbOrderRegExpView, lbOrderRegExp,
				Line(btnAddOrderNumber, btnEditOrderNumber, btnRemoveOrderNumber), cbCheckOrderNumberAgainstDownload, cbUsePO4VendID);

			// requestor e-mails
			label9 = new Label { Text = "E-mail addresses" };
			lbEmails = new ListBox { Width = 300, Height = 160 };
			btnAddEmail = Button("Add...", button1_Click);
			btnEditEmail = Button("Edit...", btnEditEmail_Click);
			btnRemoveEmail = Button("Remove", btnRemoveEmail_Click);
			tabPage2 = Page(label9, lbEmails, Line(btnAddEmail, btnEditEmail, btnRemoveEmail));

			// invoice items
			cbEnableExtractTableData = new CheckBox { Text = "Extract line items" };
			cbEnableExtractTableData.CheckedChanged += cbEnableExtractTableData_CheckedChanged;
			cbLineItemExpenses = new CheckBox { Text = "Expenses in line items" };
			cbLineItemVatAmount = new CheckBox { Text = "VAT amount in line items" };
			cbLineItemsQualifier = new CheckBox { Text = "Customized qualifying" };
			cbLineItemsQualifier.CheckedChanged += cbLineItemsQualifier_CheckedChanged;
			cbCheckLineItemsAgainstDownload = new CheckBox { Text = "Check line items against the downloaded orders" };
			cbCheckLineItemsAgainstDownload.CheckedChanged += cbCheckLineItemsAgainstDownload_CheckedChanged;
			cbItemNumSecureNumCheck = new CheckBox { Text = "Check item numbers" };
			cbItemNumSecureNumCheck.CheckedChanged += cbItemNumSecureNumCheck_CheckedChanged;
			cbMapOnlyWithReadPONumbers = new CheckBox { Text = "Map lines also without a read order number" };
			label6 = new Label { Text = "Matching tolerances" };
			lblSnapMatchTolerance = new Label { Text = "Amount" };
			numMappingTolerance = new NumericUpDown { DecimalPlaces = 2, Maximum = 1000000 };
			rbAmountPercent = new RadioButton { Text = "%" };
			rbAmountAbsolut = new RadioButton { Text = "absolute" };
			groupBox2 = Group("Amount", Line(numMappingTolerance, rbAmountPercent, rbAmountAbsolut));
			numMappingUnitPriceTolerance = new NumericUpDown { DecimalPlaces = 2, Maximum = 1000000 };
			rbUnitPricePercent = new RadioButton { Text = "%" };
			rbUnitPriceAbsolut = new RadioButton { Text = "absolute" };
			groupBox3 = Group("Unit price", Line(numMappingUnitPriceTolerance, rbUnitPricePercent, rbUnitPriceAbsolut));
			numMappingQuantityTolerance = new NumericUpDown { DecimalPlaces = 2, Maximum = 1000000 };
			rbQuantityPercent = new RadioButton { Text = "%" };
			rbQuantityAbsolut = new RadioButton { Text = "absolute" };
			groupBox4 = Group("Quantity", Line(numMappingQuantityTolerance, rbQuantityPercent, rbQuantityAbsolut));
			TabPageItemsExtraction = Page(cbEnableExtractTableData, cbLineItemExpenses, cbLineItemVatAmount, cbLineItemsQualifier,
				cbCheckLineItemsAgainstDownload, cbItemNumSecureNumCheck, cbMapOnlyWithReadPONumbers, label6, lblSnapMatchTolerance, groupBox2, groupBox3, groupBox4);
			TabPageExpenses = new UserControl { Dock = DockStyle.Fill };
			TabPageUOM = new UserControl { Dock = DockStyle.Fill };
			cbIgnoreCCAtVendor = new CheckBox { Text = "Ignore the company code at the vendor" };
			TabPageVendor = Page(cbIgnoreCCAtVendor);
			invoiceDateMethodSettingsControl = new InvoiceDateMethodSettingsControl { Dock = DockStyle.Fill };

			// advanced: skip pages and limits
			checkBox_SkipPage = new CheckBox { Text = "Skip empty pages" };
			checkBox_SkipPage.CheckedChanged += checkBox_SkipPage_CheckedChanged;
			label13 = new Label { Text = "Minimum characters of a page" };
			numericUpDown_MinSkipPageChars1 = new NumericUpDown { Maximum = 100000 };
			label15 = new Label { Text = "Minimum characters of a page of an attachment" };
			numericUpDown_MinSkipPageChars2 = new NumericUpDown { Maximum = 100000 };
			label16 = new Label { Text = "Minimum letters (%)" };
			numericUpDown_MinAlphaCharsPercent = new NumericUpDown { Maximum = 100 };
			groupBox5 = Group("Skip pages", checkBox_SkipPage, Line(label13, numericUpDown_MinSkipPageChars1),
				Line(label15, numericUpDown_MinSkipPageChars2), Line(label16, numericUpDown_MinAlphaCharsPercent));
			label12 = new Label { Text = "Maximum pages" };
			numericUpDown1 = new NumericUpDown { Maximum = 100000 };
			label14 = new Label { Text = "When the limit is reached:" };
			checkBoxImagesAfterStop = new CheckBox { Text = "Keep the images after the stop" };
			label17 = new Label { Text = "Attachments:" };
			checkBoxStopAttachment = new CheckBox { Text = "Separate attachments automatically" };
			groupBox6 = Group("Limits", Line(label12, numericUpDown1), label14, checkBoxImagesAfterStop, label17, checkBoxStopAttachment);
			tabPage_Limits = Page(groupBox5, groupBox6);

			// advanced: separation, signatures, secure key, custom forms
			label5 = new Label { Text = "Separator barcode" };
			cbSeparatorBarCode = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 240 };
			cbSeparatorBarCode.SelectedIndexChanged += cbSeparatorBarCode_SelectedIndexChanged;
			cbBarcodeContent = new CheckBox { Text = "Barcode content" };
			cbBarcodeContent.CheckedChanged += cbBarcodeContent_CheckedChanged;
			label18 = new Label { Text = "Content" };
			tbBarcodeContent = new TextBox { Width = 240 };
			cbSeparationPhrase = new CheckBox { Text = "Separation phrases" };
			cbSeparationPhrase.CheckedChanged += cbSeparationPhrase_CheckedChanged;
			btnEditSeparatorPhrases = Button("Phrases...", btnEditSeparatorPhrases_Click);
			checkBox4 = new CheckBox { Text = "Deliver ZUGFeRD data" };
			checkBox1 = new CheckBox { Text = "Deliver signatures" };
			groupBox1 = Group("Delivery", checkBox4, checkBox1);
			cbSecureKey = new CheckBox { Text = "Secure keyword" };
			cbSecureKey.CheckedChanged += cbSecureKey_CheckedChanged;
			txtSecKey = new TextBox { Width = 240 };
			txtSecKey.TextChanged += txtSecKey_TextChanged;
			cbCustomForms = new CheckBox { Text = "Custom forms" };
			cbCustomForms.CheckedChanged += cbCustomForms_CheckedChanged;
			RecoStarButton = Button("Forms...", RecoStarButton_Click);
			cbCustomFreeForms = new CheckBox { Text = "Custom free forms" };
			cbCustomFreeForms.CheckedChanged += cbCustomFreeForms_CheckedChanged;
			DrabeTixButton = Button("Free forms...", DrabeTixButton_Click);
			tabPage_Other = Page(Line(label5, cbSeparatorBarCode), Line(cbBarcodeContent, label18, tbBarcodeContent),
				Line(cbSeparationPhrase, btnEditSeparatorPhrases), groupBox1, Line(cbSecureKey, txtSecKey),
				Line(cbCustomForms, RecoStarButton), Line(cbCustomFreeForms, DrabeTixButton));

			// the menu tree and its context menu (the handlers pick the items by their index)
			contextMenuStrip1 = new ContextMenuStrip(components);
			addNewCustomFieldToolStripMenuItem = new ToolStripMenuItem("Add new custom field", null, addNewCustomFieldToolStripMenuItem_Click);
			addNewCustomFieldTableToolStripMenuItem = new ToolStripMenuItem("Add new custom table", null, addNewCustomFieldTableToolStripMenuItem_Click);
			removeCustomFieldToolStripMenuItem = new ToolStripMenuItem("Remove custom field", null, removeCustomFieldToolStripMenuItem_Click);
			addNewRuleToolStripMenuItem = new ToolStripMenuItem("Add new rule", null, addNewRuleToolStripMenuItem_Click);
			removeRuleToolStripMenuItem = new ToolStripMenuItem("Remove rule", null, removeRuleToolStripMenuItem_Click);
			attachRuleToFieldToolStripMenuItem = new ToolStripMenuItem("Attach rule to field", null, attachRuleToFieldToolStripMenuItem_Click);
			detachRuleFromFieldToolStripMenuItem = new ToolStripMenuItem("Detach rule from field", null, detachRuleFromFieldToolStripMenuItem_Click);
			addNewCustomColumnToolStripMenuItem = new ToolStripMenuItem("Add new custom column", null, addNewCustomColumnToolStripMenuItem_Click);
			removeCustomColumnToolStripMenuItem = new ToolStripMenuItem("Remove custom column", null, removeCustomColumnToolStripMenuItem_Click);
			exportRuleToolStripMenuItem = new ToolStripMenuItem("Export rule", null, exportRuleToolStripMenuItem_Click);
			exportRulesToolStripMenuItem = new ToolStripMenuItem("Export rules", null, exportRulesToolStripMenuItem_Click);
			importRulesToolStripMenuItem = new ToolStripMenuItem("Import rules", null, importRulesToolStripMenuItem_Click);
			addNewTranslationTableToolStripMenuItem = new ToolStripMenuItem("Add new translation table", null, addNewTranslationTableToolStripMenuItem_Click);
			deleteTranslationTableToolStripMenuItem = new ToolStripMenuItem("Delete translation table", null, deleteTranslationTableToolStripMenuItem_Click);
			renameTranslationTableToolStripMenuItem = new ToolStripMenuItem("Rename translation table", null, renameTranslationTableToolStripMenuItem_Click);
			contextMenuStrip1.Items.AddRange(new ToolStripItem[] {
				addNewCustomFieldToolStripMenuItem, addNewCustomFieldTableToolStripMenuItem, removeCustomFieldToolStripMenuItem,
				addNewRuleToolStripMenuItem, removeRuleToolStripMenuItem, attachRuleToFieldToolStripMenuItem, detachRuleFromFieldToolStripMenuItem,
				addNewCustomColumnToolStripMenuItem, removeCustomColumnToolStripMenuItem, exportRuleToolStripMenuItem, exportRulesToolStripMenuItem,
				importRulesToolStripMenuItem, addNewTranslationTableToolStripMenuItem, deleteTranslationTableToolStripMenuItem, renameTranslationTableToolStripMenuItem });
			MenuTree = new TreeView { Dock = DockStyle.Fill, HideSelection = false, ContextMenuStrip = contextMenuStrip1, Name = "MenuTree" };
			MenuTree.AfterSelect += menuTree_AfterSelect;
			btn_expcoll = Button("Expand All", btn_expcoll_Click);
			btn_expcoll.Dock = DockStyle.Bottom;
			splitContainer2 = new SplitContainer { Dock = DockStyle.Fill, SplitterDistance = 260 };
			splitContainer2.Panel1.Controls.Add(MenuTree);
			splitContainer2.Panel1.Controls.Add(btn_expcoll);

			btnOk = new Button { Text = "OK", Name = "btnOk" };
			btnOk.Click += btnOk_Click;
			btnCancel = new Button { Text = "Cancel", Name = "btnCancel", DialogResult = DialogResult.Cancel };
			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
			buttons.Controls.Add(btnCancel);
			buttons.Controls.Add(btnOk);
			Controls.Add(splitContainer2);
			Controls.Add(buttons);
			CancelButton = btnCancel;
		}
	}
}
