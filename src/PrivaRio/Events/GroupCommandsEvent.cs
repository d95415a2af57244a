/*
 * Carries a GroupCommandsMode that is fixed when the event is created and exposed read-only.
 */
using AlraVia.Cafe;
using AlraVia.Cafe.Controllers;
using AlraVia.Cafe.Config;
using AlraVia.Cafe.Exceptions;
using AlraVia.Cafe.Model;
using AlraVia.Cafe.Views;

using AlraVia.Cafe.Events;

namespace AlraVia.Cafe.Events {
	public class GroupCommandsEvent : AbstractAppEvent {
		private GroupCommandsMode mode;
			
		public GroupCommandsEvent(object sender, GroupCommandsMode mode) : base(sender) {
			this.mode = mode;
		}

		public GroupCommandsMode Mode {
			get { return mode; }
		}
	}
}
