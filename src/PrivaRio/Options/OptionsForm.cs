using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using AlraVia.Cafe.Config;
using AlraVia.Cafe.Controllers;

namespace AlraVia.Cafe.Options
{
	/// <summary>
	/// The options dialog: one tab page per option form, created by class and assembly name and
	/// ordered by its insert position. OK writes every page back to its options.
	/// </summary>
	public class OptionsForm : Form
	{
		private IController controller;
		private TabControl tabControl = new TabControl();
		private List<IOptionForm> optionForms = new List<IOptionForm>();

		public OptionsForm(IController controller)
		{
			this.controller = controller;
			Text = "Options";
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(480, 400);
			MinimizeBox = false;
			MaximizeBox = false;

			tabControl.Dock = DockStyle.Fill;
			Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 36 };
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Right | AnchorStyles.Top };
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Right | AnchorStyles.Top };
			ok.Location = new Point(buttons.Width - 170, 6);
			cancel.Location = new Point(buttons.Width - 85, 6);
			buttons.Controls.AddRange(new Control[] { ok, cancel });
			Controls.Add(tabControl);
			Controls.Add(buttons);
			AcceptButton = ok;
			CancelButton = cancel;
		}

		/// <summary>Creates the option form of the class (a Form with a constructor taking the controller, or none) and adds it as a page.</summary>
		public IOptionForm Add(string className, string assemblyName)
		{
			Type type = Assembly.Load(assemblyName).GetType(className, true);
			ConstructorInfo withController = type.GetConstructor(new Type[] { typeof(IController) });
			object instance = withController != null ? withController.Invoke(new object[] { controller }) : Activator.CreateInstance(type);
			IOptionForm optionForm = (IOptionForm)instance;
			Form form = instance as Form;

			int index = 0;
			while (index < optionForms.Count && optionForms[index].InsertPosition <= optionForm.InsertPosition)
				index++;
			optionForms.Insert(index, optionForm);

			TabPage page = new TabPage(optionForm.Title);
			if (form != null)
			{
				form.TopLevel = false;
				form.FormBorderStyle = FormBorderStyle.None;
				form.Dock = DockStyle.Fill;
				form.Visible = true;
				page.Controls.Add(form);
			}
			tabControl.TabPages.Insert(index, page);
			return optionForm;
		}

		/// <summary>Places the dialog at the remembered rectangle; missing parts keep the defaults.</summary>
		public void SetClientRect(Rectangle rect)
		{
			UserSettings.SetControlClientRectFromRect(this, rect);
		}

		/// <summary>Shows the current option values on every page.</summary>
		public void UpdateView()
		{
			foreach (IOptionForm optionForm in optionForms)
				optionForm.UpdateView();
		}

		/// <summary>Writes every page back to its options.</summary>
		public void UpdateOptions()
		{
			foreach (IOptionForm optionForm in optionForms)
				optionForm.UpdateOptions();
		}
	}
}
