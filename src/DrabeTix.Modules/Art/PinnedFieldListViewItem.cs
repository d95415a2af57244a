using System.Windows.Forms;
using DrabeTix.Art.Engine;

namespace DrabeTix.Modules.Art
{
	/// <summary>
	/// Written from its caller (the ART module's designer): a row of the field settings list, showing
	/// the bound field's path; assigning PinnedField refreshes the row.
	/// </summary>
	public class PinnedFieldListViewItem : ListViewItem
	{
		private ArtFieldSetting pinnedField;

		public PinnedFieldListViewItem(ArtFieldSetting pinnedField)
		{
			PinnedField = pinnedField;
		}

		public ArtFieldSetting PinnedField
		{
			get { return pinnedField; }
			set
			{
				pinnedField = value;
				Text = pinnedField.BindedField.Path;
				ImageIndex = pinnedField.BindedField.IsLinked ? 0 : 1;
			}
		}
	}
}
