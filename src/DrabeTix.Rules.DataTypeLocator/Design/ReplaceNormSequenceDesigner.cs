using System.Windows.Forms;
using System.ComponentModel;

namespace DrabeTix.Rules.DataTypeLocator.Design {
	/// <summary>
	/// Provides a USC to configure a action that uses a <see cref="ReplaceNormSequence"/> instance.
	/// </summary>
	public partial class ReplaceNormSequenceDesigner : UserControl {

		public ReplaceNormSequenceDesigner() {
			InitializeComponent();
		}

		public ReplaceNormSequenceDesigner(ReplaceNormSequence action) : this() {
			Settings = action;
		}

		/// <summary>
		/// No control edits this sequence; the getter returns exactly the object last assigned.
		/// </summary>
		[Browsable(false)]
		[ReadOnly(true)]
		public ReplaceNormSequence Settings {
			get {
				return settings;
			}
			set {
				settings = value;
			}
		}

	}
}
