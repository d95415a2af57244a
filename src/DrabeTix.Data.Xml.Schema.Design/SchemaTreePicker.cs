/*
 * Provides a single-line text box for an element path, a drop-down button that opens a borderless
 * SelectorForm showing the schema tree, and an icon showing whether the path resolves in the
 * schema. Text in the box is pushed into the attached SchemaProxy, and the proxy's Changed event
 * writes its path back into the box, so renames in the schema show up in the control. A path
 * picked in the drop-down is copied into the box only when the form reports it Valid. The
 * drop-down hides again when it loses activation or the button is clicked a second time, and
 * ValueChanged fires on every text change.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace DrabeTix.Data.Xml.Schema.Design
{
	/// <summary>
	/// This class implements a drop-down picker for schema element paths
	/// </summary>
	public class SchemaTreePicker : System.Windows.Forms.UserControl
	{
		#region Declarations

		private SchemaProxy schemaProxy;
		/// <summary>
		/// One form per picker, created in the constructor, reused for every drop-down and disposed
		/// with the control.
		/// </summary>
		private SelectorForm selectorForm;
		private System.Windows.Forms.TextBox txtInput;
		private SchemaTreePickerPanel panel;
		private System.Windows.Forms.PictureBox pictureBoxLinked;
		private bool showOnlyDocuments = false;
		private System.Windows.Forms.PictureBox pictureDropDown;
		private System.ComponentModel.Container components = null;

		public event EventHandler ValueChanged;

		#endregion

		#region Constructor
		public SchemaTreePicker()
		{
			InitializeComponent();
			selectorForm = new SelectorForm();
			selectorForm.Size = new Size(260, 260);
			selectorForm.Deactivate +=
				new System.EventHandler(this.selectorForm_Deactivate);
			selectorForm.SchemaDesigner.ReadOnly = true;
			ShowLinked();
		}
		#endregion

		#region Properties

		[Browsable(false)]
		public SchemaProxy SchemaProxy
		{
			get { return schemaProxy; }
			// The handler moves from the old proxy to the new one; copying the proxy's path into
			// the box triggers txtInput_TextChanged, which writes the same path back, and the
			// proxy ignores an equal value.
			set 
			{ 
				if (schemaProxy != null)
					schemaProxy.Changed -=
						new SchemaProxyChangedEventHandler(schemaProxy_Changed);
				schemaProxy = value;
				if (schemaProxy != null)
				{
					schemaProxy.Changed +=
						new SchemaProxyChangedEventHandler(schemaProxy_Changed);
					txtInput.Text = schemaProxy.Path;
				}
				ShowLinked();
			}
		}
		public bool ShowOnlyDocuments
		{
			get { return showOnlyDocuments; }
			set { showOnlyDocuments = value; }
		}
		public bool SelectOnlyFields
		{
			get
			{
				return selectorForm.SelectOnlyFields;
			}
			set
			{
				selectorForm.SelectOnlyFields = value;
			}
		}
		public override string Text
		{
			get
			{
				return txtInput.Text;
			}

			set
			{
				// Also preselects the path in the drop-down's tree.
				txtInput.Text = value;
				selectorForm.SchemaDesigner.SelectedElementPath = value;
				ShowLinked();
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
				if (selectorForm != null)
				{
					selectorForm.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Component Designer generated code

		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SchemaTreePicker));
            this.panel = new DrabeTix.Data.Xml.Schema.Design.SchemaTreePickerPanel();
            this.pictureDropDown = new System.Windows.Forms.PictureBox();
            this.txtInput = new System.Windows.Forms.TextBox();
            this.pictureBoxLinked = new System.Windows.Forms.PictureBox();
            this.panel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureDropDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLinked)).BeginInit();
            this.SuspendLayout();
            // 
            // panel
            // 
            this.panel.BackColor = System.Drawing.SystemColors.Window;
            this.panel.Controls.Add(this.pictureDropDown);
            this.panel.Controls.Add(this.txtInput);
            this.panel.Controls.Add(this.pictureBoxLinked);
            resources.ApplyResources(this.panel, "panel");
            this.panel.Name = "panel";
            // 
            // pictureDropDown
            // 
            resources.ApplyResources(this.pictureDropDown, "pictureDropDown");
            this.pictureDropDown.Image = global::DrabeTix.Data.Xml.Schema.Design.Properties.Resources.ComboBox_DropDownButton_Normal_Blue;
            this.pictureDropDown.MaximumSize = new System.Drawing.Size(15, 16);
            this.pictureDropDown.Name = "pictureDropDown";
            this.pictureDropDown.TabStop = false;
            this.pictureDropDown.MouseLeave += new System.EventHandler(this.pictureDropDown_MouseLeave);
            this.pictureDropDown.Click += new System.EventHandler(this.pictureDropDown_Click);
            this.pictureDropDown.MouseEnter += new System.EventHandler(this.pictureDropDown_MouseEnter);
            // 
            // txtInput
            // 
            resources.ApplyResources(this.txtInput, "txtInput");
            this.txtInput.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtInput.Name = "txtInput";
            this.txtInput.TextChanged += new System.EventHandler(this.txtInput_TextChanged);
            // 
            // pictureBoxLinked
            // 
            resources.ApplyResources(this.pictureBoxLinked, "pictureBoxLinked");
            this.pictureBoxLinked.MaximumSize = new System.Drawing.Size(15, 16);
            this.pictureBoxLinked.Name = "pictureBoxLinked";
            this.pictureBoxLinked.TabStop = false;
            // 
            // SchemaTreePicker
            // 
            this.Controls.Add(this.panel);
            this.Name = "SchemaTreePicker";
            resources.ApplyResources(this, "$this");
            this.DoubleClick += new System.EventHandler(this.TimePicker_DoubleClick);
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureDropDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLinked)).EndInit();
            this.ResumeLayout(false);

		}

		#endregion

		#region Event Handling

		/// <summary>
		/// Calculates the location of the selectorForm
		/// </summary>
		/// <param name="sSizeOfForm">The size of the SelectorForm </param>
		private Point CalculateLocation(Size sSizeOfForm)
		{
			// PointToScreen of Location minus Location gives the screen position of the control's
			// client origin; 20 is the fixed control height from SetBoundsCore, so the form opens
			// right below the control.
			Point p = this.PointToScreen(this.Location);
			// This is because the screen-coordinates start at the top left of the primary screen, and not from the top right of the form.
			// Extra-info: This is on multiple monitor system, so the primary screen is always monitor 1.
			p = new Point(p.X - this.Location.X, p.Y + 20 - this.Location.Y);
			// If the form would pass the bottom of the primary screen's working area, it opens
			// above the control instead, moved up by 20 for the control plus the form's height.
			if (p.Y + sSizeOfForm.Height > Screen.PrimaryScreen.WorkingArea.Height)
			{
				p = new Point(p.X, p.Y - 20 - sSizeOfForm.Height);
			}
			// Example: with a working area 1600 pixels wide, a 260-pixel form at X 1500 is moved
			// to X 1340; a negative X is clamped to 0.
			if (p.X < 0)
			{
				p = new Point(0, p.Y);
			}
			else if (p.X + sSizeOfForm.Width > Screen.PrimaryScreen.WorkingArea.Width)
			{
				p = new Point(Screen.PrimaryScreen.WorkingArea.Width - sSizeOfForm.Width, p.Y);
			}
			return p;
		}

		private void Click()
		{
			// The designer's schema passes through null before the proxy's schema is assigned; the
			// tree is then placed and shown, and the box's path is selected once the form is
			// visible.
			selectorForm.SchemaDesigner.DataSchema = null;
			selectorForm.SchemaDesigner.DataSchema =
				schemaProxy != null ? schemaProxy.DataSchema : null;
			selectorForm.SchemaDesigner.ShowOnlyDocuments = showOnlyDocuments;
			selectorForm.SchemaDesigner.ReadOnly = true;
			selectorForm.Location = CalculateLocation(selectorForm.Size);
			selectorForm.Show();
			selectorForm.BringToFront();
			selectorForm.SchemaDesigner.SelectedElementPath = txtInput.Text;
			ShowLinked();
		}

		private void showSelector_Click(object sender, System.EventArgs e)
		{
			Click();
		}

		private void selectorForm_Deactivate(object sender, EventArgs e)
		{
			// Commits only when the form's Valid flag is set, which Show clears and an accepted
			// double-click sets; a right-click or a focus loss without a pick leaves the text as
			// it was.
			if (txtInput.Text != selectorForm.SelectedElementPath && selectorForm.Valid)
			{
				txtInput.Text = selectorForm.SelectedElementPath;
				Select();
			}
			selectorForm.Hide();
		}

		private void OnValueChanged()
		{
			if (ValueChanged != null)
				ValueChanged(this, new EventArgs());
		}

		protected override void SetBoundsCore(int nX, int nY, int nWidth,
			int nHeight, BoundsSpecified eSpecifiedBound)
		{
			// The height is pinned to 20 whatever the designer or layout asks for, and
			// CalculateLocation assumes this height.
			nHeight = 20;
			base.SetBoundsCore(nX, nY, nWidth,
				nHeight, eSpecifiedBound);
		}

		#endregion

		#region TimePicker Events

		/// <summary>
		/// DoubleClick of TimePicker this selectorForm should be shown
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">e</param>
		private void TimePicker_DoubleClick(object sender, System.EventArgs e)
		{
			// Opens the drop-down like Click, but without preselecting the box's path.
			selectorForm.Location = CalculateLocation(selectorForm.Size);
			selectorForm.SchemaDesigner.DataSchema = null;
			if (schemaProxy != null)
			{
				selectorForm.SchemaDesigner.DataSchema = schemaProxy.DataSchema;
				selectorForm.SchemaDesigner.ShowOnlyDocuments = showOnlyDocuments;
			}
			else
				selectorForm.SchemaDesigner.DataSchema = null;

			selectorForm.Show();
			selectorForm.BringToFront();
			ShowLinked();
		}

		#endregion

		private void ShowLinked()
		{
			// Without a proxy the icon keeps its last image.
			if (schemaProxy == null)
				return;
			if (schemaProxy.IsLinked)
				pictureBoxLinked.Image = Resources.Locale.linkBitmap;
			else
				pictureBoxLinked.Image = Resources.Locale.link_deleteBitmap;
		}

		private void txtInput_TextChanged(object sender, System.EventArgs e)
		{
			// Every edit, typed or set in code, updates the proxy, the link icon and the
			// ValueChanged subscribers.
			if (schemaProxy != null)
				schemaProxy.Path = txtInput.Text;
			ShowLinked();
			OnValueChanged();
		}

		private void schemaProxy_Changed(object sender, SchemaProxyChangedEventArgs e)
		{
			// Keeps the box in step with renames made in the schema; the resulting TextChanged
			// writes the same path back to the proxy, which ignores it.
			txtInput.Text = schemaProxy != null ? schemaProxy.Path : string.Empty;
			ShowLinked();
		}

		private void pictureDropDown_MouseEnter(object sender, EventArgs e)
		{
			pictureDropDown.Image = DrabeTix.Data.Xml.Schema.Design.Properties.Resources.ComboBox_DropDownButton_Hot_Blue;
		}

		private void pictureDropDown_MouseLeave(object sender, EventArgs e)
		{
			pictureDropDown.Image = DrabeTix.Data.Xml.Schema.Design.Properties.Resources.ComboBox_DropDownButton_Normal_Blue;
		}

		private void pictureDropDown_Click(object sender, EventArgs e)
		{
			// Toggles the drop-down: when it is open, the same commit rule as in
			// selectorForm_Deactivate applies before it hides.
			if (selectorForm.Visible)
			{
				if (txtInput.Text != selectorForm.SelectedElementPath && selectorForm.Valid)
				{
					txtInput.Text = selectorForm.SelectedElementPath;
					Select();
				}
				selectorForm.Hide();
			}
			else
			{
				Click();
			}
		}
	}
}
