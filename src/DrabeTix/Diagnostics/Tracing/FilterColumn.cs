namespace DrabeTix.Diagnostics.Tracing
{
	/// <summary>
	/// A named column of a filter with its include and exclude lists.
	/// </summary>
	public class  FilterColumn
	{
		Filter		container;
		internal bool enabled = false;

		public string		Name			= string.Empty;
		public FilterList	Includes;
		public FilterList	Excludes;
		public StringCollection CurrentValues;

		internal FilterColumn(Filter container, string name)
		{
			this.container			= container;

			Includes				= new FilterList(this);
			Excludes				= new FilterList(this);

			Name					= name;

			CurrentValues			= new StringCollection();
		}

		/// <summary>
		/// Empty the includes and excludes list.
		/// </summary>
		public void Reset()
		{
			Includes.Enabled		= false;
			Includes.Clear();
			Excludes.Enabled		= false;
			Excludes.Clear();
		}

		/// <summary>
		/// Returns true if its value is visible or not.
		/// </summary>
		/// <param name="value">Value to test for visibility.</param>
		/// <returns></returns>
		public bool IsVisible(string value)
		{
			// A column with no active list shows everything, skipping both lookups.
			if (!enabled)
				return true;

			// Excludes are checked first, so a value in both lists is hidden.
			if (Excludes.Enabled && Excludes.Contains(value))
				return false;

			if (Includes.Enabled && !Includes.Contains(value))
				return false;

			return true;
		}
		
		/// <summary>
		/// Called by the FilterList subclass when the list has changed.
		/// </summary>
		internal void FilterChanged()
		{
			// An enabled but empty include list still activates the column and hides every value,
			// while an enabled empty exclude list has no effect.
			if (Includes.Enabled || (Excludes.Enabled && Excludes.Count > 0))
				enabled = true;
			else
				enabled = false;

			// Every list change propagates up to the owning Filter so it can re-evaluate
			// visibility.
			container.FilterChanged();
		}
	}
}
