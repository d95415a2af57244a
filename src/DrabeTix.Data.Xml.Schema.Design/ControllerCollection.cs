/*
 * Child list of a controller, restricted to IController values. Each insertion sets the item's
 * Parent to the owning container. After an insert or removal made through List, the change and its
 * index are reported to the item's main controller.
 */
using System;
using System.Collections;

namespace DrabeTix.Data.Xml.Schema.Design {
	
	public class ControllerCollection : CollectionBase {

		#region Implementation
		
		private IController container;

		#endregion

		#region Constructor

		public ControllerCollection(IController container) {
			this.container = container;
		}

		#endregion

		#region Instance methods

		public int Add(IController value) {
			return List.Add(value);
		}

		/// <summary>
		/// Removing an item not in the list does nothing and sends no notification.
		/// </summary>
		public void Remove(IController value) {
			if(Contains(value)) {
				List.Remove(value);
			}
		}

		#endregion

		// Default Items

		#region Properties

		public IController this[int index] {
			get {
				return (IController)InnerList[index];
			}
			// Writes InnerList directly, so validation, parent assignment and notifications are
			// all skipped.
			set {
				InnerList[index] = value;
			}
		}

		/// <summary>
		/// Linear search by Name; with duplicate names the first match wins, and null is returned
		/// when none match.
		/// </summary>
		public IController this[string name] {
			get {
				for(int i = 0; i < Count; i++) {
					if(this[i].Name == name) {
						return this[i];
					}
				}
				// not found
				return null;
			}
			// Replaces the first item with the same name through the integer indexer, which sends
			// no notification. If no name matches, the value is appended with Add, which does
			// notify.
			set {
				for(int i = 0; i < Count; i++) {
					if(this[i].Name == name) {
						this[i] = value;
						return;
					}
				}

				// not found
				// add it now
				Add(value);
			}
		}

		#endregion

		// Calling Methods of the IList

		#region Overriden methods

		public bool Contains(IController value) {
			return InnerList.Contains(value);
		}

		public int IndexOf(IController value) {
			return InnerList.IndexOf(value);
		}

		public void Insert(int index, IController value) {
			List.Insert(index, value);
		}

		#endregion

		// deadling with events

		#region Eventhandling

		protected override void OnInsertComplete(int index, object value) {
			base.OnInsertComplete (index, value);
			IController ctrl = (IController)value;
			// Parent is set before notifying, so the handler sees the new container.
			ctrl.Parent = container;
			ctrl.MainController.OnChildInserted(ctrl.Parent, index, ctrl);
		}

		protected override void OnRemoveComplete(int index, object value) {
			base.OnRemoveComplete (index, value);
			IController ctrl = (IController)value;
			// Parent is not cleared, so it still names the container the item was removed from.
			ctrl.MainController.OnChildRemoved(ctrl.Parent, index, ctrl);
		}

		protected override void OnValidate(object value) {
			base.OnValidate (value);
			// Null is already rejected by CollectionBase. This check also rejects any
			// non-IController value.
			if(!(value is IController)) {
				throw new ArgumentException("Value must be of type IController.");
			}
		}
		#endregion
	}
}
