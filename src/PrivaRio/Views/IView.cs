using AlraVia.Cafe.Actions;
using AlraVia.Cafe.Options;
using System;
using System.Windows.Forms;

namespace AlraVia.Cafe.Views
{
	/// <summary>
	///	Basic interface to be implemented by a view in order to
	/// be attached to a <see cref="IViewContainer">ViewContainer</see>.
	/// </summary>
	public interface IView 
	{
		/// <summary>
		/// Raised when Displayed changes.
		/// </summary>
		event EventHandler DisplayChanged;
		event	EventHandler TitleChanged;
		string		Title  { get; set;}
		AlraVia.Cafe.Config.ViewDescriptor	Descriptor { get;}

		AlraVia.Cafe.Controllers.IController Controller { get; set;}

		IView ParentView { get; set;}
		bool Displayed { get; set; }
		bool Available { get;}
		bool Active { get; set; }
		bool ReadOnly { get; set; }
		/// <summary>
		/// Tells whether one view instance may serve more than one controller.
		/// </summary>
		bool SupportsMultipleControllers { get;}
		void UpdateView(ViewUpdateMode updateMode);

		bool Valid { get; set; }
		/// <summary>
		/// Returns actions of the given type for the context; arg is passed through.
		/// </summary>
		ActionCollection GetActions(ActionType actionType, ActionContext actionContext, object arg);
		OptionCollection GetOptions();
		/// <summary>
		/// Releases what the view holds before it is dropped.
		/// </summary>
		void CleanUp();
	}
}
