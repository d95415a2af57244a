using System.Windows.Forms;
using System.ComponentModel;

namespace DrabeTix.Rules.DataTypeLocator.Design {
	/// <summary>
	/// Provides a USC to configure a action that uses a <see cref="PredefinedNormSequence"/> instance.
	/// </summary>
	public partial class PredefinedNormSequenceDesigner : UserControl {

		public PredefinedNormSequenceDesigner() {
			InitializeComponent();
		}

		public PredefinedNormSequenceDesigner(PredefinedNormSequence action) : this() {
			Settings = action;
		}

		[Browsable(false)]
		[ReadOnly(true)]
		public PredefinedNormSequence Settings {
			get {
				return settings;
			}
			// Only shows Description in the label and writes nothing back; value must not be null.
			set {
				settings = value;
				label.Text = settings.Description;
			}
		}
	}
}
