namespace AlraVia.Cafe.Controllers
{
	using AlraVia.Cafe.Actions;
	using AlraVia.Cafe.Config;
	using AlraVia.Cafe.Events;
	using AlraVia.Cafe.Model;
	using AlraVia.Cafe.Views;

	public class ListController : AbstractController
	{
		public ListController(IModel model, AppState appState, ControllerDescriptor descriptor, IController parent)
			: base(model, null, appState, descriptor, parent)
		{
		}

		/// <summary>
		/// Static children keeps arbitrary child controllers out of this list, which has no UI for
		/// them.
		/// </summary>
		public override ControllerChildrenType ChildrenType
		{
			get
			{
				// We don't have any UI to show arbitrary children of this controller, so make
				// sure that any new new children created of diferent type
				return ControllerChildrenType.Static;
			}
		}
	}
}
