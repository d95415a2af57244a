/*
 * Controller that is the root of the model tree: it passes null as the model item to the base
 * constructor and then uses the model itself as its model item, and it reports its children as
 * static.
 */
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Util;
using AlraVia.Cafe.Events;
using AlraVia.Cafe.Views;
using System.Windows.Forms;

namespace AlraVia.Cafe.Controllers {
	/// <summary>
	/// Summary description for TreeController.
	/// </summary>
	public class TreeController : AbstractController {

		#region constructor
		public TreeController( IModel model, AppState appState, AlraVia.Cafe.Config.ControllerDescriptor descriptor, IController parent )
            : base( model, null, appState, descriptor, parent )
		{
            // Assigned after the base constructor has run with a null item, so from here on the
            // model itself is this controller's item.
            this.modelItem = model;
		}
		#endregion constructor



		#region cache
		public override ControllerChildrenType ChildrenType
		{
		    // Always reports Static.
		    get { return ControllerChildrenType.Static; }
		}

		#endregion cache

    }
}
