namespace DrabeTix.Diagnostics.Tracing
{
	/// <summary>
	/// A list of strings to use as filters used in conjunction
	/// with the Filter class.
	/// </summary>
	public class FilterList: StringCollection
	{
		bool			enabled;

		/// <summary>
		/// Reference to the FilterColumn class that contains this FilterList.
		/// </summary>
		FilterColumn	container;

		/// <summary>
		/// Internal constructor that is only callable from the FilterColumn class.
		/// </summary>
		/// <param name="container"></param>
		internal FilterList(FilterColumn container)
		{
			this.container		= container;
		}

		/// <summary>
		/// Used for enabling or disabling the filter. If this is false, the 
		/// list does not have any effect.
		/// </summary>
		public bool Enabled
		{
			get { return enabled; }
			set 
			{
				// Setting the same value again raises no change notification.
				if (enabled == value)
					return;

				enabled			= value;
				// Toggling the flag alone changes visibility even when the items do not, so the
				// column is notified here too.
				container.FilterChanged();
			}
		}

		/// <summary>
		/// Inform the Filter class that the question of visibility may have changed
		/// for a particular value.
		/// </summary>
		/// <param name="index">Index of the item that was added.</param>
		/// <param name="value">Value of the item that was added.</param>
		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete (index, value);
			// Every mutation path below notifies the column, keeping its enabled state in step
			// with Count and Enabled.
			container.FilterChanged();
		}

		/// <summary>
		/// Inform the Filter class that the question of visibility may have changed
		/// for a particular value.
		/// </summary>
		protected override void OnClearComplete()
		{
			base.OnClearComplete();
			// Clear also notifies, so Reset triggers several FilterChanged calls in a row, one per
			// step.
			container.FilterChanged();
		}

		/// <summary>
		/// Inform the Filter class that the question of visibility may have changed
		/// for a particular value.
		/// </summary>
		/// <param name="index">Index of the item that was removed.</param>
		/// <param name="value">Value of the item that was removed.</param>
		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete (index, value);
			container.FilterChanged();
		}

		/// <summary>
		/// Inform the Filter class that the question of visibility may have changed
		/// for a particular value.
		/// </summary>
		/// <param name="index">Index of the item that was added.</param>
		/// <param name="value">Value of the item that was added.</param>
		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			base.OnSetComplete (index, oldValue, newValue);
			container.FilterChanged();
		}
	}
}
