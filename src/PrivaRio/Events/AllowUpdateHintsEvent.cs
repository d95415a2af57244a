namespace AlraVia.Cafe.Events
{
	/// <summary>
	/// Switches the update hints of executed commands off (while a composite command runs its
	/// parts) and on again.
	/// </summary>
	public class AllowUpdateHintsEvent : AbstractAppEvent
	{
		private bool allowUpdates;

		public AllowUpdateHintsEvent(object sender, bool allowUpdates) : base(sender)
		{
			this.allowUpdates = allowUpdates;
		}

		public bool AllowUpdates { get { return allowUpdates; } }
	}
}
