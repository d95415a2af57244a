/*
 * Windows Forms control that edits a ReplaceStringAction's SearchFor and ReplaceWith strings
 * through two text boxes, copying the text into the bound object on each edit and again on each
 * Settings read.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace DrabeTix.Rules.DataTypeLocator.Design {
	public partial class ReplaceStringActionDesigner : UserControl {

		public ReplaceStringActionDesigner() {
			InitializeComponent();
		}

		public ReplaceStringActionDesigner(ReplaceStringAction action) : this() {
			Settings = action;
		}

		[Browsable(false)]
		[ReadOnly(true)]
		public ReplaceStringAction Settings {
			get {
				settings.SearchFor = textBoxSearchFor.Text;
				settings.ReplaceWith = textBoxReplaceWith.Text;
				return settings;
			}
			set {
				// Assigned first, because setting Text can raise TextChanged, whose handlers write
				// into settings.
				settings = value;
				textBoxSearchFor.Text = settings.SearchFor;
				textBoxReplaceWith.Text = settings.ReplaceWith;
			}
		}

		private void textBoxSearchFor_TextChanged(object sender, EventArgs e) {
			settings.SearchFor = textBoxSearchFor.Text;
		}

		private void textBoxReplaceWith_TextChanged(object sender, EventArgs e) {
			settings.ReplaceWith = textBoxReplaceWith.Text;
		}
	}
}
