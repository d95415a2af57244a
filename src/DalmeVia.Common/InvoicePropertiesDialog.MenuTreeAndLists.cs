/*
 * Wires the dialog's tab-page controls to backslash-separated menu tree paths, sets which context
 * menu items appear for a right-clicked node, and jumps between fields and their rules on double
 * click. It also fills the list controls for emails, order numbers, VAT rates and phrase lists
 * from channelStrategy, and exposes culture strings and controls. Node paths come from
 * TreeNode.FullPath split on the default backslash separator, so the menu logic depends on path
 * depth and on the exact segment texts. The fieldpath and rulepath dictionaries and normFields
 * supply the double-click targets, and actTreenode keeps the node last clicked.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using DrabeTix.Cluster;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Design;
using DrabeTix.Runtime.Design.Common;
using DrabeTix.Runtime.Design.Guidance;
using DrabeTix.Runtime.ScriptingHost;
using Microsoft.CSharp;
using ProjectBaseIEE;

namespace DalmeVia.Common
{
    public partial class InvoicePropertiesDialog : Form
    {
        /// <summary>
        /// set menus to UserControl
        /// </summary>
        private void connectControlsToMenuTree()
        {
            // Keys are full node paths such as "Fields\\Display Culture", so each string must
            // match the text chain of a menu tree node exactly.
            menuTreeConfiguration["Fields\\Sending Countries"] = (UserControl)this.tabPage_sc;
            menuTreeConfiguration["Fields\\Display Culture"] = (UserControl)this.tabPage_dc;
            menuTreeConfiguration["General\\Name"] = (UserControl)this.tabPage7;
            menuTreeConfiguration["General\\Receiving Countries"] = (UserControl)this.tabPage_ReceivingCountries;

            // These pages are registered only when channelStrategy is set; without it their paths
            // get no control.
            if (this.channelStrategy != null)
            {
                menuTreeConfiguration["Advanced\\Skip Pages"] = (UserControl)this.tabPage_Limits;
                menuTreeConfiguration["Advanced\\Other"] = (UserControl)this.tabPage_Other;
                menuTreeConfiguration["Fields\\Predefined Fields\\Amounts\\Currencies"] = (UserControl)this.currencies;
                if (this.channelStrategy != null)
                {
                    menuTreeConfiguration["Fields\\Predefined Fields\\PONumbers"] = (UserControl)this.tabPage1;
                }
                menuTreeConfiguration["Fields\\Predefined Fields\\Amounts\\VAT Rates"] = (UserControl)this.tabPage5;
            }
            // The configuration and scripting pages below are registered whatever channelStrategy
            // is.
            menuTreeConfiguration["Configuration\\Archive Document Types"] = (UserControl)this.archiveDocumentTypesControl;
            menuTreeConfiguration["Configuration\\Validation"] = (UserControl)this.tabPage_Validation;
            menuTreeConfiguration["Configuration\\Field Zone Color"] = (UserControl)this.tabPageColor;
            menuTreeConfiguration["Advanced\\Scripting\\Custom Extraction"] = (UserControl)this.sccCustomExtraction;
            menuTreeConfiguration["Advanced\\Scripting\\Data Extraction"] = (UserControl)this.sccDataExtraction;
            menuTreeConfiguration["Advanced\\Scripting\\Validation (Document Closing)"] = (UserControl)this.sccValidationPoolClosing;
            menuTreeConfiguration["Advanced\\Scripting\\Validation (Document Loaded)"] = (UserControl)this.sccValidationPoolLoaded;
            menuTreeConfiguration["Advanced\\Scripting\\Validation (Field Changed)"] = (UserControl)this.sccValidationFieldChanged;
            menuTreeConfiguration["Advanced\\Scripting\\Validation (Field Deactivated)"] = (UserControl)this.sccValidationFieldDeactivated;
            if (this.channelStrategy != null)
            {
                // additionalMenuOnField is keyed by a field name followed by a sub-menu name, not
                // by a full tree path.
                additionalMenuOnField["InvoiceRequesterEmail\\Email Address List"] = (UserControl)this.tabPage2;
                additionalMenuOnField["InvoiceCreditMemo\\Phrases List"] = (UserControl)this.creditPhraseList;
            }
        }
        /// <summary>
        /// Create ContextMenue for Treeview
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuTree_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Stored on every click, left or right, before the button is checked.
            actTreenode = e.Node;

            if (e.Button == MouseButtons.Right)
            {
                // The segment count gives the node's depth, e.g. "Fields\\Custom Fields\\Total"
                // splits into 3 parts.
                string[] linkAddress = actTreenode.FullPath.Split('\\');
                // Every item is hidden first, so only the items the branches below switch on are
                // shown for this node.
                foreach (ToolStripItem toolStripItem in this.contextMenuStrip1.Items)
                    toolStripItem.Visible = false;
                if (actTreenode.FullPath.StartsWith("Fields\\Custom Fields"))
                {
                    // For BobDocument strategies the "Custom Fields" node itself (2 parts) shows
                    // item 11 and all items after it, and a custom field node (3 parts) shows item
                    // 2.
                    if (Channel.Strategy is BobDocument)
                    {
                        if (linkAddress.Length == 2)
                        {
                            for (int index = 11; index < this.contextMenuStrip1.Items.Count; ++index)
                                this.contextMenuStrip1.Items[index].Visible = true;
                        }
                        if (linkAddress.Length == 3)
                            this.contextMenuStrip1.Items[2].Visible = true;
                    }
                    else
                    {
                        // For a path such as "Fields\\Custom Fields\\Items\\Elements" (4 parts)
                        // item 7 is shown, and for one of its children (5 parts) item 8.
                        if (linkAddress.Length == 4 && linkAddress[3] == "Elements")
                            this.contextMenuStrip1.Items[7].Visible = true;
                        if (linkAddress.Length == 5 && linkAddress[3] == "Elements")
                            this.contextMenuStrip1.Items[8].Visible = true;
                        if (linkAddress.Length == 3)
                            this.contextMenuStrip1.Items[2].Visible = true;
                        // On the "Custom Fields" node item 0 is shown, and item 1 as well only for
                        // GenericStrategy.
                        if (linkAddress.Length == 2)
                        {
                            this.contextMenuStrip1.Items[0].Visible = true;
                            if (Channel.Strategy is GenericStrategy)
                                this.contextMenuStrip1.Items[1].Visible = true;
                        }
                    }
                    // The right-clicked node becomes the selected one in this branch and in the
                    // next rules branch, but not in the others.
                    this.MenuTree.SelectedNode = e.Node;
                }
                else if (actTreenode.FullPath.StartsWith("Fields\\Rules\\Translation tables"))
                {
                    // At depth 3 or more item 12 is shown, and at depth 4 items 13 and 14 are
                    // added.
                    if (linkAddress.Length >= 3)
                        this.contextMenuStrip1.Items[12].Visible = true;
                    if (linkAddress.Length == 4)
                    {
                        this.contextMenuStrip1.Items[13].Visible = true;
                        this.contextMenuStrip1.Items[14].Visible = true;
                    }
                }
                else if (actTreenode.FullPath.StartsWith("Fields\\Rules") && linkAddress.Length > 3 && linkAddress[3] != "Predefined Rules")
                {
                    if (linkAddress.Length == 2)
                    {
                        this.contextMenuStrip1.Items[10].Visible = true;
                        this.contextMenuStrip1.Items[11].Visible = true;
                    }
                    if (linkAddress.Length > 2 && linkAddress.Length < 5)
                        this.contextMenuStrip1.Items[10].Visible = true;
                    if (linkAddress.Length == 4)
                        this.contextMenuStrip1.Items[3].Visible = true;
                    if (linkAddress.Length == 5)
                    {
                        this.contextMenuStrip1.Items[4].Visible = true;
                        this.contextMenuStrip1.Items[5].Visible = true;
                        this.contextMenuStrip1.Items[9].Visible = true;
                    }
                    if (linkAddress.Length == 6)
                        this.contextMenuStrip1.Items[6].Visible = true;
                    this.MenuTree.SelectedNode = e.Node;
                }
                else if (actTreenode.FullPath.StartsWith("Fields\\Rules"))
                {
                    if (linkAddress.Length == 2)
                    {
                        this.contextMenuStrip1.Items[10].Visible = true;
                        this.contextMenuStrip1.Items[11].Visible = true;
                    }
                    if (linkAddress.Length > 2 && linkAddress.Length < 5)
                        this.contextMenuStrip1.Items[10].Visible = true;
                    if (linkAddress.Length == 5)
                        this.contextMenuStrip1.Items[9].Visible = true;
                }
                else if (actTreenode.FullPath.StartsWith("Fields\\Predefined Fields\\InvoiceItems\\Elements"))
                {
                    // Deeper than 4 parts means an element under "Elements"; its name in
                    // linkAddress[4] is combined with the invoiceitems prefix to look up the
                    // output field.
                    if (linkAddress.Length > 4)
                    {
                        OutputField field = Channel[invoiceitems + linkAddress[4]];
                        // Item 8 appears only for an existing field whose data source is a custom
                        // field; the "Elements" node itself gets item 7.
                        if (field != null && field.DataSourceField.IsCustomField)
                            this.contextMenuStrip1.Items[8].Visible = true;
                    }
                    else
                        this.contextMenuStrip1.Items[7].Visible = true;
                }
            }
        }

        /// <summary>
        /// Jumps between a field and its rule on double click in the menu tree.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuTree_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            string[] linkAddress = e.Node.FullPath.Split('\\');
            // Only nodes under the "Fields" root react to a double click.
            if (linkAddress.Length == 0 || linkAddress[0] != "Fields")
                return;

            if (linkAddress.Length > 1 && linkAddress[1] == "Rules")
            {
                // A translation table entry deeper than 5 parts has a norm field description in
                // linkAddress[5], from which the path of the matching rule node is rebuilt.
                if (linkAddress.Length > 5 && linkAddress[2] == "Translation tables")
                {
                    NormField normField = normFields.GetNormFieldByDescription(linkAddress[5]);
                    string nodePath = "Fields\\Rules\\";
                    // The rule's group node is found by translating the field's ActionPoint
                    // through HeadernameTranslation.
                    nodePath += normFields.HeadernameTranslation[normField.ActionPoint.ToString()];
                    // The last five characters of StepName choose the rule folder, e.g.
                    // "Amount_Cust" gives "_Cust" and so "Custom Rules"; a StepName shorter than
                    // five characters makes Substring throw.
                    switch (normField.StepName.Substring(normField.StepName.Length - 5))
                    {
                        case "_Cust":
                            nodePath += "\\Custom Rules\\";
                            break;
                        case "_Conf":
                            nodePath += "\\Confirmation Rules\\";
                            break;
                        default:
                            nodePath += "\\Predefined Rules\\";
                            break;
                    }
                    nodePath += normField.Description;
                    MenuTreeNodeSelect(nodePath);
                    return;
                }
                // Other rule entries deeper than 5 parts jump to the field registered in fieldpath
                // under linkAddress[5].
                if (linkAddress.Length > 5 && fieldpath.ContainsKey(linkAddress[5]))
                {
                    MenuTreeNodeSelect(fieldpath[linkAddress[5]]);
                    return;
                }
                // With no target the double-clicked node just stays selected.
                this.MenuTree.SelectedNode = e.Node;
                return;
            }

            if (linkAddress.Length > 1 && (linkAddress[1] == "Predefined Fields" || linkAddress[1] == "Custom Fields"))
            {
                // For field nodes the last path segment is the key into rulepath, giving the node
                // path of that field's rule.
                string lastPart = linkAddress[linkAddress.Length - 1];
                if (rulepath.ContainsKey(lastPart))
                {
                    MenuTreeNodeSelect(rulepath[lastPart]);
                    return;
                }
                this.MenuTree.SelectedNode = e.Node;
            }
        }

        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
        }

        /// <summary>
        /// Creates a new UserScriptControl with the given parameters
        /// </summary>
        /// <param name="script">Script that contains the code</param>
        /// <param name="name">Script name</param>
        /// <returns></returns>
        private ScriptingControl GetScritpControl(Script script, string name)
        {
            // A null script yields no control, so callers must cope with a null result.
            if (script == null)
                return null;

            // The control is built with RequestToCompile false, and the 20-pixel bottom margin
            // leaves space below it.
            return new ScriptingControl()
            {
                ScriptHost = new ScriptHost(script, name),
                Margin = new Padding(3, 3, 3, 20),
                Dock = DockStyle.Fill,
                RequestToCompile = false
            };
        }

        /// <summary>
        /// Gets the InvoiceChannel this dialog is working with.
        /// </summary>
        public OutputChannel Channel { get; }

        /// <summary>
        /// Gets the  field selector component of this property dialog.
        /// </summary>
        public System.Windows.Forms.TreeView MenuTree { get; private set; }

        /// <summary>
        /// Unregisters the desktop theme handler and releases the field group colors.
        /// </summary>
        private void InvoicePropertiesDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // SystemEvents is static and keeps a reference to every subscribed handler, so the
            // form must unsubscribe when it closes.
            Microsoft.Win32.SystemEvents.UserPreferenceChanged -= new Microsoft.Win32.UserPreferenceChangedEventHandler(this.SystemEvents_UserPreferenceChanged);

            this.cfgc1.ReleaseAll();
        }

        /// <summary>
        /// Resets the font of the dialog when the desktop theme changes.
        /// </summary>
        private void SystemEvents_UserPreferenceChanged(object sender, Microsoft.Win32.UserPreferenceChangedEventArgs e)
        {
            // Only Window category changes reset the font; other preference changes are ignored.
            if (e.Category == Microsoft.Win32.UserPreferenceCategory.Window)
                this.Font = System.Drawing.SystemFonts.IconTitleFont;
        }

        /// <summary>
        /// Loads emails from channel.
        /// </summary>
        private void ShowEmails()
        {
            // Clearing first lets repeated calls reload the list without duplicate entries.
            lbEmails.Items.Clear();
            foreach (string email in channelStrategy.RequestorEmails)
                lbEmails.Items.Add(email);
        }

        /// <summary>
        /// Loads OrderNumbers from channel.
        /// </summary>
        private void ShowOrderNumbers()
        {
            lbOrderNumbers.Items.Clear();
            lbOrderRegExp.Items.Clear();
            lbOrderRegExpView.Items.Clear();

            // Every expression goes into lbOrderRegExp, but only the first one goes into
            // lbOrderRegExpView, the list shown in regex mode.
            bool first = true;
            foreach (string OrderNumberRegExp in channelStrategy.OrderNumberRegExp)
            {
                // The stored text marks line breaks with "USER_NEWLINE", which is turned into
                // Environment.NewLine for display.
                lbOrderRegExp.Items.Add(OrderNumberRegExp.Replace("USER_NEWLINE", Environment.NewLine));
                if (first)
                {
                    first = false;
                    lbOrderRegExpView.Items.Add(OrderNumberRegExp.Replace("USER_NEWLINE", Environment.NewLine));
                }
            }
            foreach (NumberRange range in channelStrategy.OrderNumberRanges)
                lbOrderNumbers.Items.Add(range);

            // Which list is shown depends on the channel's UseRegExp setting, applied after both
            // lists are filled.
            showListView(channelStrategy.UseRegExp);
        }
        /// <summary>
        /// Switches view between PO Number Ranges and regExp for Order Numbers.
        /// </summary>
        /// <param name="switchArg"></param>
        private void showListView(bool switchArg)
        {
            // Enabled by default here and then set again by whichever mode branch runs.
            btnAddOrderNumber.Enabled = true;
            // In regex mode only the single-expression view and label8 are shown, and both buttons
            // stay visible but disabled.
            if (switchArg) //"Regular Expression"
            {
                lbOrderRegExp.Visible = false;
                lbOrderRegExpView.Visible = true;
                lbOrderNumbers.Visible = false;
                label8.Visible = true;
                label1.Visible = false;
                btnAddOrderNumber.Enabled = false;
                btnAddOrderNumber.Visible = true;
                btnRemoveOrderNumber.Enabled = false;
                btnRemoveOrderNumber.Visible = true;
                if (lbOrderRegExp.Items.Count != 0)
                {
                    btnAddOrderNumber.Enabled = false;
                }
            }
            else //"Range"
            {
                // In range mode the range list and label1 are shown with both buttons enabled.
                lbOrderRegExp.Visible = false;
                lbOrderRegExpView.Visible = false;
                lbOrderNumbers.Visible = true;
                label8.Visible = false;
                label1.Visible = true;
                btnAddOrderNumber.Enabled = true;
                btnAddOrderNumber.Visible = true;
                btnRemoveOrderNumber.Enabled = true;
                btnRemoveOrderNumber.Visible = true;
            }
        }
        /// <summary>
        /// Loads VatRates from channel.
        /// </summary>
        private void ShowVatRates()
        {
            // selectVatRates runs before any list is filled.
            selectVatRates();
            lbVatRates.Items.Clear();
            foreach (decimal vatRate in channelStrategy.VatRates)
                lbVatRates.Items.Add(vatRate);

                // The five regional lists are cleared on every call, whatever the number of
                // regional sets.
                lbVatRates1.Items.Clear();
                lbVatRates2.Items.Clear();
                lbVatRates3.Items.Clear();
                lbVatRates4.Items.Clear();
                lbVatRates5.Items.Clear();
            // Up to five regional sets are shown: name i becomes the title of tab 8+i and
            // VatRatesRegional[i] fills list i+1, e.g. three names fill tabs 8 to 10; extra sets
            // are ignored, and unused tabs keep their earlier titles.
            if (channelStrategy.VatRatesNames.Count > 0)
            {
                tabPage8.Text = channelStrategy.VatRatesNames[0];
                foreach (decimal vatRate in channelStrategy.VatRatesRegional[0])
                    lbVatRates1.Items.Add(vatRate);
                if (channelStrategy.VatRatesNames.Count > 1)
                {
                    tabPage9.Text = channelStrategy.VatRatesNames[1];
                    foreach (decimal vatRate in channelStrategy.VatRatesRegional[1])
                        lbVatRates2.Items.Add(vatRate);

                    if (channelStrategy.VatRatesNames.Count > 2)
                    {
                        tabPage10.Text = channelStrategy.VatRatesNames[2];
                        foreach (decimal vatRate in channelStrategy.VatRatesRegional[2])
                            lbVatRates3.Items.Add(vatRate);

                        if (channelStrategy.VatRatesNames.Count > 3)
                        {
                            tabPage11.Text = channelStrategy.VatRatesNames[3];
                            foreach (decimal vatRate in channelStrategy.VatRatesRegional[3])
                                lbVatRates4.Items.Add(vatRate);

                            if (channelStrategy.VatRatesNames.Count > 4)
                            {
                                tabPage12.Text = channelStrategy.VatRatesNames[4];
                                foreach (decimal vatRate in channelStrategy.VatRatesRegional[4])
                                    lbVatRates5.Items.Add(vatRate);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads phrase lists from channel
        /// </summary>
        private void fillCMemoList() //ModelToView for PhraseLists
        {
            // Both the phrase list and the exclusion list are passed in one call, so the control
            // gets the two together.
            creditPhraseList.ModelToView(channelStrategy.PhraseList, channelStrategy.ExclusionList);
        }
        /// <summary>
        /// Gets the currently selected item of the display culture(targetCulture) selector.
        /// Sets the value to "en-US" if none is selected.
        /// </summary>
        public string DisplayCulture
        {
            get
            {
                // A negative index means nothing is selected, so the fixed "en-US" default is
                // returned.
                if (this.cmbDisplayCulture.SelectedIndex < 0)
                    return "en-US";
                else
                    return ((CountryDisplayItem)cmbDisplayCulture.SelectedItem).CountryCulture;
            }
        }
        /// <summary>
        /// Joins the culture of each list entry with single spaces, e.g. "de-DE fr-FR", by adding a
        /// trailing space to each and then cutting off the last one.
        /// </summary>
        public string ParseCultureList
        {
            get
            {
                string parseCultureList = "";
                foreach (CountryDisplayItem cultureItem in lstParseCultureList.Items) { parseCultureList += cultureItem.CountryCulture + " "; }
                // Math.Max keeps the length at 0 for an empty list, which then gives an empty
                // string instead of throwing.
                return parseCultureList.Substring(0, Math.Max(0, parseCultureList.Length - 1));
            }
        }

        /// <summary>
        /// Gets the word translation component for the currencies.
        /// </summary>
        public WordTranslationControl Currencies
        {
            get
            {
                // Returns the dialog's own currencies control, the same one registered under the
                // Currencies menu path.
                return this.currencies;
            }
        }

        /// <summary>
        /// Gets the UserControl for Words with replacements for ItemUnits.
        /// </summary>
        public WordTranslationControl ItemUnits { get; }
    }
}
