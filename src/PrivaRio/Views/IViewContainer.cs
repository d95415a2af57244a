/*
 * A view that holds child views: it inserts a view for a controller in a chosen order and removes
 * a controller's view, returning a view in both cases. It also tracks the active view and shows
 * status text with an icon in a numbered panel.
 */
using AlraVia.Cafe.Config;
using AlraVia.Cafe.Controllers;
using System.Windows.Forms;

namespace AlraVia.Cafe.Views
{
	/// <summary>
	/// The basic interface for a view container.
	/// </summary>
	public interface IViewContainer : IView
	{
		ViewCollection	Children { get;}
		IView Insert(IController controller, InsertOrder insertOrder, int index);
		IView Remove(IController controller);
		IView ActiveView { get; set;}
		bool SetStatusInfo(string infoText, int panel, IView view, MessageBoxIcon msgBoxIcon);
	}

	public enum ViewUpdateMode 
	{ 
		Full, 
		ViewContainerRefresh 
	}


}
