/*
 * A fixed-size dialog that proposes, validates and confirms a new element name and its paired type
 * name beneath the type item of the controller it is given. The constructor picks the first free
 * numbered name, and setting it fills both text boxes through their TextChanged handlers. Every
 * edit recolors the boxes and calls UpdateValidation, which enables OK only while both names pass
 * DataSchemaDesigner.ValidateXmlElementName. OK then checks the schema for existing names and
 * closes with DialogResult.OK only when neither name is taken.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;

namespace DrabeTix.Data.Xml.Schema.Design
{
	public class NewElementDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelTypeName;
		private System.Windows.Forms.TextBox textBoxTypeName;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Label labelConvention;
		private System.Windows.Forms.Label labelElementName;
		private System.Windows.Forms.TextBox textBoxElementName;
		private System.ComponentModel.Container components = null;
		private SchemaItemController controller;
		private string orgLabelConventionText = String.Empty;

		public NewElementDialog(SchemaItemController controller, string baseTypeName)
		{
			InitializeComponent();
		
			// for screen reader clients
			this.AccessibleDescription = this.Text;
			// The designer text is saved here so that UpdateValidation can put it back after it
			// has shown the resource warning text.
			orgLabelConventionText = labelConvention.Text;
			this.controller = controller;
			this.Text = String.Format("New Element of Type \"{0}\"", baseTypeName);
			// A trailing "Type" is stripped only when something precedes it: "addressType" becomes
			// "address", but "Type" stays "Type".
			string name = baseTypeName.EndsWith("Type") && baseTypeName.Length > 4 ? baseTypeName.Substring(0, baseTypeName.Length - 4) : baseTypeName;
			SchemaItem parent = controller.GetTypeItem();
			string elementName;
			int index = 1;
			// The counter starts at 1 and has no upper bound. For "address", if "address1" is
			// already a child or "address1Type" is already a type, the loop goes on to "address2".
			while (true)
			{
				elementName = name + index.ToString();
				if (parent.Children[elementName] == null
					&& ((SchemaController)controller.MainController).DataSchema.TypeItems[elementName + "Type"] == null) break;
				index++;
			}
			// Assigning ElementName raises textBoxElementName_TextChanged, which already writes
			// elementName + "Type" into the type box and runs validation. The next line sets the
			// same text again.
			ElementName = elementName;
			TypeName = elementName + "Type";
		}

		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewElementDialog));
			this.labelTypeName = new System.Windows.Forms.Label();
			this.textBoxTypeName = new System.Windows.Forms.TextBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.labelConvention = new System.Windows.Forms.Label();
			this.labelElementName = new System.Windows.Forms.Label();
			this.textBoxElementName = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// labelTypeName
			// 
			resources.ApplyResources(this.labelTypeName, "labelTypeName");
			this.labelTypeName.Name = "labelTypeName";
			// 
			// textBoxTypeName
			// 
			resources.ApplyResources(this.textBoxTypeName, "textBoxTypeName");
			this.textBoxTypeName.Name = "textBoxTypeName";
			this.textBoxTypeName.TextChanged += new System.EventHandler(this.textBoxTypeName_TextChanged);
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// labelConvention
			// 
			resources.ApplyResources(this.labelConvention, "labelConvention");
			this.labelConvention.Name = "labelConvention";
			// 
			// labelElementName
			// 
			resources.ApplyResources(this.labelElementName, "labelElementName");
			this.labelElementName.Name = "labelElementName";
			// 
			// textBoxElementName
			// 
			resources.ApplyResources(this.textBoxElementName, "textBoxElementName");
			this.textBoxElementName.Name = "textBoxElementName";
			this.textBoxElementName.TextChanged += new System.EventHandler(this.textBoxElementName_TextChanged);
			// 
			// NewElementDialog
			// 
			this.AcceptButton = this.buttonOK;
			resources.ApplyResources(this, "$this");
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.labelConvention);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.textBoxTypeName);
			this.Controls.Add(this.textBoxElementName);
			this.Controls.Add(this.labelTypeName);
			this.Controls.Add(this.labelElementName);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NewElementDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();
		    

		}
		#endregion

		/// <summary>
		/// Each edit of the element name overwrites the type name with the element name plus
		/// "Type", so a type name typed by hand is lost.
		/// </summary>
		private void textBoxElementName_TextChanged(object sender, System.EventArgs e)
		{
			string text = textBoxElementName.Text;
			if (!DataSchemaDesigner.ValidateXmlElementName(text))
			{
				textBoxElementName.ForeColor = 
					textBoxTypeName.ForeColor = Color.Red;
			}
			else
			{
				textBoxElementName.ForeColor = 
					textBoxTypeName.ForeColor = Color.Black;
			}
			// Setting the type box also runs textBoxTypeName_TextChanged, which recolors that box
			// from its own text.
			textBoxTypeName.Text = text + "Type";
			UpdateValidation();
		}

		private void textBoxTypeName_TextChanged(object sender, System.EventArgs e)
		{
			if (!DataSchemaDesigner.ValidateXmlElementName(textBoxTypeName.Text))
			{
				textBoxTypeName.ForeColor = Color.Red;
			}
			else
			{
				textBoxTypeName.ForeColor = Color.Black;
			}
			UpdateValidation();
		}

		/// <summary>
		/// The warning text and the disabled OK button stay until both names are valid again.
		/// </summary>
		private void UpdateValidation()
		{
			if (DataSchemaDesigner.ValidateXmlElementName(textBoxElementName.Text) &&
				DataSchemaDesigner.ValidateXmlElementName(textBoxTypeName.Text))
			{
				labelConvention.Text = orgLabelConventionText;
				buttonOK.Enabled = true;
			}
			else
			{
				labelConvention.Text = Properties.Resources.NewElementDialog_labelConvention_Text;
				buttonOK.Enabled = false;
			}
		}

		/// <summary>
		/// Name clashes are checked only when OK is clicked. The element name is checked first, so
		/// when both names clash only the element message appears. In either case focus goes to the
		/// offending box and the dialog stays open.
		/// </summary>
		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			
			if (controller.GetTypeItem().Children[ElementName] != null)
			{
				MessageBox.Show(this, Properties.Resources.NewElementDialog_MessageBox_ItemAlreadyExists_1 + " " + ElementName + " " + Properties.Resources.NewElementDialog_MessageBox_ItemAlreadyExists_2 + ".", 
					Properties.Resources.NewElementDialog_MessageBox_ItemAlreadyExists_Caption, 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Error);
				textBoxElementName.Focus();
				return;
			}
			if (((SchemaController)controller.MainController).DataSchema.TypeItems[TypeName] != null)
			{
				MessageBox.Show(this, Properties.Resources.NewElementDialog_MessageBox_TypeAlreadyExists_1 + " " + TypeName + " " + Properties.Resources.NewElementDialog_MessageBox_TypeAlreadyExists_2 + ".", 
					Properties.Resources.NewElementDialog_MessageBox_TypeAlreadyExists_Caption, 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Error);
				textBoxTypeName.Focus();
				return;
			}
			DialogResult = DialogResult.OK;
		}
		/// <summary>
		/// Reads and writes the text box directly, so a set raises the same TextChanged handling as
		/// typing.
		/// </summary>
		public string ElementName
		{
			get
			{
				return textBoxElementName.Text;
			}
			set
			{
				textBoxElementName.Text = value;
			}
		}
		public string TypeName
		{
			get
			{
				return textBoxTypeName.Text;
			}
			set
			{
				textBoxTypeName.Text = value;
			}
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}
	}
}
