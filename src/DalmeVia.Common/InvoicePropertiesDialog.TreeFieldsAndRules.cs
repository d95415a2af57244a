/*
 * Builds the settings dialog's menu tree of fields, rules and translation tables, and fills the
 * right-hand panel with the control that matches the selected node. fillTreeView rebuilds the
 * whole tree from the menuTreeConfiguration keys, the channel's output fields and the normFields
 * rule data, and records field and rule node paths in fieldpath and rulepath. menuTree_AfterSelect
 * and showFieldsControl read the selected node's full path by position to choose a control, so
 * they depend on the exact node layout that fillTreeView and addDPAR create. The context-menu
 * handlers change the channel or normFields. They then either patch the tree in place or rebuild
 * it and reselect a saved path string, because a rebuild discards every node. The remaining
 * handlers launch external project editors and keep checkboxes, buttons and tab pages in step.
 */
using DrabeTix.Diagnostics.Tracing;
using DrabeTix.Runtime;
using DrabeTix.Runtime.Base;
using DalmeVia.Common.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
// the rule dialogs are those of Bob's settings dialog (180)
using Frm_AddRule = Bob.Frm_AddRule;
using SelectFieldForRule = Bob.SelectFieldForRule;

namespace DalmeVia.Common
{
    public partial class InvoicePropertiesDialog : Form
    {
        /// <summary>
        /// Takes the directory of the current project's recognition sitemap and asks
        /// channelStrategy to get or create the project file there. It starts the editor executable
        /// through a relative path with that file as its argument, and shows a warning with the
        /// path when no file exists afterwards.
        /// </summary>
        private void RecoStarButton_Click(Object sender, EventArgs e)
        {
            string dir = Path.GetDirectoryName(ProjectManager.Instance.CurrentProject.RecognitionSitemapFileName);
            string fileName = this.channelStrategy.GetOrCreateRecoStarProject(dir, true);
            if (File.Exists(fileName))
            {
                Helper.Execute(@"dse\RecoStarDesignStudio\RecoStarDesignStudio.exe", fileName);
            }
            else
            {
                Helper.ShowWarning(
                    String.Format("Cannot find rsp file '{0}' .", fileName));
            }
        }

        /// <summary>
        /// Same pattern as the handler above, but for the ipj project file and a different relative
        /// executable path.
        /// </summary>
        private void DrabeTixButton_Click(Object sender, EventArgs e)
        {
            string dir = Path.GetDirectoryName(ProjectManager.Instance.CurrentProject.RecognitionSitemapFileName);
            string fileName = this.channelStrategy.GetOrCreateDrabeTixProject(dir, true);

            if (File.Exists(fileName))
            {
                Helper.Execute(@"dse\bin\ids.exe", fileName);
            }
            else
            {
                Helper.ShowWarning(
                    String.Format("Cannot find ipj file '{0}' .", fileName));
            }
        }

        /// <summary>
        /// The button is enabled exactly while the checkbox is checked.
        /// </summary>
        private void cbCustomForms_CheckedChanged(object sender, EventArgs e)
        {
            if (cbCustomForms.Checked)
            {
                this.RecoStarButton.Enabled = true;
            }
            else
            {
                this.RecoStarButton.Enabled = false;
            }
        }

        /// <summary>
        /// The button is enabled exactly while the checkbox is checked.
        /// </summary>
        private void cbCustomFreeForms_CheckedChanged(object sender, EventArgs e)
        {
            if (cbCustomFreeForms.Checked)
            {
                this.DrabeTixButton.Enabled = true;
            }
            else
            {
                this.DrabeTixButton.Enabled = false;
            }
        }

        /// <summary>
        /// The two checkboxes cannot both be on. Turning this one on while the item-number check is
        /// set shows a message and reverts it. Reverting raises CheckedChanged again; in that
        /// nested call the condition is false and only the toggle runs. The toggle therefore runs
        /// twice in that case: once nested and once here.
        /// </summary>
        private void cbCheckLineItemsAgainstDownload_CheckedChanged(object sender, EventArgs e)
        {
            if(this.cbItemNumSecureNumCheck.Checked && this.cbCheckLineItemsAgainstDownload.Checked)
            {
                MessageBox.Show("Please uncheck first '"+ this.cbItemNumSecureNumCheck.Text+"'");
                this.cbCheckLineItemsAgainstDownload.Checked = false;
            }
            this.toggleCheckLineItemsAgainstDownload();
        }

        private void checkBox_SkipPage_CheckedChanged(object sender, EventArgs e)
        {
            this.ToggleCheckBox_SkipPage();
        }

        /// <summary>
        /// Rebuilds the tree from scratch. It clears both path maps and all nodes, creates the
        /// configured skeleton, and adds each output field with its Rules subtree and extra menu
        /// nodes. It then appends the rule nodes under Fields\Rules and the translation tables.
        /// Callers that must keep the selection save a path string first and reselect it
        /// afterwards.
        /// </summary>
        public void fillTreeView()
        {
            TreeNode tn = null;
            TreeNode treeNodeCustomFields = null;
            TreeNode treeNodePredefFields = null;
            this.fieldpath.Clear();
            this.rulepath.Clear();
            this.MenuTree.Nodes.Clear();
            // The sorter is set before any node is added; MenuTree.Sort further down orders the
            // field nodes once they are all inserted.
            this.MenuTree.TreeViewNodeSorter = new NodeSorter();
            foreach (String key in this.menuTreeConfiguration.Keys)
            {
                // Each configuration key is a backslash path, and existing nodes are reused by
                // key. For example, "Fields\Rules\Translation tables" creates or reuses Fields,
                // then Rules under it, then Translation tables under that.
                string[] nd = key.Split('\\');
                TreeNodeCollection coll = this.MenuTree.Nodes;
                foreach (string s in nd)
                {
                    TreeNode subNode;
                    // The string indexer of TreeNodeCollection looks nodes up by key and returns
                    // null when none matches. Nodes are added with key and text both set to the
                    // part.
                    if (coll[s] == null)
                    {
                        subNode = coll.Add(s,s);
                        coll = subNode.Nodes;
                    }
                    else
                    {
                        subNode = coll[s];
                        coll = subNode.Nodes;
                    }

                    // Keeps the nodes that later act as parents for custom and predefined fields.
                    // If several keys contain these names, the last one visited wins.
                    if (s == "Custom Fields")
                    {
                        treeNodeCustomFields = subNode;
                    }
                    if (s == "Predefined Fields")
                    {
                        treeNodePredefFields = subNode;
                    }
                }
            }

            // Sorts a copy, so the order of the channel's own OutputFields list is not changed.
            List<OutputField> sortedFields = new List<OutputField>(Channel.OutputFields);
            sortedFields.Sort(new ofSort());
            // Cached group nodes point into the tree that was just cleared, so they are reset and
            // recreated on first use below.
            foreach (KeyValuePair<string, TreeNodeGroup> group in this.predefinedFieldGroups)
            {
                group.Value.TreeNode = null;
            }

            foreach (OutputField of in sortedFields)
            {
                TreeNodeGroup tnGroup = getTreeNodeGroup(of.Name);

                // Custom fields go under Custom Fields, all others under Predefined Fields. A
                // field that matches a predefined group is moved under Predefined Fields further
                // down regardless.
                if (of.DataSourceField.IsCustomField)
                {
                    tn = treeNodeCustomFields;
                }
                else
                {
                    tn = treeNodePredefFields;
                }

                // A group gets its own node, a Rules subtree only when IsBobField is true, and an
                // Elements node that holds one node per member. Members are keyed in fieldpath by
                // group name and member name joined with no separator, e.g. "Tax" + "Rate" gives
                // "TaxRate".
                if (of is OutputGroup)
                {
                    OutputGroup og = of as OutputGroup;
                    tn = tn.Nodes.Add(og.Name, og.Name);

                    this.fieldpath.Add(of.Name, tn.FullPath);
                    if (of.DataSourceField.IsBobField == true)
                        this.addDPAR(tn);
                    this.AddAdditionalMenuOnTree(of.Name, tn, this.additionalMenuOnField);
                    if (og.Fields.Count > 0)
                    {
                        TreeNode tnElem = tn.Nodes.Add("Elements", "Elements");
                        foreach (OutputField of2 in og.Fields)
                        {
                            // A member whose joined key is already registered is removed from the
                            // editable data source and gets no node, so only the first member with
                            // that key stays.
                            if (this.fieldpath.ContainsKey(og.Name + of2.Name))
                            {
                                ((IEditableDataSource)this.Channel.DataSource).RemoveField(of2.DataSourceField);
                                continue;
                            }

                            tn = tnElem.Nodes.Add(of2.Name, of2.Name);
                            this.fieldpath.Add(og.Name + of2.Name, tn.FullPath);
                            this.addDPAR(tn);
                            this.AddAdditionalMenuOnTree(of2.Name, tn, this.additionalMenuOnField);
                        }
                    }

                    // Groups are fully handled above and skip the predefined-group and plain-field
                    // placement below.
                    continue;
                }

                // The first field seen from a group creates or reuses the group node, keyed by
                // Key, under Predefined Fields, plus one child named after the group's Name. The
                // field whose name equals Key sits on the group node itself; the other fields go
                // under the Name child. Example: Key "Amounts" holds the field "Amounts" at
                // …\Amounts and "Net" at …\Amounts\<Name>\Net.
                if (tnGroup != null)
                {
                    if (tnGroup.TreeNode == null)
                    {
                        if (treeNodePredefFields.Nodes.ContainsKey(tnGroup.Key))
                        {
                            tnGroup.TreeNode = treeNodePredefFields.Nodes[tnGroup.Key];
                        }
                        else
                        {
                            tnGroup.TreeNode = treeNodePredefFields.Nodes.Add(tnGroup.Key, tnGroup.Key);
                        }
                        tnGroup.TreeNode.Nodes.Add(tnGroup.Name, tnGroup.Name);
                    }
                    if (tnGroup.Key == of.Name)
                    {
                        tn = tnGroup.TreeNode;
                    }
                    else
                    {
                        tn = tnGroup.TreeNode.Nodes[tnGroup.Name];
                        tn = tn.Nodes.Add(of.Name, of.Name);
                    }
                    this.fieldpath.Add(of.Name, tn.FullPath);
                    this.addDPAR(tn);
                    this.AddAdditionalMenuOnTree(of.Name, tn, this.additionalMenuOnField);
                }
                else
                {
                    // A field in no group becomes a direct child of the area node chosen above.
                    tn = tn.Nodes.Add(of.Name, of.Name);
                    this.fieldpath.Add(of.Name, tn.FullPath);
                    this.addDPAR(tn);
                    this.AddAdditionalMenuOnTree(of.Name, tn, this.additionalMenuOnField);
                }
            }

            this.MenuTree.Sort();

            // GetMenuTreeNode expands every node along the path as a side effect. Under each
            // action-point node the step node text chooses the suffix: "_Conf", "_Cust", or none
            // for any other text. For example, the step "Custom Rules" under the translated
            // "Display" header looks up the rules of the retranslated header plus "_Cust".
            foreach (TreeNode tnRule in this.GetMenuTreeNode("Fields\\Rules").Nodes)
            {
                String ruleName = normFields.ReTranslateHeader(tnRule.Text);
                foreach (TreeNode tnStep in tnRule.Nodes)
                {
                    String stepExtension = "";
                    String stepName = tnStep.Text;
                    switch (stepName)
                    {
                        case "Confirmation Rules":
                            stepExtension = "_Conf";
                            break;
                        case "Custom Rules":
                            stepExtension = "_Cust";
                            break;
                    }
                    foreach (DalmeVia.Common.NormField nf in normFields.GetStepListByActionpoint(ruleName + stepExtension))
                    {
                        TreeNode subnode = tnStep.Nodes.Add(nf.Description, nf.Description);
                        // rulepath keeps only the first node path seen for a description.
                        if (!this.rulepath.Keys.Contains(nf.Description))
                            this.rulepath.Add(nf.Description, subnode.FullPath);
                        foreach (String fieldName in nf.FieldNames)
                        {
                            // Field names repeated in a rule's list get only one child node.
                            if (!subnode.Nodes.ContainsKey(fieldName))
                            {
                                subnode.Nodes.Add(fieldName, fieldName);
                            }
                        }

                    }
                }
            }

            // Tables listed in internalTranslationTables get no node. Each other table shows a
            // "Used by" node that lists the rules using it.
            TreeNode tnTT = this.GetMenuTreeNode("Fields\\Rules\\Translation tables");
            foreach (String tableName in normFields.TranslationTables.Keys)
            {
                if (!this.internalTranslationTables.Contains(tableName))
                {
                    tn = tnTT.Nodes.Add(tableName, tableName);
                    tn = tn.Nodes.Add("Used by", "Used by");
                    foreach (string ruleName in normFields.GetRuleListByTranslationTable(tableName))
                    {
                        tn.Nodes.Add(ruleName, ruleName);
                    }
                }
            }
        }

        /// <summary>
        /// Linear scan that returns the first group listing the field name or whose Key equals it,
        /// or null when none matches. The dictionary's enumeration order decides which group wins
        /// when several match.
        /// </summary>
        private TreeNodeGroup getTreeNodeGroup(string fieldname)
        {
            TreeNodeGroup result = null;
            foreach (KeyValuePair<string, TreeNodeGroup> group in this.predefinedFieldGroups)
            {
                if (group.Value.FieldNames.Contains(fieldname) || group.Value.Key == fieldname)
                {
                    result = group.Value;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Every dictionary key starting with the field name adds a chain of new child nodes, one
        /// per backslash part. Parts equal to the field node's own text are skipped, so the key
        /// "Amounts\Settings" on node "Amounts" adds only "Settings". Nodes are always added, never
        /// reused, and prefix matching also picks up keys of longer field names.
        /// </summary>
        private void AddAdditionalMenuOnTree(string key, TreeNode tNode, Dictionary<string, UserControl> dict)
        {
            foreach (string menuKey in this.findKeyList(key, dict))
            {
                TreeNode node = tNode;
                foreach (string part in menuKey.Split('\\'))
                {
                    if (part != tNode.Text)
                    {
                        node = node.Nodes.Add(part, part);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the matching keys in dictionary enumeration order, or an empty list when none
        /// match.
        /// </summary>
        private List<string> findKeyList(string key, Dictionary<string, UserControl> dict)
        {
            List<string> keys = new List<string>();
            foreach (KeyValuePair<string, UserControl> entry in dict)
            {
                if (entry.Key.StartsWith(key))
                {
                    keys.Add(entry.Key);
                }
            }
            return keys;
        }

        /// <summary>
        /// Every field node gets a "Rules" child; addStepTree relies on this layout when it reads
        /// the field name back from the path.
        /// </summary>
        private void addDPAR(TreeNode tn)
        {
            TreeNode rulesNode = tn.Nodes.Add("Rules", "Rules");
            this.addRuleTree(rulesNode);
        }

        /// <summary>
        /// Adds the five action-point nodes, each filled with the same three step nodes.
        /// </summary>
        private void addRuleTree(TreeNode tn)
        {
            TreeNode apNode = tn.Nodes.Add("Display", "Display");
            this.addAPTree(apNode);
            apNode = tn.Nodes.Add("Export SAP", "Export SAP");
            this.addAPTree(apNode);
            apNode = tn.Nodes.Add("Export Validation", "Export Validation");
            this.addAPTree(apNode);
            apNode = tn.Nodes.Add("Extraction", "Extraction");
            this.addAPTree(apNode);
            apNode = tn.Nodes.Add("Manual Input", "Manual Input");
            this.addAPTree(apNode);
        }

        /// <summary>
        /// The suffix passed with each step node picks the rule variant in addStepTree; "Predefined
        /// Rules" uses no suffix.
        /// </summary>
        private void addAPTree(TreeNode tn)
        {
            TreeNode stepNode = tn.Nodes.Add("Confirmation Rules", "Confirmation Rules");
            this.addStepTree(stepNode, "_Conf");
            stepNode = tn.Nodes.Add("Custom Rules", "Custom Rules");
            this.addStepTree(stepNode, "_Cust");
            stepNode = tn.Nodes.Add("Predefined Rules", "Predefined Rules");
            this.addStepTree(stepNode, "");
        }

        /// <summary>
        /// Reads the field name and action point back from the step node's path by position. The
        /// usual layout is Fields\&lt;area&gt;\&lt;field&gt;\Rules\&lt;action
        /// point&gt;\&lt;step&gt;, so the field is 4th from the end and the action point 2nd from
        /// the end. For a group member under a strategy that is not BobDocument, the path
        /// Fields\&lt;area&gt;\&lt;group&gt;\Elements\&lt;member&gt;\Rules\&lt;ap&gt;\&lt;step&gt;
        /// yields group+member from parts 2 and 4 and the action point from part 6.
        /// </summary>
        private void addStepTree(TreeNode tn, string ext)
        {
            string[] nd = tn.FullPath.Split('\\');
            string fieldName;
            string actionPoint;
            if (this.Channel[nd[2]] is OutputGroup && !(this.Channel.Strategy is BobDocument))
            {
                fieldName = nd[2] + nd[4];
                actionPoint = nd[6];
            }
            else
            {
                // An eight-part path under invoiceitems is a member of that group, so its name
                // gets the invoiceitems prefix to match the joined key used elsewhere.
                if (nd.Length == 8 && nd[2] == invoiceitems)
                {
                    fieldName = nd[2] + nd[nd.Length - 4];
                }
                else
                {
                    fieldName = nd[nd.Length - 4];
                }
                actionPoint = nd[nd.Length - 2];
            }
            // Looks up the single rule for this field at the retranslated header of action point
            // plus suffix, e.g. "Display" + "_Cust". It adds at most one rule node, and none when
            // there is no match.
            NormField nf = normFields.GetNormField(fieldName, normFields.ReTranslateHeader(actionPoint + ext));
            if (nf != null)
            {
                tn.Nodes.Add(nf.Description, nf.Description);
            }
        }

        /// <summary>
        /// Walks the path by node keys, expanding each node on the way, and selects the last one;
        /// each part must exist. Setting SelectedNode raises AfterSelect, which refills the
        /// right-hand panel.
        /// </summary>
        public void MenuTreeNodeSelect(string path)
        {
            string[] nd = path.Split('\\');
            TreeNodeCollection coll = MenuTree.Nodes;
            TreeNode node = null;

            foreach (string s in nd)
            {
                node = coll[s];
                node.Expand();
                coll = node.Nodes;
            }
            MenuTree.SelectedNode = node;
        }

        /// <summary>
        /// Same walk as MenuTreeNodeSelect without selecting, but it still expands every node along
        /// the path.
        /// </summary>
        private TreeNode GetMenuTreeNode(string path)
        {
            string[] nd = path.Split('\\');
            TreeNodeCollection coll = MenuTree.Nodes;
            TreeNode node = null;

            foreach (string s in nd)
            {
                node = coll[s];
                node.Expand();
                coll = node.Nodes;
            }
            return node;
        }

        /// <summary>
        /// Does nothing while FieldNameChanged is set. Otherwise it clears the panel and climbs the
        /// selected path one backslash level at a time with Path.GetDirectoryName until it reaches
        /// a configured key. Example: "Fields\Predefined Fields\Amounts\X\Net\Data" climbs to
        /// "Fields\Predefined Fields" if that key is configured.
        /// </summary>
        private void menuTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (this.FieldNameChanged)
                return;
            string path = e.Node.FullPath;
            this.splitContainer2.Panel2.Controls.Clear();
            while (!this.menuTreeConfiguration.ContainsKey(path))
            {
                path = System.IO.Path.GetDirectoryName(path);
            }
            string[] nds = e.Node.FullPath.Split('\\');
            // A node that is itself configured shows its configured control and nothing else.
            if (this.menuTreeConfiguration.ContainsKey(e.Node.FullPath))
            {
                this.splitContainer2.Panel2.Controls.Add(this.menuTreeConfiguration[e.Node.FullPath]);
                return;
            }
            // The remainder of the path below the configured ancestor, used as a lookup key into
            // additionalMenuOnField.
            string path_stripped = e.Node.FullPath.Replace(path + "\\", "");

            bool lineItemsAddSubControl = false;
            // Every extra-menu key that the full path ends with adds its control, so more than one
            // control can be added. A date-method control gets the Practice of the field named by
            // the second-to-last path part.
            foreach (string fieldPathKey in this.additionalMenuOnField.Keys)
            {
                if (e.Node.FullPath.EndsWith(fieldPathKey))
                {
                    lineItemsAddSubControl = true;
                    UserControl lineItemsControl = this.additionalMenuOnField[fieldPathKey];
                    if (lineItemsControl != null)
                        this.splitContainer2.Panel2.Controls.Add(lineItemsControl);
                    if (lineItemsControl is InvoiceDateMethodSettingsControl)
                    {
                        InvoiceDateMethodSettingsControl conf = lineItemsControl as InvoiceDateMethodSettingsControl;
                        OutputField of = this.Channel[nds[nds.Length - 2]];
                        conf.Practice = of.AutomationProperties.Practice;
                    }
                }
            }
            if (lineItemsAddSubControl == false)
            {
                // Only when no suffix matched: an exact match on the remainder shows that control
                // and stops.
                if (this.additionalMenuOnField.ContainsKey(path_stripped) && this.additionalMenuOnField[path_stripped] != null)
                {
                    this.splitContainer2.Panel2.Controls.Add(this.additionalMenuOnField[path_stripped]);
                    return;
                }
                switch (path)
                {
                    // The four field-area roots all go to showFieldsControl with the full path
                    // parts; it finds the field and page from their positions.
                    case "Fields\\Predefined Fields":
                        this.showFieldsControl(nds);
                        break;
                    case "Fields\\Predefined Fields\\PONumbers":
                        this.showFieldsControl(nds);
                        break;
                    case "Fields\\Predefined Fields\\Amounts":
                        this.showFieldsControl(nds);
                        break;
                    case "Fields\\Custom Fields":
                        this.showFieldsControl(nds);
                        break;
                    case "Fields\\Custom Fields\\Add Field":
                        // Builds a detached custom field with a new GUID string and the text "New
                        // Field", fresh property objects and the custom flag, and hands it to the
                        // dialog as the current field.
                        Guid g = Guid.NewGuid();
                        OutputField currentField = new OutputField(new DataSourceField(g.ToString(), "New Field", this.Channel.DataSource));
                        currentField.AutomationProperties = new AutomationProperties();
                        currentField.CommonProperties = new CommonProperties();
                        currentField.PresentationProperties = new PresentationProperties();
                        currentField.DataSourceField.IsCustomField = true;
                        this.outputChannelDialog.CurrentField = currentField;
                        this.splitContainer2.Panel2.Controls.Add(this.outputChannelDialog.OutputChannelControl);
                        this.outputChannelDialog.OutputChannelControl.Enabled = true;
                        break;

                    default:
                        // wtclist caches one loaded WordTranslationControl per table name and
                        // fills it only on first use. A new DBTransformControl wraps the cached
                        // control on every selection. Part 3 of the path is the table name.
                        if (path.StartsWith("Fields\\Rules\\Translation tables"))
                        {
                            // The table name is the fourth path part. A table added or renamed
                            // since the dialog opened gets its control here.
                            if (nds.Length > 3)
                            {
                                if (!wtclist.ContainsKey(nds[3]))
                                {
                                    var control = new WordTranslationControl(normFields);
                                    control.loadTranslationList(nds[3]);
                                    wtclist.Add(nds[3], control);
                                }
                                DBTransformControl c = new DBTransformControl(normFields, nds[3], wtclist[nds[3]]);
                                this.splitContainer2.Panel2.Controls.Add(c);
                                c.Dock = DockStyle.Fill;
                            }
                            break;
                        }
                        // For Fields\Rules\<ap>\<step>\<rule>, part 4 is the rule description. The
                        // shared fieldSequence grid is refilled and shown.
                        if (path.StartsWith("Fields\\Rules") && nds.Length > 4)
                        {
                            NormField nf = normFields.GetNormFieldByDescription(nds[4]);
                            fieldSequence.FillGrid(nf);
                            this.splitContainer2.Panel2.Controls.Add(fieldSequence);
                            fieldSequence.Dock = DockStyle.Fill;
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// i1, i2 and i3 are the path positions of the field name, the "Rules" node and the rule
        /// description. The plain layout uses 2, 3 and 6; group members and grouped predefined
        /// fields shift them by two to 4, 5 and 8. st is the prefix that forms joined member keys:
        /// a group's name, invoiceitems, or empty for grouped predefined fields.
        /// </summary>
        private void showFieldsControl(string[] nodes)
        {
            Control c = null;
            if (nodes.Length > 2)
            {
                string st = "";
                int i1 = 2;
                int i2 = 3;
                int i3 = 6;
                OutputField og = this.Channel[nodes[2]];
                // Groups whose Practice is not BobParams use the member layout once the path
                // reaches the member part. Other fields fall through to the switch on the field
                // name.
                if (og is OutputGroup && (og.AutomationProperties.Practice is BobParams) == false)
                {
                    if (nodes.Length > 4)
                    {
                        st = og.Name;
                        i1 = 4;
                        i2 = 5;
                        i3 = 8;
                    }
                }
                else
                {
                    // The invoiceitems case is reached only for a field that is not an OutputGroup
                    // or whose Practice is BobParams. Example: Fields\Predefined
                    // Fields\invoiceitems\Elements\Qty\Data has six parts, so i1 becomes 4, the
                    // field is "invoiceitems"+"Qty" and the page is "Data".
                    switch (nodes[i1])
                    {
                        case invoiceitems:
                            if (nodes.Length > 3)
                            {
                                st = invoiceitems;
                                i1 = 4;
                                i2 = 5;
                                i3 = 8;
                            }
                            break;
                        case companycode:
                        case "RemitTo":
                        case "ShipTo":
                        case "InvoiceVendorNumber":
                        case "PONumbers":
                        case "Amounts":
                            if (nodes.Length > 4)
                            {
                                i1 = 4;
                                i2 = 5;
                                i3 = 8;
                            }
                            break;
                    }
                }
                // Selecting the field node itself shows the field's main control, and nothing when
                // the channel has no such field.
                if (nodes.Length == i1 + 1)
                {
                    this.outputChannelDialog.CurrentField = this.Channel[(st + nodes[i1])];
                    if (this.outputChannelDialog.CurrentField != null)
                    {
                        c = this.outputChannelDialog.OutputChannelControl;
                    }
                }
                else if (nodes.Length == i3 + 1 && nodes[i2] == "Rules")
                {
                    // A rule node under the field's Rules node shows the rule grid directly; c
                    // stays null, so the enable-and-add step below is skipped.
                    NormField nf = normFields.GetNormFieldByDescription(nodes[i3]);
                    fieldSequence.FillGrid(nf);
                    this.splitContainer2.Panel2.Controls.Add(fieldSequence);
                }
                else if (nodes.Length > i1 + 1)
                {
                    // Deeper paths read the part after the field name as a page name. Only "Data",
                    // "Presentation" and "Automation" pick a control; any other name shows
                    // nothing.
                    string fieldname = st + nodes[i1];
                    string tabpage = nodes[i1 + 1];
                    this.outputChannelDialog.CurrentField = this.Channel[fieldname];
                    if (this.outputChannelDialog.CurrentField != null)
                    {
                        switch (tabpage)
                        {
                            case "Data":
                                c = this.outputChannelDialog.OutputFieldDataControl;
                                break;
                            case "Presentation":
                                c = this.outputChannelDialog.OutputFieldPresentationControl;
                                break;
                            case "Automation":
                                c = this.outputChannelDialog.OutputFieldAutomationControl;
                                break;
                        }
                    }
                }
                if (c != null)
                {
                    c.Enabled = true;
                    this.splitContainer2.Panel2.Controls.Add(c);
                }
            }
        }

        /// <summary>
        /// The flag records the last action, so the button text and the flag's starting value must
        /// agree for the first click to do what the text says.
        /// </summary>
        private void btn_expcoll_Click(object sender, EventArgs e)
        {
            if (menutreeCollapsedAll)
            {
                MenuTree.ExpandAll();
                btn_expcoll.Text = "Collapse All";
            }
            else
            {
                MenuTree.CollapseAll();
                btn_expcoll.Text = "Expand All";
            }
            menutreeCollapsedAll = !menutreeCollapsedAll;

        }

        /// <summary>
        /// AddField fills CurrentField, from which the new node under the context node actTreenode
        /// is named. The Rules subtree and extra menu nodes are added, CurrentField is cleared, and
        /// the fieldpath entry is inserted or overwritten. Selecting the node then raises
        /// AfterSelect.
        /// </summary>
        private void addNewCustomFieldToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.outputChannelDialog.CurrentField = null;
            this.outputChannelDialog.AddField(false);
            TreeNode tnn = this.actTreenode.Nodes.Add(this.outputChannelDialog.CurrentField.Name, this.outputChannelDialog.CurrentField.Name);
            this.addDPAR(tnn);
            this.AddAdditionalMenuOnTree(this.outputChannelDialog.CurrentField.Name, tnn, this.additionalMenuOnField);
            this.outputChannelDialog.CurrentField = null;
            if (this.fieldpath.ContainsKey(tnn.Text))
                this.fieldpath[tnn.Text] = tnn.FullPath;
            else
                this.fieldpath.Add(tnn.Text, tnn.FullPath);
            this.MenuTree.SelectedNode = tnn;

        }

        /// <summary>
        /// The clicked menu item's Name is passed as the function to add, and the result is cast to
        /// OutputGroup. normFields is reinitialised from the channel's components before any Rules
        /// subtree is built, so addStepTree can find the new rules. Element nodes get their
        /// subtrees before the group's own Rules node.
        /// </summary>
        private void addNewBobFunction_Click(object sender, EventArgs e)
        {
            string name = ((ToolStripMenuItem)sender).Name;
            this.outputChannelDialog.CurrentField = null;
            this.outputChannelDialog.AddField(name);
            TreeNode tnn = this.actTreenode.Nodes.Add(this.outputChannelDialog.CurrentField.Name, this.outputChannelDialog.CurrentField.Name);
            OutputGroup og = (OutputGroup)this.outputChannelDialog.CurrentField;
            normFields.Init(Channel.NormFieldComponents);
            if (og.Fields.Count > 0)
            {
                TreeNode tnElem = tnn.Nodes.Add("Elements", "Elements");
                foreach (OutputField of in og.Fields)
                {
                    TreeNode subItemNode = tnElem.Nodes.Add(of.DataSourceField.Name, of.DataSourceField.Name);
                    this.addDPAR(subItemNode);
                    this.AddAdditionalMenuOnTree(of.DataSourceField.Name, subItemNode, this.additionalMenuOnField);
                }
            }
            this.addDPAR(tnn);
            this.AddAdditionalMenuOnTree(this.outputChannelDialog.CurrentField.Name, tnn, this.additionalMenuOnField);

            this.outputChannelDialog.CurrentField = null;
            if (this.fieldpath.ContainsKey(tnn.Text))
                this.fieldpath[tnn.Text] = tnn.FullPath;
            else
                this.fieldpath.Add(tnn.Text, tnn.FullPath);
            this.MenuTree.SelectedNode = tnn;

        }
        /// <summary>
        /// A table field is created with the DataGrid control type and only an empty Elements node.
        /// Columns are added later through the column handler and get their own Rules subtrees.
        /// </summary>
        private void addNewCustomFieldTableToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.outputChannelDialog.CurrentField = null;
            this.outputChannelDialog.AddField(true);
            this.outputChannelDialog.CurrentField.PresentationProperties.ControlType = ControlType.DataGrid;
            TreeNode tnn = this.actTreenode.Nodes.Add(this.outputChannelDialog.CurrentField.Name, this.outputChannelDialog.CurrentField.Name);
            tnn.Nodes.Add("Elements", "Elements");
            this.outputChannelDialog.CurrentField = null;
            if (this.fieldpath.ContainsKey(tnn.Text))
                this.fieldpath[tnn.Text] = tnn.FullPath;
            else
                this.fieldpath.Add(tnn.Text, tnn.FullPath);
            this.MenuTree.SelectedNode = tnn;

        }
        /// <summary>
        /// Climbs from the clicked node to the direct child of Custom Fields, so clicking any node
        /// inside a field removes the whole field. That field is first detached from every rule
        /// that lists it, then removed through the dialog, and finally its node is removed after
        /// selecting the parent.
        /// </summary>
        private void removeCustomFieldToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeNode tn = this.actTreenode;
            if (this.fieldpath.ContainsKey(tn.Text))
                this.fieldpath.Remove(tn.Text);
            while (tn.Parent.Text != "Custom Fields")
            {
                tn = tn.Parent;
            }
            List<NormField> nfl = normFields.GetStepListByFieldname(tn.Text);
            foreach (NormField nf in nfl)
                nf.Remove(tn.Text);
            this.outputChannelDialog.CurrentField = this.Channel[tn.Text];
            this.outputChannelDialog.RemoveField();
            this.MenuTree.SelectedNode = tn.Parent;
            tn.Remove();

        }
        /// <summary>
        /// The dialog list starts with the empty entry, meaning a blank rule, followed by each
        /// existing rule as "&lt;translated step&gt; - &lt;description&gt;". The OK handler rejects
        /// names already in use.
        /// </summary>
        private void addNewRuleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Frm_AddRule frm = new Frm_AddRule();
            frm.ListOfRules.Items.Add(empty);
            frm.ListOfRules.SelectedIndex = 0;
            frm.ButtonOkClicked += frm_ButtonOkClicked;
            string ruleDescription;

            foreach (String theRule in normFields.DsList)
            {
                DalmeVia.Common.NormField nf = normFields.GetNormFieldByDescription(theRule);
                ruleDescription = normFields.TranslateHeader(nf.StepName) + " - " + nf.Description;
                frm.ListOfRules.Items.Add(ruleDescription);
            }

            DialogResult dlgResult = frm.ShowDialog(this);
            if (dlgResult == DialogResult.OK)
            {
                ruleDescription = frm.ListOfRules.SelectedItem as string;

                TreeNode tn = this.actTreenode;
                string stepName = "";
                // The clicked node is an action-point or step node, Fields\Rules\<ap>\<step>. Part
                // 2 gives the retranslated step name, and part 3 adds "_Cust", "_Conf" or nothing.
                String[] nd = this.actTreenode.FullPath.Split('\\');
                stepName = normFields.ReTranslateHeader(nd[2]);
                if (nd[3] == "Custom Rules")
                    stepName += "_Cust";
                else if (nd[3] == "Confirmation Rules")
                    stepName += "_Conf";

                if (ruleDescription == empty)
                {
                    XmlDocument doc = new XmlDocument();

                    // Builds a minimal NormField element with only name and description.
                    // SecurityElement.Escape keeps quotes and angle brackets in the typed values
                    // from breaking the XML.
                    doc.LoadXml(@"<component name=""""><setting><NormField name=""" + System.Security.SecurityElement.Escape(stepName) +
                    @""" description=""" + System.Security.SecurityElement.Escape(frm.RuleName.Text) +
                    @"""></NormField></setting></component>"
                    );

                    XmlNode subnode = doc.SelectSingleNode(@"//NormField");
                    normFields.add(subnode);
                }
                else
                {

                    // Takes the description after " - " from the chosen entry, then clones that
                    // rule so the original is left unchanged.
                    string[] nf = ruleDescription.Split(new string[] { " - " }, StringSplitOptions.None);

                    NormField nff = normFields.GetNormFieldByDescription(nf[1]);
                    NormField nfff = nff.Clone();

                    if (nfff.FieldCount > 0)
                    {
                        DialogResult res = MessageBox.Show(
                            "The rule you are copying has attached fields.\n" +
                            "Do you want to adopt these attachments?\n",
                            "Add New Rule",
                            MessageBoxButtons.YesNoCancel,
                            MessageBoxIcon.Question);

                        // Cancel returns without adding a rule. No keeps the copy but drops its
                        // attached fields; Yes keeps them.
                        if (res == DialogResult.Cancel)
                        {
                            return;
                        }
                        else if (res == DialogResult.No)
                        {
                            nfff.ClearFieldNames();
                        }
                    }

                    // The copy moves to the clicked action point under the new name and is made
                    // writable.
                    nfff.StepName = stepName;
                    nfff.Description = frm.RuleName.Text;
                    nfff.Ronly = false;
                    normFields.add(nfff);
                }

                // Climbs to the action-point node, whose grandparent is "Rules", because the
                // rebuild discards every node and only the saved path string can be reselected.
                while (tn.Parent.Parent.Text != "Rules")
                {
                    tn = tn.Parent;
                }

                String savePath = tn.FullPath;
                fillTreeView();
                MenuTreeNodeSelect(savePath);
            }
            frm.ButtonOkClicked -= frm_ButtonOkClicked;
        }

        /// <summary>
        /// The dialog passes the typed name as sender; Cancel is set when the name is already
        /// taken.
        /// </summary>
        private void frm_ButtonOkClicked(object sender, CancelEventArgs e)
        {
            string text = (string)sender;
            e.Cancel = RuleName_Validating(text);
        }

        /// <summary>
        /// Returns true, after a warning naming the step that owns the rule, when a rule with this
        /// description exists; otherwise false.
        /// </summary>
        private Boolean RuleName_Validating(string text)
        {
            if (normFields.DsList.Contains(text))
            {
                NormField usedNormField = normFields.GetNormFieldByDescription(text);
                MessageBox.Show("Rule name already used in action point <" + usedNormField.StepName + ">", "Rule name not unique", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The clicked node is a rule, Fields\Rules\&lt;ap&gt;\&lt;step&gt;\&lt;rule&gt;, so part 4
        /// is its description. Confirmation is asked only when fields are still attached. The rule
        /// is removed from both DsList and NormFieldList, the tree is rebuilt and the step node is
        /// reselected.
        /// </summary>
        private void removeRuleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeNode tn = this.actTreenode;

            String savePath = tn.Parent.FullPath;
            String[] nd = tn.FullPath.Split('\\');
            NormField nf = normFields.GetNormFieldByDescription(nd[4]);

            if (nf.FieldCount == 0 ||
                MessageBox.Show("There are still fields assiged to this rule!\n" +
                "Do you want to remove this rule anyway?", "Remove rule", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
            {
                normFields.DsList.Remove(nf.Description);
                normFields.NormFieldList.Remove(nf);
                fillTreeView();
                MenuTreeNodeSelect(savePath);
            }
        }

        private void attachRuleToFieldToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SelectFieldForRule frm = new SelectFieldForRule();
            // Group members are listed by their joined group+member name, the same key form that
            // fieldpath uses. A group itself is listed only when IsBobField is true.
            foreach (OutputField of in this.Channel.OutputFields)
            {
                if (of is OutputGroup)
                {
                    OutputGroup og = of as OutputGroup;
                    if (of.DataSourceField.IsBobField == true)
                    {
                        frm.FieldList.Items.Add(of.Name);
                    }
                    foreach (OutputField of2 in og.Fields)
                    {
                        frm.FieldList.Items.Add(of.Name + of2.Name);
                    }
                    continue;
                }
                frm.FieldList.Items.Add(of.Name);
            }
            frm.FieldList.Sorted = true;

            if (frm.ShowDialog(this) == DialogResult.OK)
            {
                if (frm.FieldList.SelectedItem.ToString().Length > 0)
                {
                    string fieldname = frm.FieldList.SelectedItem.ToString();

                    TreeNode tn = this.actTreenode;
                    String savePath = tn.FullPath;

                    // The clicked node's text is the rule description. If another rule of the same
                    // step already holds the field, it gives the field up first, so at each step
                    // the field ends up attached to this rule. When that other rule is this one,
                    // the field is removed and added again.
                    NormField nf = normFields.GetNormFieldByDescription(tn.Text);
                    NormField anf = normFields.GetNormField(fieldname, nf.StepName);
                    if (anf != null)
                    {
                        anf.Remove(fieldname);
                    }
                    nf.Add(fieldname);

                    fillTreeView();

                    MenuTreeNodeSelect(savePath);
                }
            }
        }

        /// <summary>
        /// The clicked node is a field under a rule node. The field is removed from that rule, the
        /// tree is rebuilt and the rule node is reselected.
        /// </summary>
        private void detachRuleFromFieldToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeNode tn = this.actTreenode;
            String fieldname = tn.Text;
            String savePath = tn.Parent.FullPath;
            NormField nf = normFields.GetNormFieldByDescription(tn.Parent.Text);
            nf.Remove(fieldname);
            fillTreeView();
            MenuTreeNodeSelect(savePath);
        }

        private void addNewCustomColumnToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The table named by path part 2 becomes the current field before AddField runs, and
            // the new column node goes under the clicked node.
            this.outputChannelDialog.CurrentField = this.Channel[this.actTreenode.FullPath.Split(new char[] { '\\' })[2]];
            this.outputChannelDialog.AddField(false);

            TreeNode tnn = this.actTreenode.Nodes.Add(outputChannelDialog.CurrentField.Name, outputChannelDialog.CurrentField.Name);
            this.addDPAR(tnn);
            this.AddAdditionalMenuOnTree(this.outputChannelDialog.CurrentField.Name, tnn, this.additionalMenuOnField);

            this.outputChannelDialog.CurrentField = null;
            // A new column's key is its grandparent's text plus the column name. Example: clicking
            // Elements under table "Tab" and adding "Col" registers "TabCol".
            if (this.fieldpath.ContainsKey(tnn.Text))
                this.fieldpath[tnn.Text] = tnn.FullPath;
            else
                this.fieldpath.Add(tnn.Parent.Parent.Text + tnn.Text, tnn.FullPath);
            this.MenuTree.SelectedNode = tnn;
        }

        private void removeCustomColumnToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Path part 2 is the table and part 4 the column, so the channel key is their joined
            // name. The code climbs to the node directly under Elements, removes the column
            // through the dialog, selects Elements and removes the column node.
            TreeNode tn = this.actTreenode;
            string nodePath = tn.FullPath;
            string tableName = nodePath.Split(new char[] { '\\' })[2];
            string columnKey = tableName + nodePath.Split(new char[] { '\\' })[4];
            OutputField of = this.Channel[columnKey];
            outputChannelDialog.CurrentField = of;
            if (this.fieldpath.ContainsKey(tableName + tn.Text))
                this.fieldpath.Remove(tableName + tn.Text);
            while (tn.Parent.Text != "Elements")
            {
                tn = tn.Parent;
            }
            outputChannelDialog.RemoveField();
            this.MenuTree.SelectedNode = tn.Parent;
            tn.Remove();

        }

    /// <summary>
    /// Set only from inside the class; this getter returns whatever control was assigned there.
    /// </summary>
    public UserControl TabPageItemsExtraction
    {
      get;
      private set;
    }

    public UserControl TabPageExpenses
    {
      get;
      private set;
    }

    public UserControl TabPageUOM
    {
      get;
      private set;
    }

    /// <summary>
    /// Exposes the company codes control, unlike the other tab pages, which are stored properties.
    /// </summary>
    public UserControl TabPageCC
    {
      get
      {
        return (UserControl) this.companyCodesControl;
      }
    }

    public UserControl TabPageVendor
    {
      get;
      private set;
    }

    /// <summary>
    /// Keeps the first three tab pages and removes the rest. When checked it adds a new Expenses
    /// page; in every case it then adds a new UOM page, so UOM stays last. The same Expenses and
    /// UOM controls are moved into the new pages each time. The strategy flag follows the checkbox.
    /// The ItemQualifier field's visibility changes only outside initialization, so loading leaves
    /// it as stored.
    /// </summary>
    private void cbLineItemsQualifier_CheckedChanged(object sender, EventArgs e)
    {
      TabControl tabControl = (TabControl) this.outputChannelDialog.OutputChannelControl;
      while (tabControl.TabPages.Count > 3)
        tabControl.TabPages.RemoveAt(tabControl.TabPages.Count - 1);
      TabPage tabPage1 = new TabPage(Resources.TabPageTitleExpenses);
      OutputField of = ((OutputGroup) this.Channel[invoiceitems])["ItemQualifier"];
      if (((CheckBox) sender).Checked)
      {
        this.channelStrategy.CustomizedQualifying = true;
        tabPage1.Controls.Add((Control)this.TabPageExpenses);
        tabControl.TabPages.Add(tabPage1);
        this.TabPageExpenses.Dock = DockStyle.Fill;
        if (!this.initializing)
          of.PresentationProperties.Visible = true;
      }
      else
      {
        this.channelStrategy.CustomizedQualifying = false;
        if (!this.initializing)
          of.PresentationProperties.Visible = false;
      }
      TabPage tabPage2 = new TabPage(Resources.TabPageTitleUOM);
      tabPage2.Controls.Add((Control) this.TabPageUOM);
      tabControl.TabPages.Add(tabPage2);
    }
  }
}
