using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace Nordaza.Scan.Indexing.FieldTypes
{
	/// <summary>
	/// A user or group of a user system: its name in a read-only box, picked through the button,
	/// which opens the user selection of the indexing.
	/// </summary>
	public class FieldTypeUser : FieldTypeAbstract
	{
		public override Type DataType
		{
			get { return typeof(string); }
		}

		public override Control CreateIndexingControl(object initialValue)
		{
			FieldTypeUserControl control = new FieldTypeUserControl();
			UpdateControl(control, initialValue);
			return control;
		}

		public override object ReadIndexingValue(Control control)
		{
			if (control is FieldTypeUserControl)
				return (control as FieldTypeUserControl).User;
			Trace.WriteLine("FieldTypeUser.ReadIndexingValue: control is not a FieldTypeUserControl.", Levels.level2);
			return "";
		}

		public override void UpdateControl(Control control, object value)
		{
			FieldTypeUserControl item = control as FieldTypeUserControl;
			if (item != null)
				item.User = value as string ?? "";
		}
	}

	/// <summary>A name box with a button that asks for a user selection.</summary>
	public class FieldTypeUserControl : UserControl
	{
		private readonly TextBox m_text = new TextBox();
		private readonly Button m_button = new Button();

		public event EventHandler UserSelectionClicked;

		public FieldTypeUserControl()
		{
			m_text.ReadOnly = true;
			m_text.Dock = DockStyle.Fill;
			m_button.Text = "...";
			m_button.Width = 24;
			m_button.Dock = DockStyle.Right;
			m_button.Click += (s, e) => { if (UserSelectionClicked != null) UserSelectionClicked(this, e); };
			Controls.Add(m_text);
			Controls.Add(m_button);
			Height = m_text.PreferredHeight;
		}

		public string User
		{
			get { return m_text.Text; }
			set { m_text.Text = value; }
		}

		public string SelectedText
		{
			get { return m_text.SelectedText; }
		}

		/// <summary>The user's or group's id in its user system.</summary>
		public int ID { get; set; }
	}

	/// <summary>A records management class name, picked through the browse button.</summary>
	public class FieldTypeClassificationControl : UserControl
	{
		private readonly TextBox m_text = new TextBox();
		private readonly Button m_button = new Button();

		public event EventHandler RMClassBrowseClicked;

		public FieldTypeClassificationControl()
		{
			m_text.ReadOnly = true;
			m_text.Dock = DockStyle.Fill;
			m_button.Text = "...";
			m_button.Width = 24;
			m_button.Dock = DockStyle.Right;
			m_button.Click += (s, e) => { if (RMClassBrowseClicked != null) RMClassBrowseClicked(this, e); };
			Controls.Add(m_text);
			Controls.Add(m_button);
			AdjustUserControlHeight();
		}

		public string RMCName
		{
			get { return m_text.Text; }
			set { m_text.Text = value; }
		}

		public void AdjustUserControlHeight()
		{
			Height = Math.Max(m_text.PreferredHeight, m_button.Height);
		}
	}
}
