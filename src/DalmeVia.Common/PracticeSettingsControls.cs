using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DrabeTix.Data.Xml.Norm;

namespace DalmeVia.Common
{
	/// <summary>
	/// The settings page of a field's extraction method in the field editor: the practice's
	/// properties in a property grid, edited in place.
	/// </summary>
	public class PracticeSettingsControl : UserControl
	{
		private readonly PropertyGrid grid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false };

		public PracticeSettingsControl()
		{
			Controls.Add(grid);
		}

		public Practice Practice
		{
			get { return grid.SelectedObject as Practice; }
			set { grid.SelectedObject = value; }
		}

		/// <summary>Shows any settings object in the grid.</summary>
		protected object Shown
		{
			get { return grid.SelectedObject; }
			set { grid.SelectedObject = value; }
		}
	}

	/// <summary>The invoice (and delivery) date method's settings.</summary>
	public class InvoiceDateMethodSettingsControl : PracticeSettingsControl { }

	/// <summary>The order-line matching method's settings.</summary>
	public class SnapMatchMethodSettingsControl : PracticeSettingsControl { }

	/// <summary>The delivery note list method's settings.</summary>
	public class ListDNControl : PracticeSettingsControl { }

	/// <summary>A method without settings of its own.</summary>
	public class GeneralMethodSettingsControl : PracticeSettingsControl { }

	/// <summary>The database column method's settings; the channel is the one whose table it reads.</summary>
	public class ICCDatabaseColumnSettingsControl : PracticeSettingsControl
	{
		public OutputChannel Channel { get; set; }
	}

	/// <summary>
	/// The invoice items method: the items extraction page of the properties dialog in Panel1,
	/// the method's settings beside it.
	/// </summary>
	public class InvoiceItemsPracticeControl : UserControl
	{
		private readonly SplitContainer split = new SplitContainer { Dock = DockStyle.Fill };
		private readonly PracticeSettingsControl settings = new PracticeSettingsControl { Dock = DockStyle.Fill };

		public InvoiceItemsPracticeControl()
		{
			split.Panel2.Controls.Add(settings);
			Controls.Add(split);
		}

		public SplitterPanel Panel1
		{
			get { return split.Panel1; }
		}

		public InvoiceItemsPractice MyPractice
		{
			get { return (InvoiceItemsPractice)settings.Practice; }
			set { settings.Practice = value; }
		}
	}

	/// <summary>A combo box field's settings; ButtonsEnabled says whether its entries may be changed.</summary>
	public class ComboboxSettingsControl : PracticeSettingsControl
	{
		public ComboBoxSettings Settings
		{
			get { return Shown as ComboBoxSettings; }
			set { Shown = value; }
		}

		public bool ButtonsEnabled
		{
			get { return Enabled; }
			set { Enabled = value; }
		}
	}

	/// <summary>A lookup list field's settings: the table of the channel it looks its values up in.</summary>
	public class LookupListSettingsControl : PracticeSettingsControl
	{
		public LookupListSettingsControl(OutputChannel channel)
		{
			Channel = channel;
		}

		public OutputChannel Channel { get; }

		public LookupListSettings Settings
		{
			get { return Shown as LookupListSettings; }
			set { Shown = value; }
		}
	}

	/// <summary>An address lookup field's settings (a lookup list of addresses).</summary>
	public class AddressControl : LookupListSettingsControl
	{
		public AddressControl(OutputChannel channel) : base(channel) { }
	}

	/// <summary>
	/// The settings dialog's page of a translation table: its name, the rules that use it, and
	/// its editor (the table's WordTranslationControl, which the dialog saves with OK).
	/// </summary>
	public class DBTransformControl : UserControl
	{
		public DBTransformControl(NormFieldManager normFields, string tableName, WordTranslationControl translationControl)
		{
			Name = tableName;
			Label name = new Label { Text = tableName, Dock = DockStyle.Top, Height = 20 };
			ListBox rules = new ListBox { Dock = DockStyle.Top, Height = 60 };
			foreach (string description in normFields.DsList)
			{
				NormField rule = normFields.GetNormFieldByDescription(description);
				foreach (NormStep step in rule.NormSteps)
				{
					if (step.Parameter != null && step.Parameter.Contains(tableName))
					{
						rules.Items.Add(description);
						break;
					}
				}
			}
			translationControl.Dock = DockStyle.Fill;
			Controls.Add(translationControl);
			Controls.Add(rules);
			Controls.Add(name);
		}
	}

	/// <summary>
	/// A method the user made in the extraction project (a field of its "Unknown" document class),
	/// named with the user method prefix; TableType for a table field.
	/// </summary>
	[Serializable]
	public class UserPractice : Practice
	{
		public bool TableType { get; set; }

		public UserPractice() : base() { }

		public UserPractice(string name, string id) : base(name, id) { }
	}

	/// <summary>The methods of the practice manager and their settings.</summary>
	public class PracticeManagerDialog : Form
	{
		public PracticeManagerDialog()
		{
			Text = "Methods";
			ClientSize = new System.Drawing.Size(640, 420);
			StartPosition = FormStartPosition.CenterParent;
			SplitContainer split = new SplitContainer { Dock = DockStyle.Fill };
			ListBox practices = new ListBox { Dock = DockStyle.Fill, DisplayMember = "Name" };
			PracticeSettingsControl settings = new PracticeSettingsControl { Dock = DockStyle.Fill };
			practices.Items.AddRange(PracticeManager.Instance.GetPractices().ToArray());
			practices.SelectedIndexChanged += (s, e) => settings.Practice = practices.SelectedItem as Practice;
			split.Panel1.Controls.Add(practices);
			split.Panel2.Controls.Add(settings);
			Controls.Add(split);
		}
	}

	/// <summary>Picks one of a normalization's sequences (of the given types, when named).</summary>
	public class NormSequencesDialog : Form
	{
		private readonly ListBox sequences = new ListBox { Dock = DockStyle.Fill };

		public NormSequencesDialog()
		{
			ClientSize = new System.Drawing.Size(380, 300);
			StartPosition = FormStartPosition.CenterParent;
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
			Controls.Add(sequences);
			Controls.Add(ok);
		}

		public Type[] NormSequenceTypes { get; set; }

		public NormSequence SelectedSequence
		{
			get { return DialogResult == DialogResult.OK ? sequences.SelectedItem as NormSequence : null; }
		}

		public void Init(NormalizationBase norm, NormSequence selected)
		{
			sequences.Items.Clear();
			foreach (NormSequence sequence in norm.Sequences)
			{
				if (NormSequenceTypes == null || NormSequenceTypes.Any(t => t != null && t.IsInstanceOfType(sequence)))
					sequences.Items.Add(sequence);
			}
			sequences.SelectedItem = selected;
		}
	}
}

namespace DalmeVia.Common.Strategies.Invoice_ICC
{
	/// <summary>Picks cultures from a list.</summary>
	public class CultureSelectionList : Form
	{
		private readonly ListBox list = new ListBox { Dock = DockStyle.Fill, SelectionMode = SelectionMode.MultiExtended, DisplayMember = "EnglishName" };

		public CultureSelectionList()
		{
			Text = "Cultures";
			ClientSize = new System.Drawing.Size(380, 400);
			StartPosition = FormStartPosition.CenterParent;
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
			Controls.Add(list);
			Controls.Add(ok);
		}

		public CultureInfo[] ListToShow
		{
			get { return list.Items.Cast<CultureInfo>().ToArray(); }
			set
			{
				list.Items.Clear();
				list.Items.AddRange(value.OrderBy(c => c.EnglishName).ToArray());
			}
		}

		public CultureInfo[] SelectedItems
		{
			get { return list.SelectedItems.Cast<CultureInfo>().ToArray(); }
		}
	}
}
