/*
 * Event data for a rename, pairing the controller with its old and new names, the same values
 * BaseController's Name setter passes to OnNameChanged.
 */
namespace DrabeTix.Data.Xml.Schema.Design {
	public class ControllerRenameEventArgs : ControllerEventArgs {
		
		private string oldName;
		private string newName;

		public ControllerRenameEventArgs(IController controller, string oldName, string newName) : base(controller) {
			this.oldName = oldName;
			this.newName = newName;
		}
		
		public string OldName {
			get {
				return oldName;
			}
		}

		public string NewName {
			get {
				return newName;
			}
		}
	}
}
