/*
 * Windows Forms control that binds one check box to a LocatePhraseAction's LocateWordsOnly flag;
 * the handler writes each change straight into the bound object, so Settings returns it as is.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace DrabeTix.Rules.DataTypeLocator.Design {
	public partial class LocatePhraseActionDesigner : UserControl {

		public LocatePhraseActionDesigner() {
			InitializeComponent();
		}

		public LocatePhraseActionDesigner(LocatePhraseAction action) : this() {
			Settings = action;
		}

		[Browsable(false)]
		[ReadOnly(true)]
		public LocatePhraseAction Settings {
			get {
				return settings;
			}
			set {
				settings = value;
				checkBoxLocateWords.Checked = settings.LocateWordsOnly;
			}
		}

		private void checkBoxLocateWords_CheckedChanged(object sender, EventArgs e) {
			settings.LocateWordsOnly = checkBoxLocateWords.Checked;
		}
	}
}
