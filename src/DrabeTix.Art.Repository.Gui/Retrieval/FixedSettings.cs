using System;

namespace DrabeTix.Art.Repository.Gui.Retrieval
{
	/// <summary>
	/// The retrieval settings of the columns that every repository document has; each is named
	/// after its column of the Documents table, which the query selects and filters.
	/// </summary>
	public class FixedSettings : ICloneable
	{
		private ColumnSettingsPositiveIntRange docIdSettings = new ColumnSettingsPositiveIntRange("DocumentID", "ID");
		private ColumnSettingsDateRange creationDateSettings = new ColumnSettingsDateRange("CreateDate", "Creation date");
		private ColumnSettingsStringEqualTo nameSettings = new ColumnSettingsStringEqualTo("Name", "Name");
		private ColumnSettingsStringEqualTo docStateSettings = new ColumnSettingsStringEqualTo("DocState", "State");
		private ColumnSettingsStringEqualTo docTypeSettings = new ColumnSettingsStringEqualTo("DocType", "Class");
		private ColumnSettingsDateRange lastUsageDateSettings = new ColumnSettingsDateRange("LastUsage", "Last usage");
		private ColumnSettingsPositiveIntRange usageCountSettings = new ColumnSettingsPositiveIntRange("UsageCount", "Usage count");

		public ColumnSettingsPositiveIntRange DocIdSettings { get { return docIdSettings; } }
		public ColumnSettingsDateRange CreationDateSettings { get { return creationDateSettings; } }
		public ColumnSettingsStringEqualTo NameSettings { get { return nameSettings; } }
		public ColumnSettingsStringEqualTo DocStateSettings { get { return docStateSettings; } }
		public ColumnSettingsStringEqualTo DocTypeSettings { get { return docTypeSettings; } }
		public ColumnSettingsDateRange LastUsageDateSettings { get { return lastUsageDateSettings; } }
		public ColumnSettingsPositiveIntRange UsageCountSettings { get { return usageCountSettings; } }

		/// <summary>Each column setting is cloned, so the copy can be changed on its own.</summary>
		public object Clone()
		{
			FixedSettings result = new FixedSettings();
			result.docIdSettings = (ColumnSettingsPositiveIntRange)docIdSettings.Clone();
			result.creationDateSettings = (ColumnSettingsDateRange)creationDateSettings.Clone();
			result.nameSettings = (ColumnSettingsStringEqualTo)nameSettings.Clone();
			result.docStateSettings = (ColumnSettingsStringEqualTo)docStateSettings.Clone();
			result.docTypeSettings = (ColumnSettingsStringEqualTo)docTypeSettings.Clone();
			result.lastUsageDateSettings = (ColumnSettingsDateRange)lastUsageDateSettings.Clone();
			result.usageCountSettings = (ColumnSettingsPositiveIntRange)usageCountSettings.Clone();
			return result;
		}

		/// <summary>Merges each column setting of newSettings into this one; true when any changed.</summary>
		public bool Merge(FixedSettings newSettings)
		{
			if (newSettings == null)
				throw new ArgumentNullException("newSettings");
			bool changed = false;
			changed |= docIdSettings.Merge(newSettings.docIdSettings);
			changed |= creationDateSettings.Merge(newSettings.creationDateSettings);
			changed |= nameSettings.Merge(newSettings.nameSettings);
			changed |= docStateSettings.Merge(newSettings.docStateSettings);
			changed |= docTypeSettings.Merge(newSettings.docTypeSettings);
			changed |= lastUsageDateSettings.Merge(newSettings.lastUsageDateSettings);
			changed |= usageCountSettings.Merge(newSettings.usageCountSettings);
			return changed;
		}
	}
}
