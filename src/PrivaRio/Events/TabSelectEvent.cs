/*
 * Reports that a view inside a view container changed selection, and whether it is now selected.
 * All three values are fixed at construction.
 */
using AlraVia.Cafe;
using AlraVia.Cafe.Controllers;
using AlraVia.Cafe.Exceptions;
using AlraVia.Cafe.Views;

namespace AlraVia.Cafe.Events {
	public class TabSelectEvent : AbstractAppEvent {
		protected IViewContainer area;
		protected IView tab;
		protected bool selected;

		public TabSelectEvent(object sender, IViewContainer area, IView tab, bool selected)
			: base(null) {
			this.area = area;
			this.tab = tab;
			this.selected = selected;
		}

		public IViewContainer Area {
			get { return area; }
		}

		public IView Tab {
			get { return tab; }
		}

		public bool Selected {
			get { return selected; }
		}
	}
}
