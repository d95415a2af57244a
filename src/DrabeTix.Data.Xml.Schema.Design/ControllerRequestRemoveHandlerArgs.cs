/*
 * Event data for a request to remove elements. It names the controller and the affected element
 * paths, and gives handlers collections to fill with warning and denial messages.
 */
using System.Collections.Specialized;

namespace DrabeTix.Data.Xml.Schema.Design {
	public class ControllerRequestRemoveHandlerArgs : ControllerEventArgs {

		#region Implementation

		private string[] elementPaths;
		/// <summary>
		/// Both collections start empty rather than null, so handlers can append directly; the
		/// setters let a handler replace them.
		/// </summary>
		private StringCollection warnMessages = new StringCollection();
		private StringCollection denyMessages = new StringCollection();

		#endregion

		#region Constructor

		public ControllerRequestRemoveHandlerArgs(IController controller, string[] elementPaths) : base (controller) {
			this.elementPaths = elementPaths;
		}

		#endregion

		#region Properties

		public string[] ElementPaths {
			get {
				return elementPaths;
			}
		}

		public StringCollection WarnMessages {
			get {
				return warnMessages;
			}
			set {
				warnMessages = value;
			}
		}

		public StringCollection DenyMessages {
			get {
				return denyMessages;
			}
			set {
				denyMessages = value;
			}
		}

		#endregion
	}
}
