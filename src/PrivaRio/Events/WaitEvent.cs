/*
 * Carries a WaitEventType, plus a flag for disabling the main form.
 */
using System;

using AlraVia.Cafe;
using AlraVia.Cafe.Events;
using AlraVia.Cafe.Exceptions;

namespace AlraVia.Cafe.Events {
	public class WaitEvent : AbstractAppEvent {
		private WaitEventType type;
		/// <summary>
		/// False unless the three-argument constructor sets it.
		/// </summary>
		private bool disableMainForm;

		public WaitEvent(object sender, WaitEventType type) : base(sender) {
			this.type = type;
		}

		public WaitEvent(object sender, WaitEventType type, bool disableMainForm) : base(sender) {
			this.type = type;
			this.disableMainForm = disableMainForm;
		}

		public WaitEventType Type { get { return type; } }
		public bool DisableMainForm { get { return disableMainForm; } }
	}
}
