/*
 * Windows Forms control that edits a LocateRegexAction's Pattern and Replace through two text
 * boxes, copying the text into the bound object on each edit, on leaving a box, and on each
 * Settings read.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace DrabeTix.Rules.DataTypeLocator.Design {
	public partial class LocateRegexActionDesigner : UserControl {

		public LocateRegexActionDesigner() {
			InitializeComponent();
		}

		public LocateRegexActionDesigner(LocateRegexAction action) : this() {
			Settings = action;
		}

		[Browsable(false)]
		[ReadOnly(true)]
		public LocateRegexAction Settings {
			get {
				settings.Pattern = textBoxPattern.Text;
				settings.Replace = textBoxReplace.Text;
				return settings;
			}
			set {
				// Assigned first, because setting Text can raise TextChanged, which writes into
				// settings.
				settings = value;
				textBoxPattern.Text = settings.Pattern;
				textBoxReplace.Text = settings.Replace;
			}
		}

		private void textBoxPattern_TextChanged(object sender, EventArgs e) {
			settings.Pattern = textBoxPattern.Text;
		}

		private void textBoxReplace_TextChanged(object sender, EventArgs e) {
			settings.Replace = textBoxReplace.Text;
		}
	}
}
