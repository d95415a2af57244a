using System;
using System.Windows.Forms;
using DrabeTix.Act.Engine;

namespace DrabeTix.Act.Design
{
	/// <summary>
	/// Edits the class filter of a module's parameters: only classes whose names start with the
	/// filter are shown and analyzed; an empty filter shows all. OK sets the filter.
	/// </summary>
	public class ClassFilterForm : Form
	{
		private ParameterSerializer parameters;
		private TextBox textBoxFilter = new TextBox();

		public ClassFilterForm()
		{
			Label label = new Label();
			Button buttonOK = new Button();
			Button buttonCancel = new Button();
			label.Text = "Class filter:";
			label.SetBounds(12, 15, 80, 20);
			textBoxFilter.SetBounds(95, 12, 200, 20);
			buttonOK.Text = "OK";
			buttonOK.DialogResult = DialogResult.OK;
			buttonOK.SetBounds(139, 45, 75, 23);
			buttonOK.Click += new EventHandler(buttonOK_Click);
			buttonCancel.Text = "Cancel";
			buttonCancel.DialogResult = DialogResult.Cancel;
			buttonCancel.SetBounds(220, 45, 75, 23);
			Controls.AddRange(new Control[] { label, textBoxFilter, buttonOK, buttonCancel });
			AcceptButton = buttonOK;
			CancelButton = buttonCancel;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = MaximizeBox = false;
			ClientSize = new System.Drawing.Size(310, 80);
			StartPosition = FormStartPosition.CenterParent;
			Text = "Class Filter";
		}

		public void Initialize(ParameterSerializer parameters)
		{
			this.parameters = parameters;
			textBoxFilter.Text = parameters.ClassFilter ?? "";
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			parameters.ClassFilter = textBoxFilter.Text;
		}
	}
}
