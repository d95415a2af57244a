/*
 * Hosts a DataSchemaDesigner tree in a borderless form, kept out of the taskbar, that serves as
 * the picker's drop-down. A bottom strip holds a status label mirroring the selected path and a
 * grip area for resizing. Show clears the Valid flag and lays out the tree; a double-click on an
 * acceptable node sets Valid and hides the form, while a right-click hides it without setting
 * Valid. The owner reads SelectedElementPath and Valid after the form hides or deactivates.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace DrabeTix.Data.Xml.Schema.Design
{
	/// <summary>
	/// This form is shown by the SchemaTreePicker and it also behaves like
	/// a dropdown control for the SchemaTreePicker
	/// </summary>
	internal class SelectorForm : Form
	{
		private bool sizing = false;
		/// <summary>
		/// State for a drag resize: the press position and the size when the drag began.
		/// </summary>
		private int x = 0, y = 0, oldH = 0, oldW = 0;
		private System.Windows.Forms.Panel panel1;
		private DataSchemaDesigner dataSchemaDesigner1;
		private SchemaTreePickerPanel panel2;
		private Label lblStatus;
		private System.ComponentModel.Container components = null;
		private bool selectOnlyFields = false;
		private bool valid = false;

		#region Constructor

		public SelectorForm()
		{
			InitializeComponent();
			AccessibleDescription = this.Text;
		}

		#endregion
		#region Properties
		public bool SelectOnlyFields
		{
			get
			{
				return selectOnlyFields;
			}
			set
			{
				selectOnlyFields = value;
			}
		}
		#endregion

		#region Disposing

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectorForm));
			this.panel2 = new DrabeTix.Data.Xml.Schema.Design.SchemaTreePickerPanel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.lblStatus = new System.Windows.Forms.Label();
			this.dataSchemaDesigner1 = new DrabeTix.Data.Xml.Schema.Design.DataSchemaDesigner();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel2
			// 
			resources.ApplyResources(this.panel2, "panel2");
			this.panel2.Controls.Add(this.panel1);
			this.panel2.Controls.Add(this.lblStatus);
			this.panel2.Name = "panel2";
			// 
			// panel1
			// 
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.BackColor = System.Drawing.SystemColors.Control;
			this.panel1.Name = "panel1";
			this.panel1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseMove);
			this.panel1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseDown);
			this.panel1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseUp);
			// 
			// lblStatus
			// 
			resources.ApplyResources(this.lblStatus, "lblStatus");
			this.lblStatus.Name = "lblStatus";
			// 
			// dataSchemaDesigner1
			// 
			this.dataSchemaDesigner1.DataSchema = null;
			resources.ApplyResources(this.dataSchemaDesigner1, "dataSchemaDesigner1");
			this.dataSchemaDesigner1.Name = "dataSchemaDesigner1";
			this.dataSchemaDesigner1.ReadOnly = false;
			this.dataSchemaDesigner1.SelectedElementPath = "";
			this.dataSchemaDesigner1.ShowOnlyDocuments = false;
			this.dataSchemaDesigner1.ShowTypes = false;
			this.dataSchemaDesigner1.DoubleClick += new System.EventHandler(this.dataSchemaDesigner1_DoubleClick);
			this.dataSchemaDesigner1.AfterSelect += new System.EventHandler(this.dataSchemaDesigner1_AfterSelect);
			this.dataSchemaDesigner1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dataSchemaDesigner1_MouseDown);
			// 
			// SelectorForm
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.dataSchemaDesigner1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "SelectorForm";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Deactivate += new System.EventHandler(this.TimeSelectorForm_Deactivate);
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Event Handlers

		public DataSchemaDesigner SchemaDesigner
		{
			get { return dataSchemaDesigner1; }
			set { dataSchemaDesigner1 = value; }
		}

		[Browsable(false)]
		public bool Valid
		{
			get { return valid; }
		}

		public new void Show()
		{
			valid = false;
			dataSchemaDesigner1.Top = 0;
			dataSchemaDesigner1.Left = 0;
			// The tree fills the form above the bottom strip and reaches one pixel past the
			// strip's top edge.
			dataSchemaDesigner1.Height = Height - panel2.Height + 1;
			dataSchemaDesigner1.Width = Width;
			base.Show();
		}
		private void TimeSelectorForm_Deactivate(object sender, EventArgs e)
		{
		}

		private void statusBar1_MouseUp(object sender, MouseEventArgs e)
		{
			sizing = false;
			dataSchemaDesigner1.Top = 0;
			dataSchemaDesigner1.Left = 0;
			dataSchemaDesigner1.Height = Height - panel2.Height + 1;
			dataSchemaDesigner1.Width = Width;
		}

		private void panel1_MouseDown(object sender, MouseEventArgs e)
		{
			if (sizing)
				return;
			// Only a press within the rightmost 20 pixels of the grip panel starts a resize.
			if (e.X > panel1.Width - 20)
			{
				sizing = true;
				x = e.X;
				y = e.Y;
				oldH = Height;
				oldW = Width;
			}
			else
				sizing = false;
		}

		private void treeView1_DoubleClick(object sender, EventArgs e)
		{
			Hide();
		}

		private void dataSchemaDesigner1_AfterSelect(object sender, EventArgs e)
		{
			lblStatus.Text = dataSchemaDesigner1.SelectedElementPath;
		}

		private void dataSchemaDesigner1_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
				Hide();
		}

		private void panel1_MouseMove(object sender, MouseEventArgs e)
		{
			if (!sizing)
				return;
			// The size follows the mouse offset from the press point; starting at width 260 with x
			// 250, a move to X 270 makes the width 280.
			Height = oldH + (e.Y - y);
			Width = oldW + (e.X - x);
			oldH = Height;
			oldW = Width;
			dataSchemaDesigner1.Top = 0;
			dataSchemaDesigner1.Left = 0;
			dataSchemaDesigner1.Height = Height - panel2.Height + 1;
			dataSchemaDesigner1.Width = Width;
		}

		private void panel1_MouseUp(object sender, MouseEventArgs e)
		{
			sizing = false;
		}
		#endregion

		private void dataSchemaDesigner1_DoubleClick(object sender, EventArgs e)
		{
			if (selectOnlyFields)
			{
				string elementPath = dataSchemaDesigner1.SelectedElementPath;
				// An empty selection is never accepted when only fields may be picked.
				if (elementPath == null || elementPath == string.Empty)
					return;
				DataSchema schema = dataSchemaDesigner1.DataSchema;
				ElementItem elementItem = schema.GetElementByPath(elementPath);
				// Accepted only for a field type that is none of the document, table or row types.
				if (!(schema.IsTypeOf(elementItem, "fieldType")
						&& !schema.IsTypeOf(elementItem, "documentType")
						&& !schema.IsTypeOf(elementItem, "tableType")
						&& !schema.IsTypeOf(elementItem, "tableRowType")))
					return;
			}
			// Valid is set only here, so the owner commits only paths chosen by double-click.
			valid = true;
			Hide();
		}

		public string SelectedElementPath
		{
			get { return dataSchemaDesigner1.SelectedElementPath; }
		}
	}
}
