/*
 * Controller for a single model item being edited, built on the parent controller's model and
 * application state. ModelItemWorkingCopy returns the item itself, so edits act directly on it.
 */
using System.Windows.Forms;

using AlraVia.Cafe;
using AlraVia.Cafe.Config;
using AlraVia.Cafe.Controllers;
using AlraVia.Cafe.Events;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Views;

namespace AlraVia.Cafe.Forms {
	public class EditContextController : AbstractController {
		/// <summary>
		/// Stays null until a ViewResult is assigned.
		/// </summary>
		private ViewResult viewResult = null;

		public EditContextController(
					IController parentController,
					IModelItem modelItem,
					AppState appState)
					:
					base(parentController.Model, modelItem, appState, null, null) {
			Parent = parentController;
			// Turned off for this controller so that its modified-state changes are not
			// propagated.
			propagateSetModifiedState = false;
		}

		#region public members
		public override IModelItem ModelItemWorkingCopy {
			get { return ModelItem; }
		}

		public ViewResult ViewResult {
			get { return viewResult; }
			set { viewResult = value; }
		}
		#endregion
	}
}
