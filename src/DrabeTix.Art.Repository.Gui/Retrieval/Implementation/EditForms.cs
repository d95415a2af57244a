using System;
using System.Collections.Specialized;
using System.Windows.Forms;
using DrabeTix.Art.Repository.Gui.Internal;

namespace DrabeTix.Art.Repository.Gui.Retrieval.Implementation
{
	/// <summary>Edits a date filter: from and till; OK leaves the range in dateTimeRange.</summary>
	public class EditDateRangeForm : Form
	{
		public DateTimeRange dateTimeRange;
		private readonly DateTimePicker from = new DateTimePicker();
		private readonly DateTimePicker till = new DateTimePicker();

		public EditDateRangeForm(DateTimeRange dateTimeRange)
		{
			this.dateTimeRange = dateTimeRange;
			DialogBuilder builder = new DialogBuilder(this, "Date range");
			foreach (DateTimePicker picker in new DateTimePicker[] { from, till })
			{
				picker.Format = DateTimePickerFormat.Custom;
				picker.CustomFormat = "yyyy-MM-dd HH:mm";
			}
			from.Value = Clamp(dateTimeRange.From);
			till.Value = Clamp(dateTimeRange.Till);
			builder.AddRow("From:", from);
			builder.AddRow("Till:", till);
			builder.Finish("OK", "Cancel").Click += delegate { this.dateTimeRange = new DateTimeRange(from.Value, till.Value); };
		}

		private static DateTime Clamp(DateTime value)
		{
			if (value < DateTimePicker.MinimumDateTime) return DateTimePicker.MinimumDateTime;
			if (value > DateTimePicker.MaximumDateTime) return DateTimePicker.MaximumDateTime;
			return value;
		}
	}

	/// <summary>Edits a number filter: from and till; OK leaves the range in positiveIntRange.</summary>
	public class EditPositiveIntRangeForm : Form
	{
		public PositiveIntRange positiveIntRange;
		private readonly NumericUpDown from = new NumericUpDown();
		private readonly NumericUpDown till = new NumericUpDown();

		public EditPositiveIntRangeForm(PositiveIntRange positiveIntRange)
		{
			this.positiveIntRange = positiveIntRange;
			DialogBuilder builder = new DialogBuilder(this, "Number range");
			foreach (NumericUpDown number in new NumericUpDown[] { from, till })
			{
				number.Minimum = 0;
				number.Maximum = int.MaxValue;
			}
			from.Value = positiveIntRange.From;
			till.Value = positiveIntRange.Till;
			builder.AddRow("From:", from);
			builder.AddRow("Till:", till);
			builder.Finish("OK", "Cancel").Click += delegate { this.positiveIntRange = new PositiveIntRange((int)from.Value, (int)till.Value); };
		}
	}

	/// <summary>Edits a text filter; OK leaves the text in equalTo.</summary>
	public class EditStringEqualToForm : Form
	{
		public string equalTo;

		public EditStringEqualToForm(string equalTo)
		{
			this.equalTo = equalTo;
			DialogBuilder builder = new DialogBuilder(this, "Equal to");
			TextBox text = builder.AddRow("Equal to:", new TextBox());
			text.Text = equalTo;
			builder.Finish("OK", "Cancel").Click += delegate { this.equalTo = text.Text; };
		}
	}

	/// <summary>Edits a text filter by picking one of the possible values; OK leaves it in equalTo.</summary>
	public class EditStringEqualToOneOfListForm : Form
	{
		public string equalTo;

		public EditStringEqualToOneOfListForm(string equalTo, StringCollection possibleValues)
		{
			this.equalTo = equalTo;
			DialogBuilder builder = new DialogBuilder(this, "Equal to");
			ComboBox values = builder.AddRow("Equal to:", new ComboBox());
			values.DropDownStyle = ComboBoxStyle.DropDownList;
			foreach (string value in possibleValues)
				values.Items.Add(value);
			values.SelectedItem = equalTo;
			builder.Finish("OK", "Cancel").Click += delegate { this.equalTo = values.SelectedItem as string; };
		}
	}
}
