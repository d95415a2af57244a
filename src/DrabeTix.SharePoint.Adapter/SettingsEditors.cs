using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms;

namespace DrabeTix.SharePoint.Adapter
{
	/// <summary>Shows a password in the property grid as asterisks.</summary>
	public class PasswordStringConverter : StringConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is string)
				return new string('*', ((string)value).Length);
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	/// <summary>Edits a password in the password dialog.</summary>
	public class PasswordEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			using (PasswordForm form = new PasswordForm())
			{
				return form.ShowDialog() == DialogResult.OK ? form.Password : value;
			}
		}
	}

	/// <summary>Chooses a list or library of the kinds given in the list dialog.</summary>
	public class ListEditor : UITypeEditor
	{
		private readonly ListFormat[] filters;

		protected ListEditor(params ListFormat[] filters)
		{
			this.filters = filters;
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			using (SelectSharePointListDialog dialog = new SelectSharePointListDialog(filters))
			{
				dialog.StartupItemInformation = value as ListInformation;
				return dialog.ShowDialog() == DialogResult.OK ? dialog.SelectedItemInformation : value;
			}
		}
	}

	public class ListAndLibraryEditor : ListEditor
	{
		public ListAndLibraryEditor() : base(ListFormat.CustomList, ListFormat.DocumentLibrary, ListFormat.PictureLibrary, ListFormat.XmlFormLibrary) { }
	}

	public class DocumentLibraryEditor : ListEditor
	{
		public DocumentLibraryEditor() : base(ListFormat.DocumentLibrary) { }
	}

	public class InfoPathPickerEditor : ListEditor
	{
		public InfoPathPickerEditor() : base(ListFormat.XmlFormLibrary) { }
	}

	/// <summary>Chooses the folder hierarchy of a list with the hierarchy controls.</summary>
	public class HierarchyEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			HierarchySettings settings = value as HierarchySettings ?? new HierarchySettings();
			using (Form form = new Form { Text = "Folders", Width = 420, Height = 220, FormBorderStyle = FormBorderStyle.FixedDialog })
			{
				ComboBox modes = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
				Panel panel = new Panel { Dock = DockStyle.Fill };
				Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
				foreach (HierarchyUC control in new HierarchyUC[] { new HierarchyDisabledUC(), new HierarchyByDayUC(), new HierarchyByCapacityUC(), new HierarchyByYearMonthDayUC() })
				{
					control.Init(settings);
					control.Dock = DockStyle.Fill;
					modes.Items.Add(new ComboData(control));
					if (control.ResponsibleMode == settings.Mode)
						modes.SelectedIndex = modes.Items.Count - 1;
				}
				modes.SelectedIndexChanged += (s, e) => { panel.Controls.Clear(); panel.Controls.Add(((ComboData)modes.SelectedItem).UserControlRef); };
				form.Controls.Add(panel);
				form.Controls.Add(modes);
				form.Controls.Add(ok);
				form.AcceptButton = ok;
				if (modes.SelectedItem != null)
					panel.Controls.Add(((ComboData)modes.SelectedItem).UserControlRef);
				if (form.ShowDialog() != DialogResult.OK || modes.SelectedItem == null)
					return value;
				((IHierarchyConfigure)((ComboData)modes.SelectedItem).UserControlRef).SaveSettingsTo(settings);
				return settings;
			}
		}
	}
}
