/*
 * Describes a selection in an area of the given type. Each selected controller is kept as a
 * ControllerPath, and the identifier of its model item is recorded when it has one.
 * SelectEventData groups the area type and two flags, both defaulting to true. SelectOpenEvent
 * reuses this state and only adds a trace warning when more than one item is given.
 */
using System.Collections;
using System.Collections.Specialized;

using AlraVia.Cafe;
using AlraVia.Cafe.Config;
using AlraVia.Cafe.Controllers;
using AlraVia.Cafe.Events;

namespace AlraVia.Cafe.Events {
	public class SelectEventData {
		public AreaType SelectedAreaType;
		public bool AddNavigationHistory = true;
		public bool UpdateAreas = true;
	}

	public class SelectEvent : AbstractAppEvent {
		protected AreaType selectedAreaType;
		/// <summary>
		/// Holds ControllerPath objects rather than controllers; SelectedItems resolves them back
		/// into controllers on each read.
		/// </summary>
		protected ArrayList selectedItems;
		protected StringCollection selectedIdentifiers;
		private bool addNavigationHistory;
		private bool updateAreas;
		private SelectEventMode mode;

		/// <summary>
		/// A null item gives empty lists. A controller without a model item still adds a path but
		/// no identifier.
		/// </summary>
		public SelectEvent(object sender, SelectEventData selectEventData, IController selectedItem) : base(null) {
			selectedAreaType = selectEventData.SelectedAreaType;

			selectedItems = new ArrayList();
			selectedIdentifiers = new StringCollection();
			if (selectedItem != null) {
				selectedItems.Add(new ControllerPath(selectedItem));
				if (selectedItem.ModelItem != null) {
					selectedIdentifiers.Add(selectedItem.ModelItem.Identifier);
				}
			}

			addNavigationHistory = selectEventData.AddNavigationHistory;
			updateAreas = selectEventData.UpdateAreas;
		}

		/// <summary>
		/// Paths and identifiers can differ in count. For example, three controllers where one has
		/// no model item give three paths but only two identifiers.
		/// </summary>
		public SelectEvent(object sender, SelectEventData selectEventData, ControllerCollection selectedItems) : base(null) {
			this.selectedAreaType = selectEventData.SelectedAreaType;

			this.selectedItems = new ArrayList();
			this.selectedIdentifiers = new StringCollection();
			foreach (IController controller in selectedItems) {
				this.selectedItems.Add(new ControllerPath(controller));
				if (controller.ModelItem != null) {
					selectedIdentifiers.Add(controller.ModelItem.Identifier);
				}
			}

			this.addNavigationHistory = selectEventData.AddNavigationHistory;
			this.updateAreas = selectEventData.UpdateAreas;
		}

		public AreaType SelectedAreaType {
			get { return selectedAreaType; }
			set { selectedAreaType = value; }
		}

		/// <summary>
		/// Builds a new collection on every call, and skips any path whose Controller is now null.
		/// Adding to the returned collection therefore does not change the event.
		/// </summary>
		public ControllerCollection SelectedItems {
			get {
				ControllerCollection res = new ControllerCollection();
				foreach (ControllerPath p in selectedItems) {
					IController c = p.Controller;
					if (c != null) {
						res.Add(c);
					}
				}
				return res;
			}
		}

		/// <summary>
		/// Returns the stored collection itself, so changes made by a caller are visible to later
		/// readers.
		/// </summary>
		public StringCollection SelectedIdentifiers {
			get { return selectedIdentifiers; }
		}

		public SelectEventMode Mode {
			get { return mode; }
			set { mode = value; }
		}

		public bool AddNavigationHistory {
			get { return addNavigationHistory; }
		}

		public bool UpdateAreas {
			get { return updateAreas; }
		}
	}

	public class SelectOpenEvent : SelectEvent {
		public SelectOpenEvent(object sender, SelectEventData selectEventData, IController selectedItem) : base(sender, selectEventData, selectedItem) {
		}

		public SelectOpenEvent(object sender, SelectEventData selectEventData, ControllerCollection selectedItems) : base(sender, selectEventData, selectedItems) {
			// More than one item only writes a trace line; every item is still kept.
			if (selectedItems.Count > 1) {
				System.Diagnostics.Trace.WriteLine("Multiple selection is not supported by 'SelectOpenEvent'.");
			}
		}
	}
}
