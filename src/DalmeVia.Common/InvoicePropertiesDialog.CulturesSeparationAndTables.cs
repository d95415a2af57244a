/*
 * Event handlers for a settings form cover four areas: the ordered list of parse cultures,
 * separator-barcode and phrase options, import and export of rules and translation tables from the
 * tree view, and the secure-key fields. Every change to the parse-culture list, and every
 * display-culture change, ends by passing the display culture and the current list to
 * fieldSequence.SetCultures so that it stays in step with the list box. The rule and table
 * handlers read names from backslash-separated segments of the full path of actTreenode, change
 * normFields, then rebuild the tree and reselect a node by path.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text.RegularExpressions;


using DrabeTix.Runtime.Link;
// the rule selection of Bob's settings dialog (180)
using RuleSelection = Bob.RuleSelection;

namespace DalmeVia.Common {
  public partial class InvoicePropertiesDialog : Form {
    /// <summary>
    /// Opens a picker over all specific cultures and appends each chosen one as a
    /// CountryDisplayItem built from its English name and culture name (for example "de-DE"),
    /// skipping any culture already in the list, so the existing order is kept. Nothing changes
    /// when the picker is cancelled.
    /// </summary>
    private void btn_ParseCultureAdd_Click(object sender, EventArgs e) {
      System.Globalization.CultureInfo[] cultures = System.Globalization.CultureInfo.GetCultures(System.Globalization.CultureTypes.SpecificCultures);
      DalmeVia.Common.Strategies.Invoice_ICC.CultureSelectionList csl = new DalmeVia.Common.Strategies.Invoice_ICC.CultureSelectionList();
      csl.ListToShow = cultures;

      if (csl.ShowDialog(this) == DialogResult.OK) {
        for (int i = 0; i < csl.SelectedItems.Length; i++) {
          System.Globalization.CultureInfo ci = csl.SelectedItems[i];
          CountryDisplayItem toAdd = new CountryDisplayItem(ci.EnglishName, ci.ToString());



          //configure the displayed culture list
          bool alreadyInDisplayList = false;
          foreach (Object o in this.lstParseCultureList.Items) {
            if (((CountryDisplayItem)o).CountryCulture == toAdd.CountryCulture) {
              alreadyInDisplayList = true;
              break;
            }
          }

          if (!alreadyInDisplayList) {
            this.lstParseCultureList.Items.Add(toAdd);
          }
        }
        this.fieldSequence.SetCultures(this.DisplayCulture, this.ParseCultureList);
      }
    }

    /// <summary>
    /// The three list buttons need at least one selected item, so they are enabled only while the
    /// selection is non-empty.
    /// </summary>
    private void lstParseCultureList_SelectedIndexChanged(object sender, EventArgs e) {
      bool enabled = false;

      if (lstParseCultureList.SelectedItems.Count > 0)
        enabled = true;

      btn_ParseCultureMoveDown.Enabled = enabled;
      btn_ParseCultureMoveUp.Enabled = enabled;
      btn_ParseCultureRemove.Enabled = enabled;
    }

    /// <summary>
    /// Indices are removed from the highest down, because removing a lower index first shifts the
    /// later ones: with [1, 3] selected, removing 1 first would move the item at 3 to 2 and the
    /// wrong item would be deleted.
    /// </summary>
    private void btn_ParseCultureRemove_Click(object sender, EventArgs e) {
      // calc the indices of the selected items
      List<Int32> lstIndices = new List<Int32>();
      foreach (Object o in lstParseCultureList.SelectedItems)
        lstIndices.Add(lstParseCultureList.Items.IndexOf(o));

      // now delete the selected items beginning at the last one
      lstIndices.Sort();
      for (Int32 i = lstIndices.Count - 1; i >= 0; i--) {
        lstParseCultureList.Items.RemoveAt(lstIndices[i]);
      }

      this.fieldSequence.SetCultures(this.DisplayCulture, this.ParseCultureList);
    }

    /// <summary>
    /// Moves each selected item up one place, but a selected block already at the top stays put.
    /// Example with [0, 1, 3] selected: 0 and 1 are not above itemAbove, which rises to 2, and only
    /// the item at 3 moves to 2.
    /// </summary>
    private void btn_ParseCultureMoveUp_Click(object sender, EventArgs e) {
      // calc the indices of the selected items
      List<Int32> lstIndices = new List<Int32>();
      foreach (Object o in lstParseCultureList.SelectedItems)
        lstIndices.Add(lstParseCultureList.Items.IndexOf(o));

      lstIndices.Sort();

      // itemAbove is the last index, which we did not move. this is the index the first, not moved item can change to
      Int32 itemAbove = 0;
      for (Int32 i = 0; i < lstIndices.Count; i++) {
        Int32 current = lstIndices[i];
        // if this item is already at the top of the list, it stays where it is
        if (current <= itemAbove) {
          // not moved item has same index as the current one, so only update the index where the moved items will land
          itemAbove++;
        } else {
          // switch the item with the one above
          Object movedItem = lstParseCultureList.Items[current];
          // RemoveAt drops the item's selection, so the item is reselected after the Insert to
          // keep it highlighted for repeated clicks.
          lstParseCultureList.Items.RemoveAt(current);
          lstParseCultureList.Items.Insert(current - 1, movedItem);
          lstParseCultureList.SelectedItems.Add(movedItem);
        }
      }

      this.fieldSequence.SetCultures(this.DisplayCulture, this.ParseCultureList);
    }

    /// <summary>
    /// Mirror of move-up, working from the last selected index down so that a selected block
    /// already at the bottom stays in place. Example with five items and [1, 4] selected: 4 lowers
    /// itemBelow to 3, then the item at 1 moves to 2.
    /// </summary>
    private void btn_ParseCultureMoveDown_Click(object sender, EventArgs e) {
      // calc the indices of the selected items
      List<Int32> lstIndices = new List<Int32>();
      foreach (Object o in lstParseCultureList.SelectedItems)
        lstIndices.Add(lstParseCultureList.Items.IndexOf(o));

      lstIndices.Sort();

      //another backwards decremented index to find the next item below the selected ones
      Int32 itemBelow = this.lstParseCultureList.Items.Count - 1;
      for (Int32 i = lstIndices.Count - 1; i >= 0; i--) {
        Int32 current = lstIndices[i];
        if (current >= itemBelow) {
          itemBelow--;
        } else {
          // switch the item with the one below
          Object movedItem = lstParseCultureList.Items[current];
          lstParseCultureList.Items.RemoveAt(current);
          lstParseCultureList.Items.Insert(current + 1, movedItem);
          lstParseCultureList.SelectedItems.Add(movedItem);
        }
      }
      this.fieldSequence.SetCultures(this.DisplayCulture, this.ParseCultureList);
    }

    /// <summary>
    /// A single trailing ".*" is stripped, then every remaining character must be a Unicode letter
    /// or digit, '-' or '_'. "AB-1.*" passes, "A.*.*" fails on the remaining '.', and an empty
    /// string passes.
    /// </summary>
    private bool BarcodeContentIsLegal(string str) {
      const string SUFFIX = ".*";

      // allow letters, numbers and some special characters (_-)
      // allow optional suffix

      if (str.EndsWith(SUFFIX)) {
        str = str.Substring(0, str.Length - SUFFIX.Length);
      }

      foreach (char c in str) {
        if (!Char.IsLetterOrDigit(c) && c != '-' && c != '_') {
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// The combo box holds display names, so the barcode type is found by comparing names. A Luid
    /// of 0 disables the content checkbox. If no type matches, the enabling is left unchanged.
    /// </summary>
    private void cbSeparatorBarCode_SelectedIndexChanged(object sender, EventArgs e) {
      ComboBox comboBox = sender as ComboBox;
      string name = comboBox.SelectedItem as string;

      foreach (SeparatorBarcodeType type in SeparatorBarcodeType.GetAll()) {
        if (type.DisplayName == name) {
          // this may be an un-saved selection, so it's not yet the "THE" barcode type. we may use a local variable to store the temp selection
          UpdateBarcodeContentEnabling(type.Luid);

          return;
        }
      }
    }

    private void UpdateBarcodeContentEnabling(int barcodeLuid) {
      this.cbBarcodeContent.Enabled = (barcodeLuid != 0);
      this.UpdateSeparationEnabling();
    }

    /// <summary>
    /// The content text box needs both an enabled and a checked content checkbox, so it follows
    /// UpdateBarcodeContentEnabling whenever the barcode type changes.
    /// </summary>
    private void UpdateSeparationEnabling() {
      this.tbBarcodeContent.Enabled = this.cbBarcodeContent.Enabled && this.cbBarcodeContent.Checked;
      this.btnEditSeparatorPhrases.Enabled = this.cbSeparationPhrase.Checked;
    }

    private void cbBarcodeContent_CheckedChanged(object sender, EventArgs e) {
      UpdateSeparationEnabling();
    }

    private void cbSeparationPhrase_CheckedChanged(object sender, EventArgs e) {
      UpdateSeparationEnabling();
    }

    private void btnEditSeparatorPhrases_Click(object sender, EventArgs e) {
      PhraseListForm childForm = new PhraseListForm();
      // The phrase and exclusion lists are loaded into the child form, and channelStrategy gets
      // new lists only when the user confirms with OK.
      childForm.Control.ModelToView(this.channelStrategy.SeparationPhraseList, this.channelStrategy.SeparationExclusionList); //ic255 -add exclusion list
      if (childForm.ShowDialog() == DialogResult.OK) {
        this.channelStrategy.SeparationPhraseList = childForm.Control.ViewToModel_Phrases();
        this.channelStrategy.SeparationExclusionList = childForm.Control.ViewToModel_ExclusionPhrases();  //ic255
      }

      UpdateSeparationEnabling();
    }

    private void cmbDisplayCulture_SelectedIndexChanged(object sender, EventArgs e) {
      // SetCultures is skipped while fieldSequence is null.
      if (this.fieldSequence != null) {
        this.fieldSequence.SetCultures(this.DisplayCulture, this.ParseCultureList);

      }
    }

    private void exportRuleToolStripMenuItem_Click(object sender, EventArgs e) {
      TreeNode treenode = actTreenode;
      // The rule description is the fifth path segment, so this needs a node at least five levels
      // deep, or indexing parts[4] throws.
      String parentpath = treenode.Parent.FullPath;
      String[] parts = treenode.FullPath.Split(new Char[] { '\\' });

      // The rule found by description is cloned and its field names cleared before it is exported
      // as a one-element list.
      NormField nf = normFields.GetNormFieldByDescription(parts[4]).Clone();

      nf.ClearFieldNames();


      List<NormField> nfist = new List<NormField>();
      nfist.Add(nf);

      normFields.ExportNormfields(nfist);
    }

    private void exportRulesToolStripMenuItem_Click(object sender, EventArgs e) {
      List<String> dslist = new List<string>();
      GetRulesFromTreeNode(actTreenode, dslist);

      RuleSelection formSelection = new RuleSelection();
      // The picker offers every rule below the current node, and only the rules ticked there are
      // exported, each cloned with its field names cleared.
      formSelection.RuleList.Items.AddRange(dslist.ToArray());

      if (formSelection.ShowDialog() == DialogResult.OK) {
        List<NormField> nfist = new List<NormField>();

        foreach (String nfname in formSelection.RuleList.SelectedItems) {
          NormField nf = normFields.GetNormFieldByDescription(nfname).Clone();
          nf.ClearFieldNames();
          nfist.Add(nf);
        }

        normFields.ExportNormfields(nfist);

      }
    }

    private void importRulesToolStripMenuItem_Click(object sender, EventArgs e) {
      normFields.ImportNormfields();

      fillTreeView();
      // The tree is rebuilt after import so that new rules show up, then the rules root is
      // reselected.
      MenuTreeNodeSelect("Fields\\Rules");
    }

    private void addNewTranslationTableToolStripMenuItem_Click(object sender, EventArgs e) {
      String newname = normFields.CreateNewTranlationTable();
      fillTreeView();
      MenuTreeNodeSelect("Fields\\Rules\\Translation tables\\" + newname);
    }

    private void deleteTranslationTableToolStripMenuItem_Click(object sender, EventArgs e) {
      String[] parts = actTreenode.FullPath.Split(new Char[] { '\\' });
      // The fourth path segment is the table name. Deletion is refused while any rule still refers
      // to the table.
      if (normFields.GetRuleListByTranslationTable(parts[3]).Length != 0) {
        MessageBox.Show("There are active links from normfieds to this table.\nPlease remove the links first.", "Delete Translationtable", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
      } else {
        normFields.TranslationTables.Remove(parts[3]);
        fillTreeView();
        MenuTreeNodeSelect("Fields\\Rules\\Translation tables");
      }
    }

    private void renameTranslationTableToolStripMenuItem_Click(object sender, EventArgs e) {
      String[] parts = actTreenode.FullPath.Split(new Char[] { '\\' });
      RenameTableDialog rt = new RenameTableDialog(normFields);
      rt.OldName = parts[3];
      if (rt.ShowDialog() == DialogResult.OK) {
        normFields.RenameTranslationTable(parts[3], rt.NewName);
        fillTreeView();
        MenuTreeNodeSelect("Fields\\Rules\\Translation tables\\" + rt.NewName);
      }
    }

    /// <summary>
    /// Walks down the tree and collects the fifth path segment of the first node on each branch
    /// that has at least five segments, such as "Fields\Rules\X\Y\Z", without descending further
    /// below it.
    /// </summary>
    private void GetRulesFromTreeNode(TreeNode tn, List<String> dslist) {
      String[] parts = tn.FullPath.Split(new Char[] { '\\' });

      if (parts.Length >= 5) {
        dslist.Add(parts[4]);
      } else {
        foreach (TreeNode nextTn in tn.Nodes) GetRulesFromTreeNode(nextTn, dslist);
      }
    }

    private void cbItemNumSecureNumCheck_CheckedChanged(object sender, EventArgs e) {
      // The item-number check and the download check exclude each other. Unchecking here raises
      // CheckedChanged again, which re-enters this handler with the box unchecked.
      if (cbItemNumSecureNumCheck.Checked == true && cbCheckLineItemsAgainstDownload.Checked == true)
      {
        System.Windows.Forms.MessageBox.Show("Please uncheck first '" + cbCheckLineItemsAgainstDownload.Text + "'");
        cbItemNumSecureNumCheck.Checked = false;
      }
      this.toggleItemNumSecureNumCheck();
    }


    private void cbSecureKey_CheckedChanged(object sender, EventArgs e) {
      this.toggleSeckey();
    }

    private void txtSecKey_TextChanged(object sender, EventArgs e) {
      // Only space characters are removed and the rest is upper-cased, so "ab 12" becomes "AB12".
      // Assigning Text moves the caret, so it is put back at the end.
      txtSecKey.Text = Regex.Replace(txtSecKey.Text, " ", "");
      txtSecKey.Text = txtSecKey.Text.ToUpper();
      txtSecKey.SelectionStart = txtSecKey.Text.Length;
    }

    /// <summary>
    /// When disposing is true the components container is released before the base form is
    /// disposed.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
  }
}
