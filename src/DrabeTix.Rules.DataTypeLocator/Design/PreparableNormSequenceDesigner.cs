/*
 * Binds one check box to a PreparableNormSequence's PrepareInput flag: the handler copies each
 * change into the bound object, and reading Settings copies the box state again before returning
 * it.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace DrabeTix.Rules.DataTypeLocator.Design {

	/// <summary>
	/// Provides a USC to configure a action that uses a <see cref="PreparableNormSequence"/> instance.
	/// </summary>
	public partial class PreparableNormSequenceDesigner : UserControl {

		public PreparableNormSequenceDesigner() {
			InitializeComponent();
		}

		public PreparableNormSequenceDesigner(PreparableNormSequence action) : this() {
			Settings = action;
		}

		[Browsable(false)]
		[ReadOnly(true)]
		public PreparableNormSequence Settings {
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
