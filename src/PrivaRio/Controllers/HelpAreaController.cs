/*
 * A tool-area controller owns the help view's descriptor and a main-menu action that shows or
 * hides it. The constructor builds the descriptor and adds that action unless a CafeMainController
 * parent's settings turn the assistance area off. It also hooks view insertion so each
 * HelpAreaView added later gets the same descriptor. GetActions appends the stored action only for
 * static main-menu requests.
 */
namespace AlraVia.Cafe.Controllers
{
	using System.Reflection;
	using AlraVia.Cafe.Actions;
	using AlraVia.Cafe.Config;
	using AlraVia.Cafe.Events;
	using AlraVia.Cafe.Model;
	using AlraVia.Cafe.Views;

	public class HelpAreaController : AbstractController
	{
		/// <summary>
		/// Holds one show/hide action, or is left empty when the area is disabled.
		/// </summary>
		protected ActionCollection actions;
		private ViewDescriptor viewDescriptor;

		public HelpAreaController(IModel model, AppState appState, ControllerDescriptor descriptor, IController parent)
			: base(model, null, appState, descriptor, parent)
		{
			this.actions = new ActionCollection();

			viewDescriptor = new ViewDescriptor(
				"AlraVia.Cafe.Views.HelpAreaView",
				Assembly.GetExecutingAssembly().ToString(), 
				IXCafe.GetString("HelpAreaView.DisplayName"),
				AreaType.Tool);

			// Defaults to true, so a parent of any other type, or no parent, still gets the
			// action.
			bool hasHelpArea = true;

			if (parent is CafeMainController)
			{
				CafeMainController cafeMainController = parent as CafeMainController;
				hasHelpArea = cafeMainController.MainControllerSettings.hasAssistanceArea;
			}

			if (hasHelpArea)
			{
				ViewShowHideAction action = new ViewShowHideAction(this, viewDescriptor);
				action.SubMenuMergeOrder = ActionMergeOrder.Pos50;
				this.actions.Add(action);
			}

			// Subscribed after viewDescriptor is set, so the handler always has a descriptor to
			// assign.
			this.Views.Inserted += new ViewCollection.InsertHandler(views_ViewInserted);
		}

		private void views_ViewInserted(int index, IView view)
		{
			if (view is HelpAreaView)
			{
				HelpAreaView helpAreaView = view as HelpAreaView;
				helpAreaView.Descriptor = this.viewDescriptor;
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
			// The base result is extended in place; the local name hides the field, so
			// this.actions is the field.
			ActionCollection actions = base.GetActions(actionType, actionContext, arg);

			// Any other context or action type returns the base result unchanged.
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
