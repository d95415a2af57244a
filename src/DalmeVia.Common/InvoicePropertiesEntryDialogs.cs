using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace DalmeVia.Common
{
	/// <summary>
	/// The small entry dialogs of the invoice properties dialog: a labelled value above OK and
	/// Cancel; one whose value can't be read (a number, an expression, a free name) stays open on OK.
	/// </summary>
	public class EntryDialog : Form
	{
		protected readonly TableLayoutPanel Table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true };
		private readonly Button ok = new Button { Text = "OK" };

		public EntryDialog(string title)
		{
			Text = title;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = false;
			ClientSize = new Size(380, 150);
			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			buttons.Controls.Add(cancel);
			buttons.Controls.Add(ok);
			Controls.Add(Table);
			Controls.Add(buttons);
			AcceptButton = ok;
			CancelButton = cancel;
			ok.Click += (s, e) =>
			{
				string error = CheckEntry();
				if (error == null)
				{
					DialogResult = DialogResult.OK;
				}
				else
				{
					MessageBox.Show(this, error, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			};
		}

		/// <summary>Adds a labelled control as the next row.</summary>
		protected T Row<T>(string label, T control) where T : Control
		{
			int row = Table.RowCount++;
			Table.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left }, 0, row);
			control.Width = 240;
			Table.Controls.Add(control, 1, row);
			return control;
		}

		/// <summary>Why the entered value can't be taken, or null when it can.</summary>
		protected virtual string CheckEntry()
		{
			return null;
		}
	}

	/// <summary>An e-mail address of a requestor.</summary>
	public class EmailDialog : EntryDialog
	{
		private readonly TextBox email;

		public EmailDialog() : base("E-mail address")
		{
			email = Row("E-mail address", new TextBox());
		}

		public string Email
		{
			get { return email.Text.Trim(); }
			set { email.Text = value; }
		}
	}

	/// <summary>A range of order numbers.</summary>
	public class NumberRangeDialog : EntryDialog
	{
		private readonly TextBox from;
		private readonly TextBox to;

		public NumberRangeDialog() : base("Number range")
		{
			from = Row("From", new TextBox());
			to = Row("To", new TextBox());
		}

		public NumberRange NumberRange
		{
			get { return new NumberRange(decimal.Parse(from.Text), decimal.Parse(to.Text)); }
			set
			{
				from.Text = value.From.ToString();
				to.Text = value.To.ToString();
			}
		}

		protected override string CheckEntry()
		{
			decimal f, t;
			return decimal.TryParse(from.Text, out f) && decimal.TryParse(to.Text, out t) ? null : "Please enter two numbers.";
		}
	}

	/// <summary>A VAT rate in percent, with as many decimals as the dialog state asks for (2, or 3 for QST and TCS).</summary>
	public class VatRateDialog : EntryDialog
	{
		private readonly NumericUpDown rate;

		public VatRateDialog(string culture, int decimalPlaces) : base("VAT rate")
		{
			rate = Row("VAT rate (%)", new NumericUpDown { DecimalPlaces = decimalPlaces, Maximum = 100, Increment = 0.5m });
		}

		public decimal VatRate
		{
			get { return rate.Value; }
			set { rate.Value = value; }
		}
	}

	/// <summary>A regular expression for order numbers, its output groups and a text to test it on.</summary>
	public class RegularExpressionDialog : EntryDialog
	{
		public TextBox txtRegularExpression;
		public TextBox txtOutputGroups;
		public TextBox txtTextToTest;

		public RegularExpressionDialog() : base("Regular expression")
		{
			txtRegularExpression = Row("Regular expression", new TextBox());
			txtOutputGroups = Row("Output groups", new TextBox());
			txtTextToTest = Row("Text to test", new TextBox());
		}

		protected override string CheckEntry()
		{
			try
			{
				new System.Text.RegularExpressions.Regex(txtRegularExpression.Text);
				return null;
			}
			catch (ArgumentException ex)
			{
				return ex.Message;
			}
		}
	}

	/// <summary>A new name for a translation table; the name must be free.</summary>
	public class RenameTableDialog : EntryDialog
	{
		private readonly NormFieldManager normFields;
		private readonly TextBox name;

		public RenameTableDialog(NormFieldManager normFields) : base("Rename translation table")
		{
			this.normFields = normFields;
			name = Row("Name", new TextBox());
		}

		public string OldName
		{
			get; set;
		}

		public string NewName
		{
			get { return name.Text.Trim(); }
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			name.Text = OldName;
		}

		protected override string CheckEntry()
		{
			if (NewName.Length == 0)
				return "Please enter a name.";
			return normFields.TranslationTables.ContainsKey(NewName) ? "A translation table of this name exists." : null;
		}
	}
}
