/*
 * Windows Forms control that binds one check box to a LocateNormSequence's PrepareInput flag,
 * copying the box state back into the bound object on every change and again on each Settings
 * read.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace DrabeTix.Rules.DataTypeLocator.Design {
	public partial class LocateNormSequenceDesigner : UserControl {

		public LocateNormSequenceDesigner() {
			InitializeComponent();
		}

		public LocateNormSequenceDesigner(LocateNormSequence action) : this() {
			Settings = action;
		}

		[Browsable(false)]
		[ReadOnly(true)]
		public LocateNormSequence Settings {
			get {
				settings.PrepareInput = checkBoxPrepareInput.Checked;
				return settings;
			}
			set {
				// Assigned first, because setting Checked can raise CheckedChanged, which writes
				// into settings.
				settings = value;
				checkBoxPrepareInput.Checked = settings.PrepareInput;
			}
		}

		private void checkBoxPrepareInput_CheckedChanged(object sender, EventArgs e) {
			settings.PrepareInput = checkBoxPrepareInput.Checked;
		}
	}
}
