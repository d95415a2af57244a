/*
 * Lets the user pick an ordered list of specific cultures and returns it as a comma-separated
 * string of culture names. The constructor fills the sorted available list with every specific
 * culture that has a name, then moves the cultures named in the incoming string into the selected
 * list. The add, remove, up and down handlers move CultureItem entries between or within the two
 * list boxes, and each one ends by rewriting the text box from the selected list. Only the OK
 * handler copies that text into the field that Cultures reads, so after Cancel the property still
 * returns the constructor argument.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;

namespace DrabeTix.Data.Xml.Norm.Design {
	public class CultureListDialog : System.Windows.Forms.Form {

		#region Private Fields

		/// <summary>
		/// Holds the constructor argument until OK replaces it with the text box contents.
		/// </summary>
		private string culturesString;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button buttonAddCulture;
		private System.Windows.Forms.Button buttonRemoveCulture;
		private System.Windows.Forms.ListBox listBoxAvailableCultures;
		private System.Windows.Forms.ListBox listBoxSelectedCultures;
		private System.Windows.Forms.Label labelSelectedCultures;
		private System.Windows.Forms.Label labelAvailable;
		private System.Windows.Forms.Button buttonUp;
		private System.Windows.Forms.Button buttonDown;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		/// <summary>
		/// Shows the comma-joined names from the selected list; OK stores its text.
		/// </summary>
		private System.Windows.Forms.TextBox textBoxCultures;
		#endregion

		public CultureListDialog(string culturesString) {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Workaround for an accessibility problem.
			this.AccessibleDescription = this.Text;

			this.culturesString = culturesString;

			// Only specific cultures are offered, and entries with an empty Name are skipped, so
			// every item has a name to compare and join.
			CultureInfo[] ci = CultureInfo.GetCultures(CultureTypes.SpecificCultures);
			foreach (CultureInfo cultureInfo in ci) {
				if (cultureInfo.Name != string.Empty) {
					listBoxAvailableCultures.Items.Add(new CultureItem(cultureInfo));
				}
			}
			// Normalizes the input first, e.g. "de-DE, fr-FR" becomes "de-DE,fr-FR", then moves
			// those cultures from the available list to the selected list.
			UpdateSelectedCultures(GetCulturesDisplayString(culturesString, false));
		}

		public string Cultures {
			get { return this.culturesString; }
		}

		/// <summary>
		/// Wraps a CultureInfo for the list boxes. ToString gives the name, a tab and the English
		/// name, while equality and hash use only Name, so the list box Contains and Remove calls
		/// match by culture name.
		/// </summary>
		class CultureItem {
			private CultureInfo cultureInfo;

			public CultureItem(CultureInfo cultureInfo) {
				this.cultureInfo = cultureInfo;
			}

			public CultureInfo CultureInfo {
				get { return this.cultureInfo; }
			}

			public override string ToString() {
				return String.Format("{0} \t{1}", this.cultureInfo.Name, this.cultureInfo.EnglishName);
			}

			public override bool Equals(object obj) {
				if (obj == null || obj.GetType() == typeof (System.DBNull))
					return false;

				CultureItem sobj = (CultureItem)obj;
				return (this.cultureInfo.Name == sobj.cultureInfo.Name);
			}

			public override int GetHashCode() {
				return this.cultureInfo.Name.GetHashCode();
			}
		}

		private void comboBoxCultureSet_TextChanged(object sender, System.EventArgs e) {

		}

		private void buttonRemove_Click(object sender, System.EventArgs e) {
		}

		private void comboBoxCultureSet_SelectedIndexChanged(object sender, System.EventArgs e) {

		}

		private void buttonAddCulture_Click(object sender, System.EventArgs e) {
			// Copies the selection first because moving items out of the available list changes
			// its live SelectedItems collection during the loop.
			ArrayList selectedCultures = new ArrayList(this.listBoxAvailableCultures.SelectedItems);
			foreach (CultureItem cultureItem in selectedCultures) {
				// Contains uses CultureItem.Equals, so a culture already selected under the same
				// name is neither added twice nor taken from the available list.
				if (!this.listBoxSelectedCultures.Items.Contains(cultureItem)) {
					this.listBoxSelectedCultures.Items.Add(cultureItem);
					this.listBoxAvailableCultures.Items.Remove(cultureItem);
				}
			}
			UpdateCultureString();
		}

		private void buttonRemoveCulture_Click(object sender, System.EventArgs e) {
			ArrayList selectedCultures = new ArrayList(this.listBoxSelectedCultures.SelectedItems);
			foreach (CultureItem cultureItem in selectedCultures) {
				this.listBoxSelectedCultures.Items.Remove(cultureItem);
				// The available list box is sorted, so a returned culture goes back into name
				// order instead of to the end.
				this.listBoxAvailableCultures.Items.Add(cultureItem);
			}
			UpdateCultureString();
		}
		
		private void buttonUp_Click(object sender, System.EventArgs e) {
			// Moves an item only when exactly one is selected, and the top item cannot move up.
			if (listBoxSelectedCultures.SelectedItems.Count != 1)
				return;
			int selectedIndex = listBoxSelectedCultures.SelectedIndex;
			if (selectedIndex <= 0)
				return;
			object item = listBoxSelectedCultures.Items[selectedIndex];
			// E.g. an item at index 2 is removed and reinserted at 1. Reselecting it keeps the
			// selection on the moved item, so repeated clicks keep moving it.
			listBoxSelectedCultures.Items.RemoveAt(selectedIndex);
			listBoxSelectedCultures.Items.Insert(selectedIndex - 1, item);
			listBoxSelectedCultures.SelectedItem = item;
			UpdateCultureString();
		}

		private void buttonDown_Click(object sender, System.EventArgs e) {
			if (listBoxSelectedCultures.SelectedItems.Count != 1)
				return;
			int selectedIndex = listBoxSelectedCultures.SelectedIndex;
			// The last item, at Count - 1, cannot move down.
			if (selectedIndex >= listBoxSelectedCultures.Items.Count - 1)
				return;
			object item = listBoxSelectedCultures.Items[selectedIndex];
			listBoxSelectedCultures.Items.RemoveAt(selectedIndex);
			listBoxSelectedCultures.Items.Insert(selectedIndex + 1, item);
			listBoxSelectedCultures.SelectedItem = item;
			UpdateCultureString();
		}

		/// <summary>
		/// Joins the selected names in list order with commas and no spaces, e.g. de-DE then fr-FR
		/// gives "de-DE,fr-FR"; an empty list gives an empty string.
		/// </summary>
		private void UpdateCultureString() {
			string newCultures = string.Empty;
			foreach (CultureItem cultureItem in listBoxSelectedCultures.Items) {
				if (newCultures != string.Empty)
					newCultures += ",";
				newCultures += cultureItem.CultureInfo.Name;
			}
			this.textBoxCultures.Text = newCultures;
		}

		private void UpdateSelectedCultures(string cultures) {
			// Drops empty entries left by doubled or trailing commas, and rebuilds the selected
			// list from scratch.
			string[] cultureArray = cultures.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			this.listBoxSelectedCultures.Items.Clear();
			foreach (string cultureString in cultureArray) {
				try {
					// A name that GetCultureInfo rejects throws and is skipped by the empty catch,
					// so it never reaches the list or the rewritten text.
					CultureInfo cultureInfo = CultureInfo.GetCultureInfo(cultureString);
					CultureItem cultureItem = new CultureItem(cultureInfo);
					this.listBoxSelectedCultures.Items.Add(cultureItem);
					for (int index = 0; index < this.listBoxAvailableCultures.Items.Count; index++) {
						if (this.listBoxAvailableCultures.Items[index].ToString() == cultureItem.ToString()) {
							// Compares display strings. The index-- makes the loop re-examine the
							// slot that the next item shifts into after RemoveAt.
							this.listBoxAvailableCultures.Items.RemoveAt(index--);
						}
					}
				} catch {
				}
			}
			UpdateCultureString();
		}

		private void listBoxAvailableCultures_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e) {
			// Double-click reuses the add handler, which ignores its arguments, so it moves the
			// currently selected available cultures.
			buttonAddCulture_Click(null, null);
		}

		private void buttonOK_Click(object sender, System.EventArgs e) {
			// The button's DialogResult.OK closes the dialog after this handler stores the text.
			this.culturesString = this.textBoxCultures.Text;
		}

		public string GetCulturesDisplayString(string culturesString, bool substituted) {
			// Splits on commas, drops empty entries, trims each remaining name and joins the names
			// with plain commas.
			string[] cultureStrings = culturesString.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			string displayString = string.Empty;
			foreach (string cultureString in cultureStrings) {
				string displayCulture = cultureString.Trim();
				if (displayString != string.Empty)
					displayString += ",";
				displayString += displayCulture;
			}

			return displayString;
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CultureListDialog));
			this.buttonAddCulture = new System.Windows.Forms.Button();
			this.buttonRemoveCulture = new System.Windows.Forms.Button();
			this.listBoxAvailableCultures = new System.Windows.Forms.ListBox();
			this.listBoxSelectedCultures = new System.Windows.Forms.ListBox();
			this.labelSelectedCultures = new System.Windows.Forms.Label();
			this.labelAvailable = new System.Windows.Forms.Label();
			this.buttonUp = new System.Windows.Forms.Button();
			this.buttonDown = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.textBoxCultures = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// buttonAddCulture
			// 
			resources.ApplyResources(this.buttonAddCulture, "buttonAddCulture");
			this.buttonAddCulture.Name = "buttonAddCulture";
			this.buttonAddCulture.UseVisualStyleBackColor = true;
			this.buttonAddCulture.Click += new System.EventHandler(this.buttonAddCulture_Click);
			// 
			// buttonRemoveCulture
			// 
			resources.ApplyResources(this.buttonRemoveCulture, "buttonRemoveCulture");
			this.buttonRemoveCulture.Name = "buttonRemoveCulture";
			this.buttonRemoveCulture.UseVisualStyleBackColor = true;
			this.buttonRemoveCulture.Click += new System.EventHandler(this.buttonRemoveCulture_Click);
			// 
			// listBoxAvailableCultures
			// 
			resources.ApplyResources(this.listBoxAvailableCultures, "listBoxAvailableCultures");
			this.listBoxAvailableCultures.FormattingEnabled = true;
			this.listBoxAvailableCultures.Name = "listBoxAvailableCultures";
			this.listBoxAvailableCultures.Sorted = true;
			this.listBoxAvailableCultures.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listBoxAvailableCultures_MouseDoubleClick);
			// 
			// listBoxSelectedCultures
			// 
			resources.ApplyResources(this.listBoxSelectedCultures, "listBoxSelectedCultures");
			this.listBoxSelectedCultures.FormattingEnabled = true;
			this.listBoxSelectedCultures.Name = "listBoxSelectedCultures";
			// 
			// labelSelectedCultures
			// 
			resources.ApplyResources(this.labelSelectedCultures, "labelSelectedCultures");
			this.labelSelectedCultures.Name = "labelSelectedCultures";
			// 
			// labelAvailable
			// 
			resources.ApplyResources(this.labelAvailable, "labelAvailable");
			this.labelAvailable.Name = "labelAvailable";
			// 
			// buttonUp
			// 
			resources.ApplyResources(this.buttonUp, "buttonUp");
			this.buttonUp.Name = "buttonUp";
			this.buttonUp.UseVisualStyleBackColor = true;
			this.buttonUp.Click += new System.EventHandler(this.buttonUp_Click);
			// 
			// buttonDown
			// 
			resources.ApplyResources(this.buttonDown, "buttonDown");
			this.buttonDown.Name = "buttonDown";
			this.buttonDown.UseVisualStyleBackColor = true;
			this.buttonDown.Click += new System.EventHandler(this.buttonDown_Click);
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// textBoxCultures
			// 
			resources.ApplyResources(this.textBoxCultures, "textBoxCultures");
			this.textBoxCultures.Name = "textBoxCultures";
			// 
			// CultureListDialog
			// 
			this.AcceptButton = this.buttonOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.textBoxCultures);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonDown);
			this.Controls.Add(this.buttonUp);
			this.Controls.Add(this.listBoxAvailableCultures);
			this.Controls.Add(this.labelAvailable);
			this.Controls.Add(this.labelSelectedCultures);
			this.Controls.Add(this.listBoxSelectedCultures);
			this.Controls.Add(this.buttonRemoveCulture);
			this.Controls.Add(this.buttonAddCulture);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Name = "CultureListDialog";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
