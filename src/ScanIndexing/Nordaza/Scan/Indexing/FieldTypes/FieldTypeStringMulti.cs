/*
 * Multi-line string field that reuses FieldTypeString's text box with auto-complete turned off,
 * then enlarges it to show several rows with scroll bars.
 */
using System.Windows.Forms;

namespace Nordaza.Scan.Indexing.FieldTypes
{
	public class FieldTypeStringMulti : FieldTypeString
	{
		private readonly int m_Rows = 3;

		public FieldTypeStringMulti()
		{
		}

		public FieldTypeStringMulti(int rows)
		{
			m_Rows = rows;
		}

		protected override bool AutoCompleteSupported()
		{
			return false;
		}

		public override Control CreateIndexingControl(object initialValue)
		{
			TextBox textBox = base.CreateIndexingControl( initialValue ) as TextBox;
			textBox.Multiline = true;
			textBox.WordWrap = false;
			textBox.AcceptsReturn = false;
			textBox.AcceptsTab = false;
			// Scales the single-line height by rows plus one, so the default of 3 rows gives four
			// times the height.
			textBox.Height *= m_Rows + 1;
			textBox.ScrollBars = ScrollBars.Both;
			return textBox;
		}

		public override string DisplayName
		{
			get { return "Multiline String"; }
		}
	}
}
