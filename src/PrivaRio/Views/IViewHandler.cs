/*
 * Attaches view containers to area types, passes application events on together with their
 * controller, applies view and model changes, and lists the views of an area.
 */
using AlraVia.Cafe.Events;
using AlraVia.Cafe.Config;
using AlraVia.Cafe.Controllers;
using System.Collections;


namespace AlraVia.Cafe.Views
{
	public interface IViewHandler
	{
		string					ApplicationName { get;}
		void					ProcessAppEvent(IAppEvent appEvent, IController controller);
		void					Attach(IViewContainer viewContainer, AreaType areaType);
		bool					ApplyViewChanges();
		void					ApplyModelChanges();
		IEnumerable				Views(AreaType areaType);
	}
}
