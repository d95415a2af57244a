/*
 * Signals that a save is wanted, and lets a handler report success through OK.
 */
using AlraVia.Cafe;
using AlraVia.Cafe.Config;
using AlraVia.Cafe.Controllers;
using AlraVia.Cafe.Exceptions;
using AlraVia.Cafe.Model;

namespace AlraVia.Cafe.Events {
	public class SaveRequestedEvent : AbstractAppEvent {
		/// <summary>
		/// Starts false, so the result reads as not OK unless some handler sets it.
		/// </summary>
		private bool ok = false;

		public SaveRequestedEvent(object sender) : base(sender) {}
		public bool OK { get { return ok; } set { ok = value; } }
	}
}
