using System;
using System.Drawing;
using System.Windows.Forms;

namespace DalmeVia.Common
{
	/// <summary>
	/// Lists the field groups with their colours; a click on a colour lets the user pick another.
	/// ColorChanged tells whether anything was picked (or the defaults were asked for with
	/// DefaultColor) since the control was created.
	/// </summary>
	public class ColorizeFieldGroupsControl : UserControl
	{
		private readonly TableLayoutPanel table = new TableLayoutPanel();
		private readonly Label[] labels = new Label[10];
		private readonly Button[] swatches = new Button[10];
		private bool defaultColor;

		public ColorizeFieldGroupsControl()
		{
			table.Dock = DockStyle.Fill;
			table.ColumnCount = 2;
			table.RowCount = labels.Length;
			for (int i = 0; i < labels.Length; i++)
			{
				labels[i] = new Label { AutoSize = true, Anchor = AnchorStyles.Left };
				swatches[i] = new Button { Width = 60, FlatStyle = FlatStyle.Flat, BackColor = Color.White };
				swatches[i].Click += OnSwatchClick;
				table.Controls.Add(labels[i], 0, i);
				table.Controls.Add(swatches[i], 1, i);
			}
			Controls.Add(table);
		}

		/// <summary>
		/// True once the user picked a colour or the defaults were asked for.
		/// </summary>
		public bool ColorChanged { get; private set; }

		/// <summary>
		/// True when the default colours were asked for and no colour was picked after that.
		/// </summary>
		public bool DefaultColor
		{
			get { return defaultColor; }
			set
			{
				defaultColor = value;
				if (value)
					ColorChanged = true;
			}
		}

		private void OnSwatchClick(object sender, EventArgs e)
		{
			Button swatch = (Button)sender;
			using (ColorDialog dialog = new ColorDialog { Color = swatch.BackColor, FullOpen = true })
			{
				if (dialog.ShowDialog(this) == DialogResult.OK && dialog.Color != swatch.BackColor)
				{
					swatch.BackColor = dialog.Color;
					ColorChanged = true;
					defaultColor = false;
				}
			}
		}

		public Color VendorGroupColor { get { return swatches[0].BackColor; } set { swatches[0].BackColor = value; } }
		public string VendorGroupText { get { return labels[0].Text; } set { labels[0].Text = value; } }
		public Color CompanyCodeGroupColor { get { return swatches[1].BackColor; } set { swatches[1].BackColor = value; } }
		public string CompanyCodeGroupText { get { return labels[1].Text; } set { labels[1].Text = value; } }
		public Color AmountGroupColor { get { return swatches[2].BackColor; } set { swatches[2].BackColor = value; } }
		public string AmountGroupText { get { return labels[2].Text; } set { labels[2].Text = value; } }
		public Color TableGroupColor { get { return swatches[3].BackColor; } set { swatches[3].BackColor = value; } }
		public string TableGroupText { get { return labels[3].Text; } set { labels[3].Text = value; } }
		public Color StandardGroupColor { get { return swatches[4].BackColor; } set { swatches[4].BackColor = value; } }
		public string StandardGroupText { get { return labels[4].Text; } set { labels[4].Text = value; } }
		public Color SelectedFieldOkColor { get { return swatches[5].BackColor; } set { swatches[5].BackColor = value; } }
		public string SelectedFieldOkText { get { return labels[5].Text; } set { labels[5].Text = value; } }
		public Color SelectedFieldErrorColor { get { return swatches[6].BackColor; } set { swatches[6].BackColor = value; } }
		public string SelectedFieldErrorText { get { return labels[6].Text; } set { labels[6].Text = value; } }
		public Color SelectedTableRowColor { get { return swatches[7].BackColor; } set { swatches[7].BackColor = value; } }
		public string SelectedTableRowText { get { return labels[7].Text; } set { labels[7].Text = value; } }
		public Color ShipToGroupColor { get { return swatches[8].BackColor; } set { swatches[8].BackColor = value; } }
		public string ShipToGroupText { get { return labels[8].Text; } set { labels[8].Text = value; } }
		public Color RemitToGroupColor { get { return swatches[9].BackColor; } set { swatches[9].BackColor = value; } }
		public string RemitToGroupText { get { return labels[9].Text; } set { labels[9].Text = value; } }

		/// <summary>
		/// Releases the colours the control holds when its dialog closes: the swatches keep plain
		/// colours and no brushes, so nothing is left to release.
		/// </summary>
		public void ReleaseAll()
		{
		}
	}
}
