using System.Windows.Forms;
using DalmeVia.Common;

namespace DrabeTix.Data.Xml.Norm.Design
{
	/// <summary>
	/// The steps of a rule (a norm field) in a grid: each step's sequence and parameters, and
	/// the fields the rule is attached to. Its document type strategy and cultures are those
	/// of the properties dialog or the settings dialog (180) that shows it.
	/// </summary>
	public class FieldSequence : UserControl
	{
		private readonly DataGridView steps = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, ReadOnly = true, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
		private readonly ListBox fields = new ListBox { Dock = DockStyle.Bottom, Height = 80 };

		public FieldSequence()
		{
			steps.Columns.Add("Sequence", "Sequence");
			steps.Columns.Add("Parameter", "Parameter");
			Controls.Add(steps);
			Controls.Add(fields);
		}

		/// <summary>The settings dialog's form: an editable one lets the steps be changed.</summary>
		public FieldSequence(bool editable) : this()
		{
			steps.ReadOnly = !editable;
		}

		public InvoiceDocumentTypeStrategy Idts { get; set; }

		public NormFieldManager NormFields { get; set; }

		/// <summary>The rule shown.</summary>
		public NormField NormField { get; private set; }

		/// <summary>The form whose cultures the rule's test values are read in.</summary>
		public Form TestHost { get; private set; }

		public string DisplayCulture { get; private set; }

		public string ParseCultures { get; private set; }

		public void ConnectTest(Form host)
		{
			TestHost = host;
		}

		/// <summary>The settings dialog's form: the cultures its test values are read in.</summary>
		public void ConnectTest(string displayCulture, string parseCultures)
		{
			SetCultures(displayCulture, parseCultures);
		}

		public void SetCultures(string displayCulture, string parseCultures)
		{
			DisplayCulture = displayCulture;
			ParseCultures = parseCultures;
		}

		public void FillGrid(NormField normField)
		{
			NormField = normField;
			steps.Rows.Clear();
			fields.Items.Clear();
			if (normField == null)
				return;
			foreach (NormStep step in normField.NormSteps)
			{
				steps.Rows.Add(step.Sequence, step.Parameter);
			}
			fields.Items.AddRange(normField.FieldNames);
		}
	}
}
