/*
 * Asks for a view to be shown or hidden. It carries the controller, the view, the view's
 * descriptor and a ShowHideMode, all fixed at construction and read-only afterwards.
 */
using AlraVia.Cafe;
using AlraVia.Cafe.Controllers;
using AlraVia.Cafe.Config;
using AlraVia.Cafe.Exceptions;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Views;

namespace AlraVia.Cafe.Events {
	public class ShowHideEvent : AbstractAppEvent {
		private IController controller;
		private IView view;
		private ViewDescriptor viewDescriptor;
		private ShowHideMode showHideMode;

		public ShowHideEvent(
			object sender,
			IController controller,
			IView view,
			ViewDescriptor viewDescriptor,
			ShowHideMode showHideMode)
			: base(sender) {
			this.controller = controller;
			this.view = view;
			this.viewDescriptor = viewDescriptor;
			this.showHideMode = showHideMode;
		}

		public IController Controller { get { return controller; } }
		public IView View { get { return view; } }
		public ViewDescriptor ViewDescriptor { get { return viewDescriptor; } }
		public ShowHideMode ShowHideMode { get { return showHideMode; } }
	}
}
