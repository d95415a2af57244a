using System.Windows.Forms;
using System.ComponentModel;

namespace DrabeTix.Rules.DataTypeLocator.Design {
	/// <summary>
	/// Provides a USC to configure a action that uses a <see cref="NormLocateNormSequence"/> instance.
	/// </summary>
	public partial class NormLocateNormSequenceDesigner : UserControl {

		public NormLocateNormSequenceDesigner() {
			InitializeComponent();
		}

		public NormLocateNormSequenceDesigner(NormLocateNormSequence action) : this() {
			Settings = action;
		}

		/// <summary>
		/// No control edits this sequence; the getter returns exactly the object last assigned.
		/// </summary>
		[Browsable(false)]
		[ReadOnly(true)]
		public NormLocateNormSequence Settings {
			get {
				return settings;
			}
			set {
				settings = value;
			}
		}

	}
}
