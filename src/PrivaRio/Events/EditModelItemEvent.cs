/*
 * Describes a request to edit one or more model items through a set of views. It carries the
 * requesting controller, the controllers whose items are edited, the view descriptors to show, a
 * working-copy flag and a title. Every constructor normalises its arguments into collections and
 * hands them to Init. Constructors that take model items wrap each item in a new
 * EditContextController with the working-copy flag off. Whoever handles the event reports back
 * through DialogResult and ViewResult, and the finalizer calls CleanUp on every
 * EditContextController it still holds.
 */
using System.Windows.Forms;

using AlraVia.Cafe;
using AlraVia.Cafe.Controllers;
using AlraVia.Cafe.Events;
using AlraVia.Cafe.Config;
using AlraVia.Cafe.Exceptions;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Views;
using AlraVia.Cafe.Forms;

namespace AlraVia.Cafe.Events {
	public class EditModelItemEvent : AbstractAppEvent {
		/// <summary>
		/// Starts at Cancel, so an event whose DialogResult is never assigned reads as cancelled.
		/// </summary>
		private DialogResult dialogResult = DialogResult.Cancel;
		private IController controller;
		private ControllerCollection controllerCollection;
		private bool useWorkingCopy;
		private ViewDescriptorCollection viewDescriptors;
		/// <summary>
		/// Created up front so the DialogResult setter always has an object to write into. If the
		/// ViewResult setter replaces it, later DialogResult assignments go to the new object, and
		/// the earlier value is not copied across.
		/// </summary>
		private ViewResult viewResult = new ViewResult();
		/// <summary>
		/// Stays empty unless a constructor that takes a title, or the Title setter, changes it.
		/// </summary>
		private string title = "";
		private DialogButtonMode dialogButtonMode;

		public EditModelItemEvent(
				object sender,
				IController controller,
				ControllerCollection controllersToEdit,
				ViewDescriptorCollection viewDescriptors,
				bool useWorkingCopy)
				:
				base(sender) {
			Init(controller, controllersToEdit, viewDescriptors, useWorkingCopy);
		}

		public EditModelItemEvent(
			object sender,
			IController controller,
			ControllerCollection controllersToEdit,
			ViewDescriptorCollection viewDescriptors,
			string title,
			bool useWorkingCopy)
			:
			base(sender) {
			Title = title;
			Init(controller, controllersToEdit, viewDescriptors, useWorkingCopy);
		}

		/// <summary>
		/// Wraps the single controller in a one-element collection, so Init and every consumer only
		/// ever deal with collections.
		/// </summary>
		public EditModelItemEvent(
				object sender,
				IController controller,
				IController controllerToEdit,
				ViewDescriptorCollection viewDescriptors,
				bool useWorkingCopy)
				:
				base(sender) {
			ControllerCollection controllerCollection = new ControllerCollection();
			controllerCollection.Add(controllerToEdit);
			Init(controller, controllerCollection, viewDescriptors, useWorkingCopy);
		}

		/// <summary>
		/// Wraps both the single controller and the single view descriptor in one-element
		/// collections before calling Init.
		/// </summary>
		public EditModelItemEvent(
				object sender,
				IController controller,
				IController controllerToEdit,
				ViewDescriptor viewDescriptor,
				bool useWorkingCopy)
				:
				base(sender) {
			ControllerCollection controllerCollection = new ControllerCollection();
			controllerCollection.Add(controllerToEdit);
			ViewDescriptorCollection viewDescriptors = new ViewDescriptorCollection();
			viewDescriptors.Add(viewDescriptor);
			Init(controller, controllerCollection, viewDescriptors, useWorkingCopy);
		}

		public EditModelItemEvent(
				object sender,
				IController controller,
				IController controllerToEdit,
				ViewDescriptor viewDescriptor,
				string title,
				bool useWorkingCopy)
				:
				base(sender) {
			ControllerCollection controllerCollection = new ControllerCollection();
			controllerCollection.Add(controllerToEdit);
			ViewDescriptorCollection viewDescriptors = new ViewDescriptorCollection();
			viewDescriptors.Add(viewDescriptor);
			this.title = title;
			Init(controller, controllerCollection, viewDescriptors, useWorkingCopy);
		}

		/// <summary>
		/// Wraps the model item in a new EditContextController whose parent is controller. The
		/// views come from the controller's descriptor for the given area type, and the working
		/// copy is always off.
		/// </summary>
		public EditModelItemEvent(
				AreaType areaType,
				IController controller,
				IModelItem modelItem)
				:
				base(controller) {
			ControllerCollection controllerCollection = new ControllerCollection();
			IController editController = new EditContextController(controller, modelItem, controller.AppState);
			controllerCollection.Add(editController);
			ViewDescriptorCollection viewDescriptors = controller.Descriptor.GetViewDescriptors(areaType);
			Init(controller, controllerCollection, viewDescriptors, false);
		}

		public EditModelItemEvent(
				AreaType areaType,
				IController controller,
				IModelItem modelItem,
				string title)
				:
				base(controller) {
			ControllerCollection controllerCollection = new ControllerCollection();
			IController editController = new EditContextController(controller, modelItem, controller.AppState);
			controllerCollection.Add(editController);
			ViewDescriptorCollection viewDescriptors = controller.Descriptor.GetViewDescriptors(areaType);
			this.Title = title;
			Init(controller, controllerCollection, viewDescriptors, false);
		}

		public EditModelItemEvent(
				IController controller,
				IModelItem modelItem,
				ViewDescriptorCollection viewDescriptors,
				string title)
				:
				base(controller) {
			ControllerCollection controllerCollection = new ControllerCollection();
			IController editController = new EditContextController(controller, modelItem, controller.AppState);
			controllerCollection.Add(editController);

			this.Title = title;
			Init(controller, controllerCollection, viewDescriptors, false);
		}

		/// <summary>
		/// Creates one EditContextController per item, all sharing the same parent and its
		/// AppState. An empty item collection yields an empty controller collection, and the single
		/// descriptor becomes a one-element collection.
		/// </summary>
		public EditModelItemEvent(
			IController controller,
			IModelItemCollection modelItems,
			ViewDescriptor viewDescriptor,
			string title) 
			:
			base(controller) {
			ControllerCollection controllerCollection = new ControllerCollection();
			IController editController = null;

			foreach (IModelItem modelItem in modelItems) {
				editController = new EditContextController(controller, modelItem, controller.AppState);
				controllerCollection.Add(editController);
			}
			this.Title = title;
			ViewDescriptorCollection viewDescriptors = new ViewDescriptorCollection();
			viewDescriptors.Add(viewDescriptor);
			Init(controller, controllerCollection, viewDescriptors, false);
		}

		public EditModelItemEvent(
				object sender,
				IController controller,
				IModelItem modelItem,
				ViewDescriptor viewDescriptor,
				string title)
				:
				base(controller) {
			ControllerCollection controllerCollection = new ControllerCollection();
			IController editController = new EditContextController(controller, modelItem, controller.AppState);
			controllerCollection.Add(editController);
			ViewDescriptorCollection viewDescriptors = new ViewDescriptorCollection();
			viewDescriptors.Add(viewDescriptor);
			this.Title = title;
			Init(controller, controllerCollection, viewDescriptors, false);
		}
		/// <summary>
		/// Only controllers of type EditContextController get CleanUp; any other controllers in the
		/// collection are not touched.
		/// </summary>
		~EditModelItemEvent() {
			// A constructor that threw before Init leaves this null, so there is nothing to clean up.
			if (controllerCollection == null) {
				return;
			}
			foreach (IController controller in controllerCollection) {
				if (controller is EditContextController) {
					controller.CleanUp();
				}
			}
		}
		#region Generic
		/// <summary>
		/// Every constructor stores its state here. Init does no null checks and makes no copies,
		/// so the collections passed in are kept by reference.
		/// </summary>
		private void Init(
				IController controller,
				ControllerCollection controllerCollection,
				ViewDescriptorCollection viewDescriptors,
				bool useWorkingCopy) {
			this.controller = controller;
			this.controllerCollection = controllerCollection;
			this.viewDescriptors = viewDescriptors;
			this.useWorkingCopy = useWorkingCopy;
		}
		#endregion
		#region public

		public IController Controller {
			get { return controller; }
		}

		public ControllerCollection ControllerCollection {
			get { return controllerCollection; }
		}

		public bool UseWorkingCopy {
			get { return useWorkingCopy; }
		}

		public ViewDescriptorCollection ViewDescriptorCollection {
			get { return viewDescriptors; }
		}

		public ViewResult ViewResult {
			get { return viewResult; }
			set { viewResult = value; }
		}

		/// <summary>
		/// The setter writes the value both to this event and to the current ViewResult, so the two
		/// stay in step.
		/// </summary>
		public DialogResult DialogResult {
			get { return dialogResult; }
			set {
				dialogResult = value;
				viewResult.DialogResult = value;
			}
		}

		public DialogButtonMode DialogButtonMode {
			get { return dialogButtonMode; }
			set { dialogButtonMode = value; }
		}

		public string Title {
			get { return title; }
			set { title = value; }
		}
		#endregion
	}
}
