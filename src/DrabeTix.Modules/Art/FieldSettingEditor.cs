using System.Drawing;
using System.Windows.Forms;
using DrabeTix.Art.Engine.Interface;

namespace DrabeTix.Modules.Art
{
	/// <summary>
	/// Written from its caller (the ART module's designer): edits the field setting of the selected
	/// field in place; with none selected its boxes are cleared and disabled.
	/// </summary>
	public class FieldSettingEditor : UserControl
	{
		private readonly CheckBox checkBoxPinned = new CheckBox() { Text = "Pinned" };
		private readonly CheckBox checkBoxKeyBased = new CheckBox() { Text = "Key based enhancement" };
		private readonly CheckBox checkBoxSameCount = new CheckBox() { Text = "Same character count as sample" };
		private FieldSetting setting;

		public FieldSettingEditor()
		{
			checkBoxPinned.SetBounds(0, 0, 80, 24);
			checkBoxKeyBased.SetBounds(84, 0, 160, 24);
			checkBoxSameCount.SetBounds(248, 0, 210, 24);
			Controls.AddRange(new Control[] { checkBoxPinned, checkBoxKeyBased, checkBoxSameCount });
			Size = new Size(460, 26);
			checkBoxPinned.CheckedChanged += (sender, e) => { if (setting != null) setting.IsPinned = checkBoxPinned.Checked; };
			checkBoxKeyBased.CheckedChanged += (sender, e) => { if (setting != null) setting.KeyBasedEnhancement = checkBoxKeyBased.Checked; };
			checkBoxSameCount.CheckedChanged += (sender, e) => { if (setting != null) setting.SameCharacterCountOnSample = checkBoxSameCount.Checked; };
			SetFieldSetting(null);
		}

		public void SetFieldSetting(FieldSetting fieldSetting)
		{
			setting = null;
			checkBoxPinned.Checked = fieldSetting != null && fieldSetting.IsPinned;
			checkBoxKeyBased.Checked = fieldSetting != null && fieldSetting.KeyBasedEnhancement;
			checkBoxSameCount.Checked = fieldSetting != null && fieldSetting.SameCharacterCountOnSample;
			checkBoxPinned.Enabled = checkBoxKeyBased.Enabled = checkBoxSameCount.Enabled = fieldSetting != null;
			setting = fieldSetting;
		}
	}
}
