/*
 * Windows Forms control with no editable fields that only holds a ReplaceToUpperAction, storing
 * the object passed to its constructor or Settings and returning it unchanged.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace DrabeTix.Rules.DataTypeLocator.Design {
	public partial class ReplaceToUpperActionDesigner : UserControl {

		public ReplaceToUpperActionDesigner() {
			InitializeComponent();
		}

		public ReplaceToUpperActionDesigner(ReplaceToUpperAction action) : this() {
			Settings = action;
		}

		[Browsable(false)]
		[ReadOnly(true)]
		public ReplaceToUpperAction Settings {
			get {
				return settings;
			}
			set {
				settings = value;
			}
		}

	}
}
