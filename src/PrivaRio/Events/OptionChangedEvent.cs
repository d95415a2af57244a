/*
 * Reports that an option changed, carrying the option itself together with the value it had before
 * the change.
 */
using AlraVia.Cafe;
using AlraVia.Cafe.Options;

namespace AlraVia.Cafe.Events {
	public class OptionChangedEvent : AbstractAppEvent {
		private IOption option;
		private object oldValue;

		public OptionChangedEvent(object sender, IOption option, object oldValue) : base(sender) {
			this.option = option;
			this.oldValue = oldValue;
		}

		public IOption Option { get { return option; } }
		public object OldValue { get { return oldValue; } }
	}
}
