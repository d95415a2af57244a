/*
 * Event data for a change in a controller's children: the base holds the controller, and this type
 * adds the position and the affected child.
 */
using System;

namespace DrabeTix.Data.Xml.Schema.Design {
	
	public class ControllerChangedEventArgs : ControllerEventArgs {
		
		private int index;
		private IController childController;

		public ControllerChangedEventArgs(IController controller, int index, IController childController) : base(controller) {
			this.index = index;
			this.childController = childController;
		}
		
		public int Index {
			get {
				return index;
			}
		}

		public IController ChildController {
			get {
				return childController;
			}
		}
	}
}
