/*
 * Event data naming the controller an event concerns; the change, rename and remove-request
 * argument types derive from it.
 */
using System;

namespace DrabeTix.Data.Xml.Schema.Design {

	public class ControllerEventArgs : EventArgs {

		#region Implemantation

		private IController controller;

		#endregion

		#region Constructor

		public ControllerEventArgs(IController controller) {
			this.controller = controller;
		}

		#endregion

		#region Properties
		public IController Controller {
			get {
				return controller;
			}
		}
		#endregion
	}

}
