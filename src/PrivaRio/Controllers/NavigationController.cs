/*
 * A tool-area controller owns the navigation view's descriptor and a main-menu action that shows
 * or hides it. The constructor builds the descriptor and adds that action unless a
 * CafeMainController parent has hasNavigationArea set to false. It hooks view insertion so each
 * NavigationAreaView added later shares that descriptor. GetActions adds the stored action to the
 * base actions only when a static main menu is requested.
 */
namespace AlraVia.Cafe.Controllers
{
	using System.Reflection;
	using AlraVia.Cafe.Actions;
	using AlraVia.Cafe.Config;
	using AlraVia.Cafe.Events;
	using AlraVia.Cafe.Model;
	using AlraVia.Cafe.Views;

	public class NavigationController : AbstractController
	{
		/// <summary>
		/// Contains the single show/hide action, or nothing when the navigation area is disabled.
		/// </summary>
		protected ActionCollection actions;
		private ViewDescriptor viewDescriptor;

		public NavigationController(IModel model, AppState appState, ControllerDescriptor descriptor, IController parent)
			: base(model, null, appState, descriptor, parent)
		{
			this.actions = new ActionCollection();

			viewDescriptor = new ViewDescriptor(
				"AlraVia.Cafe.Views.NavigationAreaView",
				Assembly.GetExecutingAssembly().ToString(), 
				IXCafe.GetString("NavigationAreaView.DisplayName"),
				AreaType.Tool);

			// True unless the parent is a CafeMainController whose settings disable the area; a
			// null parent keeps the default.
			bool hasNavigationArea = true;

			if (parent is CafeMainController)
			{
				CafeMainController cafeMainController = parent as CafeMainController;
				hasNavigationArea = cafeMainController.MainControllerSettings.hasNavigationArea;
			}

			if (hasNavigationArea)
			{
				ViewShowHideAction action = new ViewShowHideAction(this, viewDescriptor);
				action.SubMenuMergeOrder = ActionMergeOrder.Pos50;
				this.actions.Add(action);
			}

			// Views inserted later get the descriptor built above; views of other types are
			// ignored by the handler.
			this.Views.Inserted += new ViewCollection.InsertHandler(views_ViewInserted);
		}

		private void views_ViewInserted(int index, IView view)
		{
			if (view is NavigationAreaView)
			{
				NavigationAreaView navigationAreaView = view as NavigationAreaView;
				navigationAreaView.Descriptor = this.viewDescriptor;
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
			// The local collection hides the field; this.actions still refers to the controller's
			// own action list.
			ActionCollection actions = base.GetActions(actionType, actionContext, arg);

			// Menus of other types and non-static contexts get only what the base returns.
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
