/*
 * A tool-area controller owns the properties view's descriptor and a main-menu action that shows
 * or hides it, bound to Ctrl+Shift+Q. The constructor adds the action unless a CafeMainController
 * parent turns off hasPropertiesArea. It hooks view insertion so each PropertiesAreaView added
 * later gets the shared descriptor. GetActions contributes the action only for static main-menu
 * requests.
 */
namespace AlraVia.Cafe.Controllers
{
	using System.Reflection;
	using System.Windows.Forms;

	using AlraVia.Cafe.Actions;
	using AlraVia.Cafe.Config;
	using AlraVia.Cafe.Events;
	using AlraVia.Cafe.Model;
	using AlraVia.Cafe.Views;

	public class PropertiesController : AbstractController
	{
		/// <summary>
		/// Empty when the properties area is disabled, so neither the menu entry nor its shortcut
		/// is offered.
		/// </summary>
		protected ActionCollection actions;
		private ViewDescriptor viewDescriptor;

		public PropertiesController(IModel model, AppState appState, ControllerDescriptor descriptor, IController parent)
			: base(model, null, appState, descriptor, parent)
		{
			this.actions = new ActionCollection();

			viewDescriptor = new ViewDescriptor(
				"AlraVia.Cafe.Views.PropertiesAreaView",
				Assembly.GetExecutingAssembly().ToString(), 
				IXCafe.GetString("PropertiesAreaView.DisplayName"),
				AreaType.Tool);

			// Stays true when the parent is not a CafeMainController, including a null parent.
			bool hasPropertiesArea = true;

			if (parent is CafeMainController)
			{
				CafeMainController cafeMainController = parent as CafeMainController;
				hasPropertiesArea = cafeMainController.MainControllerSettings.hasPropertiesArea;
			}

			if (hasPropertiesArea)
			{
				ViewShowHideAction action = new ViewShowHideAction(this, viewDescriptor);
				action.SubMenuMergeOrder = ActionMergeOrder.Pos50;
				// The three key flags are OR-ed into one Keys value that the action uses as its
				// menu shortcut.
				action.MenuShortcut = Keys.Control | Keys.Shift | Keys.Q;
				this.actions.Add(action);
			}

			// Registered last, once viewDescriptor exists, so the handler always has a descriptor
			// to pass on.
			this.Views.Inserted += new ViewCollection.InsertHandler(views_ViewInserted);
		}

		private void views_ViewInserted(int index, IView view)
		{
			if (view is PropertiesAreaView)
			{
				PropertiesAreaView propertiesAreaView = view as PropertiesAreaView;
				propertiesAreaView.Descriptor = this.viewDescriptor;
			}
		}

		public override ControllerChildrenType ChildrenType
		{
			get
			{
				// We don't have any UI to show arbitrary children of this controller, so make
				// sure that any new new children created of diferent type
				return ControllerChildrenType.Static;
			}
		}

		public override ActionCollection GetActions(ActionType actionType, ActionContext actionContext, object arg)
		{
			// The base actions are extended in place and returned; the local name hides the field.
			ActionCollection actions = base.GetActions(actionType, actionContext, arg);

			// For any context other than Static, or any action type other than MainMenu, the base
			// result passes through unchanged.
			if (actionContext == ActionContext.Static)
			{
				switch (actionType)
				{
					case ActionType.MainMenu:
						actions.Add(this.actions);
						break;
					default:
						break;
				}
			}

			return actions;
		}
	}
}
